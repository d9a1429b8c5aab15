/*
 * Builds the user panel's state from PayHelp.Instance and AccountConfig: login, VIP and channel
 * flags are read live on every get, so the view refreshes only when a change notification is
 * raised. Commands created in the constructor route to Login, OutLogin, Refresh, Libera and Close.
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
    public class UserInfoControlViewModel : GalaSoft.MvvmLight.ViewModelBase, IDialogResultable<bool>
    {

        /// <summary>
        /// 是否登录
        /// </summary>
        public bool IsLogin
        {
            // No backing field: the value comes from PayHelp on each read, so bindings update only
            // when "IsLogin" is raised, as OutLogin does.
            get => PayHelp.Instance.IsLogin;
        }
        /// <summary>
        /// 是否已经是VIP
        /// </summary>
        public bool IsVip
        {
            get => (bool)PayHelp.Instance.Account.User?.IsVip;
        }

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
        public bool IsMicrosoftStore
        {
            get => AccountConfig.PackageChannel == PublishPlatform.MicrosoftStorePack;
        }
        public bool IsY2345
        {
            get => AccountConfig.PackageChannel == PublishPlatform.Y2345DevicePack || AccountConfig.PackageChannel == PublishPlatform.Y2345Pack;
        }
        public bool IsSEM
        {
            get => AccountConfig.PackageChannel == PublishPlatform.SEMDeviceAdsPack || AccountConfig.PackageChannel == PublishPlatform.SEMPack;
        }
        public bool IsQihu_Lenovo_SEM
        {
            // True for any of the five channel flags above, plus one further channel that has no
            // flag of its own.
            get => IsLenovoIntermodal || IsQihuIntermodal || IsMicrosoftStore || IsY2345 || IsSEM
                || AccountConfig.PackageChannel == PublishPlatform.SogouPack
                ;
        }
        /// <summary>
        /// 用户头像路径
        /// </summary>
        private System.Windows.Media.ImageSource _headImg;
        /// <summary>
        /// 用户头像path
        /// </summary>
        public System.Windows.Media.ImageSource HeadImg
        {
            get
            {
                if (PayHelp.Instance.IsLogin)
                {
                    // On these channels a logged-in user still gets the bundled default avatar;
                    // every other channel decodes the account's Base64 avatar.
                    if(PayHelp.Instance.IsLenovoIntermodalPack || PayHelp.Instance.IsY2345
                        ||PayHelp.Instance.IsQihuIntermodal||
                        AccountConfig.PackageChannel== PublishPlatform.MicrosoftStorePack || AccountConfig.PackageChannel == PublishPlatform.SogouPack)
                        return ImageSourceHelper.GetBitImageSource(@"pack://application:,,,/WMMediaPlayer.Pay;component/Resource/UserImg/header.png");
                    else 
                        return ImageSourceHelper.Base64ToImageSource(PayHelp.Instance.Account.User.Avatar);
                }
                    
                // When signed out, every channel shows the same default image.
                return ImageSourceHelper.GetBitImageSource(@"pack://application:,,,/WMMediaPlayer.Pay;component/Resource/UserImg/header.png");
            }
            set
            {
                _headImg = value;
                // Raising "HeadImg" makes the binding read the getter again, which works the image
                // out from the current login state.
                RaisePropertyChanged("HeadImg");
            }
        }

        /// <summary>
        /// Part of IDialogResultable&lt;bool&gt;; in this class it is only ever set to false, in
        /// Close.
        /// </summary>
        public bool Result { get; set; }

        /// <summary>
        /// 登录命令
        /// </summary>
        public GalaSoft.MvvmLight.Command.RelayCommand LoginCommand { get; set; }
        /// <summary>
        /// 界面加载时时呼叫登陆界面的命令
        /// </summary>
        public GalaSoft.MvvmLight.Command.RelayCommand LoadedCommand { get; set; }
        /// <summary>
        /// 退出登录命令
        /// </summary>
        public GalaSoft.MvvmLight.Command.RelayCommand LoginOutCommand { get; set; }
        /// <summary>
        /// 关闭命令
        /// </summary>
        public GalaSoft.MvvmLight.Command.RelayCommand CloseCommand { get; set; }


        public GalaSoft.MvvmLight.Command.RelayCommand RefreshCommand { get; set; }


        public GalaSoft.MvvmLight.Command.RelayCommand OpenVipCommand { get; set; }
        /// <summary>
        /// Refreshes the user only when signed in; as async void, any failure is not seen by the
        /// command that started it.
        /// </summary>
        private async void Refresh()
        {
            if (PayHelp.Instance.Account?.IsLogin == true)
                await Netpower.AppBase.AppManager.Current.Account.UpdateUserAsync();
        }
        private async void Libera()
        {
            // The panel closes before the VIP window opens, and the call passes PaymentPath.Libera
            // as the payment path.
            Close();
            await PayHelp.Instance.ShowVIPWindow(AnalysisReportEnum.PaymentPath.Libera);
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public UserInfoControlViewModel()
        {
            LoginCommand = new GalaSoft.MvvmLight.Command.RelayCommand(Login);
            CloseCommand = new GalaSoft.MvvmLight.Command.RelayCommand(Close);
            LoginOutCommand = new GalaSoft.MvvmLight.Command.RelayCommand(OutLogin);
            RefreshCommand = new GalaSoft.MvvmLight.Command.RelayCommand(Refresh);
            OpenVipCommand = new GalaSoft.MvvmLight.Command.RelayCommand(Libera);
            // One open-user-info report is sent for every view model that is constructed.
            AnalysisReportHelper.Report_OpenUserInfo();
        }

        /// <summary>
        /// 登录
        /// </summary>
        public async void Login()
        {
            // First channel: when not on the matching device, it logs out, tries the account login
            // and falls back to the device login when that returns false. On the matching device
            // the method does nothing more.
            if (PayHelp.Instance.IsLenovoIntermodalPack)
            {
                try
                {
                    if (!PayHelp.Instance.IsLenovoDevice)
                    {
                        await Netpower.AppBase.AppManager.Current.Account.LogoutAsync();
                        if (!await PayHelp.Instance.LoginLenovoAccount())
                            await PayHelp.Instance.LoginLenovoDeviceAccount();
                        return;
                    }
                }
                catch (Exception ex)
                {
                    // Any exception in the logout and login sequence falls back to the
                    // device-account login.
                    await PayHelp.Instance.LoginLenovoDeviceAccount();
                }
            }
            else if (PayHelp.Instance.IsQihuIntermodal||PayHelp.Instance.IsY2345|| PayHelp.Instance.IsSEM || AccountConfig.PackageChannel == PublishPlatform.SogouPack)
            {
                try
                {
                    if (PayHelp.Instance.IsNetpowerDevice)
                    {
                        await Netpower.AppBase.AppManager.Current.Account.LogoutAsync();
                        if (!await PayHelp.Instance.LoginLenovoAccount())
                            await PayHelp.Instance.LoginLenovoDeviceAccount();
                        return;
                        
                    }
                }
                catch (Exception ex)
                {
                    await PayHelp.Instance.LoginLenovoDeviceAccount();
                }
            }
            else
                await PayHelp.Instance.Login();
        }

        /// <summary>
        /// 退出登录
        /// </summary>
        private async void OutLogin()
        {
            // test0, test and test2 pick the cases where logging out must be followed by a
            // device-account login, so the panel stays open and a session remains.
            var test0 = PayHelp.Instance.IsLenovoIntermodalPack && PayHelp.Instance.LenovoDeviceLogin && PayHelp.Instance.IsLenovoDevice;
            var test = PayHelp.Instance.IsQihuIntermodal && PayHelp.Instance.QihuNetpowerDeviceLogin && !PayHelp.Instance.IsNetpowerDevice;
            var test2 = (PayHelp.Instance.IsY2345||PayHelp.Instance.IsSEM ||PayHelp.Instance.IsInner) && !PayHelp.Instance.IsNetpowerDevice;
            if (test0 || test||test2)
            {
                await Netpower.AppBase.AppManager.Current.Account.LogoutAsync();
                await PayHelp.Instance.LoginLenovoDeviceAccount();
                RaisePropertyChanged("IsLogin");
                return;
            }

            // Otherwise this is a plain logout, and the panel closes.
            await Netpower.AppBase.AppManager.Current.Account.LogoutAsync();
            Close();
            RaisePropertyChanged("IsLogin");
        }

        public void Close()
        {
            // Invoke is synchronous and marshals to the UI thread, so Close can be called from
            // async continuations. If no CloseAction is set, nothing closes.
            Application.Current.Dispatcher.Invoke(
                 () =>
                 {

                     Result = false;
                     CloseAction?.Invoke();

                 });
        }

        /// <summary>
        /// Assigned by the hosting view. Close calls it to dismiss the panel.
        /// </summary>
        public Action CloseAction { get; set; }
    }
}
