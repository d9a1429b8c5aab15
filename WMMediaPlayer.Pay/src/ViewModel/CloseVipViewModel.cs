/*
 * Builds a close-time offer from two goods: the one whose Id matches
 * PayHelp.Instance.CommodityID() and the one matching CloseID(). GetItemPriceById supplies the IDs
 * to load, and UpdateGoods adjusts the loaded goods. UpdateGoods raises both products' OrgPrice by
 * the Coupons amount, fills the three bound price strings through CountPay, then drops the regular
 * product from the array. CloseMethod stops the shared _dispatcherTimer before closing the window.
 */
using GalaSoft.MvvmLight.Command;
using Netpower.AppBase;
using Netpower.Models.App;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace WMMediaPlayer.Pay.ViewModel
{
  public  class CloseVipViewModel : VipViewModelBase
    {
        private string _originalPrice;
        public string OriginalPrice
        {
            get { return _originalPrice; }
            set
            {
                if (_originalPrice != value)
                {
                    SetValue(ref _originalPrice, value);
                }
            }
        }
        private string _preferentialPrice;
        public string PreferentialPrice
        {
            get { return _preferentialPrice; }
            set
            {
                if (_preferentialPrice != value)
                {
                    SetValue(ref _preferentialPrice, value);
                }
            }
        }
        private string _VIPPrice;
        public string VIPPrice
        {
            get { return _VIPPrice; }
            set
            {
                if (_VIPPrice != value)
                {
                    SetValue(ref _VIPPrice, value);
                }
            }
        }

        private GoodsInfo Close_VipProduct { get; set; }
        public GoodsInfo VIP_VipProduct { get; set; }
        public CloseVipViewModel()
        {
            CloseCommand = new RelayCommand<Window>(CloseMethod);
            LoginCommand = new RelayCommand(LoginMethod);
        }
        protected override string[] GetItemPriceById()
        {
            return PayHelp.Instance.CloseCommodityID();
        }
        void CloseMethod(Window window)
        {
            _dispatcherTimer.Stop();
            window?.Close();
        }

        private async void LoginMethod() => await PayHelp.Instance.Login();
        /// <summary>
        /// Needs both products to have been set by UpdateGoods first. Example: a regular OrgPrice
        /// of 100 is raised by Coupons "30" to 130, and the close Price is 50, so OriginalPrice is
        /// "130", PreferentialPrice "50" and VIPPrice "80". The "f0" format rounds to whole units.
        /// </summary>
        void CountPay()
        {
            OriginalPrice = VIP_VipProduct.OrgPrice.ToString("f0");
            PreferentialPrice = Close_VipProduct.Price.ToString("f0");
            VIPPrice = (VIP_VipProduct.OrgPrice - Close_VipProduct.Price).ToString("f0");
        }

        /// <summary>
        /// The array is passed by ref, so the shortened copy built at the end replaces the caller's
        /// array. decimal.Parse throws if Coupons is not numeric.
        /// </summary>
        protected override void UpdateGoods(ref GoodsInfo[] array)
        {
            GoodsInfo regularProduct = null;
            foreach (GoodsInfo gi in array)
            {
                if (gi.Id == PayHelp.Instance.CommodityID())
                {
                    gi.OrgPrice = gi.OrgPrice + decimal.Parse(Coupons);
                    VIP_VipProduct = gi;
                    regularProduct = gi;
                }
                if (gi.Id == PayHelp.Instance.CloseID())
                {
                    gi.OrgPrice = gi.OrgPrice + decimal.Parse(Coupons);
                    Close_VipProduct = gi;
                }
            }
            CountPay();
            var remaining=new List<GoodsInfo>(array);
            remaining.Remove(regularProduct);
            array = remaining.ToArray();
        }
    }
}
