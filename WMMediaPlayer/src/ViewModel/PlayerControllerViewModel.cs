/*
 * Runs the playback screen. A change of list selection saves the previous file's resume position
 * and opens the new one in the FFME media element. The element's ready, position, ended and failed
 * events become resume seeks, a free-play time limit, moving to the next track and removal of
 * broken files. Commands for play, pause, seek, volume, speed, screenshots, full screen and play
 * mode act on the element and the shared list, and many publish MvvmLight messages so other views
 * can show overlays. Volume and play mode are stored as PlayerSettingModel records loaded in the
 * constructor. IsEnter, _lastPosition and _endDetectionArmed are shared by selection, loading and
 * the position and end handlers, and LoadMediaFile resets them on every open.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using HandyControl.Tools.Extension;

using NetPowerZip.FileAssociation;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using Unosquare.FFME;
using Unosquare.FFME.Common;
using WMMediaPlayer.AnalysisReport;
using WMMediaPlayer.AnalysisReportEnum;
using WMMediaPlayer.Config;
using WMMediaPlayer.Control;
using WMMediaPlayer.Core;
using WMMediaPlayer.Infrastructure;
using WMMediaPlayer.Pay;
using WMMediaPlayer.Pay.Enums;
using WMMediaPlayer.Pay.View;
using WMMediaPlayer.Util;
using WMMediaPlayer.View;
using WMMediaPlayer.View.Component.Dialog;
using WMMediaPlayer.View.Transition;
using static WMMediaPlayer.AnalysisReport.AnalysisReportHelper;

namespace WMMediaPlayer.ViewModel
{
    /// <summary>
    /// 控制类
    /// 此类不包含列表绑定
    /// 此类不包含歌词，菜单，下载绑定
    /// 此类不包含全局背景色，自身背景色（随着唱片黑胶转动变化）
    /// 此类处理播放视图
    /// </summary>
    public class PlayerControllerViewModel : ViewModelBase , IShowListController
    {
        /// <summary>
        /// When true, MediaElement_PositionChanged does nothing. It is set while a file is being
        /// switched or loaded and while the free-play dialog is open, so the limit check can't fire
        /// again before the user answers.
        /// </summary>
        private bool IsEnter;
        /// <summary>
        /// The file now loaded. On the next selection change or return to the list, its position is
        /// written back as PlayTime. MediaElement_MediaReady reads its PlayTime, Duration and
        /// SuffixFormat to decide on resuming and on the seek slider.
        /// </summary>
        private MediaFileModel currentFile;
        private Unosquare.FFME.MediaElement mediaElement;
        public ISwitchModeController switchModeController;
        private IMediaFileList mediaFileList;
        /// <summary>
        /// Stored settings named "Volume" and "Switch". InitialSetting always leaves both non-null,
        /// creating unsaved defaults when nothing is stored, and later changes write to them and
        /// call Save.
        /// </summary>
        private PlayerSettingModel volumeModel;
        private PlayerSettingModel switchModel;

        /// <summary>
        /// Bound to the progress slider. MediaElement_MediaReady clears it only for special formats
        /// that report a zero natural duration, and sets it again on the next ready event.
        /// </summary>
        private bool sliderIsEnabled = true;
        public bool SliderIsEnabled
        {
            get { return sliderIsEnabled; }
            set
            {
                if (sliderIsEnabled != value)
                {
                    sliderIsEnabled = value;
                    RaisePropertyChanged(nameof(SliderIsEnabled));
                }
            }
        }
        /// <summary>
        /// 改变audio音量
        /// </summary>
        public double MediaElementVolume
        {
            // Shows the media element's 0 to 1 volume as 0 to 100: 0.37 reads as 37, and setting
            // 42 stores 0.42. It goes through App.Locator.MediaElement, while Volume below is a
            // separate slider value that VolumeChangedCommandHandler copies to the injected
            // element.
            get { return App.Locator.MediaElement.Volume * 100; }
            set
            {
                App.Locator.MediaElement.Volume = value / 100;
                RaisePropertyChanged(nameof(MediaElementVolume));
            }
        }

        private bool isMaxWindow = false;
        public bool IsMaxWindow
        {
            get { return isMaxWindow; }
            set
            {
                Set(nameof(IsMaxWindow), ref isMaxWindow, value);
                RaisePropertyChanged(() => IsMaxWindow);
            }
        }
        /// <summary>
        /// Holds the slider's 0 to 100 volume. Changing it does not touch the player until
        /// VolumeChangedCommandHandler runs.
        /// </summary>
        private double volume;
        public double Volume
        {
            get
            {
                return volume;
            }
            set
            {
                Set(nameof(Volume), ref volume, value);
            }
        }

        private SwitchMode defaultSwitchMode;
        public SwitchMode DefaultSwitchMode
        {
            get
            {
                return defaultSwitchMode;
            }
            set
            {
                // SwitchModeDescription is computed from this value, so a change must also raise
                // its notification for the bound label to refresh.
                Set(nameof(DefaultSwitchMode), ref defaultSwitchMode, value);
                RaisePropertyChanged(() => SwitchModeDescription);
            }
        }

        public string SwitchModeDescription
        {
            get
            {
                if (DefaultSwitchMode == SwitchMode.ListLoop)
                {
                    return LanguageHelper.GetValue("LoopPlayback");
                }
                else if (DefaultSwitchMode == SwitchMode.JustStop)
                {
                    return LanguageHelper.GetValue("StopBroadcasting");
                }
                else if (DefaultSwitchMode == SwitchMode.Random)
                {
                    return LanguageHelper.GetValue("Shuffle");
                }
                else if (DefaultSwitchMode == SwitchMode.SingleLoop)
                {
                    return LanguageHelper.GetValue("SingleLoop");
                }

                // Any value not matched above falls back to the loop text, the same as ListLoop.
                return LanguageHelper.GetValue("LoopPlayback");
            }
        }

        public RelayCommand MuteSoundCommand { get; set; }
        public RelayCommand PreviewMediaFileCommmand { get; set; }
        public RelayCommand RewindMediaFileCommand { get; set; }
        public RelayCommand PlayMediaFileCommand { get; set; }
        public RelayCommand PauseMediaFileCommand { get; set; }
        public RelayCommand StopMediaFileCommand { get; set; }
        public RelayCommand FastForwardMediaFileCommand { get; set; }
        public RelayCommand NextMediaFileCommmand { get; set; }
        public RelayCommand CaptureMediaFileImageCommand { get; set; }
        public RelayCommand<string> MediaFilePlaySpeedRateCommand { get; set; }
        public RelayCommand ShowPlayerListCommand { get; set; }
        public RelayCommand ChangeSwitchModelCommand { get; set; }
        public RelayCommand<string> FullScreenModeChangedCommand { get; set; }
        public RelayCommand VolumeChangedCommand { get; set; }
        public RelayCommand IncreaseVolumeCommand { get; set; }
        public RelayCommand DecreaseVolumeCommand { get; set; }
        public RelayCommand PlayPauseMediaFileCommand { get; set; }
        public RelayCommand DoubleClickPlayerCommand { get; set; }
        public RelayCommand FunctionCommand { get; set; }
        public RelayCommand<int> VideoFunctionCommand { get; set; }
        public RelayCommand<MouseWheelEventArgs> MouseWheelCommand { get; set; }
        /// <summary>
        /// Local copy of the playlist panel's visibility. The two show-list handlers toggle it, and
        /// messages from other senders overwrite it.
        /// </summary>
        public bool CurrentListVisible { get; set; }
        public RelayCommand<bool> ReturnPlayBack { get; set; }

        public ObservableSelectableCollection<MediaFileModel> MediaFiles { get; set; }
        /// <summary>
        /// Bound to show the filter panel; in this class only ShowVideoFilterMethod sets it.
        /// </summary>
        private bool _ShowVideoFilter;
        public bool ShowVideoFilter
        {
            get => _ShowVideoFilter;
            set
            {
                Set(nameof(ShowVideoFilter), ref _ShowVideoFilter, value);
            }
        }
        private bool _StaysOpen;
        public bool StaysOpen
        {
            get => _StaysOpen;
            set
            {
                Set(nameof(StaysOpen), ref _StaysOpen, value);
            }
        }
        public ICommand ShowVideoFilterCommand { get; set; }
        /// <summary>
        /// Debounces saving of wheel and key volume changes. Each change restarts this 500 ms
        /// timer, so a burst of steps is saved once, after the last one.
        /// </summary>
        private readonly DispatcherTimer _volumeSaveTimer = new DispatcherTimer();
        /// <summary>
        /// Position seen by the previous PositionChanged call, used to detect real forward
        /// progress. It is reset on load and on MediaReady.
        /// </summary>
        private TimeSpan _lastPosition = TimeSpan.Zero;
        private bool _ShowToolCabinet;
        public bool ShowToolCabinet
        {
            get => _ShowToolCabinet;
            set
            {
                Set(nameof(ShowToolCabinet), ref _ShowToolCabinet, value);
            }
        }


        public PlayerControllerViewModel(Unosquare.FFME.MediaElement mediaElement,
                                            ISwitchModeController switchModelController,
                                            IMediaFileList mediaFileList)
        {
            IsMaxWindow = false;
            // MediaFiles is the list's own collection instance, so selection and removal here act
            // on the same collection the playlist view uses.
            MediaFiles = mediaFileList.MediaFiles;

            this.mediaElement = mediaElement;
            this.switchModeController = switchModelController;
            this.mediaFileList = mediaFileList;
            // Selecting an item in the shared collection drives all loading:
            // MediaFileList_SelectedMediaFile saves the old file and opens the new one.
            this.mediaFileList.MediaFiles.OnSelectedChanged += MediaFileList_SelectedMediaFile;
            mediaElement.MediaFailed += MediaElement_MediaFailed;
            mediaElement.MediaEnded += MediaElement_MediaEnded;
            mediaElement.MediaReady += MediaElement_MediaReady;
            mediaElement.PositionChanged += MediaElement_PositionChanged;
            MuteSoundCommand = new RelayCommand(MuteMediaFile);
            PreviewMediaFileCommmand = new RelayCommand(PreviewMediaFile);
            RewindMediaFileCommand = new RelayCommand(RewindMediaFile);
            PlayMediaFileCommand = new RelayCommand(PlayMediaFile);
            PauseMediaFileCommand = new RelayCommand(PauseMediaFile);
            StopMediaFileCommand = new RelayCommand(StopMediaFile);
            FastForwardMediaFileCommand = new RelayCommand(FastForwardMediaFile);
            NextMediaFileCommmand = new RelayCommand(NextMediaFile);
            CaptureMediaFileImageCommand = new RelayCommand(CaptureMediaFileImage);
            MediaFilePlaySpeedRateCommand = new RelayCommand<string>(MediaFilePlaySpeedRate);
            ChangeSwitchModelCommand = new RelayCommand(ChangedSwitchModel);
            FullScreenModeChangedCommand = new RelayCommand<string>(FullScreenModeChanged);
            ShowPlayerListCommand = new RelayCommand(ShowPlayerListCommandHandler);
            VolumeChangedCommand = new RelayCommand(VolumeChangedCommandHandler);
            IncreaseVolumeCommand = new RelayCommand(IncreaseVolume);
            DecreaseVolumeCommand = new RelayCommand(DecreaseVolume);
            PlayPauseMediaFileCommand = new RelayCommand(PlayPauseMediaFileCommandHandler);
            DoubleClickPlayerCommand = new RelayCommand(DoubleClickPlayerCommandHandler);
            ReturnPlayBack = new RelayCommand<bool>(ReturnPlayMethod);
            VideoFunctionCommand = new RelayCommand<int>(VideoFunctionMethod);
            FunctionCommand = new RelayCommand(FunctionMethod);
            MouseWheelCommand = new RelayCommand<MouseWheelEventArgs>(MouseWheelMethod);
            ShowVideoFilterCommand = new RelayCommand<int>(ShowVideoFilterMethod);


            // The messenger delivers list-visibility messages to every registered instance,
            // including the sender. PlayerListVisiableChanged filters out this instance's own
            // messages by sender.
            MessengerInstance.Register<PlayerListVisiableChangedEvent>(this, PlayerListVisiableChanged);

            // Single and double clicks are told apart with this one-shot 500 ms timer. The first
            // click starts it, later clicks only raise clickCount, and the Elapsed handler decides
            // what to do.
            mouseClickTimer.Interval = 500;
            mouseClickTimer.Elapsed += MouseClickTimer_Elapsed;
            mouseClickTimer.AutoReset = false;

            // InitialSetting needs mediaElement and switchModeController already assigned, so it
            // runs after those fields are set.
            InitialSetting();

            _volumeSaveTimer.Interval = TimeSpan.FromMilliseconds(500);
            // Runs on the UI thread because this is a DispatcherTimer. It stops itself so it fires
            // once per burst, then rounds the current volume (0.427 becomes "43"). It saves only
            // when that text differs from what is stored.
            _volumeSaveTimer.Tick += (s, e) =>
            {
                _volumeSaveTimer.Stop();
                if (volumeModel != null)
                {
                    var volumeText = Math.Round(MediaElementVolume).ToString();
                    if (!string.Equals(volumeModel.Value, volumeText, StringComparison.Ordinal))
                    {
                        volumeModel.Value = volumeText;
                        volumeModel.Save();
                    }
                }
            };
        }

        /// <summary>
        /// 视频滤镜
        /// </summary>
        /// <param name="type"></param>
        public void ShowVideoFilterMethod(int type)
        {
            // Filters need open media, so with nothing loaded only an error toast is shown. The
            // int argument is not used.
            if (!mediaElement.IsOpen)
            {
                ToastView.Show(LanguageHelper.GetValue("Key154"), ToastIcons.Error);
                return;
            }
            this.ShowVideoFilter = true;
        }

        #region ------开启菜单腔体-------
        /// <summary>
        /// 是否显示右侧软件腔体
        /// </summary>
        private bool menuPEIsOpen;
        /// <summary>
        /// Raises the notification on every set, even when the value is unchanged, unlike the
        /// Set-based properties.
        /// </summary>
        public bool MenuPEIsOpen
        {
            get { return menuPEIsOpen; }
            set
            {
                menuPEIsOpen = value;
                RaisePropertyChanged(() => MenuPEIsOpen);
            }
        }
        /// <summary>
        /// Each tool window reference is non-null only while that window is open; the Closing
        /// handlers set it back to null.
        /// </summary>
        private FormatView formatView { get; set; }
        private CutOutView outView { get; set; }
        private CompressView compressView { get; set; }
        private VideoMergeView videoMergeView { get; set; }
        /// <summary>
        /// Returns false after restoring and activating a window that is already open for the
        /// chosen tool, so VideoFunctionMethod keeps at most one window per tool. True means none
        /// is open, or the index matches no tool, and a new window may be created.
        /// </summary>
        private bool VideoShowWindow(int index)
        {
            switch ((FormatTransition)index)
            {
                case FormatTransition.Format:
                    if (formatView != null)
                    {
                        formatView.WindowState = WindowState.Normal;
                        formatView.Activate();
                        return false;
                    }
                    break;
                case FormatTransition.CutOut:
                    if (outView != null)
                    {
                        outView.WindowState = WindowState.Normal;
                        outView.Activate();
                        return false;
                    }
                    break;
                case FormatTransition.Compress:
                    if (compressView != null)
                    {
                        compressView.WindowState = WindowState.Normal;
                        compressView.Activate();
                        return false;
                    }
                    break;
                case FormatTransition.Merge:
                    if (videoMergeView != null)
                    {
                        videoMergeView.WindowState = WindowState.Normal;
                        videoMergeView.Activate();
                        return false;
                    }
                    break;
                default:
                    break;
            }
            return true;

        }
        private void VideoFunctionMethod(int index)
        {
            // The side menu is closed first, whichever way the choice goes.
            this.MenuPEIsOpen = false;
            if (!VideoShowWindow(index))
            {
                return;
            }
            switch ((FormatTransition)index)
            {
                case FormatTransition.Format:
                    formatView = new FormatView
                    {
                        Owner = Application.Current.MainWindow
                    };
                    formatView.Show();
                    // The Closing handler clears the field so VideoShowWindow allows a new window
                    // next time, and also empties PayHelp's TokenString.
                    formatView.Closing += (sender, args) =>
                    {
                        formatView = null;
                        PayHelp.Instance.TokenString = string.Empty;
                    };

                    break;
                case FormatTransition.CutOut:
                    // Cut-out first asks for a source file. The dialog allows several files, but
                    // only FileName (the first selection) is passed on, and cancelling opens
                    // nothing.
                    var openFileDialog = new Microsoft.Win32.OpenFileDialog()
                    {
                        Filter = $"{Application.Current.Resources["VideoFormat"]}{VideoViewModelBase.Mp4String}",
                        Multiselect = true
                    };
                    if (openFileDialog.ShowDialog().GetValueOrDefault())
                    {
                        outView = new CutOutView(openFileDialog.FileName)
                        {
                            Owner = Application.Current.MainWindow
                        };
                        outView.Show();
                        outView.Closing += (sender, args) =>
                        {
                            outView = null;
                            PayHelp.Instance.TokenString = string.Empty;
                        };
                    }
                    break;
                case FormatTransition.Compress:
                    compressView = new CompressView
                    {
                        Owner = Application.Current.MainWindow
                    };
                    compressView.Show();
                    compressView.Closing += (sender, args) =>
                    {
                        compressView = null;
                        PayHelp.Instance.TokenString = string.Empty;
                    };
                    break;
                case FormatTransition.Merge:
                    videoMergeView = new VideoMergeView
                    {
                        Owner = Application.Current.MainWindow
                    };
                    videoMergeView.Show();
                    videoMergeView.Closing += (sender, args) =>
                    {
                        videoMergeView = null;
                        PayHelp.Instance.TokenString = string.Empty;
                    };
                    break;
                default:
                    break;
            }
        }

        #endregion

        /// <summary>
        /// Each wheel notch in either direction moves the volume one point, so 0.50 goes up to
        /// 0.51. The bound checks stop stepping once the volume reaches 1 or 0. Restarting the save
        /// timer defers saving until the wheel stops.
        /// </summary>
        private void MouseWheelMethod(MouseWheelEventArgs e)
        {
            if (e == null) return;
            if (e.Delta > 0)
            {
                if (App.Locator.MediaElement.Volume < 1)
                {
                    this.MediaElementVolume = (App.Locator.MediaElement.Volume + 0.01) * 100;
                }
            }
            else
            {
                if (App.Locator.MediaElement.Volume > 0)
                {
                    this.MediaElementVolume = (App.Locator.MediaElement.Volume - 0.01) * 100;
                }
            }
            _volumeSaveTimer.Stop();
            _volumeSaveTimer.Start();
        }

        #region ------开启软件腔体-------
        /// <summary>
        /// Only sets the flag the view binds to show the tool cabinet; ShowFunction is the path
        /// that opens a specific tool.
        /// </summary>
        public void FunctionMethod()
        {
            this.ShowToolCabinet = true;

        }

        /// <summary>
        /// 软件功能跳转
        /// </summary>
        /// <param name="typeName"></param>
        /// <param name="path"></param>
        public async void ShowFunction(string typeName, string path)
        {
            // Each call opens a new cabinet window owned by the main window, shows it, then awaits
            // the window's own ShowFunction to jump to the named tool with the given path.
            var CabinetMainView = new ToolCabinetMainView
            {
                Owner = Application.Current.MainWindow
            };
            CabinetMainView.Closing += (sender, args) =>
            {
                CabinetMainView = null;
            };
            CabinetMainView.Show();

            await CabinetMainView.ShowFunction(typeName, path);

        }
        #endregion


        /// <summary>
        /// 设置声音、默认记忆设置
        /// </summary>
        private void InitialSetting()
        {
            volumeModel = PlayerSettingModel.GetSetting("Volume");
            if (volumeModel != null)
            {
                // The stored text is a 0 to 100 number divided down for the player, so "80" gives
                // 0.8. Text that does not parse throws from double.Parse.
                Volume = double.Parse(volumeModel.Value);
                mediaElement.Volume = Volume / 100;
            }
            else
            {
                // With no stored record the default is half volume. A record object is created but
                // not saved until the volume first changes.
                mediaElement.Volume = 0.5;
                Volume = 50;
                volumeModel = new PlayerSettingModel { Name = "Volume", Value = "50" };
            }

            switchModel = PlayerSettingModel.GetSetting("Switch");
            if (switchModel != null)
            {
                // The stored name is parsed back with Enum.Parse. The chosen mode is always handed
                // to the controller, which picks the next file at the end of playback.
                DefaultSwitchMode = (SwitchMode)Enum.Parse(typeof(SwitchMode), switchModel.Value);
            }
            else
            {
                DefaultSwitchMode = SwitchMode.JustStop;
                switchModel = new PlayerSettingModel { Name = "Switch", Value = "JustStop" };
            }
            switchModeController.SetSwitchModel(DefaultSwitchMode);
        }

        private async void MediaElement_PositionChanged(object sender, PositionChangedEventArgs e)
        {
            // Skipped while IsEnter is set, which covers file switching and the time the free-play
            // dialog is open.
            if (IsEnter == false)
            {
                //如果开启播放时间限制则 实时更视频进度条
                PaymentPath PlayEnum = PaymentPath.PlayBackPay;
                // Network URLs use the link payment path; local files use the playback one.
                if (MediaFiles.Selected != null && MediaFiles.Selected.IsNetworkUrl == true)
                {
                    PlayEnum = PaymentPath.LinkPay;
                }

                // Non-VIP users without the trial flag are stopped once the position reaches
                // AccountConfig.PlaySecond. Playback pauses, and IsEnter blocks re-entry while the
                // dialog is awaited. Accepting the dialog opens the VIP window with the path
                // chosen above. With PlaySecond at 300, the first position event at or after 5:00
                // pauses.
                if (!PayHelp.Instance.IsVip && !PayHelp.Instance.OneTrial_251118 && mediaElement.Position >= TimeSpan.FromSeconds(AccountConfig.PlaySecond))
                {
                    IsEnter = true;
                    await mediaElement.Pause();
                    AnalysisReportHelper.Report_PlayOperation($"{AccountConfig.PlaySecond}秒免费播放");
                    if (await HandyControl.Controls.Dialog.Show(new TryOutPopupView(), "Main").GetResultAsync<bool>())
                    {
                        await PayHelp.Instance.ShowVIPWindow(PlayEnum);
                    }
                    IsEnter = false;
                }

                var currentPosition = mediaElement.Position;
                // Counts as advancing only on a forward jump of more than 50 ms since the last
                // event. A move from 12.000 s to 12.080 s arms; a move from 12.000 s to 12.030 s,
                // or any backward move, does not. _lastPosition is updated either way.
                bool playbackAdvancing = currentPosition > _lastPosition + TimeSpan.FromMilliseconds(50);
                _lastPosition = currentPosition;

                // Final Clip 常见的表现：进度在末尾附近小幅徘徊（DTS/队列收尾导致 1–200ms 级跳动），
                // 而不是连续播放。仅当已出现过“单次位置跳变>50ms”后才在抖动窗口内触发 MediaEnded，
                // 否则若只依赖窗口距离，用户拖回接近结尾并暂停时，队列里刚 eof 的 MediaEnded 会被误判并自动继续播放。
                if (mediaElement.MediaState == MediaPlaybackState.Play
                    && playbackAdvancing)
                {
                    // Once armed it stays armed until the next load or MediaReady resets it.
                    _endDetectionArmed = true;
                }
            }
        }

        /// <summary>
        /// Read by MediaElement_MediaEnded to decide whether an end event follows real playback or
        /// should only resume the player.
        /// </summary>
        private bool _endDetectionArmed;

        /// <summary>
        /// Runs once opened media is ready. It sets the slider state, disarms end detection, then
        /// either resumes from the saved PlayTime or starts from the beginning.
        /// </summary>
        private async void MediaElement_MediaReady(object sender, EventArgs e)
        {
            AnalysisReport.AnalysisReportHelper.Report_PlayOperation("开始播放");

            // Only formats listed in SpecialFormat are checked. Among them, a natural duration of
            // exactly zero means seeking is not possible, so the slider is disabled with a toast.
            if (FileExtensionsHelper.SpecialFormat.Contains(currentFile.SuffixFormat, StringComparer.OrdinalIgnoreCase))
            {
                if (mediaElement.NaturalDuration?.TotalSeconds == 0)
                {
                    SliderIsEnabled = false;
                    ToastView.Show("此视频不支持调整播放进度", ToastIcons.Error);
                }
                else
                {
                    SliderIsEnabled = true;
                }
            }
            else
            {
                SliderIsEnabled = true;
            }

            _endDetectionArmed = false;
            _lastPosition = mediaElement.Position;
            // Resuming needs a saved time over 60 s, more than 60 s away from the end, in a file
            // longer than a minute. A 30 min file saved at 10 min seeks to 10:00 and sends
            // PlayForHistory. Saved at 29:30 it is only 30 s from the end and is not resumed.
            if (currentFile.PlayTime > TimeSpan.FromSeconds(60) &&
               Math.Abs((currentFile.PlayTime - currentFile.Duration).TotalSeconds) > 60 &&
                currentFile.Duration > TimeSpan.FromMinutes(1))
            {
                await mediaElement.Seek(currentFile.PlayTime);
                var notifyEvent = new MessageNotifyEvent();
                notifyEvent.MsgType = MessageNotifyEvent.MessageType.PlayForHistory;
                MessengerInstance.Send(notifyEvent);
            }
            else
            {
                // A PlayTime of zero starts explicitly from the beginning. When no resume
                // happened, non-VIP users also get the VIP promotion message.
                if (currentFile.PlayTime == TimeSpan.Zero)
                {
                    mediaElement.Position = currentFile.PlayTime;
                    await mediaElement.Play();
                }
                if (!PayHelp.Instance.IsVip)
                {
                    var notifyEvent = new MessageNotifyEvent();
                    notifyEvent.MsgType = MessageNotifyEvent.MessageType.VipSalePromotion;
                    MessengerInstance.Send(notifyEvent);
                }
            }
        }

        /// <summary>
        /// 控制"Volume" and "mediaElement.Volume"
        /// </summary>
        private void VolumeChangedCommandHandler()
        {
            // Pushes the slider's 0 to 100 Volume into the injected element and saves it at once,
            // unlike the wheel and key paths that go through the debounce timer. The unrounded
            // text is stored, such as "37.5".
            mediaElement.Volume = Volume / 100;
            volumeModel.Value = Volume.ToString();
            volumeModel.Save();
        }

        public void ShowPlayerListCommandHandler()
        {
            AnalysisReportHelper.Report_PlayOperation("显示播放列表");
            // Both show-list handlers flip the local flag and broadcast it; they differ only in
            // the report text.
            CurrentListVisible = !CurrentListVisible;
            SentListVisibleChanged();
        }
        public void RightShowPlayerList()
        {
            AnalysisReportHelper.Report_PlayOperation("右键-显示播放列表");
            CurrentListVisible = !CurrentListVisible;
            SentListVisibleChanged();
        }


        public void ReceivedListVisibleChanged(bool receviedResult)
        {
            this.CurrentListVisible = receviedResult;
        }

        public void PlayerListVisiableChanged(PlayerListVisiableChangedEvent args)
        {
            // This instance's own messages are skipped. A value from another sender is only
            // stored, and ReceivedListVisibleChanged sends nothing back, so no message loop forms.
            if (args.sender != this)
            {
                Console.WriteLine($"Mudule:{this.GetType()}   Sender:{args.sender.GetType()}  Value:{args.IsVisiable}");
                this.ReceivedListVisibleChanged(args.IsVisiable);
            }
        }
        public void SentListVisibleChanged()
        {
            PlayerListVisiableChangedEvent args = new PlayerListVisiableChangedEvent();
            args.sender = this;
            args.IsVisiable = CurrentListVisible;
            MessengerInstance.Send(args);
        }


        /// <summary>
        /// 全屏命令
        /// </summary>
        /// <param name="param"></param>
        public void FullScreenModeChanged(string param)
        {
            // Entering full screen needs open media, but leaving it is always allowed, because the
            // check passes whenever IsMaxWindow is already true.
            if (!mediaElement.IsOpen && !IsMaxWindow)
            {
                ToastView.Show(LanguageHelper.GetValue("Key154"), ToastIcons.Error);
                return;
            }
            App.Locator.Header.IsOpenPopup = false;
            AnalysisReportHelper.Report_PlayOperation("全屏-退出全屏");

            // A null or empty argument toggles the state (the click timer passes null). "1" forces
            // full screen and any other text forces windowed.
            if (string.IsNullOrEmpty(param))
            {
                IsMaxWindow = (IsMaxWindow == false) ? true : false;
            }
            else
            {
                if (param == "1")
                {
                    IsMaxWindow = true;
                }
                else
                {
                    IsMaxWindow = false;
                }
            }
            App.Locator.MainPage.MiniMax = IsMaxWindow;
            if (IsMaxWindow)
            {
                // Going full screen also runs the main page's mini-mode command with 1.
                App.Locator.MainPage.MiniModeCommand.Execute(1);
            }
            // The ESC and double-click hint is shown only once: AccountConfig.IsMaxTip flips from
            // "0" to "1" before the dialog opens. The dialog result is not awaited.
            if (IsMaxWindow && AccountConfig.IsMaxTip == "0")
            {
                AccountConfig.IsMaxTip = "1";
                var dialog = HandyControl.Controls.Dialog.Show(new UserTipText2(), "Main").Initialize<UserTipTextViewModel>(v =>
                {
                    v.TextTip = "按【ESC】或【双击】退出全屏";
                    v.TextType = false;
                });
                dialog.GetResultAsync<bool>();
            }

            // Listeners get the new state in this message, after MiniMax has already been set.
            FullScreenModeEvent fulleventArgs = new FullScreenModeEvent();
            fulleventArgs.IsFullScreen = IsMaxWindow;
            MessengerInstance.Send(fulleventArgs);
        }

        private bool MediaFileHasLoad(string param)
        {
            // Both overloads ignore any argument and report whether the media state is anything
            // other than Close.
            return mediaElement.MediaState != MediaPlaybackState.Close;
        }

        private bool MediaFileHasLoad()
        {
            return mediaElement.MediaState != MediaPlaybackState.Close;
        }

        private async void MediaElement_MediaEnded(object sender, EventArgs e)
        {
            // If no real forward progress was seen since the last load or ready event, the event
            // is not taken as a finish: playback is resumed and the list is left alone.
            if (!_endDetectionArmed)
            {
                await mediaElement.Play();
                return;
            }
            var natural = mediaElement.NaturalDuration;
            var pos = mediaElement.Position;
            if (!natural.HasValue)
            {
                return;
            }
            // Even when armed, the end is ignored if the duration is unknown or more than 200 ms
            // remain. With a 10:00.000 duration, 9:59.900 leaves 100 ms and counts as finished;
            // 9:59.500 is ignored.
            if (natural.Value > TimeSpan.Zero && natural.Value - pos > TimeSpan.FromMilliseconds(200))
            {
                return;
            }
            AnalysisReport.AnalysisReportHelper.Report_PlayOperation("播放完成");
            // The controller picks the next file from the current play mode; a null result clears
            // the selection instead.
            var mediaFile = switchModeController.GetMediaFileBySwitchModel(mediaFileList.MediaFiles, this.currentFile);

            if (mediaFile != null)
            {
                mediaFileList.MediaFiles.Selected = mediaFile;
            }
            else
            {
                mediaFileList.MediaFiles.Selected = null;
            }

            // The score control is shown after every counted finish, whether or not another file
            // follows.
            App.Locator.Main.ShowScoreControl();
        }

        /// <summary>
        /// Called on every selection change, including null. The outgoing file's actual position is
        /// stored as PlayTime so MediaElement_MediaReady can resume it. A file whose saved seconds
        /// equal its duration seconds is reset to zero so it restarts next time.
        /// </summary>
        private void MediaFileList_SelectedMediaFile(MediaFileModel obj)
        {
            try
            {
                // LoadMediaFile clears IsEnter after the open, so position events from the closing
                // and opening media do not reach the free-play check.
                IsEnter = true;
                if (currentFile != null)
                {
                    currentFile.mPosition = TimeSpan.Zero;
                    currentFile.PlayTime = mediaElement.ActualPosition.Value;
                    if (currentFile.PlayTime_TotalSeconds == currentFile.Duration_TotalSeconds)
                    {
                        currentFile.PlayTime = TimeSpan.Zero;
                    }
                    currentFile.Save();
                }
                if (obj != null)
                {
                    // The new file is recorded, handed to the playlist view model and opened, then
                    // the player is shown. The VipAdvertise message with "FALSE" is sent on every
                    // load.
                    currentFile = obj;
                    App.Locator.PlayerList.MediaFile = currentFile;
                    this.LoadMediaFile(obj.Path);
                    PlayerVisiableEvent visiableCallback = new PlayerVisiableEvent();
                    visiableCallback.IsShow = true;
                    MessengerInstance.Send(visiableCallback);

                    MessageNotifyEvent messageCallback = new MessageNotifyEvent();
                    messageCallback.MsgType = MessageNotifyEvent.MessageType.VipAdvertise;
                    messageCallback.Message = "FALSE";    //开启广告菜单
                    MessengerInstance.Send(messageCallback);
                }
                else
                {
                    // A null selection closes the media and hides the player.
                    StopMediaFile();
                    PlayerVisiableEvent visiableCallback = new PlayerVisiableEvent();
                    visiableCallback.IsShow = false;
                    MessengerInstance.Send(visiableCallback);
                }
            }
            catch (Exception ex)
            { Console.WriteLine(ex); }
        }


        private void MuteMediaFile()
        {
            // Toggles only the mute flag; the volume value and its stored setting stay as they
            // are.
            mediaElement.IsMuted = !mediaElement.IsMuted;
        }

        /// <summary>
        /// Because this is async void, callers carry on before the open completes.
        /// </summary>
        private async void LoadMediaFile(string filePath)
        {
            try
            {
                // The existence check applies only when the selected item is not a network URL. A
                // missing local file shows a tip and nothing is opened.
                if (!mediaFileList.MediaFiles.Selected.IsNetworkUrl && !System.IO.File.Exists(filePath))
                {
                    await ShowUserTipHelper.ShowTrue("文件不存在", "Main");
                    return;
                }
                App.Locator.Main.SetMicrosoftFreeNumber();

                // End detection and the progress baseline are reset before Open, so events from
                // the new media start disarmed.
                this._endDetectionArmed = false;
                this._lastPosition = TimeSpan.Zero;
                await mediaElement.Open(new Uri(filePath));
                // IsEnter is cleared only after Open and a further 500 ms pause, so the free-play
                // check resumes once the new media has settled.
                await Task.Delay(500);

                App.Locator.Header.VideoName = "";
                IsEnter = false;
            }
            catch (Exception e)
            {
                // An open failure shows a tip, then ReturnPlayMethod(false) goes back toward the
                // list view.
                await ShowUserTipHelper.ShowTrue(GetXamlResources.GetXamlString("Key116"), "Main");
                ReturnPlayMethod(false);
            }
        }
        /// <summary>
        /// The extension is read from the player's source for the damage report; any failure
        /// reading it leaves it empty. The dialog is shown without waiting. The selected item is
        /// deleted from the stored list by Id and removed from the collection.
        /// </summary>
        private async void MediaElement_MediaFailed(object sender, MediaFailedEventArgs e)
        {
            var extension = "";
            try
            {
                string localPath = App.Locator.MediaElement.Source.LocalPath;
                extension = System.IO.Path.GetExtension(localPath);
            }
            catch (Exception ex)
            {
                extension = "";
            }

            AnalysisReport.AnalysisReportHelper.Report_PlayDamageFile("播放视频损坏", extension, e.ErrorException.Message);

            var dialog = HandyControl.Controls.Dialog.Show(new UserTipText2(), "Main").Initialize<UserTipTextViewModel>(v =>
            {
                v.TextTip = GetXamlResources.GetXamlString("Key117") ?? "";
                v.TextType = true;
            });
            dialog.GetResultAsync<bool>();

            if (mediaFileList.MediaFiles.Selected != null)
            {
                MediaFileListModel.DeleteMediaFileList(mediaFileList.MediaFiles.Selected.Id);//从数据库移除该选中文件
                mediaFileList.MediaFiles.Remove(mediaFileList.MediaFiles.Selected);
            }


        }

        #region ----播放列表回到播放-----

        /// <summary>
        /// Passing true skips the IsOpen check so error paths can return even with nothing open. It
        /// leaves mini mode, clears the selection, and saves the current file's resume time the
        /// same way as the selection handler, ignoring failures. Then it stops playback and shows
        /// the score control.
        /// </summary>
        public void ReturnPlayMethod(bool Exception = false)
        {
            if (!mediaElement.IsOpen && !Exception)
            {
                ToastView.Show(LanguageHelper.GetValue("Key154"), ToastIcons.Error);
                return;
            }
            if (MediaFiles.Selected == null)
            {
                return;
            }
            if (App.Locator.MainPage.MiniMode)
            {
                App.Locator.MainPage.MiniModeMethod(1);
            }
            MediaFiles.Selected = null;
            // IsEnter is set so position events during the stop do not reach the free-play check;
            // the next load clears it.
            IsEnter = true;

            try
            {
                if (currentFile != null)
                {
                    currentFile.mPosition = TimeSpan.Zero;
                    currentFile.PlayTime = mediaElement.ActualPosition.Value;
                    if (currentFile.PlayTime_TotalSeconds == currentFile.Duration_TotalSeconds)
                    {
                        currentFile.PlayTime = TimeSpan.Zero;
                    }
                    currentFile.Save();
                }
                App.Locator.PlayerList.MediaFile = null;
            }
            catch (Exception)
            { }
            StopMediaFile();
            App.Locator.Main.ShowScoreControl();
        }
        #endregion
        /// <summary>
        /// Holds the label text of the chosen rate; the numeric rate is set on the player.
        /// </summary>
        private string _PlaybackSpeed = "1.00";
        public string PlaybackSpeed
        {
            get { return _PlaybackSpeed; }
            set
            {
                Set(nameof(PlaybackSpeed), ref _PlaybackSpeed, value);
            }
        }
        /// <summary>
        /// 会判断列表数量和MediaElement media实例是否存在 
        /// 用于控制视图-播放视图
        /// 所以播放的功能共有：
        ///     第一次点击播放
        ///     第二次恢复播放
        /// </summary>
        private async void PlayMediaFile()
        {
            AnalysisReport.AnalysisReportHelper.Report_PlayOperation("播放");
            // Playing is allowed for VIP users or while the position is under the free-play limit.
            // With nothing open, an empty list opens the file picker; otherwise the next item is
            // selected rather than opened directly. With media open it just resumes.
            if (PayHelp.Instance.IsVip || mediaElement.Position < TimeSpan.FromSeconds(AccountConfig.PlaySecond))
            {
                if (!mediaElement.IsOpen)//判定播放列表是否有内容
                {
                    if (mediaFileList.MediaFiles.Count == 0)
                    {
                        App.Locator.OpenFiles.SelectedMediaFiles();
                    }
                    else
                    {
                        //加载播放列表第一条
                        mediaFileList.MediaFiles.SelectToNext();
                    }
                    //加载MediaElement媒体实例
                }
                else
                {
                    await mediaElement.Play();
                }
            }
            else
            {
                // Past the limit, non-VIP users get the VipAdvertise message with "TRUE". Unless
                // the VIP window is already open, they also get the try-out dialog.
                MessageNotifyEvent messageCallback = new MessageNotifyEvent();
                messageCallback.MsgType = MessageNotifyEvent.MessageType.VipAdvertise;
                messageCallback.Message = "TRUE";    //开启广告菜单
                MessengerInstance.Send(messageCallback);
                if (!PayHelp.Instance.IsOpenVipWindow())
                {
                    if (await HandyControl.Controls.Dialog.Show(new TryOutPopupView(), "Main").GetResultAsync<bool>())
                    {
                        await PayHelp.Instance.ShowVIPWindow(PaymentPath.PlayBackPay);
                    }
                }
            }
        }
        /// <summary>
        /// 暂停播放 pause
        /// 对取消自动隐藏鼠标后，开启暂停鼠标恢复功能前置： 暂停视频后播放移动出现微调进度条
        /// </summary>
        private async void PauseMediaFile()
        {
            AnalysisReport.AnalysisReportHelper.Report_PlayOperation("暂停");
            await mediaElement.Pause();
        }

        /// <summary>
        /// 停止播放
        /// </summary>
        private async void StopMediaFile()
        {
            // Does nothing unless media is open. Mini mode is left first, and the IsOpen
            // notification is raised ahead of the awaited Close.
            if (mediaElement != null)
            {
                if (mediaElement.IsOpen)
                {
                    if (App.Locator.MainPage.MiniMode)
                    {
                        App.Locator.MainPage.MiniModeMethod(1);
                    }
                    //通知监测对象IsOpen属性发生变化
                    RaisePropertyChanged("IsOpen");
                    await mediaElement.Close();
                }
            }
        }
        /// <summary>
        /// 加载播放列表第一条
        /// </summary>
        private void NextMediaFile()
        {
            AnalysisReport.AnalysisReportHelper.Report_PlayOperation("下一个");
            // An empty list opens the file picker instead. With media open and at most one item, a
            // toast refuses, because there is nothing else to move to.
            if (mediaFileList.MediaFiles.Count == 0)
            {
                App.Locator.OpenFiles.SelectedMediaFiles();
                return;
            }
            else
            {
                if (mediaElement.IsOpen && mediaFileList.MediaFiles.Count <= 1)
                {
                    ToastView.Show(LanguageHelper.GetValue("Key155"), ToastIcons.Error);
                    return;
                }
                mediaFileList.MediaFiles.SelectToNext();
            }
        }

        private void PreviewMediaFile()
        {
            AnalysisReport.AnalysisReportHelper.Report_PlayOperation("上一个");
            // Same rules as NextMediaFile, moving the selection backwards.
            if (mediaFileList.MediaFiles.Count == 0)
            {
                App.Locator.OpenFiles.SelectedMediaFiles();
                return;
            }
            else
            {
                if (mediaElement.IsOpen && mediaFileList.MediaFiles.Count <= 1)
                {
                    ToastView.Show(LanguageHelper.GetValue("Key155"), ToastIcons.Error);
                    return;
                }
                mediaFileList.MediaFiles.SelectToPrevious();
            }

        }


        private void MediaFilePlaySpeedRate(string rate)
        {
            AnalysisReportHelper.Report_PlayRate(rate);
            // The rate text comes in like "1.5x": the trailing x is trimmed and the rest parsed,
            // giving 1.5. Text that does not parse throws from double.Parse. The original text, x
            // included, becomes PlaybackSpeed.
            var speedNumber = double.Parse(rate.Trim('x'));//2x
            mediaElement.SpeedRatio = speedNumber;
            PlaybackSpeed = rate;
        }

        private async void PlayPaseMediaFile()
        {
            // Shared by the play/pause command and single clicks. It does nothing while a payment
            // tip window is showing or no media is open.
            if (WMMediaPlayer.Pay.PayHelp.Instance.IsTipShowWindow)
            {
                return;
            }
            if (mediaElement.IsOpen)
            {
                if (mediaElement.IsPlaying)
                {
                    AnalysisReportHelper.Report_PlayOperation("暂停");
                    await mediaElement.Pause();
                    // In full screen a notice message goes out so the overlay can show the change.
                    if (IsMaxWindow)
                    {
                        var notifyEvent = new MessageNotifyEvent();
                        notifyEvent.MsgType = MessageNotifyEvent.MessageType.MediaPlayerPropertyChangedMessage;
                        notifyEvent.Message = "暂停";
                        MessengerInstance.Send(notifyEvent);
                    }
                }
                else
                {
                    AnalysisReportHelper.Report_PlayOperation("播放");
                    // Resuming uses the same free-play limit as PlayMediaFile. In full screen the
                    // play notice is still sent even when the limit blocks playback.
                    if (PayHelp.Instance.IsVip || mediaElement.Position < TimeSpan.FromSeconds(AccountConfig.PlaySecond))
                    {
                        await mediaElement.Play();
                    }
                    else
                    {
                        if (!PayHelp.Instance.IsOpenVipWindow())
                        {
                            if (await HandyControl.Controls.Dialog.Show(new TryOutPopupView(), "Main").GetResultAsync<bool>())
                            {
                                await PayHelp.Instance.ShowVIPWindow(PaymentPath.PlayBackPay);
                            }
                        }
                    }
                    if (IsMaxWindow)
                    {
                        var notifyEvent = new MessageNotifyEvent();
                        notifyEvent.MsgType = MessageNotifyEvent.MessageType.MediaPlayerPropertyChangedMessage;
                        notifyEvent.Message = "播放";
                        MessengerInstance.Send(notifyEvent);
                    }
                }
            }
        }
        /// <summary>
        /// 单击播放通知信号执行暂停 双击播放通知信号执行全屏
        /// </summary>
        private System.Timers.Timer mouseClickTimer = new System.Timers.Timer();
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a pool thread, so the work is marshalled to the UI
        /// thread with Dispatcher.Invoke. Two or more clicks inside the 500 ms window toggle full
        /// screen; one click toggles play and pause. clickCount is then reset for the next burst.
        /// </summary>
        private void MouseClickTimer_Elapsed(object sender, ElapsedEventArgs e)
        {

            Application.Current.Dispatcher.Invoke(() =>
            {
                Console.WriteLine(mediaElement.IsPlaying.ToString());
                if (clickCount > 1)
                {
                    FullScreenModeChanged(null);
                }
                else
                {
                    this.PlayPaseMediaFile();
                }

                mouseClickTimer.Stop();
                clickCount = 0;
            });
        }
        /// <summary>
        /// Shared by the click handler and the timer callback; both touch it on the UI thread
        /// because the callback body is dispatched there.
        /// </summary>
        int clickCount;
        private void DoubleClickPlayerCommandHandler()
        {
            // The timer starts only on the first click of a burst; later clicks within the window
            // just add to the count. Clicks at 0 ms and 200 ms give a clickCount of 2 when the
            // timer fires at 500 ms.
            if (mouseClickTimer.Enabled == false)
            {
                mouseClickTimer.Start();
            }
            clickCount++;
        }

        private void PlayPauseMediaFileCommandHandler()
        {
            this.PlayPaseMediaFile();
        }


        /// <summary>
        /// 快进视频
        /// 步长5  eg:
        ///  mediaElement.Seek(mediaElement.Position.Add(step))
        ///  如果是音频文件，则需要注意列表播放的时候，检测是否播放完成
        /// </summary>
        private async void FastForwardMediaFile()
        {
            if (WMMediaPlayer.Pay.PayHelp.Instance.IsTipShowWindow)
            {
                return;
            }
            if (mediaElement.IsOpen)
            {
                // Needs open media with a known remaining duration.
                if (mediaElement.RemainingDuration != null)
                {
                    // A non-VIP user whose jump would pass AccountConfig.PlayTimeSpanSecond is
                    // paused and shown the VIP window instead of seeking.
                    if (!PayHelp.Instance.IsVip && mediaElement.Position + TimeSpan.FromSeconds(5) > AccountConfig.PlayTimeSpanSecond)
                    {
                        App.Locator.MediaElement?.Pause();
                        await PayHelp.Instance.ShowVIPWindow(PaymentPath.PlayBackPay);
                        return;
                    }
                    AnalysisReportHelper.Report_PlayOperation("快进");

                    // Jumps 5 s, or to the exact end when less remains. At 9:57 of a 10:00 file
                    // the remaining 3 s is added, landing on 10:00.
                    if (mediaElement.RemainingDuration > TimeSpan.FromSeconds(5))
                    {
                        await mediaElement.Seek(mediaElement.Position + TimeSpan.FromSeconds(5));
                    }
                    else
                    {
                        // 快进到视频即素材文件结尾
                        await mediaElement.Seek(mediaElement.Position + mediaElement.RemainingDuration.Value);
                    }
                    MessageNotifyEvent messageCallback = new MessageNotifyEvent();
                    messageCallback.MsgType = MessageNotifyEvent.MessageType.MediaPlayerPropertyChangedMessage;
                    messageCallback.Message = "快进5秒";
                    MessengerInstance.Send(messageCallback);
                }
            }
        }
        /// <summary>
        /// 快退视频
        /// 步长5  eg:
        ///   mediaElement.Seek(mediaElement.Position.Add(-step))
        /// </summary>
        private async void RewindMediaFile()
        {
            if (WMMediaPlayer.Pay.PayHelp.Instance.IsTipShowWindow)
            {
                return;
            }
            if (mediaElement.IsOpen)
            {
                if (mediaElement.NaturalDuration != null)
                {
                    AnalysisReportHelper.Report_PlayOperation("快退");
                    // Rewinding stops at zero: from 3 s it seeks to 0 rather than -2 s.
                    if (mediaElement.Position > TimeSpan.FromSeconds(5))
                    {
                        await mediaElement.Seek(mediaElement.Position - TimeSpan.FromSeconds(5));
                    }
                    else
                    {
                        await mediaElement.Seek(TimeSpan.Zero);
                    }
                    MessageNotifyEvent messageCallback = new MessageNotifyEvent();
                    messageCallback.MsgType = MessageNotifyEvent.MessageType.MediaPlayerPropertyChangedMessage;
                    messageCallback.Message = "后退5秒";
                    MessengerInstance.Send(messageCallback);
                }
            }
        }
        /// <summary>
        /// 设置声音
        /// </summary>
        private void IncreaseVolume()
        {
            // Steps one point up while the volume is below 1 and pins it to 1 otherwise. Saving is
            // debounced as for the wheel. The notice rounds up, so 0.505 shows 51.
            if (App.Locator.MediaElement.Volume < 1)
            {
                this.MediaElementVolume = (App.Locator.MediaElement.Volume + 0.01) * 100;
            }
            else
            {
                App.Locator.MediaElement.Volume = 1;
                this.MediaElementVolume = App.Locator.MediaElement.Volume * 100;
            }
            _volumeSaveTimer.Stop();
            _volumeSaveTimer.Start();
            MessageNotifyEvent messageCallback = new MessageNotifyEvent();
            messageCallback.MsgType = MessageNotifyEvent.MessageType.MediaPlayerPropertyChangedMessage;
            messageCallback.Message = $"音量：{Math.Ceiling(App.Locator.MediaElement.Volume * 100)}";
            MessengerInstance.Send(messageCallback);
        }
        private void DecreaseVolume()
        {
            // Mirror of IncreaseVolume: steps down while above 0 and pins to 0 otherwise.
            if (App.Locator.MediaElement.Volume > 0)
            {
                this.MediaElementVolume = (App.Locator.MediaElement.Volume - 0.01) * 100;
            }
            else
            {
                App.Locator.MediaElement.Volume = 0;
                this.MediaElementVolume = App.Locator.MediaElement.Volume * 100;
            }
            _volumeSaveTimer.Stop();
            _volumeSaveTimer.Start();
            MessageNotifyEvent messageCallback = new MessageNotifyEvent();
            messageCallback.MsgType = MessageNotifyEvent.MessageType.MediaPlayerPropertyChangedMessage;
            messageCallback.Message = $"音量：{Math.Ceiling(App.Locator.MediaElement.Volume * 100)}";
            MessengerInstance.Send(messageCallback);
        }

        private async void CaptureMediaFileImage()
        {
            // Requires open media and no payment tip window.
            if (!mediaElement.IsOpen)
            {
                ToastView.Show(LanguageHelper.GetValue("Key154"), ToastIcons.Error);
                return;
            }
            if (WMMediaPlayer.Pay.PayHelp.Instance.IsTipShowWindow)
            {
                return;
            }
            AnalysisReportHelper.Report_PlayOperation("截图照片");
            using (var bitmap = await mediaElement.CaptureBitmapAsync())
            {
                // The frame is saved as a PNG named by the current tick count in
                // ValueBase.ImageDirectory. The path is sent as a ScreenShotMessage, and the
                // bitmap is disposed when the using block ends.
                var fileName = Path.Combine(ValueBase.ImageDirectory, $@"{DateTime.Now.Ticks}.png");
                bitmap.Save(fileName, System.Drawing.Imaging.ImageFormat.Png);
                {
                    MessageNotifyEvent messageCallback = new MessageNotifyEvent();
                    messageCallback.MsgType = MessageNotifyEvent.MessageType.ScreenShotMessage;
                    messageCallback.Message = fileName;
                    MessengerInstance.Send(messageCallback);
                }
            }

        }

        /// <summary>
        /// 播放方式更改
        /// </summary>
        private void ChangedSwitchModel()
        {
            // The report logs the mode being left, not the new one.
            AnalysisReportHelper.Report_PlayWay(DefaultSwitchMode.ToString());

            var intmode = (int)DefaultSwitchMode;
            // The next mode is (value + 1) % 3, so this command cycles through the modes with
            // underlying values 0, 1 and 2; 2 goes back to 0. The controller and stored setting
            // are then updated to match.
            intmode = ++intmode % 3;
            DefaultSwitchMode = (SwitchMode)intmode;
            switchModeController.SetSwitchModel(DefaultSwitchMode);
            switchModel.Value = DefaultSwitchMode.ToString();
            switchModel.Save();
        }

        /// <summary>
        /// Sets a mode directly and keeps the controller and the stored "Switch" setting in step,
        /// as ChangedSwitchModel does, but without the report.
        /// </summary>
        public void ChangedSwitchMethod(SwitchMode mode)
        {

            DefaultSwitchMode = mode;
            switchModeController.SetSwitchModel(DefaultSwitchMode);
            switchModel.Value = DefaultSwitchMode.ToString();
            switchModel.Save();
        }

    }
}
