/*
 * Runs a short ffmpeg job through NewFFmpegHelpe and checks that the helper which ran reports
 * Executed, while a second, idle instance reports nothing. FirstState wraps the subscription and
 * the start, then waits for the first state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using FFmpegCurrent;
using FFmpegCurrent.Enum;
using Video.Common.Helpers;
using Xunit;

namespace WMMediaPlayer.Tests.Media
{
    /// <summary>
    /// 002 FFmpegCurrent：经 cmd.exe（Linux 上为 stubs/cmd）运行 ffmpeg 命令行并转发状态
    /// </summary>
    public class FFmpegCurrentTests
    {
        private readonly string dir = TestPaths.NewTempDir();

        private ExecuteOptions Options(string commandLine) =>
            new ExecuteOptions { Arguments = commandLine, OutPutLogPath = dir + Path.DirectorySeparatorChar };

        /// <summary>
        /// -v error limits ffmpeg's stderr to errors; testsrc makes a 1 s 64x48 clip at 5 fps, and
        /// -y overwrites any existing file.
        /// </summary>
        private string MakeCommand(string name) =>
            $"ffmpeg -v error -f lavfi -i testsrc=size=64x48:rate=5:duration=1 {Path.Combine(dir, name)} -y";

        /// <summary>运行一次，返回第一个状态（Mono 会把 Exited 报两次，第二次读到的进程已清空，报 Failed）</summary>
        private static VideoFFmepgConvert FirstState(Action<EventHandler<VideoFFmepgConvert>> run)
        {
            var states = new List<VideoFFmepgConvert>();
            var done = new ManualResetEventSlim();
            // The handler may run off the test thread, so adds are locked; done is set on the
            // first state, and the 30 s Wait fails the test instead of hanging.
            run((s, e) => { lock (states) states.Add(e); done.Set(); });
            Assert.True(done.Wait(TimeSpan.FromSeconds(30)));
            return states[0];
        }

        [Fact]
        public void EachNewFFmpegHelpeRelaysOnlyItsOwnRun()
        {
            // This instance never runs; its list is still empty after the other run, which shows
            // the status event belongs to each instance and is not shared.
            var idle = new NewFFmpegHelpe();
            var idleStates = new List<VideoFFmepgConvert>();
            idle.ConvertStatusChanged += (s, e) => idleStates.Add(e);
            Assert.Equal(VideoFFmepgConvert.Executed, FirstState(handler =>
            {
                var helper = new NewFFmpegHelpe();
                helper.ConvertStatusChanged += handler;
                helper.Run("cmd.exe", Options(MakeCommand("a.mp4")));
            }));
            Assert.True(File.Exists(Path.Combine(dir, "a.mp4")));
            Assert.Empty(idleStates);
        }
    }
}
