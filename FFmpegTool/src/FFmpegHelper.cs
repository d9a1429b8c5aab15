/*
 * Wraps FFMpegCore to probe media files into MediaInfo or VideolnfoClip models with a first-frame
 * preview, and to cut or transcode files asynchronously with ffmpeg. Each job reports progress
 * through static events and exposes a cancel action through a static field. Every new job of a
 * kind overwrites that field, so only the latest cut, video conversion and audio conversion can be
 * cancelled, and CloseApp cancels only the two conversions. Video and audio conversion share
 * OnProcessChanged, so a subscriber sees progress from both. BitmapToBitmapImage turns GDI+
 * previews into WPF BitmapSources.
 */
using FFMpegCore;
using FFMpegCore.Arguments;
using FFMpegCore.Enums;
using FormatFactoryModel;
using System;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using Brushes = System.Drawing.Brushes;
using Point = System.Drawing.Point;

namespace FFmpegTool
{
    /// <summary>
    /// FFmpeg繁体API处理辅助类
    /// </summary>
    public class FFmpegHelper
    {
        /// <summary>
        /// 视频切割取消函数
        /// </summary>
        public static Action cutProcessor;
        /// <summary>
        /// 视频处理进度回调函数
        /// </summary>
        public static event Action<TimeSpan> OnProcessChanged;
        /// <summary>
        /// 视频切割进度回调函数
        /// </summary>
        public static event Action<TimeSpan> PercentChanged;

        /// <summary>
        /// 视频关闭函数
        /// </summary>
        public static Action VideoConverterStopCallBack;
        /// <summary>
        /// 音频关闭函数
        /// </summary>
        public static Action AudioConverterStopCallBack;

        /// <summary>
        /// 取出视频的编码信息、分辨率、帧数
        /// </summary>
        /// <param name="inputPath"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        static MediaInfo GetVideoMsg(string inputPath, System.Drawing.Size size)
        {

            // Fills the model step by step. A missing file only sets FileExist to false. Any
            // exception while probing sets IsValidMediaFile to false and skips IsLoaded, leaving
            // the fields assigned before the failure in place.
            MediaInfo mediaInfo = new MediaInfo
            {
                FileSourcePath = inputPath
            };
            if (FileExist(inputPath))
            {
                try
                {
                    FileInfo inputFile = new System.IO.FileInfo(inputPath);
                    mediaInfo.FileInfo = inputFile;
                    // Size in mebibytes with two decimals, e.g. 5,242,880 bytes gives "5.00M"; the
                    // decimal separator follows the current culture.
                    mediaInfo.FileSize = (inputFile.Length / 1048576.0).ToString("f2") + "M";
                    mediaInfo.FileName = inputFile.Name;
                    mediaInfo.FileExtension = inputFile.Extension.TrimStart('.');
                    IMediaAnalysis mediaAnalysis = FFProbe.Analyse(inputPath, Int32.MaxValue);
                    if (mediaAnalysis != null)
                    {
                        mediaInfo.MediaDuration = mediaAnalysis.Format.Duration;
                        mediaInfo.MediaFormat = mediaAnalysis.Format.FormatName;
                    }
                    // 音频编码信息
                    if (mediaAnalysis.PrimaryAudioStream != null)
                    {
                        mediaInfo.IsConvertAudio = true;
                        mediaInfo.AudioDecodeFormat = mediaAnalysis.PrimaryAudioStream.CodecName;
                        mediaInfo.AudioSampleRate = mediaAnalysis.PrimaryAudioStream.SampleRateHz;
                        mediaInfo.ListAudioDecodeFormat = mediaAnalysis.PrimaryAudioStream.ListAudioDecodeFormat;
                        // Indexing [0] assumes the list has at least one entry; an empty list
                        // throws and ends in the catch below.
                        mediaInfo._AudioDecodeFormatType = mediaAnalysis.PrimaryAudioStream.ListAudioDecodeFormat[0];
                    }
                    // 视频编码和视频帧率不为空的情况下才视为视频文件
                    if (mediaAnalysis.PrimaryVideoStream != null && !double.IsNaN(mediaAnalysis.PrimaryVideoStream.AvgFrameRate))
                    {
                        mediaInfo.VideoDecodeFormat = mediaAnalysis.PrimaryVideoStream.CodecName;
                        mediaInfo.VideoWidth = mediaAnalysis.PrimaryVideoStream.Width;
                        mediaInfo.VideoHeight = mediaAnalysis.PrimaryVideoStream.Height;
                        mediaInfo.VideoFrameRate = mediaAnalysis.PrimaryVideoStream.FrameRate;
                        // The bit rate is truncated to int.
                        mediaInfo.VideoSamplingRate = (int)mediaAnalysis.PrimaryVideoStream.BitRate;

                        // GetVideoCaptureHead returns null on failure, so Preview can be null
                        // while the file still counts as loaded.
                        mediaInfo.Preview = GetVideoCaptureHead(mediaAnalysis, size);
                        // Resetting IsConvertAudio makes a video with sound count as video. As a
                        // result, the check below marks only files without a qualifying video
                        // stream as audio files.
                        mediaInfo.IsConvertAudio = false;
                        mediaInfo.IsConvertVideo = true;
                    }
                    if (mediaInfo.IsConvertAudio)
                    {
                        mediaInfo.IsAudioFile = true;
                    }
                    mediaInfo.IsLoaded = true;
                }
                catch (Exception)
                {
                    mediaInfo.IsValidMediaFile = false;
                }
            }
            else
            {
                mediaInfo.FileExist = false;
            }

            return mediaInfo;
        }

