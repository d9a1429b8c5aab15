/*
 * Lets the uninstaller run from a copy in the temp folder, so the install folder (which holds
 * Uninstall.exe itself) can be removed, and removes that copy again when it exits.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Uninstall.Utils
{
    public static class ExeHelper
    {
        /// <summary>
        /// 临时目录下副本文件夹名的前缀
        /// </summary>
        const string TempFolderPrefix = "Uninstall_";

        /// <summary>
        /// 卸载程序自身（Uninstall.exe）的路径
        /// </summary>
        static string CurrentExePath => new Uri(typeof(ExeHelper).Assembly.EscapedCodeBase).LocalPath;

        /// <summary>
        /// 当前程序是否运行在临时目录下的副本文件夹（前缀加 GUID 命名）中；只比较文件夹名，临时目录的长短路径写法不影响判断
        /// </summary>
        static bool IsInTempPath(string exeDirectory)
        {
            // The whole folder name must match: the prefix followed by exactly 32 lowercase hex
            // digits, which is what Guid "N" format produces; the match is case-sensitive.
            return Regex.IsMatch(Path.GetFileName(exeDirectory), "^" + TempFolderPrefix + "[0-9a-f]{32}$");
        }

        /// <summary>
        /// 不在临时目录时：把程序及其旁边的依赖复制到临时目录的新文件夹，用同样的参数启动副本，返回 true。
        /// 已在临时目录或复制、启动失败时返回 false，由本进程继续运行。
        /// </summary>
        public static bool TryRunCurrentExeInTempPath(string[] args)
        {
            try
            {
                var exePath = CurrentExePath;
                // Already running from a copy, so return false and let this process continue; this
                // also keeps the copy from spawning yet another copy.
                if (IsInTempPath(Path.GetDirectoryName(exePath))) return false;

                // A fresh GUID per launch gives each run its own empty folder.
                var tempDirectory = Path.Combine(Path.GetTempPath(), TempFolderPrefix + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(tempDirectory);
                foreach (var file in GetExeFiles(exePath))
                {
                    // No overwrite is needed: the folder is new and every file comes from the same
                    // directory, so file names are distinct.
                    File.Copy(file, Path.Combine(tempDirectory, Path.GetFileName(file)));
                }

                var tempExePath = Path.Combine(tempDirectory, Path.GetFileName(exePath));
                // Each argument is quoted again so the copy rebuilds the same args array; the
                // Process handle is disposed at once without waiting for the copy.
                using (Process.Start(new ProcessStartInfo(tempExePath, string.Join(" ", args.Select(QuoteArg))) { UseShellExecute = false, WorkingDirectory = tempDirectory }))
                {
                }
                return true;
            }
            catch
            {
                // Any failure while copying or starting returns false, so the original process
                // runs the uninstaller itself.
                return false;
            }
        }

        /// <summary>
        /// 程序、它的配置文件、渠道配置，以及它（逐层）引用的、放在它旁边的程序集
        /// </summary>
        static IEnumerable<string> GetExeFiles(string exePath)
        {
            var directory = Path.GetDirectoryName(exePath);
            var files = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { exePath };
            // A breadth-first walk over references: only DLLs found beside the exe are added and
            // scanned in turn, and HashSet.Add returning false stops repeats and cycles.
            var pending = new Queue<Assembly>(new[] { typeof(ExeHelper).Assembly });
            while (pending.Count > 0)
            {
                foreach (var reference in pending.Dequeue().GetReferencedAssemblies())
                {
                    var file = Path.Combine(directory, reference.Name + ".dll");
                    if (File.Exists(file) && files.Add(file))
                    {
                        pending.Enqueue(Assembly.LoadFrom(file));
                    }
                }
            }
            // The exe's .config and AccountConfig.ini go along when present, because AccountConfig
            // reads the ini from the running program's base directory.
            foreach (var file in new[] { exePath + ".config", Path.Combine(directory, "AccountConfig.ini") })
            {
                if (File.Exists(file)) files.Add(file);
            }
            return files;
        }

        /// <summary>
        /// 按 Windows 命令行规则给一个参数加引号
        /// </summary>
        static string QuoteArg(string arg)
        {
            // Backslashes before a quote are doubled and the quote escaped, and trailing
            // backslashes are doubled before the closing quote. For example, a\"b becomes
            // "a\\\"b", C:\dir\ becomes "C:\dir\\", and an empty argument becomes "".
            return "\"" + Regex.Replace(Regex.Replace(arg, @"(\\*)""", @"$1$1\"""), @"(\\+)$", "$1$1") + "\"";
        }

        /// <summary>
        /// 删除临时目录下的副本文件夹（不在临时目录时什么也不做）。Windows 上运行中的程序删不掉自己，
        /// 删除失败时交给 cmd 在本进程退出后删除。
        /// </summary>
        public static void TryDeleteCurrentExeDirectory()
        {
            try
            {
                var directory = Path.GetDirectoryName(CurrentExePath);
                // Only a folder that passes IsInTempPath is removed, so a run from the install
                // folder deletes nothing here.
                if (!IsInTempPath(directory)) return;
                try
                {
                    Directory.Delete(directory, true);
                }
                catch
                {
                    // ping -n 3 waits about two seconds so this process can exit before rd removes
                    // the folder; cmd runs detached and is not awaited.
                    using (Process.Start(new ProcessStartInfo("cmd.exe", $"/c ping 127.0.0.1 -n 3 > nul & rd /s /q \"{directory}\"") { UseShellExecute = false, CreateNoWindow = true, WorkingDirectory = Path.GetTempPath() }))
                    {
                    }
                }
            }
            catch
            {
            }
        }
    }
}
