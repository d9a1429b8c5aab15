/*
 * Central account and payment helper for the player, kept as one lazily created PayHelp. Nearly
 * every choice here is keyed off AccountConfig.PackageChannel and A/B roles read from
 * AppManager.Current on each access: the account types, the payment types, which purchase window
 * opens, and the goods IDs it uses. InitDataSource must run first; it registers account and
 * payment types for the channel, sets the app config, awaits analysis and A/B initialisation,
 * registers goods windows and hooks account and payment events. The login methods pick an account
 * type per channel before calling LoginAsync. The account handlers forward changes through
 * PayLoginStatusChanged and PayUserInfoChanged, refresh the device-account user and raise property
 * notifications. The Show and Open methods store mPaymentPath, report analytics and open goods
 * windows.
 */
using GalaSoft.MvvmLight;
using HandyControl.Tools.Extension;
using Netpower.AppBase;
using Netpower.AppBase.Account;
using Netpower.AppBase.Data;
using Netpower.AppBase.Pay;
using Netpower.AppPlugs.Models;
using Netpower.Models.App;
using Netpower.UI;
using Netpower.UI.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using WMMediaPlayer.AnalysisReport;
using WMMediaPlayer.Config;

namespace WMMediaPlayer.Pay
{
    public partial class PayHelp : ViewModelBase
    {
        /// <summary>
        /// 支付账户登录状态变化
        /// </summary>
        public PayLoginStatusDelegate PayLoginStatusChanged;

        /// <summary>
        /// 账户用户信息变化
        /// </summary>
        public PayUserInfoDelegate PayUserInfoChanged;
        #region App配置
        /// <summary>
        /// 包名
        /// </summary>
        public string PackageName { get; private set; }

        /// <summary>
        /// App版本
        /// </summary>
        public string AppVersion { get; private set; }

        /// <summary>
        /// 密钥
        /// </summary>
        public string Lantanex_AUTH_Salt { get; private set; }
        /// <summary>
        /// Backing field for the singleton returned by Instance. IsVip reads this field rather than
        /// this, so its Microsoft and trial checks always use the singleton's MicrosoftFreeNumber
        /// and OneTrial_251118.
        /// </summary>
        private static PayHelp instance;
        #endregion
        #region 账户配置
        /// <summary>
        /// 账户管理
        /// </summary>
        public IAccountManager Account { get => AppManager.Current.Account; }

        /// <summary>
        /// 是否登录
        /// </summary>
        public bool IsLogin { get => AppManager.Current.Account.IsLogin; }

        /// <summary>
        /// 是否为VIP
        /// </summary>
        public bool IsVip
        {
            // Layered check: a channel-specific override is tried first, and the current user's
            // own IsVip flag is only the fallback. A true from the override wins even when the
            // account itself says non-VIP.
            get
            {
                // On the Microsoft Store channel only MicrosoftFreeNumber can grant VIP here, and
                // OneTrial_251118 is not consulted; on every other channel it is the reverse.
                if (IsMicrosoftStore)
                {
                    // Together with the inner check this accepts exactly 1, 2, 3 and 4. For
                    // example, MicrosoftFreeNumber = 3 returns true, while 0 (fails the inner
                    // test) and 7 (fails Contains) both fall through to the account flag.
                    if (new int[] { 0, 1, 2, 3, 4 }.Contains(instance.MicrosoftFreeNumber))
                    {
                        if (instance.MicrosoftFreeNumber != 0)
                        {
                            return true;
                        }
                    }
                }
                else
                {
                    // OneTrial_251118 is a plain settable property, not an A/B lookup like its
                    // neighbours, so VIP is forced for as long as something sets it to true.
                    if (instance.OneTrial_251118)
                    {
                        return true;
                    }
                }
                // Fallback for every case the overrides above did not settle: the account
                // manager's current user decides.
                return AppManager.Current.Account.User.IsVip;
            }
        }
        #endregion

        #region 账户过滤
        /// <summary>
        /// 是否联想合天下
        /// </summary>
        public bool IsLenovoIntermodalPack { get => AccountConfig.PackageChannel == PublishPlatform.联想国风网络闪电电影; }

        /// <summary>
        /// 360
        /// </summary>
        public bool IsQihuIntermodal { get => AccountConfig.PackageChannel == PublishPlatform.Y360影音之家以及软件宝库; }

        /// <summary>
        /// 联想或360
        /// </summary>
        public bool IsIntermodal
        {
            // True for either of the two channels tested by IsQihuIntermodal and
            // IsLenovoIntermodalPack, i.e. their OR. Like the other channel properties it re-reads
            // AccountConfig.PackageChannel on each access instead of caching it.
            get => AccountConfig.PackageChannel == PublishPlatform.Y360影音之家以及软件宝库 ||
                   (AccountConfig.PackageChannel == PublishPlatform.联想国风网络闪电电影);
        }

        /// <summary>
        /// 是否Microsoft商店
        /// </summary>
        public bool IsMicrosoftStore { get => AccountConfig.PackageChannel == PublishPlatform.Microsoft商店; }

        /// <summary>
        /// 是否搜索下载
        /// </summary>
        public bool IsY2345 { get => AccountConfig.PackageChannel == PublishPlatform.搜索下载1 || AccountConfig.PackageChannel == PublishPlatform.搜索下载2; }

        /// <summary>
        /// 是否SEM
        /// </summary>
        public bool IsSEM { get => AccountConfig.PackageChannel ==PublishPlatform.SEM2|| AccountConfig.PackageChannel == PublishPlatform.SEM1;}

        /// <summary>
        /// 是否内部
        /// </summary>
        public bool IsInner { get => AccountConfig.PackageChannel == PublishPlatform.网盟特供;}

        /// <summary>
        /// 是否默认通道
        /// </summary>
        public bool IsBZ { get => AccountConfig.PackageChannel == PublishPlatform.全平台通用版; }

        /// <summary>
        /// 会员永久
        /// </summary>
        public bool IsPermanentVIP
        {
            // Reads the user's permanent flag directly, with none of the Microsoft or trial
            // overrides IsVip applies. Bindings learn of changes through
            // RaisePropertyChangedValue.
            get { return AppManager.Current.Account.User.IsPermanentVip; }
        }
        #endregion

        #region ABTse
        /// <summary>
        ///实验界面
        /// </summary>
        public bool ExperimentPrice { get => AppManager.Current.ABTest.IsRole("ExperimentPrice", "B"); }

        /// <summary>
        /// 功能订正弹窗
        /// </summary>
        public bool AppWindow { get => AppManager.Current.ABTest.IsRole("AppWindow", "A"); }
        /// <summary>
        /// UI可切换弹窗
        /// </summary>
        public bool BlackToWhite { get => AppManager.Current.ABTest.IsRole("BlackToWhite", "B"); }
        /// <summary>
        /// 新版VIP弹窗新验
        /// </summary>
        public bool PlayVideoVIP_B { get { return AppManager.Current.ABTest.IsRole("PlayVideoVIP", "B"); } }

