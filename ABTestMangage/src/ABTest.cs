/*
 * Assigns the current user to a named A/B test group and remembers the choice. GetRoleGroup first
 * looks in the registry through AbConfigureHelper and returns any stored group. Otherwise it reads
 * the test configuration through Downloader and draws a group at random, weighted by the
 * configuration. The result is stored in the registry, so later calls return the same group. Any
 * unmatched case falls back to "A".
 */
using Newtonsoft.Json;
using System;
using System.Linq;

namespace ABTestMangage
{
    public static class ABTest
    {
        public const string ABVipPrice = "abVipPrice";

        /// <summary>
        /// 配置下载地址（appSettings 中的 ABTestConfigHost，默认原地址）
        /// </summary>
        public static string ConfigHost = System.Configuration.ConfigurationManager.AppSettings["ABTestConfigHost"] ?? "http://config.example";
        public static ABGroup ABGroupInstance
        {
            get
            {
                // Each read of this property calls the downloader again and re-parses the cached
                // file. The file is downloaded only when it is absent, so the timestamp query
                // string only affects that first fetch.
                abGroupInstance = Downloader.DownLoadConfigFromQny<ABGroup>($@"{ConfigHost}/ly_windows_videoplay_abTest_config.json?{DateTime.Now:yyyyMMddHHmmss}",
                    System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"QnyConfig\ly_windows_videoplay_abTest_config.json"));
                return abGroupInstance;
            }
        }

        private static ABGroup abGroupInstance;

        public class ABGroup
        {
            public ABGroupDetail[] ABGroups { get; set; }
        }

        public class ABGroupDetail
        {
            public string ABTestName { get; set; }
            public string[] ABGroups { get; set; }
            public int IsOpen { get; set; }

            public GroupWeight[] Weights { get; set; }
        }

        public class GroupWeight
        {
            public string ABGroupName { get; set; }
            public double Weight { get; set; }
        }

        public static string GetRoleGroup(string testName, bool isNewUser = true)
        {
            var group = AbConfigureHelper.GetRegistryKeyValue(testName)?.ToString();
            if (group == null)
            {
                // When isNewUser is false and nothing is stored, the user gets "A", and that "A"
                // is persisted below.
                if (isNewUser && ABGroupInstance?.ABGroups?.Count() > 0)
                {
                    try
                    {
                        // Only the first entry with a matching name and IsOpen equal to 1 counts;
                        // closed tests fall through to "A".
                        var cfg = ABGroupInstance?.ABGroups?.FirstOrDefault(x => x.ABTestName == testName && x.IsOpen == 1);
                        if (cfg != null && cfg.Weights?.Count() > 0)
                        {
                            // Each weight is scaled to an integer share, so 0.3 and 0.7 give a
                            // total of 100.
                            var total = cfg.Weights.Aggregate(0, (all, next) =>
                            {
                                all += (int)(next.Weight * 100);
                                return all;
                            });

                            // The seed comes from a fresh Guid hash, so instances created in quick
                            // succession still get different seeds. The draw lies in the range [0,
                            // total).
                            var count = new Random(Guid.NewGuid().GetHashCode()).Next(0, total);
                            Console.WriteLine("随机数：" + count);
                            var weightCount = 0;
                            // The first group whose running sum exceeds the draw wins. For
                            // example, with 0.3 and 0.7, a draw of 29 picks the first group (30 >
                            // 29) and a draw of 30 picks the second (100 > 30).
                            foreach (var item in cfg.Weights)
                            {
                                var weight = item.Weight * 100;
                                weightCount += (int)Math.Round(weight, 0);
                                if (weightCount > count)
                                {
                                    group = item.ABGroupName;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            group = "A";
                        }
                    }
                    catch (Exception ex)
                    {
                        group = "A";
                        Console.WriteLine(ex.Message);
                    }
                }
                else
                {
                    group = "A";
                }

                // Every newly decided group, including a fallback "A", is written back, so the
                // draw happens at most once per test name.
                AbConfigureHelper.SetRegistryKey(testName, group);
            }
            // Stored or configured names are upper-cased, so a stored "b" returns "B".
            return group?.ToUpper();
        }
    }
}
