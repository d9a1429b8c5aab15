/*
 * Builds ffmpeg command lines as plain strings for compressing, clipping, merging and denoising,
 * and starts a conversion on a worker task. Every builder begins with FFmpegPath and -y, quotes
 * the input and output paths, and picks encoders from the output extension. VideoFormatConvert
 * passes a command to NewClassVideo.NewVideoFormatConvert and forwards its status events to the
 * single static ConvertStatusChanged, so every subscriber sees every conversion.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using FFmpegCurrent.Enum;
using FormatFactoryModel;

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

        /// <summary>
        /// FFmpeg 程序：程序目录下的 ffmpeg.exe，没有时用 PATH 中的 ffmpeg
        /// </summary>
        public static string FFmpegPath
        {
            get
            {
                var local = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ffmpeg.exe");
                // The local path is quoted so a base directory with spaces survives the command
                // line; the bare name relies on a PATH lookup.
                return File.Exists(local) ? Quote(local) : "ffmpeg";
            }
        }

        static string Quote(string path) => "\"" + path + "\"";

        /// <summary>
        /// 输出容器能装 H.264/AAC 时用 libx264/aac 编码；其余容器（webm、ogg、gif、dv、mxf、aif、rm……）不指定编码器，由 ffmpeg 选该容器的默认编码器，写不出的文件照常报失败
        /// </summary>
        static string Encoders(string output) => Regex.IsMatch(output, @"\.(mp4|m4v|mov|mkv|avi|flv|f4v|ts|wmv)$", RegexOptions.IgnoreCase) ? " -c:v libx264 -c:a aac" : "";

        /// <summary>
        /// 视频转换（不阻塞调用方，结果由 ConvertStatusChanged 通知）；返回运行它的 NewClassVideo，取消时由它中止
        /// </summary>
        /// <param name="cmd">完整的 FFmpeg 命令行</param>
        /// <param name="valueTime">允许超时的最大时长（秒）</param>
        public NewClassVideo VideoFormatConvert(string cmd, double valueTime)
        {
            var video = new NewClassVideo();
            video.ConvertStatusChanged += (s, e) => ConvertStatusChanged?.Invoke(s, e);
            // The task is not awaited, so the method returns at once and the caller learns the
            // outcome only through ConvertStatusChanged.
            Task.Run(() => video.NewVideoFormatConvert(cmd, valueTime));
            return video;
        }

        /// <summary>
        /// 视频压缩：按 CRF 压缩（编码器按输出容器，见 Encoders），给出比特率时作为码率上限（libx264 仍按 CRF，VP9 等要有 -b:v 才能设上限）
        /// </summary>
        public string ReturnToCompressFFmepgCMD(string input, string output, string proportion, string bitrate)
        {
            // With ffmpeg on PATH, input a.mp4, output b.mkv, proportion 23 and no bitrate, the
            // result is: ffmpeg -y -i "a.mp4" -c:v libx264 -c:a aac -crf 23 "b.mkv".
            var cmd = new StringBuilder($"{FFmpegPath} -y -i {Quote(input)}{Encoders(output)} -crf {proportion}");
            if (!string.IsNullOrWhiteSpace(bitrate))
            {
                // One value both caps the rate and sizes the buffer; bitrate 2M appends -b:v 2M
                // -maxrate 2M -bufsize 2M.
                cmd.Append($" -b:v {bitrate} -maxrate {bitrate} -bufsize {bitrate}");
            }
            cmd.Append($" {Quote(output)}");
            return cmd.ToString();
        }

        /// <summary>
        /// 视频剪辑：从 start 起截取 duration；compress 为 "-1" 时直接复制流，否则按该 CRF 与尺寸（"宽:高"）重新编码
        /// </summary>
        public string ReturnToClipFFmepgCMD(string input, string output, string start, string duration, string frameRatio, string compress)
        {
            // Placed before -i, -ss and -t act as input options: ffmpeg seeks in the input and
            // reads only duration from there.
            var cmd = new StringBuilder($"{FFmpegPath} -y -ss {start} -t {duration} -i {Quote(input)}");
            if (compress == "-1")
            {
                // Stream copy takes no filters or CRF, so frameRatio is ignored on this path.
                cmd.Append(" -c copy");
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(frameRatio))
                {
                    cmd.Append($" -vf scale={frameRatio}");
                }
                // Encoders may add nothing here, and -crf then goes to whatever encoder ffmpeg
                // picks for the container.
                cmd.Append($"{Encoders(output)} -crf {compress}");
            }
            cmd.Append($" {Quote(output)}");
            return cmd.ToString();
        }

        /// <summary>
        /// 视频合并：各片段缩放到同一尺寸与帧率后依次拼接，保留各片段的音频（没有音频的片段为静音）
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
            // 没有外加音频时，有片段有音频就连同音频一起拼接，没有音频的片段以同长的静音补上
            bool clipAudio = audios.Count == 0 && videos.Any(v => !string.IsNullOrEmpty(v.AudioDecodeFormat));
            // Maps the index of each clip with no audio codec to its duration. For example, clips
            // [with audio, without, with] where the second lasts 5 s give {1: 00:00:05}.
            var silences = Enumerable.Range(0, videos.Count).Where(i => string.IsNullOrEmpty(videos[i].AudioDecodeFormat)).ToDictionary(i => i, i => videos[i].MediaDuration);
            return ReturnToMergeFFmepgCMD(videos.Select(v => v.FileSourcePath).ToList(), clipAudio, audios.Select(a => a.FileSourcePath).ToList(), output, proportion, resolution, frameRate, silences);
        }

        /// <summary>
        /// 合并命令：clipAudio 为真时连同各片段的音频拼接，silences 中的片段（序号 → 时长）没有音频，以静音代替；有 audios 时音频换成它们的拼接
        /// </summary>
        public string ReturnToMergeFFmepgCMD(List<string> videos, bool clipAudio, List<string> audios, string output, string proportion, string resolution, string frameRate, Dictionary<int, TimeSpan> silences = null)
        {
            if (videos.Count == 0 || string.IsNullOrWhiteSpace(resolution))
            {
                return "";
            }
            var cmd = new StringBuilder($"{FFmpegPath} -y");
            // Inputs are numbered in this order, clips first and then the extra audio, so the
            // audio labels below start at videos.Count.
            foreach (var path in videos.Concat(audios))
            {
                cmd.Append($" -i {Quote(path)}");
            }
            var filter = new StringBuilder();
            var joined = new StringBuilder();
            for (int i = 0; i < videos.Count; i++)
            {
                // Every clip gets the same size, square pixels and the same frame rate, since
                // concat needs matching video parameters.
                filter.Append($"[{i}:v]scale={resolution},setsar=1,fps={frameRate}[v{i}];");
                joined.Append($"[v{i}]");
                if (clipAudio)
                {
                    // A clip with no audio gets an anullsrc of the same length, so 5 s gives
                    // anullsrc=d=5000ms. Other clips are resampled to 44.1 kHz stereo, which
                    // matches anullsrc's defaults, so all segments agree for concat.
                    filter.Append(silences != null && silences.ContainsKey(i) ? $"anullsrc=d={(long)silences[i].TotalMilliseconds}ms[a{i}];" : $"[{i}:a]aresample=44100,aformat=channel_layouts=stereo[a{i}];");
                    joined.Append($"[a{i}]");
                }
            }
            // With two clips and clip audio this gives [v0][a0][v1][a1]concat=n=2:v=1:a=1[v][a];
            // without clip audio it gives [v0][v1]concat=n=2:v=1:a=0[v].
            filter.Append($"{joined}concat=n={videos.Count}:v=1:a={(clipAudio ? "1[v][a]" : "0[v]")}");
            if (audios.Count > 0)
            {
                filter.Append(";");
                for (int i = 0; i < audios.Count; i++)
                {
                    // Extra track i is input videos.Count + i, so with three clips the first track
                    // is [3:a].
                    filter.Append($"[{videos.Count + i}:a]aresample=44100,aformat=channel_layouts=stereo[b{i}];");
                }
                for (int i = 0; i < audios.Count; i++)
                {
                    filter.Append($"[b{i}]");
                }
                filter.Append($"concat=n={audios.Count}:v=0:a=1[a]");
            }
            cmd.Append($" -filter_complex \"{filter}\" -map \"[v]\"");
            cmd.Append(clipAudio || audios.Count > 0 ? " -map \"[a]\"" : " -an");
            if (audios.Count > 0)
            {
                // 滤镜输出的音频要靠 +shortest 才能截到视频长度
                cmd.Append(" -shortest -fflags +shortest -max_interleave_delta 100M");
            }
            cmd.Append($"{Encoders(output)} -crf {proportion} -r {frameRate} {Quote(output)}");
            return cmd.ToString();
        }

        /// <summary>
        /// 视频降噪：画面 hqdn3d 降噪，音频 afftdn 降噪
        /// </summary>
        public string ReturnToDenoiseFFmepgCMD(string input, string output)
        {
            // Input a.avi and output b.mp4 give ffmpeg -y -i "a.avi" -vf hqdn3d -af afftdn -c:v
            // libx264 -c:a aac "b.mp4". No CRF is set, so the encoder's default quality applies.
            return $"{FFmpegPath} -y -i {Quote(input)} -vf hqdn3d -af afftdn{Encoders(output)} {Quote(output)}";
        }
    }
}