        /// <summary>
        /// 新版VIP弹窗新验
        /// </summary>
        public bool PlayVideoVIP_A { get { return AppManager.Current.ABTest.IsRole("PlayVideoVIP", "A"); } }

        /// <summary>
        /// 360弹窗提示
        /// </summary>
        public bool QihuPopupPrompt { get { return AppManager.Current.ABTest.IsRole("QihuPopupPrompt", "B"); } }
        /// <summary>
        /// 卸载挽留
        /// </summary>
        public bool Uninstall_250625 { get { return AppManager.Current.ABTest.IsRole("Uninstall_250625", "B"); } }
        /// <summary>
        /// 一元试用
        /// </summary>
        public bool OneTrial_251118 { get; set; }
        /// <summary>
        /// 文稿监控
        /// </summary>
        public bool FileMonitoring_251118 { get { return AppManager.Current.ABTest.IsRole("FileMonitoring_251118", "B"); } }
        /// <summary>
        /// 领取优惠券
        /// </summary>
        public bool CouponCollection_260108 { get { return AppManager.Current.ABTest.IsRole("CouponCollection_260108", "B"); } }
        #endregion

        #region 购买VIP页面路径
        /// <summary>
        /// 购买VIP页面路径
        /// </summary>
        public AnalysisReportEnum.PaymentPath mPaymentPath { get; set; }

        /// <summary>
        /// 付费窗口的所有者（以 object 保存：类型载入时不需要 WPF，非 WPF 环境也能使用本类的其余部分）
        /// </summary>
        public static Window _Window { get => (Window)window; set => window = value; }
        /// <summary>
        /// Static, so the window stored by OpenCloseAppVIP is shared by every reader of _Window.
        /// Because the setter only accepts Window, the getter's cast returns the last window set,
        /// or null before the first set.
        /// </summary>
        private static object window;
        #endregion

        #region 会员描述
        /// <summary>
        /// Display text for VIP status, recomputed on every read from IsVip and the current user's
        /// expiry time.
        /// </summary>
        private string _VipDescribe
        {
            // Three outcomes. VIP with an expiry time shows that date formatted yyyy-MM-dd; VIP
            // without one shows "暂未登录"; non-VIP shows "暂无会员". Since IsVip can be true through
            // MicrosoftFreeNumber or OneTrial_251118, such a user with no expiry time gets the
            // second text.
            get => IsVip
                ? AppManager.Current.Account.User.VipExpiredTime.HasValue
                    ? AppManager.Current.Account.User.VipExpiredTime.Value.ToString("yyyy-MM-dd")
                    : "暂未登录"
                : "暂无会员";
        }
        /// <summary>
        /// The setter ignores the assigned value and only raises PropertyChanged, so assigning
        /// anything makes bindings re-read the computed text. RaisePropertyChangedValue does the
        /// same without an assignment.
        /// </summary>
        public string VipDescribe { get => _VipDescribe; set => RaisePropertyChanged(nameof(VipDescribe)); }
        #endregion

        #region 联想数据模型
        /// <summary>
        /// 联想用户
        /// </summary>
        public User UserLenovoDevice { get; private set; }
        /// <summary>
        /// 网电用户
        /// </summary>
        public User UserNetpowerDevice { get; private set; }
        /// <summary>
        /// 联想设备是否需要迁移
        /// </summary>
        public bool LenovoDeviceMigration { get; private set; }

        /// <summary>
        /// 是否为联想账户
        /// </summary>
        public bool IsLenovoDevice { get { return AppManager.Current.Account.User.AccountType == AccountType.Lenovo; } }

        /// <summary>
        /// 是否为网电账户
        /// </summary>
        public bool IsNetpowerDevice { get { return AppManager.Current.Account.User.AccountType == AccountType.NetpowerDevice; } }
        #endregion

