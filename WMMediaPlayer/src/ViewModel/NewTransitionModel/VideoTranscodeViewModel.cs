/*
 * Drives a single-file transcode screen. The user picks one media file, chooses video or
 * audio-only output with format, codec, resolution, frame rate and bit rates, and then exports
 * through FFmpegHelper. On load the option lists are filled and defaults are chosen; selecting the
 * format that matches the current mode rebuilds CurrentAudioFormats and resets the codec choices
 * through property setters. AddFileWithVideoInfo probes the file off the UI thread and publishes
 * MediaInfoItem together with a timestamped output name. Export validates the inputs,
 * ConvertAttribute copies the selections onto MediaInfoItem, and ConvertItem turns them into
 * numeric FFmpeg arguments, records progress through a subscribed FFmpegHelper event and keeps the
 * run state in MediaInfoItem.StateInFFmepg.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FFmpegTool;
using FormatFactoryModel;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Microsoft.Win32;
using WMMediaPlayer.AnalysisReport;
using WMMediaPlayer.Pay.Enums;
using WMMediaPlayer.Pay.View;
using WMMediaPlayer.Util;
using FFMpegCore;
using FFMpegCore.Enums;
using System.Text.RegularExpressions;
using GalaSoft.MvvmLight.Messaging;
using FormatFactoryModel.ClassEntity;
using System.IO;

namespace WMMediaPlayer.ViewModel.NewTransitionModel
{
    /// <summary>
    /// 视频转码
    /// </summary>
    public class VideoTranscodeViewModel : VideoViewModelBase , IVideoFunction
    {


        #region 属性

        private Visibility _IsLoading;
        /// <summary>
        /// Base name of the output file, without extension. ExportFileMethod trims it and rejects
        /// it when blank, and CheckFileNames appends the extension and any _N suffix.
        /// </summary>
        public string OutPutFileName
        {
            get => outPutFileName;
            set
            {
                if (outPutFileName!=value)
                {
                    outPutFileName = value;
                    RaisePropertyChanged(() => OutPutFileName);
                }
            }
        }
        /// <summary>
        /// Shown while defaults are loading and while a conversion runs; OnLoadedMethod and
        /// ConvertItem set it Visible at their start and Collapsed at their end.
        /// </summary>
        public Visibility IsLoading
        {
            get => _IsLoading;
            set
            {
                if (_IsLoading != value)
                {
                    _IsLoading = value;
                    RaisePropertyChanged(() => IsLoading);

                }
            }
        }

        MediaInfo _mediaInfoItem;
        /// <summary>
        /// The probed source file. It stays null until AddFileWithVideoInfo succeeds, and
        /// ExportFileMethod refuses to export while it is null; ConvertAttribute writes the chosen
        /// options onto it and ConvertItem records the conversion state in it.
        /// </summary>
        public MediaInfo MediaInfoItem
        {
            get => _mediaInfoItem;
            set
            {
                if (_mediaInfoItem != value)
                {
                    _mediaInfoItem = value;
                    RaisePropertyChanged(() => MediaInfoItem);

                }
            }
        }

        public ICommand ClearTextBoxCommand { get; set; }
        public ICommand SelectRadioButtonCommand { get; set; }
        public ICommand ExportFileCommand { get; set; }

        /// <summary>
        /// Starts as a single space, which trims to empty, so an export with no typed or generated
        /// name is rejected.
        /// </summary>
        string outPutFileName = " ";
        
        #endregion
        #region 构造
        public VideoTranscodeViewModel()
        {
            LoadedCommand = new RelayCommand<Window>(OnLoadedMethod);
            ClearTextBoxCommand = new RelayCommand(ClearTextBoxMethod);
            SelectRadioButtonCommand = new RelayCommand<string>(SelectRadioButtonMethod);
            // The convert action is bound through ConvertCommand to ExportFileMethod, so
            // validation runs before ConvertItem.
            ConvertCommand = new RelayCommand(ExportFileMethod);


        }

        /// <summary>
        /// True for video output and false for audio-only. It decides which format setter rebuilds
        /// the codec list, which field supplies the output extension, and which Channel is passed
        /// to FFmpeg.
        /// </summary>
        public bool IsVideoSelected { get; set; } = true;//默认为选择视频

        public ObservableCollection<VideoFormat> VideoFormatList { get; set; } = new ObservableCollection<VideoFormat>();
        /// <summary>
        /// Audio-only formats reuse the VideoFormat type: Name is the label and Description is the
        /// file extension, filled from the static AudioFormats table.
        /// </summary>
        public ObservableCollection<VideoFormat> AudioFormatList { get; set; } = new ObservableCollection<VideoFormat>();
        

        public ObservableCollection<AudioBitRate> AudioBitRates { get; set; } = new ObservableCollection<AudioBitRate>();

           
        // 静态数据
        private static readonly (string Name, string Extension, (string Name, string Description)[] SupportedCodecs)[] AudioFormats = new[]
        {
            (Name: "OGG",   Extension: "ogg",  SupportedCodecs: new[] { (Name: "OGG",  Description: "libvorbis") }),
            (Name: "WMA",   Extension: "wma",  SupportedCodecs: new[] { (Name: "WMA",  Description: "wmav2") }),
            (Name: "WAV",   Extension: "wav",  SupportedCodecs: new[] { (Name: "PCM",  Description: "pcm_s16le") }),
            (Name: "MP3",   Extension: "mp3",  SupportedCodecs: new[] { (Name: "MP3",  Description: "libmp3lame") }),
            (Name: "AC3",   Extension: "ac3",  SupportedCodecs: new[] { (Name: "AC3",  Description: "ac3") }),
            (Name: "AAC",   Extension: "aac",  SupportedCodecs: new[] { (Name: "AAC",  Description: "aac") }),
            (Name: "FLAC",  Extension: "flac", SupportedCodecs: new[] { (Name: "FLAC", Description: "flac") }),
            (Name: "MP2",   Extension: "mp2",  SupportedCodecs: new[] { (Name: "MP2",  Description: "mp2") }),
            (Name: "M4A",   Extension: "m4a",  SupportedCodecs: new[] { (Name: "AAC",  Description: "aac") }),
        };


        /// <summary>
        /// Validation step for the convert command. It needs a loaded file, makes sure
        /// ExportCustomPath exists and needs a non-blank name. It also rejects an item whose state
        /// is already Executing or Executed, and only then calls ConvertItem.
        /// </summary>
        private void ExportFileMethod()
        {
            if (MediaInfoItem == null)
            {
                ToastView.Show(GetXamlResources.GetXamlString("Key203") ?? "", ToastIcons.Success);
                return;
            }
            // The export folder is created here, before the name check, so the Directory.Exists
            // test in ConvertItem passes.
            if (!Directory.Exists(ExportCustomPath))
            {
                Directory.CreateDirectory(ExportCustomPath);
            }
            if (string.IsNullOrEmpty(OutPutFileName.Trim()))
            {
                ToastView.Show(GetXamlResources.GetXamlString("Key194") + "！", ToastIcons.Success);
                return;
            }

            // The trimmed name is written back so the view and the output path built in
            // ConvertItem use the same text.
            OutPutFileName = OutPutFileName.Trim();

            // Executing blocks a second run on the same item while FFmpeg works. Executed blocks
            // re-exporting the same MediaInfoItem until another file is loaded and replaces it.
            if (MediaInfoItem.StateInFFmepg == MediaInfo.VideoStateInFFmepg.Executing)
            {
                ToastView.Show(GetXamlResources.GetXamlString("Key198") + "！", ToastIcons.Success);
                return;
            }
            else if (MediaInfoItem.StateInFFmepg == MediaInfo.VideoStateInFFmepg.Executed)
            {
                ToastView.Show(GetXamlResources.GetXamlString("Key197") + "！", ToastIcons.Success);
                return;
            }
            ConvertItem();
        }

        private void SelectRadioButtonMethod(string obj)
        {
            // The command parameter "1" selects video output and any other non-empty value selects
            // audio-only; null or empty is ignored.
            if (string.IsNullOrEmpty(obj))
            {
                return;
            }
            IsVideoSelected =  obj == "1" ? true : false;
            // 切换时同步更新 CurrentAudioFormats
            if (IsVideoSelected)
            {
                // Video mode takes its codec list from the selected video format and resets both
                // codec choices to the first entries. This relies on OnLoadedMethod having set
                // VideoFormatItem.
                CurrentAudioFormats = new ObservableCollection<AudioCodeFormat>(_VideoFormatItem.AudioFormats);
                VideoCodeFormatItem = VideoFormatItem.ValidFormats.FirstOrDefault();
                AudioCodeFormatItem = CurrentAudioFormats.FirstOrDefault();
            }
            else
            {
                // Audio mode takes its codecs from the selected audio format. Index 2 of
                // AudioBitRates is the 128kbps entry built by AddAudioBitRatesListData, so that
                // list must already be loaded.
                CurrentAudioFormats = new ObservableCollection<AudioCodeFormat>(_AudioFormatItem.AudioFormats);
                AudioCodeFormatItem = CurrentAudioFormats.FirstOrDefault();
                AudioBitRateItem = AudioBitRates[2];
            }
        }

        private void ClearTextBoxMethod()
        {
            // Clearing the name makes ExportFileMethod refuse to export until a name is entered.
            OutPutFileName = "";
        }

        #endregion
        #region 添加媒体
        public override void AddFileMethon()
        {

            // Single-file picker that uses the shared filter from App.Locator.OpenFiles.
            OpenFileDialog openFileDialog = new OpenFileDialog()
            {
                Multiselect = false,
                Filter = App.Locator.OpenFiles.diaLogFilter,
                RestoreDirectory = true,
                Title = GetXamlResources.GetXamlString("Key193")
            };
            // ShowDialog returns a nullable bool and GetValueOrDefault treats null as false, so a
            // cancelled dialog leaves FilePath and MediaInfoItem unchanged.
            if (openFileDialog.ShowDialog().GetValueOrDefault())
            {
                FilePath = openFileDialog.FileName;
                AddFileWithVideoInfo(openFileDialog.FileName);
            }
        }
        /// <summary>
        /// Declared async void, so callers cannot await it. After the empty-name check, the work
        /// runs on a thread-pool task, and any exception thrown there, including one from probing,
        /// is caught and shown as the Key11 message.
        /// </summary>
        public override async void AddFileWithVideoInfo(string fileName)
        {
            try
            {
                if (string.IsNullOrEmpty(fileName))
                {
                    await ShowUserTipHelper.ShowTrue(GetXamlResources.GetXamlString("Key199"), "VideoTranscode");
                    return;
                }
                await Task.Run(async () =>
                {
                    FileInfo fileInfo = new FileInfo(fileName);
                    // A path that does not exist ends the task without any message.
                    if (fileInfo.Exists)
                    {
                        MediaInfo mediaInfo = new MediaInfo
                        {
                            FileName = fileInfo.Name,
                        };
                        MediaInfo VideoMsg = FFmpegHelper.GetVideoMsg(fileName);

                        // When the probe lists no audio formats, one placeholder entry whose
                        // TypeName is the Key8 resource text is added and selected, so audio
                        // bindings have an item to show.
                        if (VideoMsg.ListAudioDecodeFormat == null || VideoMsg.ListAudioDecodeFormat.Count == 0)
                        {
                            VideoMsg.ListAudioDecodeFormat = new List<AudioDecodeFormatType> { new AudioDecodeFormatType { TypeName = GetXamlResources.GetXamlString("Key8") } };
                            VideoMsg._AudioDecodeFormatType = VideoMsg.ListAudioDecodeFormat[0];
                        }
                        if(VideoMsg.IsValidMediaFile)
                        {
                            // The preview bitmap is converted on the worker thread. Only the
                            // assignments to bound properties are marshalled to the UI thread with
                            // Dispatcher.Invoke.
                            VideoMsg.PreviewImg =  BitmapTool.ToBitmapImage(VideoMsg.Preview);
                            System.Windows.Application.Current.Dispatcher.Invoke(() =>
                            {
                                MediaInfoItem = VideoMsg;
                                // The default output name is the source name, then "_" and a
                                // 14-digit local timestamp in yyyyMMddHHmmss form; for example,
                                // movie.mp4 gives movie_ followed by that timestamp.
                                OutPutFileName = System.IO.Path.GetFileNameWithoutExtension(fileName) + "_" + DateTime.Now.ToString("yyyyMMddHHmmss");
                            });

                        }
                        else {
                            // A file the probe marks invalid is reported with its name between the
                            // Key9 and Key10 strings, and MediaInfoItem keeps its previous value.
                            await ShowUserTipHelper.ShowTrue(GetXamlResources.GetXamlString("Key9") + VideoMsg.FileName + GetXamlResources.GetXamlString("Key10"), "VideoTranscode");
                        }
                    }
                });
            }
            catch (Exception)
            {
                await ShowUserTipHelper.ShowTrue(GetXamlResources.GetXamlString("Key11"), "VideoTranscode");
            }

        }
        #endregion
        #region 初始化界面
        /// <summary>
        /// Fills the three option lists before choosing defaults, because the selection setters
        /// read them. Setting VideoFormatItem in video mode rebuilds CurrentAudioFormats, which the
        /// AudioCodeFormatItem default below reads.
        /// </summary>
        public override void OnLoadedMethod(Window obj)
        {
            MigrationText = GetXamlResources.GetXamlString("Key47");
            IsLoading = Visibility.Visible;
            base.OnLoadedMethod(obj);
            
            // The allVideoFormat resource must be non-empty, otherwise the first VideoFormatItem
            // is null and reading its ValidFormats throws.
            AddVideoFormatListData();
            AddAudioFormatListData();
            AddAudioBitRatesListData();

            VideoFormatItem = VideoFormatList.FirstOrDefault();
            // These two lines repeat what the VideoFormatItem setter does in video mode. That way
            // the defaults are still set when the setter skips because the item is unchanged, for
            // example on a second load.
            VideoCodeFormatItem = VideoFormatItem.ValidFormats.FirstOrDefault();
            AudioCodeFormatItem = CurrentAudioFormats.FirstOrDefault();

            VideoBitRateItem = VideoBitRates.FirstOrDefault();
            FrameRate = VideoFormats.FirstOrDefault();
            Resolution = VideoFrameRates.FirstOrDefault();
            AudioBitRateItem = AudioBitRates.FirstOrDefault();
            // AudioFormatItem is set last. In video mode its setter only stores the value, and in
            // audio mode it needs AudioBitRates already filled.
            AudioFormatItem = AudioFormatList.FirstOrDefault();

            IsLoading = Visibility.Collapsed;

        }

        private void AddAudioFormatListData()
        {
            // Clearing first keeps repeated loads from duplicating entries; each table row becomes
            // one format whose codec list maps to AudioCodeFormat items.
            AudioFormatList.Clear();
            foreach (var fmt in AudioFormats)
            {
                AudioFormatList.Add(new VideoFormat
                {
                    Name = fmt.Name,                // 格式名 "MP3"、"OGG"
                    Description = fmt.Extension,    // 扩展名 "mp3"
                    AudioFormats = fmt.SupportedCodecs.Select(c => new AudioCodeFormat
                    {
                        Name = c.Name,              // 显示名 "MP3"
                        Description = c.Description // 编码器名称 "libmp3lame"
                    }).ToList()
                });
            }
        }
        void AddVideoFormatListData()
        {
            VideoFormatList.Clear();
            // The application resource "allVideoFormat" must be an array of VideoFormat; a missing
            // resource or another element type throws here.
            foreach (VideoFormat format in (Array)System.Windows.Application.Current.Resources["allVideoFormat"])
            {
                VideoFormatList.Add(format);
            }

        }

        void AddAudioBitRatesListData()
        {
            // Replaces the collection instead of refilling it, so the explicit
            // RaisePropertyChanged below is what makes bindings see the new instance. Entry order
            // matters: index 2 (128kbps) is the audio-mode default, and BitInt feeds
            // ResolveProfile.
            AudioBitRates = new ObservableCollection<AudioBitRate>{
                new AudioBitRate{Description="32kbps",Name="32kbps",BitInt=32},
                new AudioBitRate{Description="64kbps",Name="64kbps",BitInt=64},
                new AudioBitRate{Description="128kbps",Name="128kbps",BitInt=128},
                new AudioBitRate{Description="192kbps",Name="192kbps",BitInt=192},
                new AudioBitRate{Description="256kbps",Name="256kbps",BitInt=256},
                new AudioBitRate{Description="320kbps",Name="320kbps",BitInt=320},
            };

            RaisePropertyChanged("AudioBitRates");
        }

        #endregion
        #region 设置和属性


        /// <summary>
        /// Custom output width as text. It is filled when a "width*height" resolution entry is
        /// chosen, or typed by the user when the Key87 entry enables editing; ConvertAttribute uses
        /// it only in the Key87 case.
        /// </summary>
        string newWidth = "1920";
        public string NewWidth
        {
            get => newWidth;
            set
            {
                newWidth = value;
                RaisePropertyChanged(nameof(NewWidth));

            }
        }

        string newHeight = "1080";

        public string NewHeight
        {
            get => newHeight;
            set
            {
                newHeight = value;
                RaisePropertyChanged(nameof(NewHeight));
            }
        }


        /// <summary>
        /// Plain auto-property with no notification of its own; the Resolution setter raises its
        /// change after deciding its value.
        /// </summary>
        public bool IsRatioIsEnabled { get; set; } = false;
        #region 视频格式列表
        VideoFormat _AudioFormatItem;
        /// <summary>
        /// Acts only in audio mode: it rebuilds the codec list from the chosen audio format,
        /// selects its first codec and resets the audio bit rate to 128kbps. The new value is
        /// dereferenced there, so it must not be null in audio mode.
        /// </summary>
        public VideoFormat AudioFormatItem
        {
            get => _AudioFormatItem;
            set
            {
                if (_AudioFormatItem != value)
                {
                    _AudioFormatItem = value;
                    RaisePropertyChanged(nameof(AudioFormatItem));
                    if (!IsVideoSelected)
                    {
                        CurrentAudioFormats = new ObservableCollection<AudioCodeFormat>(_AudioFormatItem.AudioFormats);
                        AudioCodeFormatItem = CurrentAudioFormats.FirstOrDefault();
                        AudioBitRateItem = AudioBitRates[2];
                    }
                }
            }
        }
        VideoFormat _VideoFormatItem;
        /// <summary>
        /// Acts only in video mode: the chosen format's AudioFormats become the codec list, and the
        /// first valid video codec and the first audio codec are selected.
        /// </summary>
        public VideoFormat VideoFormatItem
        {
            get => _VideoFormatItem;
            set
            {
                if (_VideoFormatItem != value)
                {
                    _VideoFormatItem = value;
                    RaisePropertyChanged(nameof(VideoFormatItem));
                    if (IsVideoSelected)
                    {
                        CurrentAudioFormats = new ObservableCollection<AudioCodeFormat>(_VideoFormatItem.AudioFormats);
                        VideoCodeFormatItem = VideoFormatItem.ValidFormats.FirstOrDefault();
                        AudioCodeFormatItem = CurrentAudioFormats.FirstOrDefault();
                    }
                }
            }
        }
        VideoCodeFormat _VideoCodeFormatItem;

        public VideoCodeFormat VideoCodeFormatItem
        {
            get => _VideoCodeFormatItem;
            set
            {
                if (_VideoCodeFormatItem != value)
                {
                    _VideoCodeFormatItem = value;
                    RaisePropertyChanged(nameof(VideoCodeFormatItem));
                }
            }
        }
        AudioCodeFormat _AudioCodeFormatItem;

        public AudioCodeFormat AudioCodeFormatItem
        {
            get => _AudioCodeFormatItem;
            set
            {
                if (_AudioCodeFormatItem != value)
                {
                    _AudioCodeFormatItem = value;
                    RaisePropertyChanged(nameof(AudioCodeFormatItem));
                }
            }
        }


        AudioBitRate _VideoBitRateItem;
        /// <summary>
        /// Reuses AudioBitRate for the video bit rate. ConvertItem parses its Description, so
        /// "128kbps" gives 128000, and an entry whose Description is the Key48 text means no
        /// bit-rate override.
        /// </summary>
        public AudioBitRate VideoBitRateItem
        {
            get => _VideoBitRateItem;
            set
            {
                if (_VideoBitRateItem != value)
                {
                    _VideoBitRateItem = value;
                    RaisePropertyChanged(nameof(VideoBitRateItem));
                }
            }
        }

        AudioDecodeFormatType _FrameRate;
        /// <summary>
        /// TypeName is either the Key48 text or a whole-number string that ConvertAttribute parses,
        /// so "30" gives 30.
        /// </summary>
        public AudioDecodeFormatType FrameRate
        {
            get => _FrameRate;
            set
            {
                if (_FrameRate != value)
                {
                    _FrameRate = value;
                    RaisePropertyChanged(nameof(FrameRate));
                }
            }
        }
        AudioDecodeFormatType _Resolution;
        public AudioDecodeFormatType Resolution
        {
            get => _Resolution;
            set
            {
                if (_Resolution == value) return;
                // The flag is reset first so that only the Key87 entry leaves custom-size editing
                // enabled.
                IsRatioIsEnabled = false;
                _Resolution = value;
                // Entries other than Key48 and Key87 are expected to read "width*height", so
                // "1280*720" sets NewWidth "1280" and NewHeight "720". A TypeName without that
                // pattern sets both to empty strings, because an unmatched group's Value is empty.
                if (Resolution.TypeName != GetXamlResources.GetXamlString("Key48") && Resolution.TypeName != GetXamlResources.GetXamlString("Key87"))
                {
                    var pattern = @"(\d+)\*(\d+)";
                    var regex = new Regex(pattern);
                    var match = regex.Match(Resolution.TypeName);
                    NewWidth = match.Groups[1].Value;
                    NewHeight = match.Groups[2].Value;
                }
                else if (Resolution.TypeName == GetXamlResources.GetXamlString("Key87"))
                {
                    IsRatioIsEnabled = true;
                }
                // Both notifications are raised because IsRatioIsEnabled does not notify on its
                // own.
                RaisePropertyChanged(nameof(Resolution));
                RaisePropertyChanged(nameof(IsRatioIsEnabled));

            }
        }
        AudioBitRate _AudioBitRateItem;
        public AudioBitRate AudioBitRateItem
        {
            get => _AudioBitRateItem;
            set
            {
                if (_AudioBitRateItem != value)
                {
                    _AudioBitRateItem = value;
                    RaisePropertyChanged(nameof(AudioBitRateItem));
                }
            }
        }


        /// <summary>
        /// 当前音频编码器下拉列表，根据选中的音频格式动态切换
        /// </summary>
        ObservableCollection<AudioCodeFormat> _currentAudioFormats;
        /// <summary>
        /// Both format setters and SelectRadioButtonMethod replace this list rather than edit it,
        /// and each replacement is followed by picking its first entry as AudioCodeFormatItem.
        /// </summary>
        public ObservableCollection<AudioCodeFormat> CurrentAudioFormats
        {
            get => _currentAudioFormats;
            set
            {
                _currentAudioFormats = value;
                RaisePropertyChanged(nameof(CurrentAudioFormats));
            }
        }
        #endregion
        #endregion
        #region 转换
        /// <summary>
        /// 检查文件名是否可行
        /// </summary>
        /// <param name="directory">目录</param>
        /// <param name="fileName">取消后缀名的文件名</param>
        /// <param name="suffixName">格式后缀名</param>
        /// <param name="index">防止重读的整数</param>
        /// <returns></returns>
        public string CheckFileNames(string directory, string fileName, string suffixName, int index = 0)
        {
            // Recursive search for a free name: index 0 adds no suffix and later indexes add _N.
            // For example, clip.mp4, then clip_1.mp4, then clip_2.mp4 are tried until one does not
            // exist, and that path is returned.
            var indexStr = index == 0 ? "" : index.ToString();
            var finxStr = string.IsNullOrEmpty(indexStr) ? "" : "_" + indexStr;
            var filePath = System.IO.Path.Combine(directory, fileName + finxStr + "." + suffixName);
            if (System.IO.File.Exists(filePath))
            {
                return CheckFileNames(directory, fileName, suffixName, (index = index + 1));
            }
            else
            {
                return filePath;
            }


        }
        /// <summary>
        /// Count of successful conversions made through this view model.
        /// </summary>
        public int UserTime { get; set; }
        void AddUserTimeOnece()
        {
            UserTime++;
            // An empty NotificationMessage is broadcast on Messenger.Default after each increment
            // so registered listeners can react to a finished conversion.
            Messenger.Default.Send(new GalaSoft.MvvmLight.Messaging.NotificationMessage(""));
        }
        /// <summary>
        /// Copies the current selections onto MediaInfoItem. Key48 entries become null so that
        /// ConvertItem passes no override for that setting, and the Key87 resolution becomes the
        /// typed NewWidth*NewHeight.
        /// </summary>
        private void ConvertAttribute()
        {
            try
            {
                if (MediaInfoItem != null)
                {
                    if (VideoCodeFormatItem != null)
                    {
                        MediaInfoItem.ConvertVideoDecodeFormat = VideoCodeFormatItem.Name == GetXamlResources.GetXamlString("Key48") ? null : VideoCodeFormatItem.Name;
                    }
                    if (Resolution != null)
                    {
                        MediaInfoItem.ConvertVideoResolutionRate = Resolution.TypeName == GetXamlResources.GetXamlString("Key48") ? null : Resolution.TypeName == GetXamlResources.GetXamlString("Key87") ? $"{NewWidth}*{NewHeight}" : Resolution.TypeName;
                    }
                    if (FrameRate != null)
                    {
                        if (FrameRate.TypeName != GetXamlResources.GetXamlString("Key48"))
                        {
                            // int.Parse throws for non-numeric text. The empty catch below absorbs
                            // that, so the bit rate and format fields after it keep their earlier
                            // values.
                            MediaInfoItem.ConvertVideoFrameRate = int.Parse(FrameRate.TypeName);
                        }
                        else
                        {
                            MediaInfoItem.ConvertVideoFrameRate = null;
                        }
                    }
                    if (VideoBitRateItem != null)
                    {
                        MediaInfoItem.ConvertVideoBitRate = VideoBitRateItem.Description == GetXamlResources.GetXamlString("Key48") ? null : VideoBitRateItem;

                    }
                    if (VideoFormatItem != null)
                    {
                        // In audio mode this is still the video-list selection; ConvertItem reads
                        // its Description as the format given to FFmpeg and its ValidFormats for
                        // the codec fallback.
                        MediaInfoItem.ConvertVideoFormat = VideoFormatItem;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Maps the audio bit rate in kbps to a sample rate and channel count, checking upper
        /// bounds in order. With the 32–320 list, 32 gives (16000, 1), 64 gives (32000, 2), and 128
        /// or more gives (44100, 2).
        /// </summary>
        private (int sampleRate, int channels) ResolveProfile(int bitrateK)
        {
            // 根据比特率简单推断采样率和声道数
            if (bitrateK <= 24) return (8000, 1);   // 8kHz 单声道
            if (bitrateK <= 32) return (16000, 1);  // 16kHz 单声道
            if (bitrateK <= 48) return (22050, 1);  // 22.05kHz 单声道
            if (bitrateK <= 64) return (32000, 2);  // 32kHz 立体声
            return (44100, 2);                      // 44.1kHz 立体声（默认）
        }


        /// <summary>
        /// 转换
        /// </summary>
        public async void ConvertItem()
        {
            // Returns without any message unless OpenVipView, given "ToolCabinetMain", completes
            // with true.
            if (!await OpenVipView("ToolCabinetMain")) return;
            IsLoading = Visibility.Visible;
            // Removing before adding leaves exactly one subscription of this instance's handler,
            // even if an earlier run subscribed it.
            FFmpegHelper.OnProcessChanged -= FFmpegHelper_OnProcessChanged;
            FFmpegHelper.OnProcessChanged += FFmpegHelper_OnProcessChanged;

            // If the source file was deleted since probing, or the export folder is missing, the
            // item is marked Failed and FFmpeg is skipped.
            if (System.IO.File.Exists(MediaInfoItem.FileInfo.FullName))
            {
                if (Directory.Exists(ExportCustomPath))
                {
                    // Selections are copied onto MediaInfoItem before any of them are read below.
                    ConvertAttribute();
                    AnalysisReportHelper.Report_FileFormat("视频格式转换");
                    // If this check fails, the state is not changed here, so the final check shows
                    // the failure toast.
                    if (MediaInfoItem.IsConvertVideo && MediaInfoItem.ConvertVideoFormat != null)
                    {
                        // In video mode the extension is the format's Name. In audio mode it is
                        // the audio format's extension, so WAV gives "wav".
                        var suffixStrName = IsVideoSelected ? MediaInfoItem.ConvertVideoFormat.Name : AudioFormatItem.Description;
                        // In this branch, output goes into a Transcode subfolder of
                        // ExportCustomPath, which is created when missing.
                        var transcodeDirectory = System.IO.Path.Combine(ExportCustomPath, "Transcode");
                        if (!Directory.Exists(transcodeDirectory))
                        {
                            Directory.CreateDirectory(transcodeDirectory);
                        }
                        // The output file's extension (suffixStrName) and the format handed to
                        // FFmpeg (suffixName) come from different fields and can differ.
                        var outPutFilePath = CheckFileNames(transcodeDirectory, OutPutFileName, suffixStrName);
                        var suffixName = MediaInfoItem.ConvertVideoFormat.Description;//视频格式的后缀名
                        // A Key48 codec choice was stored as null, so the first valid codec of the
                        // target format is used instead.
                        var videoCodec = MediaInfoItem.ConvertVideoDecodeFormat ?? MediaInfoItem.ConvertVideoFormat.ValidFormats[0].Name;//视频编码格式
                        int? videoWidth = null;
                        int? VideoHeight = null;
                        // A null resolution (the Key48 choice) becomes "", which does not match,
                        // so width and height stay null.
                        var match = new Regex(@"(\d+)\*(\d+)").Match(MediaInfoItem.ConvertVideoResolutionRate ?? "");
                        if (match.Success)
                        {
                            // "1280*720" gives width 1280 and height 720; the custom size (Key87)
                            // comes as the typed "width*height".
                            videoWidth = int.Parse(match.Groups[1].Value);
                            VideoHeight = int.Parse(match.Groups[2].Value);
                        }
                        var FrameRateItem = MediaInfoItem.ConvertVideoFrameRate;//视频转换帧数
                        int? videoBitRateItem = null;//视频转换比特率
                        // A Description such as "2000kbps" becomes 2000000; a null
                        // ConvertVideoBitRate leaves the value null.
                        if (!string.IsNullOrEmpty(MediaInfoItem.ConvertVideoBitRate?.Description))
                            videoBitRateItem = int.Parse(MediaInfoItem.ConvertVideoBitRate.Description.Replace("kbps", "")) * 1000;
                        // Executing is set before the await so that ExportFileMethod rejects
                        // another export while this one runs.
                        MediaInfoItem.StateInFFmepg = MediaInfo.VideoStateInFFmepg.Executing;
                        MediaInfoItem.OutPutFilePtah = outPutFilePath;
                        // The audio codec is the FFmpeg encoder name from the selected
                        // AudioCodeFormat, for example libmp3lame for MP3 in audio mode.
                        var audioCodec = AudioCodeFormatItem.Description;//音频解码编码
                        // Video mode passes Channel.AudioVideo, and audio-only mode passes
                        // Channel.Audio.
                        var OperationType = IsVideoSelected ? Channel.AudioVideo : Channel.Audio;//转换类型
                        try
                        {
                            // AudioBitRateItem must be set here; at 128kbps the profile is 44100
                            // Hz with 2 channels.
                            var profile = ResolveProfile(AudioBitRateItem.BitInt);

                            // A true result marks the item Executed and counts the run; a false
                            // result or an exception marks it Failed.
                            if (await FFmpegHelper.ConvertToVideoFormat(
                                MediaInfoItem.FileSourcePath,
                                outPutFilePath,
                                suffixName,
                                videoCodec,
                                FrameRateItem,
                                videoWidth,
                                VideoHeight,
                                videoBitRateItem,
                                audioCodec,
                                AudioBitRateItem.BitInt,
                                profile.sampleRate,
                                profile.channels,  // 自动匹配声道
                                OperationType))
                            {
                                MediaInfoItem.StateInFFmepg = MediaInfo.VideoStateInFFmepg.Executed;
                                AddUserTimeOnece();//增加一次完成次数
                            }
                            else
                            {
                                MediaInfoItem.StateInFFmepg = MediaInfo.VideoStateInFFmepg.Failed;
                            }
                        }
                        catch (Exception)
                        {
                            MediaInfoItem.StateInFFmepg = MediaInfo.VideoStateInFFmepg.Failed;
                        }
                    }
                }
                else
                {
                    MediaInfoItem.StateInFFmepg = MediaInfo.VideoStateInFFmepg.Failed;
                }
            }
            else
            {
                MediaInfoItem.StateInFFmepg = MediaInfo.VideoStateInFFmepg.Failed;
            }
            // The handler is removed on every path before the toast, so progress events after this
            // conversion no longer update this view model.
            FFmpegHelper.OnProcessChanged -= FFmpegHelper_OnProcessChanged;
            IsLoading = Visibility.Collapsed;
            // The toast depends only on the final state, so any path that did not reach Executed
            // reports failure.
            if (MediaInfoItem.StateInFFmepg == MediaInfo.VideoStateInFFmepg.Executed)
            {
               
                ToastView.Show("导出成功！", ToastIcons.Success);
            }
            else
            {
                ToastView.Show("导出失败！", ToastIcons.Error);
            }
        }

        private void FFmpegHelper_OnProcessChanged(TimeSpan obj)
        {
            // RestTime keeps the whole seconds of the reported time, so 90.7 s gives 90. The text
            // shows MediaInfoItem.Process as a percentage, a value this handler does not set.
            MediaInfoItem.RestTime = (int)obj.TotalSeconds;
            MigrationText = string.Format("正在转换中 {0}%", MediaInfoItem.Process);
        }

        #endregion
    }

}
