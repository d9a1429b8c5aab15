/*
 * Backs the main window's header bar with bindable flags for the topmost toggle, mini mode and a
 * file-association prompt popup, plus relay commands for the window buttons, login, VIP purchase,
 * settings, about, invoice, feedback and contact actions. The constructor stores the FFME
 * MediaElement that VideoName and MiniMethod read, creates every command, and seeds
 * IsCheckBoxPopup from AccountConfig. Most handlers work through shared state rather than fields:
 * PayHelp.Instance decides branding and purchase paths, App.Locator supplies the main view model,
 * main page, player controller and media element, and AccountConfig and ValueBase hold persisted
 * settings that several handlers read and write. Closing either shuts the application down or
 * hides the main window, chosen by ValueBase.IsExit.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using HandyControl.Controls;
using HandyControl.Tools.Extension;
using NetPowerCommon;
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using Unosquare.FFME;
using WMMediaPlayer.AnalysisReport;
using WMMediaPlayer.AnalysisReportEnum;
using WMMediaPlayer.Pay;
using WMMediaPlayer.Pay.Enums;
using WMMediaPlayer.Pay.View;
using WMMediaPlayer.View;
using WMMediaPlayer.View.Component.Dialog;
using WMMediaPlayer.Util;
using Netpower.AppBase;
using WMMediaPlayer.Config;
using Netpower.Models.App;

namespace WMMediaPlayer.ViewModel
{
    public class HeaderViewModel : ViewModelBase
    {
        /// <summary>
        /// Topmost and MiniWindow hold "0" or "1" as strings; FirstMethod and MiniMethod flip them,
        /// treating the command parameter as the current state.
        /// </summary>
        private string _Topmost = "0";
        private string _MiniWindow = "0";
        public string Topmost
        {
            get
            {
                return _Topmost;
            }
            set
            {
                Set(() => Topmost, ref _Topmost, value);
            }
        }

        public string MiniWindow
        {
            get
            {
                return _MiniWindow;
            }
            set
            {
                Set(() => MiniWindow, ref _MiniWindow, value);
            }
        }

        private bool _IsOpenPopup;
        /// <summary>
        /// Cleared by the minimize, maximize, close and mini-mode handlers before they act, and by
        /// ClosePopupMethod together with IsStaysOpenPopup.
        /// </summary>
        public bool IsOpenPopup
        {
            get
            {
                return _IsOpenPopup;
            }
            set
            {
                Set(() => IsOpenPopup, ref _IsOpenPopup, value);
                RaisePropertyChanged("IsOpenPopup");
            }
        }

        private bool _IsStaysOpenPopup;
        public bool IsStaysOpenPopup
        {
            get
            {
                return _IsStaysOpenPopup;
            }
            set
            {
                Set(() => IsStaysOpenPopup, ref _IsStaysOpenPopup, value);
                RaisePropertyChanged("IsStaysOpenPopup");
            }
        }

        private bool _IsCheckBoxPopup;
        /// <summary>
        /// Mirrors AccountConfig.IsCheckBoxPopup in memory; ClosePopupMethod writes it back as "1"
        /// or "0" when the popup is dismissed.
        /// </summary>
        public bool IsCheckBoxPopup
        {
            get
            {
                return _IsCheckBoxPopup;
            }
            set
            {
                Set(() => IsCheckBoxPopup , ref _IsCheckBoxPopup, value);
                RaisePropertyChanged("IsCheckBoxPopup");
            }
        }

        /// <summary>
        /// Compares the current region's two-letter ISO code with "CN", ignoring case; any
        /// exception while reading the region gives false instead of propagating.
        /// </summary>
        public static bool IsChinaRegion()
        {
            try
            {
                return RegionInfo.CurrentRegion.TwoLetterISORegionName.Equals("CN", StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The XAML string key comes from the first PayHelp flag that is set, checked in this fixed
        /// order, with a default key when none is set; the setter stores nothing and only raises
        /// change notification so bindings re-read the getter.
        /// </summary>
        public string AppName
        {
            get
            {
                if (PayHelp.Instance.IsQihuIntermodal)
                {
                    return GetXamlResources.GetXamlString("NewApplicatioName2");
                }
                else if (PayHelp.Instance.IsBZ)
                {
                    return GetXamlResources.GetXamlString("BZ_ApplicatioName");
                }
                else if (PayHelp.Instance.IsMicrosoftStore)
                {
                    return GetXamlResources.GetXamlString("Microsoft_AppName");
                }
                return GetXamlResources.GetXamlString("ApplicatioName");
            }
            set
            {
                RaisePropertyChanged("AppName");
            }
        }

        private string _VideoName;
        /// <summary>
        /// Derived on every read rather than from the backing field: the file-name part of the
        /// media source's local path, so a source at C:\Videos\clip.mp4 yields clip.mp4. No media,
        /// no source, an empty path or any exception all give an empty string; the setter only
        /// raises notification.
        /// </summary>
        public string VideoName
        {
            get
            {
                try
                {
                    if (media != null && media.Source != null && !string.IsNullOrEmpty(media.Source.LocalPath))
                    {
                        return Path.GetFileName(media.Source.LocalPath);
                    }
                    else
                    {
                        return "";
                    }
                }
                catch (Exception)
                {
                    return "";
                }
            }
            set
            {
                RaisePropertyChanged("VideoName");

            }
        }

        /// <summary>
        /// Set once by the constructor; MiniMethod checks its IsOpen state and VideoName reads its
        /// Source.
        /// </summary>
        private MediaElement media { get; set; }

        public RelayCommand MinimizeWindowCommand { get; set; }

        public RelayCommand MaximizeWindowCommand { get; set; }

        public RelayCommand CloseWindowCommand { get; set; }

        public RelayCommand VipButtonCommand { get; set; }

        public RelayCommand SettingCommand { get; set; }

        public RelayCommand SuggestionCommand { get; set; }

        public RelayCommand LoginComamnd { get; set; }

        public RelayCommand LoadedCommand { get; set; }

        public RelayCommand<string> FirstCommand { get; set; }

        public RelayCommand<string> MiniCommand { get; set; }

        public RelayCommand RegardsCommand { get; set; }

        public RelayCommand<string> ClosePopupCommand { get; set; }

        public RelayCommand InvoiceCommand { get; set; }

        /// <summary>
        /// 联系我们
        /// </summary>
        public RelayCommand ContactUsCommand { get; set; }

        public HeaderViewModel(MediaElement mediaElement)
        {
            (media) = (mediaElement);

            SettingCommand = new RelayCommand(SettingCommandHandler);

            VipButtonCommand = new RelayCommand(VipButtonCommandHandler);

            CloseWindowCommand = new RelayCommand(CloseWindowCommandHandler);

            MinimizeWindowCommand = new RelayCommand(MinimizeWindowCommandHandler);

            MaximizeWindowCommand = new RelayCommand(MaximizeWindowCommandHandler);

            LoginComamnd = new RelayCommand(LoginComamndHandler);

            LoadedCommand = new RelayCommand(LoadedCommandHandler);

            SuggestionCommand = new RelayCommand(SuggestionCommandHandler);

            // Delegates straight to the shared helper, so the contact view behaves the same
            // wherever it is opened from.
            ContactUsCommand = new RelayCommand(() =>
            {
                CommonHelper.ShowContactUsView();
            });

            FirstCommand = new RelayCommand<string>(FirstMethod);

            RegardsCommand = new RelayCommand(RegardsMethod);

            MiniCommand = new RelayCommand<string>(MiniMethod);

            ClosePopupCommand = new RelayCommand<string>(ClosePopupMethod);

            InvoiceCommand = new RelayCommand(InvoiceMethod);

            // Any stored value other than "0", null included, turns the checkbox on.
            IsCheckBoxPopup = !(AccountConfig.IsCheckBoxPopup == "0");

            // Outside the store build, when the prompt checkbox and association protection are
            // both off and IsOneStart has never been set, IsOneStart is recorded as "1", so this
            // marker is written at most once.
            if (!PayHelp.Instance.IsMicrosoftStore && AccountConfig.IsCheckBoxPopup == "0" && AccountConfig.AssociativeProtect == "0" && string.IsNullOrEmpty(AccountConfig.IsOneStart))
            {
                // 标记已经弹出过
                AccountConfig.IsOneStart = "1";
            }

        }

        private void InvoiceMethod()
        {
            InvoiceView view = new InvoiceView();
            view.ShowDialog();
        }

        /// <summary>
        /// A null or empty parameter leaves everything unchanged. Otherwise the checkbox state is
        /// persisted and both popup flags are cleared; only the parameter "1" also reports the
        /// choice and switches AccountConfig.AssociativeProtect on.
        /// </summary>
        private void ClosePopupMethod(string _Popup)
        {
            if (string.IsNullOrEmpty(_Popup)) return;
            // 是否开启弹窗
            AccountConfig.IsCheckBoxPopup = IsCheckBoxPopup ? "1" : "0";
            // 隐藏
            this.IsOpenPopup = this.IsStaysOpenPopup = false;
            if (_Popup == "1")
            {
                AnalysisReportHelper.Report_OtherOperations("提示开启文件关联保活");
                AccountConfig.AssociativeProtect = "1";
            }
        }

        /// <summary>
        /// The parameter is the current Topmost state: "0" turns topmost on, and any other value,
        /// null included, turns it off; the main view model's WindowTopmost is kept in step with
        /// the string flag.
        /// </summary>
        private void FirstMethod(string topmost)
        {
            if (topmost == "0")
            {
                AnalysisReportHelper.Report_PlayOperation("在最前");
                Topmost = "1";
                App.Locator.Main.WindowTopmost = true;
            }
            else
            {
                AnalysisReportHelper.Report_PlayOperation("取消在最前");
                Topmost = "0";
                App.Locator.Main.WindowTopmost = false;
            }
        }

        private void MiniMethod(string mini)
        {
            IsOpenPopup = false;
            // Two separate open checks: the stored media shows a toast when nothing is open, while
            // the locator's media element returns silently; mini mode changes only when both
            // report open.
            if (!media.IsOpen)
            {
                ToastView.Show(LanguageHelper.GetValue("Key154"), ToastIcons.None);
                return;
            }
            if (!App.Locator.MediaElement.IsOpen)
            {
                return;
            }
            // mini is the current state. "0" enters mini mode and anything else leaves it.
            // int.Parse throws if the value is not numeric.
            MiniWindow = mini == "0" ? "1" : "0";
            AnalysisReportHelper.Report_PlayOperation(mini == "0" ? "迷你模式" : "取消迷你模式");
            App.Locator.MainPage.MiniModeMethod(int.Parse(mini));

        }

        /// <summary>
        /// The about dialog is shown in the dialog region named "Main" and awaited; its bool result
        /// is discarded.
        /// </summary>
        private async void RegardsMethod()
        {
            await Dialog.Show<AboutUsView>("Main").GetResultAsync<bool>();
        }

        /// <summary>
        /// Hands a fixed survey address to Process.Start, leaving the system's default handler to
        /// open it.
        /// </summary>
        private void SuggestionCommandHandler()
        {
            System.Diagnostics.Process.Start("https://survey.example/feedback/");
        }

        /// <summary>
        /// Runs when the header loads: one publish platform gets PayHelp's regular login, and every
        /// other package channel gets the automatic device login.
        /// </summary>
        private async void LoadedCommandHandler()
        {
            if (AccountConfig.PackageChannel == PublishPlatform.XMPlayer)
            {
                await PayHelp.Instance.Login();
            }
            else
            {
                await PayHelp.Instance.LoginByAutoDevice();
            }
        }

        /// <summary>
        /// When already logged in, playback is paused first if media is open, then the user info
        /// dialog is shown in the "Main" region and awaited; otherwise a login is started instead.
        /// </summary>
        private async void LoginComamndHandler()
        {
            if (PayHelp.Instance.IsLogin)
            {
                if (App.Locator.MediaElement.IsOpen)
                {
                    await App.Locator.MediaElement.Pause();
                }
                await Dialog.Show<UserInfoControl>("Main").GetResultAsync<bool>();
            }
            else
                await PayHelp.Instance.Login();
        }

        /// <summary>
        /// Resets the shared settings view model to the first tab before opening the settings
        /// window modally, owned by the main window.
        /// </summary>
        private void SettingCommandHandler()
        {
            App.Locator.SettingView.SelectedIndex = 0;
            SettingView view = new SettingView();
            view.Owner = Application.Current.MainWindow;
            view.ShowDialog();
        }

        /// <summary>
        /// Permanent VIP users get no action; everyone else is reported as a click and shown the
        /// purchase window on the direct payment path.
        /// </summary>
        private async void VipButtonCommandHandler()
        {
            if (!PayHelp.Instance.IsPermanentVIP)
            {
                AnalysisReportHelper.Report_ClickOpenVip();
                await PayHelp.Instance.ShowVIPWindow(PaymentPath.DirectPayment);
            }
        }

        /// <summary>
        /// In the store build a non-VIP user may be offered a retention prompt, and when
        /// OpenCloseDetainmentVIP returns true the close is abandoned. Otherwise the popup closes
        /// and ValueBase.IsExit chooses between shutting down and hiding the main window with
        /// playback paused.
        /// </summary>
        private async void CloseWindowCommandHandler()
        {
            if (PayHelp.Instance.IsMicrosoftStore && !AppManager.Current.Account.User.IsVip && PayHelp.Instance.OpenCloseDetainmentVIP())
            {
                return;
            }
            IsOpenPopup = false;
            if (ValueBase.IsExit)
            {
                Application.Current.Shutdown();
            }
            else
            {
                try
                {
                    // Only for the two flagged packages, and only while association protection is
                    // off, the keep-alive dialog appears; declining it leads to a second close-tip
                    // dialog, and accepting either one turns on all associations. Exceptions from
                    // the dialogs are swallowed so the window is still hidden afterwards.
                    if (PayHelp.Instance.IsLenovoIntermodalPack || PayHelp.Instance.IsY2345)
                    {
                        if (AccountConfig.AssociativeProtect == "0")
                        {
                            var keepAliveResult = await Dialog.Show<Control.View.KeepAliveView>("Main").GetResultAsync<Control.ViewModel.DialogResultable>();
                            if (keepAliveResult.Result)
                            {
                                SetValueBitsMethod();
                            }
                            else
                            {
                                var closeTipResult = await Dialog.Show<Control.View.RelevancyCloseTipView>("Main").GetResultAsync<Control.ViewModel.DialogResultable>();
                                if (closeTipResult.Result)
                                {
                                    SetValueBitsMethod();
                                }
                            }
                        }
                    }

                }
                catch (Exception)
                {

                }

                // The main window is hidden rather than closed, so the process keeps running;
                // IsFileAssociationTip is set and playback paused before the hide.
                App.IsFileAssociationTip = true;
                App.Locator.MediaElement?.Pause();
                Application.Current.MainWindow.Hide();
            }
        }

        /// <summary>
        /// 设置所有关联
        /// </summary>
        private void SetValueBitsMethod()
        {
            try
            {
                //开启所有后缀关联
                AccountConfig.AssociativeProtect = "1";
                // All fifteen comma-separated extension flags are set to 1, and AssociativeFormat
                // is rebuilt by joining the helper's suggested default-app extensions with commas;
                // any exception is swallowed, keeping whatever was already written.
                ValueBase.ExtensionBits = "1,1,1,1,1,1,1,1,1,1,1,1,1,1,1";
                // 统一关联默认播放器
                AccountConfig.AssociativeFormat = string.Join(",", NetPowerZip.FileAssociation.FileExtensionsHelper.ExtDefaultApp_Suggest);
                AnalysisReportHelper.Report_OtherOperations("弹窗打开文件关联保活开关");
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Closes the popup first so it does not stay floating over the minimized window.
        /// </summary>
        private void MinimizeWindowCommandHandler()
        {
            IsOpenPopup = false;
            Application.Current.MainWindow.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Three cases. When the player controller reports a maximized window, full screen is left
        /// through the command with "0" and the window is restored to 1010x680 and centred.
        /// Otherwise, unless the window already measures the work area plus 10 in both directions,
        /// it is stretched to that size with its top-left corner 5 pixels outside the work area, so
        /// the border overhangs every edge. If it already has that size, the click restores it:
        /// 500x280 and not resizable in mini mode, otherwise 1010x680 after leaving full screen.
        /// </summary>
        private void MaximizeWindowCommandHandler()
        {
            IsOpenPopup = false;
            if (App.Locator.PlayerController.IsMaxWindow)
            {
                App.Locator.PlayerController.FullScreenModeChangedCommand.Execute("0");
                Application.Current.MainWindow.Width = 1010;
                Application.Current.MainWindow.Height = 680;
                // With a 1920x1040 work area this gives Top (1040-680)/2 = 180 and Left
                // (1920-1010)/2 = 455; the centring uses the work area's size only, not its
                // offset.
                Application.Current.MainWindow.Top = (SystemParameters.WorkArea.Height - Application.Current.MainWindow.Height) / 2;
                Application.Current.MainWindow.Left = (SystemParameters.WorkArea.Width - Application.Current.MainWindow.Width) / 2;
            }
            else
            {
                // For a 1920x1040 work area the stretched size is 1930x1050; because the
                // comparison is exact, any other size, even one pixel off, counts as not yet
                // stretched.
                if (Application.Current.MainWindow.Width != SystemParameters.WorkArea.Width + 10 || Application.Current.MainWindow.Height != SystemParameters.WorkArea.Height + 10)
                {
                    Application.Current.MainWindow.Top = SystemParameters.WorkArea.Top - 5;
                    Application.Current.MainWindow.Left = SystemParameters.WorkArea.Left - 5;
                    Application.Current.MainWindow.Width = SystemParameters.WorkArea.Width + 10;
                    Application.Current.MainWindow.Height = SystemParameters.WorkArea.Height + 10;
                }
                else
                {
                    if (App.Locator.MainPage.MiniMode)
                    {
                        Application.Current.MainWindow.Width = 500;
                        Application.Current.MainWindow.Height = 280;
                        Application.Current.MainWindow.ResizeMode = ResizeMode.NoResize;
                        Application.Current.MainWindow.Top = (SystemParameters.WorkArea.Height - Application.Current.MainWindow.Height) / 2;
                        Application.Current.MainWindow.Left = (SystemParameters.WorkArea.Width - Application.Current.MainWindow.Width) / 2;

                    }
                    else
                    {
                        App.Locator.PlayerController.FullScreenModeChangedCommand.Execute("0");
                        Application.Current.MainWindow.Width = 1010;
                        Application.Current.MainWindow.Height = 680;
                        Application.Current.MainWindow.Top = (SystemParameters.WorkArea.Height - Application.Current.MainWindow.Height) / 2;
                        Application.Current.MainWindow.Left = (SystemParameters.WorkArea.Width - Application.Current.MainWindow.Width) / 2;
                    }
                }
            }
        }
    }
}
