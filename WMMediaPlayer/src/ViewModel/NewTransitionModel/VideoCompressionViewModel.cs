/*
 * Two WPF view models, one compressing and one denoising a single video file. Each probes the
 * picked file through FFmpegHelper on a worker thread and publishes the result as MediaInfoItem,
 * with a default output name. When the user exports, the model checks the item, its state and the
 * output name, then waits on OpenVipView. It then builds a two-thread TaskQueue and a fresh
 * NewClassVideo, and queues one job that builds the ffmpeg command, shows a LoadView dialog and
 * starts the process. The NewClassVideo status event, the queue's Monitor event and the global
 * VideoEnumClass.ProceedConvert flag carry the run from start to completion or failure.
 */
using FFmpegCurrent.Enum;
using FFmpegTool;
using FormatFactoryModel;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using HandyControl.Tools.Extension;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using WMMediaPlayer.AnalysisReport;
using WMMediaPlayer.Pay;
using WMMediaPlayer.Pay.Enums;
using WMMediaPlayer.Pay.View;
using WMMediaPlayer.Util;
using WMMediaPlayer.View.Transition;

namespace WMMediaPlayer.ViewModel.NewTransitionModel
{
    /// <summary>
    /// View model for compressing one video into ExportCustomPath\Compress. The output keeps the
    /// source file's extension and takes its name from OutPutFileName.
    /// </summary>
    public class VideoCompressionViewModel : VideoViewModelBase, IVideoFunction
    {
        public string OutPutFileName { get => _outPutFileName; set { if (_outPutFileName != value) { _outPutFileName = value; RaisePropertyChanged(() => OutPutFileName); } } }
        private MediaInfo _mediaInfoItem;
        public MediaInfo MediaInfoItem
        {
            get => _mediaInfoItem;
            set
            {
                if (this._mediaInfoItem != value)
                {
                    this._mediaInfoItem = value;
                    RaisePropertyChanged(() => MediaInfoItem);
                }
            }
        }
        private Visibility _IsLoading;
        /// <summary>
        /// The backing field starts at Visibility.Visible, the enum's default value, so the view
        /// shows loading until a probe finishes and sets it.
        /// </summary>
        public Visibility IsLoading { get => _IsLoading; set { if (_IsLoading != value) { _IsLoading = value; RaisePropertyChanged("IsLoading"); } } }
        public ICommand ClearTextBoxCommand { get; set; }  
        public ICommand SelectCompressionCommand { get; set; }

        /// <summary>
        /// Passed verbatim as a string to ReturnToCompressFFmepgCMD. SelectCompressionCommand
        /// overwrites it with its command parameter, without validation or change notification.
        /// </summary>
        public string CompressionRatio { get; set; } = "23";


        /// <summary>
        /// A single space, so before any file is loaded the trimmed name is empty and export is
        /// refused with the Key194 warning.
        /// </summary>
        private string _outPutFileName = " ";

        public VideoCompressionViewModel()
        {
            LoadedCommand = new RelayCommand<Window>(OnLoadedMethod);
            ClearTextBoxCommand = new RelayCommand(ClearTextBoxMethod);
            ConvertCommand = new RelayCommand(ConvertCompress);
            SelectCompressionCommand = new RelayCommand<string>(ratio => CompressionRatio = ratio);

            // The close button routes through RemoveItemMethod, which may abort a running
            // conversion before closing.
            TipCloseCommand = new RelayCommand(RemoveItemMethod);
        }

        private void ClearTextBoxMethod()
        {
            OutPutFileName = "";
        }

