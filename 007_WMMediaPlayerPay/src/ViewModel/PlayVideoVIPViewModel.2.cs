using GalaSoft.MvvmLight.Command;
using Netpower.UI.Mvvm;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Dispatcher = System.Windows.Threading.Dispatcher;
using GoodsInfo = Netpower.Models.App.GoodsInfo;
using VipType = Netpower.Models.App.VipType;
using AppManager = Netpower.AppBase.AppManager;
using GalaSoft.MvvmLight.Ioc;

namespace WMMediaPlayer.Pay.ViewModel
{
    /// <summary>
    /// 支付会员View逻辑类
    /// </summary>
    public partial class PlayVideoVIPViewModel : VipViewModelBase
    {
    }
}
