/*
 * Tells whether capture goes to a file (0) or a stream (1); Unknown is -1.
 */
namespace GooglePlayGames.BasicApi
{
  
  public enum VideoCaptureMode
  {
    
    Unknown = -1,
        
    File = 0,
        
    Stream = 1,
  }
}
