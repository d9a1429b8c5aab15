/*
 * Shows the offer over a looping promotional video. LoadedWindowMethod stores the window and
 * closes it when PlayVideo.mp4 is missing from the application folder. It then calls JointString
 * and starts buyTimer, whose Tick handler calls JointString again until CloseMethod removes it.
 * The MediaElement comes from SimpleIoc or is created muted with manual playback. LoadGoodsAsync
 * sorts goods by price and applies VideoCoupons to the lifetime item.
 */
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using Netpower.AppBase;
using Netpower.Models.App;
using Netpower.UI.Mvvm;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using Dispatcher = System.Windows.Threading.Dispatcher;
using GoodsInfo = Netpower.Models.App.GoodsInfo;
using VipType = Netpower.Models.App.VipType;
using AppManager = Netpower.AppBase.AppManager;

namespace WMMediaPlayer.Pay.ViewModel
{
    /// <summary>
    /// 支付会员View逻辑类
    /// </summary>
    public partial class PlayVideoVIPViewModel : VipViewModelBase
    {
        public override void LoadedWindowMethod(Window _window)
        {
            window = _window;
            if (!File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PlayVideo.mp4")))
            {
                window?.Close();
            }
            JointString();
            buyTimer.Start();
            // A MediaElement found in SimpleIoc is used as is; only when the lookup returns null
            // is one built here from the local video file.
            Media = SimpleIoc.Default.GetInstance<MediaElement>();
            if (Media == null)
            {
                // This assigns the backing field rather than the Media property, so no change
                // notification is raised for the new element.
                media = new MediaElement()
                {
                    IsMuted = true,
                    Width = 608,
                    Height = 256,
                    LoadedBehavior = MediaState.Manual,
                    Stretch = Stretch.Fill,
                    UnloadedBehavior = MediaState.Manual,
                    Source = new Uri(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PlayVideo.mp4"), UriKind.Absolute)
                };
            }
            // Removing the handler before adding it keeps a single handler when the window loads
            // again with the same view model.
            Media.MediaEnded -= MediaElement_MediaEnded;
            Media.MediaEnded += MediaElement_MediaEnded;
            Media.Play();// 播放
        }
        private void MediaElement_MediaEnded(object sender, RoutedEventArgs e)
        {
            // Restarting at one second rather than zero loops the clip without its first second.
            Media.Position = new TimeSpan(0, 0, 0, 1);
            Media.Play();
        }
        public MediaElement media;
        public MediaElement Media
        {
            get => media;
            set
            {
                media = value;
                OnPropertyChanged(nameof(Media));
            }
        }
        /// <summary>
        /// This is the backing decimal for VideoCoupons, which exposes it as a whole-number string,
        /// so 80 reads as "80". The setter parses text back and throws on non-numeric input.
        /// </summary>
        public decimal _VideoCoupons=80;
        public string VideoCoupons
        {
            get => _VideoCoupons.ToString("f0");
            set
            {
                if (_VideoCoupons.ToString("f0") != value)
                {
                    SetValue(ref _VideoCoupons, decimal.Parse(value));
                }
            }
        }
        public PlayVideoVIPViewModel()
        {
            CloseCommand = new RelayCommand<Window>(CloseMethod);
            LoginCommand = new RelayCommand(LoginMethod);
            _dispatcherTimer.Start();
            buyTimer.Tick += BuyTimer_Tick;
        }
        private void BuyTimer_Tick(object sender, EventArgs e)
        {
            JointString();
        }
        private async void LoginMethod()
        {
            if (await PayHelp.Instance.Login())
            {
                if (PayHelp.Instance.IsPermanentVIP)
                {
                    if (window != null)
                    {
                        CloseMethod(window);
                    }
                }
            }
        }
        void CloseMethod(Window window)
        {
            // Removes the handler added in the constructor, so a view model reused after close
            // leaves buyTimer without it.
            buyTimer.Tick -= BuyTimer_Tick;
            buyTimer?.Stop();
            _dispatcherTimer.Stop();
            window?.Close();
        }
        protected override async Task LoadGoodsAsync()
        {
            if (UIVm.IsInDesignMode)
            {
                return;
            }
            IsGoodsLoading = true;
            try
            {
                // Demo goods fill the list while the request runs, and the catch shows them again
                // if any step fails.
                ShowDemoGoods();
                var goods = await AppManager.Current.Payment.GetGoodsByIdsAsync(GetItemPriceById());
                // Sorting uses the fetched prices before UpdateGoods changes them, so the list
                // order reflects the prices as fetched.
                goods = goods.OrderByDescending(p => p.Price).ToArray();

                Coupons = PayHelp.Instance.Coupons;
                UpdateGoods(ref goods);

                GoodsCollection.Clear();
                foreach (var item in goods)
                {
                    // SkipAddListMethod decides which VipType values stay out of the list.
                    // SelectedGoods then falls on the highest-priced item kept, or null when none
                    // remain.
                    if (!SkipAddListMethod(item.VipType))
                    {
                        GoodsCollection.Add(item);
                    }
                }
                SelectedGoods = GoodsCollection.FirstOrDefault();
            }
            catch
            {
                ShowDemoGoods();
            }

            IsGoodsLoading = false;
            IsLoading = false;
        }
        protected override string[] GetItemPriceById()
        {
            return PayHelp.Instance.GetGoodsID();
        }
        protected override void UpdateGoods(ref GoodsInfo[] array)
        {
            foreach (GoodsInfo gi in array)
            {
                switch (gi.VipType)
                {
                    case VipType.月度VIP:
                        gi.Name = "月度VIP";
                        gi.Desc1 = gi.Unit + gi.OrgPrice.ToString("f2");
                        gi.Desc2 = "折合" + (gi.OrgPrice / 30).ToString("f2") + "元/天";
                        gi.Desc3 = "0";
                        break;
                    case VipType.年度VIP:
                        gi.Name = "年度VIP";
                        // The yearly Price is OrgPrice plus a fixed 20, so 98 gives 118.
                        gi.Price = gi.OrgPrice + decimal.Parse("20");
                        gi.Desc1 = gi.Unit + gi.OrgPrice.ToString("f2");
                        gi.Desc2 = "折合" + (gi.OrgPrice / 365).ToString("f2") + "元/天";
                        gi.Desc3 = "0";
                        break;
                    case VipType.终身VIP:
                        gi.Name = "终身会员";
                        // The lifetime item uses VideoCoupons rather than the Coupons value loaded
                        // above. For example, an OrgPrice of 118 with the default 80 gives a Price
                        // of 198 and Desc3 "80".
                        gi.Price = gi.OrgPrice + decimal.Parse(VideoCoupons);
                        gi.Recommended = true;
                        gi.Desc1 = gi.Unit + gi.OrgPrice.ToString("f2");
                        gi.Desc2 = "一次付费，终身使用";
                        gi.Desc3 = VideoCoupons;
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
