/*
 * Keeps the list of videos to compress and runs their compression through FFmpeg. Dropped files
 * are probed on a worker thread, and the list is changed only through the UI dispatcher.
 * LoadedMethod must run before a batch, since it sets the default format, ratio and bitrate that
 * each task reads. ConvertCompress puts every item that has never been queued on a TaskQueue that
 * runs at most two conversions at a time, and each task writes its output into a "Compress"
 * subfolder of the export folder. A static FFmpegHelper progress event and the shared
 * ProceedConvert flag stay set until Tq_Monitor sees the queue idle, and removing an item stops
 * its converter.
 */
using FFmpegCurrent.Enum;
using FFmpegTool;
using FormatFactoryModel;
using FormatFactoryModel.ClassEntity;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using HandyControl.Controls;
using HandyControl.Tools.Extension;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using WMMediaPlayer.Control;
using WMMediaPlayer.Util;

namespace WMMediaPlayer.ViewModel
{
    /// <summary>
    /// 视频压缩
    /// </summary>
    public class CompressViewModel : VideoViewModelBase
    {

        /// <summary>
        /// 选择视频
        /// </summary>
        public FormatFactoryModel.MediaInfo _SelectedVideoInfo { get; set; }
        /// <summary>
        /// Raises change notification only through this wrapper; writing the public
        /// _SelectedVideoInfo directly notifies no binding.
        /// </summary>
        public FormatFactoryModel.MediaInfo SelectedVideoInfo
        {
            get
            {
                return _SelectedVideoInfo;
            }
            set
            {
                _SelectedVideoInfo = value;
                RaisePropertyChanged(nameof(SelectedVideoInfo));
            }
        }

        /// <summary>
        /// Holds the output format choice. AudioConvertClipItem writes ".mp4" only when its Name is
        /// exactly "MP4"; any other value, or null, keeps the source file's extension.
        /// </summary>
        AudioOutPutCode _VideoEncoding;
        /// <summary>
        /// 视频编码
        /// </summary>
        public AudioOutPutCode VideoEncoding
        {
            get
            {
                return _VideoEncoding;
            }
            set
            {
                _VideoEncoding = value;
                RaisePropertyChanged(nameof(VideoEncoding));
            }
        }

        /// <summary>
        /// If its Name equals the Key48 resource string, each item's own VideoBitRateString is
        /// used; otherwise the Name itself becomes the target bitrate.
        /// </summary>
        AudioBitRate _BitRate;

        /// <summary>
        /// f:Name="CmBit" ItemsSource="{Binding VideoBitRates}"
        /// f:Name="CmBit" SelectedValue="{Binding BitRate}"
        /// </summary>
        public AudioBitRate BitRate
        {
            get
            {
                return _BitRate;
            }
            set
            {
                _BitRate = value;
                RaisePropertyChanged(nameof(BitRate));
            }
        }


        /// <summary>
        /// Its Name is passed to the command builder as the compression ratio, and a blank or null
        /// value falls back to "23".
        /// </summary>
        AudioOutPutCode _CompressProportion;

        /// <summary>
        ///  f:Name="CmProportion" ItemsSource="{Binding Proportions}"
        /// f:Name="CmProportion" SelectedValue="{Binding CompressProportion}"
        /// </summary>
        public AudioOutPutCode CompressProportion
        {
            get
            {
                return _CompressProportion;
            }
            set
            {
                _CompressProportion = value;
                RaisePropertyChanged(nameof(CompressProportion));
            }
        }

        //集合通知
        public ObservableCollection<AudioOutPutCode> VideoClearnes { get; set; } = new ObservableCollection<AudioOutPutCode>();


        /// <summary>
        /// 视频信息
        /// </summary>
        public ObservableCollection<MediaInfo> VideoInfos { get; set; } = new ObservableCollection<MediaInfo>();

        /// <summary>
        /// 判断视频信息是否为空
        /// </summary>
        public bool IsVideoInfosNULL
        {
            get
            {
                // Returns true when VideoInfos holds at least one item. It has no setter, so bound
                // views learn of changes only from the explicit RaisePropertyChanged calls after
                // adds and removals.
                return VideoInfos.Count() > 0;
            }
        }

