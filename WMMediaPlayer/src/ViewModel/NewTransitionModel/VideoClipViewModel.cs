/*
 * Drives a video clipping window by playing a chosen file in an FFME MediaElement and keeping a
 * start/end selection that limits playback and sets the segment to export. OnLoadedMethod must run
 * before AddFileWithVideoInfo, because it creates Media and subscribes Media_MediaOpened, which
 * resets the selection to the whole playback range once a file opens. Volume changes are applied
 * to the player and saved to the "VideoClipVolume" setting through a 500 ms debounce timer. Export
 * awaits OpenVipView, queues one task that builds an ffmpeg clip command from the selection, and
 * follows its result through MediaInfoItem.StateInFFmepg and a ConvertStatusChanged handler.
 */
using FFmpegCurrent.Enum;
using FormatFactoryModel;
using FormatFactoryModel.ClassEntity;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using HandyControl.Controls;
using HandyControl.Tools.Extension;
using Infrastructure;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Unosquare.FFME;
using Unosquare.FFME.Common;
using WMMediaPlayer.AnalysisReport;
using WMMediaPlayer.Config;
using WMMediaPlayer.Control;
using WMMediaPlayer.Infrastructure;
using WMMediaPlayer.Pay;
using WMMediaPlayer.Pay.View;
using WMMediaPlayer.Util;
using WMMediaPlayer.View;
using WMMediaPlayer.View.Transition;
using MediaInfo = FormatFactoryModel.MediaInfo;

namespace WMMediaPlayer.ViewModel.NewTransitionModel
{
    public class VideoClipViewModel : VideoViewModelBase
    {
        /// <summary>
        /// Debounce timer for volume: every accepted MediaVolume change restarts it, so the setting
        /// is saved and applied only after 500 ms pass with no further change.
        /// </summary>
        private readonly DispatcherTimer _volumeSaveTimer = new DispatcherTimer();

        /// <summary>
        /// Lets the first accepted MediaVolume change skip the timer, so loading the stored volume
        /// in OnLoadedMethod does not immediately write it back.
        /// </summary>
        private bool _isInitializing = true;

        /// <summary>
        /// Assigned only after the file has been opened in Media, and on the UI thread; export,
        /// close and progress code read it.
        /// </summary>
        private MediaInfo _mediaInfoItem;
        /// <summary>
        /// 媒体文件原始信息
        /// </summary>
        public MediaInfo MediaInfoItem
        {
            get
            {
                return _mediaInfoItem;
            }
            set
            {
                if (_mediaInfoItem != value)
                {
                    _mediaInfoItem = value;
                    RaisePropertyChanged(() => MediaInfoItem);
                }
            }
        }

        /// <summary>
        /// 为NULL表示新文件拖入，播放控件置于底部
        /// </summary>
        public bool IsMediaElementNULL
        {
            get
            {
                // True whenever Media has been assigned; the Media setter raises this property's
                // change together with its own.
                return this.Media != null;
            }
        }

        private MediaElement media;
        /// <summary>
        /// 播放控件
        /// </summary>
        public MediaElement Media
        {
            get
            {
                return media;
            }
            set
            {
                // No equality check, so assigning the same player still notifies both Media and
                // IsMediaElementNULL.
                media = value;
                RaisePropertyChanged(nameof(Media));
                RaisePropertyChanged(nameof(IsMediaElementNULL));
            }
        }

        private TimeSpan start_DateTime;
        /// <summary>
        /// 选取开始时间
        /// </summary>
        public TimeSpan Start_DateTime
        {
            get
            {
                return start_DateTime;
            }
            set
            {
                if (start_DateTime != value)
                {
                    start_DateTime = value;
                    RaisePropertyChanged(nameof(Start_DateTime));
                    // CutDuration is derived from both ends of the selection, so each end's setter
                    // also raises its change.
                    RaisePropertyChanged(nameof(CutDuration));
                }
            }
        }

        /// <summary>
        /// Backing field for the selection end, which ReduceTimeMethod and AddTimeMethod move in
        /// one-second steps.
        /// </summary>
        private TimeSpan end_DateTime;

