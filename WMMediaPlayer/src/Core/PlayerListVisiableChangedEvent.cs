/*
 * A message object carrying a visibility flag and the object that sent it.
 */
namespace WMMediaPlayer.Core
{
    public class PlayerListVisiableChangedEvent
    {
        public bool IsVisiable { get; set; }

        public object sender { get; set; }
    }
}
