using System;
using System.IO;
using Microsoft.Win32;
using Netpower.Models.App;
using WMMediaPlayer.Config;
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

    [Collection("AccountConfig")]
    public class AccountConfigTests
    {
        [Fact]
        public void ChannelAndConstantsComeFromTheSettingsFileWithPlainBuildDefaults()
        {
            using (AccountConfigFile.Write("PackageChannel=Lenovo", "PlaySecond=30"))
            {
                Assert.Equal(PublishPlatform.Lenovo, AccountConfig.PackageChannel);
                Assert.Equal(TimeSpan.FromSeconds(300), AccountConfig.PlayTimeSpanSecond);
            }
            using (AccountConfigFile.Write("PackageChannel=不存在的渠道"))
            {
                Assert.Equal(PublishPlatform.None, AccountConfig.PackageChannel);
            }
        }

        [Fact]
        public void OptionsPersistInTheUserRegistry()
        {
            const string key = @"HKEY_CURRENT_USER\SOFTWARE\TorlaVex\VideoPlay";
            var saved = Registry.GetValue(key, "IsMaxTip", null);
            Registry.CurrentUser.CreateSubKey(@"SOFTWARE\TorlaVex\VideoPlay").DeleteValue("IsMaxTip", false);
            try
            {
                Assert.Equal("0", AccountConfig.IsMaxTip);
                AccountConfig.IsMaxTip = "1";
                Assert.Equal("1", Registry.GetValue(key, "IsMaxTip", null));
            }
            finally
            {
                Registry.SetValue(key, "IsMaxTip", saved ?? "0");
            }
        }
    }
}
