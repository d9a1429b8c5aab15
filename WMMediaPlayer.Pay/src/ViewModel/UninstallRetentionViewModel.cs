/*
 * Offers goods from PayHelp.Instance.UnInstallCommodityID(), and UpdateGoods relabels only monthly
 * VIP items. Confirm records UninstallPayState 1 and Cancel records 2 before closing, while the
 * plain close command leaves the state untouched. Every close stops the shared timer, which the
 * constructor starts. Loaded stores the window in the base field.
 */
using GalaSoft.MvvmLight.Command;
using Netpower.Models.App;
using System.Windows;
using System.Windows.Input;
using Netpower.UI.Mvvm;

namespace WMMediaPlayer.Pay.ViewModel
{
    /// <summary>
    /// 支付会员View逻辑类
    /// </summary>
    public partial class UninstallRetentionViewModel : VipViewModelBase
    {
        public ICommand ConfirmCommand { get; set; }
        public ICommand CancelCommand { get; set; }
        public UninstallRetentionViewModel()
        {
            ConfirmCommand = new RelayCommand<Window>(ConfirmMethod);
            CancelCommand = new RelayCommand<Window>(CancelMethod);
            CloseCommand = new RelayCommand<Window>(CloseMethod);
            LoginCommand = new RelayCommand(LoginMethod);
            LoadedCommand = new RelayCommand<Window>(LoadedMethod);
            _dispatcherTimer.Start();
        }

        private async void LoadedMethod(Window _window) => window = _window;
        private void ConfirmMethod(Window window)
        {
            // The state is written before closing, so it is already set by the time the window is
            // gone.
            PayHelp.Instance.UninstallPayState = 1;
            CloseMethod(window);
        }

        private void CancelMethod(Window window)
        {
            PayHelp.Instance.UninstallPayState = 2;
            CloseMethod(window);
        }

        private async void LoginMethod()
        {
            await PayHelp.Instance.Login();
        }

        private void CloseMethod(Window window)
        {
            _dispatcherTimer.Stop();
            window?.Close();
        }
        public bool CloseWindowWhenPaySuccess = true;
        protected override string[] GetItemPriceById()
        {
            return PayHelp.Instance.UnInstallCommodityID();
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
                        // The per-day figure is OrgPrice divided by 30, so 15 gives "0.50".
                        gi.Desc2 = "折合" + (gi.OrgPrice / 30).ToString("f2") + "元/天";
                        gi.Desc3 = "0";
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
