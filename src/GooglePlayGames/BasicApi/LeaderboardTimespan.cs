/*
 * Selects daily, weekly or all-time leaderboard scores, numbered 1 to 3.
 */
namespace GooglePlayGames.BasicApi
{
  
  public enum LeaderboardTimeSpan
  {
    
    Daily = 1,

    
    Weekly = 2,

    
    AllTime = 3
  }
}
