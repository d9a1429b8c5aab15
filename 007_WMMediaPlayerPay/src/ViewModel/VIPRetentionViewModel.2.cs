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
    public partial class VIPRetentionViewModel : VipViewModelBase
    {
    }
}
