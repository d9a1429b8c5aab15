/*
 * Builds the user panel's state from PayHelp.Instance and AccountConfig: login, VIP and channel
 * flags are read live on every get, so the view refreshes only when a change notification is
 * raised. Commands created in the constructor route to Login, OutLogin, Refresh, OpenVip and Close.
 * Login and OutLogin choose their path by distribution channel and device, and some logouts fall
 * back to a device-account login. Close always runs on the UI dispatcher, sets Result to false and
 * calls the CloseAction the host assigns.
 */
using HandyControl.Tools.Extension;
using Netpower.AppBase;
using Netpower.AppBase.Account;
using Netpower.Models.App;
using Newtonsoft.Json.Linq;
using System;
using System.Windows;
using WMMediaPlayer.AnalysisReport;
using WMMediaPlayer.Config;
using WMMediaPlayer.Pay.EntityClass;

namespace WMMediaPlayer.Pay.ViewModel
{
    /// <summary>
    /// 支付VM
    /// </summary>
    public partial class UserInfoControlViewModel : GalaSoft.MvvmLight.ViewModelBase, IDialogResultable<bool>
    {

        /// <summary>
        /// 当前用户是否是联想渠道
        /// </summary>
        public bool IsLenovoIntermodal
        {
            get => AccountConfig.PackageChannel == PublishPlatform.LenovoIntermodalPack;
        }
        /// <summary>
        /// 当前用户是否是360渠道
        /// </summary>
        public bool IsQihuIntermodal
        {
            get => AccountConfig.PackageChannel == PublishPlatform.QihuIntermodalPack;
        }
        public bool IsQihu_Lenovo_SEM
        {
            // True for any of the five channel flags above, plus one further channel that has no
            // flag of its own.
            get => IsLenovoIntermodal || IsQihuIntermodal || IsMicrosoftStore || IsY2345 || IsSEM
                || AccountConfig.PackageChannel == PublishPlatform.SogouPack
                ;
        }
    }
}