        /// <summary>
        /// Opens a single-selection file dialog using the application-wide filter. FilePath is
        /// stored before probing, so it holds the selection even if probing later rejects the file.
        /// </summary>
        public override void AddFileMethon()
        {
            OpenFileDialog fileDialog = new OpenFileDialog()
            {
                Multiselect = false,
                Filter = App.Locator.OpenFiles.diaLogFilter,
                RestoreDirectory = true,
                Title = GetXamlResources.GetXamlString("Key193")
            };
            if (fileDialog.ShowDialog().GetValueOrDefault())
            {
                FilePath = fileDialog.FileName;
                AddFileWithVideoInfo(fileDialog.FileName);
            }
        }
        /// <summary>
        /// async void, so callers cannot await it. Failures inside the worker task surface at the
        /// await below and land in the catch, which hides the loading indicator and shows the Key11
        /// tip.
        /// </summary>
        public override async void AddFileWithVideoInfo(string fileName)
        {
            try
            {
                IsLoading = Visibility.Visible;
                if (string.IsNullOrEmpty(fileName))
                {
                    await ShowUserTipHelper.ShowTrue(GetXamlResources.GetXamlString("Key199"), "VideoCompression");
                    return;
                }
                // Probing and thumbnail conversion run on a thread-pool thread, so the UI stays
                // responsive while FFmpegHelper reads the file. A path that does not exist ends
                // the task silently.
                await Task.Run(async () =>
                {
                    FileInfo fileInfo = new FileInfo(fileName);
                    if (fileInfo.Exists)
                    {
                        var newMedia = new MediaInfo();
                        newMedia.FileName = fileInfo.Name;
                        MediaInfo ret = FFmpegHelper.GetVideoMsg(fileName);
                        // When probing yields no audio decode formats, a single placeholder entry
                        // with a localized name is inserted and selected. ListAudioDecodeFormat is
                        // therefore never left null or empty.
                        if (ret.ListAudioDecodeFormat == null || ret.ListAudioDecodeFormat.Count == 0)
                        {
                            ret.ListAudioDecodeFormat = new List<FFMpegCore.AudioDecodeFormatType>()
                            {
                                new FFMpegCore.AudioDecodeFormatType(){ TypeName = GetXamlResources.GetXamlString("Key8") }, 
                            };
                            ret._AudioDecodeFormatType = ret.ListAudioDecodeFormat[0];
                        }
                        if (ret.IsValidMediaFile)
                        {
                            ret.PreviewImg = BitmapTool.ToBitmapImage(ret.Preview);
                            // MediaInfoItem and OutPutFileName are bound to the view, so they are
                            // assigned through the dispatcher rather than from the worker thread.
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                MediaInfoItem = ret;
                                // Default output name is the source base name plus a 14-digit
                                // local timestamp down to the second. For example, clip.mp4
                                // becomes clip_ followed by year, month, day, hour, minute and
                                // second digits.
                                OutPutFileName = System.IO.Path.GetFileNameWithoutExtension(fileName) + "_" + DateTime.Now.ToString("yyyyMMddHHmmss");
                            });
                        }
                        else
                        {
                            await ShowUserTipHelper.ShowTrue(GetXamlResources.GetXamlString("Key9") + ret.FileName + GetXamlResources.GetXamlString("Key10"), "VideoCompression");
                        }
                    }
                });
                IsLoading = Visibility.Collapsed;
            }
            catch (Exception)
            {
                IsLoading = Visibility.Collapsed;
                await ShowUserTipHelper.ShowTrue(GetXamlResources.GetXamlString("Key11"), "VideoCompression");
            }
        }
        /// <summary>
        /// With nothing loaded, or nothing executing, the view just closes. If ffmpeg is running,
        /// the user must confirm. OK kills the process and deletes the partial output, then closes.
        /// Cancel returns and leaves everything running. Any exception is swallowed, and the close
        /// action is then skipped.
        /// </summary>
        private async void RemoveItemMethod()
        {
            {
                try
                {
                    if (this.MediaInfoItem != null)
                    {
                        if (this.MediaInfoItem.IsExecutingInFFmpeg)
                        {
                            if (MessageBox.Show(GetXamlResources.GetXamlString("Key164"), GetXamlResources.GetXamlString("Key78"), MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK)
                            {
                                if (this.MediaInfoItem.mNewClassVideo != null)
                                {
                                    ((NewClassVideo)this.MediaInfoItem.mNewClassVideo).AbortProcessKill();

                                    // File.Delete does not throw when the file does not exist yet,
                                    // so aborting before any output was written still reaches the
                                    // close call.
                                    System.IO.File.Delete(this.MediaInfoItem.OutPutFilePtah);
                                }
                            }
                            else
                                return;
                        }
                        this.CloseAction?.Invoke();
                    }
                    else
                        this.CloseAction?.Invoke();
                }
                catch (Exception) { }
            }
        }
        private void FFmpegHelper_OnProcessChanged(TimeSpan obj)
        {

        }

        public int UserTime { get; set; }
        /// <summary>
        /// Counts each successful conversion and broadcasts an empty NotificationMessage on the
        /// MvvmLight default messenger, so any registered recipient is told that a use was
        /// recorded.
        /// </summary>
        private void AddUserTimeOnece()
        {
            UserTime++;
            Messenger.Default.Send(new NotificationMessage(""));
        }

        /// <summary>
        /// Validation runs in a fixed order: an item in a usable state, then an existing export
        /// root, then a non-blank name, a free target path, and finally not already running or
        /// finished. Each refusal shows a warning toast and changes no state.
        /// </summary>
        public async void ConvertCompress()
        {
            if (this.MediaInfoItem == null || this.MediaInfoItem.StateInFFmepg == MediaInfo.VideoStateInFFmepg.Failed)
            {
                ToastView.Show(GetXamlResources.GetXamlString("Key203") ?? "", ToastIcons.Warning);
                return;
            }
            // The export root is created before the name checks, so even an attempt that is then
            // refused leaves this folder in place.
            if (!Directory.Exists(ExportCustomPath))
            {
                Directory.CreateDirectory(ExportCustomPath);
            }
            // Trim turns a whitespace-only name such as "  " into "", which is rejected here. The
            // trimmed value is written back so the collision check and the job use the same name.
            if (string.IsNullOrEmpty(OutPutFileName.Trim()))
            {
                ToastView.Show(GetXamlResources.GetXamlString("Key194") + "！", ToastIcons.Warning);
                return;
            }
            OutPutFileName = OutPutFileName.Trim();
            // The path must match the one AudioConvertClipItem writes to, or the collision check
            // would test the wrong file. For example, root Out, name clip_x and source extension
            // .mp4 give Out\Compress\clip_x.mp4.
            string path = System.IO.Path.Combine(ExportCustomPath, "Compress", OutPutFileName + MediaInfoItem.FileInfo.Extension);
            if (File.Exists(path))
            {
                ToastView.Show(GetXamlResources.GetXamlString("Key195") + "！", ToastIcons.Warning);
                return;
            }
            if (this.MediaInfoItem.StateInFFmepg == MediaInfo.VideoStateInFFmepg.Executing)
            {
                ToastView.Show(GetXamlResources.GetXamlString("Key196") + "！", ToastIcons.Warning);
                return;
            }
            if (this.MediaInfoItem.StateInFFmepg == MediaInfo.VideoStateInFFmepg.Executed)
            {
                ToastView.Show(GetXamlResources.GetXamlString("Key197") + "！", ToastIcons.Warning);
                return;
            }
            try
            {
                // Nothing is queued or flagged when OpenVipView returns false.
                bool open = await OpenVipView("ToolCabinetMain");
                if (!open) return;

                // ProceedConvert is a shared flag raised for the whole run. It is lowered again by
                // the catch below or by Tq_Monitor once the queue drains.
                VideoEnumClass.Instance.ProceedConvert = true;
                // Removing before adding keeps exactly one subscription when export is triggered
                // more than once on the same instance.
                FFmpegHelper.OnProcessChanged -= FFmpegHelper_OnProcessChanged;
                FFmpegHelper.OnProcessChanged += FFmpegHelper_OnProcessChanged;

                // Each export gets its own queue and NewClassVideo, both stored on the item.
                // RemoveItemMethod reaches the running process through that NewClassVideo, and the
                // status handler attached later is bound to this instance only.
                TaskQueue taskQueue = new TaskQueue();
                taskQueue.MaxThreadCount = 2;
                taskQueue.MinThreadCount = 0;
                taskQueue.Monitor += Tq_Monitor;
                MediaInfoItem.mTaskQueue = taskQueue;
                this.MediaInfoItem.mNewClassVideo = new NewClassVideo();

                // Only an item in the Noting state is queued. The earlier checks have already
                // turned away Failed, Executing and Executed items.
                if (MediaInfoItem.StateInFFmepg == MediaInfo.VideoStateInFFmepg.Noting)
                {
                    MediaInfoItem.mTaskItem = taskQueue.Add(new TaskAction((p) =>
                    {
                        AudioConvertClipItem(MediaInfoItem);
                    }), 0);
                };
            }
            catch (Exception)
            {
                FFmpegHelper.OnProcessChanged -= FFmpegHelper_OnProcessChanged;
                VideoEnumClass.Instance.ProceedConvert = false;
            }
        }

        /// <summary>
        /// Fires when the queue reports activity. Once no task is pending and no worker thread is
        /// busy, the progress subscription is dropped and the shared ProceedConvert flag is
        /// cleared.
        /// </summary>
        private void Tq_Monitor(object sender, EventArgs e)
        {
            var taskQueue = sender as TaskQueue;
            if (taskQueue != null)
                if (taskQueue.CurrentTaskCount + taskQueue.CurrentThreadCount == 0)
                {
                    FFmpegHelper.OnProcessChanged -= FFmpegHelper_OnProcessChanged;
                    VideoEnumClass.Instance.ProceedConvert = false;
                }
        }
        /// <summary>
        /// Runs as the single job queued by ConvertCompress. It resets the dialog texts, resolves
        /// the output path, builds the command, marks the item Executing and wires the completion
        /// handler. It then shows the LoadView and starts ffmpeg.
        /// </summary>
        private void AudioConvertClipItem(MediaInfo videoIdle)
        {
            IsSuccess = false;
            MigrationText = GetXamlResources.GetXamlString("Key161");
            ButtonText = GetXamlResources.GetXamlString("Cancel");

            // The source is rechecked because it may have been moved or deleted after probing. In
            // that case the item is marked Failed and the Key205 toast is shown.
            if (File.Exists(videoIdle.FileInfo.FullName))
            {
                string outputFilePath = Path.Combine(ExportCustomPath, "Compress");
                string outputFileName = Path.Combine(outputFilePath, OutPutFileName + videoIdle.FileInfo.Extension);
                if (!Directory.Exists(outputFilePath))
                {
                    Directory.CreateDirectory(outputFilePath);
                }
                // The output path is stored on the item because RemoveItemMethod deletes it on
                // abort and the completion handler opens it.
                videoIdle.OutPutFilePtah = outputFileName;

                string inputFileName = videoIdle.FileSourcePath;
                AnalysisReportHelper.Report_FileFormat("视频压缩");
                string command = VideoConvertGIFFunction.Instance.ReturnToCompressFFmepgCMD(inputFileName, outputFileName, CompressionRatio, "");
                // Set before the process starts, so a repeated export during the run is refused by
                // the Executing check in ConvertCompress.
                videoIdle.StateInFFmepg = MediaInfo.VideoStateInFFmepg.Executing;
                try
                {
                    videoIdle.StartProgress();
                    var classVideo = (NewClassVideo)videoIdle.mNewClassVideo;
                    // Success marks the item Executed, counts the use, switches the dialog texts
                    // and offers the output file. Any other status marks it Failed. IsSuccess and
                    // IsStartProgress are set after either outcome, so they signal that the run
                    // ended, not that it succeeded.
                    classVideo.ConvertStatusChanged += (object send, VideoFFmepgConvert e) =>
                    {
                        if (e == VideoFFmepgConvert.Executed)
                        {
                            videoIdle.StateInFFmepg = MediaInfo.VideoStateInFFmepg.Executed;
                            AddUserTimeOnece();
                            MigrationText = GetXamlResources.GetXamlString("Key162");
                            ButtonText = GetXamlResources.GetXamlString("Determine");
                            this.OpenOutPutFileSelectMethod(MediaInfoItem?.OutPutFilePtah);
                        }
                        else
                        {
                            videoIdle.StateInFFmepg = MediaInfo.VideoStateInFFmepg.Failed;
                        }
                        IsSuccess = true;
                        videoIdle.IsStartProgress = true;
                    };
                    videoIdle.SimulateProgressBar(videoIdle.progress);
                    // The LoadView is a WPF control, so it is created on the UI thread. Its dialog
                    // result is not awaited, so the conversion below starts while the dialog is
                    // open.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        LoadView loadView = new LoadView(this);
                        HandyControl.Controls.Dialog.Show(loadView, "VideoCompression").GetResultAsync<bool>();
                    });
                    
                    classVideo.NewVideoFormatConvert(command, 180);
                }
                catch (Exception ex)
                {
                    videoIdle.StateInFFmepg = MediaInfo.VideoStateInFFmepg.Failed;
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        ToastView.Show(GetXamlResources.GetXamlString("Key204") + "！", ToastIcons.Warning);
                    });
                }
            }
            else
            {
                videoIdle.StateInFFmepg = MediaInfo.VideoStateInFFmepg.Failed;
                Application.Current.Dispatcher.Invoke(() =>
                {
                    ToastView.Show(GetXamlResources.GetXamlString("Key205") + "！", ToastIcons.Warning);
                });
            }
        }
    }

    /// <summary>
    /// Denoising counterpart of the compression model. Output goes to
    /// ExportCustomPath\VideoDenoising, and validation happens in ExportFileMethod before
    /// ConvertCompress queues the job.
    /// </summary>
    public class VideoDenoisingViewModel : VideoViewModelBase, IVideoFunction
    {
        public string OutPutFileName { get => _outPutFileName; set { if (_outPutFileName != value) { _outPutFileName = value; RaisePropertyChanged(() => OutPutFileName); } } }

        private Visibility _IsLoading;
        public Visibility IsLoading { get => _IsLoading; set { if (_IsLoading != value) { _IsLoading = value; RaisePropertyChanged("IsLoading"); } } }
        private MediaInfo _mediaInfoItem;
        public MediaInfo MediaInfoItem
        {
            get => _mediaInfoItem;
            set
            {
                if (this._mediaInfoItem != value)
                {
                    this._mediaInfoItem = value;
                    RaisePropertyChanged(() => MediaInfoItem);
                }
            }
        }

        public ICommand ClearTextBoxCommand { get; set; }
        private string _outPutFileName = " ";

        public VideoDenoisingViewModel()
        {
            ClearTextBoxCommand = new RelayCommand(ClearTextBoxMethod);
            ConvertCommand = new RelayCommand(ExportFileMethod);
            TipCloseCommand = new RelayCommand(TipCloseMethod);
        }

        private void ClearTextBoxMethod()
        {
            OutPutFileName = "";
        }
        /// <summary>
        /// Same confirmation and abort flow as the compression close handler. Here an exception
        /// falls out of the try to the final close call, so the view still closes after an error.
        /// </summary>
        private void TipCloseMethod()
        {
            try
            {
                if (this.MediaInfoItem != null)
                {
                    if (this.MediaInfoItem.IsExecutingInFFmpeg)
                    {
                        if (MessageBox.Show(GetXamlResources.GetXamlString("Key202"), GetXamlResources.GetXamlString("Key78"), MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK)
                        {
                            if (this.MediaInfoItem.mNewClassVideo != null)
                            {
                                ((NewClassVideo)this.MediaInfoItem.mNewClassVideo).AbortProcessKill();

                                System.IO.File.Delete(this.MediaInfoItem.OutPutFilePtah);
                            }
                        }
                        else
                            return;
                    }
                    this.CloseAction?.Invoke();
                    return;
                }
            }
            catch (Exception) { }

            this.CloseAction?.Invoke();
        }
        /// <summary>
        /// Same probe flow as the compression model, with tips shown under the VideoDenoising
        /// dialog token. This version does not touch IsLoading.
        /// </summary>
        public override async void AddFileWithVideoInfo(string fileName)
        {
            try
            {
                if (string.IsNullOrEmpty(fileName))
                {
                    await ShowUserTipHelper.ShowTrue(GetXamlResources.GetXamlString("Key199"), "VideoDenoising");
                    return;
                }
                await Task.Run(async () =>
                {
                    FileInfo fileInfo = new FileInfo(fileName);
                    if (fileInfo.Exists)
                    {
                        var newMedia = new MediaInfo();
                        newMedia.FileName = fileInfo.Name;
                        MediaInfo ret = FFmpegHelper.GetVideoMsg(fileName);
                        if (ret.ListAudioDecodeFormat == null || ret.ListAudioDecodeFormat.Count == 0)
                        {
                            ret.ListAudioDecodeFormat = new List<FFMpegCore.AudioDecodeFormatType>()
                            {
                                new FFMpegCore.AudioDecodeFormatType(){ TypeName = GetXamlResources.GetXamlString("Key8") },
                            };
                            ret._AudioDecodeFormatType = ret.ListAudioDecodeFormat[0];
                        }
                        if (ret.IsValidMediaFile)
                        {
                            ret.PreviewImg = BitmapTool.ToBitmapImage(ret.Preview);
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                MediaInfoItem = ret;
                                OutPutFileName = System.IO.Path.GetFileNameWithoutExtension(fileName) + "_" + DateTime.Now.ToString("yyyyMMddHHmmss");
                            });
                        }
                        else
                        {
                            await ShowUserTipHelper.ShowTrue(GetXamlResources.GetXamlString("Key9") + ret.FileName + GetXamlResources.GetXamlString("Key10"), "VideoDenoising");
                        }
                    }
                });
            }
            catch (Exception)
            {
                await ShowUserTipHelper.ShowTrue(GetXamlResources.GetXamlString("Key11"), "VideoDenoising");
            }
        }

        /// <summary>
        /// Performs every precondition check before handing off to ConvertCompress. Each failed
        /// check shows a warning toast and returns.
        /// </summary>
        private void ExportFileMethod()
        {
            if (this.MediaInfoItem == null || this.MediaInfoItem.StateInFFmepg == MediaInfo.VideoStateInFFmepg.Failed)
            {
                ToastView.Show(GetXamlResources.GetXamlString("Key203") ?? "", ToastIcons.Warning);
                return;
            }
            if (!Directory.Exists(ExportCustomPath))
            {
                Directory.CreateDirectory(ExportCustomPath);
            }
            if (string.IsNullOrEmpty(OutPutFileName.Trim()))
            {
                ToastView.Show(GetXamlResources.GetXamlString("Key194") + "！", ToastIcons.Warning);
                return;
            }
            OutPutFileName = OutPutFileName.Trim();
            // Collision is checked in the VideoDenoising subfolder, the same folder
            // AudioDenoisingItem builds its path from.
            string path = System.IO.Path.Combine(ExportCustomPath, "VideoDenoising", OutPutFileName + MediaInfoItem.FileInfo.Extension);
            if (File.Exists(path))
            {
                ToastView.Show(GetXamlResources.GetXamlString("Key195") + "！", ToastIcons.Warning);
                return;
            }
            if (this.MediaInfoItem.StateInFFmepg == MediaInfo.VideoStateInFFmepg.Executing)
            {
                ToastView.Show(GetXamlResources.GetXamlString("Key198") + "！", ToastIcons.Warning);
                return;
            }
            if (this.MediaInfoItem.StateInFFmepg == MediaInfo.VideoStateInFFmepg.Executed)
            {
                ToastView.Show(GetXamlResources.GetXamlString("Key197") + "！", ToastIcons.Warning);
                return;
            }
            // ConvertCompress in this class repeats none of these checks and dereferences
            // MediaInfoItem directly, so it relies on this method having passed them.
            ConvertCompress();
        }

        /// <summary>
        /// Reports the progress time as whole seconds, truncating, so 90.7 seconds becomes 90. The
        /// item is bound to the view, so RestTime is written through the dispatcher.
        /// </summary>
        private void FFmpegHelper_OnProcessChanged(TimeSpan obj)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                this.MediaInfoItem.RestTime = (int)obj.TotalSeconds;
            });
        }

        public int UserTime { get; set; }
        private void AddUserTimeOnece()
        {
            UserTime++;
            Messenger.Default.Send(new NotificationMessage(""));
        }

        /// <summary>
        /// Same gate, flag, subscription and queue setup as the compression model, but the queued
        /// job is AudioDenoisingItem, which reads MediaInfoItem itself instead of taking it as an
        /// argument.
        /// </summary>
        public async void ConvertCompress()
        {
            try
            {
                bool open = await OpenVipView("ToolCabinetMain");
                if (!open) return;

                VideoEnumClass.Instance.ProceedConvert = true;
                FFmpegHelper.OnProcessChanged -= FFmpegHelper_OnProcessChanged;
                FFmpegHelper.OnProcessChanged += FFmpegHelper_OnProcessChanged;

                TaskQueue taskQueue = new TaskQueue();
                taskQueue.MaxThreadCount = 2;
                taskQueue.MinThreadCount = 0;
                taskQueue.Monitor += Tq_Monitor;
                MediaInfoItem.mTaskQueue = taskQueue;
                this.MediaInfoItem.mNewClassVideo = new NewClassVideo();

                if (MediaInfoItem.StateInFFmepg == MediaInfo.VideoStateInFFmepg.Noting)
                {
                    MediaInfoItem.mTaskItem = taskQueue.Add(new TaskAction((p) =>
                    {
                        AudioDenoisingItem();
                    }), 0);
                };
            }
            catch (Exception)
            {
                FFmpegHelper.OnProcessChanged -= FFmpegHelper_OnProcessChanged;
                VideoEnumClass.Instance.ProceedConvert = false;
            }
        }

        private void Tq_Monitor(object sender, EventArgs e)
        {
            var taskQueue = sender as TaskQueue;
            if (taskQueue != null)
                if (taskQueue.CurrentTaskCount + taskQueue.CurrentThreadCount == 0)
                {
                    FFmpegHelper.OnProcessChanged -= FFmpegHelper_OnProcessChanged;
                    VideoEnumClass.Instance.ProceedConvert = false;
                }
        }
        /// <summary>
        /// Works on the current MediaInfoItem rather than a captured parameter, so the item must
        /// not be replaced while the job runs.
        /// </summary>
        private void AudioDenoisingItem()
        {
            IsSuccess = false;
            MigrationText = GetXamlResources.GetXamlString("Key201");
            ButtonText = GetXamlResources.GetXamlString("Cancel");
            // ExportCustomPath is read once into a local, so the directory check, the creation and
            // the output path all use the same root.
            string exportCustomPath = ExportCustomPath;

            if (File.Exists(MediaInfoItem.FileInfo.FullName))
            {
                // Built by string concatenation rather than Path.Combine. For example, root Out,
                // name clip_x and extension .mp4 give Out\VideoDenoising\clip_x.mp4, matching the
                // collision check in ExportFileMethod.
                string outputFileName = exportCustomPath + "\\VideoDenoising\\" + OutPutFileName + MediaInfoItem.FileInfo.Extension;
                if (!Directory.Exists(exportCustomPath + "\\VideoDenoising\\"))
                {
                    Directory.CreateDirectory(exportCustomPath + "\\VideoDenoising\\");
                }
                MediaInfoItem.OutPutFilePtah = outputFileName;

                AnalysisReportHelper.Report_FileFormat("视频降噪");
                // The command takes the stored output path, so the file ffmpeg writes is the one
                // RemoveItemMethod-style cleanup deletes on abort.
                string command = VideoConvertGIFFunction.Instance.ReturnToDenoiseFFmepgCMD(MediaInfoItem.FileSourcePath, MediaInfoItem.OutPutFilePtah);
                MediaInfoItem.StateInFFmepg = MediaInfo.VideoStateInFFmepg.Executing;
                try
                {
                    MediaInfoItem.StartProgress();
                    var classVideo = (NewClassVideo)MediaInfoItem.mNewClassVideo;
                    // Same completion rules as compression: Executed counts a use and offers the
                    // file, anything else marks Failed, and IsSuccess is raised after either
                    // outcome.
                    classVideo.ConvertStatusChanged += (object send, VideoFFmepgConvert e) =>
                    {
                        if (e == VideoFFmepgConvert.Executed)
                        {
                            MediaInfoItem.StateInFFmepg = MediaInfo.VideoStateInFFmepg.Executed;
                            AddUserTimeOnece();
                            MigrationText = GetXamlResources.GetXamlString("Key206");
                            ButtonText = GetXamlResources.GetXamlString("Determine");
                            this.OpenOutPutFileSelectMethod(MediaInfoItem?.OutPutFilePtah);
                        }
                        else
                        {
                            MediaInfoItem.StateInFFmepg = MediaInfo.VideoStateInFFmepg.Failed;
                        }
                        IsSuccess = true;
                        MediaInfoItem.IsStartProgress = true;
                    };
                    MediaInfoItem.SimulateProgressBar(MediaInfoItem.progress);
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        LoadView loadView = new LoadView(this);
                        HandyControl.Controls.Dialog.Show(loadView, "VideoDenoising").GetResultAsync<bool>();
                    });
                    // Starts the process only after the status handler is attached and the dialog
                    // is on screen, so a fast completion still reaches the handler.
                    classVideo.NewVideoFormatConvert(command, 180);
                }
                catch (Exception ex)
                {
                    MediaInfoItem.StateInFFmepg = MediaInfo.VideoStateInFFmepg.Failed;
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        ToastView.Show(GetXamlResources.GetXamlString("Key204") + "！", ToastIcons.Warning);
                    });
                }

            }
            else
            {
                MediaInfoItem.StateInFFmepg = MediaInfo.VideoStateInFFmepg.Failed;
                Application.Current.Dispatcher.Invoke(() =>
                {
                    ToastView.Show(GetXamlResources.GetXamlString("Key205") + "！", ToastIcons.Warning);
                });
            }
        }

    }
}
