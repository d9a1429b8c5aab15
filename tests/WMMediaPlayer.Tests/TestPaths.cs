/*
 * Shared helpers for the tests: unique temporary folders, finding the repository root, running a
 * child process and capturing its standard output, and generating a small test clip with ffmpeg.
 * The assembly attribute turns off parallel test runs for the whole test assembly.
 */
using System;
using System.Diagnostics;
using System.IO;

// Mono 同时等待多个子进程时会丢失或重复 Exited 事件，测试依次运行
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace WMMediaPlayer.Tests
{
    /// <summary>测试共用：临时目录、仓库位置和子进程运行</summary>
    internal static class TestPaths
    {
        public static string Repo
        {
            get
            {
                var dir = AppDomain.CurrentDomain.BaseDirectory;
                while (!File.Exists(Path.Combine(dir, "WMMediaPlayer.sln"))) dir = Path.GetDirectoryName(dir);
                return dir;
            }
        }

        public static string NewTempDir()
        {
            // The "N" format gives 32 hex digits without hyphens, so each call makes a new folder.
            var dir = Path.Combine(Path.GetTempPath(), "wmtest-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>运行一个程序，返回 (退出码, 标准输出)</summary>
        public static (int, string) Run(string file, string arguments, string home = null)
        {
            var info = new ProcessStartInfo(file, arguments) { UseShellExecute = false, RedirectStandardOutput = true };
            // HOME is overridden only for the child; the mono registry tests rely on it.
            if (home != null) info.EnvironmentVariables["HOME"] = home;
            using (var p = Process.Start(info))
            {
                // Standard output is read to the end before WaitForExit so a full pipe cannot
                // block the child. Standard error is not captured.
                var output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return (p.ExitCode, output);
            }
        }

        /// <summary>用 ffmpeg 生成一段小测试视频</summary>
        public static string MakeVideo(string dir, string name = "in.mp4", int seconds = 2)
        {
            var path = Path.Combine(dir, name);
            // A 160x120 test pattern at 10 frames per second plus a sine tone, cut to the shorter
            // of the two and encoded as mpeg4 with aac; -y overwrites any earlier file.
            Run("ffmpeg", $"-v error -f lavfi -i testsrc=size=160x120:rate=10:duration={seconds} -f lavfi -i sine=duration={seconds} -shortest -c:v mpeg4 -c:a aac \"{path}\" -y");
            return path;
        }
    }
}