        /// <summary>
        /// 选取结束时间
        /// </summary>
        public TimeSpan End_DateTime
        {
            get
            {
                return end_DateTime;
            }
            set
            {
                if (end_DateTime != value)
                {
                    end_DateTime = value;
                    RaisePropertyChanged(nameof(End_DateTime));
                    RaisePropertyChanged(nameof(CutDuration));
                }
            }
        }

        private TimeSpan _NaturalDuration;
        /// <summary>
        /// 视频（总）时长
        /// </summary>
        public TimeSpan NaturalDuration
        {
            get
            {
                return _NaturalDuration;
            }
            set
            {
                if (_NaturalDuration != value)
                {
                    _NaturalDuration = value;
                    RaisePropertyChanged(nameof(NaturalDuration));
                }
            }
        }

        /// <summary>
        /// Backing field written by the CutDuration setter; the getter does not read it.
        /// </summary>
        private TimeSpan _CutDuration;

        /// <summary>
        /// 剪切时长
        /// </summary>
        public TimeSpan CutDuration
        {
            // Computed from the selection instead of the field: with Media open, Start 00:00:10
            // and End 00:00:25 give 15 s; End earlier than Start, or no player, gives zero.
            get
            {
                #region 不符合条件

                if (Media == null)
                {
                    return TimeSpan.Zero;
                }

                if (this.End_DateTime < this.Start_DateTime)
                {
                    return TimeSpan.Zero;
                }
                #endregion

                return this.End_DateTime - this.Start_DateTime;
            }
            set
            {
                if (_CutDuration != value)
                {
                    _CutDuration = value;
                    RaisePropertyChanged(nameof(CutDuration));
                }
            }
        }

        private Visibility _IsLoding;
        /// <summary>
        /// 加载条显示状态
        /// </summary>
        public Visibility IsLoding
        {
            get
            {
                return _IsLoding;
            }
            set
            {
                if (_IsLoding != value)
                {
                    _IsLoding = value;
                    RaisePropertyChanged(nameof(IsLoding));
                }
            }
        }

        private double _MediaVolume;
        /// <summary>
        /// 视频音量
        /// </summary>
        public double MediaVolume
        {
            get
            {
                return _MediaVolume;
            }
            set
            {
                // Only a changed value is accepted, so setting the current volume again neither
                // notifies nor restarts the save timer.
                if (_MediaVolume != value)
                {
                    if(_MediaVolume <= 0)
					{
                        _MediaVolume = 0;
                    }
                    _MediaVolume = value;
                    RaisePropertyChanged(nameof(MediaVolume));
                    // The first accepted change only clears the flag and returns, so it does not
                    // start the save timer. If the stored volume is 0, the load in OnLoadedMethod
                    // is not a change, and the user's first adjustment is the one that skips the
                    // save.
                    if (_isInitializing)
                    {
                        _isInitializing = false;
                        return;
                    }

                    // Stopping before starting restarts the interval: changes at 0, 200 and 400 ms
                    // produce a single tick at about 900 ms.
                    _volumeSaveTimer.Stop();
                    _volumeSaveTimer.Start();
                }
            }
        }

        private bool _CheckBoxIsChecked;
        /// <summary>
        /// 播放按钮状态
        /// </summary>
        public bool CheckBoxIsChecked
        {
            get
            {
                return _CheckBoxIsChecked;
            }
            set
            {
                if (_CheckBoxIsChecked != value)
                {
                    _CheckBoxIsChecked = value;
                    RaisePropertyChanged(nameof(CheckBoxIsChecked));
                }
            }
        }

        /// <summary>
        /// 增加时间
        /// </summary>
        public ICommand AddTimeCommand { get; set; }

        /// <summary>
        /// 减少时间
        /// </summary>
        public ICommand ReduceTimeCommand { get; set; }

        /// <summary>
        /// 截图
        /// </summary>
        public ICommand PrintscreenCommand { get; set; }

        /// <summary>
        /// 播放/暂停
        /// </summary>
        public ICommand PlayPauseCommand { get; set; }

        public PlayerSettingModel PlayerSetting { get; set; }