        /// <summary>
        /// Creates the single PayHelp on first access and returns that same object on every later
        /// access.
        /// </summary>
        public static PayHelp Instance
        {
            get
            {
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
        public async Task InitDataSource(string version)
        {
            //初始化全局对象
            AppManager
                .Current
                .Ioc
                .RegisterAccountManager<Netpower.AppBase.Account.AccountManager>()
                .RegisterDataManager<DataManager>()
                .RegisterPaymentManager<Netpower.AppBase.Pay.PaymentManager>();

            // Keeps the caller's version on this object; the same string also goes into
            // AppInfo.Version in the config set further down.
            AppVersion = version;

            //应用信息配置
            AppInfo appInfo = new AppInfo()
            {
                AppIcon = AccountConfig.UserIcon,
                AppName = AccountConfig.GetAppName(),
                Version = version,
                Package = AccountConfig.PackageName,
                Platform = AccountConfig.PackageChannel,
                NetpowerApiKey = AccountConfig.AuthKey
            };

            //注册账户类型
            switch (AccountConfig.PackageChannel)
            {
                // Account switch: each channel registers the account types it may log in with.
                // Only the Microsoft Store and default branches also make one of them active here;
                // the other branches leave selection to Login, LoginLenovoAccount and
                // LoginLenovoDeviceAccount.
                case PublishPlatform.联想国风网络闪电电影:
                    // The user account and the device account receive identical LenovoConfig
                    // values (AppId, MchId, PrivateKey), so both blocks must change together if
                    // those settings change.
                    AppManager.Current.Account.RegisterLenovoAccount((options) =>
                    {
                        //配置接口信息
                        options.ApiConfig = new LenovoConfig()
                        {
                            AppId = AccountConfig.LenovoAppIdLong,
                            MchId = AccountConfig.LenovoMchIdLong,
                            PrivateKey = AccountConfig.LenovoPrivateKey
                        };
                    });
                    AppManager.Current.Account.RegisterLenovoDeviceAccount((options) =>
                    {
                        //配置接口信息
                        options.ApiConfig = new LenovoConfig()
                        {
                            AppId = AccountConfig.LenovoAppIdLong,
                            MchId = AccountConfig.LenovoMchIdLong,
                            PrivateKey = AccountConfig.LenovoPrivateKey
                        };
                    });
                    break;
                case PublishPlatform.Microsoft商店:
                    // The Microsoft account is registered and activated together, which is why
                    // Login has no Microsoft Store case: its LoginAsync runs against this account.
                    AppManager.Current.Account.RegisterMicrosoftAccount();
                    AppManager.Current.Account.UseMicrosoftAccount();
                    break;
                // The SEM, search-download and IsInner channels register both a WxAli account and
                // a Netpower device account. Login later selects WxAli and
                // LoginLenovoDeviceAccount the device account; for SEM and search-download,
                // Account_UserChanging can copy VIP data from the device user onto a non-VIP user.
                case PublishPlatform.SEM1:
                case PublishPlatform.SEM2:
                case PublishPlatform.搜索下载1:
                case PublishPlatform.搜索下载2:
                case PublishPlatform.网盟特供:
                    AppManager.Current.Account.RegisterWxAliAccount();
                    AppManager.Current.Account.RegisterNetpowerDeviceAccount();
                    break;
                // Every channel not listed lands here, including those IsBZ and IsQihuIntermodal
                // test and the 渠道/原创V6 channels. They get WxAli with trial-code login enabled,
                // made active immediately.
                default:
                    AppManager.Current.Account.RegisterWxAliAccount((options) =>
                    {
                        options.EnabledTrialCodeLogin = true;
                    });
                    AppManager.Current.Account.UseWxAliAccount();
                    break;

            }
            // Called for every channel, including the Microsoft Store, which registers no QR-code
            // payment in the switch that follows.
            AppManager.Current.Payment.AutoQueryQrcodePayState();
            //注册支付类型
            switch (AccountConfig.PackageChannel)
            {
                // Payment switch: the Lenovo channel gets two payment types built from the same
                // three AccountConfig values, and Microsoft Store gets store payment. Every other
                // channel, including SEM, search-download and IsInner, gets Wx and Ali QR-code
                // payment.
                case PublishPlatform.联想国风网络闪电电影:
                    AppManager.Current.Payment.RegisterLenovoPay(new LenovoPayConfig()
                    {
                        AppId = AccountConfig.LenovoAppIdLong,
                        MchId = AccountConfig.LenovoMchIdLong,
                        Key = AccountConfig.LenovoPrivateKey
                    });
                    // Same AppId, MchId and key as RegisterLenovoPay, passed as a separate
                    // LenovoPayConfig object. Key takes the same LenovoPrivateKey the account
                    // configs use as PrivateKey.
                    AppManager.Current.Payment.RegisterLenovoQrcodePayV1(new LenovoPayConfig()
                    {
                        AppId = AccountConfig.LenovoAppIdLong,
                        MchId = AccountConfig.LenovoMchIdLong,
                        Key = AccountConfig.LenovoPrivateKey
                    });
                    break;
                case PublishPlatform.Microsoft商店:
                    AppManager.Current.Payment.RegisterMicrosoftPay();
                    break;
                // Default covers every channel except the Lenovo one and Microsoft Store; each
                // QR-code config takes its AppId from AccountConfig.
                default:
                    AppManager.Current.Payment.RegisterWxQrcodePay(new Netpower.AppBase.Pay.WxQrcodePayConfig()
                    {
                        AppId = AccountConfig.WechatAppId
                    });

                    AppManager.Current.Payment.RegisterAliQrcodePay(new Netpower.AppBase.Pay.AliQrcodePayConfig()
                    {
                        AppId = AccountConfig.AliAppId
                    });
                    break;
            }

            // Set after the account and payment registrations and before the analysis and A/B
            // initialisation that follow. SemInstallerNameFile resolves to Configs\DownExeName.txt
            // inside a folder named after AccountConfig.PackageName under the roaming AppData
            // folder.
            AppManager.Current.SetAppConfig(new AppConfig()
            {
                AppInfo = appInfo,
                ABTestConfig = new ABTestConfig()
                {
                    DownloadUrl = $"https://config.example/pc-config/videoplay/VideoPlay_ABTest.json"
                },
                SemInstallerNameFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), AccountConfig.PackageName, "Configs", "DownExeName.txt"),
                SemApiConfigUrl = "https://config.example/pc-config/videoplay/Videoplay_Install-Config.json"
            });
            // Both are awaited in sequence, so A/B-dependent properties read after InitDataSource
            // completes are read only after this initialisation has finished.
            await AppManager.Current.InitAnalysisAsync();
            await AppManager.Current.InitABTestAsync();

            //UI配置
            UITheme.Current.Colors.PrimaryColor = UIColorConverter.ToColor("#ff6d22");
            // Registers four view and view-model pairs as goods windows. The open methods below
            // also open other pairs through OpenCustomGoodsWindow.
            AppManager.Current.Payment.RegisterGoodsWindow(typeof(View.PaymentVIPView), typeof(ViewModel.PaymentVIPViewModel));
            AppManager.Current.Payment.RegisterGoodsWindow(typeof(View.VIPRetention), typeof(ViewModel.VIPRetentionViewModel));
            AppManager.Current.Payment.RegisterGoodsWindow(typeof(View.BuyVipView), typeof(ViewModel.MicrosoftVIPViewModel));
            AppManager.Current.Payment.RegisterGoodsWindow(typeof(View.CloseVipView), typeof(ViewModel.CloseVipViewModel));
            // Handlers are attached with +=, so calling InitDataSource a second time would make
            // each of these handlers run twice per event.
            AppManager.Current.Payment.GoodsWindowLoading += Payment_GoodsWindowLoading;
            AppManager.Current.Payment.GoodsWindowLoaded += Payment_GoodsWindowLoaded;
            AppManager.Current.Payment.GoodsWindowClosed += Payment_GoodsWindowClosed;
            // Account handlers are attached last, after the account types exist, so they see login
            // and user changes made afterwards, including those from LoginByAuto.
            AppManager.Current.Account.LoginStateChanged += Account_LoginStateChanged;
            AppManager.Current.Account.UserChanged += Account_UserChanged;
            AppManager.Current.Account.UserChanging += Account_UserChanging;
        }

        #region 账户相关
        /// <summary>
        /// 登录
        /// </summary>
        public async Task<bool> Login()
        {
            // Any exception from the analytics calls, account selection or LoginAsync is caught
            // and mapped to false. Callers therefore cannot tell a thrown error from LoginAsync
            // simply returning false.
            try
            {
                // Already logged in: returns true at once, without analytics or a login attempt.
                if (Instance.IsLogin)
                {
                    return await Task.FromResult(true);
                }
                // Both analytics events are sent before an account is chosen, so they are reported
                // even if the login then fails or throws.
                AnalysisReportHelper.Report_ClickLogin();
                AnalysisReportHelper.Report_LoginPagePopup();
                // Selects the account type for this login. Microsoft Store and unlisted channels,
                // including the one IsBZ tests, keep the account InitDataSource made active. The
                // IsQihuIntermodal channel switches here from the WxAli default to WxOfficial.
                switch (AccountConfig.PackageChannel)
                {

                    case PublishPlatform.联想国风网络闪电电影:
                        AppManager.Current.Account.UseLenovoAccount();
                        break;
                    case PublishPlatform.搜索下载1:
                    case PublishPlatform.搜索下载2:
                    case PublishPlatform.SEM1:
                    case PublishPlatform.SEM2:
                    case PublishPlatform.网盟特供:
                        AppManager.Current.Account.UseWxAliAccount();
                        break;
                    case PublishPlatform.Y360影音之家以及软件宝库:
                        AppManager.Current.Account.UseWxOfficialAccount();
                        break;
                }
                bool loggedIn = await AppManager.Current.Account.LoginAsync();
                // The resulting login state is reported only after a successful login; a failed
                // login sends nothing further.
                if (loggedIn)
                {
                    AnalysisReportHelper.Report_LoginState(Instance.Account.LoginState);
                }
                return loggedIn;
            }
            catch (Exception)
            {
                return await Task.FromResult(false);
            }
        }
        /// <summary>
        /// 使用账户自动登录
        /// </summary>
        /// <returns>是否成功</returns>
        public async Task<bool> LoginByAuto()
        {
            // Returns the account manager's auto-login result unchanged. No account type is
            // selected first, unlike in Login.
            return await AppManager.Current.Account.AutoLoginAsync();
        }

