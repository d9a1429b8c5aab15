using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using FFmpegCurrent.Enum;
using FormatFactoryModel;
using Video.Common.Helpers;

namespace WMMediaPlayer
{
    /// <summary>
    /// 视频功能：拼接压缩、剪辑、合并、降噪的 FFmpeg 命令行，并经 cmd.exe 运行（FFmpegCurrent → ExecuteHelper）
    /// </summary>
    public class VideoConvertGIFFunction
    {
        public static VideoConvertGIFFunction Instance { get; } = new VideoConvertGIFFunction();

        /// <summary>
        /// 转换状态发生改变（共用的静态事件）
        /// </summary>
        public static event EventHandler<VideoFFmepgConvert> ConvertStatusChanged;

        static VideoConvertGIFFunction()
        {
            FFmpegCurrent.FFmpegHelper.ConvertStatusChanged += (s, e) => ConvertStatusChanged?.Invoke(s, e);
        }

        /// <summary>
        /// FFmpeg 程序：程序目录下的 ffmpeg.exe，没有时用 PATH 中的 ffmpeg
        /// </summary>
        public static string FFmpegPath
        {
            get
            {
                var local = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ffmpeg.exe");
                return File.Exists(local) ? Quote(local) : "ffmpeg";
            }
        }

        static string Quote(string path) => "\"" + path + "\"";

        /// <summary>
        /// 视频转换（不阻塞调用方，结果由 ConvertStatusChanged 通知）
        /// </summary>
        /// <param name="cmd">完整的 FFmpeg 命令行</param>
        /// <param name="valueTime">允许超时的最大时长（秒）</param>
        public void VideoFormatConvert(string cmd, double valueTime)
        {
            FFmpegCurrent.FFmpegHelper.Run("cmd.exe", new ExecuteOptions
            {
                Arguments = cmd,
                ValueTime = valueTime,
                Process = new System.Diagnostics.Process(),
            });
        }

        /// <summary>
        /// 视频压缩：libx264 按 CRF 压缩，给出比特率时作为码率上限，音频转为 AAC
        /// </summary>
        public string ReturnToCompressFFmepgCMD(string input, string output, string proportion, string bitrate)
        {
            var cmd = new StringBuilder($"{FFmpegPath} -y -i {Quote(input)} -c:v libx264 -crf {proportion}");
            if (!string.IsNullOrWhiteSpace(bitrate))
            {
                cmd.Append($" -maxrate {bitrate} -bufsize {bitrate}");
            }
            cmd.Append($" -c:a aac {Quote(output)}");
            return cmd.ToString();
        }

        /// <summary>
        /// 视频剪辑：从 start 起截取 duration；compress 为 "-1" 时直接复制流，否则按该 CRF 与尺寸（"宽:高"）重新编码
        /// </summary>
        public string ReturnToClipFFmepgCMD(string input, string output, string start, string duration, string frameRatio, string compress)
        {
            var cmd = new StringBuilder($"{FFmpegPath} -y -ss {start} -t {duration} -i {Quote(input)}");
            if (compress == "-1")
            {
                cmd.Append(" -c copy");
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(frameRatio))
                {
                    cmd.Append($" -vf scale={frameRatio}");
                }
                cmd.Append($" -c:v libx264 -crf {compress} -c:a aac");
            }
            cmd.Append($" {Quote(output)}");
            return cmd.ToString();
        }

        /// <summary>
        /// 视频合并：各片段缩放到同一尺寸与帧率后依次拼接，保留各片段的音频
        /// </summary>
        public string ReturnToMergeFFmepgCMD(List<MediaInfo> videos, string output, string proportion, string resolution, string frameRate)
        {
            return ReturnToMergeFFmepgCMD(videos, new List<MediaInfo>(), output, proportion, resolution, frameRate);
        }

        /// <summary>
        /// 视频合并并配音：各片段缩放到同一尺寸与帧率后依次拼接，音频换成所加的音频（依次拼接，截到视频长度）
        /// </summary>
        public string ReturnToMergeFFmepgCMD(List<MediaInfo> videos, List<MediaInfo> audios, string output, string proportion, string resolution, string frameRate)
        {
            if (videos == null || videos.Count == 0)
            {
                return "";
            }
            audios = audios ?? new List<MediaInfo>();
            // 没有外加音频时，只有每个片段都有音频才能连同音频一起拼接
            bool clipAudio = audios.Count == 0 && videos.All(v => !string.IsNullOrEmpty(v.AudioDecodeFormat));
            return ReturnToMergeFFmepgCMD(videos.Select(v => v.FileSourcePath).ToList(), clipAudio, audios.Select(a => a.FileSourcePath).ToList(), output, proportion, resolution, frameRate);
        }

        /// <summary>
        /// 合并命令：clipAudio 为真时连同各片段的音频拼接；有 audios 时音频换成它们的拼接
        /// </summary>
        public string ReturnToMergeFFmepgCMD(List<string> videos, bool clipAudio, List<string> audios, string output, string proportion, string resolution, string frameRate)
        {
            if (videos.Count == 0 || string.IsNullOrWhiteSpace(resolution))
            {
                return "";
            }
            var cmd = new StringBuilder($"{FFmpegPath} -y");
            foreach (var path in videos.Concat(audios))
            {
                cmd.Append($" -i {Quote(path)}");
            }
            var filter = new StringBuilder();
            var joined = new StringBuilder();
            for (int i = 0; i < videos.Count; i++)
            {
                filter.Append($"[{i}:v]scale={resolution},setsar=1,fps={frameRate}[v{i}];");
                joined.Append($"[v{i}]");
                if (clipAudio)
                {
                    filter.Append($"[{i}:a]aresample=44100,aformat=channel_layouts=stereo[a{i}];");
                    joined.Append($"[a{i}]");
                }
            }
            filter.Append($"{joined}concat=n={videos.Count}:v=1:a={(clipAudio ? "1[v][a]" : "0[v]")}");
            if (audios.Count > 0)
            {
                filter.Append(";");
                for (int i = 0; i < audios.Count; i++)
                {
                    filter.Append($"[{videos.Count + i}:a]aresample=44100,aformat=channel_layouts=stereo[b{i}];");
                }
                for (int i = 0; i < audios.Count; i++)
                {
                    filter.Append($"[b{i}]");
                }
                filter.Append($"concat=n={audios.Count}:v=0:a=1[a]");
            }
            cmd.Append($" -filter_complex \"{filter}\" -map \"[v]\"");
            cmd.Append(clipAudio || audios.Count > 0 ? " -map \"[a]\" -c:a aac" : " -an");
            if (audios.Count > 0)
            {
                // 滤镜输出的音频要靠 +shortest 才能截到视频长度
                cmd.Append(" -shortest -fflags +shortest -max_interleave_delta 100M");
            }
            cmd.Append($" -c:v libx264 -crf {proportion} -r {frameRate} {Quote(output)}");
            return cmd.ToString();
        }

        /// <summary>
        /// 视频降噪：画面 hqdn3d 降噪，音频 afftdn 降噪
        /// </summary>
        public string ReturnToDenoiseFFmepgCMD(string input, string output)
        {
            return $"{FFmpegPath} -y -i {Quote(input)} -vf hqdn3d -af afftdn -c:v libx264 -c:a aac {Quote(output)}";
        }
    }
}