        /// <summary>
        /// 取出视频编码信息、分辨率、帧数
        /// </summary>
        /// <param name="inputPath"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        static VideolnfoClip GetVideoClipMsg(string inputPath, System.Drawing.Size size)
        {

            // Same probe, classification and failure flags as the MediaInfo overload, written into
            // a VideolnfoClip.
            VideolnfoClip mediaInfo = new VideolnfoClip
            {
                FileSourcePath = inputPath
            };
            if (FileExist(inputPath))
            {
                try
                {
                    FileInfo inputFile = new System.IO.FileInfo(inputPath);
                    mediaInfo.FileInfo = inputFile;
                    mediaInfo.FileSize = (inputFile.Length / 1048576.0).ToString("f2") + "M";
                    mediaInfo.FileName = inputFile.Name;
                    mediaInfo.FileExtension = inputFile.Extension.TrimStart('.');
                    IMediaAnalysis mediaAnalysis = FFProbe.Analyse(inputPath, Int32.MaxValue);
                    mediaInfo.MediaDuration = mediaAnalysis.Format.Duration;
                    mediaInfo.MediaFormat = mediaAnalysis.Format.FormatName;
                    if (mediaAnalysis.PrimaryAudioStream != null)
                    {
                        mediaInfo.IsConvertAudio = true;
                        mediaInfo.AudioDecodeFormat = mediaAnalysis.PrimaryAudioStream.CodecName;
                        mediaInfo.AudioSampleRate = mediaAnalysis.PrimaryAudioStream.SampleRateHz;
                        mediaInfo.ListAudioDecodeFormat = mediaAnalysis.PrimaryAudioStream.ListAudioDecodeFormat;
                        mediaInfo._AudioDecodeFormatType = mediaAnalysis.PrimaryAudioStream.ListAudioDecodeFormat[0];
                    }
                    if (mediaAnalysis.PrimaryVideoStream != null && !double.IsNaN(mediaAnalysis.PrimaryVideoStream.AvgFrameRate))
                    {
                        mediaInfo.VideoDecodeFormat = mediaAnalysis.PrimaryVideoStream.CodecName;
                        mediaInfo.VideoWidth = mediaAnalysis.PrimaryVideoStream.Width;
                        mediaInfo.VideoHeight = mediaAnalysis.PrimaryVideoStream.Height;
                        mediaInfo.VideoFrameRate = mediaAnalysis.PrimaryVideoStream.FrameRate;
                        mediaInfo.VideoSamplingRate = (int)mediaAnalysis.PrimaryVideoStream.BitRate;

                        mediaInfo.Preview = GetVideoCaptureHead(mediaAnalysis, size);
                        mediaInfo.IsConvertAudio = false;
                        mediaInfo.IsConvertVideo = true;
                    }
                    if (mediaInfo.IsConvertAudio)
                    {
                        mediaInfo.IsAudioFile = true;
                    }
                    mediaInfo.IsLoaded = true;
                }
                catch (Exception)
                {
                    mediaInfo.IsValidMediaFile = false;
                }
            }
            else
            {
                mediaInfo.FileExist = false;
            }

            return mediaInfo;
        }

