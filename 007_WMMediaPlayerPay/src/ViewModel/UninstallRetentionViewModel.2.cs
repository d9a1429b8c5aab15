using Netpower.Models.App;
using Netpower.UI.Mvvm;
using System.Windows;
using System.Windows.Input;

namespace WMMediaPlayer.Pay.ViewModel
{
    /// <summary>
    /// 支付会员View逻辑类
    /// </summary>
    public partial class UninstallRetentionViewModel : VipViewModelBase
    {
    }
}
