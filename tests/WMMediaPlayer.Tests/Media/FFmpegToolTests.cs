/*
 * Exercises FFmpegHelper and PictureHelper on small media files that ffmpeg makes in a per-test
 * temp directory, and checks the results with FFProbe. OnProcessChanged is a static event, so each
 * test that subscribes removes its handler in finally; otherwise the handler would keep firing
 * during later tests. cutProcessor and CloseApp are also reached statically, with no instance
 * passed around.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using FFMpegCore;
using FFMpegCore.Enums;
using FFmpegTool;
using Xunit;

namespace WMMediaPlayer.Tests.Media
{
    /// <summary>
    /// 003 FFmpegTool：切割、转码、停止、截图、音频和探测，都在 ffmpeg 现做的小文件上运行
    /// </summary>
    public class FFmpegToolTests
    {
        private readonly string dir = TestPaths.NewTempDir();

        /// <summary>
        /// This method hides System.IO.Path inside the class, so the framework type is written out
        /// in full here.
        /// </summary>
        private string Path(string name) => System.IO.Path.Combine(dir, name);

        /// <summary>前 1 秒红色、后 3 秒蓝色的视频（每帧都是关键帧）</summary>
        private string MakeRedThenBlue()
        {
            var path = Path("rb.mp4");
            // -g 1 makes every frame a key frame; 1 s of red plus 3 s of blue at 10 fps gives a 4
            // s clip whose 11th frame is the first blue one.
            TestPaths.Run("ffmpeg", "-v error -f lavfi -i color=c=red:s=64x48:r=10:d=1 -f lavfi -i color=c=blue:s=64x48:r=10:d=3 " +
                $"-filter_complex concat=n=2:v=1:a=0 -c:v mpeg4 -g 1 \"{path}\" -y");
            return path;
        }

        [Fact]
        public async Task CutVideoCopiesTheAskedStartAndLength()
        {
            var output = Path("cut.mp4");
            // Given 1 s and 3 s on the 4 s clip, the output is expected to last about 2 s; the 1.8
            // to 2.2 range allows for frame rounding.
            var task = FFmpegHelper.CutVideo(MakeRedThenBlue(), output, TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(3), out var cancel);

            // The out parameter returns the same object that the helper keeps in its static
            // cutProcessor member.
            Assert.Same(cancel, FFmpegHelper.cutProcessor);
            Assert.True(await task);
            Assert.InRange(FFProbe.Analyse(output).Duration.TotalSeconds, 1.8, 2.2);
            // 从第 1 秒起切：第一帧已是蓝色
            var head = FFmpegHelper.GetVideoCaptureHead(FFProbe.Analyse(output, int.MaxValue));
            // At pixel (5,5), a blue channel above 200 and a red channel below 50 mean the first
            // frame is blue, not the red that comes before second 1.
            Assert.True(head.GetPixel(5, 5).B > 200 && head.GetPixel(5, 5).R < 50);
        }

        [Fact]
        public void SnapshotOfAnAnalysisWithoutVideoIsNull()
        {
            // 截图失败（无视频流）时返回 null，调用方据此判断
            var audio = Path("a.wav");
            TestPaths.Run("ffmpeg", $"-v error -f lavfi -i sine=duration=1 \"{audio}\" -y");
            Assert.Null(FFmpegHelper.GetVideoCapture(FFProbe.Analyse(audio, int.MaxValue)));
        }

        [Fact]
        public async Task ConvertToVideoFormatAppliesTheOptionsAndReportsProgress()
        {
            var output = Path("out.avi");
            var progress = TimeSpan.Zero;
            Action<TimeSpan> onProgress = t => progress = t;
            FFmpegHelper.OnProcessChanged += onProgress;
            try
            {
                // 播放器的视频模式传入 Channel.AudioVideo
                Assert.True(await FFmpegHelper.ConvertToVideoFormat(TestPaths.MakeVideo(dir), output, "avi", "mpeg4", 5, 80, 60, 300, "mp2", 64, channel: Channel.AudioVideo));
            }
            finally
            {
                FFmpegHelper.OnProcessChanged -= onProgress;
            }

            var result = FFProbe.Analyse(output);
            Assert.Equal("avi", result.Format.FormatName);
            Assert.Equal("mpeg4", result.PrimaryVideoStream.CodecName);
            Assert.Equal(80, result.PrimaryVideoStream.Width);
            Assert.Equal(60, result.PrimaryVideoStream.Height);
            Assert.Equal(5, result.PrimaryVideoStream.AvgFrameRate);
            Assert.Equal("mp2", result.PrimaryAudioStream.CodecName);
            // progress holds the last time reported by the static event, so any positive value
            // shows that progress was raised.
            Assert.True(progress > TimeSpan.Zero);
            // 不覆盖已有的输出文件
            await Assert.ThrowsAnyAsync<Exception>(() => FFmpegHelper.ConvertToVideoFormat(TestPaths.MakeVideo(dir), output, "avi", "mpeg4", null, null, null, null));
        }

        [Fact]
        public async Task CloseAppStopsARunningConversion()
        {
            // 1 秒的片段复制循环成 10 分钟：生成只需复制，转码却要数秒，取消时仍在运行
            var input = Path("long.mp4");
            // -stream_loop -1 repeats the input without end and -t 600 stops it at 600 s, copying
            // packets without re-encoding.
            TestPaths.Run("ffmpeg", $"-v error -stream_loop -1 -i \"{TestPaths.MakeVideo(dir, "short.mp4", 1)}\" -t 600 -c copy \"{input}\" -y");
            var started = new TaskCompletionSource<bool>();
            // TrySetResult ignores every progress report after the first.
            Action<TimeSpan> onProgress = t => started.TrySetResult(true);
            FFmpegHelper.OnProcessChanged += onProgress;
            try
            {
                var task = FFmpegHelper.ConvertToVideoFormat(input, Path("long.mkv"), "matroska", "libx264", null, null, null, null);
                // 在报告进度的线程上接着走：Mono 的线程池被 ffmpeg 的读流和等待占满，排队的续延常要等到转码结束
                Assert.Same(started.Task, await Task.WhenAny(started.Task, Task.Delay(30000)).ConfigureAwait(false));

                // Stops the conversion started above; the task is then expected to end with
                // OperationCanceledException or a type derived from it.
                FFmpegHelper.CloseApp();

                await Assert.ThrowsAnyAsync<OperationCanceledException>(() => task);
            }
            finally
            {
                FFmpegHelper.OnProcessChanged -= onProgress;
            }
        }

        [Fact]
        public async Task AudioPathsWriteAudioOnlyFiles()
        {
            var input = TestPaths.MakeVideo(dir);

            // ConvertToAudioFormat takes format, codec and sample rate; the loop below checks
            // 22050 Hz against the probe.
            Assert.True(await FFmpegHelper.ConvertToAudioFormat(input, Path("a.mp3"), "mp3", "libmp3lame", 22050));
            // 转码页的音频模式：只留音频，按给定编码、采样率和声道数
            Assert.True(await FFmpegHelper.ConvertToVideoFormat(input, Path("b.mp3"), "mp3", null, null, null, null, null, "libmp3lame", 64, 22050, 1, Channel.Audio));

            foreach (var name in new[] { "a.mp3", "b.mp3" })
            {
                var result = FFProbe.Analyse(Path(name));
                // Neither file has a video stream: both calls drop video.
                Assert.Empty(result.VideoStreams);
                Assert.Equal("mp3", result.PrimaryAudioStream.CodecName);
                Assert.Equal(22050, result.PrimaryAudioStream.SampleRateHz);
            }
            Assert.Equal(1, FFProbe.Analyse(Path("b.mp3")).PrimaryAudioStream.Channels);
        }

        [Fact]
        public void PictureHelpersReadPictureFiles()
        {
            foreach (var ext in new[] { "png", "jpg", "gif" })
            {
                TestPaths.Run("ffmpeg", $"-v error -f lavfi -i color=c=red:s=40x30 -frames:v 1 \"{Path("p." + ext)}\" -y");
            }
            File.WriteAllText(Path("p.txt"), "text");

            // Each picture gets its upper-case type name, and the text file is reported as
            // INCONFORMITY.
            Assert.Equal(new[] { "PNG", "JPG", "GIF", "INCONFORMITY" },
                new[] { "png", "jpg", "gif", "txt" }.Select(e => PictureHelper.CheckTextFile(Path("p." + e))));
            // GetFrames returns an image whose Size matches the 40x30 source GIF.
            Assert.Equal(new Size(40, 30), PictureHelper.GetFrames(Path("p.gif"), dir).Size);
            File.WriteAllBytes(Path("one"), new byte[] { 1 });
            // A one-byte file makes the check read past its end, and the EndOfStreamException
            // reaches the caller.
            Assert.Throws<EndOfStreamException>(() => PictureHelper.CheckTextFile(Path("one")));
        }
    }
}
