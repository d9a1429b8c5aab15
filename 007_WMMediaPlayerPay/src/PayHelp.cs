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
    public class PayHelp : ViewModelBase
    {
        /// <summary>
        /// 用户登录信息更新
        /// </summary>
        public PayLoginStatusDelegate PayLoginStatusChanged;
        public delegate void PayLoginStatusDelegate(Object account, EventArgs e);


        /// <summary>
        /// 用户信息状态改变
        /// </summary>
        public PayUserInfoDelegate PayUserInfoChanged;
        public delegate void PayUserInfoDelegate(Object account, EventArgs e);

        /// <summary>
        /// Backing field for Instance; it stays null until Instance is first read.
        /// </summary>
        private static PayHelp instance;

        public string PackageName { get; private set; }

        public string AppVersion { get; private set; }

        public string Camory_AUTH_Salt { get; private set; }

        /// <summary>
        /// Passes straight through to AppManager.Current.Account with nothing cached, so it always
        /// reflects the manager held there at read time.
        /// </summary>
        public IAccountManager Account { get { return AppManager.Current.Account; } }

        /// <summary>
        /// 是否已登录
        /// </summary>
        public bool IsLogin { get { return AppManager.Current.Account.IsLogin; } }

        /// <summary>
        /// Tolerates a missing User: the conditional access yields null, and null == true is false,
        /// so a logged-out state reads as not VIP.
        /// </summary>
        public bool IsVip { get { return AppManager.Current.Account.User?.IsVip == true; } }

        /// <summary>
        /// True only for PublishPlatform.Lenovo; Lenovo_Inject does not count. This matters in the
        /// ID methods, where this flag picks between the two experiment price lists.
        /// </summary>
        public bool IsLenovoIntermodalPack { get { return AccountConfig.PackageChannel == Netpower.Models.App.PublishPlatform.Lenovo; } }

        public bool IsQihuIntermodal { get { return AccountConfig.PackageChannel == Netpower.Models.App.PublishPlatform.Qihu; } }

        /// <summary>
        /// Same channel test as IsLenovoIntermodalPack || IsQihuIntermodal, written out in full.
        /// </summary>
        public bool IsIntermodal { get{ return AccountConfig.PackageChannel == Netpower.Models.App.PublishPlatform.Qihu || AccountConfig.PackageChannel == Netpower.Models.App.PublishPlatform.Lenovo; } }

        public bool IsMicrosoftStore { get { return AccountConfig.PackageChannel == Netpower.Models.App.PublishPlatform.MicrosoftStore; } }

        /// <summary>
        /// Groups the two Video_ channels. The login, device-login and user-changing code treats
        /// them together with the SEM channels.
        /// </summary>
        public bool IsY2345 { get { return AccountConfig.PackageChannel == Netpower.Models.App.PublishPlatform.Video_Yahoo || AccountConfig.PackageChannel == Netpower.Models.App.PublishPlatform.Video_Google; } }

        /// <summary>
        /// Covers both SEM channels. Together with IsY2345, it decides which non-VIP users get a
        /// NetpowerDevice lookup in Account_UserChanging.
        /// </summary>
        public bool IsSEM { get { return AccountConfig.PackageChannel == Netpower.Models.App.PublishPlatform.Official_SEM_Global || AccountConfig.PackageChannel == Netpower.Models.App.PublishPlatform.Official_SEM; } }

        /// <summary>
        /// Inner_Test builds are excluded from the ExperimentPrice override in every product-ID
        /// method.
        /// </summary>
        public bool IsInner { get { return AccountConfig.PackageChannel == Netpower.Models.App.PublishPlatform.Inner_Test; } }

        /// <summary>
        /// 永久会员
        /// </summary>
        public bool IsPermanentVIP { get { return AppManager.Current.Account.User.IsPermanentVip; } }

        /// <summary>
        /// 实验一价格
        /// </summary>
        public bool ExperimentPrice
        {
            get
            {
                // Queries the AB test on every read and caches nothing, so the result depends on
                // InitDataSource having loaded the AB settings. Every product-ID method checks
                // this first. For PublishPlatform.Lenovo builds the experiment branch returns
                // exactly the IDs the channel branch would, so group B changes nothing there.
                return AppManager.Current.ABTest.IsRole("ExperimentPrice", "B");
            }
        }

        /// <summary>
        /// 是否打开单独窗口
        /// </summary>
        public bool AppWindow
        {
            get
            {
                // Here group "A" means true, whereas ExperimentPrice and the other price and
                // device flags use "B".
                return AppManager.Current.ABTest.IsRole("AppWindow", "A");
            }
        }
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
        /// 黑白动态图显示
        /// </summary>
        public bool BlackToWhite
        {
            get
            {
                return AppManager.Current.ABTest.IsRole("BlackToWhite", "B");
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
                // In group B, Login leaves the provider selection alone on PublishPlatform.Lenovo
                // builds, LoginByAutoDevice falls back to the LenovoDevice provider, and
                // Account_UserChanging may copy VIP data from the LenovoDevice account.
                return AppManager.Current.ABTest.IsRole("LenovoDevice", "B");
            }
        }
        /// <summary>
        /// 播放视频限制打开会员说明窗口
        /// </summary>
        public bool PlayVideoVIP_B
        {
            get
            {
                return AppManager.Current.ABTest.IsRole("PlayVideoVIP", "B");
            }
        }
        /// <summary>
        /// 播放视频限制打开会员说明窗口
        /// </summary>
        public bool PlayVideoVIP_A
        {
            get
            {
                // PlayVideoVIP_A and PlayVideoVIP_B read the same experiment key, so a user in
                // neither group gets false from both.
                return AppManager.Current.ABTest.IsRole("PlayVideoVIP", "A");
            }
        }
        /// <summary>
        /// In group B, Qihu builds skip the WxOfficial selection in Login, fall back to the
        /// NetpowerDevice provider in LoginByAutoDevice, and qualify for the NetpowerDevice VIP
        /// lookup in Account_UserChanging.
        /// </summary>
        public bool QihuNetpowerDeviceLogin { get { return AppManager.Current.ABTest.IsRole("QihuNetpowerDevice", "B"); } }
        public bool QihuPopupPrompt
        {
            get
            {
                return AppManager.Current.ABTest.IsRole("QihuPopupPrompt", "B");
            }
        }

        public bool Uninstall_250625
        {
            get
            {
                return AppManager.Current.ABTest.IsRole("Uninstall_250625", "B");
            }
        }

        /// <summary>
        /// Payment path recorded by the last Show call that passed its checks. The retention,
        /// uninstall and exit openers reuse it in their reports, so they report the path of
        /// whichever purchase window was opened before them.
        /// </summary>
        public AnalysisReportEnum.PaymentPath mPaymentPath { get; set; }

        /// <summary>
        /// Set by OpenCloseAppVIP to the window passed in. Because it is static, it keeps that
        /// reference after the exit dialog closes unless other code clears it.
        /// </summary>
        public static Window? _Window { get; set; }
        private string _VipDescribe
        {
            get
            {
                // There are three outcomes. Not VIP gives "暂无会员", which also covers a logged-out
                // state because IsVip is then false. VIP with no expiry time gives "暂未登录".
                // Otherwise the expiry is shown as yyyy-MM-dd, with the time of day dropped.
                if (IsVip == false)
                {
                    return "暂无会员";
                }
                else if (AppManager.Current.Account.User.VipExpiredTime == null)
                {
                    return "暂未登录";
                }
                else
                {
                    // The explicit cast from the nullable VipExpiredTime runs only after the null
                    // test above has failed.
                    return ((DateTime)AppManager.Current.Account.User.VipExpiredTime).ToString("yyyy-MM-dd");
                }
            }
        }
        public string VipDescribe
        {
            get
            {
                return _VipDescribe;
            }
            // The assigned value is discarded. Assigning anything only raises the notification, so
            // bindings re-read the text computed by _VipDescribe.
            set
            {
                RaisePropertyChanged("VipDescribe");
            }
        }

        public bool IsTipShowWindow { get; set; }

        /// <summary>
        /// Snapshot fetched by SetLenovoUserDeviceAsync on PublishPlatform.Lenovo builds. It is
        /// null until that runs and can be null afterwards if the fetch returns no user.
        /// </summary>
        public Netpower.Models.App.User? UserLenovoDevice { get; private set; }

        /// <summary>
        /// Snapshot fetched by SetLenovoUserDeviceAsync on the SEM, Video_, Qihu and Inner_Test
        /// builds. It is null until that runs.
        /// </summary>
        public Netpower.Models.App.User? UserNetpowerDevice { get; private set; }

        public bool LenovoDeviceMigration { get; private set; }

        public bool IsLenovoDevice
        {
            get
            {
                // Reads Account.User directly, so it expects a user object to exist.
                // RaisePropertyChangedValue notifies bindings of this and IsNetpowerDevice after
                // login changes.
                return AppManager.Current.Account.User.AccountType == Netpower.Models.App.AccountType.LenovoDevice;
            }
        }

        public bool IsNetpowerDevice
        {
            get
            {
                return AppManager.Current.Account.User.AccountType == Netpower.Models.App.AccountType.NetpowerDevice;
            }
        }
        public static PayHelp Instance
        {
            get
            {
                // Created on first read; every later read returns the same object. The handlers
                // attached in InitDataSource and the fields above are therefore shared by every
                // caller.
                if (instance == null)
                {
                    instance = new PayHelp();
                }
                return instance;
            }
        }

        /// <summary>
        /// 初始化数据源
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        public async Task InitDataSource(string version)
        {
            // The nested calls run from the inside out. The account manager is registered on the
            // container first, and each Register call's return value is passed to the next, so the
            // data manager and then the payment manager are registered on that result.
            AppIocEx.RegisterPaymentManager<PaymentManager>
                (AppIocEx.RegisterDataManager<DataManager>
                (AppIocEx.RegisterAccountManager<AccountManager>(AppManager.Current.Ioc)));

            AppVersion = version;


            // Built here but only handed over in SetAppConfig further down, after the account and
            // pay providers have been registered.
            Netpower.Models.App.AppInfo appInfo = new Netpower.Models.App.AppInfo
            {
                AppIcon = AccountConfig.AppIconString,
                AppName = "幂果万能播放器",
                Version = version,
                Package = AccountConfig.PackageName,
                Platform = AccountConfig.PackageChannel,                
                NetpowerApiKey = AccountConfig.AuthKey
            };

            // Registers login providers for the channel. Registering makes a provider available,
            // and a Use call selects it as the active one. PublishPlatform.Lenovo and the
            // SEM/Video_/Inner_Test group only register here and leave the choice to Login and the
            // device login methods. MicrosoftStore and the default branch select their provider at
            // once.
            switch (AccountConfig.PackageChannel)
            {
                case Netpower.Models.App.PublishPlatform.Lenovo:
                    // Both Lenovo providers get identical config built from the same AccountConfig
                    // values. LoginLenovoDeviceAccount later selects the device one.
                    Netpower.AppBase.Account.LenovoEx.RegisterLenovoAccount(
                    AppManager.Current.Account,
                        options => { options.ApiConfig = new LenovoConfig { AppId = AccountConfig.LenovoAppIdLong, MchId = AccountConfig.LenovoMchIdLong, PrivateKey = AccountConfig.LenovoPrivateKey }; }
                    );
                    Netpower.AppBase.Account.LenovoDeviceEx.RegisterLenovoDeviceAccount(
                    AppManager.Current.Account,
                        options => { options.ApiConfig = new LenovoConfig { AppId = AccountConfig.LenovoAppIdLong, MchId = AccountConfig.LenovoMchIdLong, PrivateKey = AccountConfig.LenovoPrivateKey }; }
                    );
                    break;
                case Netpower.Models.App.PublishPlatform.MicrosoftStore:
                    // Register then Use: MicrosoftStore selects its account provider here, which
                    // is why Login's MicrosoftStore case does nothing.
                    Netpower.AppBase.MicrosoftEx.RegisterMicrosoftAccount(AppManager.Current.Account);
                    Netpower.AppBase.MicrosoftEx.UseMicrosoftAccount(AppManager.Current.Account);
                    break;
                case Netpower.Models.App.PublishPlatform.Official_SEM:
                case Netpower.Models.App.PublishPlatform.Official_SEM_Global:
                case Netpower.Models.App.PublishPlatform.Video_Yahoo:
                case Netpower.Models.App.PublishPlatform.Video_Google:
                case Netpower.Models.App.PublishPlatform.Inner_Test:
                    // WxAli and NetpowerDevice are both registered so that Login can select WxAli
                    // and LoginLenovoDeviceAccount can select NetpowerDevice on these channels.
                    Netpower.AppBase.Account.WxAliAccountEx.RegisterWxAliAccount(AppManager.Current.Account);
                    Netpower.AppBase.Account.NetpowerDeviceAccountEx.RegisterNetpowerDeviceAccount(
                        AppManager.Current.Account
                        );
                    break;
                    
                // Qihu and every channel not listed above land here. WxAli with trial-code login
                // is registered and selected at once, so a later Login on a channel without its
                // own case uses this provider.
                default:
                    Netpower.AppBase.Account.WxAliAccountEx.RegisterWxAliAccount(
                    AppManager.Current.Account,
                        options =>
                        {
                            options.EnabledTrialCodeLogin = true;
                        });
                    Netpower.AppBase.Account.WxAliAccountEx.UseWxAliAccount(AppManager.Current.Account);
                    break;
            }

            // Called once on the payment manager, before the channel's pay providers are
            // registered below.
            AppManager.Current.Payment.AutoQueryQrcodePayState();

            // Pay providers use a different grouping from the account providers. Only
            // MicrosoftStore and PublishPlatform.Lenovo are special; every other channel,
            // including Qihu and the SEM group, gets both Wx and Ali QR code pay.
            switch (AccountConfig.PackageChannel)
            {
                case Netpower.Models.App.PublishPlatform.MicrosoftStore:
                    // MicrosoftStore gets store pay only, with no QR code providers.
                    Netpower.AppBase.MicrosoftEx.RegisterMicrosoftPay(AppManager.Current.Payment);
                    break;
                case Netpower.Models.App.PublishPlatform.Lenovo:
                    Netpower.AppBase.Pay.LenovoPayEx.RegisterLenovoPay(
                    AppManager.Current.Payment,
                        new LenovoPayConfig
                        { AppId = AccountConfig.LenovoAppIdLong, MchId = AccountConfig.LenovoMchIdLong, Key = AccountConfig.LenovoPrivateKey }
                    );
                    // A second Lenovo pay registration, built from the same AccountConfig values,
                    // so both Lenovo pay modes are available on this channel.
                    Netpower.AppBase.LenovoQrcodePayV1Ex.RegisterLenovoQrcodePayV1(
                        AppManager.Current.Payment,
                        new LenovoPayConfig
                        { AppId = AccountConfig.LenovoAppIdLong, MchId = AccountConfig.LenovoMchIdLong, Key = AccountConfig.LenovoPrivateKey }
                    );
                    break;
                default:
                    Netpower.AppBase.Pay.WxPayEx.RegisterWxQrcodePay(
                    AppManager.Current.Payment,
                        new Netpower.AppBase.Pay.WxQrcodePayConfig
                        { AppId = AccountConfig.WechatAppId });
                    Netpower.AppBase.Pay.AliPayEx.RegisterAliQrcodePay(
                    AppManager.Current.Payment,
                        new Netpower.AppBase.Pay.AliQrcodePayConfig
                        { AppId = AccountConfig.AliAppId });
                    break;
            }

            // Hands over the AppInfo together with fixed AB test and SEM config download
            // locations. SemInstallerNameFile resolves to
            // <ApplicationData>\<PackageName>\Configs\DownExeName.txt. This runs before the
            // analysis and AB test init calls below, so the config is already set when they start.
            AppManager.Current.SetAppConfig(new AppConfig
            {
                AppInfo = appInfo,
                ABTestConfig = new Netpower.AppBase.ABTestConfig
                {
                    DownloadUrl = "https://config.example/pc-config/videoplay/VideoPlay_ABTest.json"
                },
                SemInstallerNameFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), AccountConfig.PackageName, "Configs", "DownExeName.txt"),
                SemApiConfigUrl = "https://config.example/pc-config/videoplay/Videoplay_Install-Config.json"
            });
           
            // Awaited in sequence: AB settings load only after analysis init finishes. Every AB
            // flag on this class reads from them afterwards.
            await AppManager.Current.InitAnalysisAsync();
            await AppManager.Current.InitABTestAsync();

            //配置系统设置
            Netpower.UI.UITheme.Current.Colors.PrimaryColor = Netpower.UI.Common.UIColorConverter.ToColor("#ff6d22");
            //开通会员购买窗
            AppManager.Current.Payment.RegisterGoodsWindow(typeof(PaymentVIPView), typeof(PaymentVIPViewModel));
            // Four view/view-model pairs are registered. BuyVipView goes with
            // MicrosoftVIPViewModel, the pair ShowVIPWindow opens on MicrosoftStore builds, while
            // OpenDetainmentVIP and OpenCloseAppVIP open the retention and exit pairs.
            AppManager.Current.Payment.RegisterGoodsWindow(typeof(VIPRetention), typeof(VIPRetentionViewModel));//挽留
            AppManager.Current.Payment.RegisterGoodsWindow(typeof(BuyVipView), typeof(MicrosoftVIPViewModel));//微软
            AppManager.Current.Payment.RegisterGoodsWindow(typeof(CloseVipView), typeof(CloseVipViewModel));//退出
            // Each run of InitDataSource adds these handlers again with +=, so running it twice
            // makes every event reach them twice.
            AppManager.Current.Payment.GoodsWindowLoading += Payment_GoodsWindowLoading;
            AppManager.Current.Payment.GoodsWindowLoaded += Payment_GoodsWindowLoaded;
            AppManager.Current.Payment.GoodsWindowClosed += Payment_GoodsWindowClosed;
            AppManager.Current.Account.LoginStateChanged += Account_LoginStateChanged;
            AppManager.Current.Account.UserChanged += Account_UserChanged;
            AppManager.Current.Account.UserChanging += Account_UserChanging;
        }

        public async Task<bool> Login()
        {
            try
            {
                // When already logged in it returns true at once, with no analytics report and no
                // change of provider.
                if (Instance.IsLogin == true)
                {
                    return await Task.FromResult(true);
                }
                AnalysisReportHelper.Report_ClickLogin();
                AnalysisReportHelper.Report_LoginPagePopup();
                // Picks the provider that LoginAsync will use. Channels with no case here keep the
                // provider selected in InitDataSource or by an earlier login call.
                switch (AccountConfig.PackageChannel)
                {
                    case Netpower.Models.App.PublishPlatform.Lenovo:
                        // In LenovoDevice group B nothing is selected, so LoginAsync uses
                        // whichever provider was last selected, for example the device provider
                        // chosen by LoginLenovoDeviceAccount during auto login.
                        if (Instance.LenovoDeviceLogin == false)
                        {
                            Netpower.AppBase.Account.LenovoEx.UseLenovoAccount(AppManager.Current.Account);
                        }                       
                        break;
                    case Netpower.Models.App.PublishPlatform.MicrosoftStore:

                        break;
                    case Netpower.Models.App.PublishPlatform.Official_SEM:
                    case Netpower.Models.App.PublishPlatform.Official_SEM_Global:
                    case Netpower.Models.App.PublishPlatform.Video_Yahoo:
                    case Netpower.Models.App.PublishPlatform.Video_Google:
                    case Netpower.Models.App.PublishPlatform.Inner_Test:
                        // These channels registered WxAli and NetpowerDevice without selecting
                        // either. This selection makes Login use WxAli even after a device login
                        // has selected NetpowerDevice.
                        Netpower.AppBase.Account.WxAliAccountEx.UseWxAliAccount(AppManager.Current.Account);
                        break;
                    case Netpower.Models.App.PublishPlatform.Qihu:
                        // In QihuNetpowerDevice group B nothing is selected, so the last selected
                        // provider stays active. Otherwise WxOfficial replaces the WxAli provider
                        // chosen in InitDataSource.
                        if (Instance.QihuNetpowerDeviceLogin == false)
                        {
                            Netpower.AppBase.Account.WxOfficialAccountEx.UseWxOfficialAccount(AppManager.Current.Account);
                        }
                        break;
                }
                // Only a successful login reports the login state; a false result returns with no
                // report.
                bool flag = await AppManager.Current.Account.LoginAsync();
                if (flag == true)
                {
                    AnalysisReportHelper.Report_LoginState(Instance.Account.LoginState);
                }
                return flag;
            }
            catch (Exception)
            {
                // Any exception from the reports, the provider selection or LoginAsync becomes
                // false. Callers therefore cannot tell a thrown failure from a refused login.
                return await Task.FromResult(false);
            }
        }

        public async Task<bool> LoginByAuto()
        {
            // Returns the account manager's auto-login result unchanged.
            return await AppManager.Current.Account.AutoLoginAsync();          
        }

        public async Task LoginByAutoDevice()
        {
            // Device login is tried only when auto login fails. The three checks test different
            // channel values, so at most one runs: PublishPlatform.Lenovo with LenovoDevice in
            // group B, Qihu with QihuNetpowerDevice in group B, or the Video_/SEM/Inner_Test
            // builds with no experiment condition. The device login's result is not returned.
            if (await Instance.LoginByAuto() == false)
            {               
                if (Instance.IsLenovoIntermodalPack == true && Instance.LenovoDeviceLogin == true)
                {
                    await Instance.LoginLenovoDeviceAccount();
                }
                if (Instance.IsQihuIntermodal == true && Instance.QihuNetpowerDeviceLogin == true)
                {
                    // LoginLenovoDeviceAccount switches on the channel, so on a Qihu build this
                    // selects the NetpowerDevice provider.
                    await Instance.LoginLenovoDeviceAccount();
                }
                if (Instance.IsY2345 == true || Instance.IsSEM == true || AccountConfig.PackageChannel == Netpower.Models.App.PublishPlatform.Inner_Test)
                {
                    await Instance.LoginLenovoDeviceAccount();
                }
            }
        }

        public async Task<bool> LoginLenovoAccount()
        {
            // Selects a non-device provider for the channel and logs in: the Lenovo account on
            // PublishPlatform.Lenovo, WxAli on the SEM/Video_/Inner_Test group, and WxOfficial on
            // Qihu. The selection stays active for later LoginAsync calls.
            switch (AccountConfig.PackageChannel)
            {
                case Netpower.Models.App.PublishPlatform.Lenovo:
                    Netpower.AppBase.Account.LenovoEx.UseLenovoAccount(AppManager.Current.Account);
                    return await AppManager.Current.Account.LoginAsync();
                case Netpower.Models.App.PublishPlatform.Official_SEM:
                case Netpower.Models.App.PublishPlatform.Official_SEM_Global:
                case Netpower.Models.App.PublishPlatform.Video_Yahoo:
                case Netpower.Models.App.PublishPlatform.Video_Google:
                case Netpower.Models.App.PublishPlatform.Inner_Test:
                    Netpower.AppBase.Account.WxAliAccountEx.UseWxAliAccount(AppManager.Current.Account);
                    return await AppManager.Current.Account.LoginAsync();
                case Netpower.Models.App.PublishPlatform.Qihu:
                    Netpower.AppBase.Account.WxOfficialAccountEx.UseWxOfficialAccount(Netpower.AppBase.AppManager.Current.Account);
                    return await AppManager.Current.Account.LoginAsync();
            }
            // MicrosoftStore and unlisted channels return false without trying to log in.
            return await Task.FromResult(false);
        }

        public async Task<bool> LoginLenovoDeviceAccount()
        {
            // Device counterpart of LoginLenovoAccount. PublishPlatform.Lenovo selects the
            // LenovoDevice provider; the SEM/Video_/Inner_Test group and Qihu select
            // NetpowerDevice. Any other channel returns false with no login attempt.
            switch (AccountConfig.PackageChannel)
            {
                case Netpower.Models.App.PublishPlatform.Lenovo:
                    Netpower.AppBase.Account.LenovoDeviceEx.UseLenovoDeviceAccount(AppManager.Current.Account);
                    return await AppManager.Current.Account.LoginAsync();
                case Netpower.Models.App.PublishPlatform.Official_SEM:
                case Netpower.Models.App.PublishPlatform.Official_SEM_Global:
                case Netpower.Models.App.PublishPlatform.Video_Yahoo:
                case Netpower.Models.App.PublishPlatform.Video_Google:
                case Netpower.Models.App.PublishPlatform.Inner_Test:                  
                    Netpower.AppBase.Account.NetpowerDeviceAccountEx.UseNetpowerDeviceAccount(AppManager.Current.Account);
                    return await AppManager.Current.Account.LoginAsync();
                case Netpower.Models.App.PublishPlatform.Qihu:
                    Netpower.AppBase.Account.NetpowerDeviceAccountEx.UseNetpowerDeviceAccount(Netpower.AppBase.AppManager.Current.Account);
                    return await AppManager.Current.Account.LoginAsync();
            }
            return await Task.FromResult(false);
        }

        #region VIP窗口打开逻辑
        /// <summary>
        /// 是否已经打开了VIP窗口
        /// </summary>
        /// <returns></returns>
        public bool IsOpenVipWindow()
        {
            // Matches on Window.Name, so a window counts only if its view sets one of these names.
            // CloseVip and Retention are not in this list, although the first ShowVIPWindow
            // overload checks them.
            return IsWindowOpenByName("PayMainWindow") ||
                IsWindowOpenByName("MicrosoftBuyVip") ||
                IsWindowOpenByName("PlayVideoVIP");
        }

        public bool IsWindowOpenByName(string windowName)
        {
            // Reads Application.Current.Windows, which WPF allows only on the UI thread, so every
            // open check here must run there. It returns false when no window has the given name.
            return Application.Current.Windows.Cast<Window>().Any(w => w.Name == windowName);
        }

        /// <summary>
        /// 打开VIP窗口
        /// </summary>
        /// <returns></returns>
        public async Task<bool> ShowVIPWindow(AnalysisReportEnum.PaymentPath payment)
        {
            //如果会员面板已经打开了，则不需要再打开了
            if (IsWindowOpenByName("PayMainWindow") == true)
            {
                // Each early false means nothing was opened. mPaymentPath and the report stay
                // untouched because they are set only after all checks pass.
                return false;
            }
            // An open exit or retention window also blocks this purchase window, so this overload
            // never opens a purchase window over those dialogs.
            if (IsWindowOpenByName("CloseVip") == true)
            {
                return false;
            }
            // MicrosoftBuyVip blocks a new window only on MicrosoftStore builds; on other channels
            // an open window with that name is ignored.
            if (AccountConfig.PackageChannel == Netpower.Models.App.PublishPlatform.MicrosoftStore)
            {
                if (IsWindowOpenByName("MicrosoftBuyVip") == true)
                {
                    return false;
                }
            }
            if (IsWindowOpenByName("Retention") == true)
            {
                return false;
            }
            // Recorded before opening so that retention and exit windows opened later can report
            // the same path.
            Instance.mPaymentPath = payment;
            AnalysisReportHelper.Report_OpenVipPage("打开VIP界面", payment);
            // MicrosoftStore builds open BuyVipView with MicrosoftVIPViewModel and all others open
            // PaymentVIPView. The result is whatever OpenCustomGoodsWindow reports.
            if (AccountConfig.PackageChannel == Netpower.Models.App.PublishPlatform.MicrosoftStore)
            {
                return AppManager.Current.Payment.OpenCustomGoodsWindow<BuyVipView, MicrosoftVIPViewModel>();
            }
            else
            {
                return AppManager.Current.Payment.OpenCustomGoodsWindow<PaymentVIPView, PaymentVIPViewModel>();
            }
        }

        /// <summary>
        /// 打开VIP窗口+token
        /// 中转VIP的时候用
        /// </summary>
        /// <returns></returns>
        public async Task<bool> ShowVIPWindow(AnalysisReportEnum.PaymentPath payment, string token)
        {
            //如果会员面板已经打开了，则不需要再打开了
            if (IsWindowOpenByName("PayMainWindow") == true)
            {
                return false;
            }
            // Checks less than the overload without a token: an open CloseVip or Retention window
            // does not stop this one.
            if (AccountConfig.PackageChannel == Netpower.Models.App.PublishPlatform.MicrosoftStore)
            {
                if (IsWindowOpenByName("MicrosoftBuyVip") == true)
                {
                    return false;
                }
            }
            Instance.mPaymentPath = payment;
            // Stored on the singleton. Nothing in this class resets it, so the value stays set for
            // later openings made without a token.
            Instance.TokenString = token;
            AnalysisReportHelper.Report_OpenVipPage("打开VIP界面", payment);
            if (AccountConfig.PackageChannel == Netpower.Models.App.PublishPlatform.MicrosoftStore)
            {
                return AppManager.Current.Payment.OpenCustomGoodsWindow<BuyVipView, MicrosoftVIPViewModel>();
            }
            else
            {
                return AppManager.Current.Payment.OpenCustomGoodsWindow<PaymentVIPView, PaymentVIPViewModel>();
            }
        }

        /// <summary>
        /// 挽留VIP窗口
        /// </summary>
        /// <returns></returns>
        public static bool OpenDetainmentVIP()
        {
            // Checks for no open window first. On MicrosoftStore builds nothing is reported, but
            // the retention window still opens.
            if (AccountConfig.PackageChannel != Netpower.Models.App.PublishPlatform.MicrosoftStore)
            {
                AnalysisReportHelper.Report_OpenVipPage("打开VIP挽留界面", Instance.mPaymentPath);
            }
            // Opens the VIPRetention pair registered in InitDataSource; the return value is the
            // open call's result.
            return AppManager.Current.Payment.OpenCustomGoodsWindow<VIPRetention, VIPRetentionViewModel>();
        }
        /// <summary>
        /// 卸載支付狀態 0 無卸載 1卸载挽留 2-取消卸载
        /// </summary>
        public int UninstallPayState { get; set; } 

        /// <summary>
        /// 卸載挽留VIP窗口
        /// </summary>
        /// <returns></returns>
        public static bool OpenUninstallDetainmentVIP()
        {
            // Unlike the other openers, this reports on every channel, MicrosoftStore included,
            // and it has no open-window check.
            AnalysisReportHelper.Report_OpenVipPage("打开卸载挽留界面", Instance.mPaymentPath);
            return AppManager.Current.Payment.OpenCustomGoodsWindow<UninstallRetentionView, UninstallRetentionViewModel>();
        }

        public static bool OpenCloseAppVIP(Window window)
        {
            // Set before the report and the open call, so _Window already holds the caller's
            // window while the exit dialog is shown.
            _Window = window;
            if (AccountConfig.PackageChannel != Netpower.Models.App.PublishPlatform.MicrosoftStore)
            {
                AnalysisReportHelper.Report_OpenVipPage("打开退出程序VIP界面", Instance.mPaymentPath);
            }
            // Opens the CloseVipView pair registered in InitDataSource. An open CloseVip window
            // then blocks the first ShowVIPWindow overload.
            return AppManager.Current.Payment.OpenCustomGoodsWindow<CloseVipView, CloseVipViewModel>();
        }

        /// <summary>
        /// 打开播放视频VIP窗口
        /// </summary>
        /// <returns></returns>
        public bool ShowPalyVideoVIPWindow()
        {
            //如果会员面板已经打开了，则不需要再打开了
            if (IsOpenVipWindow() == true)
            {
                // The name checks cover PayMainWindow, MicrosoftBuyVip and PlayVideoVIP, so a
                // second playback prompt cannot open over the first when that view carries the
                // PlayVideoVIP name.
                return false;
            }
            // Overwrites mPaymentPath with the fixed playback-limit path, so a retention or exit
            // window opened after this reports that path.
            Instance.mPaymentPath = AnalysisReportEnum.PaymentPath.PlayVideoVIP;
            AnalysisReportHelper.Report_OpenVipPage("打开播放视频VIP界面", Instance.mPaymentPath);
            // Opens PlayVideoVIPView on every channel, without the MicrosoftStore split that
            // ShowVIPWindow uses.
            return AppManager.Current.Payment.OpenCustomGoodsWindow<PlayVideoVIPView, PlayVideoVIPViewModel>();
        }
        #endregion

        public void RaisePropertyChangedValue()
        {
            // These properties compute their values on read and have no notifying setters. This
            // call is how bindings learn that login or VIP data changed.
            RaisePropertyChanged("IsLogin");
            RaisePropertyChanged("IsLenovoDevice");
            RaisePropertyChanged("IsNetpowerDevice");
            RaisePropertyChanged("VipDescribe");
            RaisePropertyChanged("IsPermanentVIP");
        }

        private async void Account_UserChanged(object? sender, EventArgs e)
        {
            // async void, so the event raiser does not wait for the device fetch below.
            // PayUserInfoChanged fires before that fetch, so its listeners still see the old
            // UserLenovoDevice and UserNetpowerDevice snapshots. The cast with as expects the
            // account manager to raise this with itself as sender.
            AccountManager account = sender as AccountManager;
            PayUserInfoChanged?.Invoke(sender, e);
            if (account.IsLogin == true)
            {
                //按月无期限卡密激活时，获取更新联想设备VIP
                await SetLenovoUserDeviceAsync();
            }
            // Only IsLogin is notified here. The full set is raised by the login-state handler and
            // by Account_UserChanging when it copies VIP data.
            RaisePropertyChanged("IsLogin");
        }

        private async void Account_LoginStateChanged(object? sender, EventArgs e)
        {
            // As in Account_UserChanged, listeners are invoked before the sender is inspected. The
            // device snapshot is then refreshed only while logged in.
            PayLoginStatusChanged?.Invoke(sender, e);
            AccountManager account = sender as AccountManager;
            if (account.IsLogin == true)
            {
                //按月无期限卡密激活时，获取更新联想设备VIP
                await SetLenovoUserDeviceAsync();
            }
            // Raised after the device fetch finishes, so bindings re-read VipDescribe and the
            // account-type flags under the new login state.
            RaisePropertyChangedValue();
        }

        private async void Account_UserChanging(object? sender, Netpower.AppBase.UserChangingEventArgs e)
        {
            // With no NewUser nothing is fetched or copied.
            if (e.NewUser != null)
            {
                // async void handler: at the first awaited fetch, control returns to the raiser,
                // which may finish switching users before VIP data is copied onto NewUser. Calling
                // RaisePropertyChangedValue after the copy is what brings bindings up to date.
                if (Instance.LenovoDeviceLogin == true && e.NewUser.IsVip == false)
                {
                    if (e.NewUser.AccountType == Netpower.Models.App.AccountType.LenovoDevice)
                    {
                        var user = await Netpower.AppBase.Account.LenovoDeviceEx.GetLenovoDeviceUserInfoAsync(AppManager.Current.Account);
                        if (user != null && user.IsVip == true)
                        {
                            // Only the VIP flag and times are copied, and only when the device
                            // account reports VIP. A null or non-VIP result leaves NewUser as it
                            // was.
                            e.NewUser.IsVip = user.IsVip;
                            e.NewUser.VipStartTime = user.VipStartTime;
                            e.NewUser.VipExpiredTime = user.VipExpiredTime;
                            RaisePropertyChangedValue();
                        }
                    }
                }

                // Entered for QihuNetpowerDevice group B, the Video_ channels, the SEM channels or
                // Inner_Test. Inside, a non-VIP user qualifies if the account type is WxOfficial
                // or the build is Video_/SEM, so on Inner_Test only a WxOfficial user gets the
                // lookup. If the block above already set IsVip, this one does nothing.
                if (Instance.QihuNetpowerDeviceLogin == true || IsY2345 == true || IsSEM == true || AccountConfig.PackageChannel == Netpower.Models.App.PublishPlatform.Inner_Test)
                {
                    if ((e.NewUser.IsVip == false && e.NewUser.AccountType == Netpower.Models.App.AccountType.WxOfficial) ||
                        (e.NewUser.IsVip == false && Instance.IsY2345 == true) ||
                        (e.NewUser.IsVip == false && Instance.IsSEM == true))
                    {
                        // For example, on an Official_SEM build a new user with IsVip false passes
                        // the test. If the NetpowerDevice account answers VIP, that user becomes
                        // VIP with the device's start and expiry times.
                        var user = await Netpower.AppBase.Account.NetpowerDeviceAccountEx.GetNetpowerDeviceUserInfoAsync(AppManager.Current.Account);
                        if (user != null && user.IsVip == true)
                        {
                            e.NewUser.IsVip = user.IsVip;
                            e.NewUser.VipStartTime = user.VipStartTime;
                            e.NewUser.VipExpiredTime = user.VipExpiredTime;
                            RaisePropertyChangedValue();
                        }
                    }
                }
            }
        }

        public async Task SetLenovoUserDeviceAsync()
        {
            // Refreshes only the snapshot for the channel's device type. MicrosoftStore and
            // unlisted channels leave both untouched, and Qihu is refreshed whatever its
            // QihuNetpowerDevice group.
            switch (AccountConfig.PackageChannel)
            {
                case Netpower.Models.App.PublishPlatform.Lenovo:
                    UserLenovoDevice = await Netpower.AppBase.Account.LenovoDeviceEx.GetLenovoDeviceUserInfoAsync(AppManager.Current.Account);
                    break;
                case Netpower.Models.App.PublishPlatform.Official_SEM:
                case Netpower.Models.App.PublishPlatform.Official_SEM_Global:
                case Netpower.Models.App.PublishPlatform.Video_Yahoo:
                case Netpower.Models.App.PublishPlatform.Video_Google:
                case Netpower.Models.App.PublishPlatform.Qihu:
                case Netpower.Models.App.PublishPlatform.Inner_Test:
                    UserNetpowerDevice = await Netpower.AppBase.Account.NetpowerDeviceAccountEx.GetNetpowerDeviceUserInfoAsync(AppManager.Current.Account);
                    break;
            }
        }

        private void Payment_GoodsWindowLoading(object? sender, GoodsWindowLoadEventArgs e)
        {
            // Only windows the payment manager reports as default are offered to a plug-in. If the
            // plug-in handles the Open stage, the load is cancelled and marked as paid.
            if (AppManager.Current.Payment.IsDefaultGoodsWindow(e.Window.GetType()))
            {
                if (AppManager.Current.TryOpenGoodsWindowFromPlug(WindowOpenType.Open, null))
                {
                    e.PaySuccess = true;
                    e.IsCancel = true;
                }
            }
        }

        /// <summary>
        /// Same rule at the Loaded stage, this time passing the loaded window to the plug-in. A
        /// true result again cancels the window and marks it paid.
        /// </summary>
        private void Payment_GoodsWindowLoaded(object? sender, GoodsWindowLoadEventArgs e)
        {
            if (AppManager.Current.Payment.IsDefaultGoodsWindow(e.Window.GetType()))
            {
                if (AppManager.Current.TryOpenGoodsWindowFromPlug(WindowOpenType.Loaded, e.Window))
                {
                    e.PaySuccess = true;
                    e.IsCancel = true;
                }
            }
        }

        private void Payment_GoodsWindowClosed(object? sender, GoodsWindowClosedEventArgs e)
        {
            // Only an unpaid close of a default window is offered to the plug-in, and the
            // plug-in's result is ignored here.
            if (e.PaySuccess == false)
            {
                if (AppManager.Current.Payment.IsDefaultGoodsWindow(e.Window.GetType()))
                {
                    AppManager.Current.TryOpenGoodsWindowFromPlug(WindowOpenType.Closed, null);
                }
            }
        }

        /// <summary>
        /// 根据不同的包获取显示商品
        /// </summary>
        /// <returns></returns>
        public string[] GetGoodsID()
        {
            // Returns three IDs, and the price experiment overrides the channel choice on every
            // build except Inner_Test. PublishPlatform.Lenovo gets the "01218" list and every
            // other channel the "01372" list. So a Lenovo_Inject build in group B gets
            // "01372","01373","01374" instead of its channel list, because IsLenovoIntermodalPack
            // is false there.
            List<string> goodsId = new List<string>();
            if (Instance.ExperimentPrice == true && Instance.IsInner == false)//实验一在不是内测包才显示新价格
            {
                if (Instance.IsLenovoIntermodalPack == true)
                {
                    // These are the same three IDs PublishPlatform.Lenovo gets below without the
                    // experiment.
                    goodsId = new List<string> { "01218", "01217", "01215" };
                    return goodsId.ToArray();
                }
                else
                {
                    goodsId = new List<string> { "01372", "01373", "01374" };
                    return goodsId.ToArray();
                }
            }
            // Channels without a case, MicrosoftStore among them, get the same list as Qihu.
            // CommodityID always returns one of the three IDs chosen here for the same channel and
            // experiment state.
            switch (AccountConfig.PackageChannel)
            {
                case Netpower.Models.App.PublishPlatform.SogouInput:
                    {
                        goodsId = new List<string> { "01227", "01228", "01230" };
                        break;
                    }
                case Netpower.Models.App.PublishPlatform.Official_378_8000:
                    {
                        goodsId = new List<string> { "01234", "01233", "01231" };
                        break;
                    }
                case Netpower.Models.App.PublishPlatform.Video_Bing:
                    {
                        goodsId = new List<string> { "01223", "01224", "01226" };
                        break;
                    }
                case Netpower.Models.App.PublishPlatform.Lenovo_Inject:
                    {
                        goodsId = new List<string> { "01218", "01217", "01215" };
                        break;
                    }
                case Netpower.Models.App.PublishPlatform.Official_360_VideoPlayer:
                    {
                        goodsId = new List<string> { "01219", "01220", "01222" };
                        break;
                    }
                case Netpower.Models.App.PublishPlatform.Qihu:
                    {
                        goodsId = new List<string> { "0882", "0883", "0884" };
                        break;
                    }
                case Netpower.Models.App.PublishPlatform.Lenovo:
                    {
                        goodsId = new List<string> { "01218", "01217", "01215" };
                        break;
                    }
                case Netpower.Models.App.PublishPlatform.Video_Yahoo:
                    {
                        goodsId = new List<string> { "01396", "01395", "01393" };
                        break;
                    }
                case Netpower.Models.App.PublishPlatform.Video_Google:
                    {
                        goodsId = new List<string> { "01876", "01878", "01879" };
                        break;
                    }
                case Netpower.Models.App.PublishPlatform.Official_SEM:
                    {
                        goodsId = new List<string> { "02239", "02238", "02236" };
                        break;
                    }
                case Netpower.Models.App.PublishPlatform.Official_SEM_Global:
                    {
                        goodsId = new List<string> { "02244", "02243", "02241" };
                        break;
                    }
                case Netpower.Models.App.PublishPlatform.Inner_Test:
                    {
                        goodsId = new List<string> { "02321", "02323", "02324" };
                        break;
                    }
                default:
                    goodsId = new List<string> { "0882", "0883", "0884" };
                    break;
            }
            return goodsId.ToArray();
        }

        /// <summary>
        /// 根据不同的包获取显示挽留商品
        /// </summary>
        /// <returns></returns>
        public string[] GetRetentionGoodsID()
        {
            // Returns two IDs. For most channels the pair is CommodityID followed by
            // RetentionCommodityID for the same state; for example, Video_Bing gives "01226" then
            // "01225". Qihu and unlisted channels give the two in the other order, "0885" then
            // "0882".
            List<string> goodsId = new List<string>();
            if (Instance.ExperimentPrice == true && Instance.IsInner == false)//实验一在不是内测包才显示新价格
            {
                if (Instance.IsLenovoIntermodalPack == true)
                {
                    goodsId = new List<string> { "01215", "01216" };
                    return goodsId.ToArray();
                }
                else
                {
                    goodsId = new List<string> { "01372", "01375" };
                    return goodsId.ToArray();
                }
            }
            switch (AccountConfig.PackageChannel)
            {
                case Netpower.Models.App.PublishPlatform.SogouInput:
                    {
                        goodsId = new List<string> { "01230", "01229" };
                        break;
                    }
                case Netpower.Models.App.PublishPlatform.Video_Bing:
                    {
                        goodsId = new List<string> { "01226", "01225" };
                        break;
                    }
                case Netpower.Models.App.PublishPlatform.Lenovo_Inject:
                    {
                        goodsId = new List<string> { "01215", "01216" };
                        break;
                    }
                case Netpower.Models.App.PublishPlatform.Official_360_VideoPlayer:
                    {
                        goodsId = new List<string> { "01222", "01221" };
                        break;
                    }
                case Netpower.Models.App.PublishPlatform.Official_378_8000:
                    {
                        goodsId = new List<string> { "01231", "01232" };
                        break;
                    }
                case Netpower.Models.App.PublishPlatform.Qihu:
                    {
                        goodsId = new List<string> { "0885", "0882" };
                        break;
                    }
                case Netpower.Models.App.PublishPlatform.Lenovo:
                    {
                        goodsId = new List<string> { "01215", "01216" };
                        break;
                    }
                case Netpower.Models.App.PublishPlatform.Video_Yahoo:
                    {
                        goodsId = new List<string> { "01393", "01394" };
                        break;
                    }
                case Netpower.Models.App.PublishPlatform.Video_Google:
                    {
                        goodsId = new List<string> { "01876", "01877" };
                        break;
                    }
                case Netpower.Models.App.PublishPlatform.Official_SEM:
                    {
                        goodsId = new List<string> { "02236", "02237" };
                        break;
                    }
                case Netpower.Models.App.PublishPlatform.Official_SEM_Global:
                    {
                        goodsId = new List<string> { "02241", "02242" };
                        break;
                    }
                case Netpower.Models.App.PublishPlatform.Inner_Test:
                    {
                        goodsId = new List<string> { "02321", "02322" };
                        break;
                    }
                default:
                    goodsId = new List<string> { "0885", "0882" };
                    break;
            }
            return goodsId.ToArray();
        }

        //挽留支付使用的产品类别
        public string RetentionCommodityID()
        {
            // Single-ID form of the retention choice. It always matches the retention entry of
            // GetRetentionGoodsID for the same channel and experiment state, so the two tables
            // change together.
            if (Instance.ExperimentPrice == true && Instance.IsInner == false)//实验一在不是内测包才显示新价格
            {
                if (Instance.IsLenovoIntermodalPack == true)
                {
                    return "01216";
                }
                else
                {
                    return "01375";
                }
            }
            switch (AccountConfig.PackageChannel)
            {
                case Netpower.Models.App.PublishPlatform.SogouInput:
                    {
                        return "01229";
                    }
                case Netpower.Models.App.PublishPlatform.Official_378_8000:
                    {
                        return "01232";
                    }
                case Netpower.Models.App.PublishPlatform.Video_Bing:
                    {
                        return "01225";
                    }
                case Netpower.Models.App.PublishPlatform.Lenovo_Inject:
                    {
                        return "01216";
                    }
                case Netpower.Models.App.PublishPlatform.Official_360_VideoPlayer:
                    {
                        return "01221";
                    }
                case Netpower.Models.App.PublishPlatform.Qihu:
                    {
                        return "0885";
                    }
                case Netpower.Models.App.PublishPlatform.Lenovo:
                    {
                        return "01216";
                    }
                case Netpower.Models.App.PublishPlatform.Video_Yahoo:
                    {
                        return "01394";
                    }
                case Netpower.Models.App.PublishPlatform.Video_Google:
                    {
                        return "01877";
                    }
                case Netpower.Models.App.PublishPlatform.Official_SEM:
                    {
                        return "02237";
                    }
                case Netpower.Models.App.PublishPlatform.Official_SEM_Global:
                    {
                        return "02242";
                    }
                case Netpower.Models.App.PublishPlatform.Inner_Test:
                    {
                        return "02322";
                    }
                default:
                    return "0885";
            }
        }

        //支付使用的产品类别
        public string CommodityID()
        {
            // The ID returned is always in the GetGoodsID list for the same state, but not at a
            // fixed position. Qihu, unlisted channels, Video_Google, Inner_Test and the non-Lenovo
            // experiment case use its first entry; the other channels use its last.
            if (Instance.ExperimentPrice == true && Instance.IsInner == false)//实验一在不是内测包才显示新价格
            {
                if (Instance.IsLenovoIntermodalPack == true)
                {
                    return "01215";
                }
                else
                {
                    return "01372";
                }
            }
            switch (AccountConfig.PackageChannel)
            {
                case Netpower.Models.App.PublishPlatform.SogouInput:
                    {
                        return "01230";
                    }
                case Netpower.Models.App.PublishPlatform.Official_378_8000:
                    {
                        return "01231";
                    }
                case Netpower.Models.App.PublishPlatform.Video_Bing:
                    {
                        return "01226";
                    }
                case Netpower.Models.App.PublishPlatform.Lenovo_Inject:
                    {
                        return "01215";
                    }
                case Netpower.Models.App.PublishPlatform.Official_360_VideoPlayer:
                    {
                        return "01222";
                    }
                case Netpower.Models.App.PublishPlatform.Qihu:
                    {
                        return "0882";
                    }
                case Netpower.Models.App.PublishPlatform.Lenovo:
                    {
                        return "01215";
                    }
                case Netpower.Models.App.PublishPlatform.Video_Yahoo:
                    {
                        return "01393";
                    }
                case Netpower.Models.App.PublishPlatform.Video_Google:
                    {
                        return "01876";
                    }
                case Netpower.Models.App.PublishPlatform.Official_SEM:
                    {
                        return "02236";
                    }
                case Netpower.Models.App.PublishPlatform.Official_SEM_Global:
                    {
                        return "02241";
                    }
                case Netpower.Models.App.PublishPlatform.Inner_Test:
                    {
                        return "02321";
                    }
                default:
                    return "0882";
            }
        }

        //关闭时支付使用的产品类别
        public string CloseID()
        {
            // Single exit-window ID. It is the second entry of CloseCommodityID in every case
            // except the non-Lenovo experiment, where it is the first ("01376"). Unlisted channels
            // get "0882", unlike Qihu's "01352".
            if (Instance.ExperimentPrice == true && Instance.IsInner == false)//实验一在不是内测包才显示新价格
            {
                if (Instance.IsLenovoIntermodalPack == true)
                {
                    return "01357";
                }
                else
                {
                    return "01376";
                }
            }
            switch (AccountConfig.PackageChannel)
            {
                case Netpower.Models.App.PublishPlatform.SogouInput:
                    {
                        return "01355";
                    }
                case Netpower.Models.App.PublishPlatform.Official_378_8000:
                    {
                        return "01356";
                    }
                case Netpower.Models.App.PublishPlatform.Video_Bing:
                    {
                        return "01354";
                    }
                case Netpower.Models.App.PublishPlatform.Lenovo_Inject:
                    {
                        return "01357";
                    }
                case Netpower.Models.App.PublishPlatform.Official_360_VideoPlayer:
                    {
                        return "01353";
                    }
                case Netpower.Models.App.PublishPlatform.Qihu:
                    {
                        return "01352";
                    }
                case Netpower.Models.App.PublishPlatform.Lenovo:
                    {
                        return "01357";
                    }
                case Netpower.Models.App.PublishPlatform.Video_Yahoo:
                    {
                        return "01397";
                    }
                case Netpower.Models.App.PublishPlatform.Video_Google:
                    {
                        return "01880";
                    }
                case Netpower.Models.App.PublishPlatform.Official_SEM:
                    {
                        return "02240";
                    }
                case Netpower.Models.App.PublishPlatform.Official_SEM_Global:
                    {
                        return "02245";
                    }
                case Netpower.Models.App.PublishPlatform.Inner_Test:
                    {
                        return "02325";
                    }
                default:
                    return "0882";
            }
        }

        //关闭时支付使用的产品类别（可选两个）
        public string[] CloseCommodityID()
        {
            // Pairs CommodityID with CloseID; for example, Video_Yahoo gives "01393" then "01397".
            // The non-Lenovo experiment case puts CloseID first. Unlisted channels get
            // "0885","0882", the same pair as their retention list.
            List<string> goodsId = new List<string>();
            if (Instance.ExperimentPrice == true && Instance.IsInner == false)//实验一在不是内测包才显示新价格
            {
                if (Instance.IsLenovoIntermodalPack == true)
                {
                    goodsId = new List<string> { "01215", "01357" };
                    return goodsId.ToArray();
                }
                else
                {
                    goodsId = new List<string> { "01376", "01372" };
                    return goodsId.ToArray();
                }
            }
            switch (AccountConfig.PackageChannel)
            {
                case Netpower.Models.App.PublishPlatform.SogouInput:
                    {
                        goodsId = new List<string> { "01230", "01355" };
                        break;
                    }
                case Netpower.Models.App.PublishPlatform.Video_Bing:
                    {
                        goodsId = new List<string> { "01226", "01354" };
                        break;
                    }
                case Netpower.Models.App.PublishPlatform.Lenovo_Inject:
                    {
                        goodsId = new List<string> { "01215", "01357" };
                        break;
                    }
                case Netpower.Models.App.PublishPlatform.Official_360_VideoPlayer:
                    {
                        goodsId = new List<string> { "01222", "01353" };
                        break;
                    }
                case Netpower.Models.App.PublishPlatform.Official_378_8000:
                    {
                        goodsId = new List<string> { "01231", "01356" };
                        break;
                    }
                case Netpower.Models.App.PublishPlatform.Qihu:
                    {
                        goodsId = new List<string> { "0882", "01352" };
                        break;
                    }
                case Netpower.Models.App.PublishPlatform.Lenovo:
                    {
                        goodsId = new List<string> { "01215", "01357" };
                        break;
                    }
                case Netpower.Models.App.PublishPlatform.Video_Yahoo:
                    {
                        goodsId = new List<string> { "01393", "01397" };
                        break;
                    }
                case Netpower.Models.App.PublishPlatform.Video_Google:
                    {
                        goodsId = new List<string> { "01876", "01880" };
                        break;
                    }
                case Netpower.Models.App.PublishPlatform.Official_SEM:
                    {
                        goodsId = new List<string> { "02236", "02240" };
                        break;
                    }
                case Netpower.Models.App.PublishPlatform.Official_SEM_Global:
                    {
                        goodsId = new List<string> { "02241", "02245" };
                        break;
                    }
                case Netpower.Models.App.PublishPlatform.Inner_Test:
                    {
                        goodsId = new List<string> { "02321", "02325" };
                        break;
                    }
                default:
                    goodsId = new List<string> { "0885", "0882" };
                    break;
            }
            return goodsId.ToArray();
        }

        //卸载弹窗支付使用的产品类别（可选两个）
        public string[] UnInstallCommodityID()
        {
            // There is no price-experiment check here, and the result is always a one-element
            // array. SogouInput, Video_Bing, Video_Yahoo, Lenovo_Inject, Official_360_VideoPlayer
            // and MicrosoftStore fall to the default, which is Qihu's "02344".
            List<string> goodsId = new List<string>();
            switch (AccountConfig.PackageChannel)
            {
                case Netpower.Models.App.PublishPlatform.Official_378_8000:
                    {
                        goodsId = new List<string> { "02350" };
                        break;
                    }
                case Netpower.Models.App.PublishPlatform.Qihu:
                    {
                        goodsId = new List<string> { "02344" };
                        break;
                    }
                case Netpower.Models.App.PublishPlatform.Lenovo:
                    {
                        goodsId = new List<string> { "02343" };
                        break;
                    }
                case Netpower.Models.App.PublishPlatform.Video_Google:
                    {
                        goodsId = new List<string> { "02349" };
                        break;
                    }
                case Netpower.Models.App.PublishPlatform.Official_SEM:
                    {
                        goodsId = new List<string> { "02348" };
                        break;
                    }
                case Netpower.Models.App.PublishPlatform.Official_SEM_Global:
                    {
                        goodsId = new List<string> { "02347" };
                        break;
                    }
                case Netpower.Models.App.PublishPlatform.Inner_Test:
                    {
                        goodsId = new List<string> { "02346" };
                        break;
                    }
                default:
                    goodsId = new List<string> { "02344" };
                    break;
            }
            return goodsId.ToArray();
        }

        /// <summary>
        /// Starts empty and, within this class, is written only by the token overload of
        /// ShowVIPWindow.
        /// </summary>
        public string TokenString { get; set; } = "";

        /// <summary>
        /// Held as text, so readers that need a number must parse it.
        /// </summary>
        public string Coupons { get; set; } = "20";
    }
}
