/*
 * Offers three fixed store items and flags every lifetime VIP item as recommended.
 * MicrosoftPayCommand opens the payment window with PayType.微软 for the selected item, passing the
 * given window. CloseMethod stops the shared timer and closes the window.
 */
using GalaSoft.MvvmLight.Command;
using Netpower.AppBase;
using Netpower.Models.App;
using System.Windows;

namespace WMMediaPlayer.Pay.ViewModel
{
    public class MicrosoftVIPViewModel : VipViewModelBase
    {
        protected override string[] GetItemPriceById()
        {
            return new string[] { "9NB2T93MBG63", "9N416MFSBS13", "9N7HCG3DVZCX" };
        }
        public MicrosoftVIPViewModel()
        {
            CloseCommand = new RelayCommand<Window>(CloseMethod);
            MicrosoftPayCommand = new RelayCommand<Window>(MicrosoftPayMethod);
        }
        public RelayCommand<Window> MicrosoftPayCommand { get; set; }
        private void CloseMethod(Window window)
        {
            _dispatcherTimer.Stop();
            window?.Close();
        }
        protected override void UpdateGoods(ref GoodsInfo[] array)
        {
            foreach (GoodsInfo gi in array)
            {
                if (gi.VipType == VipType.终身VIP)
                {
                    gi.Recommended = true;
                }
            }
        }

        /// <summary>
        /// SelectedGoods must be set before this runs, because its Id is read directly.
        /// </summary>
        public async void MicrosoftPayMethod(Window window) => await AppManager.Current.Payment.OpenPayWindowAsync(new OrderInfo() { PayType = PayType.微软, GoodsId = SelectedGoods.Id }, window);
    }
}
