/*
 * Chooses whether a fetch may use cached data or must go to the network; the values are 0 and 1.
 */
namespace GooglePlayGames.BasicApi
{
  
  public enum DataSource
  {
    
    ReadCacheOrNetwork,
        
    ReadNetworkOnly,
  }
}
