/*
 * 替身：代替厂商在 FFMpegCore 上加的成员（原版未随包提供）。
 * 以 C# 14 扩展成员挂在真实的 FFMpegCore 5.5.0 类型上，只含本项目调用到的成员，
 * 每个成员都通过 ffprobe / ffmpeg 做真实的工作。
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using FFMpegCore.Enums;

namespace FFMpegCore
{
    /// <summary>
    /// 音频解码格式项：TypeName 显示内容，Name 取值
    /// </summary>
    public class AudioDecodeFormatType
    {
        public string TypeName { get; set; }
        public string Name { get; set; }
    }

    public static class FFMpegCoreExtensions
    {
        /// <summary>
        /// 分析结果与其文件路径的对应（IMediaAnalysis 不带路径，截图要用）
        /// </summary>
        static readonly ConditionalWeakTable<IMediaAnalysis, string> AnalysedPaths = new ConditionalWeakTable<IMediaAnalysis, string>();

        extension(AudioStream stream)
        {
            /// <summary>
            /// 转音频可选的格式：至少含该音频流自身的编码
            /// </summary>
            public List<AudioDecodeFormatType> ListAudioDecodeFormat =>
                new List<AudioDecodeFormatType> { new AudioDecodeFormatType { TypeName = stream.CodecName, Name = stream.CodecName } };
        }

        extension(Channel)
        {
            /// <summary>
            /// 音视频一起处理，按视频通道处理
            /// </summary>
            public static Channel AudioVideo => Channel.Video;
        }

        extension(FFMpegArgumentOptions options)
        {
            /// <summary>
            /// 保留源文件的元数据
            /// </summary>
            public FFMpegArgumentOptions PreserveMetadata() => options.WithCustomArgument("-map_metadata 0");

            /// <summary>
            /// 音频声道数
            /// </summary>
            public FFMpegArgumentOptions WithAudioTrack(int channels) => options.WithCustomArgument($"-ac {channels}");
        }

        extension(FFProbe)
        {
            /// <summary>
            /// 分析媒体文件（outputCapacity 不再使用），并记下路径
            /// </summary>
            public static IMediaAnalysis Analyse(string filePath, int outputCapacity)
            {
                var analysis = FFProbe.Analyse(filePath);
                AnalysedPaths.Add(analysis, filePath);
                return analysis;
            }

            /// <summary>
            /// ffprobe 能读出音频或视频流即为音视频文件
            /// </summary>
            public static bool IsValidMultiMediaFile(string filePath)
            {
                try
                {
                    var analysis = FFProbe.Analyse(filePath);
                    return analysis.AudioStreams.Count > 0 || analysis.VideoStreams.Count > 0;
                }
                catch (Exception)
                {
                    return false;
                }
            }

            /// <summary>
            /// 快速获取音视频流信息：流数量、时长（秒）和各流编码
            /// </summary>
            public static (int audioStreamCount, int videoStreamCount, double durationSeconds, string audioStreams, string videoStreams) FastGetMediaInfo(string filePath)
            {
                var analysis = FFProbe.Analyse(filePath);
                return (analysis.AudioStreams.Count, analysis.VideoStreams.Count, analysis.Duration.TotalSeconds,
                    string.Join(",", analysis.AudioStreams.Select(s => s.CodecName)),
                    string.Join(",", analysis.VideoStreams.Select(s => s.CodecName)));
            }
        }

        extension(FFMpeg)
        {
            /// <summary>
            /// 截取一帧为 Bitmap（time 为空时取 ffmpeg 的默认位置）
            /// </summary>
            public static Bitmap Snapshot(IMediaAnalysis source, Size? size = null, TimeSpan? time = null)
            {
                if (!AnalysedPaths.TryGetValue(source, out var input))
                {
                    throw new ArgumentException("分析结果没有对应的文件路径", nameof(source));
                }
                var png = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".png");
                try
                {
                    FFMpeg.Snapshot(input, png, size, time);
                    using (var stream = new MemoryStream(File.ReadAllBytes(png)))
                    using (var frame = new Bitmap(stream))
                    {
                        return new Bitmap(frame);
                    }
                }
                finally
                {
                    File.Delete(png);
                }
            }

            /// <summary>
            /// 截取第一帧为 Bitmap
            /// </summary>
            public static Bitmap SnapshotHead(IMediaAnalysis source, Size? size = null, TimeSpan? time = null) =>
                FFMpeg.Snapshot(source, size, time ?? TimeSpan.Zero);
        }
    }
}