        /// <summary>
        /// Tries auto-login and, only when it returns false, falls back to a device-account login
        /// for the channels checked below. The fallback's result is discarded and nothing is
        /// returned, so callers must read IsLogin afterwards.
        /// </summary>
        public async Task LoginByAutoDevice()
        {
            if (!await Instance.LoginByAuto())
            {
                //联想合一
                if (Instance.IsLenovoIntermodalPack)
                {
                    // IsLenovoIntermodalPack and IsQihuIntermodal test different channels. In both
                    // cases LoginLenovoDeviceAccount picks the matching device account: the Lenovo
                    // device account or the Netpower device account.
                    await Instance.LoginLenovoDeviceAccount();
                }
                //360合一
                if (Instance.IsQihuIntermodal)
                {
                    await Instance.LoginLenovoDeviceAccount();
                }
                //内部、小眼睛等
                if (!(!Instance.IsY2345 && !Instance.IsSEM && !Instance.IsBZ) || Instance.IsInner)
                {
                    // By De Morgan the condition is IsY2345 || IsSEM || IsBZ || IsInner, and for
                    // each of these LoginLenovoDeviceAccount uses the Netpower device account.
                    // Microsoft Store and the 渠道/原创V6 channels match none of the three checks and
                    // get no fallback.
                    await Instance.LoginLenovoDeviceAccount();
                }
            }
        }

        /// <summary>
        /// 登录渠道账户
        /// </summary>
        public async Task<bool> LoginLenovoAccount()
        {
            // Selects the user account (not the device account) for the channel and logs in.
            // Unlike Login it has no IsLogin shortcut and sends no analytics, and it gives the
            // IsBZ channel WxOfficial where Login keeps the default WxAli. Microsoft Store and the
            // 渠道/原创V6 channels match no case and return false without trying.
            switch (AccountConfig.PackageChannel)
            {
                case PublishPlatform.联想国风网络闪电电影:
                    AppManager.Current.Account.UseLenovoAccount();
                    return await AppManager.Current.Account.LoginAsync();
                case PublishPlatform.SEM1:
                case PublishPlatform.SEM2:
                case PublishPlatform.搜索下载1:
                case PublishPlatform.搜索下载2:
                case PublishPlatform.网盟特供:
                    AppManager.Current.Account.UseWxAliAccount();
                    return await AppManager.Current.Account.LoginAsync();
                case PublishPlatform.Y360影音之家以及软件宝库:
                case PublishPlatform.全平台通用版:
                    AppManager.Current.Account.UseWxOfficialAccount();
                    return await AppManager.Current.Account.LoginAsync();
            }
            return await Task.FromResult(false);
        }

        /// <summary>
        /// 登录设备账户
        /// </summary>
        /// <returns></returns>
        public async Task<bool> LoginLenovoDeviceAccount()
        {
            // Device-account counterpart. The Lenovo channel uses its device account; every other
            // listed channel, including the IsQihuIntermodal and IsBZ ones, uses the Netpower
            // device account. Unlisted channels return false with no login attempt.
            switch (AccountConfig.PackageChannel)
            {
                case PublishPlatform.联想国风网络闪电电影:
                    AppManager.Current.Account.UseLenovoDeviceAccount();
                    return await AppManager.Current.Account.LoginAsync();
                case PublishPlatform.SEM1:
                case PublishPlatform.SEM2:
                case PublishPlatform.搜索下载1:
                case PublishPlatform.搜索下载2:
                case PublishPlatform.Y360影音之家以及软件宝库:
                case PublishPlatform.网盟特供:
                case PublishPlatform.全平台通用版:
                    AppManager.Current.Account.UseNetpowerDeviceAccount();
                    return await AppManager.Current.Account.LoginAsync();
            }
            return await Task.FromResult(false);
        }

        #region 页面显示管理
        /// <summary>
        /// 判断VIP界面是不是打开
        /// </summary>
        /// <returns></returns>
        public bool IsOpenVipWindow()
        {
            // True if a window with any of these four Name values is open. The CloseVip and
            // Retention names that ShowVIPWindow also checks are not in this set.
            bool isOpen = false;
            if (IsWindowOpenByName("PayMainWindow") || IsWindowOpenByName("MicrosoftBuyVip") || IsWindowOpenByName("PlayVideoVIP") || IsWindowOpenByName("NewVIPView"))
            {
                isOpen = true;
            }
            return isOpen;
        }
        /// <summary>
        /// 判断窗口是已打开
        /// </summary>
        /// <param name="windowName"></param>
        /// <returns></returns>
        public bool IsWindowOpenByName(string windowName)
        {
            // Exact, case-sensitive match on Window.Name across the current WPF Application's
            // windows; false when none match. Application.Current.Windows belongs to the UI
            // thread, so call this from there.
            return Application.Current.Windows.Cast<Window>().Any(w => w.Name == windowName);
        }
        /// <summary>
        /// 购买VIP界面
        /// </summary>
        /// <param name="payment"></param>
        /// <returns></returns>
        public async Task<bool> ShowVIPWindow(AnalysisReportEnum.PaymentPath payment)
        {
            // Each guard returns false before mPaymentPath is touched or analytics are sent, so no
            // second purchase window opens on top of these.
            if (IsWindowOpenByName("PayMainWindow"))
                return false;
            if (IsWindowOpenByName("CloseVip"))
                return false;
            //只有微软需要判断window
            if (AccountConfig.PackageChannel == PublishPlatform.Microsoft商店)
            {
                // On the Microsoft Store channel an open MicrosoftBuyVip window also blocks; on
                // other channels it does not.
                if (IsWindowOpenByName("MicrosoftBuyVip"))
                    return false;
            }
            if (IsWindowOpenByName("Retention"))
                return false;
            // Recorded before opening so that OpenDetainmentVIP, OpenUninstallDetainmentVIP and
            // OpenCloseAppVIP, which report Instance.mPaymentPath, attribute their events to the
            // path of the last purchase window shown.
            Instance.mPaymentPath = payment;
            AnalysisReportHelper.Report_OpenVipPage("打开VIP界面", payment);
            // View choice: Microsoft Store gets BuyVipView. Other channels get NewVipView when the
            // VipTest_251205 role is B, and PaymentVIPView otherwise. The return value is whatever
            // OpenCustomGoodsWindow reports.
            if (AccountConfig.PackageChannel == PublishPlatform.Microsoft商店)
                return AppManager.Current.Payment.OpenCustomGoodsWindow<View.BuyVipView, ViewModel.MicrosoftVIPViewModel>();
            if (AppManager.Current.ABTest.IsRole("VipTest_251205", "B"))
            {
                return AppManager.Current.Payment.OpenCustomGoodsWindow<View.NewVipView, ViewModel.NewVipViewModel>();
            }
            return AppManager.Current.Payment.OpenCustomGoodsWindow<View.PaymentVIPView, ViewModel.PaymentVIPViewModel>();
        }

