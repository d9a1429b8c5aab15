/*
 * Works out the retention offer's prices. UpdateGoods picks the regular VIP product and the
 * retention product out of the fetched goods and adds the coupon amount to their original prices.
 * CountPay then formats the price strings the view binds to. Each setter compares before calling
 * SetValue, so an unchanged value raises no notification. The base class timer starts in the
 * constructor and is stopped in CloseMethod.
 */
using Netpower.Models.App;
using Netpower.UI.Mvvm;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using GalaSoft.MvvmLight.Command;

namespace WMMediaPlayer.Pay.ViewModel
{
    /// <summary>
    /// 支付会员View逻辑类
    /// </summary>
    public partial class VIPRetentionViewModel : VipViewModelBase
    {
       
        private string _originalPrice;
        private string _preferentialPrice;
        private string _VIPPrice;
        private string _VIPFavourable;
        private string mDisplayPrice;
        /// <summary>
        /// 原价
        /// </summary>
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
        /// <summary>
        /// 特惠价
        /// </summary>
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
        /// <summary>
        /// VIP优惠
        /// </summary>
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
        /// <summary>
        /// 优惠券优惠
        /// </summary>
        public string VIPFavourable
        {
            get { return _VIPFavourable; }
            set
            {
                if (_VIPFavourable != value)
                {
                    SetValue(ref _VIPFavourable, value);
                }
            }
        }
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
            CloseCommand = new GalaSoft.MvvmLight.Command.RelayCommand<System.Windows.Window>(CloseMethod);
            LoginCommand = new GalaSoft.MvvmLight.Command.RelayCommand(LoginMethod);
            // Runs from construction on. In this class it is stopped only in CloseMethod, which
            // runs before the window closes.
            _dispatcherTimer.Start();
        }
        /// <param name="window"></param>
        private void CloseMethod(System.Windows.Window window)
        {
            _dispatcherTimer.Stop();
            window?.Close();
        }
        private async void LoginMethod()
        {
            await PayHelp.Instance.Login();
        }
        /// <summary>
        /// 留存商品
        /// </summary>
        GoodsInfo Retention_VipProduct { get; set;}

        /// <summary>
        /// VIP商品
        /// </summary>
        public GoodsInfo VIP_VipProduct { get; set; }
        /// <summary>
        /// 重写基类的gid方法为：当前类的商品id
        /// </summary>
        /// <returns></returns>
        protected override string[] GetItemPriceById()
        {
            // Supplies the retention goods IDs in place of the base class's own IDs.
            return PayHelp.Instance.GetRetentionGoodsID();
        }

        /// <summary>
        /// 计算最后需要显示的折扣值
        /// </summary>
        void CountPay()
        {
            // A product that UpdateGoods did not find leaves its prices null. All values are
            // rounded to whole units by "f0", e.g. 29.9 becomes "30".
            OriginalPrice = VIP_VipProduct?.OrgPrice.ToString("f0");
            PreferentialPrice = Retention_VipProduct?.Price.ToString("f0");
            // The saving is the VIP price minus the retention price, e.g. 30 - 20 gives "10".
            VIPPrice=(VIP_VipProduct?.Price - Retention_VipProduct?.Price)?.ToString("f0");
            DisplayPrice = VIP_VipProduct?.Price.ToString("f0");
            // Shows the Coupons string unchanged.
            VIPFavourable = Coupons;
        }



        /// <summary>
        /// 更新商品信息
        /// </summary>
        /// <param name="array"></param>
        protected override void UpdateGoods(ref GoodsInfo[] array)
        {
            GoodsInfo regularProduct = null;
            foreach (var item in array)
            {
                if (item.Id == PayHelp.Instance.CommodityID())
                {
                    // Coupons must be a decimal string. For example, an OrgPrice of 98 with
                    // Coupons "10" becomes 108, and OriginalPrice then shows "108". The item is
                    // changed in place.
                    item.OrgPrice = item.OrgPrice + decimal.Parse(Coupons);
                    // If several items share this ID, the last one wins for both regularProduct and
                    // VIP_VipProduct.
                    regularProduct = VIP_VipProduct = item;
                }
                if (item.Id == PayHelp.Instance.RetentionCommodityID())
                {
                    item.OrgPrice = item.OrgPrice + decimal.Parse(Coupons);
                    Retention_VipProduct = item;
                }
            }

            // Runs even when neither ID matched, in which case the price fields are still null.
            CountPay();
            var remaining = new List<GoodsInfo>(array);
            remaining.Remove(regularProduct);
            // The array passed back by ref no longer holds the VIP product. If no item matched,
            // Remove(null) finds nothing and the array keeps every item.
            array = remaining.ToArray();
        }
    }
}
