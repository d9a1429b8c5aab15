/*
 * Starts a program with its own folder as the working directory and reports only whether the start
 * succeeded.
 */
using System.Diagnostics;
using System.IO;

namespace Uninstall.Utils
{
    public static class ProcessHelper
    {
        /// <summary>
        /// 以给定参数启动程序，启动失败时返回 false，从不抛出异常
        /// </summary>
        public static bool TryRun(string path, string args)
        {
            try
            {
                // The Process handle is disposed at once, so the call neither waits for the
                // program nor sees its exit code.
                using (Process.Start(new ProcessStartInfo(path, args) { UseShellExecute = false, WorkingDirectory = Path.GetDirectoryName(path) }))
                {
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
