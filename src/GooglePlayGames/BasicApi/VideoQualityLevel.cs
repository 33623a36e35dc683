/*
 * Lists capture quality levels from SD at 0 up to FullHD at 3, with Unknown as -1.
 */
namespace GooglePlayGames.BasicApi
{
  
  public enum VideoQualityLevel
  {
    
    Unknown = -1,
        
    SD = 0,
        
    HD = 1,
        
    XHD = 2,
        
    FullHD = 3,
  }
}
