/*
 * Calls Install and Uninstall on the DrainageService installer helper by reflection and checks the
 * last line each call appends to NPService.log in AppData. A fake package folder with a source.vid
 * under AppData/<package>/Configs, together with an AccountConfig.ini that names the channel and
 * package, decides the install arguments, which are JSON after an "install " prefix. Membership in
 * the AccountConfig collection keeps the ini rewrites serial.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using WMMediaPlayer.Config;
using WMMediaPlayer.Tests.Config;
using Xunit;

namespace WMMediaPlayer.Tests.DrainageService
{
    [Collection("AccountConfig")]
    public class PlayerServiceInstallerHelperTests
    {
        private static readonly string Log = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Netpower", "NPService.log");

        /// <summary>调用 PlayerServiceInstallerHelper.Instance 的方法，返回服务替身记下的那一行</summary>
        private static string Call(string method)
        {
            // GetProperty and GetMethod without binding flags find public members only.
            var type = Assembly.Load("DrainageService").GetType("DrainageService.PlayerServiceInstallerHelper");
            var helper = type.GetProperty("Instance").GetValue(null);
            type.GetMethod(method).Invoke(helper, null);
            // Last() takes the newest line, so lines left in the same log by earlier runs do not
            // matter.
            return File.ReadAllLines(Log).Last();
        }

        [Fact]
        public void InstallTakesChannelCodesThenSourceVidAndUninstallRemovesTheService()
        {
            // A unique package name keeps the AppData folder from clashing with other folders or
            // with earlier runs.
            var package = "test-" + Guid.NewGuid().ToString("N");
            var configs = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), package, "Configs");
            Directory.CreateDirectory(configs);
            File.WriteAllText(Path.Combine(configs, "source.vid"), "{\"planid\":\"12\",\"qhclickid\":\"c9\"}");
            try
            {
                using (AccountConfigFile.Write("PackageChannel=联盟仿360", "PackageName=" + package))
                {
                    var args = JObject.Parse(Call("Install").Substring("install ".Length));
                    Assert.Equal(AccountConfig.GetAppName(), (string)args["SourceName"]);
                    Assert.Equal(package, (string)args["SourcePackage"]);
                    Assert.Equal("联盟仿360", (string)args["SourcePlatform"]);
                    // On this channel the plan id and click id come from source.vid (12 and c9),
                    // and the three keys that source.vid lacks are sent as "0".
                    Assert.Equal(new[] { "12", "0", "0", "0", "c9" }, new[] { "Sem_PlanId", "Sem_CreativeId", "Sem_Kid", "Sem_GroupId", "Sem_ClickId" }.Select(k => (string)args[k]));
                }
                using (AccountConfigFile.Write("PackageChannel=应用宝", "PackageName=" + package))
                {
                    var args = JObject.Parse(Call("Install").Substring("install ".Length));
                    // On this channel the same source.vid gives "3" for all five Sem_ keys.
                    Assert.Equal(new[] { "3", "3", "3", "3", "3" }, new[] { "Sem_PlanId", "Sem_CreativeId", "Sem_Kid", "Sem_GroupId", "Sem_ClickId" }.Select(k => (string)args[k]));
                }
                Assert.Equal("uninstall", Call("Uninstall"));
            }
            finally
            {
                // Deletes the whole package folder, one level above Configs, even when an assert
                // has failed.
                Directory.Delete(Path.GetDirectoryName(configs), true);
            }
        }
    }
}
