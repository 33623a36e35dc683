/*
 * Marks whether a Play Games event is hidden or revealed; Revealed follows Hidden, so it is 2.
 */
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.BasicApi.Events
{
  public enum EventVisibility
  {
    
    Hidden = 1,
        
    Revealed,
  }
}
