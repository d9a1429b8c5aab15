/*
 * Backs a batch video format conversion screen. Dropped files are probed through FFmpegHelper and
 * queued in VideoInfos, while the output settings chosen in the view (container, codec,
 * resolution, frame rate, bitrate) are held as bindable properties. ConvertItem walks the queue
 * one row at a time. For each row it copies the current settings onto the MediaInfo with
 * ConvertAttribute, picks a free output path with CheckFileNames and awaits
 * FFmpegHelper.ConvertToVideoFormat. The IsStop flag is shared between that loop and the stop and
 * clear commands, which also fire FFmpegHelper.VideoConverterStopCallBack. Progress arrives
 * through FFmpegHelper.OnProcessChanged, which is attached at the start of ConvertItem's batch and
 * detached when its loop ends.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using HandyControl.Controls;
using HandyControl.Tools.Extension;
using Microsoft.WindowsAPICodePack.Dialogs;
using FormatFactoryModel;
using FormatFactoryModel.ClassEntity;
using Netpower.AppBase;
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FFmpegEnum;
using Hardcodet.Wpf.TaskbarNotification;
using FFMpegCore;
using FFmpegTool;
using GalaSoft.MvvmLight.Threading;
using WMMediaPlayer.Control;
using static Infrastructure.SmartFFmpeg;
using static WindowsAPICodePack.Enums.WindowsAPIEnum;
using WMMediaPlayer.AnalysisReport;
using Path = System.IO.Path;


namespace WMMediaPlayer.ViewModel
{
    public class FormatViewModel : VideoViewModelBase
    {
        #region 视频属性

        private VideoFormat _VideoFormat;
        private AudioDecodeFormatType _Resolution;
        private AudioDecodeFormatType _FrameRate;
        private AudioBitRate _BitRate;
        private VideoCodeFormat _VideoEncoding;
        /// <summary>
        /// Width and height are kept as strings. The Resolution setter fills them from a "W*H"
        /// entry name, and ConvertAttribute joins them back as "W*H" for the Key87 entry.
        /// </summary>
        private string newWidth;

        private string newHeight;


        /// <summary>
        /// Public backing property for SelectedVideoInfo; assigning it directly raises no change
        /// notification, unlike the SelectedVideoInfo setter.
        /// </summary>
        public MediaInfo _SelectedVideoInfo { get; set; }
        #endregion

        #region 相关属性

        /// <summary>
        /// 视频组件中选中的视频
        /// </summary>
        public MediaInfo SelectedVideoInfo
        {
            get { return _SelectedVideoInfo; }
            set
            {
                _SelectedVideoInfo = value;
                this.RaisePropertyChanged("SelectedVideoInfo");

            }
        }

        /// <summary>
        /// 视频格式
        /// </summary>
        public VideoFormat VideoFormat
        {
            get { return _VideoFormat; }
            set
            {
                _VideoFormat = value;
                this.RaisePropertyChanged("VideoFormat");
            }
        }

        /// <summary>
        /// 视频清晰度
        /// </summary>
        public AudioDecodeFormatType Resolution
        {
            get { return _Resolution; }
            set
            {
                _Resolution = value;
                // For any entry other than the Key1 one, the "W*H" pattern in TypeName is split
                // into NewWidth and NewHeight, so "1280*720" gives "1280" and "720". A name
                // without that pattern leaves both as empty strings, because the failed match's
                // groups are empty.
                if (Resolution.TypeName != GetXamlResources.GetXamlString("Key1"))
                {
                    Regex regex = new Regex(@"(\d+)\*(\d+)");
                    Match m = regex.Match(Resolution.TypeName);
                    NewWidth = m.Groups[1].Value;
                    NewHeight = m.Groups[2].Value;
                }
                else
                {
                    NewHeight = NewWidth = "";
                }

                this.RaisePropertyChanged("Resolution");

            }
        }

        /// <summary>
        /// 视频帧率
        /// </summary>
        public AudioDecodeFormatType FrameRate
        {
            get { return _FrameRate; }
            set
            {
                _FrameRate = value;
                this.RaisePropertyChanged("FrameRate");
            }
        }

        /// <summary>
        /// 视频比特率
        /// </summary>
        public AudioBitRate BitRate
        {
            get { return _BitRate; }
            set
            {
                _BitRate = value;
                this.RaisePropertyChanged("BitRate");
            }
        }

        /// <summary>
        /// 视频导出编码格式
        /// </summary>
        public VideoCodeFormat VideoEncoding
        {
            get { return _VideoEncoding; }
            set
            {
                _VideoEncoding = value;
                this.RaisePropertyChanged("VideoEncoding");
            }
        }

        /// <summary>
        /// 视频导出清晰度的宽
        /// </summary>
        public string NewWidth
        {
            get { return newWidth; }
            set
            {
                newWidth = value;
                this.RaisePropertyChanged("NewWidth");
            }
        }

        /// <summary>
        /// 视频导出清晰度的高
        /// </summary>
        public string NewHeight
        {
            get { return newHeight; }
            set
            {
                newHeight = value;
                this.RaisePropertyChanged("NewHeight");
            }
        }






        public ObservableCollection<MediaInfo> VideoInfos { get; set; } =
            new ObservableCollection<MediaInfo>();

        /// <summary>
        /// True when VideoInfos holds at least one item. It is not recalculated by itself, so every
        /// method here that changes the collection raises its change by name.
        /// </summary>
        public bool IsVideoInfosNULL
        {
            get { return VideoInfos.Count() > 0; }
        }

        public ICommand RemoveItemCommand { get; set; }
        public ICommand StopConvertCommand { get; set; }

        /// <summary>
        ///  视频转换是否暂停或者全部结束
        /// </summary>
        private bool IsStop { get; set; } = true;

        #endregion

        #region 初始化构造方法
        public FormatViewModel():base()
        {
            //应用实例那个地方已经占领了所有命令 我们需要重新注入一波
            LoadedCommand = new RelayCommand(LoadedMethod);
            ConvertCommand = new RelayCommand(ConvertItem);
            EmptyCommand = new RelayCommand(EmptyMethod);
            // RemoveItemCommand takes the row's MediaInfo as its command parameter.
            RemoveItemCommand = new RelayCommand<MediaInfo>(RemoveItemMethod);
            StopConvertCommand = new RelayCommand(StopConvertMethod);
            DropCommand = new RelayCommand<DragEventArgs>(DropMethod);
        }
        #endregion

        /// <summary>
        /// 视频拖拽（异步 避免 文件过大导致UI卡死）
        /// </summary>
        /// <param name="dragEvent"></param>
        public async void DropMethod(DragEventArgs dragEvent)
        {
            // Any exception, including a failed cast of the drop data, is swallowed, and the drop
            // is ignored.
            try
            {
                if (dragEvent.Data.GetDataPresent(DataFormats.FileDrop))
                {
                    var droppedFiles = (string[]) dragEvent.Data.GetData(DataFormats.FileDrop);
                    if (droppedFiles.Length == 0)
                    {
                        return;
                    }

                    // Only the last path of a multi-file drop is used, and only when it matches
                    // VideoFormatRegx; every other dropped file is ignored.
                    var fileName = droppedFiles[droppedFiles.Length - 1];
                    if (VideoFormatRegx.IsMatch(fileName))
                    {
                        // Probing runs on a worker thread, which is why AddFileWithVideoInfo
                        // routes its collection changes through the dispatcher.
                        await Task.Run(() =>
                        {
                            AddFileWithVideoInfo(fileName);
                        });
                    }
                }
            }
            catch (Exception exception)
            {
                // ignored
            }
        }



        /// <summary>
        /// 清空集合事件
        /// </summary>
        private void EmptyMethod()
        {
            try
            {
                // While a batch is running the user must confirm. OK sets IsStop before firing the
                // stop callback, so ConvertItem's loop exits instead of picking the next row.
                // Cancel leaves the list untouched.
                if (!IsStop)
                {
                    if (System.Windows.MessageBox.Show(GetXamlResources.GetXamlString("Key94"), GetXamlResources.GetXamlString("Key93"), MessageBoxButton.OKCancel,
                        MessageBoxImage.Question) == MessageBoxResult.OK)
                    {
                        //正在转换中
                        IsStop = true;
                        FFmpegHelper.VideoConverterStopCallBack?.Invoke();
                    }
                    else
                    {
                        return;
                    }
                }

                // When no batch is running (IsStop true), the list is cleared without asking.
                VideoInfos.Clear();
                this.RaisePropertyChanged(() => VideoInfos);
                this.RaisePropertyChanged("IsVideoInfosNULL");
            }
            catch (Exception e)
            {
                // ignored
            }


        }
        /// <summary>
        /// 视频加载完成后
        /// </summary>
        public void LoadedMethod()
        {
            // Each selector starts on its Key48 entry, which ConvertAttribute later turns into
            // null for that setting.
            Resolution = new AudioDecodeFormatType() {TypeName = GetXamlResources.GetXamlString("Key48"), Name = GetXamlResources.GetXamlString("Key48")};
            FrameRate = new AudioDecodeFormatType() {TypeName = GetXamlResources.GetXamlString("Key48"), Name = GetXamlResources.GetXamlString("Key48")};
            BitRate = new AudioBitRate() {Description = GetXamlResources.GetXamlString("Key48"), Name = GetXamlResources.GetXamlString("Key48")};
            // The first element of the allVideoFormat application resource array becomes the
            // default container, and its first valid codec the default encoding. VideoFormat must
            // be set before VideoEncoding reads from it.
            VideoFormat = (VideoFormat) ((Array) Application.Current.Resources["allVideoFormat"]).GetValue(0);
            VideoEncoding = VideoFormat.ValidFormats[0];
        }

        /// <summary>
        /// 删除视频
        /// </summary>
        /// <param name="item"></param>
        private async void RemoveItemMethod(MediaInfo item)
        {
            try
            {
                // Only a row that is currently converting needs confirmation. OK fires the stop
                // callback but leaves IsStop false, so ConvertItem's loop carries on with the next
                // waiting row.
                if (item != null && item.IsExecutingInFFmpeg)
                {
                    if (System.Windows.MessageBox.Show(GetXamlResources.GetXamlString("Key77"), GetXamlResources.GetXamlString("Key78"), MessageBoxButton.OKCancel,
                        MessageBoxImage.Question) == MessageBoxResult.OK)
                    {
                        //正在转换中
                        FFmpegHelper.VideoConverterStopCallBack?.Invoke();
                    }
                    else
                    {
                        return;
                    }
                }
                // A null or absent item makes Remove return false without changing the list.
                VideoInfos.Remove(item);
                this.RaisePropertyChanged("VideoInfos");
                this.RaisePropertyChanged("IsVideoInfosNULL");
            }
            catch (Exception e)
            {
                // Any failure shows the Key99 tip in the ToolCabinetMain dialog host and waits for
                // its bool result.
                var config = new UserTipText();
                var view = Dialog.Show(config, "ToolCabinetMain");
                var configvMode = view.Initialize<UserTipTextViewModel>(v =>
                {
                    v.TextTip =GetXamlResources.GetXamlString("Key99");
                }).GetResultAsync<bool>();
                await configvMode;
            }
        }
        /// <summary>
        /// 停止转换视频
        /// </summary>
        private void StopConvertMethod()
        {
            try
            {
                // Does nothing when no batch is running. After confirmation, IsStop is set before
                // the callback, so the loop condition is already false when the awaited conversion
                // returns.
                if (IsStop)
                {
                    return;
                }
                if (System.Windows.MessageBox.Show(GetXamlResources.GetXamlString("Key94"), GetXamlResources.GetXamlString("Key93"), MessageBoxButton.OKCancel,
                    MessageBoxImage.Question) == MessageBoxResult.OK)
                {
                    //正在转换中
                    IsStop = true;
                    FFmpegHelper.VideoConverterStopCallBack?.Invoke();
                }
            }
            catch (Exception e)
            {
                // ignored
            }
        }
        /// <summary>
        /// 加载视频（异步格式 需要调用FFmpeg  和后缀进行排除）
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public override async void AddFileWithVideoInfo(string fileName)
        {
            try
            {

                // A missing file adds nothing, but IsVideoInfosNULL is still raised below.
                var fileInfo = new FileInfo(fileName);
                if (fileInfo.Exists)
                {
                    // A placeholder holding only the file name is listed at once, so a row appears
                    // while GetVideoMsg probes the file. It is removed again on both the valid and
                    // the invalid path.
                    var mediaInfo = new MediaInfo();
                    mediaInfo.FileName = fileInfo.Name;
                    // Dispatcher.Invoke is needed because DropMethod calls this method from
                    // Task.Run, and the collection is changed on the UI thread.
                    Application.Current.Dispatcher.Invoke(() => { VideoInfos.Add(mediaInfo); });
                    var ret = FFmpegTool.FFmpegHelper.GetVideoMsg(fileName);
                    // Files with no audio formats get a single Key8 entry, which is also set as
                    // their selected audio format, so the list and its selection are filled either
                    // way.
                    if (ret.ListAudioDecodeFormat == null ||
                        ret.ListAudioDecodeFormat.Count == 0)
                    {
                        var ftList = new List<AudioDecodeFormatType>()
                        {
                            new AudioDecodeFormatType()
                            {
                                TypeName = GetXamlResources.GetXamlString("Key8")
                            }
                        };
                        ret.ListAudioDecodeFormat = ftList;
                        ret._AudioDecodeFormatType = ret.ListAudioDecodeFormat[0];
                    }
                    if (ret.IsValidMediaFile)
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            // The preview bitmap is built inside the dispatcher call, on the UI
                            // thread. The new item is added before the placeholder is removed, and
                            // the first row is then selected. Traced from an empty list:
                            // placeholder at 0, result at 1, placeholder removed, result at 0, so
                            // it is the new file only when the list was empty before.
                            ret.PreviewImg = BitmapTool.ToBitmapImage(ret.Preview);
                            VideoInfos.Add(ret);
                            VideoInfos.Remove(mediaInfo);
                            SelectedVideoInfo = VideoInfos[0];
                        });
                    }
                    else
                    {
                        // Dispatcher.Invoke with an async lambda returns that lambda's Task, so
                        // awaiting it waits until the Key9 + file name + Key10 tip is closed.
                        await Application.Current.Dispatcher.Invoke(async () =>
                        {
                            VideoInfos.Remove(mediaInfo);

                            var config = new UserTipText();
                            var view = Dialog.Show(config, "ToolCabinetMain");
                            var configvMode = view.Initialize<UserTipTextViewModel>(v =>
                            {
                                v.TextTip =GetXamlResources.GetXamlString("Key9")+ ret.FileName+GetXamlResources.GetXamlString("Key10");
                            }).GetResultAsync<bool>();
                            await configvMode;
                        });
                    }
                }

                this.RaisePropertyChanged("IsVideoInfosNULL");
            }
            catch (Exception e)
            {
                // Any exception, including one from GetVideoMsg, ends in the Key11 tip, shown
                // through the UI thread.
                await Application.Current.Dispatcher.Invoke(async () =>
                {
                    var config = new UserTipText();
                    var view = Dialog.Show(config, "ToolCabinetMain");
                    var configvMode = view.Initialize<UserTipTextViewModel>(v =>
                    {
                        v.TextTip =GetXamlResources.GetXamlString("Key11");
                    }).GetResultAsync<bool>();
                    await configvMode;
                });

            }
        }

        /// <summary>
        /// 视频转换行进中
        /// </summary>
        /// <param name="obj"></param>
        private void FFmpegHelper_OnProcessChanged(TimeSpan obj)
        {
            // ToList copies the collection before the search. Only the first row flagged
            // IsExecutingInFFmpeg gets the time, in whole seconds written through the dispatcher,
            // so 83.7 s becomes 83.
            var video = VideoInfos.ToList().FirstOrDefault(v => v.IsExecutingInFFmpeg);
            if (video != null)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    video.RestTime = (int)obj.TotalSeconds;
                });
            }
        }


        /// <summary>
        /// 获取文件名（判断裸文件是否存在 存在则进行+1操作）
        /// </summary>
        /// <param name="directory">导出文件夹</param>
        /// <param name="fileName">文件名</param>
        /// <param name="suffixName">后缀</param>
        /// <param name="index">第几次循环</param>
        /// <returns></returns>
        public string CheckFileNames(string directory, string fileName, string suffixName, int index = 0)
        {
            // Builds directory/fileName_index.suffix and recurses with index + 1 until no file
            // exists there. For "clip" and "mp4" it tries "clip_.mp4" first (index 0 gives an
            // empty index), then "clip_1.mp4", then "clip_2.mp4". The path is only checked, not
            // created, so two calls made before either file is written return the same path.
            var indexName = index == 0 ? "" : index.ToString();
            var outFilePath = Path.Combine(directory, fileName + "_" + indexName + "." + suffixName);
            if (File.Exists(outFilePath))
            {
                return CheckFileNames(directory, fileName, suffixName, ++index);
            }

            return outFilePath;
        }

        public bool CanConvert
        {
            get { return true; }
        }

        public int UserTime { get; set; }





        /// <summary>
        /// Counts successful conversions; ConvertItem calls this after each Executed row. The empty
        /// NotificationMessage is broadcast through Messenger.Default to any registered listener.
        /// </summary>
        private void AddUserTimeOnece()
        {
            UserTime++;
            Messenger.Default.Send(new NotificationMessage(""));
        }


        /// <summary>
        /// 设置视频转换模式
        /// </summary>
        /// <returns></returns>
        private void ConvertAttribute(ref MediaInfo media)
        {
            // Copies the view's current selections onto the row. A selection named Key48 becomes
            // null for that setting, and a null selector leaves the row's existing value. Rows
            // read the settings when they start, so a change made mid-batch only affects rows not
            // yet started.
            try
            {
                if (media != null)
                {
                    if (VideoEncoding != null)
                    {
                        media.ConvertVideoDecodeFormat = VideoEncoding.Name == GetXamlResources.GetXamlString("Key48")
                            ? null
                            : VideoEncoding.Name;
                    }
                    // A Key87 selection with NewWidth "640" and NewHeight "360" stores "640*360";
                    // any other entry's TypeName is stored as is.
                    if (Resolution != null)
                    {
                        // The Key87 entry (custom size) takes the typed width and height.
                        media.ConvertVideoResolutionRate = Resolution.TypeName == GetXamlResources.GetXamlString("Key48")
                            ? null
                            : Resolution.TypeName == GetXamlResources.GetXamlString("Key87") ? $"{NewWidth}*{NewHeight}" : Resolution.TypeName;
                    }
                    if (FrameRate != null)
                    {
                        if (FrameRate.TypeName != GetXamlResources.GetXamlString("Key48"))
                        {
                            // int.Parse throws on a non-numeric frame rate name. The catch below
                            // swallows that, and this row's bitrate and container settings then
                            // stay as they were.
                            media.ConvertVideoFrameRate = int.Parse(FrameRate.TypeName);
                        }
                        else
                        {
                            media.ConvertVideoFrameRate = null;
                        }
                    }
                    if (BitRate != null)
                    {
                        // The whole AudioBitRate object is stored; ConvertItem later parses its
                        // Description.
                        media.ConvertVideoBitRate = BitRate.Description == GetXamlResources.GetXamlString("Key48") ? null : BitRate;
                    }
                    if (VideoFormat != null)
                    {
                        media.ConvertVideoFormat = VideoFormat;
                    }
                }
            }
            catch (Exception e)
            {
                // ignored
            }
        }


        /// <summary>
        /// 转换视频格式
        /// </summary>
        /// <returns></returns>
        public async void ConvertItem()
        {
            // OpenVipView gates the whole batch. A false result returns before IsStop changes or
            // the progress handler is attached.
            if (!await OpenVipView("ToolCabinetMain"))
            {
                return;
            }
            IsStop = false;
            FFmpegHelper.OnProcessChanged += FFmpegHelper_OnProcessChanged;
            var videoIdle = SelectedVideoInfo;
            // Each pass takes the first row still in the Noting state. Every branch below moves
            // that row to Executing, Executed or Failed, so the next pass picks another row. The
            // loop ends once none are waiting or IsStop turns true, and rows added during the
            // batch are picked up too.
            while (VideoInfos.FirstOrDefault(v => v.StateInFFmepg == MediaInfo.VideoStateInFFmepg.Noting) != null && !IsStop)
            {
                videoIdle =
                    VideoInfos.FirstOrDefault(v =>
                        v.StateInFFmepg == MediaInfo.VideoStateInFFmepg.Noting);

                // ExportCustomPath serves as both the checked folder and the output folder. If it
                // does not exist, every waiting row fails in turn.
                string ExportFileName = ExportCustomPath;
                if (File.Exists(videoIdle.FileInfo.FullName))
                {
                    if (Directory.Exists(ExportCustomPath))
                    {
                        ConvertAttribute(ref videoIdle);
                        // Gives the base name for the output, so "clip.mp4" yields "clip". String
                        // Replace removes every occurrence of the extension text, not only the
                        // last one.
                        var orinlFileName = videoIdle.FileInfo.Name.Replace(videoIdle.FileInfo.Extension, "");
                        //格式工厂 视频格式 视频类别进行转换
                        AnalysisReportHelper.Report_FileFormat("视频格式转换");
                        if (videoIdle.IsConvertVideo && videoIdle.ConvertVideoFormat != null)

                        {
                            //获取视频文件导出路径
                            var outFilePath = CheckFileNames(ExportFileName, orinlFileName,
                                videoIdle.ConvertVideoFormat.Name);
                            //获取视频类型ID   没有的话会导致视频无法转化
                            var outTypeID = videoIdle.ConvertVideoFormat.Description;
                            //获取视频编码格式
                            var outDecoded = videoIdle.ConvertVideoDecodeFormat ??
                                             videoIdle.ConvertVideoFormat.ValidFormats[0].Name;

                            //宽
                            int? w = null;
                            //高
                            int? h = null;
                            //解析视频类型 1280*720
                            Match m = new Regex(@"(\d+)\*(\d+)").Match(videoIdle.ConvertVideoResolutionRate ?? "");
                            // A null resolution is matched as an empty string, fails, and leaves w
                            // and h null; "1280*720" gives 1280 and 720.
                            if (m.Success)
                            {
                                w = int.Parse(m.Groups[1].Value);
                                h = int.Parse(m.Groups[2].Value);
                            }

                            //视频帧率
                            int? fps = videoIdle.ConvertVideoFrameRate;

                            int? rat = null;
                            //视频比特率
                            if (!string.IsNullOrEmpty(videoIdle.ConvertVideoBitRate?.Description))
                            {
                                // The Description is read as a number followed by "kbps", so
                                // "128kbps" becomes 128 * 1000 = 128000 bits per second.
                                rat = int.Parse(videoIdle.ConvertVideoBitRate.Description.Replace("kbps", "")) * 1000;
                            }

                            //转换中
                            videoIdle.StateInFFmepg = MediaInfo.VideoStateInFFmepg.Executing;
                            videoIdle.OutPutFilePtah = outFilePath;
                            try
                            {
                                // The conversion is awaited, so rows run strictly one after
                                // another. A false result or an exception marks the row Failed,
                                // and only success counts toward UserTime.
                                if (await FFmpegTool.FFmpegHelper.ConvertToVideoFormat(videoIdle.FileSourcePath,
                                    outFilePath,
                                    outTypeID,
                                    outDecoded,
                                    fps,
                                    w,
                                    h,
                                    rat))
                                {
                                    //转换完成
                                    videoIdle.StateInFFmepg = MediaInfo.VideoStateInFFmepg.Executed;
                                    AddUserTimeOnece();
                                }
                                else
                                {
                                    videoIdle.StateInFFmepg = MediaInfo.VideoStateInFFmepg.Failed;
                                }
                            }
                            catch (Exception e)
                            {
                                videoIdle.StateInFFmepg = MediaInfo.VideoStateInFFmepg.Failed;
                            }
                        }
                        else
                        {
                            // An item without video (e.g. audio only) cannot be converted here.
                            videoIdle.StateInFFmepg = MediaInfo.VideoStateInFFmepg.Failed;
                        }
                    }
                    else
                    {
                        // The export folder does not exist.
                        videoIdle.StateInFFmepg = MediaInfo.VideoStateInFFmepg.Failed;
                    }
                }
                else
                {
                    // The source file no longer exists on disk.
                    videoIdle.StateInFFmepg = MediaInfo.VideoStateInFFmepg.Failed;
                }
            }
            //取消事件
            FFmpegHelper.OnProcessChanged -= FFmpegHelper_OnProcessChanged;
        }
    }
}
