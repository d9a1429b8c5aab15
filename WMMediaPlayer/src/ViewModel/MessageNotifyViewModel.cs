/*
 * Turns MessageNotifyEvent messages from the MVVM Light messenger into on-screen notices:
 * controller messages, snackbar tips, a screenshot dialog and three banners bound to boolean
 * flags. The constructor registers the handler and builds both queues, then OnMessageNotifyEvent
 * routes each message by MsgType. The commands mostly clear a banner flag or open the VIP window;
 * the history reset also seeks the media element passed to the constructor. Two banners are shown
 * by an event and cleared by a later delay or by a command, with no shared timer state between
 * events.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using HandyControl.Controls;
using HandyControl.Tools.Extension;
using MaterialDesignThemes.Wpf;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using Unosquare.FFME;
using WMMediaPlayer.AnalysisReport;
using WMMediaPlayer.Control;
using WMMediaPlayer.Core;
using WMMediaPlayer.Pay;

namespace WMMediaPlayer.ViewModel
{
    public class MessageNotifyViewModel : ViewModelBase
    {
        public PlayerControllerMessagerQueue ShowMessages { get; set; }
        public SnackbarMessageQueue TipMessages { get; set; }
        public RelayCommand PlayHistoryResetCommand { get; set; }
        public RelayCommand PlayHistoryCloseCommand { get; set; }
        public RelayCommand VipPromotionPurchaseCommand { get; set; }
        public RelayCommand VipPromotionCloseCommand { get; set; }
        public RelayCommand VipAdvertisePurchaseCommand { get; set; }
        public RelayCommand VipAdvertiseCloseCommand { get; set; }
        /// <summary>
        /// The media element is stored for the history reset command, the only member that uses it.
        /// </summary>
        public MessageNotifyViewModel(MediaElement mediaElement)
        {
            this.MessengerInstance.Register<MessageNotifyEvent>(this, OnMessageNotifyEvent);
            ShowMessages = new PlayerControllerMessagerQueue();
            // Each light tip stays for 8 seconds.
            TipMessages = new SnackbarMessageQueue(TimeSpan.FromSeconds(8));
            this.mediaElement = mediaElement;
            PlayHistoryResetCommand = new RelayCommand(PlayHistoryResetCommandHandler);
            PlayHistoryCloseCommand = new RelayCommand(PlayHistoryCloseCommandHandler);
            VipPromotionCloseCommand = new RelayCommand(VipPromotionCloseCommandHandler);
            VipPromotionPurchaseCommand = new RelayCommand(VipPromotionPurchaseCommandHandler);
            // Hides the banner before the VIP window opens; the promotion purchase below instead
            // hides after the window task completes.
            VipAdvertisePurchaseCommand = new RelayCommand(async ()=> { 
                IsShowVipAdvertise = false;
                 await PayHelp.Instance.ShowVIPWindow(AnalysisReportEnum.PaymentPath.VipClassTurnPromote);
            });
            // Closing only clears the flag and stores nothing, so a later VipAdvertise message
            // with "TRUE" shows the banner again.
            VipAdvertiseCloseCommand = new RelayCommand(() => { IsShowVipAdvertise = false; });
        }

        //播放历史视图
        private bool showPlayHistoryTip;
        /// <summary>
        /// Set raises PropertyChanged only when the value actually changes, so repeated true or
        /// false assignments from overlapping events notify the view once.
        /// </summary>
        public bool ShowPlayHistoryTip
        {
            get
            {
                return showPlayHistoryTip;
            }
            set
            {
                Set(nameof(ShowPlayHistoryTip), ref showPlayHistoryTip, value);
            }
        }

        //VIP推广
        private bool showVipSalePromotion;
        public bool ShowVipSalePromotion
        {
            get
            {
                return showVipSalePromotion;
            }
            set
            {
                Set(nameof(ShowVipSalePromotion), ref showVipSalePromotion, value);
            }
        }
        
        /// <summary>
        /// Unlike the other two banners this flag has no timer; it changes only through a
        /// VipAdvertise message or the two advertise commands.
        /// </summary>
        private bool isShowVipAdvertise;
        public bool IsShowVipAdvertise
        {
            get
            {
                return isShowVipAdvertise;
            }
            set
            {
                Set(nameof(IsShowVipAdvertise), ref isShowVipAdvertise, value);
            }
        }
        /// <summary>
        /// 接收信的消息
        /// </summary>
        /// <param name="msgEvent"></param>
        public async void OnMessageNotifyEvent(MessageNotifyEvent msgEvent)
        {
            // Message types are tested in order, and a type not listed here is ignored.
            if (msgEvent.MsgType == MessageNotifyEvent.MessageType.MediaPlayerPropertyChangedMessage)
            {
                //视频控制器右下角展示的提示
                this.ShowMessages.Enqueue(msgEvent.Message);
            }
            else if (msgEvent.MsgType == MessageNotifyEvent.MessageType.LightTipMessage)
            {
                this.TipMessages.Enqueue(msgEvent.Message);
            }
            else if (msgEvent.MsgType == MessageNotifyEvent.MessageType.ScreenShotMessage)
            {
                //截图成功后弹出提示窗口
                Dialog dialog = Dialog.Show(new Control.UserTipText2(), "Main")
                    .Initialize<Control.UserTipTextViewModel>(v =>
                    {
                        // For screenshots Message carries the saved file path.
                        v.TextTip = "截图保存至" + msgEvent.Message;
                        v.TextType = true;
                        v.ButtonText2 = GetXamlResources.GetXamlString("OpenURLButton");
                    });
                // The handler is async void, so the messenger call returns as soon as the dialog
                // opens and later messages are handled while it is still shown.
                var result = await dialog.GetResultAsync<bool>();
                // Explorer opens with the file selected only when the user confirms and the file
                // still exists.
                if (result && System.IO.File.Exists(msgEvent.Message))
                {
                    //打开图片所在的文件夹
                    Process.Start("explorer.exe", "/select,\"" + msgEvent.Message + "\"");
                }

            }
            else if (msgEvent.MsgType == MessageNotifyEvent.MessageType.PlayForHistory)
            {
                //显示播放历史提醒
                ShowPlayHistoryTip = true;
                // The tip hides 5 seconds after each event. A second event within that time is
                // hidden when the first delay ends.
                await Task.Delay(5000);
                ShowPlayHistoryTip = false;
            }
            else if (msgEvent.MsgType == MessageNotifyEvent.MessageType.VipSalePromotion)
            {
                //显示VIP优惠推广
                ShowVipSalePromotion = true;
                // The promotion shows for 10 seconds, with the same overlap behaviour as the
                // history tip.
                await Task.Delay(10000);
                ShowVipSalePromotion = false;
            }
            else if (msgEvent.MsgType == MessageNotifyEvent.MessageType.VipAdvertise)
            {
                //显示VIP广告
                if (msgEvent.Message == "TRUE")
                {
                    IsShowVipAdvertise = true;
                }
                else
                {
                    IsShowVipAdvertise = false;
                }
                
            }
        }

        /// <summary>
        /// Kept from the constructor and used only by the reset handler below.
        /// </summary>
        private MediaElement mediaElement;
        /// <summary>
        /// 播放历史重置
        /// </summary>
        private async void PlayHistoryResetCommandHandler()
        {
            // Restarts from zero only while playing. The tip closes either way.
            if (this.mediaElement.IsPlaying)
            {
                // The seek is awaited, so the tip stays visible until the jump to the start
                // completes.
                await mediaElement.Seek(TimeSpan.Zero);
            }
            ShowPlayHistoryTip = false;
        }
        /// <summary>
        /// 播放历史页面关闭
        /// </summary>
        private void PlayHistoryCloseCommandHandler()
        {
            ShowPlayHistoryTip = false;
        }

        /// <summary>
        /// VIP优惠推广窗体立即购买
        /// </summary>
        private async void VipPromotionPurchaseCommandHandler()
        {
            // The banner stays visible while the VIP window task runs; if the 10-second delay from
            // the event ends first, the banner is hidden then and this line only repeats it.
            await PayHelp.Instance.ShowVIPWindow(AnalysisReportEnum.PaymentPath.VipClassTurnPromote);
            ShowVipSalePromotion = false;
        }

        /// <summary>
        /// VIP优惠推广关闭
        /// </summary>
        private void VipPromotionCloseCommandHandler()
        {
            // Only the flag is cleared; the pending delay from the event still sets it to false
            // again later, which has no further effect.
            ShowVipSalePromotion = false;
        }

    }
}
