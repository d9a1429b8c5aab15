/*
 * Installs or removes the NPService component for this player through one lazily created instance.
 * Install fills an NPServiceInstallerArgs with the package name, the channel, the assembly version
 * and per-channel tracking codes. For the two 联盟仿360 channels it then overlays values read from a
 * JSON file in the user's roaming data folder, and passes the result to
 * NPServiceInstaller.InstallAsync. Channel defaults are set first so that file values can replace
 * them. Uninstall only forwards to NPServiceInstaller.Uninstall.
 */
using Netpower.Models;
using Newtonsoft.Json;
using NPService;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using WMMediaPlayer.Config;
using PublishPlatform = Netpower.Models.App.PublishPlatform;

namespace DrainageService
{
    /// <summary>
    /// 安装辅助类
    /// </summary>
    class PlayerServiceInstallerHelper
    {
        /// <summary>
        /// Lazy&lt;T&gt; in its default thread-safety mode runs the private constructor at most
        /// once, on the first access to Instance, even when several threads ask at the same time.
        /// </summary>
        private static readonly Lazy<PlayerServiceInstallerHelper> installerHelper = new Lazy<PlayerServiceInstallerHelper>(() => new PlayerServiceInstallerHelper());


        private PlayerServiceInstallerHelper()
        {

        }

        public static PlayerServiceInstallerHelper Instance => installerHelper.Value;

