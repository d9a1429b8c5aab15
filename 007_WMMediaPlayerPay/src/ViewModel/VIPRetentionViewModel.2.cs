using GalaSoft.MvvmLight.Command;
using Netpower.Models.App;
using Netpower.UI.Mvvm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace WMMediaPlayer.Pay.ViewModel
{
    /// <summary>
    /// 支付会员View逻辑类
    /// </summary>
    public class VIPRetentionViewModel : VipViewModelBase
    {
        private string _originalPrice;
        private string _preferentialPrice;
        private string _VIPPrice;
        private string _VIPFavourable;

        public string OriginalPrice
        {
            get
            {
                return _originalPrice;
            }
            set
            {
                if (_originalPrice != value)
                {
                    SetValue(ref _originalPrice, value, nameof(OriginalPrice));
                }
            }
        }

        public string PreferentialPrice
        {
            get
            {
                return _preferentialPrice;
            }
            set
            {
                if (_preferentialPrice != value)
                {
                    SetValue(ref _preferentialPrice, value, nameof(PreferentialPrice));
                }
            }
        }

        public string VIPPrice
        {
            get
            {
                return _VIPPrice;
            }
            set
            {
                if (_VIPPrice != value)
                {
                    SetValue(ref _VIPPrice, value, nameof(VIPPrice));
                }
            }
        }

        public string VIPFavourable
        {
            get
            {
                return _VIPFavourable;
            }
            set
            {
                if (_VIPFavourable != value)
                {
                    SetValue(ref _VIPFavourable, value, nameof(VIPFavourable));
                }
            }
        }

        private string mDisplayPrice;

        public string DisplayPrice
        {
            get { return mDisplayPrice; }
            set
            {
                if (mDisplayPrice != value)
                {
                    SetValue(ref mDisplayPrice, value);
                }
            }
        }



        /// <summary>
        /// 构造函数
        /// </summary>
        public VIPRetentionViewModel()
        {
            CloseCommand = new RelayCommand<Window>(this.CloseMethod);
            LoginCommand = new RelayCommand(this.LoginMethod);
            this._dispatcherTimer.Start();
        }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        private void CloseMethod(Window window)
        {
            _dispatcherTimer.Stop();
            window?.Close();
        }
        /// <summary>
        /// 打开登陆窗口
        /// </summary>
        private async void LoginMethod()
        {
            await PayHelp.Instance.Login();
        }

        /// <summary>
        /// Both products are set in UpdateGoods. CountPay dereferences both, so each ID must be
        /// among the fetched goods or a NullReferenceException is thrown.
        /// </summary>
        private GoodsInfo Retention_VipProduct { get; set; }

        public GoodsInfo VIP_VipProduct { get; set; }

        protected override string[] GetItemPriceById()
        {
            return PayHelp.Instance.GetRetentionGoodsID();
        }

        private void CountPay()
        {
            // OrgPrice already includes the coupon added in UpdateGoods. For example 180 plus
            // Coupons "20" shows "200".
            OriginalPrice = VIP_VipProduct.OrgPrice.ToString("f0");
            PreferentialPrice = Retention_VipProduct.Price.ToString("f0");
            // This is the gap between the two prices. For example 200 and 150 give "50".
            VIPPrice = (VIP_VipProduct.Price - Retention_VipProduct.Price).ToString("f0");
            DisplayPrice = VIP_VipProduct?.Price.ToString("f0");
            VIPFavourable = Coupons;
        }

        protected override void UpdateGoods(ref GoodsInfo[] array)
        {
            GoodsInfo del = null;
            foreach (var goods in array)
            {
                if (goods.Id == PayHelp.Instance.CommodityID())
                {
                    // If both IDs match the same item, the coupon is added to it twice.
                    goods.OrgPrice += decimal.Parse(Coupons);
                    del = VIP_VipProduct = goods;
                }

                if (goods.Id == PayHelp.Instance.RetentionCommodityID())
                {
                    goods.OrgPrice += decimal.Parse(Coupons);
                    Retention_VipProduct = goods;
                }
            }
            // CountPay runs after the loop so both products are found first.
            CountPay();

            // The main VIP product is removed from the shown list. Its prices appear only through
            // the properties set in CountPay.
            List<GoodsInfo> list = new List<GoodsInfo>(array);
            list.Remove(del);
            array = list.ToArray();
        }
    }
}
