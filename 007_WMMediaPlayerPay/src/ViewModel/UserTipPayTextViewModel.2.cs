using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System.Windows;

namespace WMMediaPlayer.Pay.ViewModel
{
    /// <summary>
    /// 支付类型窗口逻辑处理类
    /// </summary>
    public partial class UserTipPayTextViewModel : ViewModelBase
    {
    }
}