        /// <summary>
        /// 安装的入口方法
        /// </summary>
        public void Install()
        {
            // Any failure before InstallAsync, such as an unreadable file or malformed JSON, lands
            // in the empty catch, so Install returns silently without installing.
            try
            {
                // SourceName is replaced shortly after by GetAppName; SourceVersion is the version
                // of the assembly this code is compiled into.
                NPServiceInstallerArgs package = new NPServiceInstallerArgs
                {
                    SourceName = "万能播放器",
                    SourcePackage = AccountConfig.PackageName,
                    SourcePlatform = AccountConfig.PackageChannel.ToString(),
                    SourceVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString()
                };
                // Writes one channel-chosen code into all five Sem_ fields before the file
                // overlay, so any key missing from the file keeps that code.
                SetSemValue( ref package);
                package.SourceName = GetAppName();
                // Only these two channels read the file, and neither has a case in SetSemValue, so
                // without the file all five Sem_ fields stay "0". For example, a file holding
                // {"planid":"77"} sets Sem_PlanId to "77" and leaves the other four at "0".
                if (AccountConfig.PackageChannel==PublishPlatform.联盟仿360|| AccountConfig.PackageChannel ==PublishPlatform.联盟仿360二)
                {
                    // Builds the path roaming AppData, then a folder named after the package, then
                    // Configs\source.vid; if the file is missing, the overlay is skipped.
                    var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), WMMediaPlayer.Config.AccountConfig.PackageName, "Configs", "source.vid");
                    if (File.Exists(path))
                    {
                        var content = File.ReadAllText(path);
                        if (content!=null)
                        {
                            // The file must be a flat JSON object of string values. A top-level
                            // null literal yields null and is skipped, while invalid JSON throws
                            // and cancels the whole install through the catch.
                            var jsonObj = JsonConvert.DeserializeObject<Dictionary<string, string>>(content);
                            if (jsonObj!=null)
                            {
                                string planid;
                                // Keys are matched with the dictionary's default case-sensitive
                                // comparer, so "planId" would not match. The Sem_Kid value is read
                                // from "keywordId" and the click id from "qhclickid".
                                if (jsonObj.TryGetValue("planid", out planid))
                                {
                                    package.Sem_PlanId = planid;
                                }
                                string creativeid;
                                if (jsonObj.TryGetValue("creativeid", out creativeid))
                                {
                                    package.Sem_CreativeId = creativeid;
                                }
                                string keywordId;
                                if (jsonObj.TryGetValue("keywordId", out keywordId))
                                {
                                    package.Sem_Kid = keywordId;
                                }
                                string groupid;
                                if (jsonObj.TryGetValue("groupid", out groupid))
                                {
                                    package.Sem_GroupId = groupid;
                                }
                                string qhclickid;
                                if (jsonObj.TryGetValue("qhclickid", out qhclickid))
                                {
                                    package.Sem_ClickId = qhclickid;
                                }
                            }
                        }
                  
                    }
                }
                // Whatever InstallAsync returns is neither awaited nor stored, so Install reports
                // no outcome to its caller.
                NPServiceInstaller.InstallAsync(package);

            }
            catch
            { 
                
            }
        }

        /// <summary>
        /// Maps each channel to one code written into all five Sem_ fields: 应用宝 3, XYZ 4, 梧州直播 1,
        /// 海纳科技 2, 联盟仿梧州直播 5, 联盟仿海纳科技 6, anything else 0. The argument is passed by ref so the
        /// assignments reach the caller's package variable.
        /// </summary>
        private void SetSemValue(ref NPServiceInstallerArgs installConfig)
        {
            switch (AccountConfig.PackageChannel)
            {
                case PublishPlatform.应用宝:
                    {
                        installConfig.Sem_PlanId = "3";
                        installConfig.Sem_CreativeId = "3";
                        installConfig.Sem_Kid = "3";
                        installConfig.Sem_GroupId = "3";
                        installConfig.Sem_ClickId = "3";
                    }
                    break;
                case PublishPlatform.XYZ:
                    {
                        installConfig.Sem_PlanId = "4";
                        installConfig.Sem_CreativeId = "4";
                        installConfig.Sem_Kid = "4";
                        installConfig.Sem_GroupId = "4";
                        installConfig.Sem_ClickId = "4";
                    }
                    break;
                case PublishPlatform.梧州直播:
                    {
                        installConfig.Sem_PlanId = "1";
                        installConfig.Sem_CreativeId = "1";
                        installConfig.Sem_Kid = "1";
                        installConfig.Sem_GroupId = "1";
                        installConfig.Sem_ClickId = "1";
                    }
                    break;
                case PublishPlatform.海纳科技:
                    {
                        installConfig.Sem_PlanId = "2";
                        installConfig.Sem_CreativeId = "2";
                        installConfig.Sem_Kid = "2";
                        installConfig.Sem_GroupId = "2";
                        installConfig.Sem_ClickId = "2";
                    }
                    break;
                case PublishPlatform.联盟仿梧州直播:
                    {
                        installConfig.Sem_PlanId = "5";
                        installConfig.Sem_CreativeId = "5";
                        installConfig.Sem_Kid = "5";
                        installConfig.Sem_GroupId = "5";
                        installConfig.Sem_ClickId = "5";
                    }
                    break;
                case PublishPlatform.联盟仿海纳科技:
                    {
                        installConfig.Sem_PlanId = "6";
                        installConfig.Sem_CreativeId = "6";
                        installConfig.Sem_Kid = "6";
                        installConfig.Sem_GroupId = "6";
                        installConfig.Sem_ClickId = "6";
                    }
                    break;
                // Every channel not listed above, including 华为市场, VIVO, OPPO and both 联盟仿360
                // channels, gets "0".
                default:
                    {
                        installConfig.Sem_PlanId = "0";
                        installConfig.Sem_CreativeId = "0";
                        installConfig.Sem_Kid = "0";
                        installConfig.Sem_GroupId = "0";
                        installConfig.Sem_ClickId = "0";
                    }
                    break;
            }
        }
  
        /// <summary>
        /// 卸载的入口方法
        /// </summary>
        public void Uninstall()
        {
            // There is no try/catch here, so an exception propagates to the caller; App.OnStartup
            // catches it and still shuts down.
            NPServiceInstaller.Uninstall();
        }
        /// <summary>
        /// 获取应用的名称
        /// </summary>
        /// <returns></returns>

        private string GetAppName()
        {
            // Pot播放器 returns "Pot播放器"; every other case, and the default for channels without a
            // case, returns the same default name.
            switch (AccountConfig.PackageChannel)
            {
                case PublishPlatform.应用宝:
                    {
                        return "万能播放器";
                    }
                case PublishPlatform.华为市场:
                    {
                        return "万能播放器";
                    }
                case PublishPlatform.VIVO:
                    {
                        return "万能播放器";
                     }
                case PublishPlatform.OPPO:
                    {
                        return "万能播放器";
                    }
                case PublishPlatform.奇虎360:
                    {
                        return "万能播放器";
                    }
                case PublishPlatform.XYZ:
                    {
                        return "万能播放器";
                    }
                case PublishPlatform.梧州直播:
                    {
                        return "万能播放器";
                    }
                case PublishPlatform.海纳科技:
                    {
                        return "万能播放器";
                    }
                case PublishPlatform.泰正:
                    {
                        return "万能播放器";
                    }
                case PublishPlatform.小米:
                    {
                        return "万能播放器";
                    }
                case PublishPlatform.自主监控:
                    {
                        return "万能播放器";
                    }
                case PublishPlatform.联盟仿360:
                case PublishPlatform.联盟仿360二:
                    {
                        return "万能播放器";
                    }
                case PublishPlatform.百度:
                case PublishPlatform.联盟仿海纳科技:
                    {
                        return "万能播放器";
                    }
                case PublishPlatform.Pot播放器:
                    {
                        return "Pot播放器";
                    }
                default:
                    {
                        return "万能播放器";
                    }
            }
          
        }

    }
}