        /// <summary>
        /// 删除某项信息
        /// </summary>
        public ICommand RemoveItemCommand { get; set; }

        /// <summary>
        /// 视频音频压缩
        /// </summary>
        public CompressViewModel()
        {
            // Each command forwards to a method below: RemoveItemCommand gets the MediaInfo given
            // as command parameter, and DropCommand gets the drag event arguments.
            LoadedCommand = new RelayCommand(LoadedMethod);
            ConvertCommand = new RelayCommand(ConvertCompress);
            RemoveItemCommand = new RelayCommand<MediaInfo>(RemoveItemMethod);
            DropCommand = new RelayCommand<DragEventArgs>(DropMethod);
        }


        /// <summary>
        /// 初始化
        /// </summary>
        public void LoadedMethod()
        {
            

            // Replaces the collection instance instead of filling it, so the notification below is
            // what makes bindings pick up the new list.
            VideoClearnes = new ObservableCollection<AudioOutPutCode>
            {
                new AudioOutPutCode
                {
                    Description="MP4",
                    Name="MP4",
                },
                new AudioOutPutCode
                {
                    Description=GetXamlResources.GetXamlString("Key49"),
                    Name=GetXamlResources.GetXamlString("Key49"),
                },
            };

            RaisePropertyChanged(nameof(VideoClearnes));
            RaisePropertyChanged(nameof(VideoBitRates));

            // Defaults to the second entry (Key49), so output keeps the source extension unless
            // the user picks MP4.
            VideoEncoding = VideoClearnes[1];

            // Indexes directly, so Proportions must already hold at least two entries and
            // VideoBitRates at least one when this runs, or the indexer throws here.
            CompressProportion = Proportions[1];

            BitRate = VideoBitRates[0];
        }


        /// <summary>
        /// 拖动文件到界面
        /// </summary>
        /// <param name="dragEvent"></param>
        public async void DropMethod(DragEventArgs dragEvent)
        {
            try
            {
                // Only file drops are handled; any other drag data is ignored.
                if (dragEvent.Data.GetDataPresent(DataFormats.FileDrop))//文件拖拽
                {
                    var files = dragEvent.Data.GetData(DataFormats.FileDrop) as string[];
                    // Only the last path is used, so dropping several files adds one of them. A
                    // name that fails VideoFormatRegx is ignored silently, and any exception is
                    // swallowed by the empty catch.
                    if (files.Length == 0) { return; }//拖动的文件路径
                    var fileName = files[files.Length - 1];//加载最后一个文件

                    if (VideoFormatRegx.IsMatch(fileName))
                    {
                        // Probing runs on a thread-pool thread so the UI stays responsive;
                        // AddFileWithVideoInfo sends every collection change back through the
                        // dispatcher.
                        await Task.Run(() =>
                        {
                            AddFileWithVideoInfo(fileName);
                        });
                    }
                }
            }
            catch (Exception)
            {

            }
        }


