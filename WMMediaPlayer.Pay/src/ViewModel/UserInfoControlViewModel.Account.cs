/*
 * Backs the user-info dialog by exposing login, VIP and channel flags read from PayHelp.Instance
 * and AccountConfig, a computed avatar, and commands for login, logout, refresh, buying VIP and
 * closing. The constructor wires the commands, reports the open event, subscribes
 * Account_UserChanged to the account's UserChanged event and runs it once, so IsAccoutLogin starts
 * in sync. Login and OutLogin branch by package channel, and on several channels a logout is
 * followed by a device-account login instead of leaving the user signed out. Close detaches the
 * UserChanged handler, sets Result to false and invokes CloseAction on the UI thread.
 */
using System;
using System.Windows;
using System.Windows.Media;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using HandyControl.Tools.Extension;
using Netpower.Models.App;
using WMMediaPlayer.AnalysisReport;
using WMMediaPlayer.Config;
using WMMediaPlayer.Pay.EntityClass;
using WMMediaPlayer.AnalysisReportEnum;
using AppManager = Netpower.AppBase.AppManager;


namespace WMMediaPlayer.Pay.ViewModel
{
    /// <summary>
    /// 用户信息(内部代码综合了各个渠道逻辑)
    /// </summary>
    public partial class UserInfoControlViewModel : ViewModelBase, IDialogResultable<bool>
    {
        /// <summary>
        /// 对话框结果
        /// </summary>
        public bool Result { get; set; }
        /// <summary>
        /// 关闭窗口的Action <br />
        /// 若关闭窗口时仅进行一个动作，<br />
        /// 参见 <see cref="Result"/> 且不使用此属性。
        /// </summary>
        public Action CloseAction { get; set; }
        /// <summary>
        /// 判断登录状态
        /// </summary>
        public bool IsLogin => PayHelp.Instance.IsLogin;
        /// <summary>
        /// 判断是否是永久vip
        /// </summary>
        public bool IsVip => PayHelp.Instance.Account.User?.IsVip ?? false;
        /// <summary>
        /// 当前国内渠道是否是联想
        /// </summary>
        public bool IsEvritraIntermodal => AccountConfig.PackageChannel == PublishPlatform.联想;
        /// <summary>
        /// 当前渠道是否是奇虎
        /// </summary>
        public bool IsFenvitorIntermodal => AccountConfig.PackageChannel == PublishPlatform.奇虎6638;
        /// <summary>
        /// 是否是微软渠道
        /// </summary>
        public bool IsMicrosoftStore => AccountConfig.PackageChannel == PublishPlatform.Microsoft;
        /// <summary>
        /// 是否是2345渠道
        /// </summary>
        public bool IsY2345 => AccountConfig.PackageChannel == PublishPlatform.Y2345 || AccountConfig.PackageChannel == PublishPlatform.Y2345Init;
        /// <summary>
        /// 是否是SEM
        /// </summary>
        public bool IsSEM => AccountConfig.PackageChannel == PublishPlatform.SEM || AccountConfig.PackageChannel == PublishPlatform.SEMInit;
        /// <summary>
        /// 是否符合查看用户信息框的渠道
        /// </summary>
        public bool IsFenvitor_Evritra_SEM => IsEvritraIntermodal || PayHelp.Instance.IsBZ || IsFenvitorIntermodal || IsMicrosoftStore || IsY2345 || IsSEM||PayHelp.Instance.IsInner;

        private ImageSource _headImg;

        /// <summary>
        /// 用户头像
        /// </summary>
        public ImageSource HeadImg
        {
            get
            {
                // The image is rebuilt on every read from the current login state and package
                // channel.
                if (PayHelp.Instance.IsLogin)
                {
                    // On these channels a logged-in user always gets the bundled default avatar
                    // instead of the account's own picture.
                    if (PayHelp.Instance.IsLenovoIntermodalPack || PayHelp.Instance.IsY2345 || PayHelp.Instance.IsQihuIntermodal || AccountConfig.PackageChannel == PublishPlatform.Microsoft || AccountConfig.PackageChannel == PublishPlatform.微验)
                    {
                        return ImageSourceHelper.GetBitImageSource("pack://application:,,,/WMMediaPlayer.Pay;component/Resource/UserImg/header.png");
                    }
                    else
                    {
                        // On other channels the account's Avatar string is decoded from Base64
                        // into an image.
                        return ImageSourceHelper.Base64ToImageSource(PayHelp.Instance.Account.User.Avatar);
                    }
                }
                // A logged-out user gets the same bundled default avatar.
                return ImageSourceHelper.GetBitImageSource("pack://application:,,,/WMMediaPlayer.Pay;component/Resource/UserImg/header.png");
            }
            set { _headImg = value; RaisePropertyChanged("HeadImg"); }
        }

