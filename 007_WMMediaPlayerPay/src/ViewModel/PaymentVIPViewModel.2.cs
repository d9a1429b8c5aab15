using System;
using Dispatcher = System.Windows.Threading.Dispatcher;
using Netpower.Models.App;
using Netpower.UI.Mvvm;

namespace WMMediaPlayer.Pay.ViewModel
{
    /// <summary>
    /// 支付会员View逻辑类
    /// </summary>
    public partial class PaymentVIPViewModel : VipViewModelBase
    {
    }
}
