/*
 * Lets tests replace the AccountConfig.ini beside the running assembly and restore it afterwards.
 * It also defines one xUnit collection for those tests, so they do not run in parallel and
 * overwrite each other's file.
 */
using System;
using System.IO;
using Xunit;

namespace WMMediaPlayer.Tests.Config
{
    /// <summary>改写程序目录下 AccountConfig.ini 的测试同属一组，依次运行</summary>
    [CollectionDefinition("AccountConfig")]
    public class AccountConfigCollection
    {
    }

    /// <summary>临时改写程序目录下的 AccountConfig.ini，Dispose 时还原</summary>
    internal sealed class AccountConfigFile : IDisposable
    {
        private static readonly string Path_ = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AccountConfig.ini");
        /// <summary>
        /// Read at construction, before Write replaces the file; null means no file existed, so
        /// Dispose deletes the file instead of restoring it.
        /// </summary>
        private readonly string saved = File.Exists(Path_) ? File.ReadAllText(Path_) : null;

        public static AccountConfigFile Write(params string[] lines)
        {
            var file = new AccountConfigFile();
            File.WriteAllLines(Path_, lines);
            return file;
        }

        public void Dispose()
        {
            if (saved == null) File.Delete(Path_); else File.WriteAllText(Path_, saved);
        }
    }
}
