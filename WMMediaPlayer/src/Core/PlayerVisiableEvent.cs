/*
 * A message object whose only data is the IsShow flag.
 */
namespace WMMediaPlayer.Core
{
    public class PlayerVisiableEvent
    {
        public bool IsShow { get; set; }
    }
}