        /// <summary>
        /// 购买VIP界面
        /// </summary>
        /// <param name="payment"></param>
        /// <returns></returns>
        public async Task<bool> ShowVIPWindow(AnalysisReportEnum.PaymentPath payment, string token)
        {
            // Token overload: only PayMainWindow, and on Microsoft Store MicrosoftBuyVip, block
            // it. Open CloseVip or Retention windows do not, and there is no VipTest_251205
            // branch, so non-Microsoft channels always get PaymentVIPView.
            if (IsWindowOpenByName("PayMainWindow"))
            {
                return false;
            }
            if (AccountConfig.PackageChannel == PublishPlatform.Microsoft商店)
            {
                if (IsWindowOpenByName("MicrosoftBuyVip"))
                    return false;
            }
            Instance.mPaymentPath = payment;
            // The token goes into the shared TokenString property on the singleton. This class
            // never clears it after the window closes.
            Instance.TokenString = token;
            AnalysisReportHelper.Report_OpenVipPage("打开VIP界面", payment);
            if (AccountConfig.PackageChannel == PublishPlatform.Microsoft商店)
                return AppManager.Current.Payment.OpenCustomGoodsWindow<View.BuyVipView, ViewModel.MicrosoftVIPViewModel>();
            return AppManager.Current.Payment.OpenCustomGoodsWindow<View.PaymentVIPView, ViewModel.PaymentVIPViewModel>();
        }
        /// <summary>
        /// 打开挽留套餐弹窗
        /// </summary>
        public static bool OpenDetainmentVIP()
        {
            // Static with no open-window check, so it can open the retention window while another
            // purchase window is showing. It reports the path stored by the last Show call, except
            // on Microsoft Store, where nothing is reported.
            if (AccountConfig.PackageChannel != PublishPlatform.Microsoft商店)
                AnalysisReportHelper.Report_OpenVipPage("打开VIP挽留界面", Instance.mPaymentPath);
            return AppManager.Current.Payment.OpenCustomGoodsWindow<View.VIPRetention, ViewModel.VIPRetentionViewModel>();
        }


