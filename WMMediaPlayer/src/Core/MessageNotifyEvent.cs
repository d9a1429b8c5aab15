/*
 * A message made of free text plus a tag from the nested MessageType enum, so receivers can tell
 * kinds of notification apart.
 */
namespace WMMediaPlayer.Core
{
   public class MessageNotifyEvent
    {
        public MessageType MsgType { get; set; }

        public string Message { get; set; }

        public enum MessageType
        {
            MediaPlayerPropertyChangedMessage,
            LightTipMessage,
            ScreenShotMessage,
            PlayForHistory,
            VipSalePromotion,
            VipAdvertise
        }
    }
}
