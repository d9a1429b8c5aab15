/*
 * Runs each command line built by VideoConvertGIFFunction through real ffmpeg, then reads the
 * result with ffprobe: the duration, the first video stream's codec and width, and whether any
 * audio stream exists. RunBlocking covers the NewClassVideo path, where the call returns after the
 * process ends and every status event is collected. The clip test also covers the non-blocking
 * VideoFormatConvert path, which reports through a static event. Each run is expected to report
 * exactly one status: Executed on success, Failed on a missing input or an abort.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using FFmpegCurrent.Enum;
using WMMediaPlayer.Util;
using Xunit;

namespace WMMediaPlayer.Tests.Player.Tools
{
    /// <summary>
    /// 视频工具：VideoConvertGIFFunction 拼出的命令行经 NewClassVideo / VideoFormatConvert → FFmpegCurrent → ExecuteHelper → cmd.exe 运行
    /// </summary>
    public class VideoToolTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so every test writes into its own folder.
        /// </summary>
        private readonly string dir = TestPaths.NewTempDir();
        private static VideoConvertGIFFunction Function => VideoConvertGIFFunction.Instance;

        private string Out(string name) => Path.Combine(dir, name);

        /// <summary>ffprobe 读出 (时长秒, 视频编码, 宽, 是否有音频)</summary>
        private static (double, string, int, bool) Probe(string path)
        {
            // Three ffprobe calls, each printing bare CSV values: the container duration, then
            // "codec,width" for the first video stream, then one codec name per audio stream.
            var (_, format) = TestPaths.Run("ffprobe", $"-v error -show_entries format=duration -of csv=p=0 \"{path}\"");
            var (_, video) = TestPaths.Run("ffprobe", $"-v error -select_streams v:0 -show_entries stream=codec_name,width -of csv=p=0 \"{path}\"");
            var (_, audio) = TestPaths.Run("ffprobe", $"-v error -select_streams a -show_entries stream=codec_name -of csv=p=0 \"{path}\"");
            var v = video.Trim().Split(',');
            // Invariant culture makes the decimal point parse the same under any locale; any audio
            // output at all counts as having audio.
            return (double.Parse(format.Trim(), System.Globalization.CultureInfo.InvariantCulture), v[0], int.Parse(v[1]), audio.Trim().Length > 0);
        }

        /// <summary>NewClassVideo 运行命令行：返回时进程已结束，状态只报一次</summary>
        private static VideoFFmepgConvert[] RunBlocking(string cmd)
        {
            var video = new NewClassVideo();
            var states = new List<VideoFFmepgConvert>();
            var done = new ManualResetEventSlim();
            // Each status is recorded under a lock, and the first one releases the wait below.
            video.ConvertStatusChanged += (s, e) => { lock (states) states.Add(e); done.Set(); };
            video.NewVideoFormatConvert(cmd, 180);
            Assert.True(done.Wait(TimeSpan.FromSeconds(30)));
            // The short sleep after the first event lets any later status arrive too, so the array
            // comparison can show that only one was raised.
            Thread.Sleep(300);
            return states.ToArray();
        }

        [Fact]
        public void CompressCommandReencodesToH264()
        {
            // The space in the input name checks that the command quotes the path.
            var input = TestPaths.MakeVideo(dir, "in put.mp4", 2);
            var states = RunBlocking(Function.ReturnToCompressFFmepgCMD(input, Out("c.mp4"), "28", "128k"));

            Assert.Equal(new[] { VideoFFmepgConvert.Executed }, states);
            // Re-encoding should give h264, keep the 160 width and the audio, and stay close to 2
            // seconds.
            var (duration, codec, width, audio) = Probe(Out("c.mp4"));
            Assert.Equal("h264", codec);
            Assert.Equal(160, width);
            Assert.True(audio);
            Assert.InRange(duration, 1.8, 2.3);

            // 原格式为 webm：不用 libx264/aac，由 ffmpeg 选 webm 的默认编码器（VP9/Opus）
            var webm = Out("in.webm");
            TestPaths.Run("ffmpeg", $"-v error -i \"{input}\" \"{webm}\" -y");
            Assert.Equal(new[] { VideoFFmepgConvert.Executed }, RunBlocking(Function.ReturnToCompressFFmepgCMD(webm, Out("c.webm"), "28", "128k")));
            var (_, webmCodec, _, webmAudio) = Probe(Out("c.webm"));
            // The webm output should be VP9 with an audio stream.
            Assert.Equal(("vp9", true), (webmCodec, webmAudio));
        }

        [Fact]
        public void ClipCommandCutsTheRangeByCopyOrByReencoding()
        {
            var input = TestPaths.MakeVideo(dir, "in.mp4", 4);
            // With "-1" as the last argument the cut keeps the source codec, as the mpeg4 check
            // below shows. The asserted length is about 2 seconds.
            var copy = Function.ReturnToClipFFmepgCMD(input, Out("copy.mp4"), SettingsAll.TimeSpanString(TimeSpan.FromSeconds(1)), SettingsAll.TimeSpanString(TimeSpan.FromSeconds(2)), "160:120", "-1");
            // 剪辑窗口用 VideoFormatConvert：不阻塞，状态由静态事件通知
            var done = new ManualResetEventSlim();
            var state = VideoFFmepgConvert.Noting;
            EventHandler<VideoFFmepgConvert> handler = null;
            // The event is static, so the handler removes itself before signalling and does not
            // stay attached for later tests.
            handler = (s, e) => { VideoConvertGIFFunction.ConvertStatusChanged -= handler; state = e; done.Set(); };
            VideoConvertGIFFunction.ConvertStatusChanged += handler;
            Function.VideoFormatConvert(copy, 180);
            Assert.True(done.Wait(TimeSpan.FromSeconds(30)));
            Assert.Equal(VideoFFmepgConvert.Executed, state);
            var (duration, codec, _, _) = Probe(Out("copy.mp4"));
            Assert.Equal("mpeg4", codec);
            Assert.InRange(duration, 1.8, 2.3);

            // Times can also be given directly as text, including fractional seconds; "28" makes
            // this cut re-encode to h264 and scale to 80:60.
            var compressed = RunBlocking(Function.ReturnToClipFFmepgCMD(input, Out("small.mp4"), "00:00:01.500", "00:00:02", "80:60", "28"));
            Assert.Equal(new[] { VideoFFmepgConvert.Executed }, compressed);
            var (_, smallCodec, smallWidth, _) = Probe(Out("small.mp4"));
            Assert.Equal(("h264", 80), (smallCodec, smallWidth));
        }

        [Fact]
        public void MergeJoinsTheClipsWithTheirAudioOrWithAnAddedTrack()
        {
            var a = TestPaths.MakeVideo(dir, "a.mp4", 2);
            var b = TestPaths.MakeVideo(dir, "b.mp4", 1);
            var song = Out("song.mp3");
            TestPaths.Run("ffmpeg", $"-v error -f lavfi -i sine=duration=10 \"{song}\" -y");

            // Clips of 2 s and 1 s give about 3 s. Passing true keeps the clips' own audio.
            Assert.Equal(new[] { VideoFFmepgConvert.Executed }, RunBlocking(Function.ReturnToMergeFFmepgCMD(new List<string> { a, b }, true, new List<string>(), Out("m.mp4"), "18", "160:120", "30")));
            var (duration, codec, width, audio) = Probe(Out("m.mp4"));
            Assert.Equal(("h264", 160, true), (codec, width, audio));
            Assert.InRange(duration, 2.8, 3.3);

            // 加了音频：音频换成所加的音轨，截到视频长度；尺寸按所选
            Assert.Equal(new[] { VideoFFmepgConvert.Executed }, RunBlocking(Function.ReturnToMergeFFmepgCMD(new List<string> { a, b }, false, new List<string> { song }, Out("ma.mp4"), "23", "80:60", "30")));
            var (withSong, _, smallWidth, songAudio) = Probe(Out("ma.mp4"));
            Assert.Equal((80, true), (smallWidth, songAudio));
            Assert.InRange(withSong, 2.8, 3.3);

            // 无声的 webm 片段在前：其余片段的声音保留，无声片段补静音；输出沿用 webm，编码器由 ffmpeg 按容器选
            var silent = Out("silent.webm");
            TestPaths.Run("ffmpeg", $"-v error -f lavfi -i testsrc=size=160x120:rate=10:duration=1 \"{silent}\" -y");
            // The dictionary maps clip index 0, the silent webm, to its 1-second length.
            Assert.Equal(new[] { VideoFFmepgConvert.Executed }, RunBlocking(Function.ReturnToMergeFFmepgCMD(new List<string> { silent, a }, true, new List<string>(), Out("mixed.webm"), "30", "160:120", "30", new Dictionary<int, TimeSpan> { [0] = TimeSpan.FromSeconds(1) })));
            var (mixed, mixedCodec, _, mixedAudio) = Probe(Out("mixed.webm"));
            Assert.Equal(("vp9", true), (mixedCodec, mixedAudio));
            Assert.InRange(mixed, 2.8, 3.3);

            // 没有片段时没有命令（合并界面在拼命令前就按片段数提示 Key108）
            Assert.Equal("", Function.ReturnToMergeFFmepgCMD(new List<string>(), false, new List<string>(), Out("x.mp4"), "18", "160:120", "30"));
        }

        [Fact]
        public void DenoiseCommandReencodesTheVideo()
        {
            var input = TestPaths.MakeVideo(dir, "in.mp4", 1);
            Assert.Equal(new[] { VideoFFmepgConvert.Executed }, RunBlocking(Function.ReturnToDenoiseFFmepgCMD(input, Out("d.mp4"))));
            var (_, codec, _, audio) = Probe(Out("d.mp4"));
            Assert.Equal(("h264", true), (codec, audio));
        }

        [Fact]
        public void AFailedRunOrAStopReportsFailedOnce()
        {
            // A missing input makes ffmpeg fail, which is reported as a single Failed.
            Assert.Equal(new[] { VideoFFmepgConvert.Failed }, RunBlocking(Function.ReturnToCompressFFmepgCMD(Out("missing.mp4"), Out("x.mp4"), "23", "")));

            // 运行中中止：报 Failed，之后进程结束的状态不再转发
            var video = new NewClassVideo();
            var states = new List<VideoFFmepgConvert>();
            video.ConvertStatusChanged += (s, e) => { lock (states) states.Add(e); };
            // NewVideoFormatConvert blocks until the process ends, so it runs on its own thread
            // while the test aborts it.
            var run = new Thread(() => video.NewVideoFormatConvert("sleep 1", 180));
            run.Start();
            // This gives the command time to start before the abort.
            Thread.Sleep(300);
            video.AbortProcessKill();
            run.Join();
            // The sleep after Join leaves time for any status from the process exit, so the
            // single-element assert would catch a second report.
            Thread.Sleep(300);
            Assert.Equal(new[] { VideoFFmepgConvert.Failed }, states.ToArray());
        }
    }
}