        /// <summary>
        /// 裁剪页面取出视频的编码信息、分辨率、帧数
        /// </summary>
        /// <param name="inputPath"></param>
        /// <returns></returns>
        public static MediaInfo GetVideoCutMsg(string inputPath)
        {
            // Cut page previews are 114x64, while the conversion and clip views use 176x120.
            return GetVideoMsg(inputPath, new System.Drawing.Size(114, 64));
        }

        /// <summary>
        /// 视频转码页面取出视频的编码信息、分辨率、帧数
        /// </summary>
        /// <param name="inputPath"></param>
        /// <returns></returns>
        public static MediaInfo GetVideoMsg(string inputPath)
        {
            return GetVideoMsg(inputPath, new System.Drawing.Size(176, 120));
        }

        /// <summary>
        /// 视频片段数据处理
        /// </summary>
        /// <param name="inputPath"></param>
        /// <returns></returns>
        public static VideolnfoClip GetVideoClipMsg(string inputPath)
        {
            return GetVideoClipMsg(inputPath, new System.Drawing.Size(176, 120));
        }

        /// <summary>
        /// 视频切割
        /// </summary>
        /// <param name="input"></param>
        /// <param name="output"></param>
        /// <param name="startTime"></param>
        /// <param name="endTime"></param>
        /// <param name="cancelAction"></param>
        /// <returns></returns>
        public static Task<bool> CutVideo(string input, string output, TimeSpan startTime, TimeSpan endTime, out Action cancelAction)
        {
            // Seeks to startTime and copies both streams for endTime minus startTime without
            // re-encoding, so 00:01:00 to 00:01:30 writes the 30 seconds after the first minute.
            // The true flags make FFMpegCore check that input exists and let ffmpeg overwrite
            // output.
            var task = FFMpegArguments
                .FromFileInput(input, true)
                .OutputToFile(output, true, op => op.Seek(startTime)
                .WithDuration(endTime - startTime).CopyChannel(Channel.Both).PreserveMetadata())
                 .CancellableThrough(out cancelAction);
            // The same cancel action is stored in cutProcessor so code without the out variable
            // can stop the cut; the next call replaces it.
            cutProcessor = cancelAction;
            // PercentChanged receives the processed position as a TimeSpan, not a percentage.
            return task.NotifyOnProgress(v => PercentChanged?.Invoke(v)).ProcessAsynchronously();
        }

