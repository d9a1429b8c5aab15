using Netpower.Models.App;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using HandyControl.Tools.Extension;
using System;

using GoodsInfo = Netpower.Models.App.GoodsInfo;
using AppManager = Netpower.AppBase.AppManager;

namespace WMMediaPlayer.Pay.ViewModel
{
    /// <summary>
    /// 支付会员View逻辑类
    /// </summary>
    public partial class TipVipViewModel : IDialogResultable<bool>
    {
    }
}
