using GalaSoft.MvvmLight.Command;
using Netpower.UI.Mvvm;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Dispatcher = System.Windows.Threading.Dispatcher;
using GoodsInfo = Netpower.Models.App.GoodsInfo;
using VipType = Netpower.Models.App.VipType;
using AppManager = Netpower.AppBase.AppManager;
using GalaSoft.MvvmLight.Ioc;

namespace WMMediaPlayer.Pay.ViewModel
{
    /// <summary>
    /// 支付会员View逻辑类
    /// </summary>
    public class PlayVideoVIPViewModel : VipViewModelBase
    {
        public MediaElement media;

        public MediaElement Media
        {
            get { return media; }
            set
            {
                media = value;
                OnPropertyChanged("Media");
            }
        }

        public string VideoCoupons
        {
            get
            {
                // The decimal is shown as a whole number, so 80 becomes "80".
                return _VideoCoupons.ToString("f0");
            }
            set
            {
                // The formatted text is compared, so an equal value raises no change. A
                // non-numeric value makes decimal.Parse throw.
                if (_VideoCoupons.ToString("f0") != value)
                {
                    SetValue(ref _VideoCoupons, decimal.Parse(value), nameof(VideoCoupons));
                }
            }
        }

        /// <summary>
        /// This is the coupon amount added to the permanent plan in UpdateGoods.
        /// </summary>
        public decimal _VideoCoupons = 80;

        /// <summary>
        /// 构造函数
        /// </summary>
        public PlayVideoVIPViewModel()
        {
            CloseCommand = new RelayCommand<Window>(CloseMethod);
            LoginCommand = new RelayCommand(LoginMethod);
            this._dispatcherTimer.Start();
            // Each tick rebuilds the text through JointString. CloseMethod removes this handler.
            this.buyTimer.Tick += BuyTimer_Tick;
        }

        private void BuyTimer_Tick(object sender, EventArgs e)
        {
            this.JointString();
        }

        public override void LoadedWindowMethod(Window _window)
        {

            this.window = _window;

            // Without the video file next to the executable, the window is closed.
            if (!System.IO.File.Exists(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PlayVideo.mp4"))) this.window?.Close();

            this.JointString();
            this.buyTimer.Start();
            this.Media = SimpleIoc.Default.GetInstance<MediaElement>();

            if (this.Media == null)
            {
                // This fallback element is stored in the field, so no Media change notification is
                // raised for it. WPF only allows Play on a MediaElement whose LoadedBehavior is
                // Manual.
                this.media = new MediaElement
                {
                    IsMuted = true,
                    Width = 608,
                    Height = 256,
                    LoadedBehavior = System.Windows.Controls.MediaState.Manual,
                    Stretch = System.Windows.Media.Stretch.Fill,
                    UnloadedBehavior = MediaState.Manual,
                    Source = new Uri(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PlayVideo.mp4"), UriKind.Absolute)
                };
            }

            // The element may be shared through the container. Removing the handler first keeps
            // repeated loads from attaching it twice.
            Media.MediaEnded -= this.MediaElement_MediaEnded;
            Media.MediaEnded += this.MediaElement_MediaEnded;
            this.Media.Play();
        }

        private void MediaElement_MediaEnded(object sender, RoutedEventArgs e)
        {
            // Each loop restarts at one second, not at zero.
            Media.Position = new TimeSpan(0, 0, 0, 1);
            Media.Play();
        }

        /// <summary>
        /// 打开登陆窗口
        /// </summary>
        private async void LoginMethod()
        {
            if (await PayHelp.Instance.Login())
            {
                if (PayHelp.Instance.IsPermanentVIP && window != null)
                {
                    this.CloseMethod(window);
                }
            }
        }

        private void CloseMethod(Window window)
        {
            // Unhook the tick first so JointString no longer runs once the window is closing.
            this.buyTimer.Tick -= BuyTimer_Tick;
            this.buyTimer?.Stop();
            _dispatcherTimer.Stop();
            window?.Close();
        }

        protected override async Task LoadGoodsAsync()
        {
            if (UIVm.IsInDesignMode)
            {
                return;
            }

            // Demo goods fill the list while the fetch runs. They stay in place if anything in the
            // try block throws.
            this.IsGoodsLoading = true;
            try
            {
                this.ShowDemoGoods();
                GoodsInfo[] array = await AppManager.Current.Payment.GetGoodsByIdsAsync(GetItemPriceById());
                // Goods are sorted by the fetched Price, before UpdateGoods changes prices. The
                // most expensive item comes first.
                array = (from p in array orderby p.Price descending select p).ToArray();
                // Coupons is refreshed here, before UpdateGoods reads it.
                Coupons = PayHelp.Instance.Coupons;
                UpdateGoods(ref array);
                this.GoodsCollection.Clear();
                foreach (var goods in array)
                {
                    if (this.SkipAddListMethod(goods.VipType))
                    {
                        continue;
                    }

                    this.GoodsCollection.Add(goods);
                }

                // This selects the highest-priced shown item, or null when every item was skipped.
                this.SelectedGoods = this.GoodsCollection.FirstOrDefault();
            }
            catch
            {
                this.ShowDemoGoods();
            }
            this.IsGoodsLoading = false;
            this.IsLoading = false;
        }

        protected override string[] GetItemPriceById()
        {
            return PayHelp.Instance.GetGoodsID();
        }

        /// <summary>
        /// 更新商品显示列表数据
        /// </summary>
        /// <param name="array"></param>
        protected override void UpdateGoods(ref GoodsInfo[] array)
        {
            foreach (var goods in array)
            {
                switch (goods.VipType)
                {
                    case VipType.月度会员15:
                        {
                            goods.Name = "月度VIP";
                            goods.Desc1 = goods.Unit + goods.OrgPrice.ToString("f2");
                            goods.Desc2 = $"折合{goods.OrgPrice / 30m:f2}元/天";
                            goods.Desc3 = "0";
                        }
                        break;
                    case VipType.年度会员256:
                        {
                            goods.Name = "年度VIP";
                            // The yearly plan's Price is a fixed 20 above OrgPrice.
                            goods.Price = goods.OrgPrice + decimal.Parse("20");
                            goods.Desc1 = goods.Unit + goods.OrgPrice.ToString("f2");
                            goods.Desc2 = $"折合{goods.OrgPrice / 365m:f2}元/天";
                            goods.Desc3 = "0";
                        }
                        break;
                    case VipType.永久会费986:
                        {
                            goods.Name = "终身会员";
                            // For example OrgPrice 100 with the default VideoCoupons "80" gives
                            // Price 180.
                            goods.Price = goods.OrgPrice + decimal.Parse(VideoCoupons);
                            goods.Recommended = true;
                            goods.Desc1 = goods.Unit + goods.OrgPrice.ToString("f2");
                            goods.Desc2 = "一次付费，终身使用";
                            goods.Desc3 = VideoCoupons;
                        }
                        break;
                    default:
                        break;
                };

            }
        }
    }
}