        public VideoClipViewModel() : base()
        {
            AddTimeCommand = new RelayCommand<string>(AddTimeMethod);
            ReduceTimeCommand = new RelayCommand<string>(ReduceTimeMethod);
            PrintscreenCommand = new RelayCommand(PrintscreenMethod);
            _volumeSaveTimer.Interval = TimeSpan.FromMilliseconds(500);
            // The tick stops the timer so it fires once per burst of changes. The setting stores
            // the rounded volume as text (37.6 becomes "38"). The save and the player update
            // happen only when that text differs from the stored value, and the player gets the
            // unrounded value scaled to 0–1 (37.6 gives 0.376).
            _volumeSaveTimer.Tick += (s, e) =>
            {
                _volumeSaveTimer.Stop();
                if (PlayerSetting != null)
                {
                    var settingValue = Math.Round(MediaVolume).ToString();
                    if (!string.Equals(PlayerSetting.Value, settingValue, StringComparison.Ordinal))
                    {
                        PlayerSetting.Value = settingValue;
                        PlayerSetting.Save();

                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            this.Media.Volume = _MediaVolume / 100;
                        });
                    }
                }
            };
            // Export and close actions are wired to their commands here.
            ConvertCommand = new RelayCommand(ExportFileMethod);
            TipCloseCommand = new RelayCommand(TipCloseMethod);
            PlayPauseCommand = new RelayCommand(PlayPauseMethod);
        }

        /// <summary>
        /// 当媒体转码失败后发生
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MediaElement_MediaFailed(object sender, MediaFailedEventArgs e)
        {
            try
            {
                var ext = Path.GetExtension(App.Locator.MediaElement.Source.LocalPath);
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// 媒体播放位置更改后发生
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void MediaElement_PositionChanged(object sender, PositionChangedEventArgs e)
        {
            // Playback must not run past the selection: reaching or passing End_DateTime pauses
            // the player and unchecks the play button so the UI matches.
            if (e.Position >= End_DateTime)
            {
                await this.Media.Pause();
                CheckBoxIsChecked = false;
            }
        }

        /// <summary>
        /// V在播放
        /// </summary>
        private async void PlayPauseMethod()
        {
            // CheckBoxIsChecked is read as the requested state: true asks to play, false asks to
            // pause. Non-VIP users must get a true result from OpenVipView, or the button is reset
            // and nothing plays.
            if (CheckBoxIsChecked)
            {
                if (!PayHelp.Instance.IsVip)
                {
                    var ret = await this.OpenVipView("ToolCabinetMain");
                    if (!ret)
                    {
                        CheckBoxIsChecked = false;
                        return;
                    }
                }
                // At or past the selection end the player is only paused, not rewound, so play
                // stays stopped until the position or End_DateTime is moved.
                if (Media.Position >= End_DateTime)
                {
                    if (Media.IsPlaying)
                    {
                        await this.Media.Pause();
                    }
                }
                else
                {
                    await this.Media.Play();
                }
            }
            else
            {
                if (Media.IsPlaying)
                {
                    await this.Media.Pause();
                }
            }
        }

        private void ExportFileMethod()
        {
            // Checks run in order: no file or a failed probe or run (Key203), then the export
            // folder is created, then a running export (Key198), then a finished one (Key197).
            // Only a file that is still Noting, or in any other state, reaches ConvertCompress.
            if (MediaInfoItem == null || MediaInfoItem.StateInFFmepg == MediaInfo.VideoStateInFFmepg.Failed)
            {
                ToastView.Show(GetXamlResources.GetXamlString("Key203") ?? "");
                return;
            }
            if (!Directory.Exists(ExportCustomPath))
            {
                Directory.CreateDirectory(ExportCustomPath);
            }

            if (MediaInfoItem.StateInFFmepg == MediaInfo.VideoStateInFFmepg.Executing)
            {
                ToastView.Show(GetXamlResources.GetXamlString("Key198") + "！");
                return;
            }

            if (MediaInfoItem.StateInFFmepg == MediaInfo.VideoStateInFFmepg.Executed)
            {
                ToastView.Show(GetXamlResources.GetXamlString("Key197") + "！");
                return;
            }

            ConvertCompress();
        }

        private async void PrintscreenMethod()
        {
            // A capture needs an opened player. The PNG is named after the current tick count, so
            // each capture gets its own file in ValueBase.ImageDirectory. The bitmap is disposed
            // after saving, and the saved file is then passed to OpenOutPutFileSelectMethod.
            if (this.Media == null || this.Media.IsOpen == false)
            {
                ToastView.Show(LanguageHelper.GetValue("Key154"));
                return;
            }

            string fileName = DateTime.Now.Ticks + ".png";

            string tupianPath = Path.Combine(ValueBase.ImageDirectory, fileName);

            using (var bits = await Media.CaptureBitmapAsync())
            {
                bits.Save(tupianPath, System.Drawing.Imaging.ImageFormat.Png);
            }
            ToastView.Show("文件已保存到: " + ValueBase.ImageDirectory);
            OpenOutPutFileSelectMethod(tupianPath);
        }

        private void ReduceTimeMethod(string obj)
        {
            // The string "0" moves the start; any other argument moves the end.
            if (obj == "0")
            {
                if (Start_DateTime <= TimeSpan.Zero)
                {
                    return;
                }

                // Keeps Start at or above zero: a start of 0.4 s becomes zero, and this branch
                // returns without seeking the player.
                if (Start_DateTime - TimeSpan.FromSeconds(1) <= TimeSpan.Zero)
                {
                    this.Start_DateTime = TimeSpan.Zero;
                    return;
                }
                this.Start_DateTime -= TimeSpan.FromSeconds(1);
                Media.Position = Start_DateTime;
            }
            else
            {
                // The end cannot go below the start: with Start 10 s and End 10.6 s, End becomes
                // 10 s, and this branch returns without seeking.
                if (End_DateTime <= Start_DateTime)
                {
                    return;
                }

                if (End_DateTime - TimeSpan.FromSeconds(1) <= Start_DateTime)
                {
                    this.End_DateTime = Start_DateTime;
                    return;
                }

                this.End_DateTime -= TimeSpan.FromSeconds(1);
                // After a full one-second step the player seeks to the moved end, so the user sees
                // that frame.
                Media.Position = End_DateTime;
            }
        }

        private void AddTimeMethod(string obj)
        {
            if (obj == "0")
            {
                // The start cannot pass the end: with Start 9.5 s and End 10 s, Start becomes 10 s
                // and the player is not moved.
                if (Start_DateTime >= End_DateTime)
                {
                    return;
                }

                if (Start_DateTime + TimeSpan.FromSeconds(1) >= End_DateTime)
                {
                    Start_DateTime = End_DateTime;
                    return;
                }

                this.Start_DateTime += TimeSpan.FromSeconds(1);

                Media.Position = Start_DateTime;
            }
            else
            {
                // The end is capped at the player's PlaybackEndTime: 59.5 s against 60 s becomes
                // 60 s. If PlaybackEndTime has no value, both lifted comparisons are false, so End
                // simply advances one second and seeks.
                if (End_DateTime >= Media.PlaybackEndTime)
                {
                    return;
                }

                if (End_DateTime + TimeSpan.FromSeconds(1) >= Media.PlaybackEndTime)
                {
                    End_DateTime = Media.PlaybackEndTime.Value;
                    return;
                }
                this.End_DateTime += TimeSpan.FromSeconds(1);

                Media.Position = End_DateTime;
            }
        }

        /// <summary>
        /// The finalizer disposes the player and clears the reference.
        /// </summary>
        ~VideoClipViewModel()
        {
            Media?.Dispose();
			Media = null;
        }

        public override void OnLoadedMethod(System.Windows.Window obj)
        {
            // The player exists before the file is added, because adding it opens the file in it.
            Media = new MediaElement();
            // MediaOpened is subscribed before base.OnLoadedMethod and before any file is added,
            // so the first open already resets the selection.
            Media.MediaOpened += Media_MediaOpened;
            base.OnLoadedMethod(obj);

            // If no stored setting exists, one is built in memory with "50" and is not saved here.
            // Otherwise the stored text is parsed as a 0–100 volume, and the player gets it as a
            // fraction.
            PlayerSetting = PlayerSettingModel.GetSetting("VideoClipVolume");
            if (PlayerSetting == null)
            {
                PlayerSetting = new PlayerSettingModel()
                {
                    Name = "VideoClipVolume",
                    Value = "50"
                };

                MediaVolume = 50;
                // Set directly because the first MediaVolume change does not start the timer that
                // normally applies the volume to the player.
                Media.Volume = 0.5;
            }
            else
            {
                MediaVolume = double.Parse(PlayerSetting.Value);
                Media.Volume = MediaVolume / 100;
            }
            // Failure and position handlers are attached after the volume is set; the position
            // handler is what stops playback at End_DateTime.
            Media.MediaFailed += MediaElement_MediaFailed;
            Media.PositionChanged += MediaElement_PositionChanged;
        }

        private void Media_MediaOpened(object sender, EventArgs e)
        {
            // Each newly opened file replaces the selection with its full playback range, and the
            // loading indicator is hidden once the player is ready.
            Start_DateTime = Media.PlaybackStartTime.Value;
            End_DateTime = Media.PlaybackEndTime.Value;
            NaturalDuration = Media.NaturalDuration.Value;
            IsLoding = Visibility.Collapsed;
        }

        public override async void AddFileWithVideoInfo(string fileName)
        {
            try
            {
                IsLoding = Visibility.Visible;
                // Probing and opening run on the thread pool. A file that does not exist skips
                // both silently, and the indicator is hidden below.
                await Task.Run(async () =>
                {
                    FileInfo fileInfo = new FileInfo(fileName);
                    if (fileInfo.Exists)
                    {
                        MediaInfo mediaInfo = new MediaInfo();
                        mediaInfo.FileName = fileInfo.Name;
                        MediaInfo tempMediaInfo = FFmpegTool.FFmpegHelper.GetVideoMsg(fileName);
                        //音频解码
                        if (tempMediaInfo.ListAudioDecodeFormat == null || tempMediaInfo.ListAudioDecodeFormat.Count == 0)
                        {
                            // A file with no audio decode formats gets a single placeholder entry
                            // with the Key8 text, and that entry is selected, so later code finds
                            // at least one format.
                            tempMediaInfo.ListAudioDecodeFormat = new List<FFMpegCore.AudioDecodeFormatType>()
                            {
                                new FFMpegCore.AudioDecodeFormatType()
                                {
                                    TypeName = GetXamlResources.GetXamlString("Key8")
                                },
                            };
                            tempMediaInfo._AudioDecodeFormatType = tempMediaInfo.ListAudioDecodeFormat[0];
                        }
                        if (tempMediaInfo.IsValidMediaFile)
                        {
                            tempMediaInfo.PreviewImg = FFmpegTool.BitmapTool.ToBitmapImage(tempMediaInfo.Preview);
                            // Opening the file raises MediaOpened, which sets the selection.
                            // MediaInfoItem is assigned afterwards on the UI thread, so export
                            // checks see a file only after it has opened.
                            await this.Media.Open(new Uri(fileName));
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                MediaInfoItem = tempMediaInfo;
                            });
                        }
                        else
                        {
                            // An invalid media file only shows a tip; Media and MediaInfoItem keep
                            // their previous values.
                            await ShowUserTipHelper.ShowTrue(GetXamlResources.GetXamlString("Key9") + tempMediaInfo.FileName + GetXamlResources.GetXamlString("Key10"), "VideoClip");
                        }
                    }
                });
                // A missing or invalid file never opens, so the indicator is hidden here as well.
                IsLoding = Visibility.Collapsed;
            }
            catch (Exception e)
            {
                // Any exception from probing or opening shows the Key11 tip and hides the loading
                // indicator.
                await ShowUserTipHelper.ShowTrue(GetXamlResources.GetXamlString("Key11"), "VideoClip");
                IsLoding = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 结束窗体
        /// </summary>
        private void TipCloseMethod()
        {
            try
            {
                if (this.MediaInfoItem != null)
                {
                    // During a running export the user must confirm closing. OK kills the
                    // conversion process and deletes the partial output file; Cancel keeps the
                    // window open. With no file loaded, the window is not closed by this method.
                    if (MediaInfoItem.IsExecutingInFFmpeg)
                    {
                        if (System.Windows.MessageBox.Show(GetXamlResources.GetXamlString("Key202"), GetXamlResources.GetXamlString("Key78"), MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK)
                        {
                            if (MediaInfoItem.mNewClassVideo != null)
                            {
                                (MediaInfoItem.mNewClassVideo as NewClassVideo).AbortProcessKill();
                                File.Delete(MediaInfoItem.OutPutFilePtah);
                            }
                        }
                        else
                        {
                            return;
                        }
                    }
                    CloseAction?.Invoke();
                }
            }
            catch (Exception ex)
            {

            }
        }

        private void FFmpegHelper_OnProcessChanged(TimeSpan obj)
        {
            // Progress arrives as a TimeSpan and is stored on the UI thread as whole seconds; the
            // cast truncates, so 12.8 s becomes 12.
            Application.Current.Dispatcher.Invoke(() =>
            {
                MediaInfoItem.RestTime = (int)obj.TotalSeconds;
            });
        }

        public int UserTime { get; set; }

        private void AddUserTimeOnece()
        {
            // Counts one completed export and broadcasts a NotificationMessage with empty text.
            UserTime++;
            Messenger.Default.Send(new NotificationMessage(""));
        }

        public async void ConvertCompress()
        {
            try
            {
                // Export stops unless OpenVipView returns true.
                var ret = await OpenVipView("ToolCabinetMain");
                if (!ret)
                {
                    return;
                }
                VideoEnumClass.Instance.ProceedConvert = true;

                // Unsubscribing before subscribing keeps exactly one progress handler even after
                // repeated exports.
                FFmpegTool.FFmpegHelper.OnProcessChanged -= FFmpegHelper_OnProcessChanged;
                FFmpegTool.FFmpegHelper.OnProcessChanged += FFmpegHelper_OnProcessChanged;

                // Each export gets a new queue and a new NewClassVideo, stored on MediaInfoItem so
                // TipCloseMethod can abort that run.
                TaskQueue taskQueue = new TaskQueue();
                taskQueue.MaxThreadCount = 2;
                taskQueue.MinThreadCount = 0;
                taskQueue.Monitor += Tq_Monitor;

                MediaInfoItem.mTaskQueue = taskQueue;

                NewClassVideo mClassVideo = new NewClassVideo();
                MediaInfoItem.mNewClassVideo = mClassVideo;
                // A task is queued only while the file is still Noting, so a file in any other
                // state gets no conversion task.
                if (MediaInfoItem.StateInFFmepg == MediaInfo.VideoStateInFFmepg.Noting)
                {
                    MediaInfoItem.mTaskItem = taskQueue.Add(new TaskAction((p) =>
                    {
                        AudioConvertClipItem();
                    }), 0);
                }

            }
            catch (Exception)
            {
                // On failure the progress handler and the ProceedConvert flag are cleared, as
                // Tq_Monitor does when the queue goes idle.
                FFmpegTool.FFmpegHelper.OnProcessChanged -= FFmpegHelper_OnProcessChanged;
                VideoEnumClass.Instance.ProceedConvert = false;
            }

        }

        private void Tq_Monitor(object sender, EventArgs e)
        {
            TaskQueue tq = sender as TaskQueue;
            // The queue counts as finished only when no tasks are pending and no worker threads
            // remain. Then the progress handler is removed and ProceedConvert is cleared.
            if (tq != null && (tq.CurrentTaskCount + tq.CurrentThreadCount) == 0)
            {
                FFmpegTool.FFmpegHelper.OnProcessChanged -= FFmpegHelper_OnProcessChanged;
                VideoEnumClass.Instance.ProceedConvert = false;
            }

        }

        /// <summary>
        /// Runs on a queue worker thread, which is why dialogs and toasts below go through the
        /// dispatcher.
        /// </summary>
        private void AudioConvertClipItem()
        {
            IsSuccess = false;
            MigrationText =GetXamlResources.GetXamlString("Key100");
            ButtonText = GetXamlResources.GetXamlString( "Cancel");

            string OutDirectoryPath = ExportCustomPath;
            if (File.Exists(MediaInfoItem.FileInfo.FullName))
            {
                // The output keeps the source name and extension inside a VideoClip subfolder:
                // "a.mp4" becomes ExportCustomPath\VideoClip\a.mp4.
                string src_FileName = MediaInfoItem.FileInfo.Name.Replace(MediaInfoItem.FileInfo.Extension, "");
                string NewOutPutFileName = OutDirectoryPath + "\\VideoClip\\" + src_FileName + MediaInfoItem.FileInfo.Extension;

                if (!Directory.Exists(OutDirectoryPath + "\\VideoClip\\"))
                {
                    Directory.CreateDirectory(OutDirectoryPath + "\\VideoClip\\");
                }

                string startTime = "00:00:00";
                string endTime = "00:00:00";

                string filePath = MediaInfoItem.FileSourcePath;
                  MediaInfoItem.OutPutFilePtah = NewOutPutFileName;
                startTime = SettingsAll.TimeSpanString(Start_DateTime);
                // The second time is a length, not an end point: Start 10 s and End 25 s pass a
                // start of 10 s and a duration of 15 s.
                endTime = SettingsAll.TimeSpanString(End_DateTime - Start_DateTime);
                AnalysisReportHelper.Report_FileFormat("视频剪辑");
                string ffmpegCmd = VideoConvertGIFFunction.Instance.ReturnToClipFFmepgCMD(filePath, NewOutPutFileName, startTime, endTime, "", "-1");
                // Marking Executing before the run makes ExportFileMethod refuse a second export
                // and makes TipCloseMethod ask before closing.
                MediaInfoItem.StateInFFmepg = MediaInfo.VideoStateInFFmepg.Executing;
                try
                {
                    MediaInfoItem.StartProgress();
                    NewClassVideo mClassVideo = (NewClassVideo)MediaInfoItem.mNewClassVideo;
                    // The result handler is attached to this run's own NewClassVideo. On success
                    // it marks the file Executed, switches the texts, counts the export and opens
                    // the output location. Any other status marks it Failed and shows the Key102
                    // tip. Both paths set IsSuccess and IsStartProgress.
                    mClassVideo.ConvertStatusChanged += (send, e) =>
                    {
                        if (e == VideoFFmepgConvert.Executed)
                        {
                            MediaInfoItem.StateInFFmepg = MediaInfo.VideoStateInFFmepg.Executed;
                            MigrationText = GetXamlResources.GetXamlString("Key101");
                            ButtonText = GetXamlResources.GetXamlString("Determine");

                            AddUserTimeOnece();
                            OpenOutPutFileSelectMethod(MediaInfoItem?.OutPutFilePtah);
                        }
                        else
                        {
                            MediaInfoItem.StateInFFmepg = MediaInfo.VideoStateInFFmepg.Failed;
                            // The status arrives on a worker thread; the dialogs belong to the UI thread.
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                CloseAction?.Invoke();
                                Dialog.Show(new UserTipText(), "VideoClip")
                                    .Initialize<UserTipTextViewModel>(v => v.TextTip = GetXamlResources.GetXamlString("Key102"))
                                    .GetResultAsync<bool>();
                            });
                        }
                        IsSuccess = true;
                        MediaInfoItem.IsStartProgress = true;
                    };

                    // The progress display and the LoadView dialog are started before the blocking
                    // conversion call, which receives the command and 180.
                    MediaInfoItem.SimulateProgressBar(MediaInfoItem.progress);
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        Dialog.Show(new LoadView(this), "VideoClip").GetResultAsync<bool>();
                    });
                    mClassVideo.NewVideoFormatConvert(ffmpegCmd, 180);
                }
                catch (Exception)
                {
                    // An exception while starting or running the conversion marks the file Failed
                    // and shows the Key204 toast on the UI thread.
                    MediaInfoItem.StateInFFmepg = MediaInfo.VideoStateInFFmepg.Failed;
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        ToastView.Show(GetXamlResources.GetXamlString("Key204") + "！");
                    });
                }

            }
            else
            {
                // If the source file no longer exists, no command is built; the file is marked
                // Failed and the Key205 toast is shown.
                MediaInfoItem.StateInFFmepg = MediaInfo.VideoStateInFFmepg.Failed;
                Application.Current.Dispatcher.Invoke(() =>
                {
                    ToastView.Show(GetXamlResources.GetXamlString("Key205") + "！");
                });
            }


        }

    }
}
