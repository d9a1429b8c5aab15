/*
 * Base of the VIP goods windows' view models. On construction it loads the goods whose IDs the
 * subclass gives (GetItemPriceById) through the framework's Payment, lets the subclass relabel them
 * (UpdateGoods) and fills GoodsCollection; when the goods cannot be loaded it shows placeholder
 * goods for the same IDs. _dispatcherTimer counts down today's offer, buyTimer drives the
 * "recent purchase" ticker built by JointString. Close/Login/Loaded commands have plain defaults
 * that subclasses replace.
 */
using GalaSoft.MvvmLight.Command;
using Netpower.AppBase;
using Netpower.Models.App;
using Netpower.UI.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace WMMediaPlayer.Pay.ViewModel
{
    /// <summary>
    /// 会员商品窗口的视图模型基类
    /// </summary>
    public abstract class VipViewModelBase : UIVm
    {
        private static readonly string[] PhoneSegments = { "135", "136", "137", "138", "139", "150", "151", "152", "157", "158", "159", "186", "188" };
        private readonly Random random = new Random();

        /// <summary>
        /// 当前窗口（Loaded 时记下）
        /// </summary>
        protected Window window;

        /// <summary>
        /// 限时优惠倒计时（每秒刷新 CountDown）
        /// </summary>
        protected DispatcherTimer _dispatcherTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };

        /// <summary>
        /// 购买滚动提示计时器（子类在 Tick 中调用 JointString）
        /// </summary>
        protected DispatcherTimer buyTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(3) };

        public ICommand CloseCommand { get; set; }
        public ICommand LoginCommand { get; set; }
        public ICommand LoadedCommand { get; set; }

        public ObservableCollection<GoodsInfo> GoodsCollection { get; } = new ObservableCollection<GoodsInfo>();

        private GoodsInfo selectedGoods;
        public GoodsInfo SelectedGoods { get => selectedGoods; set => SetValue(ref selectedGoods, value); }

        private string coupons = "0";
        /// <summary>
        /// 优惠券金额
        /// </summary>
        public string Coupons { get => coupons; set => SetValue(ref coupons, value); }

        private bool isGoodsLoading;
        public bool IsGoodsLoading { get => isGoodsLoading; set => SetValue(ref isGoodsLoading, value); }

        private bool isLoading = true;
        public bool IsLoading { get => isLoading; set => SetValue(ref isLoading, value); }

        private string countDown;
        /// <summary>
        /// 距今天 23:59:59 的剩余时间
        /// </summary>
        public string CountDown { get => countDown; set => SetValue(ref countDown, value); }

        private string buyTip;
        /// <summary>
        /// 最近购买提示
        /// </summary>
        public string BuyTip { get => buyTip; set => SetValue(ref buyTip, value); }

        protected VipViewModelBase()
        {
            CloseCommand = new RelayCommand<Window>(w => { _dispatcherTimer.Stop(); w?.Close(); });
            LoginCommand = new RelayCommand(async () => await PayHelp.Instance.Login());
            LoadedCommand = new RelayCommand<Window>(LoadedWindowMethod);
            _dispatcherTimer.Tick += (s, e) => CountDown = (DateTime.Today.Add(new TimeSpan(23, 59, 59)) - DateTime.Now).ToString(@"hh\:mm\:ss");
            LoadGoodsAsync();
        }

        /// <summary>
        /// 商品ID列表
        /// </summary>
        protected virtual string[] GetItemPriceById() => new string[0];

        /// <summary>
        /// 更新商品显示数据
        /// </summary>
        protected virtual void UpdateGoods(ref GoodsInfo[] array)
        {
        }

        /// <summary>
        /// 不显示在列表中的会员类型
        /// </summary>
        protected virtual bool SkipAddListMethod(VipType vipType) => false;

        public virtual void LoadedWindowMethod(Window _window)
        {
            window = _window;
        }

        /// <summary>
        /// 从支付服务加载商品；失败时显示占位商品
        /// </summary>
        protected virtual async Task LoadGoodsAsync()
        {
            if (UIVm.IsInDesignMode)
            {
                return;
            }
            IsGoodsLoading = true;
            try
            {
                ShowDemoGoods();
                var goods = await AppManager.Current.Payment.GetGoodsByIdsAsync(GetItemPriceById());
                Coupons = PayHelp.Instance.Coupons;
                UpdateGoods(ref goods);
                GoodsCollection.Clear();
                foreach (var item in goods.Where(g => !SkipAddListMethod(g.VipType)))
                {
                    GoodsCollection.Add(item);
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

        /// <summary>
        /// 占位商品：每个商品ID一项，无价格
        /// </summary>
        protected void ShowDemoGoods()
        {
            GoodsCollection.Clear();
            foreach (var id in GetItemPriceById())
            {
                GoodsCollection.Add(new GoodsInfo { Id = id, Name = id });
            }
            SelectedGoods = GoodsCollection.FirstOrDefault();
        }

        /// <summary>
        /// 拼接最近购买提示，如 "138****1234 刚刚购买了会员"
        /// </summary>
        protected void JointString()
        {
            BuyTip = PhoneSegments[random.Next(PhoneSegments.Length)] + "****" + random.Next(1000, 10000) + " 刚刚购买了会员";
        }
    }
}
