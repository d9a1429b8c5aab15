using System;
using Dispatcher = System.Windows.Threading.Dispatcher;
using Netpower.Models.App;
using Netpower.UI.Mvvm;

namespace WMMediaPlayer.Pay.ViewModel
{
    /// <summary>
    /// 支付会员View逻辑类
    /// </summary>
    public class PaymentVIPViewModel : VipViewModelBase
    {

        private string _purchaseVipTip = string.Empty;

        /// <summary>
        /// 购买会员提示
        /// </summary>
        public string PurchaseVipTip
        {
            get => _purchaseVipTip;
            set
            {
                this._purchaseVipTip = value;
                SetValue(ref _purchaseVipTip, value);
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public PaymentVIPViewModel()
        {
            CloseCommand = new GalaSoft.MvvmLight.Command.RelayCommand<System.Windows.Window>(CloseMethod);
            LoginCommand = new GalaSoft.MvvmLight.Command.RelayCommand(LoginMethod);
            this._dispatcherTimer.Start();
        }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        private void CloseMethod(System.Windows.Window window)
        {
            // Stop the timer started in the constructor before the window closes. The retention
            // window then opens only if the current account is still not VIP.
            _dispatcherTimer.Stop();
            window?.Close();
            //关闭会员窗口后不是会员则打开挽留窗口
            if (!Netpower.AppBase.AppManager.Current.Account.User.IsVip)
                PayHelp.OpenDetainmentVIP();
        }

        /// <summary>
        /// 打开登陆窗口
        /// </summary>
        private async void LoginMethod()
        {
            // Login returns false when no login happened. The window closes only for a permanent
            // VIP and only once a window has been captured.
            if (await PayHelp.Instance.Login())
            {
                if (PayHelp.Instance.IsPermanentVIP && window != null)
                {
                    this.CloseMethod(window);
                }
            }
        }
        /// <summary>
        /// 得到商品ID列表
        /// </summary>
        /// <returns></returns>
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
            // Items are changed in place. VIP types not listed keep their fetched text and price.
            foreach (var goods in array)
            {
                switch (goods.VipType)
                {
                    case VipType.月度会员15:
                        goods.Name = "月度VIP";
                        goods.Desc1 = goods.Unit + goods.OrgPrice.ToString("f2");
                        // Daily figure uses a 30-day month, for example OrgPrice 30.00 gives
                        // "折合1.00元/天".
                        goods.Desc2 = $"折合{goods.OrgPrice / 30m:f2}元/天";
                        // Desc3 carries the coupon amount, so plans without a coupon show "0".
                        goods.Desc3 = "0";
                        break;
                    case VipType.年度会员256:
                        goods.Name = "一年VIP";
                        goods.Desc1 = goods.Unit + goods.OrgPrice.ToString("f2");
                        // Daily figure uses a 365-day year, for example OrgPrice 365.00 gives 1.00
                        // per day.
                        goods.Desc2 = $"折合{goods.OrgPrice / 365m:f2}元/天";
                        goods.Desc3 = "0";
                        break;
                    case VipType.永久会费986:
                        goods.Name = "终身VIP";
                        // Coupons must be a decimal string or decimal.Parse throws. For example
                        // OrgPrice 100 and Coupons "20" give Price 120.
                        goods.Price = goods.OrgPrice + decimal.Parse(Coupons);
                        goods.Recommended = true;
                        goods.Desc1 = goods.Unit + goods.OrgPrice.ToString("f2");
                        goods.Desc2 = "周年特别活动价";
                        goods.Desc3 = Coupons;
                        break;
                    default:
                        break;
                };

            }
        }
    }
}
