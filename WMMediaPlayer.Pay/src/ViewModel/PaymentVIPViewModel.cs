/*
 * Shows the standard offer with a rotating recent-purchase notice. Its timer starts in the
 * constructor, and goods are relabelled by VipType the same way as in NewVipViewModel.
 * ChangePurchaseVipTip starts a background loop that rewrites PurchaseVipTip every five seconds
 * until the window closes.
 * Closing stops the timer and, for a user who is not VIP, opens the detainment offer. A successful
 * login by a permanent VIP closes the stored window.
 */
using GalaSoft.MvvmLight.Command;
using Netpower.Models.App;
using System;
using System.Collections.Generic;
using System.Windows;
using Dispatcher = System.Windows.Threading.Dispatcher;
using Netpower.UI.Mvvm;

namespace WMMediaPlayer.Pay.ViewModel
{
    /// <summary>
    /// 支付会员View逻辑类
    /// </summary>
    public partial class PaymentVIPViewModel : VipViewModelBase
    {
        string _purchaseVipTip = string.Empty;
        public string PurchaseVipTip
        {
            get
            {
                return _purchaseVipTip;
            }
            set
            {
                _purchaseVipTip = value;
                SetValue(ref _purchaseVipTip, value);
            }
        }

        List<string> PhoneNumSegment = new List<string> { "135", "136", "137", "138", "139", "150", "151", "152", "157", "158", "159" };
        public PaymentVIPViewModel()
        {
            CloseCommand = new RelayCommand<Window>(CloseMethod);
            LoginCommand = new RelayCommand(LoginMethod);
            _dispatcherTimer.Start();
        }
        void CloseMethod(Window window)
        {
            _dispatcherTimer.Stop();
            window?.Close();
            // The IsVip check runs after closing, so a user who is already VIP is not shown the
            // detainment offer.
            if (!PayHelp.Instance.IsVip)
            {
                PayHelp.OpenDetainmentVIP();
            }
        }
        private async void LoginMethod()
        {
            if (await PayHelp.Instance.Login())
            {
                if (PayHelp.Instance.IsPermanentVIP)
                {
                    // window is the base class field; if it is null, a successful login leaves the
                    // screen open.
                    if (window != null)
                    {
                        CloseMethod(window);
                    }
                }
            }
        }



        public void ChangePurchaseVipTip()
        {
            // The loop runs on the thread pool until CloseMethod stops the timer. Calling this twice
            // starts two loops writing the same property.
            System.Threading.Tasks.Task.Run(async () =>
            {
                while (_dispatcherTimer.IsEnabled)
                {
                    Random random = new Random();
                    // Next's upper bound is exclusive, so the number ranges from 1000 to 9998, the
                    // seconds from 10 to 99, and the prefix index from 0 to 9 of the eleven
                    // entries.
                    int tail = random.Next(1000, 9999);
                    int seconds = random.Next(10, 100);
                    int segmentIndex=random.Next(0, 10);
                    PurchaseVipTip = PhoneNumSegment[segmentIndex] + "****" + tail + "  " + seconds + "秒前购买了永久会员";
                    await System.Threading.Tasks.Task.Delay(5000);
                }

            });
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
                        gi.Name = "一年VIP";
                        gi.Desc1 = gi.Unit + gi.OrgPrice.ToString("f2");
                        gi.Desc2 = "折合" + (gi.OrgPrice / 365).ToString("f2") + "元/天";
                        gi.Desc3 = "0";
                        break;
                    case VipType.终身VIP:
                        gi.Name = "终身VIP";
                        gi.Price = gi.OrgPrice + decimal.Parse(Coupons);
                        gi.Recommended = true;
                        gi.Desc1 = gi.Unit + gi.OrgPrice.ToString("f2");
                        gi.Desc2 = "周年特别活动价";
                        gi.Desc3 = Coupons;
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
