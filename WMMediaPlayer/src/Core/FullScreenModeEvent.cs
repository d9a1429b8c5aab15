/*
 * A message object whose only data is the IsFullScreen flag.
 */
namespace WMMediaPlayer.Core
{
   public class FullScreenModeEvent
    {
        public bool IsFullScreen { get; set; }
    }
}