        /// <summary>
        /// 打开挽留套餐弹窗
        /// </summary>
        public bool OpenCloseDetainmentVIP()
        {
            // Only the Microsoft Store channel has a close-retention window; every other channel
            // returns false without opening or reporting anything. The report uses
            // PaymentPath.null_k rather than mPaymentPath.
            if (IsMicrosoftStore)
            {
                AnalysisReportHelper.Report_OpenVipPage("打开VIP关闭挽留界面", AnalysisReportEnum.PaymentPath.null_k);
                if (AppManager.Current.Payment.OpenCustomGoodsWindow<View.MicrosoftDetentionVipView, ViewModel.MicrosoftDetentionVipViewModel>())
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// 优惠券领取弹窗
        /// </summary>
        public async Task<bool> ShowCouponCollection(string token = "PaymentVIP")
        {
            // Shows the coupon dialog at most once per local data store; if the flag shows an
            // earlier display, the method returns true without any dialog. Returns false when the
            // CouponCollection_260108 role is not B or the channel is Microsoft Store.
            if (CouponCollection_260108&&!IsMicrosoftStore)
            {
                bool isShowShowCoupon = false;
                if (AppManager.Current.DataManager.LocalStore.Has("ShowCouponCollection_260108"))
                {
                    isShowShowCoupon = AppManager.Current.DataManager.LocalStore.Get<string>("ShowCouponCollection_260108") == "1";
                }
                if (isShowShowCoupon)
                    return true;
                // The flag is written before the dialog opens, so even if the dialog is dismissed
                // without a result or throws, it is not shown again.
                AppManager.Current.DataManager.LocalStore.Set("ShowCouponCollection_260108", "1");
                // HandyControl shows the dialog in the container registered under token (default
                // "PaymentVIP"), and the awaited bool is the result the dialog produces.
                return await HandyControl.Controls.Dialog.Show<View.CouponCollectionVIPView>(token).GetResultAsync<bool>();
            }
            return false;
        }

        /// <summary>
        /// 打开卸载挽留弹窗
        /// </summary>
        public static bool OpenUninstallDetainmentVIP()
        {
            // Unlike the other open methods, it reports on every channel, Microsoft Store
            // included, and uses the last stored mPaymentPath. No window guard runs first.
            AnalysisReportHelper.Report_OpenVipPage("打开卸载挽留界面", Instance.mPaymentPath);
            return AppManager.Current.Payment.OpenCustomGoodsWindow<View.UninstallRetentionView, ViewModel.UninstallRetentionViewModel>();
        }
        /// <summary>
        /// 打开关闭界面
        /// </summary>
        public static bool OpenCloseAppVIP(Window window)
        {
            // The caller's window is stored in the static _Window before the close view opens. It
            // is not reset afterwards.
            _Window = window;
            if (AccountConfig.PackageChannel != PublishPlatform.Microsoft商店)
                AnalysisReportHelper.Report_OpenVipPage("打开退出程序VIP界面", Instance.mPaymentPath);
            return AppManager.Current.Payment.OpenCustomGoodsWindow<View.CloseVipView, ViewModel.CloseVipViewModel>();
        }

        /// <summary>
        /// 继续播放引导弹窗
        /// </summary>
        public bool ShowPalyVideoVIPWindow()
        {
            // Returns false if any of the four windows IsOpenVipWindow checks is open. Otherwise
            // it overwrites mPaymentPath with PlayVideoVIP, so later retention reports use that
            // path.
            if (IsOpenVipWindow())
                return false;
            Instance.mPaymentPath = AnalysisReportEnum.PaymentPath.PlayVideoVIP;
            AnalysisReportHelper.Report_OpenVipPage("打开播放视频VIP界面", Instance.mPaymentPath);
            return AppManager.Current.Payment.OpenCustomGoodsWindow<View.PlayVideoVIPView, ViewModel.PlayVideoVIPViewModel>();
        }

        #endregion
        /// <summary>
        /// 主动刷新IsLogin
        /// </summary>
        public void RaisePropertyChangedValue()
        {
            // Refreshes bindings for these five properties. IsVip is not in the set, so bindings
            // to it are not refreshed by this method.
            RaisePropertyChanged(nameof(IsLogin));
            RaisePropertyChanged(nameof(IsLenovoDevice));
            RaisePropertyChanged(nameof(IsNetpowerDevice));
            RaisePropertyChanged(nameof(VipDescribe));
            RaisePropertyChanged(nameof(IsPermanentVIP));
        }

        /// <summary>
        /// Order: PayUserInfoChanged is forwarded first. For a logged-in account the device-account
        /// user is then fetched, and only IsLogin is raised at the end, after that await.
        /// </summary>
        private async void Account_UserChanged(object sender, EventArgs e)
        {
            Netpower.AppBase.Account.AccountManager account = sender as Netpower.AppBase.Account.AccountManager;
            PayUserInfoChanged?.Invoke(sender, e);
            if (account.IsLogin)
                await SetLenovoUserDeviceAsync();
            RaisePropertyChanged(nameof(IsLogin));
        }

        /// <summary>
        /// Same pattern as Account_UserChanged, except that PayLoginStatusChanged is forwarded
        /// before the sender is cast, and the full RaisePropertyChangedValue set is raised after
        /// the device-user refresh.
        /// </summary>
        private async void Account_LoginStateChanged(object sender, EventArgs e)
        {
            PayLoginStatusChanged?.Invoke(sender, e);
            Netpower.AppBase.Account.AccountManager account = sender as Netpower.AppBase.Account.AccountManager;
            if (account.IsLogin)
                await SetLenovoUserDeviceAsync();
            RaisePropertyChangedValue();
        }

        //添加联想账户和360账户设备数据
        private async void Account_UserChanging(object sender, UserChangingEventArgs e)
        {
            // Edits e.NewUser in place while the account manager switches users: a non-VIP user
            // can take IsVip, VipStartTime and VipExpiredTime from the matching device account. A
            // null NewUser skips everything.
            if (e.NewUser != null)
            {
                //联想追加设备ID
                if (!e.NewUser.IsVip && e.NewUser.AccountType == AccountType.Lenovo)
                {
                    // A non-VIP Lenovo user triggers a fetch of the Lenovo device user. The three
                    // VIP fields are copied only when that device user exists and is VIP; for
                    // example, account IsVip false with a device IsVip true makes NewUser VIP with
                    // the device's start and expiry times.
                    User DeviceUserInfo = await AppManager.Current.Account.GetLenovoDeviceUserInfoAsync();
                    if (DeviceUserInfo?.IsVip ?? false)
                    {
                        e.NewUser.IsVip = DeviceUserInfo.IsVip;
                        e.NewUser.VipStartTime = DeviceUserInfo.VipStartTime;
                        e.NewUser.VipExpiredTime = DeviceUserInfo.VipExpiredTime;

                        RaisePropertyChangedValue();
                    }
                }
                //360账户追加设备ID
                if (!(!Instance.IsY2345 && !Instance.IsSEM && AccountConfig.PackageChannel != PublishPlatform.全平台通用版) || AccountConfig.PackageChannel == PublishPlatform.网盟特供)
                {
                    // The enclosing condition reduces to IsY2345 || IsSEM || IsBZ || IsInner, and
                    // this one to !IsVip && (AccountType == WxOfficial || IsY2345 || IsSEM). On
                    // search-download and SEM channels any non-VIP user qualifies; on the IsBZ and
                    // IsInner channels only a WxOfficial user does.
                    if (!e.NewUser.IsVip && e.NewUser.AccountType == AccountType.WxOfficial || (!e.NewUser.IsVip && Instance.IsY2345) || !e.NewUser.IsVip && Instance.IsSEM)
                    {
                        // Same copy rule as the Lenovo branch, but using the Netpower device user.
                        // The Lenovo channel never reaches this block because it fails the
                        // enclosing condition.
                        User DeviceUserInfo = await AppManager.Current.Account.GetNetpowerDeviceUserInfoAsync();
                        if (DeviceUserInfo?.IsVip ?? false)
                        {
                            e.NewUser.IsVip = DeviceUserInfo.IsVip;
                            e.NewUser.VipStartTime = DeviceUserInfo.VipStartTime;
                            e.NewUser.VipExpiredTime = DeviceUserInfo.VipExpiredTime;

                            RaisePropertyChangedValue();
                        }
                    }
                }
            }
        }

        #region 联想相关设备账户

        /// <summary>
        /// 异步获取设备账户用户信息
        /// </summary>
        public async Task SetLenovoUserDeviceAsync()
        {
            // Stores the device-account user for the current channel: UserLenovoDevice on the
            // Lenovo channel, UserNetpowerDevice on the others listed. Microsoft Store and
            // unlisted channels leave both properties unchanged, and each value stays until a
            // later call overwrites it.
            switch (AccountConfig.PackageChannel)
            {
                case PublishPlatform.联想国风网络闪电电影:
                    UserLenovoDevice = await AppManager.Current.Account.GetLenovoDeviceUserInfoAsync();
                    break;
                case PublishPlatform.SEM1:
                case PublishPlatform.SEM2:
                case PublishPlatform.搜索下载1:
                case PublishPlatform.搜索下载2:
                case PublishPlatform.Y360影音之家以及软件宝库:
                case PublishPlatform.网盟特供:
                case PublishPlatform.全平台通用版:
                    UserNetpowerDevice = await AppManager.Current.Account.GetNetpowerDeviceUserInfoAsync();
                    break;
            }
        }

        #endregion
        #endregion
        #region 支付相关
        private void Payment_GoodsWindowLoading(object sender, GoodsWindowLoadEventArgs e)
        {
            // Only windows the payment manager classifies as default goods windows are
            // intercepted. Before such a window loads, a plug-supplied window is tried, and if one
            // opens, PaySuccess and IsCancel are both set on the event args.
            if (AppManager.Current.Payment.IsDefaultGoodsWindow(e.Window.GetType()))
            {
                bool p = AppManager.Current.TryOpenGoodsWindowFromPlug(WindowOpenType.Before);
                if (p)
                {
                    e.PaySuccess = true;
                    e.IsCancel = true;
                }
            }
        }
        private void Payment_GoodsWindowLoaded(object sender, GoodsWindowLoadEventArgs e)
        {
            if (AppManager.Current.Payment.IsDefaultGoodsWindow(e.Window.GetType()))
            {
                // Same interception at the Show stage, this time passing the loaded window to the
                // plug opener.
                bool p = AppManager.Current.TryOpenGoodsWindowFromPlug(WindowOpenType.Show, e.Window);
                if (p)
                {
                    e.PaySuccess = true;
                    e.IsCancel = true;
                }
            }
        }

        private void Payment_GoodsWindowClosed(object sender, GoodsWindowClosedEventArgs e)
        {
            // Only a close without a successful payment gives the plug a chance at
            // WindowOpenType.Close, and again only for default goods windows; the plug's return
            // value is ignored.
            if (!e.PaySuccess)
            {
                if (AppManager.Current.Payment.IsDefaultGoodsWindow(e.Window.GetType()))
                {
                    AppManager.Current.TryOpenGoodsWindowFromPlug(WindowOpenType.Close);
                }
            }
        }

        public string[] GetGoodsID()
        {
            // Three goods IDs for the main purchase window. The ExperimentPrice branch applies
            // when the role is B and the channel is neither the IsInner nor the IsBZ one; it gives
            // the Lenovo pack its usual list and every other channel one shared list. Each list
            // contains the CommodityID value for the same case, as its first or last entry.
            List<string> list = new List<string>();
            if (Instance.ExperimentPrice && !Instance.IsInner&&!IsBZ)
            {
                if (Instance.IsLenovoIntermodalPack)
                {
                    list = new List<string> { "01218", "01217", "01215" };
                    return list.ToArray();
                }
                else
                {
                    list = new List<string> { "01372", "01373", "01374" };
                    return list.ToArray();
                }
            }
            // Fixed triple per channel. The 渠道4 and Lenovo channels share one list, and the
            // IsQihuIntermodal channel shares its list with every unlisted channel, including
            // Microsoft Store and the IsBZ channel.
            switch (AccountConfig.PackageChannel)
            {
                case PublishPlatform.渠道1:
                    list = new List<string> { "01227", "01228", "01230" };//1_1
                    break;
                case PublishPlatform.渠道2:
                    list = new List<string> { "01234", "01233", "01231" };//1_2
                    break;
                case PublishPlatform.渠道3:
                    list = new List<string> { "01223", "01224", "01226" };//2_1
                    break;
                case PublishPlatform.渠道4:
                    list = new List<string> { "01218", "01217", "01215" };//2_2
                    break;
                case PublishPlatform.原创V6:
                    list = new List<string> { "01219", "01220", "01222" };//2_2
                    break;
                case PublishPlatform.Y360影音之家以及软件宝库:
                    list = new List<string> { "0882", "0883", "0884" };//3_1
                    break;
                case PublishPlatform.联想国风网络闪电电影:
                    list = new List<string> { "01218", "01217", "01215" };//4_1
                    break;
                case PublishPlatform.搜索下载1:
                    list = new List<string> { "01396", "01395", "01393" };//5_1
                    break;
                case PublishPlatform.搜索下载2:
                    list = new List<string> { "01876", "01878", "01879" };//6
                    break;
                case PublishPlatform.SEM1:
                    list = new List<string> { "02239", "02238", "02236" };//8
                    break;
                case PublishPlatform.SEM2:
                    list = new List<string> { "02244", "02243", "02241" };//8
                    break;
                case PublishPlatform.网盟特供:
                    list = new List<string> { "02321", "02323", "02324" };//9
                    break;
                default:
                    list = new List<string> { "0882", "0883", "0884" }; //额外通道
                    break;
            }
            return list.ToArray();
        }

        public string[] GetRetentionGoodsID()
        {
            // Two IDs for the retention window, selected by the same ExperimentPrice rule as
            // GetGoodsID. Each pair holds that case's CommodityID and RetentionCommodityID values,
            // in that order for every branch except the IsQihuIntermodal channel and the default,
            // where they are reversed.
            List<string> list = new List<string>();
            if (Instance.ExperimentPrice && !Instance.IsInner&&!IsBZ)
            {
                if (Instance.IsLenovoIntermodalPack)
                {
                    list = new List<string> { "01215", "01216" };
                    return list.ToArray();
                }
                else
                {
                    list = new List<string> { "01372", "01375" };
                    return list.ToArray();
                }
            }
            switch (AccountConfig.PackageChannel)
            {
                case PublishPlatform.渠道1:
                    list = new List<string> { "01230", "01229" };//1
                    break;
                case PublishPlatform.渠道3:
                    list = new List<string> { "01226", "01225" };//2
                    break;
                case PublishPlatform.渠道4:
                    list = new List<string> { "01215", "01216" };//3
                    break;
                case PublishPlatform.原创V6:
                    list = new List<string> { "01222", "01221" };//3
                    break;
                case PublishPlatform.渠道2:
                    list = new List<string> { "01231", "01232" };//4
                    break;
                case PublishPlatform.Y360影音之家以及软件宝库:
                    list = new List<string> { "0885", "0882" };//5
                    break;
                case PublishPlatform.联想国风网络闪电电影:
                    list = new List<string> { "01215", "01216" };//6
                    break;
                case PublishPlatform.搜索下载1:
                    list = new List<string> { "01393", "01394" };//7
                    break;
                case PublishPlatform.搜索下载2:
                    list = new List<string> { "01876", "01877" };//8
                    break;
                case PublishPlatform.SEM1:
                    list = new List<string> { "02236", "02237" };//9
                    break;
                case PublishPlatform.SEM2:
                    list = new List<string> { "02241", "02242" };//8
                    break;
                case PublishPlatform.网盟特供:
                    list = new List<string> { "02321", "02322" };//10
                    break;
                default:
                    list = new List<string> { "0885", "0882" };//额外通道
                    break;
            }
            return list.ToArray();
        }
        /// <summary>
        /// 根据页面传值获取商品ID
        /// </summary>
        public string RetentionCommodityID()
        {
            // Single retention goods ID, chosen by the same rule and cases as GetRetentionGoodsID.
            // For example, with ExperimentPrice off on SEM1 it returns 02237, the second entry of
            // that method's SEM1 pair.
            if (Instance.ExperimentPrice && !Instance.IsInner&&!IsBZ)
            {
                if (Instance.IsLenovoIntermodalPack)
                {
                    return "01216";
                }
                else return "01375";
            }
            switch (AccountConfig.PackageChannel)
            {
                case PublishPlatform.渠道1:
                    return "01229";
                case PublishPlatform.渠道2:
                    return "01232";
                case PublishPlatform.渠道3:
                    return "01225";
                case PublishPlatform.渠道4:
                    return "01216";
                case PublishPlatform.原创V6:
                    return "01221";
                case PublishPlatform.Y360影音之家以及软件宝库:
                    return "0885";
                case PublishPlatform.联想国风网络闪电电影:
                    return "01216";
                case PublishPlatform.搜索下载1:
                    return "01394";
                case PublishPlatform.搜索下载2:
                    return "01877";
                case PublishPlatform.SEM1:
                    return "02237";
                case PublishPlatform.SEM2:
                    return "02242";
                case PublishPlatform.网盟特供:
                    return "02322";
                default:
                    return "0885";//额外通道
            }
        }

        /// <summary>
        /// 根据页面传值获取商品ID
        /// </summary>
        public string CommodityID()
        {
            // Single main goods ID. With ExperimentPrice on and the channel neither IsInner nor
            // IsBZ, the Lenovo pack gets 01215 and every other channel 01372. Otherwise the switch
            // picks by channel, and the IsQihuIntermodal channel and unlisted channels get 0882.
            if (Instance.ExperimentPrice && !Instance.IsInner&&!IsBZ)
            {
                if (Instance.IsLenovoIntermodalPack)
                {
                    return "01215";
                }
                else return "01372";
            }
            switch (AccountConfig.PackageChannel)
            {
                case PublishPlatform.渠道1:
                    return "01230";
                case PublishPlatform.渠道2:
                    return "01231";
                case PublishPlatform.渠道3:
                    return "01226";
                case PublishPlatform.渠道4:
                    return "01215";
                case PublishPlatform.原创V6:
                    return "01222";
                case PublishPlatform.Y360影音之家以及软件宝库:
                    return "0882";
                case PublishPlatform.联想国风网络闪电电影:
                    return "01215";
                case PublishPlatform.搜索下载1:
                    return "01393";
                case PublishPlatform.搜索下载2:
                    return "01876";
                case PublishPlatform.SEM1:
                    return "02236";
                case PublishPlatform.SEM2:
                    return "02241";
                case PublishPlatform.网盟特供:
                    return "02321";
                default:
                    return "0882";//额外通道
            }
        }

        /// <summary>
        /// 根据页面传值获取商品ID
        /// </summary>
        public string CloseID()
        {
            // Goods ID for the close window, chosen with the same rule as CommodityID. The Lenovo
            // pack and 渠道4 share 01357, and the default returns 0882, the same value CommodityID
            // returns by default.
            if (Instance.ExperimentPrice && !Instance.IsInner&&!IsBZ)
            {
                if (Instance.IsLenovoIntermodalPack)
                {
                    return "01357";
                }
                else return "01376";
            }
            switch (AccountConfig.PackageChannel)
            {
                case PublishPlatform.渠道1:
                    return "01355";
                case PublishPlatform.渠道2:
                    return "01356";
                case PublishPlatform.渠道3:
                    return "01354";
                case PublishPlatform.渠道4:
                    return "01357";
                case PublishPlatform.原创V6:
                    return "01353";
                case PublishPlatform.Y360影音之家以及软件宝库:
                    return "01352";
                case PublishPlatform.联想国风网络闪电电影:
                    return "01357";
                case PublishPlatform.搜索下载1:
                    return "01397";
                case PublishPlatform.搜索下载2:
                    return "01880";
                case PublishPlatform.SEM1:
                    return "02240";
                case PublishPlatform.SEM2:
                    return "02245";
                case PublishPlatform.网盟特供:
                    return "02325";
                default:
                    return "0882";//额外通道
            }
        }


        public string[] CloseCommodityID()
        {
            // Close-window pairs. For each listed channel and for the Lenovo experiment branch,
            // the pair is that case's {CommodityID, CloseID}; the other experiment branch holds
            // the same two values reversed. The default pair equals GetRetentionGoodsID's default.
            List<string> list = new List<string>();
            if (Instance.ExperimentPrice && !Instance.IsInner&&!IsBZ)
            {
                if (Instance.IsLenovoIntermodalPack)
                {
                    list = new List<string> { "01215", "01357" };
                    return list.ToArray();
                }
                else
                {
                    list = new List<string> { "01376", "01372" };
                    return list.ToArray();
                }
            }
            switch (AccountConfig.PackageChannel)
            {
                case PublishPlatform.渠道1:
                    list = new List<string> { "01230", "01355" };
                    break;
                case PublishPlatform.渠道3:
                    list = new List<string> { "01226", "01354" };
                    break;
                case PublishPlatform.渠道4:
                    list = new List<string> { "01215", "01357" };
                    break;
                case PublishPlatform.原创V6:
                    list = new List<string> { "01222", "01353" };
                    break;
                case PublishPlatform.渠道2:
                    list = new List<string> { "01231", "01356" };
                    break;
                case PublishPlatform.Y360影音之家以及软件宝库:
                    list = new List<string> { "0882", "01352" };
                    break;
                case PublishPlatform.联想国风网络闪电电影:
                    list = new List<string> { "01215", "01357" };
                    break;
                case PublishPlatform.搜索下载1:
                    list = new List<string> { "01393", "01397" };
                    break;
                case PublishPlatform.搜索下载2:
                    list = new List<string> { "01876", "01880" };
                    break;
                case PublishPlatform.SEM1:
                    list = new List<string> { "02236", "02240" };
                    break;
                case PublishPlatform.SEM2:
                    list = new List<string> { "02241", "02245" };
                    break;
                case PublishPlatform.网盟特供:
                    list = new List<string> { "02321", "02325" };
                    break;
                default:
                    list = new List<string> { "0885", "0882" };//额外通道
                    break;
            }
            return list.ToArray();
        }

        /// <summary>
        /// 卸载的id
        /// </summary>
        /// <returns></returns>
        public string[] UnInstallCommodityID()
        {
            // Single-entry array for the uninstall window, with no ExperimentPrice branch.
            // Channels without their own case get 02344, the same ID as the IsQihuIntermodal
            // channel: 渠道1, 渠道3, 渠道4, 原创V6, 搜索下载1, Microsoft Store and the IsBZ channel.
            List<string> list = new List<string>();
            switch (AccountConfig.PackageChannel)
            {
                case PublishPlatform.渠道2:
                    list = new List<string> { "02350" };
                    break;
                case PublishPlatform.Y360影音之家以及软件宝库:
                    list = new List<string> { "02344" };
                    break;
                case PublishPlatform.联想国风网络闪电电影:
                    list = new List<string> { "02343" };
                    break;
                case PublishPlatform.搜索下载2:
                    list = new List<string> { "02349" };
                    break;
                case PublishPlatform.SEM1:
                    list = new List<string> { "02348" };
                    break;
                case PublishPlatform.SEM2:
                    list = new List<string> { "02347" };
                    break;
                case PublishPlatform.网盟特供:
                    list = new List<string> { "02346" };
                    break;
                default:
                    list = new List<string> { "02344" };//额外通道
                    break;
            }
            return list.ToArray();

        }
        #endregion
        /// <summary>
        /// 微软免费额度类型
        /// 0无，
        /// 1剩余F会员
        /// 2无剩余会员，
        /// 3剩余永久会员
        /// 4、0元支付微软会员成功，剩余永久vip
        /// </summary>
        public int MicrosoftFreeNumber { get;set; } = 0;


        /// <summary>
        /// 是否显示评分控件
        /// 0不显示  1显示
        /// </summary>
        public string IsShowScoreControl { get; set; } = "0";
        /// <summary>
        /// Set by the two-argument ShowVIPWindow and empty until then. Within this class only
        /// TokenString is written and only MicrosoftFreeNumber is read (by IsVip); the neighbouring
        /// settings are plain auto-properties with defaults and no change notification.
        /// </summary>
        public string TokenString { get; set; } = "";

        /// <summary>
        /// 微软页面是否被弹出过
        /// </summary>
        public bool IsTipShowWindow { get; set; } = false;

        /// <summary>
        /// 优惠券金额
        /// </summary>
        public string Coupons { get; set; } = "50";

        /// <summary>
        /// 卸载支付成功传值
        /// 0为默认关闭窗体
        /// 1为关闭卸载挽留弹窗，打开支付弹框
        /// </summary>
        public int UninstallPayState { get; set; } = 0;

        /// <summary>
        /// Delegate types for the public fields PayLoginStatusChanged and PayUserInfoChanged, which
        /// the account handlers invoke with the account manager and the original EventArgs. Because
        /// they are fields rather than events, assigning one replaces every earlier subscriber.
        /// </summary>
        public delegate void PayLoginStatusDelegate(object account, EventArgs e);
        public delegate void PayUserInfoDelegate(object account, EventArgs e);
    }
}
