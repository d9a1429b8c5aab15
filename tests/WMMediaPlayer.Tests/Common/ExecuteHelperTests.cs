/*
 * Runs real command lines through ExecuteHelper and checks the state it raises on exit, its exit
 * code and output readers, its log copy and its argument checks, then checks the Verify guard
 * helpers. Each test instance has its own temp directory, used both for outputs and as the log
 * root passed in OutPutLogPath. RunAndWaitState subscribes before Run and blocks on an event that
 * the first reported state sets, so the outcome of Run is observed through the event.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using FFmpegCurrent.Enum;
using Video.Common;
using Video.Common.Helpers;
using Video.Common.Helpers.Impls;
using Xunit;

namespace WMMediaPlayer.Tests.Common
{
    /// <summary>
    /// ExecuteHelper 通过 cmd.exe /c 运行命令行（Linux 上由 stubs/cmd 代替 cmd.exe）
    /// </summary>
    public class ExecuteHelperTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test writes into its own fresh
        /// directory.
        /// </summary>
        private readonly string dir = TestPaths.NewTempDir();

        private ExecuteOptions Options(string commandLine) =>
            new ExecuteOptions { Arguments = commandLine, OutPutLogPath = dir + Path.DirectorySeparatorChar };

        private VideoFFmepgConvert RunAndWaitState(string commandLine)
        {
            var helper = new ExecuteHelper();
            var states = new List<VideoFFmepgConvert>();
            // The handler sets this so the test can wait for the exit callback; the 30 s Wait
            // fails the assert instead of hanging.
            var done = new ManualResetEventSlim();
            helper.ConvertStatusChanged += (s, e) => { states.Add(e); done.Set(); };
            // 由调用方持有 Process，Exited 读取退出码时进程尚未释放
            var options = Options(commandLine);
            options.Process = new System.Diagnostics.Process();
            helper.Run("cmd.exe", options);
            Assert.True(done.Wait(TimeSpan.FromSeconds(30)));
            // Mono 在 WaitForExit 与异步等待中可能各引发一次 Exited，以第一次为准
            return states[0];
        }

        [Fact]
        public void RunMakesTheFileAndReportsExecuted()
        {
            var output = Path.Combine(dir, "out.mp4");
            var state = RunAndWaitState($"ffmpeg -f lavfi -i testsrc=size=64x48:rate=5:duration=1 {output} -y");

            Assert.Equal(VideoFFmepgConvert.Executed, state);
            Assert.True(new FileInfo(output).Length > 0);
            // ffmpeg 写在标准错误里的内容被复制到日志
            Assert.Contains("testsrc", File.ReadAllText(Path.Combine(dir, "Log", "log.txt")));
        }

        [Fact]
        public void FailingCommandReportsFailedAndItsExitCode()
        {
            Assert.Equal(VideoFFmepgConvert.Failed, RunAndWaitState("ffmpeg -i missing.mp4 x.mp4"));
            // RunAndGetExitCode returns the command's exit status: 'exit 3' through the shell
            // gives 3.
            Assert.Equal(3, new ExecuteHelper().RunAndGetExitCode("cmd.exe", Options("exit 3")));
            // 只写标准错误的程序：输出取自错误输出
            Assert.Contains("missing.mp4", new ExecuteHelper().RunAndGetOutput("cmd.exe", Options("ffprobe missing.mp4")));
            // 标准输出多于管道缓冲时边运行边读取，程序不会卡住
            var large = System.Threading.Tasks.Task.Run(() => new ExecuteHelper().RunAndGetOutput("cmd.exe", Options("ffmpeg -f lavfi -i testsrc=size=320x240:rate=5:duration=1 -f rawvideo -")));
            Assert.True(large.Wait(TimeSpan.FromSeconds(30)));
            // Even at one byte per pixel a single 320x240 frame is 76800 bytes, so the output
            // passes the 65536 bytes checked here.
            Assert.True(large.Result.Length > 65536);
        }

        [Fact]
        public void ProgramThatCannotStartReportsFailed()
        {
            var helper = new ExecuteHelper();
            var states = new List<VideoFFmepgConvert>();
            helper.ConvertStatusChanged += (s, e) => states.Add(e);
            // The executable does not exist; the failure to start comes back through the event as
            // exactly one Failed state, not as an exception.
            helper.Run(Path.Combine(dir, "none.exe"), Options("x"));
            Assert.Equal(new List<VideoFFmepgConvert> { VideoFFmepgConvert.Failed }, states);
            // The Run(string, string) overload rejects a whitespace-only program name with
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => helper.Run(" ", "x"));
        }

        [Fact]
        public void VerifyGuardsThrowAsTheirCommentsSay()
        {
            Assert.Equal("bad", Assert.Throws<Exception>(() => Verify.ThrowIf(true, "bad")).Message);
            Assert.Throws<ArgumentNullException>(() => Verify.IsNull(null, "x"));
            Assert.Throws<ArgumentException>(() => Verify.IsNullOrWhiteSpace("  ", "x"));
            // Whitespace passes IsNullOrEmpty, while the empty string below throws.
            Verify.IsNullOrEmpty("  ", "x");
            Assert.Throws<ArgumentException>(() => Verify.IsNullOrEmpty("", "x"));
            Assert.Throws<ArgumentException>(() => Verify.CheckArgument(true, "x"));
            Assert.Throws<InvalidOperationException>(() => Verify.CheckInvalidOperationState(true));
            // The path passed is an existing directory, not a file, and FileNotFound still throws
            // for it.
            Assert.Throws<FileNotFoundException>(() => Verify.FileNotFound(dir));
        }
    }
}
