/*
 * Sets up the account, data and payment services for the player according to the build's
 * distribution channel, then offers login, VIP-window and product-ID helpers through one shared
 * PayHelp object. InitDataSource must run first. It registers the managers, picks login and pay
 * providers for the channel, loads the app config, analytics and AB test settings, registers the
 * goods windows and attaches the account and payment event handlers. Later, the login methods
 * select an account provider for the channel and call LoginAsync, and the Show/Open methods check
 * Window names before opening a goods window. The ID methods map the channel and the price
 * experiment to product ID strings. Account events come back through the handlers, which may copy
 * VIP data from a device account onto the new user and then raise property-changed notifications
 * so bindings re-read the computed properties.
 */
using GalaSoft.MvvmLight;
using Netpower.AppBase;
using Netpower.AppBase.Account;
using Netpower.AppBase.Data;
using Netpower.AppBase.Pay;
using Netpower.AppPlugs.Models;
using Netpower.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using WMMediaPlayer.AnalysisReport;
using WMMediaPlayer.Config;
using WMMediaPlayer.Pay.View;
using WMMediaPlayer.Pay.ViewModel;
using System.Windows.Resources;

namespace WMMediaPlayer.Pay
{
    /// <summary>
    /// Singleton view model shared by the payment windows. Most properties are computed from
    /// AppManager.Current or AccountConfig on every read, so the only state it keeps is the payment
    /// path, token, uninstall state, closing window and the two device user snapshots.
    /// </summary>
    public partial class PayHelp : ViewModelBase
    {
        public string Camory_AUTH_Salt { get; private set; }

        /// <summary>
        /// 非会员红色显示
        /// </summary>
        public bool TipVip
        {
            get
            {
                return AppManager.Current.ABTest.IsRole("TipVip", "A");
            }
        }
        /// <summary>
        /// 折扣低到一块线
        /// </summary>
        public bool ShowDiscount
        {
            get
            {
                return AppManager.Current.ABTest.IsRole("ShowDiscount", "B");
            }
        }
        public bool LenovoDeviceLogin
        {
            get
            {
                return AppManager.Current.ABTest.IsRole("LenovoDevice", "B");
            }
        }
        public bool QihuNetpowerDeviceLogin { get { return AppManager.Current.ABTest.IsRole("QihuNetpowerDevice", "B"); } }
    }
}
