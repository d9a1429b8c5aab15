/*
 * Main-window view model for a media player. It binds tray and window commands, and it maps
 * full-screen messenger events onto the bound window state. When the window loads it reads the
 * command line. A right-click verb or file path is dispatched there, and autostart hides the
 * window. It then restores the floating-menu setting and loads the per-channel free-use counters.
 * It may also preload an advert video whose open event drives VIP and file-association prompts.
 * One second later it runs store file association or a coupon popup. The ini file is opened during
 * load and later reused by the free-count and rating methods.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using HandyControl.Controls;
using HandyControl.Tools.Extension;
using Microsoft.Win32;
using Netpower.AppBase;
using Netpower.Models.App;
using NetPowerZip.FileAssociation;
using NetPowerZip.FileAssociation.Microsoft.RegHelper;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using WMMediaPlayer.AnalysisReport;
using WMMediaPlayer.AnalysisReportEnum;
using WMMediaPlayer.Config;
using WMMediaPlayer.Control;
using WMMediaPlayer.Control.View;
using WMMediaPlayer.Control.ViewModel;
using WMMediaPlayer.Core;
using WMMediaPlayer.Pay;
using WMMediaPlayer.Properties;
using WMMediaPlayer.Stores;
using WMMediaPlayer.Util;

namespace WMMediaPlayer.ViewModel
{
    public class MainViewModel : ViewModelBase
    {
        /// <summary>
        /// Built as a RelayCommand&lt;NotifyIcon&gt;, so the view must pass the tray icon as the
        /// command parameter. LoadedCommandHandler keeps it in notify.
        /// </summary>
        public ICommand LoadedCommand { get; set; }
        public RelayCommand OpenKeyCommand { get; set; }
        /// <summary>
        /// 激活事件
        /// </summary>
        public RelayCommand ShowWindowCommand { get; private set; }
        /// <summary>
        /// 隐藏事件
        /// </summary>
        public RelayCommand HideWindowCommand { get; private set; }
        /// <summary>
        /// 关闭软件
        /// </summary>
        public RelayCommand ExitApplicationCommand { get; private set; }
        /// <summary>
        /// 官方网站
        /// </summary>
        public RelayCommand OfficeWebsiteCommand { get; private set; }
        /// <summary>
        /// 意见反馈
        /// </summary>
        public RelayCommand MailBoxCommand { get; private set; }
        /// <summary>
        /// 评价
        /// </summary>
        public RelayCommand EvalutionCommand { get; private set; }
        /// <summary>
        /// 绑定托盘
        /// </summary>
        private NotifyIcon notify { get; set; }
        private bool _MenuFloating;
        /// <summary>
        /// 菜单按钮是否悬浮
        /// </summary>
        public bool MenuFloating
        {
            get
            {
                return _MenuFloating;
            }
            // Set raises a change only when the value differs. The store write and the second
            // RaisePropertyChanged run on every assignment. The "1"/"0" text is the format
            // LoadedCommandHandler reads back on the next start.
            set
            {
                Set(nameof(MenuFloating), ref _MenuFloating, value);
                AppManager.Current.DataManager.LocalStore.Set("MenuFloating", _MenuFloating ? "1" : "0");
                RaisePropertyChanged(nameof(MenuFloating));
            }
        }
        /// <summary>
        /// Stays null until SetMicrosoftNumberData runs in a Microsoft Store build. In other
        /// builds, and before loading, _IniFile returns null and the methods that write counts skip
        /// the file.
        /// </summary>
        IniFile iniFile;
        public IniFile _IniFile
        {
            get
            {
                return iniFile;
            }
        }
        public MainViewModel()
        {
            this.ShowWindowCommand = new RelayCommand(ShowWindowCommandExcuted);
            this.ExitApplicationCommand = new RelayCommand(ExitApplicationCommandExcuted);
            this.HideWindowCommand = new RelayCommand(HideWindowCommandExcuted);
            this.OfficeWebsiteCommand = new RelayCommand(OfficeWebsiteCommandExcuted);
            this.MailBoxCommand = new RelayCommand(MailBoxCommandExcuted);
            this.EvalutionCommand = new RelayCommand(EvalutionCommandExcuted);
            this.LoadedCommand = new RelayCommand<NotifyIcon>(LoadedCommandHandler);
            // Ties this instance to FullScreenModeEvent messages, which OnFullScreenModeChanged
            // turns into a WState value.
            base.MessengerInstance.Register<FullScreenModeEvent>(this, OnFullScreenModeChanged);
            OpenKeyCommand = new RelayCommand(OpenKeyMethod);
        }

        /// <summary>
        /// The order matters. The command-line dispatch can return early, which skips every later
        /// step, including counter setup, the advert video and the one-second timer. Steps after
        /// the try/catch run even when something inside it throws.
        /// </summary>
        private async void LoadedCommandHandler(NotifyIcon _notify)
        {
            this.notify = _notify;
            try
            {
                PayHelp._Window = App.Current.MainWindow;
                bool autoOpen = AccountConfig.AssociativeProtect == "1";
                string[] args = Environment.GetCommandLineArgs();
                //如果启动的时候没接收到任何string参数或者只有1个对象时 按原来正常启动
                if (args.Length > 1 && (!args.Contains("autostart")) && args.Length >= 3)
                {
                    // An unknown verb falls out of the switch and startup continues as normal,
                    // with args[1] still available to the channel checks below.
                    switch (args[2])
                    {
                        case "transition":
                        case "cut":
                        case "compress":
                        case "merge":
                            //获取参数对应的命令类型 转化为对应的视图或功能
                            App.Locator.PlayerController.ShowFunction(args[2], args[1]);
                            AnalysisReportHelper.Report_RightKeyOpenFile(args[2]);
                            return;
                        case "play":
                            // The file is added to the playlist and the handler returns, so no
                            // further startup work runs for a right-click play.
                            await App.Locator.PlayerList.AddMediaFileModelByPath(new FileInfo(args[1]));
                            AnalysisReportHelper.Report_RightKeyOpenFile(args[2]);
                            return;
                        default:
                            break;
                    }
                }
                //如果设置了开机启动 那么默认最小化启动
                if (args.Contains("autostart"))
                {
                    // Hides the main window rather than minimising it, so after an autostart the
                    // app runs with only the tray icon showing.
                    HideWindowCommandExcuted();
                }

                //根据获取配置项来设置按钮是否悬浮
                if (!AppManager.Current.DataManager.LocalStore.Has("MenuFloating"))
                {
                    this.MenuFloating = false;
                }
                else
                {
                    this.MenuFloating = AppManager.Current.DataManager.LocalStore.Get<string>("MenuFloating") == "1";
                }
                // Huawei and HongMeng channels treat any second argument as a file path without
                // checking that it exists. Other channels need exactly two arguments and an
                // existing file. For example, exe "D:\v.mkv" queues that file.
                if (AccountConfig.PackageChannel == PublishPlatform.HuaweiMarket || AccountConfig.PackageChannel == PublishPlatform.HongMengMarket)
                {
                    if (args.Length > 1)
                    {
                        App.Locator.PlayerList.AddMediaFileModelByPath(new FileInfo(args[1]));
                    }
                }
                // 其他渠道：关联打开时只传入文件路径（exe "<path>"）
                else if (args.Length == 2 && File.Exists(args[1]))
                {
                    App.Locator.PlayerList.AddMediaFileModelByPath(new FileInfo(args[1]));
                }
                // This runs inside the try. A non-numeric Number in the ini makes int.Parse throw,
                // the catch below sets MenuFloating to false, and the free count is left unset.
                SetMicrosoftNumberData();
            }
            catch
            {
                this.MenuFloating = false;
            }
            // The advert video is prepared only when the coupon flag is off, so the coupon popup
            // and the video prompts do not both start.
            if (!PayHelp.Instance.CouponCollection_260108)
            {
                IocMediaElement();
            }

            // Folder monitoring starts only when its flag is on and the user has never stored
            // NoMorePromptPlayer.
            if (PayHelp.Instance.FileMonitoring_251118 && !AppManager.Current.DataManager.LocalStore.Has("NoMorePromptPlayer"))
            {
                FileMonitoringHelper.Instance.StartFolderMonitor();
            }

            // A one-shot timer: the tick stops it before doing any work, so the channel action
            // runs once, about one second after loading. Channel None runs store association;
            // every other channel gets the coupon popup instead.
            DispatcherTimer dispatcher = new DispatcherTimer();
            dispatcher.Interval = TimeSpan.FromSeconds(1);

            dispatcher.Tick += (s, e) =>
            {
                dispatcher.Stop();
                if (AccountConfig.PackageChannel == PublishPlatform.None)
                {
                    AutomaticMicrosoftFileAssociation();
                }
                else
                {
                    ShowCouponPopup();
                }
            };
            dispatcher.Start();
        }
        /// <summary>
        /// Shows the VIP window on the DiscountCoupon path when the coupon flag is on. A stored
        /// value of "1" under ShowCouponCollection_260108 suppresses it. Nothing in this method
        /// writes that key.
        /// </summary>
        private async void ShowCouponPopup()
        {
            bool isShow = false;
            if (AppManager.Current.DataManager.LocalStore.Has("ShowCouponCollection_260108"))
            {
                isShow = AppManager.Current.DataManager.LocalStore.Get<string>("ShowCouponCollection_260108") == "1";
            }
            if (!isShow)
            {
                if (PayHelp.Instance.CouponCollection_260108)
                {                    
                    // Dispatcher.Invoke runs the async lambda on the UI thread and returns its
                    // Task. Awaiting that Task makes the method finish only after the VIP window
                    // task completes.
                    await Application.Current.Dispatcher.Invoke(async () =>
                    {
                        
                        await PayHelp.Instance.ShowVIPWindow(PaymentPath.DiscountCoupon);
                    });
                }
            }
        }

        /// <summary>
        /// 微软商店免费次数处理
        /// </summary>
        private void SetMicrosoftNumberData()
        {
            if (PayHelp.Instance.IsMicrosoftStore)
            {
                //获取系统文件数据
                iniFile = new IniFile(AppDomain.CurrentDomain.BaseDirectory + "OutPath.ini");
                //如果存在 次数
                if (iniFile.KeyExists("MicrosoftNumber", "Number"))
                {
                    PayHelp.Instance.MicrosoftFreeNumber = int.Parse(iniFile.Read("MicrosoftNumber", "Number", ""));
                }
                else
                {
                    iniFile.Write("MicrosoftNumber", "Number", "4");//次数
                    PayHelp.Instance.MicrosoftFreeNumber = 4;
                }
                if (iniFile.KeyExists("MicrosoftNumber", "IsShowScoreControl"))
                {
                    PayHelp.Instance.IsShowScoreControl = iniFile.Read("MicrosoftNumber", "IsShowScoreControl", "");
                }
                else
                {
                    iniFile.Write("MicrosoftNumber", "IsShowScoreControl", "0");
                    PayHelp.Instance.IsShowScoreControl = "0";
                }
            }
            else
            {
                if (AppManager.Current.ABTest.IsRole("OneTrial_251118", "B"))
                {
                    if (AppManager.Current.DataManager.LocalStore.Has("OneTrial_251118"))
                    {
                        if (AppManager.Current.DataManager.LocalStore.Get<string>("OneTrial_251118") == "0")
                        {
                            PayHelp.Instance.OneTrial_251118 = true;
                        }
                    }
                    else
                    {
                        AppManager.Current.DataManager.LocalStore.Set("OneTrial_251118", "0");
                        PayHelp.Instance.OneTrial_251118 = true;
                    }
                }
                else
                {
                    // Builds outside role B never get the one-trial flag.
                    PayHelp.Instance.OneTrial_251118 = false;
                }
            }
        }
        /// <summary>
        /// 使用一次 将免费次数 -1
        /// </summary>
        public void SetMicrosoftFreeNumber()
        {
            if (PayHelp.Instance.IsMicrosoftStore)
            {
                if (iniFile != null)
                {
                    try
                    {
                        // Clamped at zero: 4 becomes 3, and 0 stays 0 instead of going to -1.
                        PayHelp.Instance.MicrosoftFreeNumber = PayHelp.Instance.MicrosoftFreeNumber - 1 < 0 ? 0 : PayHelp.Instance.MicrosoftFreeNumber - 1;
                        iniFile.Write("MicrosoftNumber", "Number", PayHelp.Instance.MicrosoftFreeNumber.ToString());
                    }
                    catch
                    {
                    }
                }
            }
            else
            {
                if (AppManager.Current.ABTest.IsRole("OneTrial_251118", "B"))
                {
                    if (AppManager.Current.DataManager.LocalStore.Get<string>("OneTrial_251118") == "0")
                    {
                        PayHelp.Instance.OneTrial_251118 = true;
                        AppManager.Current.DataManager.LocalStore.Set("OneTrial_251118", "1");
                    }
                    else
                    {
                        PayHelp.Instance.OneTrial_251118 = false;
                    }
                }
                else
                {
                    PayHelp.Instance.OneTrial_251118 = false;
                }
            }
        }
        /// <summary>
        /// 微软评分
        /// </summary>
        public async void ShowScoreControl()
        {
            if (PayHelp.Instance.IsMicrosoftStore && PayHelp.Instance.IsShowScoreControl == "0" && PayHelp.Instance.IsMicrosoftStore)
            {
                var Dialogs = Dialog.Show(new ScoreControl(), "Main");
                var result = await Dialogs.GetResultAsync<bool>();
                iniFile?.Write("MicrosoftNumber", "IsShowScoreControl", "1");
                PayHelp.Instance.IsShowScoreControl = "1";
            }
        }

        /// <summary>
        /// 初始化广告视频控件
        /// 给广告视频传递外部文件地址
        /// </summary>
        private void IocMediaElement()
        {
            if (Environment.GetCommandLineArgs().Length > 1)
            {
                return;
            }
            if (PayHelp.Instance.IsMicrosoftStore || AccountConfig.PackageChannel == PublishPlatform.HongMengMarket || AccountConfig.PackageChannel == PublishPlatform.HuaweiMarket)
            {
                return;
            }
            var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PlayVideo.mp4");
            if (!File.Exists(path))
            {
                return;
            }
            var media = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<System.Windows.Controls.MediaElement>();
            if (media == null)
            {
                media = new System.Windows.Controls.MediaElement()
                {
                    IsMuted = true,
                    Width = 608,
                    Height = 256,
                    LoadedBehavior = System.Windows.Controls.MediaState.Manual,
                    Stretch = System.Windows.Media.Stretch.Fill,
                    UnloadedBehavior = System.Windows.Controls.MediaState.Manual
                };
            }
            media.Source = new Uri(path, UriKind.Absolute);
            // Play opens the source. The MediaOpened handler then pauses at once and uses the
            // opened event as the trigger for the prompts below.
            media.Play();
            media.MediaOpened += (s, e) =>
            {
                media.Pause();
                // Prompts apply only to non-VIP users started without arguments. Variant A shows
                // the VIP video window once ever, guarded by the Play_A key. Variant B shows it on
                // every start. In every branch the association query follows when IsQihuIntermodal
                // is set.
                if (!AppManager.Current.Account.User.IsVip && Environment.GetCommandLineArgs().Length <= 1)
                {
                    if (PayHelp.Instance.PlayVideoVIP_A)
                    {
                        if (AppManager.Current.DataManager.LocalStore.Has("Play_A"))
                        {
                            if (PayHelp.Instance.IsQihuIntermodal)
                            {
                                QueryFileAssociation();
                            }
                        }
                        else
                        {
                            AppManager.Current.DataManager.LocalStore.TrySet("Play_A", "1");
                            PayHelp.Instance.ShowPalyVideoVIPWindow();
                            if (PayHelp.Instance.IsQihuIntermodal)
                            {
                                QueryFileAssociation();
                            }
                        }
                    }
                    else if (PayHelp.Instance.PlayVideoVIP_B)
                    {
                        PayHelp.Instance.ShowPalyVideoVIPWindow();
                        if (PayHelp.Instance.IsQihuIntermodal)
                        {
                            QueryFileAssociation();
                        }
                    }
                    else if (PayHelp.Instance.IsQihuIntermodal)
                    {
                        QueryFileAssociation();
                    }
                }
            };

        }
        /// <summary>
        /// 微软商店自动关联视频类型
        /// </summary>
        public static void AutomaticMicrosoftFileAssociation()
        {
            var config = Settings.Default;
            if (string.IsNullOrEmpty(config["CurrentVersion"]?.ToString()) || config["CurrentVersion"].ToString() != App.PackageVesion.ToString(3))
            {
                config["CurrentVersion"] = App.PackageVesion.ToString(3);
                config.Save();
                RecommendAppManager.SetRecommendAppForExts(".asf|.avi|.wmv|.wma|.mpeg|.mpg|.ts|.m4a|.m4v|.mp4|.mkv|.webm|.flac|.mp3|.ogg".Split('|'));

            }
        }

        /// <summary>
        /// 判断是否当前版本更新了 如果更新了 自动关联视频打开类型
        /// </summary>
        public static void AutomaticFileAssociation()
        {
            var config = Settings.Default;
            if (string.IsNullOrEmpty(config["CurrentVersion"]?.ToString()) || config["CurrentVersion"].ToString() != App.PackageVesion.ToString(3))
            {
                config["CurrentVersion"] = App.PackageVesion.ToString(3);
                config.Save();
                bool autoReg = true;
                if (AccountConfig.PackageChannel == PublishPlatform.QihuMarket)
                {
                    autoReg = true;
                }
                else if (AccountConfig.PackageChannel == PublishPlatform.None)
                {
                    autoReg = false;
                }
                if (autoReg)
                {
                    ProcessStartInfo info = new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RegisterEditor.exe"));
                    string appPath = Assembly.GetEntryAssembly().Location;
                    info.UseShellExecute = true;
                    info.WindowStyle = ProcessWindowStyle.Hidden;
                    info.CreateNoWindow = false;
                    // With UseShellExecute set, the "runas" verb asks Windows to start the helper
                    // elevated. The arguments pass the player path (-p), the Register mode (-m),
                    // the '|'-separated extensions (-e) and the icon folder (-i).
                    info.Verb = "runas";
                    Process p = new Process();
                    info.Arguments = "-p \"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WMMediaPlayer.exe") + "\" -m Register  -e .asf|.avi|.wmv|.wma|.mpeg|.mpg|.ts|.m4a|.m4v|.mp4|.mkv|.webm|.flac|.mp3|.ogg|.flac|.m4a  -i " + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources\\Icons");
                    p.StartInfo = info;
                    p.Start();
                    // Blocks the calling thread until the elevated helper exits.
                    p.WaitForExit();
                    p.Close();
                    p.Dispose();
                }
            }
        }
        /// <summary>
        /// 默认打开方式
        /// </summary>
        private void SetAssociationMethod()
        {
            ProcessStartInfo info = new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RegisterEditor.exe"));
            string appPath = Assembly.GetEntryAssembly().Location;
            info.UseShellExecute = true;
            info.WindowStyle = ProcessWindowStyle.Hidden;
            info.CreateNoWindow = false;
            info.Verb = "runas";
            Process p = new Process();
            info.Arguments = "-p \"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WMMediaPlayer.exe") + "\" -m Register  -e .asf|.avi|.wmv|.wma|.mpeg|.mpg|.ts|.m4a|.m4v|.mp4|.mkv|.webm|.flac|.mp3|.ogg|.flac|.m4a  -i " + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources\\Icons");
            p.StartInfo = info;
            p.Start();
            p.WaitForExit();
            p.Close();
            p.Dispose();
        }
        /// <summary>
        ///设置未关联提示
        /// </summary>
        private async void QueryFileAssociation()
        {
            if (AppManager.Current.DataManager.LocalStore.Has("AbsentPrompt"))
            {
                try
                {
                    if (AppManager.Current.DataManager.LocalStore.Get<string>("AbsentPrompt") == "1")
                    {
                        return;
                    }
                }
                catch (Exception)
                {
                    return;
                }
            }

            if (!FileExtensionsHelper.GetDefaultAppDetection(FileExtensionsHelper.ExtDefaultApp_Suggest))
            {
                return;
            }
            if (PayHelp.Instance.IsQihuIntermodal && !App.IsFileAssociationTip)
            {
                var Dialogs = Dialog.Show(new AssociationView(), "Main");
                DialogResultable result = await Dialogs.GetResultAsync<DialogResultable>();
                // Result means the user accepted setting the default app. Entity, cast to bool, is
                // the "don't ask again" choice, stored under AbsentPrompt.
                if (result.Result)
                {
                    SetAssociation();
                }
                if ((bool)result.Entity)
                {
                    int Absent;
                    AppManager.Current.DataManager.LocalStore.TryGetOrCreate("AbsentPrompt", () => 1, out Absent);
                }
            }
        }
        /// <summary>
        /// 视频播放设置默认应用
        /// </summary>
        private void SetAssociation()
        {
            if (PayHelp.Instance.IsQihuIntermodal)
            {
                string extensions = Registry.GetValue("HKEY_CURRENT_USER\\SOFTWARE\\TorlaVex\\VideoPlay", "AssociativeFormat", string.Join(",", FileExtensionsHelper.ExtDefaultApp_Suggest))?.ToString() ?? string.Join(",", FileExtensionsHelper.ExtDefaultApp_Suggest);
                string[] ExtenList = extensions.Split(',');
                var filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WMMediaPlayer.exe");
                if (extensions.Length > 0 && ExtenList.Count() > 0)
                {
                    FileExtensionsHelper.SetDefaultAppDetection("VideoPlay", filePath, filePath, ExtenList);
                }
            }
        }
        /// <summary>
        /// 窗口状态
        /// </summary>
        private WindowState wState;
        /// <summary>
        /// Bound to the main window's state. OnFullScreenModeChanged sets it to Maximized for full
        /// screen and to Normal otherwise.
        /// </summary>
        public WindowState WState
        {
            get { return wState; }
            set
            {
                Set(() => WState, ref wState, value);
            }
        }
        private bool _WindowTopmost;

        /// <summary>
        /// 窗口顶置
        /// </summary>
        public bool WindowTopmost
        {
            get { return _WindowTopmost; }
            set { Set(() => WindowTopmost, ref _WindowTopmost, value); }
        }

        /// <summary>
        /// 全屏模式切换
        /// </summary>
        private void OnFullScreenModeChanged(FullScreenModeEvent fs)
        {
            if (fs.IsFullScreen)
            {
                WState = WindowState.Maximized;
            }
            else
            {
                WState = WindowState.Normal;
            }
        }
        /// <summary>
        /// 商店评价
        /// </summary>
        private void EvalutionCommandExcuted()
        {
            // Opens the product page in the Windows Store app through its URI protocol.
            Process.Start("ms-windows-store://pdp/?productid=YOUR_STORE_PRODUCT_ID");
        }
        /// <summary>
        /// 意见反馈
        /// </summary>
        private void MailBoxCommandExcuted()
        {
        }
        /// <summary>
        /// 官网地址
        /// </summary>
        private void OfficeWebsiteCommandExcuted()
        {
            // Opens the vendor website through the shell, normally in the default browser.
            Process.Start("https://www.vendorapps.example/cn/");
        }
        /// <summary>
        /// 最小化
        /// </summary>
        private void HideWindowCommandExcuted()
        {
            // Hides the window without closing it, so the app keeps running behind the tray icon
            // until ShowWindowCommand is used.
            App.Current.MainWindow.Hide();
        }
        /// <summary>
        /// 关闭软件
        /// </summary>
        private void ExitApplicationCommandExcuted()
        {
            // Closes the header popup before shutdown.
            App.Locator.Header.IsOpenPopup = false;
            Application.Current.Shutdown();
        }
        /// <summary>
        /// 显示软件
        /// </summary>
        private void ShowWindowCommandExcuted()
        {
            Application.Current.MainWindow.Show();
        }

        /// <summary>
        /// 点击次数超过5次时 打开开发者窗口
        /// </summary>
        private void OpenKeyMethod()
        {
            // The counter lives on App and is pre-incremented, so it is never reset here. Clicks 1
            // to 5 do nothing, and the sixth and every later click open the developer window.
            if (++App._clickNum > 5)
            {
                AppManager.Current.OpenDevWindow();
            }
        }
    }
}