        /// <summary>
        /// 视频转码
        /// </summary>
        /// <param name="input">输入文件</param>
        /// <param name="output">输出文件</param>
        /// <param name="formatName">输出格式</param>
        /// <param name="videoCode">视频编码</param>
        /// <param name="frameRate">视频帧率30</param>
        /// <param name="width">视频分辨率（宽）1280</param>
        /// <param name="height">视频分辨率（高）720</param>
        /// <param name="bitRate">视频采样率</param>
        /// <param name="audioCode">音频编码</param>
        /// <param name="audioBit">音频比特率</param>
        /// <param name="sampleRate">音频采样率</param>
        /// <param name="audioTrack">音频音道</param>
        /// <returns></returns>
        public static Task<bool> ConvertToVideoFormat(string input, string output, string formatName, string videoCode, double? frameRate, int? width, int? height, int? bitRate, string audioCode = "", int audioBit = -1, int sampleRate = -1, int audioTrack = -1, Channel channel = Channel.Video)
        {
            // The options depend on channel. Channel.Audio drops video and applies the audio
            // settings, and Channel.Video applies format, video and audio settings. Any other
            // channel adds no options at all, leaving ffmpeg to derive everything from the output
            // file name. In both branches, -1 and null mean the setting is left to ffmpeg.
            var task = FFMpegArguments
           .FromFileInput(input)
           .OutputToFile(output, false, options =>
           {
               // With Channel.Audio, the video is dropped and only the audio options below apply.
               if (channel == Channel.Audio)
               {
                   options = options.DisableChannel(Channel.Video);
                   if (!string.IsNullOrWhiteSpace(audioCode))
                       options = options.WithAudioCodec(audioCode);
                   if (audioBit != -1)
                       options = options.WithAudioBitrate(audioBit);
                   if (sampleRate != -1)
                       options = options.WithAudioSamplingRate(sampleRate);
                   if (audioTrack != -1)
                       options = options.WithAudioTrack(audioTrack);
               }
               else if (channel == Channel.Video)
               {
                   //2023-10-18 根据用户浏览 过滤下面格式
                   if (formatName != "mpg" && formatName!= "ogv" && formatName != "3GP" && formatName != "swf")
                   {
                       // The listed names are not forced, so ffmpeg picks the container from the
                       // output extension. The comparison is case-sensitive, so "3gp" is still
                       // forced.
                       options = options.ForceFormat(formatName);
                   }
                   if (!string.IsNullOrWhiteSpace(videoCode))
                       options = options.WithVideoCodec(videoCode);
                   if (frameRate.HasValue)
                       options = options.WithFramerate(frameRate.Value);
                   if (!string.IsNullOrWhiteSpace(audioCode))
                       options = options.WithAudioCodec(audioCode);
                   if (audioBit != -1)
                       options = options.WithAudioBitrate(audioBit);
                   if (bitRate.HasValue)
                       options = options.WithVideoBitrate(bitRate.Value);
                   // Resizing needs both dimensions; a width without a height, or the reverse, is
                   // ignored. sampleRate and audioTrack are not applied in this branch.
                   if (width.HasValue && height.HasValue)
                       options = options.Resize(width.Value, height.Value);
                   options = options.PreserveMetadata();
               }
           }).CancellableThrough(out VideoConverterStopCallBack);

            // CancellableThrough above replaced VideoConverterStopCallBack, so CloseApp stops this
            // job. Progress goes to the shared OnProcessChanged event.
            return task.NotifyOnProgress(v => OnProcessChanged?.Invoke(v)).ProcessAsynchronously();
        }

        /// <summary>
        /// 音频转码
        /// </summary>
        /// <param name="input"></param>
        /// <param name="output"></param>
        /// <param name="audioFormat"></param>
        /// <param name="audioDecodeFormat"></param>
        /// <param name="sampleRate"></param>
        /// <returns></returns>
        public static Task<bool> ConvertToAudioFormat(string input, string output, string audioFormat, string audioDecodeFormat, int? sampleRate)
        {
            // The container is always forced to audioFormat, so it must be a format name ffmpeg
            // accepts. Codec and sample rate are optional, and the cancel action replaces
            // AudioConverterStopCallBack.
            var task = FFMpegArguments
                .FromFileInput(input)
                .OutputToFile(output, false, options =>
                {
                    options = options.ForceFormat(audioFormat);
                    if (!string.IsNullOrWhiteSpace(audioDecodeFormat))
                        options = options.WithAudioCodec(audioDecodeFormat);
                    if (sampleRate.HasValue)
                        options = options.WithAudioSamplingRate(sampleRate.Value);
                    options = options.PreserveMetadata();
                }).CancellableThrough(out AudioConverterStopCallBack);
            return task.NotifyOnProgress(v => OnProcessChanged?.Invoke(v)).ProcessAsynchronously();
        }



