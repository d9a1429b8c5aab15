/*
 * Small values the uninstaller keeps between runs, in a file under the temp folder (the
 * uninstaller itself runs from a temp copy that is deleted on exit).
 */
using System.IO;

namespace Uninstall.Configs
{
    public class TempConfig
    {
        public static TempConfig Instance { get; } = new TempConfig();

        private static readonly string ClaimedCountFile = Path.Combine(Path.GetTempPath(), "Uninstall.ClaimedCount.txt");

        /// <summary>
        /// 优惠页已领取人数，读写失败时按 0 处理
        /// </summary>
        public int ClaimedCount
        {
            get
            {
                try
                {
                    return int.TryParse(File.ReadAllText(ClaimedCountFile), out int count) ? count : 0;
                }
                catch
                {
                    return 0;
                }
            }
            set
            {
                try
                {
                    File.WriteAllText(ClaimedCountFile, value.ToString());
                }
                catch
                {
                }
            }
        }
    }
}
