namespace GooglePlayGames.BasicApi
{
  /// <summary>
  ///     Delegate invoked regarding an external event happening.
  /// </summary>
  public delegate void InvitationReceivedDelegate(Multiplayer.Invitation invitation, bool shouldAutoAccept);
}
