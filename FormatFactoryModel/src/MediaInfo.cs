/*
 * Holds everything known and chosen for one media file in the conversion list: probed source
 * details, target formats and settings, conversion state, and the progress value shown for it.
 * Default target formats come from the first entries of the allVideoFormat and allAudioFormat
 * application resources, read once by the static constructor. Progress reaches ProgressValue by
 * two routes. One is the owned ProgressValueCalc, whose events are wired by AddPvcEventData and
 * removed by RemovePvcEventData. The other is the Progress<int> fed by SimulateProgressBar once
 * StartProgress has attached its handler. Several display properties read through SetVideo,
 * SetVideoToAudio or SetAudioToVideo, which must be assigned before bindings read them.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using System.Drawing;
using FFMpegCore.Exceptions;
using FFMpegCore;
using System.IO;
using System.ComponentModel;
using System.Windows.Resources;
using System.Diagnostics;
using VideoFormatConvert.Tool;
using FormatFactoryModel.ClassEntity;

namespace FormatFactoryModel
{
    /// <summary>
    /// 媒体文件信息类
    /// </summary>
    public class MediaInfo : INotifyPropertyChanged
    {
        /// <summary>
        /// Shared by every instance, including subclasses; the first object built gets ID 0, the
        /// next 1, and so on.
        /// </summary>
        static int AutoIncreaseID = 0;//自动增长ID

        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// 判断是否是有效的视频文件
        /// </summary>
        public bool IsValidMediaFile { get; set; } = true;

        /// <summary>
        /// 转换视频格式
        /// </summary>
        static VideoFormat videoFormat;


        /// <summary>
        /// 转换视频格式
        /// </summary>
        public  VideoFormat ConvertVideoFormat { get; set; } = videoFormat;

        /// <summary>
        /// 转换音频格式
        /// </summary>
        static AudioFormat audioFormat;

        /// <summary>
        /// 转换音频格式
        /// </summary>
        public AudioFormat ConvertAudioFormat { get; set; } = audioFormat;

        /// <summary>
        /// One easing progress calculator per media item; it changes ProgressValue only after
        /// AddPvcEventData has subscribed to it.
        /// </summary>
        public readonly ProgressValueCalc _pvc = new ProgressValueCalc();

        public MediaInfo()
        {
            ID = AutoIncreaseID++;
            // Each item gets its own list of thirteen bit rate choices, from 128 to 20000 kbps,
            // each with IsEnable left at false.
            ListBitRate = new List<ComboBoxItemModel>()
            {
                new ComboBoxItemModel() { Description = "128kbps" },
                new ComboBoxItemModel() { Description = "256kbps" },
                new ComboBoxItemModel() { Description = "384kbps" },
                new ComboBoxItemModel() { Description = "512kbps" },
                new ComboBoxItemModel() { Description = "768kbps" },
                new ComboBoxItemModel() { Description = "1200kbps" },
                new ComboBoxItemModel() { Description = "1600kbps" },
                new ComboBoxItemModel() { Description = "2400kbps" },
                new ComboBoxItemModel() { Description = "3600kbps" },
                new ComboBoxItemModel() { Description = "5000kbps" },
                new ComboBoxItemModel() { Description = "7500kbps" },
                new ComboBoxItemModel() { Description = "10000kbps" },
                new ComboBoxItemModel() { Description = "20000kbps" }
            };
        }

        /// <summary>
        /// Assigned once, in the constructor, from the shared counter.
        /// </summary>
        public int ID { get; private set; }

        /// <summary>
        /// 文件路径
        /// </summary>
        public string FileSourcePath { get; set; }

        /// <summary>
        /// 文件后缀名
        /// </summary>
        public string FileExtension { get; set; }
        /// <summary>
        /// 文件大小
        /// </summary>
        public string FileSize { get; set; }
        /// <summary>
        /// 媒体文件时长
        /// </summary>
        public TimeSpan MediaDuration { get; set; }
        /// <summary>
        /// 文件信息体
        /// </summary>
        public FileInfo FileInfo { get; set; }
        /// <summary>
        /// 文件名称
        /// </summary>
        public string FileName { get; set; }
        /// <summary>
        /// 判断文件是否存在
        /// </summary>
        public bool FileExist { get; set; }
        /// <summary>
        /// 视频预览图片数据
        /// </summary>
        public Bitmap Preview { get; set; }
        /// <summary>
        /// 视频预览图片实体
        /// </summary>
        public BitmapImage PreviewImg { get; set; }
        public string MediaFormat { get; set; }
        /// <summary>
        /// 视频解码格式
        /// </summary>
        public string VideoDecodeFormat { get; set; }
        /// <summary>
        /// 视频像素宽度
        /// </summary>
        public int VideoWidth { get; set; }
        /// <summary>
        /// 视频像素高度
        /// </summary>
        public int VideoHeight { get; set; }
        /// <summary>
        /// 视频帧
        /// </summary>
        public double VideoFrameRate { get; set; }
        /// <summary>
        /// 视频采样率
        /// </summary>
        public int VideoSamplingRate { get; set; }
        /// <summary>
        /// 输出位置
        /// </summary>
        public string OutPutFilePtah { get; set; }
        /// <summary>
        /// 音频采样率格式
        /// </summary>
        public string AudioDecodeFormat { get; set; }
        /// <summary>
        /// 音频采样率
        /// </summary>
        public int AudioSampleRate { get; set; }
        /// <summary>
        /// TaskItem实体类
        /// </summary>
        public object mTaskItem {get;set;}
        /// <summary>
        /// 队列实例化对象
        /// </summary>
        public object mTaskQueue { get; set; }
        /// <summary>
        /// 新实体对象
        /// </summary>
        public object mNewClassVideo { get; set; }

        /// <summary>
        /// 转音频的音频格式
        /// </summary>
        public List<AudioDecodeFormatType> ListAudioDecodeFormat { get;  set; }

        /// <summary>
        /// 音频采样率格式
        /// </summary>
        public AudioDecodeFormatType _AudioDecodeFormatType { get;  set; }


        /// <summary>
        /// Starts as Noting, the first enum member.
        /// </summary>
        VideoStateInFFmepg stateInFFmepg;
        /// <summary>
        /// FFmpeg执行状态
        /// </summary>
        public VideoStateInFFmepg StateInFFmepg
        {
            get
            {
                return stateInFFmepg;
            }
            set
            {
                // Raising the four flag names along with StateInFFmepg lets bindings on any
                // derived boolean refresh after a single assignment.
                stateInFFmepg = value;
                RaisePropertyChanged("IsNotingStateInFFmpeg");
                RaisePropertyChanged("IsExecutingInFFmpeg");
                RaisePropertyChanged("IsExecutedInFFmpeg");
                RaisePropertyChanged("IsFailedInFFmpeg");
                RaisePropertyChanged("StateInFFmepg");
            }
        }

        /// <summary>
        /// 视频是否是无状态
        /// </summary>
        public bool IsNotingStateInFFmpeg
        {
            get
            {
                return StateInFFmepg == VideoStateInFFmepg.Noting;
            }
        }
        /// <summary>
        /// 视频是否执行中
        /// </summary>
        public bool IsExecutingInFFmpeg
        {
            get => StateInFFmepg == VideoStateInFFmepg.Executing;
        }
        /// <summary>
        /// 视频是否执行完成
        /// </summary>
        public bool IsExecutedInFFmpeg
        {
            get => StateInFFmepg == VideoStateInFFmepg.Executed;
        }
        /// <summary>
        /// 视频执行失败
        /// </summary>
        public bool IsFailedInFFmpeg
        {
            get => StateInFFmepg == VideoStateInFFmepg.Failed;
        }
        /// <summary>
        /// 剩余时间
        /// </summary>
        public int restTime = 0;
        /// <summary>
        /// 剩余时间
        /// </summary>
        public int RestTime
        {

            get
            {
                return restTime;
            }
            set
            {
                restTime = value;
                // RestTime itself is not raised, only the two percentage properties computed from
                // it.
                RaisePropertyChanged("Process");
                RaisePropertyChanged("ProcessSchedule");

            }
        }
        /// <summary>
        /// 进度条属性
        /// </summary>
        public int Process
        {
            get
            {
                // Integer math: RestTime 45 with a 180.4 s duration gives 4500 / 180 = 25.
                // Durations under one second truncate to 0 and return 0, and a RestTime past the
                // duration gives more than 100 because nothing clamps it.
                var currentTimetemp = RestTime * 100;//当前时长*进度条最大值
                var durationSeconds = (int)MediaDuration.TotalSeconds;
                if (durationSeconds == 0)
                {
                    return 0;
                }
                else
                {
                    return currentTimetemp / durationSeconds;//得出进度
                }
            }
        }
        /// <summary>
        /// 进度条属性(备用)
        /// </summary>
        public int ProcessSchedule
        {
            get
            {
                // Same formula as Process; the setter below ignores the value.
                var currentTimetemp = RestTime * 100;
                var durationSeconds = (int)MediaDuration.TotalSeconds;
                if (durationSeconds == 0)
                {
                    return 0;
                }
                else
                {
                    return currentTimetemp / durationSeconds;
                }
            }
            set
            {

            }
        }

        //当前视频格式
        public VideoFormat VideoFormatInfo
        {
            get
            {
                // Reads through SetVideo, which must be assigned before this is read. Assigning
                // only raises the notification; the value itself is not stored.
                return _setVideo.VideoFormat;
            }
            set
            {
                RaisePropertyChanged("VideoFormatInfo");
            }
        }

        /// <summary>
        /// 当前转换视频格式(获取显示界面)
        /// </summary>
        public string TypeNameInfo
        {
            get
            {
                // A TypeName such as "1280*720" yields "1280X720", and one without a digits*digits
                // pair leaves both groups empty and returns "X". The "自动" entry shows the source
                // size instead, e.g. "1920X1080" for VideoWidth 1920 and VideoHeight 1080.
                if (_setVideo.Resolution.TypeName != "自动")
                {
                    System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex(@"(\d+)\*(\d+)");
                    System.Text.RegularExpressions.Match m = reg.Match(_setVideo.Resolution.TypeName);
                    return m.Groups[1].Value + "X" + m.Groups[2].Value;
                }
                else
                {
                    return VideoWidth+"X"+ VideoHeight;
                }
            }
            set
            {
                RaisePropertyChanged("TypeNameInfo");
            }
        }

        static MediaInfo()
        {
            // Runs before any instance initializer, so ConvertVideoFormat and ConvertAudioFormat
            // of every instance start as these shared objects. A missing, non-array or empty
            // resource makes the cast or GetValue(0) throw, and the type cannot then be
            // initialized.
            videoFormat = (VideoFormat)((Array)System.Windows.Application.Current.Resources["allVideoFormat"]).GetValue(0);
            audioFormat = (AudioFormat)((Array)System.Windows.Application.Current.Resources["allAudioFormat"]).GetValue(0);
        }
        /// <summary>
        /// Exposes the shared default; the empty private setter discards anything assigned.
        /// </summary>
        public static VideoFormat _videoFormat
        {
            get
            {
                return videoFormat;
            }
            private set { }
        }

        public static AudioFormat _audioFormat
        {
            get
            {
                return audioFormat;
            }
            private set { }
        }

        /// <summary>
        /// 视频采样率（显示视频采样比特率）
        /// </summary>
        public string VideoSamplingRateString
        {
            get
            {
                if (VideoSamplingRate != 0)
                {
                    // The integer quotient is shown whole up to three digits; longer quotients
                    // have their last two digits replaced by zeros. So 262,144 / 1024 = 256 gives
                    // "256kbps", while 2,000,000 / 1024 = 1953 gives "1900kbps". A zero rate
                    // returns null.
                    int ratenum= VideoSamplingRate / 1024;
                    string ratestr = ratenum.ToString();
                    if (ratestr.Length <= 3)
                        return ratestr + "kbps";
                    return ratestr.Substring(0, ratestr.Length - 2) + "00kbps";
               
                }
                return null;
            }
        }
        /// <summary>
        /// 视频采样率（显示视频采样比特率）
        /// </summary>
        public string VideoBitRateString
        {
            get
            {
                if (VideoSamplingRate != 0)
                {
                    // Same rounding as VideoSamplingRateString with a "k" suffix, so a quotient of
                    // 1953 becomes "1900k".
                    int ratenum =VideoSamplingRate  / 1024;
                    string ratestr= ratenum.ToString();
                    if (ratestr.Length <= 3)
                        return  ratestr+ "k";
                    return  ratestr.Substring(0, ratestr.Length - 2) + "00k";
             
                }
                return null;
            }
        }
        /// <summary>
        /// 转换视频解码格式（界面显示）
        /// </summary>
        public string ConvertVideoDecodeFormat { get; set; }
        /// <summary>
        /// 转换视频分辨率(12001*1200)
        /// </summary>
        public string ConvertVideoResolutionRate { get; set; }
        /// <summary>
        /// 转换视频比特率
        /// </summary>
        public AudioBitRate ConvertVideoBitRate { get; set; }
        /// <summary>
        /// 转换视频帧
        /// </summary>
        public int? ConvertVideoFrameRate { get; set; }


        /// <summary>
        /// 转换视频采样率（界面显示）
        /// </summary>
        public string ConvertAudioDecodeFormat { get; set; }
        /// <summary>
        /// 转换视频采样率
        /// </summary>
        public int? ConvertAudioSampleRate { get; set; }
        bool isConvertAudio;
        /// <summary>
        /// 判断是否转换音频格式
        /// </summary>
        public bool IsConvertAudio
        {
            get => isConvertAudio;
            set
            {
                isConvertAudio = value;
                RaisePropertyChanged("IsConvertAudio");
            }
        }

        bool isConvertVideo;

        /// <summary>
        /// 判断是否转换视频格式
        /// </summary>
        public bool IsConvertVideo
        {
            get => isConvertVideo;
            set
            {
                isConvertVideo = value;
                RaisePropertyChanged("IsConvertVideo");
            }
        }

        List<ComboBoxItemModel> listbitrate;
        public List<ComboBoxItemModel> ListBitRate
        {
            get
            {
                return listbitrate;
            }
            set
            {
                listbitrate = value;
                RaisePropertyChanged("ListBitRate");
            }
        }






        /// <summary>
        /// 下拉框选项
        /// </summary>
        public class ComboBoxItemModel
        {
            /// <summary>
            /// 内容显示
            /// </summary>
            public string Description { get; set; }
            /// <summary>
            /// 是否可用
            /// </summary>
            public bool IsEnable { get; set; }

            /// <summary>
            /// Matches on Description only and ignores IsEnable, so an option rebuilt from its text
            /// equals the list entry with the same text.
            /// </summary>
            public override bool Equals(object obj)
            {
                if (obj == null || GetType() != obj.GetType())
                {
                    return false;
                }
                var obj_temp = (ComboBoxItemModel)obj;
                return (this.Description == obj_temp.Description);
            }

            public override int GetHashCode()
            {
                // Description must be non-null to hash.
                return this.Description.GetHashCode();
            }
        }
        /// <summary>
        /// 是否是音频文件
        /// </summary>
        public bool  IsAudioFile { get;  set; }
        /// <summary>
        /// 是否已加载
        /// </summary>
        public bool IsLoaded { get; set; }

        /// <summary>
        /// 视频执行状态
        /// </summary>
        public enum VideoStateInFFmepg
        {
            /// <summary>
            /// 视频状体无
            /// </summary>
            Noting,
            /// <summary>
            /// 视频状体执行中
            /// </summary>
            Executing,
            /// <summary>
            /// 视频状体已执行
            /// </summary>
            Executed,
            ///视频状体失败
            Failed
        }

        /// <summary>
        /// 进度条数值改变事件
        /// </summary>
        private void _pvc_ProgressValueChanged(object sender, ProgressValueChangedEventArgs e)
        {
            // The cast truncates, so 49.9 from the calculator shows as 49.
            ProgressValue = (int)e.Value;
        }

        /// <summary>
        /// 进度条完成事件
        /// </summary>
        private void _pvc_Completed(object sender, EventArgs e)
        {
            // Completed always leaves the bar at 100, whatever the last change event carried.
            ProgressValue = 100;
        }

        //UI界面中块进度值
        int _progressValue;
        public int ProgressValue
        {
            get
            {
                return _progressValue;
            }
            set
            {
                _progressValue=value;
                RaisePropertyChanged("ProgressValue");
            }
        }

        /// <summary>
        /// 加载进度条事件
        /// </summary>
        public void AddPvcEventData()
        {
            // Removing first means repeated calls leave exactly one subscription of each handler
            // instead of stacking duplicates; removing a handler that was never added does
            // nothing.
            _pvc.Completed -= _pvc_Completed;
            _pvc.ProgressValueChanged -= _pvc_ProgressValueChanged;
            _pvc.Completed += _pvc_Completed;
            _pvc.ProgressValueChanged += _pvc_ProgressValueChanged;
        }
        /// <summary>
        /// 移除进度条事件
        /// </summary>
        public void RemovePvcEventData()
        {
            // After this, the calculator's ticks no longer change this item's ProgressValue.
            _pvc.Completed -= _pvc_Completed;
            _pvc.ProgressValueChanged -= _pvc_ProgressValueChanged;
        }


        #region 存储格式属性
        /// <summary>
        /// 视频变换格式
        /// </summary>
        SetVideoConfig _setVideo;

        /// <summary>
        /// 视频变换格式
        /// </summary>
        public SetVideoConfig SetVideo
        {
            get => _setVideo;
            set
            {
                // Replacing SetVideo raises no notification for VideoFormatInfo or TypeNameInfo,
                // which read through it; assigning to those properties is what raises theirs.
                _setVideo = value;
                RaisePropertyChanged("SetVideo");
            }
        }

        /// <summary>
        /// 视频转换GIF格式
        /// </summary>
        VideoToGIFSetting _setVideoToGIF;

        /// <summary>
        /// 视频转换GIF格式
        /// </summary>
        public VideoToGIFSetting SetVideoToGIF
        {
            get => _setVideoToGIF;
            set
            {
                _setVideoToGIF = value;
                RaisePropertyChanged("SetVideoToGIF");
            }
        }


        /// <summary>
        /// 视频裁剪Start
        /// </summary>
        System.DateTime start_DateTime = DateTime.Parse("00:00:00");

        /// <summary>
        /// 视频裁剪Start
        /// </summary>
        public System.DateTime Start_DateTime
        {
            get => start_DateTime;
            set
            {
                start_DateTime = value;
                RaisePropertyChanged("Start_DateTime");
            }
        }

        /// <summary>
        /// Defaults to DateTime.MinValue, unlike the start value, which is parsed from "00:00:00".
        /// </summary>
        System.DateTime end_DateTime;
        /// <summary>
        /// 视频裁剪End
        /// </summary>
        public System.DateTime End_DateTime
        {
            get => end_DateTime;
            set
            {
                end_DateTime = value;
                RaisePropertyChanged("End_DateTime");
            }
        }

        /// <summary>
        /// 视频提取图片模块
        /// </summary>
        VideoConverPictureModel videoconverpicturemodel { get; set; } = new VideoConverPictureModel();

        /// <summary>
        /// 视频提取图片模块
        /// </summary>
        public VideoConverPictureModel VideoConverPictureModel
        {
            get => videoconverpicturemodel;
            set
            {
                videoconverpicturemodel = value;
                RaisePropertyChanged("VideoConverPictureModel");
            }
        }

        /// <summary>
        /// 视频转音频格式
        /// </summary>
        OutPutFormat _setVideoToAudio;

        /// <summary>
        /// 视频转音频格式
        /// </summary>
        public OutPutFormat SetVideoToAudio
        {
            get => _setVideoToAudio;
            set
            {
                _setVideoToAudio = value;
                RaisePropertyChanged("SetVideoToAudio");
            }
        }

        //视频转音频属性

        /// <summary>
        /// 音频输出编码
        /// </summary>
        public string mAudioOutPutCode
        {
            get
            {
                // The null-conditional guards only a missing item; SetVideoToAudio itself must be
                // non-null, as for the three properties below.
                return SetVideoToAudio.AudioOutPutCodeItem?.Name;
            }
            // Like the other m-prefixed pass-through properties, the setter ignores the value and
            // only raises the notification, so bindings re-read the getter.
            set
            {
                RaisePropertyChanged("mAudioOutPutCode");
            }
        }

        /// <summary>
        /// 输出采样率
        /// </summary>
        public string mSamplingRate
        {
            get

            {
                return   SetVideoToAudio.SamplingRateItem?.Description;
            }
            set
            {
                RaisePropertyChanged("mSamplingRate");
            }
        }

        /// <summary>
        /// 输出比特率
        /// </summary>
        public string mAudioBitRate
        {
            get
            {
                return SetVideoToAudio.AudioBitRateItem?.Description;
            }
            set
            {
                RaisePropertyChanged("mAudioBitRate");
            }
        }

        /// <summary>
        /// 输出音轨
        /// </summary>
        public string mAudioTrack
        {
            get
            {
                return SetVideoToAudio.AudioTrackItem?.Description;
            }
            set
            {
                RaisePropertyChanged("mAudioTrack");
            }
        }

        /// <summary>
        /// 音频转视频格式
        /// </summary>
        OutPutFormat _setAudioToVideo;

        /// <summary>
        /// 音频转视频格式
        /// </summary>
        public OutPutFormat SetAudioToVideo
        {
            get => _setAudioToVideo;
            set
            {
                _setAudioToVideo = value;
                RaisePropertyChanged("SetAudioToVideo");
            }
        }

        /// <summary>
        /// 视频输出编码
        /// </summary>
        public string mVideoOutPutCode
        {
            get
            {
                // The only pass-through here that tolerates a null SetAudioToVideo; the three
                // below need it assigned.
                return SetAudioToVideo?.Name;
            }
            set
            {
                RaisePropertyChanged("mVideoOutPutCode");
            }
        }

        /// <summary>
        /// 输出采样率
        /// </summary>
        public string mVideoSamplingRate
        {
            get
            {
                return SetAudioToVideo.SamplingRateItem?.Description;
            }
            set
            {
                RaisePropertyChanged("mVideoSamplingRate");
            }
        }

        /// <summary>
        /// 输出比特率
        /// </summary>
        public string mVideoAudioBitRate
        {
            get
            {
                return SetAudioToVideo.AudioBitRateItem?.Description;
            }
            set
            {
                RaisePropertyChanged("mVideoAudioBitRate");
            }
        }

        /// <summary>
        /// 输出音轨
        /// </summary>
        public string mVideoAudioTrack
        {
            get
            {
                return SetAudioToVideo.AudioTrackItem?.Description;
            }
            set
            {
                RaisePropertyChanged("mVideoAudioTrack");
            }
        }

        /// <summary>
        /// Setting it true ends SimulateProgressBar early, since the loop checks it before each
        /// delay.
        /// </summary>
        public bool IsStartProgress = false;
        #endregion

        #region MagickImage控制进度条
        /// <summary>
        /// 进度条属性(进度条UI精简化)
        /// </summary>
        public int ProcessSchedulem
        {
            get
            {
                // A zero duration shows 0; otherwise the value mirrors ProgressValue.
                if (MediaDuration.TotalSeconds == 0)
                {
                    return 0;
                }
                else
                {
                    return ProgressValue;
                }
            }
            set
            {

            }
        }

        /// <summary>
        /// Progress&lt;int&gt; captures the synchronization context that is current when it is
        /// constructed, so if the item is created on the UI thread its ProgressChanged handlers run
        /// there.
        /// </summary>
        public System.Progress<int> progress = new System.Progress<int>();

        /// <summary>
        /// 在progress进度条末设置监听事件
        /// </summary>
        public void StartProgress()
        {
            // Each call adds another handler that is never removed; all of them set the same
            // value.
            this.progress.ProgressChanged += (object sender, int e) =>
            {

                ProgressValue = e;//上层通知UI显示
            };
        }
        int MapValue(int inputValue)
        {//线性映射
            int inputMin = 0;
            int inputMax = 1800;
            int outputMin = 0;
            int outputMax = 99;

            // Scales 0–1800 linearly onto 0–99 with truncation: 900 gives 0.5 × 99 = 49.5,
            // returned as 49. Inputs past 1800 map above 99, since nothing clamps them.
            return (int)(((double)(inputValue - inputMin) / (double)(inputMax - inputMin)) * (outputMax - outputMin) + outputMin);
        }
        /// <summary>
        /// 模拟进度条变化
        /// </summary>
        /// <param name="progress"></param>
        /// <returns></returns>
        public async Task SimulateProgressBar(IProgress<int> progress)
        {//进度条播放
            // Reports 0 through 99 at 500 ms intervals, about 50 seconds in all, and never reports
            // 100; the first report follows the first delay. A change to IsStartProgress is seen
            // at the next iteration, within one delay.
            for (int i = 0; i <= 99; i++)
            {
                if (IsStartProgress)
                {//快速执行完个别格式进度条
                    break;
                }
                await Task.Delay(500);//延迟操作
                // Reports go to the progress object the caller passed in, which need not be
                // this.progress.
                progress.Report(i);
            }
        }
        #endregion
    }
}
