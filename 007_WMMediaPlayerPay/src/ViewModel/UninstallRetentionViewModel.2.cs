using Netpower.Models.App;
using Netpower.UI.Mvvm;
using System.Windows;
using System.Windows.Input;

namespace WMMediaPlayer.Pay.ViewModel
{
    /// <summary>
    /// 支付会员View逻辑类
    /// </summary>
    public class UninstallRetentionViewModel : VipViewModelBase
    {
        public ICommand ConfirmCommand { get; set; }

        public ICommand CancelCommand { get; set; }

        public bool CloseWindowWhenPaySuccess = true;

        /// <summary>
        /// 构造函数
        /// </summary>
        public UninstallRetentionViewModel()
        {
            ConfirmCommand = new GalaSoft.MvvmLight.Command.RelayCommand<Window>(this.ConfirmMethod);
            CancelCommand = new GalaSoft.MvvmLight.Command.RelayCommand<Window>(this.CancelMethod);
            CloseCommand = new GalaSoft.MvvmLight.Command.RelayCommand<Window>(this.CloseMethod);
            LoginCommand = new GalaSoft.MvvmLight.Command.RelayCommand(LoginMethod);
            LoadedCommand = new GalaSoft.MvvmLight.Command.RelayCommand<Window>(this.LoadedMethod);
            this._dispatcherTimer.Start();
        }

        private async void LoadedMethod(Window _window)
        {
            this.window = _window;
        }

        /// <summary>
        /// 前往购买
        /// </summary>
        /// <param name="window"></param>
        private void ConfirmMethod(Window window)
        {
            // 1 records the choice to go and buy, 2 records the refusal. Closing by the close
            // command leaves the value unchanged.
            PayHelp.Instance.UninstallPayState = 1;
            this.CloseMethod(window);
        }

        /// <summary>
        /// 不用了
        /// </summary>
        /// <param name="window"></param>
        private void CancelMethod(Window window)
        {
            PayHelp.Instance.UninstallPayState = 2;
            this.CloseMethod(window);
        }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        /// <param name="window"></param>
        private void CloseMethod(Window window)
        {
            // Stop the timer started in the constructor before the window closes.
            _dispatcherTimer.Stop();
            window?.Close();
        }

        /// <summary>
        /// 打开登陆窗口
        /// </summary>
        private async void LoginMethod()
        {
            // The login result is ignored and the window stays open.
            await PayHelp.Instance.Login();
        }

        protected override string[] GetItemPriceById()
        {
            // This window uses its own list of uninstall goods IDs.
            return PayHelp.Instance.UnInstallCommodityID();
        }

        /// <summary>
        /// Only the monthly plan is relabelled. Every other type keeps its fetched text and price.
        /// </summary>
        protected override void UpdateGoods(ref GoodsInfo[] array)
        {
            foreach (var goods in array)
            {
                switch (goods.VipType)
                {
                    case VipType.月度会员15:
                        goods.Name = "月度VIP";
                        goods.Desc1 = goods.Unit + goods.OrgPrice.ToString("f2");
                        goods.Desc2 = $"折合{goods.OrgPrice / 30m:f2}元/天";
                        goods.Desc3 = "0";
                        break;
                };
            }
        }
    }
}
