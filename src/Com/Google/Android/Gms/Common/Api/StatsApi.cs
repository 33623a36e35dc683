/*
 * Declares the Android Games API contracts: a Result exposes its Status, a ResultCallback receives
 * one Result, and Stats loads player stats as a pending result whose Stats_LoadPlayerStatsResult
 * yields PlayerStats.
 */
namespace Com.Google.Android.Gms.Common.Api
{
  public interface Result
  {
    
    Status getStatus();
  }

  
  public interface ResultCallback<R> where R : Result
  {
    
    void onResult(R arg_Result_1);
  }
}

namespace Com.Google.Android.Gms.Games.Stats
{
  using Com.Google.Android.Gms.Common.Api;
  using Com.Google.Android.Gms.Games.Stats;

  
  public interface Stats
  {
    
    PendingResult<Stats_LoadPlayerStatsResultObject> loadPlayerStats(GoogleApiClient arg_GoogleApiClient_1, bool arg_bool_2);
  }


  
  public interface Stats_LoadPlayerStatsResult : Result
  {
    
    PlayerStats getPlayerStats();
  }
}
