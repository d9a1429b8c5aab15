// Stand-in for the maker's app framework: where the stand-in keeps what the real services would
// send to their servers (local store, analytics events, service installs), one folder under the
// user's application-data folder.
using System;
using System.IO;

namespace Netpower
{
    internal static class StandInFiles
    {
        /// <summary>%AppData%\Netpower\&lt;name&gt;，目录不存在时创建</summary>
        public static string PathOf(string name)
        {
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Netpower");
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, name);
        }

        /// <summary>追加一行到日志文件</summary>
        public static void AppendLine(string name, string line)
        {
            lock (typeof(StandInFiles))
            {
                File.AppendAllText(PathOf(name), line + Environment.NewLine);
            }
        }
    }
}
