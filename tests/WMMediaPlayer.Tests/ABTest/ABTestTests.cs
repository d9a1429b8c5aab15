/*
 * Checks A/B grouping: GetRoleGroup picks a group by the weights of a JSON config cached in the
 * program folder's QnyConfig, stores it through AbConfigureHelper and returns it upper-cased,
 * falls back to a stored group when there is no config and to A when there is neither; Downloader
 * fetches such a config once and then reads its saved copy. Each test uses a fresh test name, so
 * groups stored by earlier runs never match.
 */
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using ABTestMangage;
using Microsoft.Win32;
using Xunit;

namespace WMMediaPlayer.Tests.ABTest
{
    /// <summary>
    /// 分组写在 HKCU（Mono 的文件注册表）里；配置文件缓存在程序目录 QnyConfig 下
    /// </summary>
    [Collection("ABTestConfig")]
    public class ABTestTests
    {
        private static readonly string ConfigFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "QnyConfig", "ly_windows_videoplay_abTest_config.json");

        private static string NewTestName() => "test_" + Guid.NewGuid().ToString("N");

        [Fact]
        public void GetRoleGroupPicksByWeightStoresItAndReturnsTheStoredOne()
        {
            var name = NewTestName();
            Directory.CreateDirectory(Path.GetDirectoryName(ConfigFile));
            // Weights of 0 for a and 1 for b leave b as the only possible pick, so the expected
            // result is fixed.
            File.WriteAllText(ConfigFile, "{\"ABGroups\":[{\"ABTestName\":\"" + name + "\",\"IsOpen\":1,\"Weights\":[{\"ABGroupName\":\"a\",\"Weight\":0},{\"ABGroupName\":\"b\",\"Weight\":1}]}]}");
            try
            {
                Assert.Equal("B", ABTestMangage.ABTest.GetRoleGroup(name));
                // The stored value stays lower-case; only what GetRoleGroup returns is
                // upper-cased.
                Assert.Equal("b", AbConfigureHelper.GetRegistryKeyValue(name));

                // With the config deleted, the group written straight to the registry comes back
                // (c as C) instead of the A fallback.
                File.Delete(ConfigFile);
                AbConfigureHelper.SetRegistryKey(name, "c");
                Assert.Equal("C", ABTestMangage.ABTest.GetRoleGroup(name));
            }
            finally
            {
                File.Delete(ConfigFile);
            }
        }

        [Fact]
        public void GetRoleGroupFallsBackToAWithoutUsableConfig()
        {
            // 配置地址指向本机一个无人监听的端口，下载失败即无可用配置
            ABTestMangage.ABTest.ConfigHost = "http://127.0.0.1:9";
            // Without the cached file, the only config source is the download, which fails.
            File.Delete(ConfigFile);
            Assert.Equal("A", ABTestMangage.ABTest.GetRoleGroup(NewTestName()));
            Assert.Equal("A", ABTestMangage.ABTest.GetRoleGroup(NewTestName(), isNewUser: false));
        }

        [Fact]
        public void DownloaderFetchesOnceThenReusesTheCachedFile()
        {
            var port = new Random().Next(20000, 40000);
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            var requests = 0;
            Task.Run(() =>
            {
                while (listener.IsListening)
                {
                    try
                    {
                        var context = listener.GetContext();
                        requests++;
                        var body = System.Text.Encoding.UTF8.GetBytes("{\"ABGroups\":[{\"ABTestName\":\"x\",\"IsOpen\":1}]}");
                        context.Response.OutputStream.Write(body, 0, body.Length);
                        context.Response.Close();
                    }
                    catch (Exception) { }
                }
            });
            var path = Path.Combine(TestPaths.NewTempDir(), "cfg", "ab.json");
            try
            {
                var url = $"http://127.0.0.1:{port}/ab.json";
                Assert.Equal("x", Downloader.DownLoadConfigFromQny<ABTestMangage.ABTest.ABGroup>(url, path).ABGroups[0].ABTestName);
                // The second call is served from the file the first one saved, so requests stays
                // at 1.
                Assert.Equal("x", Downloader.DownLoadConfigFromQny<ABTestMangage.ABTest.ABGroup>(url, path).ABGroups[0].ABTestName);
                Assert.Equal(1, requests);
                // A spoiled cached file is read, not fetched again, and its unparsable JSON gives
                // null ABGroups rather than an exception.
                File.WriteAllText(path, "not json");
                Assert.Null(Downloader.DownLoadConfigFromQny<ABTestMangage.ABTest.ABGroup>(url, path).ABGroups);
            }
            finally
            {
                listener.Stop();
            }
        }
    }
}