        /// <summary>
        /// 传入音频信息
        /// </summary>
        /// <param name="fileName"></param>
        public override void AddFileWithVideoInfo(string fileName)
        {
            try
            {
                // Returns before IsVideoInfosNULL is re-announced, as does a path whose file does
                // not exist.
                if (string.IsNullOrEmpty(fileName))
                { return; }

                FileInfo mVideoInfo = new FileInfo(fileName);
                if (mVideoInfo.Exists)
                {
                    // A placeholder holding only the file name is shown at once while GetVideoMsg
                    // probes the file, and is later replaced or removed.
                    var mediaInfo = new MediaInfo
                    {
                        FileName = mVideoInfo.Name            //文件名字
                    };

                    // Dispatcher.Invoke is synchronous, so the placeholder is in the list before
                    // probing starts and before either later Remove can run.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        VideoInfos.Add(mediaInfo);
                    });

                    var ret = FFmpegHelper.GetVideoMsg(fileName);

                    // When the probe reports no audio tracks, one entry labelled with Key8 is
                    // inserted and selected, so the audio choice is never empty.
                    if (ret.ListAudioDecodeFormat == null || ret.ListAudioDecodeFormat.Count == 0)
                    {
                        ret.ListAudioDecodeFormat = new List<FFMpegCore.AudioDecodeFormatType>
                        { 
                            new
                             FFMpegCore.AudioDecodeFormatType
                            {
                                TypeName=GetXamlResources.GetXamlString("Key8"),
                            }
                        };
                        ret._AudioDecodeFormatType = ret.ListAudioDecodeFormat[0];
                    }

                    // A valid file gets its preview converted inside the dispatcher call and is
                    // appended before the placeholder is removed, so the finished entry lands at
                    // the end of the list.
                    if (ret.IsValidMediaFile)
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                           
                            ret.PreviewImg = BitmapTool.ToBitmapImage(ret.Preview);
                            VideoInfos.Add(ret);
                            VideoInfos.Remove(mediaInfo);
                        });
                    }
                    else
                    {
                        // Invoke with an async lambda returns at the lambda's first await, so this
                        // thread goes on without waiting for the Key9 + file name + Key10 dialog
                        // to close.
                        Application.Current.Dispatcher.Invoke(async () =>
                        {
                            VideoInfos.Remove(mediaInfo);
                            await Dialog.Show(new UserTipText(), "ToolCabinetMain").Initialize<UserTipTextViewModel>(v =>
                            {
                                v.TextTip= GetXamlResources.GetXamlString("Key9") + ret.FileName + GetXamlResources.GetXamlString("Key10");
                            }).GetResultAsync<bool>();
                        });
                    }
                }

                // Raised for every existing file, valid or not.
                RaisePropertyChanged(nameof(IsVideoInfosNULL));
            }
            catch (Exception)
            {
                // Any failure during probing or list updates shows the Key11 tip in the
                // "ToolCabinetMain" dialog host.
                Application.Current.Dispatcher.Invoke(async () =>
                {
                    await Dialog.Show(new UserTipText(), "ToolCabinetMain").Initialize<UserTipTextViewModel>(v =>
                    {
                        v.TextTip = GetXamlResources.GetXamlString("Key11");
                    }).GetResultAsync<bool>();
                });
            }
        }


        /// <summary>
        /// 删除某项
        /// </summary>
        /// <param name="item"></param>
        async private void RemoveItemMethod(MediaInfo item)
        {
            try
            {
                // A null item skips all cancellation but still reaches Remove, which then leaves
                // the list unchanged.
                if (item != null)
                {
                    //视频正在转换中。取消转换
                    if (item.IsExecutingInFFmpeg)
                    {
                        // Stopping a running conversion needs confirmation; any answer other than
                        // OK keeps both the item and its process.
                        var result = System.Windows.MessageBox.Show(GetXamlResources.GetXamlString("Key77"), GetXamlResources.GetXamlString("Key78"), MessageBoxButton.OKCancel, MessageBoxImage.Question);
                        if (result != MessageBoxResult.OK)
                        {
                            return;
                        }

                        // After the process is killed, the partly written output at OutPutFilePtah
                        // is deleted, and a failed delete is ignored.
                        if (item.mNewClassVideo != null)
                        {
                            ((NewClassVideo)(item.mNewClassVideo)).AbortProcessKill();
                            //转换没有完成删除文件--转换完成后删除文件不会有正在被其他进程使用的情况
                            try
                            {
                                File.Delete(item.OutPutFilePtah);
                            }
                            catch (Exception) { }
                        }
                    }
                    else
                    {
                        // An item that is not executing still has its converter aborted if one
                        // exists, but its output file is kept, so a finished result survives
                        // removal.
                        if (item.mNewClassVideo != null)
                        {
                            ((NewClassVideo)(item.mNewClassVideo)).AbortProcessKill();
                        }
                    }
                  
                }
                VideoInfos.Remove(item);
                RaisePropertyChanged(nameof(VideoInfos));
                // IsVideoInfosNULL has no notifying setter, so it is re-announced after every
                // removal.
                RaisePropertyChanged(nameof(IsVideoInfosNULL));
            }
            catch (Exception)
            {
                // Any failure during removal shows the Key99 tip.
                await Dialog.Show(new UserTipText(), "ToolCabinetMain").Initialize<UserTipTextViewModel>(v =>
                {
                    v.TextTip = GetXamlResources.GetXamlString("Key99");
                }).GetResultAsync<bool>();
            }
        }

        /// <summary>
        /// Receives FFmpeg progress as a TimeSpan and gives it to the first executing item in list
        /// order. Whole seconds are kept, so 83.9 s becomes RestTime 83. The search runs over a
        /// copy of the list.
        /// </summary>
        private void FFmpegHelper_OnProcessChanged(TimeSpan obj)
        {
            var video = VideoInfos.ToList().FirstOrDefault(v => v.IsExecutingInFFmpeg == true);
            if (video != null)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    video.RestTime = (int)obj.TotalSeconds;
                });
            }
        }

        /// <summary>
        /// Counts successful compressions in this view model. AddUserTimeOnece adds one and
        /// broadcasts an empty NotificationMessage on the default Messenger for any listener.
        /// </summary>
        public int UserTime { get; set; }

        private void AddUserTimeOnece()
        {
            UserTime += 1;
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send(new GalaSoft.MvvmLight.Messaging.NotificationMessage(""));
        }


        /// <summary>
        /// 开始压缩（多任务执行）FFMPEG múltiplas tarefas
        /// </summary>
        public async void ConvertCompress()
        {
            //实时输出剩余时间
            try
            {
                // When this check resolves false, nothing is queued and the flag and event
                // subscription stay as they were.
                if (!await OpenVipView("ToolCabinetMain")) { return; }

                // Stays true for the whole batch; Tq_Monitor or the catch below resets it.
                VideoEnumClass.Instance.ProceedConvert = true;

                //这种方式会让OnProcessChanged事件重复执行
                //无法在process创建时添加事件 只能不断地取消以前的事件
                FFmpegHelper.OnProcessChanged -= FFmpegHelper_OnProcessChanged;
                // Removing a delegate that is not subscribed does nothing, so this pair leaves
                // exactly one subscription of this handler on the static event, however often a
                // batch starts.
                FFmpegHelper.OnProcessChanged += FFmpegHelper_OnProcessChanged;

                // Each call makes its own queue; MaxThreadCount 2 caps how many conversions run at
                // the same time.
                var tq = new WMMediaPlayer.Util.TaskQueue();
                tq.MaxThreadCount = 2;
                tq.MinThreadCount = 0;
                tq.Monitor += Tq_Monitor;

                // Only items never queued get a fresh converter and the shared queue, so finished,
                // failed or earlier queued items are not run again and a running item keeps the
                // converter that removing it stops.
                foreach (var item in VideoInfos)
                {
                    if (item.StateInFFmepg == MediaInfo.VideoStateInFFmepg.Noting && item.mTaskItem == null)
                    {
                        // The queue and a fresh converter are attached before Add, so both the
                        // task and RemoveItemMethod find the converter on the item.
                        item.mTaskQueue = tq;
                        item.mNewClassVideo = new NewClassVideo();
                        //未转换的加入任务队列中
                        item.mTaskItem = tq.Add(delegate (object p)
                        {
                            // A foreach variable is new on each iteration in C# 5 and later, so
                            // each task compresses its own item rather than the last one.
                            AudioConvertClipItem(item);
                        }, 0);
                    }
                }
                // With nothing queued the queue never reports, so the batch ends here.
                Tq_Monitor(tq, EventArgs.Empty);

            }
            catch (Exception)
            {
                // Undoes the subscription and the flag, so a failed start leaves no batch marked
                // as running.
                FFmpegHelper.OnProcessChanged -= FFmpegHelper_OnProcessChanged;
                VideoEnumClass.Instance.ProceedConvert = false;
            }
        }

        private void Tq_Monitor(object sender, EventArgs e)
        {
            //序号.总任务数.总执行数.当前任务数.当前执行数.线程池数.线程数.状态            
            TaskQueue taskQueue = sender as TaskQueue;
            if (taskQueue != null)
            {
                // The batch counts as finished only when no task waits and no thread runs; for
                // example 0 queued + 1 running = 1 keeps the progress handler attached.
                if (taskQueue.CurrentTaskCount + taskQueue.CurrentThreadCount == 0)
                {
                    FFmpegHelper.OnProcessChanged -= FFmpegHelper_OnProcessChanged;
                    VideoEnumClass.Instance.ProceedConvert = false;
                }
            }
        }

        /// <summary>
        /// 音频裁剪方法
        /// </summary>
        /// <param name="videoIdle">Video De La Lista</param>
        private void AudioConvertClipItem(MediaInfo videoIdle)
        {
            // Output path example: source "D:\v\clip.avi", export folder "E:\out" and MP4 chosen
            // gives "E:\out\Compress\clip.mp4"; any other format gives "E:\out\Compress\clip.avi".
            var outputCustomDirectory = ExportCustomPath;//导出文件夹
            // A source file that no longer exists marks the item Failed without running FFmpeg.
            if (File.Exists(videoIdle.FileInfo.FullName))
            {
                if (Directory.Exists(ExportCustomPath))
                { //生成新的视频文件路径
                    var fileNameWithout = Path.GetFileNameWithoutExtension(videoIdle.FileInfo.Name);
                    var outPDic = Path.Combine(outputCustomDirectory, "Compress");//输出文件文件夹
                    var outFile = Path.Combine(outPDic, fileNameWithout);//输出文件
                    // With VideoEncoding null, the ?. yields null, which is not "MP4", so the
                    // source extension is kept.
                    outFile += VideoEncoding?.Name == "MP4" ? ".mp4" : videoIdle.FileInfo.Extension;//获取文件后缀
                                                                                                    //生成文件文件夹
                    if (!Directory.Exists(outPDic))
                    {
                        Directory.CreateDirectory(outPDic);
                    }

                    //转换完毕后地址
                    videoIdle.OutPutFilePtah = outFile;

                    //转换方法
                    string input = videoIdle.FileSourcePath;
                    //FFmpeg
                    string targetBitrate = BitRate?.Name == GetXamlResources.GetXamlString("Key48") ? videoIdle.VideoBitRateString : BitRate?.Name;
                    string proportion = CompressProportion?.Name.ToString();//压缩比例
                                                                            //Report
                    AnalysisReport.AnalysisReportHelper.Report_FileFormat("视频压缩");

                    // A blank ratio falls back to the literal "23"; targetBitrate is null when no
                    // BitRate is selected.
                    string param = VideoConvertGIFFunction.Instance.ReturnToCompressFFmepgCMD(input, outFile, (string.IsNullOrWhiteSpace(proportion) ? "23" : proportion), targetBitrate);
                    //转换中
                    videoIdle.StateInFFmepg = MediaInfo.VideoStateInFFmepg.Executing;
                    //转换类
                    try
                    {
                        // The status handler is attached before NewVideoFormatConvert starts, so
                        // the final status is not missed. Executed marks success and adds to
                        // UserTime, and any other status marks Failed; both paths then set
                        // IsStartProgress.
                        videoIdle.StartProgress();
                        var classVideo = (NewClassVideo)(videoIdle.mNewClassVideo);
                        classVideo.ConvertStatusChanged += (object send, VideoFFmepgConvert e) =>
                        {
                            if (e == VideoFFmepgConvert.Executed)
                            {
                                videoIdle.StateInFFmepg = MediaInfo.VideoStateInFFmepg.Executed;
                                AddUserTimeOnece();//添加一个压缩时间
                            }
                            else//不成功
                            {
                                videoIdle.StateInFFmepg = MediaInfo.VideoStateInFFmepg.Failed;
                            }
                            //开始任务
                            videoIdle.IsStartProgress = true;
                        };

                        videoIdle.SimulateProgressBar(videoIdle.progress);

                        // Runs on the item's own converter, the same object RemoveItemMethod
                        // aborts.
                        classVideo.NewVideoFormatConvert(param, 180d);
                    }
                    catch (Exception)
                    {
                        // An exception while starting marks the item Failed without going through
                        // the status handler.
                        videoIdle.StateInFFmepg = MediaInfo.VideoStateInFFmepg.Failed;
                    }
                }
                else
                {
                    // Only the Compress subfolder is created on demand, so a missing export folder
                    // fails the item without running FFmpeg.
                    videoIdle.StateInFFmepg = MediaInfo.VideoStateInFFmepg.Failed;
                    return;
                }
            }
            else
            {
                videoIdle.StateInFFmepg = MediaInfo.VideoStateInFFmepg.Failed;
            }
        }
    }
}
