/*
 * Ends each running copy of the main executable, matched by process name, and moves on past any
 * process it cannot stop.
 */
using System.Diagnostics;
using System.IO;
using Uninstall.Configs;

namespace Uninstall.UninstallActions
{
    public static class ProcessKiller
    {
        /// <summary>
        /// 结束正在运行的主程序，以便删除安装目录
        /// </summary>
        public static void Kill()
        {
            // GetProcessesByName expects a name without extension, for example "Player.exe"
            // becomes "Player".
            foreach (var process in Process.GetProcessesByName(Path.GetFileNameWithoutExtension(AppInfo.Instance.AppExeName)))
            {
                try
                {
                    process.Kill();
                    // Each wait is capped at 5000 ms, so one process delays the loop at most five
                    // seconds.
                    process.WaitForExit(5000);
                }
                catch
                {
                }
                finally
                {
                    process.Dispose();
                }
            }
        }
    }
}
