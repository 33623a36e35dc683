namespace GooglePlayGames.BasicApi
{
    /// <summary>
    ///     Enumeration for gravity constants. Used by the popups or popups-equivalent APIs
    /// </summary>
    public enum Gravity
  {
    /// <summary>
    ///     Place the object in the top of its container, not changing its size.
    /// </summary>
    TOP = 48,

    /// <summary>
    ///     Place the object in the bottom of its container, not changing its size.
    /// </summary>
    BOTTOM = 80,

    /// <summary>
    ///     Place the object in the left of its container, not changing its size.
    /// </summary>
    LEFT = 3,

    /// <summary>
    ///     Place the object in the right of its container, not changing its size.
    /// </summary>
    RIGHT = 5,

    /// <summary>
    ///     Place object in the horizontal center of its container, not changing its size.
    /// </summary>
    CENTER_HORIZONTAL = 0x01
  }
}