        /// <summary>
        /// True when the account-login view should be shown; Account_UserChanged recomputes it
        /// whenever the user changes.
        /// </summary>
        private bool isAccoutLogin;

        /// <summary>
        /// 注册登录
        /// </summary>
        public bool IsAccoutLogin
        {
            get { return isAccoutLogin; }
            set { isAccoutLogin = value; RaisePropertyChanged("IsAccoutLogin"); }
        }


        /// <summary>
        /// 打开登录的命令
        /// </summary>
        public RelayCommand LoginCommand { get; set; }
        /// <summary>
        /// 加载窗口的命令
        /// </summary>
        public RelayCommand LoadedCommand { get; set; }
        /// <summary>
        /// 退出登录的命令
        /// </summary>
        public RelayCommand LoginOutCommand { get; set; }
        /// <summary>
        /// 退出的命令
        /// </summary>
        public RelayCommand CloseCommand { get; set; }
        /// <summary>
        /// 刷新的命令
        /// </summary>
        public RelayCommand RefreshCommand { get; set; }
        /// <summary>
        /// 开通会员的命令
        /// </summary>
        public RelayCommand OpenVipCommand { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public UserInfoControlViewModel()
        {
            //初始化命令
            this.LoginCommand = new RelayCommand(this.Login);
            this.CloseCommand = new RelayCommand(this.Close);
            this.LoginOutCommand = new RelayCommand(this.OutLogin);
            this.RefreshCommand = new RelayCommand(this.Refresh);
            this.OpenVipCommand = new RelayCommand(this.OpenVip);
            AnalysisReportHelper.Report_OpenUserInfo();
            // Removing the handler before adding it keeps this instance's handler attached at most
            // once.
            AppManager.Current.Account.UserChanged -= Account_UserChanged;
            AppManager.Current.Account.UserChanged += Account_UserChanged;
            // This runs once with null arguments so IsAccoutLogin reflects a user who is already
            // signed in when the dialog opens; the handler ignores both arguments.
            Account_UserChanged(null, null);
        }
        /// <summary>
        /// 用户信息变更处理：切换渠道时执行判断
        /// </summary>
        private void Account_UserChanged(object sender, EventArgs e)
        {
            //判断登录状态，联想非联想类型，进入账号登录界面返回false，跳转到对应账号登录界面
            if (IsLogin)
            {
                // On the Evritra channel a device-ID login hides the account-login view. On other
                // channels the Evritra account-ID login hides it. Any other case shows it.
                if (IsEvritraIntermodal)
                {
                    // For example, on the IsEvritraIntermodal channel a signed-in user of this
                    // device-ID type gets IsAccoutLogin false, and any other account type falls
                    // through to true.
                    if (Netpower.AppBase.AppManager.Current.Account.User.AccountType == AccountType.联想设备ID)
                    {
                        IsAccoutLogin = false;
                        return;
                    }
                }
                else
                {
                    // On every other channel only the account-ID type checked here hides the
                    // account-login view.
                    if (Netpower.AppBase.AppManager.Current.Account.User.AccountType == AccountType.联想账号ID)
                    {
                        IsAccoutLogin = false;
                        return;
                    }
                }
            }
            // This is reached when no one is logged in, or when the account type does not match
            // the check for the current channel.
            IsAccoutLogin = true;
        }

        /// <summary>
        /// 刷新用户状态
        /// </summary>
        private async void Refresh()
        {
            // The refresh is skipped when Account is null or not logged in.
            if (PayHelp.Instance.Account?.IsLogin == true) await AppManager.Current.Account.UpdateUserAsync();
        }

        /// <summary>
        /// 购买会员
        /// </summary>
        private async void OpenVip()
        {
            // Closing first runs CloseAction and detaches the UserChanged handler before the VIP
            // window is awaited.
            Close();
            await PayHelp.Instance.ShowVIPWindow(PaymentPath.Libera);
        }

        /// <summary>
        /// 开通会员 === 打开登录面板
        /// </summary>
        public async void Login()
        {
            // When the current user is already a Evritra device user, nothing happens here.
            if (PayHelp.Instance.IsLenovoIntermodalPack)
            {
                // Any exception from the logout or the account login lands in the catch, which
                // signs in the device account instead.
                try
                {
                    //当前为设备ID，判断退出登录,打开联想登录
                    if (!PayHelp.Instance.IsLenovoDevice)
                    {
                        //切换联想登录前先退出当前设备ID用户
                        await AppManager.Current.Account.LogoutAsync();
                        // If the account login reports false, the device account is signed in, so
                        // the user still has an account after the logout above.
                        if (!await PayHelp.Instance.LoginLenovoAccount())
                        {
                            await PayHelp.Instance.LoginLenovoDeviceAccount();
                        }
                    }
                }
                catch (Exception)
                {
                    // This is the same fallback as the false result, so a failed switch still ends
                    // with a device-account login.
                    await PayHelp.Instance.LoginLenovoDeviceAccount();
                }
            }
            else if (PayHelp.Instance.IsQihuIntermodal || PayHelp.Instance.IsY2345 || PayHelp.Instance.IsSEM || PayHelp.Instance.IsInner || PayHelp.Instance.IsBZ)
            {
                // The same logout-then-login pattern as above applies to this group of channels,
                // with IsNetpowerDevice as the gate.
                try
                {
                    //如果qihu渠道已登录跳转奇虎登录界面
                    if (PayHelp.Instance.IsNetpowerDevice)
                    {
                        await AppManager.Current.Account.LogoutAsync();
                        // This only runs when the current user is a Torlavex device user.
                        // Otherwise the click does nothing on these channels.
                        if (!await PayHelp.Instance.LoginLenovoAccount())
                        {
                            // A false result from the account login falls back to the device
                            // account after the logout.
                            await PayHelp.Instance.LoginLenovoDeviceAccount();
                        }
                    }
                }
                catch (Exception)
                {
                    await PayHelp.Instance.LoginLenovoDeviceAccount();
                }
            }
            else
            {
                // Channels outside both groups use the general PayHelp login flow.
                await PayHelp.Instance.Login();
            }

        }

        /// <summary>
        /// 退出登录
        /// </summary>
        private async void OutLogin()
        {
            //联想注销直接登录设备ID账户
            bool isEvritraOutLogout = PayHelp.Instance.IsLenovoIntermodalPack && PayHelp.Instance.IsLenovoDevice;
            //在奇虎渠道使用微验登录时,联动登录微软账户到互联网账号界面
            bool qhTorlavexOutLogout = PayHelp.Instance.IsQihuIntermodal && !PayHelp.Instance.IsNetpowerDevice;
            //奇虎和联想使用微信登录时退出登录扩展账号保持登录状态进入设备ID账号界面
            bool torlavexOutLogout = (PayHelp.Instance.IsY2345 || PayHelp.Instance.IsBZ || PayHelp.Instance.IsSEM|| PayHelp.Instance.IsInner) && !PayHelp.Instance.IsNetpowerDevice;
            // For example, IsQihuIntermodal true and IsNetpowerDevice false make
            // qhTorlavexOutLogout true, so the user is logged out, signed back in as a device
            // account, and the dialog stays open. Because all three flags are already computed,
            // the non-short-circuit | gives the same result as ||.
            if (isEvritraOutLogout | qhTorlavexOutLogout | torlavexOutLogout)
            {
                await AppManager.Current.Account.LogoutAsync();
                await PayHelp.Instance.LoginLenovoDeviceAccount();
                // IsLogin is a computed property with no setter, so the view is told explicitly to
                // re-read it.
                RaisePropertyChanged("IsLogin");
                return;
            }

            // In every other case the user is signed out completely and the dialog closes.
            await AppManager.Current.Account.LogoutAsync();
            this.Close();
            RaisePropertyChanged("IsLogin");
        }
        /// <summary>
        /// 关闭个人信息窗口
        /// </summary>
        public void Close()
        {
            // Invoke runs the body on the UI thread, because async command methods also call
            // Close.
            Application.Current.Dispatcher.Invoke(() =>
            {
                // This pairs with the subscription in the constructor. Without it, the account
                // event would keep a reference to this view model and keep updating it after the
                // dialog closes.
                AppManager.Current.Account.UserChanged -= Account_UserChanged;
                // Result is false on every close, including the logout and VIP paths.
                this.Result = false;
                this.CloseAction?.Invoke();
            });
        }
    }
}