        /// <summary>
        /// 视频进度条滚动条图片获取 当前获取是定制方法可以自己修改为任意数字
        /// </summary>
        /// <param name="mediaAnalysis"></param>
        public static void GetMainFrame(IMediaAnalysis mediaAnalysis)
        {
            // Throws when the analysis has no primary video stream. Durations from one to seven
            // seconds take one frame per whole second: 4.6 s gives count 4, interval 1 and frames
            // at 1 to 4 s. Under one second, count is 0 and the loop takes none.
            double durationSeconds = mediaAnalysis.PrimaryVideoStream.Duration.TotalSeconds;
            int count = 7;
            if (durationSeconds <= count)
            {
                count = (int)Math.Floor(durationSeconds);
            }
            // Frames are evenly spaced, e.g. a 70 s video gives an interval of 10 and frames at 10, 20 ... 70
            // s. The snapshots are taken and then discarded.
            int intervalSeconds = (int)Math.Floor(durationSeconds / count);
            for (int i = 1; i <= count; i++)
            {
                GetVideoCapture(mediaAnalysis, timeSpan: TimeSpan.FromSeconds(i * intervalSeconds));
            }
        }

        /// <summary>
        ///  视频截图
        /// </summary>
        /// <param name="mediaFileAnalysis">视频分析</param>
        /// <param name="size">尺寸</param>
        /// <param name="timeSpan">时间段</param>
        /// <returns></returns>
        public static Bitmap GetVideoCapture(IMediaAnalysis mediaFileAnalysis, System.Drawing.Size? size = null, TimeSpan? timeSpan = null)
        {
            // Any exception from FFMpeg.Snapshot becomes null; null size and timeSpan are passed
            // on unchanged.
            try
            {
                return FFMpeg.Snapshot(mediaFileAnalysis, size, timeSpan);
            }
            catch (Exception )
            {
                return null;
            }
        }

        /// <summary>
        /// 视频截取第一帧
        /// </summary>
        /// <param name="mediaFileAnalysis"></param>
        /// <param name="size"></param>
        /// <param name="timeSpan"></param>
        /// <returns></returns>
        public static Bitmap GetVideoCaptureHead(IMediaAnalysis mediaFileAnalysis, System.Drawing.Size? size = null, TimeSpan? timeSpan = null)
        {
            try
            {
                // Failures become null here as well, which GetVideoMsg stores as a missing Preview
                // rather than an invalid file.
                return FFMpeg.SnapshotHead(mediaFileAnalysis, size, timeSpan);
            }
            catch (Exception )
            {
                return null;
            }
        }

        /// <summary>
        /// 判断文件是否存在
        /// </summary>
        /// <param name="inputFile"></param>
        /// <returns></returns>
        public static bool FileExist(string inputFile)
        {
            // File.Exists returns false, not an exception, for a null, empty or malformed path.
            return File.Exists(inputFile);
        }

        /// <summary>
        /// 关闭应用
        /// </summary>
        public static void CloseApp()
        {
            // Each callback is the cancel action of the last conversion started; cutProcessor is
            // not invoked here.
            VideoConverterStopCallBack?.Invoke();
            AudioConverterStopCallBack?.Invoke();
        }

        /// <summary>
        /// Bitmap转BitmapSource
        /// </summary>
        /// <param name="bitmap"></param>
        /// <returns></returns>
        public static BitmapSource BitmapToBitmapImage(System.Drawing.Bitmap bitmap)
        {
            // Despite the name, the result is a BitmapSource. GetHbitmap allocates a GDI object,
            // which CreateBitmapSourceFromHBitmap copies and finally always frees. Any exception,
            // including one from a null bitmap, returns null.
            IntPtr hBitmap = IntPtr.Zero;
            try
            {
                // The HBITMAP from GetHbitmap is copied into the BitmapSource and freed below.
                hBitmap = bitmap.GetHbitmap();
                return System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                        hBitmap, IntPtr.Zero, System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            }
            catch
            {
                return null;
            }
            finally
            {
                // If GetHbitmap failed, hBitmap is still zero and DeleteObject does nothing.
                DeleteObject(hBitmap);
            }
        }

        /// <summary>
        /// GDI's DeleteObject releases the HBITMAP handle, which the garbage collector does not
        /// track.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);
    }
}
