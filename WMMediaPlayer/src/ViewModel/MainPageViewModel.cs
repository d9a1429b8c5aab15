/*
 * Drives the main playback page: mouse enter and leave commands decide when the title bar and
 * controller show in full screen, a 200 ms timer hides the cursor after system-wide idle time
 * passes a threshold, and a 1 s timer hides the playlist some time after the pointer leaves it.
 * Context-menu commands (open file, folder or URL, speed, play order, topmost, mini mode, about)
 * mostly forward to other view models through App.Locator. Playlist visibility is kept in step
 * with other modules through PlayerListVisiableChangedEvent messages, and this instance ignores
 * its own. Full-screen state arrives as a FullScreenModeEvent and gates the controller, title and
 * idle logic. LoadedCommand has to run before mini mode is used, because MiniModeMethod relies on
 * the view it stores.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using HandyControl.Controls;
using HandyControl.Tools.Extension;
using Unosquare.FFME;
using Unosquare.FFME.Common;
using WMMediaPlayer.AnalysisReport;
using WMMediaPlayer.Core;
using WMMediaPlayer.Infrastructure;
using WMMediaPlayer.Stores;
using WMMediaPlayer.View;
using WMMediaPlayer.ViewModel.ToolModel;

namespace WMMediaPlayer.ViewModel
{
    public class MainPageViewModel : ViewModelBase, IShowListController
    {
        /// <summary>
        /// Wraps the Win32 GetLastInputInfo call to measure how long the session has had no input;
        /// MouseIdleTimer_Elapsed compares the result with mouseIdleThreshold.
        /// </summary>
        public static class User32Interop
        {
            /// <summary>
            /// Mirrors the Win32 struct layout; cbSize has to hold the struct size before the call.
            /// </summary>
            private struct LASTINPUTINFO
            {
                public uint cbSize;
                public uint dwTime;
            }

            [DllImport("user32.dll", SetLastError = true)]
            private static extern bool GetLastInputInfo(ref LASTINPUTINFO plii);

            /// <summary>
            /// Returns the time since the last input, or throws Win32Exception carrying the error
            /// code that SetLastError = true lets Marshal.GetLastWin32Error read.
            /// </summary>
            public static TimeSpan GetLastInput()
            {
                LASTINPUTINFO lastInputInfo = default(LASTINPUTINFO);
                // Two uint fields, so Marshal.SizeOf gives 8 bytes here.
                lastInputInfo.cbSize = (uint)Marshal.SizeOf(lastInputInfo);
                if (GetLastInputInfo(ref lastInputInfo))
                {
                    // dwTime is the tick count of the last keyboard or mouse input anywhere in the
                    // session, so the difference from the current tick count is the idle time. For
                    // example, 50000 now and 46000 at the last input gives 4 s, which equals the 4
                    // s threshold and is not yet idle. Both are taken as unsigned 32-bit tick counts,
                    // so the difference stays right when the count wraps after long uptimes.
                    return TimeSpan.FromMilliseconds(unchecked((uint)Environment.TickCount - lastInputInfo.dwTime));
                }
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }
        }

        /// <summary>
        /// Playlist source; TransitionIndex checks its Selected item, and OpenPlayerFolderMethod
        /// selects its last entry.
        /// </summary>
        protected IMediaFileList mediaFileList;

        /// <summary>
        /// A System.Timers.Timer raises Elapsed on a thread-pool thread, so its handler marshals UI
        /// changes through the dispatcher; it runs only while full screen.
        /// </summary>
        private System.Timers.Timer mouseIdleTimer = new System.Timers.Timer();
        /// <summary>
        /// Polls once per second while the playlist is visible; ReceivedFalseCurrentTrue starts it,
        /// and hiding the list stops it.
        /// </summary>
        private System.Timers.Timer showListTimer = new System.Timers.Timer();

        /// <summary>
        /// The cursor counts as idle only when more than 4 s have passed since the last input.
        /// </summary>
        private TimeSpan mouseIdleThreshold = TimeSpan.FromSeconds(4.0);
        /// <summary>
        /// After the pointer leaves the controller or title, both stay visible for this 1 s grace
        /// period.
        /// </summary>
        private TimeSpan controllerMouseOverOutTime = TimeSpan.FromSeconds(1.0);
        /// <summary>
        /// The playlist auto-hides once more than 5 s have passed since it was shown or the pointer
        /// left it.
        /// </summary>
        private TimeSpan listMouseOverOutTime = TimeSpan.FromSeconds(5.0);
        /// <summary>
        /// Read only by isTitleTimeout; both mouse-out handlers take their delay from
        /// controllerMouseOverOutTime instead.
        /// </summary>
        private TimeSpan titleMouseOverOutTime = TimeSpan.FromSeconds(1.0);
        private int transitionIndex;

        /// <summary>
        /// OnPlayerVisiableEventChanged sets 1 when the player is shown and 0 otherwise; with no
        /// selected media file any value becomes 0. The change notification is raised even when the
        /// value is unchanged.
        /// </summary>
        public int TransitionIndex
        {
            get
            {
                return transitionIndex;
            }
            set
            {
                if (this.mediaFileList.MediaFiles.Selected == null)
                {
                    value = 0;
                }
                this.transitionIndex = value;
                Task.Delay(10);
                this.RaisePropertyChanged("TransitionIndex");
            }
        }

        private bool _Lodingbool;
        /// <summary>
        /// True while the open-file or open-folder imports run.
        /// </summary>
        public bool Lodingbool
        {
            get { return _Lodingbool; }
            set { _Lodingbool = value; RaisePropertyChanged("Lodingbool"); }
        }


        public RelayCommand OnPlayerControllerMouseInCommand
        {
            get;
            set;
        }

        public RelayCommand OnPlayerControllerMouseOutCommand
        {
            get;
            set;
        }

        public RelayCommand OnPlayerTitleMouseInCommand
        {
            get;
            set;
        }

        public RelayCommand OnPlayerTitleMouseOutCommand
        {
            get;
            set;
        }

        public RelayCommand OnPlayerListMouseInCommand
        {
            get;
            set;
        }

        public RelayCommand OnPlayerListMouseOutCommand
        {
            get;
            set;
        }

        public RelayCommand OnPlayerMouseInCommand
        {
            get;
            set;
        }

        public RelayCommand OnPlayerMouseOutCommand
        {
            get;
            set;
        }

        public RelayCommand ShowOrHidenShowListCommand
        {
            get;
            set;
        }

        public ICommand LoadedCommand
        {
            get;
            set;
        }

        public RelayCommand OpenPlayerFileCommand
        {
            get;
            set;
        }

        public RelayCommand OpenPlayerFolderCommand
        {
            get;
            set;
        }

        public RelayCommand OpenPlayerUrlCommand
        {
            get;
            set;
        }

        public RelayCommand<string> FullScreenCommand
        {
            get;
            set;
        }

        public RelayCommand<int> PlayerOrderCommand
        {
            get;
            set;
        }

        public RelayCommand PlayerOrderListCommand
        {
            get;
            set;
        }

        public RelayCommand PlayerOrderSetCommand
        {
            get;
            set;
        }

        public RelayCommand AboutUsCommand
        {
            get;
            set;
        }

        public RelayCommand<int> TopmostCommand
        {
            get;
            set;
        }

        public RelayCommand<int> MiniModeCommand
        {
            get;
            set;
        }

        public RelayCommand<string> MediaFilePlaySpeedRateCommand
        {
            get;
            set;
        }

        public ObservableCollection<DoubleSpeed> DoubleSpeeds { get; set; } = new ObservableCollection<DoubleSpeed>();

        /// <summary>
        /// True within 1 s of the last controller or title mouse-out; leaving at 12:00:00.0 and
        /// reading at 12:00:00.6 gives 0.6 s &lt; 1 s, so it is still true.
        /// </summary>
        private bool isControllerTimeout
        {
            get
            {
                return DateTime.Now - latestControllerMouseOverOutTime < controllerMouseOverOutTime;
            }
        }

        /// <summary>
        /// Outside full screen always true; in full screen, true while the pointer is over the
        /// controller or title, or during the grace period.
        /// </summary>
        public bool ShowController
        {
            get
            {
                if (isFullScreenMode)
                {
                    if (isControllerMouseOver)
                    {
                        return true;
                    }
                    return isControllerTimeout;
                }
                return true;
            }
        }

        /// <summary>
        /// Same rule as ShowController, but the grace period counts from
        /// latestTitleMouseOverOutTime.
        /// </summary>
        public bool ShowTitle
        {
            get
            {
                if (isFullScreenMode)
                {
                    if (isTitleMouseOver)
                    {
                        return true;
                    }
                    return isTitleTimeout;
                }
                return true;
            }
        }

        /// <summary>
        /// Strictly greater: the list is hidden at the first one-second tick after more than 5 s
        /// have passed, so between 5 and 6 s after showing or leaving.
        /// </summary>
        private bool isListMouseTimeOut
        {
            get
            {
                return DateTime.Now - latestListMouseOverOutTime > listMouseOverOutTime;
            }
        }

        /// <summary>
        /// Both panels' handlers set the controller and title flags together, so hovering either
        /// one keeps both visible.
        /// </summary>
        private bool isControllerMouseOver;
        private DateTime latestControllerMouseOverOutTime;
        /// <summary>
        /// Read on the timer thread by ShowListTimer_Elapsed; while true the list never auto-hides.
        /// </summary>
        public bool isListMouseOver;
        private DateTime latestListMouseOverOutTime;
        private bool isHidenClick;
        private bool isTitleMouseOver;
        private DateTime latestTitleMouseOverOutTime;
        private bool isTitleTimeout
        {
            get
            {
                return DateTime.Now - latestTitleMouseOverOutTime < titleMouseOverOutTime;
            }
        }
        /// <summary>
        /// Idle detection acts only while this is true.
        /// </summary>
        private bool isPlayerMouseOver;

        private bool isMouseIdle;
        /// <summary>
        /// Set raises a notification only when the value actually changes.
        /// </summary>
        public bool IsMouseIdle
        {
            get
            {
                return isMouseIdle;
            }
            set
            {
                base.Set<bool>("IsMouseIdle", ref isMouseIdle, value, false);
            }
        }

        private bool _IsVideoVisibility;

        /// <summary>
        /// Updated from HasVideo each time media opens; raises only on change.
        /// </summary>
        public bool IsVideoVisibility
        {
            set
            {
                if (_IsVideoVisibility != value)
                {
                    _IsVideoVisibility = value;
                    RaisePropertyChanged("IsVideoVisibility");
                }
            }
            get
            {
                return _IsVideoVisibility;
            }
        }

        /// <summary>
        /// Plain auto-property: every writer raises the CurrentListVisible notification itself
        /// after changing it.
        /// </summary>
        public bool CurrentListVisible
        {
            get; set;
        }

        private Unosquare.FFME.MediaElement media { get; set; }

        /// <summary>
        /// Its IsContextMenuOpen flag keeps the playlist open while a context menu is showing.
        /// </summary>
        private readonly AppStore appStore;

        private bool _MiniMode;
        public bool MiniMode
        {
            get { return _MiniMode; }
            set
            {
                _MiniMode = value;
                RaisePropertyChanged("MiniMode");
            }
        }

        private bool _MiniMax;
        public bool MiniMax
        {
            get { return _MiniMax; }
            set
            {
                _MiniMax = value;
                RaisePropertyChanged("MiniMax");
            }
        }


        /// <summary>
        /// Changed only by OnFullScreenModeChanged; the controller, title and idle logic all depend
        /// on it.
        /// </summary>
        private bool isFullScreenMode;
        /// <summary>
        /// Wires the messenger handlers, commands and timers (the timers are configured here but
        /// not started) and subscribes to MediaOpened.
        /// </summary>
        public MainPageViewModel(Unosquare.FFME.MediaElement mediaElement, IMediaFileList mediaFileList, AppStore store)
        {
            this.mediaFileList = mediaFileList;
            media = mediaElement;

            #region mediator
            // Registered with this instance as recipient for full-screen, playlist-visibility and
            // player-visibility events.
            base.MessengerInstance.Register(this, new Action<FullScreenModeEvent>(this.OnFullScreenModeChanged));
            base.MessengerInstance.Register(this, new Action<PlayerListVisiableChangedEvent>(this.OnPlayerListVisiableChanged));
            base.MessengerInstance.Register(this, new Action<PlayerVisiableEvent>(this.OnPlayerVisiableEventChanged));

            #endregion

            #region CommandCommand

            OnPlayerControllerMouseInCommand = new RelayCommand(this.OnPlayerControllerMouseInCommandHandle);
            OnPlayerControllerMouseOutCommand = new RelayCommand(this.OnPlayerControllerMouseOutCommandHandle);

            OnPlayerTitleMouseInCommand = new RelayCommand(this.OnPlayerTitleMouseInCommandHandle);
            OnPlayerTitleMouseOutCommand = new RelayCommand(this.OnPlayerTitleMouseOutCommandHandle);

            OnPlayerListMouseInCommand = new RelayCommand(this.OnPlayerListMouseInCommandHandle);
            OnPlayerListMouseOutCommand = new RelayCommand(this.OnPlayerListMouseOutCommandHandle);

            OnPlayerMouseInCommand = new RelayCommand(this.OnPlayerMouseInCommandHandler);
            OnPlayerMouseOutCommand = new RelayCommand(this.OnPlayerMouseOutCommandHandler);

            ShowOrHidenShowListCommand = new RelayCommand(this.ShowOrHidenShowListCommandHandler);

            OpenPlayerFileCommand = new RelayCommand(this.OpenPlayerFileMethod);

            OpenPlayerFolderCommand = new RelayCommand(this.OpenPlayerFolderMethod);

            OpenPlayerUrlCommand = new RelayCommand(this.OpenPlayerUrlMethod);

            FullScreenCommand = new RelayCommand<string>(this.FullScreenMethod);

            PlayerOrderListCommand = new RelayCommand(this.PlayerOrderListMethod);
            PlayerOrderSetCommand = new RelayCommand(this.PlayerOrderSetMethod);

            AboutUsCommand = new RelayCommand(this.AboutUsMethod);

            PlayerOrderCommand = new RelayCommand<int>(this.PlayerOrderMethod);

            TopmostCommand = new RelayCommand<int>(this.TopmostMethod);

            MiniModeCommand = new RelayCommand<int>(this.MiniModeMethod);

            // The view passes itself as the parameter; LoadedMethod keeps it for mini mode.
            LoadedCommand = new RelayCommand<UserControl>(this.LoadedMethod);

            MediaFilePlaySpeedRateCommand = new RelayCommand<string>(this.MediaFilePlaySpeedRateMethod);

            #endregion

            mouseIdleTimer.Elapsed += new ElapsedEventHandler(this.MouseIdleTimer_Elapsed);
            // At 200 ms polling, the cursor hides at most about 0.2 s after idle time passes 4 s.
            mouseIdleTimer.Interval = 200.0;
            showListTimer.Elapsed += new ElapsedEventHandler(this.ShowListTimer_Elapsed);
            showListTimer.Interval = 1000.0;

            appStore = store;


            mediaElement.MediaOpened += MediaElement_MediaOpened;
        }

        /// <summary>
        /// HasVideo is false for audio-only media, so audio files clear IsVideoVisibility.
        /// </summary>
        private void MediaElement_MediaOpened(object sender, MediaOpenedEventArgs e)
        {
            IsVideoVisibility = media.HasVideo;
        }

        public UserControl _window { get; set; }
        /// <summary>
        /// Stores the view for MiniModeMethod, then fills the speed menu.
        /// </summary>
        private void LoadedMethod(UserControl window)
        {
            _window = window;
            DoubleSpeedsInitialize();
        }

        /// <summary>
        /// Formats the current SpeedRatio with two decimals to match entry names: 1.0 gives "1.00"
        /// and checks that entry, while 1.1 gives "1.10", which matches nothing and leaves all
        /// entries unchecked.
        /// </summary>
        private void DoubleSpeedsInitialize()
        {
            var rate = media.SpeedRatio.ToString("f2");
            DoubleSpeeds.Add(new DoubleSpeed("3.00", false));
            DoubleSpeeds.Add(new DoubleSpeed("2.00", false));
            DoubleSpeeds.Add(new DoubleSpeed("1.50", false));
            DoubleSpeeds.Add(new DoubleSpeed("1.25", false));
            DoubleSpeeds.Add(new DoubleSpeed("1.00", false));
            DoubleSpeeds.Add(new DoubleSpeed("0.80", false));

            foreach (var d in DoubleSpeeds)
            {
                if (d.Name == rate)
                {
                    d.IsChecked = true;
                    break;
                }
            }

        }

        /// <summary>
        /// Forwards the rate string unchanged to the player controller; the null-conditional call
        /// skips it if that command is not yet set.
        /// </summary>
        public void MediaFilePlaySpeedRateMethod(string rate)
        {
            AnalysisReportHelper.Report_OpenFile("右键-倍速");
            //倍速
            App.Locator.PlayerController.MediaFilePlaySpeedRateCommand?.Execute(rate);
        }

        /// <summary>
        /// Stops playback first, then adds each chosen file in turn, awaiting each add and skipping
        /// paths that fail CheckFileIsExit. Lodingbool is cleared even when the dialog is
        /// cancelled.
        /// </summary>
        public async void OpenPlayerFileMethod()
        {
            media?.Stop();
            AnalysisReportHelper.Report_OpenFile("右键-打开文件");
            string[] filePaths;
            if (App.Locator.OpenFiles.ShowOpenVideoFileDialog(out filePaths, false))
            {
                Lodingbool = true;
                foreach (var path in filePaths)
                {
                    if (App.Locator.OpenFiles.CheckFileIsExit(path))
                    {
                        await App.Locator.OpenFiles.AddMediaFileModelByPath(new FileInfo(path));
                    }
                }
            }
            Lodingbool = false;
        }

        /// <summary>
        /// Scans the chosen folder and all subfolders, keeps files whose extension appears in
        /// diaLogFilter, and imports those that exist and pass CheckFileIsValid on a worker thread,
        /// one at a time. After the await it selects the newest entry and shows the playlist.
        /// </summary>
        public async void OpenPlayerFolderMethod()
        {
            media?.Stop();
            AnalysisReportHelper.Report_OpenFile("右键-打开文件夹");
            if (App.Locator.OpenFiles.ShowOpenVideoFolderDialog(out var folderPath))
            {
                Lodingbool = true;
                DirectoryInfo dir = new DirectoryInfo(folderPath);
                FileInfo[] fileInfos;
                if (dir.Exists)
                {
                    fileInfos = dir.GetFiles("*.*", SearchOption.AllDirectories);
                    // FileInfo.Extension includes the leading dot, for example ".mp4".
                    fileInfos = (from v in fileInfos where App.Locator.OpenFiles.diaLogFilter.Contains(v.Extension) select v).ToArray();
                    await Task.Run(async () =>
                    {
                        foreach (var file in fileInfos)
                        {
                            if (App.Locator.OpenFiles.CheckFileIsExit(file.FullName))
                            {
                                if (App.Locator.OpenFiles.CheckFileIsValid(file.FullName))
                                {
                                    await App.Locator.OpenFiles.PlayTheFilesInTheFolder(file);
                                }
                            }
                        }
                    });
                    // Selects by index Count - 1, so with 12 items it selects index 11.
                    mediaFileList.MediaFiles.Selected = mediaFileList.GetMediaFileItem(mediaFileList.MediaFiles.Count - 1);
                    // The controller shows its list and broadcasts; that message also reaches
                    // OnPlayerListVisiableChanged here, which ignores only messages this instance
                    // sent.
                    App.Locator.PlayerController.ReceivedListVisibleChanged(true);
                    App.Locator.PlayerController.SentListVisibleChanged();
                    Lodingbool = false;
                }
            }
        }

        public async void OpenPlayerUrlMethod()
        {
            media?.Stop();
            AnalysisReportHelper.Report_OpenFile("右键-打开URL");
            await App.Locator.OpenFiles.OpenUrlMethod();
        }

        /// <summary>
        /// Passes the string straight to the controller's full-screen command; MiniModeMethod uses
        /// "0" with the same controller.
        /// </summary>
        public void FullScreenMethod(string _type)
        {
            AnalysisReportHelper.Report_OpenFile("右键-全屏");
            App.Locator.PlayerController.FullScreenModeChangedCommand.Execute(_type);
        }

        /// <summary>
        /// The int is cast to SwitchMode without a range check, so any value is passed on as it is.
        /// </summary>
        public void PlayerOrderMethod(int _index)
        {
            AnalysisReportHelper.Report_PlayWay("右键-播放顺序");
            App.Locator.PlayerController.ChangedSwitchMethod((SwitchMode)_index);
        }

        /// <summary>
        /// Shows the list through the controller, then broadcasts its new state.
        /// </summary>
        public void PlayerOrderListMethod()
        {
            App.Locator.PlayerController.RightShowPlayerList();
            App.Locator.PlayerController.SentListVisibleChanged();
        }

        /// <summary>
        /// Resets the settings view to its first tab; ShowDialog then blocks until the window
        /// closes.
        /// </summary>
        public void PlayerOrderSetMethod()
        {
            App.Locator.SettingView.SelectedIndex = 0;
            (new SettingView()).ShowDialog();
        }

        /// <summary>
        /// Shows the About dialog under the HandyControl token "Main" and waits for it; the bool
        /// result is discarded.
        /// </summary>
        public async void AboutUsMethod()
        {
            var dialog = Dialog.Show<AboutUsView>("Main");
            await dialog.GetResultAsync<bool>();
        }

        /// <summary>
        /// 0 pins the window on top and any other value unpins it; the header gets the matching "1"
        /// or "0".
        /// </summary>
        public void TopmostMethod(int Topmost)
        {

            if (Topmost == 0)
            {
                AnalysisReportHelper.Report_PlayOperation("右键-在最前");  // 置顶
                App.Locator.Main.WindowTopmost = true;
                App.Locator.Header.Topmost = "1";
            }
            else
            {
                AnalysisReportHelper.Report_PlayOperation("右键-取消在最前");  // 取消置顶
                App.Locator.Main.WindowTopmost = false;
                App.Locator.Header.Topmost = "0";
            }
        }

        /// <summary>
        /// 0 enters mini mode and any other value leaves it. Entering drops full screen, hides the
        /// title and controller, and centres a fixed 512x288 window in the work area; on a
        /// 1920x1040 work area, Left = (1920-512)/2 = 704 and Top = (1040-288)/2 = 376. Leaving
        /// restores a resizable 1100x700 window, so Left = 410 and Top = 170.
        /// </summary>
        public void MiniModeMethod(int mode)
        {
            MiniMode = mode == 0;
            // Closes the header popup before the window is resized.
            App.Locator.Header.IsOpenPopup = false;
            AnalysisReportHelper.Report_PlayOperation(MiniMode ? "右键-迷你模式" : "右键-取消迷你模式");  // 迷你模式

            if (MiniMode)//迷你模式
            {
                App.Locator.PlayerController.FullScreenModeChanged("0");
                App.Locator.Header.MiniWindow = "1";
              
                // _window is set only by LoadedMethod, so the view must have loaded first.
                var view = _window as MainPage;
                view._ordinaryTimer.Stop();
                view.title_container.Visibility = Visibility.Hidden;
                view.controller_container.Visibility = Visibility.Hidden;

                Application.Current.MainWindow.Width = 512;
                Application.Current.MainWindow.Height = 288;
                Application.Current.MainWindow.ResizeMode = ResizeMode.NoResize;
                Application.Current.MainWindow.Top = (SystemParameters.WorkArea.Height - Application.Current.MainWindow.Height) / 2;
                Application.Current.MainWindow.Left = (SystemParameters.WorkArea.Width - Application.Current.MainWindow.Width) / 2;         
            }
            else
            {
                var view = _window as MainPage;
                view._ordinaryTimer.Stop();
                view.title_container.Visibility = Visibility.Visible;
                view.controller_container.Visibility = Visibility.Visible;
                App.Locator.Header.MiniWindow = "0";

                // Refreshes the media element layout before the window grows back.
                App.Locator.MediaElement.UpdateLayout();

                Application.Current.MainWindow.Width = 1100;
                Application.Current.MainWindow.Height = 700;
                Application.Current.MainWindow.ResizeMode = ResizeMode.CanResize;
                Application.Current.MainWindow.Top = (SystemParameters.WorkArea.Height - Application.Current.MainWindow.Height) / 2;
                Application.Current.MainWindow.Left = (SystemParameters.WorkArea.Width - Application.Current.MainWindow.Width) / 2;               
            }

            App.Locator.Header.VideoName = "";
            RaisePropertyChanged("VideoName");
        }

        /// <summary>
        /// Toggles against the current state, then broadcasts it so other modules follow.
        /// </summary>
        public void ShowOrHidenShowListCommandHandler()
        {
            this.ReceivedListVisibleChanged(!this.CurrentListVisible);
            this.SentListVisibleChanged();
        }

        /// <summary>
        /// Runs on a thread-pool thread. The list hides only when the pointer is off it, the 5 s
        /// timeout has passed and no context menu is open. Any exception from the dispatcher call
        /// is swallowed, and the timer is stopped either way.
        /// </summary>
        private void ShowListTimer_Elapsed(object sender, ElapsedEventArgs e)
        {

            if (!isListMouseOver && isListMouseTimeOut && !appStore.IsContextMenuOpen)
            {
                try
                {
                    // CurrentListVisible and its notification have to change on the UI thread, so
                    // they are dispatched synchronously.
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        CurrentListVisible = false;
                        RaisePropertyChanged("CurrentListVisible");
                        this.SentListVisibleChanged();
                    }));
                }
                catch
                { }
                showListTimer?.Stop();
            }

        }

        /// <summary>
        /// Maps IsShow to 1 or 0 and assigns only on change, which skips redundant notifications.
        /// </summary>
        public void OnPlayerVisiableEventChanged(PlayerVisiableEvent ev)
        {
            if (ev.IsShow)
            {
                if (this.TransitionIndex != 1)
                {
                    this.TransitionIndex = 1;
                }
            }
            else
            {
                if (this.TransitionIndex != 0)
                {
                    this.TransitionIndex = 0;
                }
            }
        }

        private void OnPlayerMouseInCommandHandler()
        {
            isPlayerMouseOver = true;
        }

        private void OnPlayerMouseOutCommandHandler()
        {
            isPlayerMouseOver = false;
        }

        /// <summary>
        /// Runs every 200 ms in full screen but acts only while the pointer is over the player. The
        /// idle time is measured on the timer thread and applied on the UI thread, and IsMouseIdle
        /// flips only on change; 4.2 s since the last input gives true, 3.9 s gives false.
        /// </summary>
        private void MouseIdleTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (isFullScreenMode && isPlayerMouseOver)
            {
                bool shouldHide = User32Interop.GetLastInput() > mouseIdleThreshold;
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    if (shouldHide)
                    {
                        if (!IsMouseIdle)
                        {
                            IsMouseIdle = true;
                        }
                    }
                    else if (IsMouseIdle)
                    {
                        IsMouseIdle = false;
                    }
                }));
            }
        }

        /// <summary>
        /// Outside full screen nothing is needed, because ShowTitle and ShowController are always
        /// true there.
        /// </summary>
        private void OnPlayerControllerMouseInCommandHandle()
        {
            if (isFullScreenMode)
            {
                isControllerMouseOver = isTitleMouseOver = true;
                RaisePropertyChanged("ShowTitle");
                RaisePropertyChanged("ShowController");
            }
        }

        /// <summary>
        /// Clears both hover flags and timestamps the leave, then re-evaluates after 1 s + 500 ms =
        /// 1.5 s. By then the 1 s grace period has passed, so the controller hides unless the
        /// pointer came back.
        /// </summary>
        private async void OnPlayerControllerMouseOutCommandHandle()
        {
            if (isFullScreenMode)
            {
                isControllerMouseOver = isTitleMouseOver = false;
                latestControllerMouseOverOutTime = DateTime.Now;
                // Without this delayed notification the bindings would keep the values read right
                // at leave time, which are still true during the grace period.
                await Task.Delay((int)controllerMouseOverOutTime.TotalMilliseconds + 500);
                RaisePropertyChanged("ShowTitle");
                RaisePropertyChanged("ShowController");
            }
        }

        private void OnPlayerTitleMouseInCommandHandle()
        {
            if (isFullScreenMode)
            {
                isControllerMouseOver = isTitleMouseOver = true;
                RaisePropertyChanged("ShowTitle");
                RaisePropertyChanged("ShowController");
            }
        }

        /// <summary>
        /// Same as the controller mouse-out handler, but it timestamps the title leave; it also
        /// waits 1.5 s.
        /// </summary>
        private async void OnPlayerTitleMouseOutCommandHandle()
        {
            if (isFullScreenMode)
            {
                isControllerMouseOver = isTitleMouseOver = false;
                latestTitleMouseOverOutTime = DateTime.Now;
                await Task.Delay((int)controllerMouseOverOutTime.TotalMilliseconds + 500);
                RaisePropertyChanged("ShowTitle");
                RaisePropertyChanged("ShowController");
            }
        }

        private void OnPlayerListMouseInCommandHandle()
        {
            isListMouseOver = true;
        }
        /// <summary>
        /// Recording the leave time restarts the 5 s auto-hide countdown from this moment.
        /// </summary>
        private void OnPlayerListMouseOutCommandHandle()
        {
            isListMouseOver = false;
            latestListMouseOverOutTime = DateTime.Now;
        }

        /// <summary>
        /// Starts idle polling on entering full screen. On leaving it stops polling and clears
        /// IsMouseIdle, so the cursor does not stay hidden. Then it re-raises both visibility
        /// properties.
        /// </summary>
        public void OnFullScreenModeChanged(FullScreenModeEvent fs)
        {
            isFullScreenMode = fs.IsFullScreen;
            if (isFullScreenMode)
            {
                mouseIdleTimer.Start();
            }
            else
            {
                mouseIdleTimer.Stop();
                if (IsMouseIdle)
                {
                    IsMouseIdle = false;
                }
            }

            RaisePropertyChanged("ShowController");
            RaisePropertyChanged("ShowTitle");
        }

        private void OnPlayerListVisiableChanged(PlayerListVisiableChangedEvent pve)
        {
            // SentListVisibleChanged sends with sender = this, so skipping its own messages stops
            // the broadcast from echoing back.
            if (pve.sender != this)
            {
                Console.WriteLine(string.Format("Mudule:{0}   Sender:{1}  Value:{2}", this.GetType(), pve.sender.GetType(), pve.IsVisiable));
                this.ReceivedListVisibleChanged(pve.IsVisiable);
            }
        }

        /// <summary>
        /// Acts only on a real transition; a message that repeats the current state does nothing
        /// and does not restart the timer.
        /// </summary>
        public void ReceivedListVisibleChanged(bool isVisible)
        {
            if (CurrentListVisible && isVisible == false)
            {
                ReceivedTrueCurrentFlase();
            }

            if (CurrentListVisible == false && isVisible)
            {
                ReceivedFalseCurrentTrue();
            }
        }
        /// <summary>
        /// Hides the list and stops the auto-hide timer.
        /// </summary>
        public void ReceivedTrueCurrentFlase()
        {
            CurrentListVisible = false;
            showListTimer.Stop();
            RaisePropertyChanged("CurrentListVisible");
        }

        /// <summary>
        /// Shows the list, starts the timer and resets the timestamp, so the 5 s count starts now:
        /// shown at t = 0 with no hover, it hides at the first tick after 5 s.
        /// </summary>
        public void ReceivedFalseCurrentTrue()
        {
            CurrentListVisible = true;
            showListTimer.Start();
            latestListMouseOverOutTime = DateTime.Now;
            RaisePropertyChanged("CurrentListVisible");
        }

        /// <summary>
        /// Broadcasts the current state tagged with this instance, which lets receivers tell their
        /// own messages from others'.
        /// </summary>
        public void SentListVisibleChanged()
        {
            base.MessengerInstance.Send<PlayerListVisiableChangedEvent>(new PlayerListVisiableChangedEvent()
            {
                IsVisiable = this.CurrentListVisible,
                sender = this
            });
        }
    }
}
