/*
 * Exposes channel settings and app constants read from a key=value text file in the program's base
 * directory, and per-user string flags kept in the current user's registry. File-backed properties
 * rescan the file on every read and fall back to their defaults when the file or the key is
 * missing. Numeric and enum settings also return their defaults when the text does not parse.
 * Registry flags are read and written one value at a time, and a write creates the key when it
 * does not exist.
 */
using Microsoft.Win32;
using Netpower.Models.App;
using System;
using System.IO;

namespace WMMediaPlayer.Config
{
    /// <summary>
    /// 账号与渠道配置：渠道和应用常量读自程序目录下的 AccountConfig.ini（每次读取，改动即生效），
    /// 用户的 "1"/"0" 选项保存在 HKCU\SOFTWARE\TorlaVex\VideoPlay
    /// </summary>
    public static class AccountConfig
    {
        private const string OptionKey = @"SOFTWARE\TorlaVex\VideoPlay";

        /// <summary>
        /// 发布渠道，缺省 None
        /// </summary>
        public static PublishPlatform PackageChannel => Enum.TryParse(Setting("PackageChannel", "None"), out PublishPlatform channel) ? channel : PublishPlatform.None;

        public static string PackageName => Setting("PackageName", "WMMediaPlayer");

        public static string UserIcon => Setting("AppIcon", "");

        public static string GetAppName() => Setting("AppName", "万能播放器");

        public static string AuthKey => Setting("AuthKey", "");

        /// <summary>
        /// A missing or non-numeric value gives 0, the same result as the default text "0".
        /// </summary>
        public static long LenovoAppIdLong => long.TryParse(Setting("LenovoAppId", "0"), out long id) ? id : 0;

        public static long LenovoMchIdLong => long.TryParse(Setting("LenovoMchId", "0"), out long id) ? id : 0;

        public static string LenovoPrivateKey => Setting("LenovoPrivateKey", "");

        public static string WechatAppId => Setting("WechatAppId", "");

        public static string AliAppId => Setting("AliAppId", "");

        /// <summary>
        /// 非会员免费播放的秒数
        /// </summary>
        public const int PlaySecond = 300;

        /// <summary>
        /// 非会员可拖动到的最远位置
        /// </summary>
        public static TimeSpan PlayTimeSpanSecond => TimeSpan.FromSeconds(PlaySecond);

        /// <summary>
        /// 文件关联保活 "1"/"0"
        /// </summary>
        public static string AssociativeProtect { get => GetOption(nameof(AssociativeProtect), "0"); set => SetOption(nameof(AssociativeProtect), value); }

        /// <summary>
        /// 关联的格式，逗号分隔
        /// </summary>
        public static string AssociativeFormat { get => GetOption(nameof(AssociativeFormat), null); set => SetOption(nameof(AssociativeFormat), value); }

        /// <summary>
        /// 是否开启关闭提示弹窗，只有 "0" 表示关闭
        /// </summary>
        public static string IsCheckBoxPopup { get => GetOption(nameof(IsCheckBoxPopup), null); set => SetOption(nameof(IsCheckBoxPopup), value); }

        /// <summary>
        /// 是否已弹出过，空表示还没有
        /// </summary>
        public static string IsOneStart { get => GetOption(nameof(IsOneStart), null); set => SetOption(nameof(IsOneStart), value); }

        /// <summary>
        /// 全屏退出提示是否已显示 "1"/"0"
        /// </summary>
        public static string IsMaxTip { get => GetOption(nameof(IsMaxTip), "0"); set => SetOption(nameof(IsMaxTip), value); }

        private static string Setting(string name, string defaultValue)
        {
            // BaseDirectory is the running program's folder, so the uninstaller's temp copy reads
            // the ini that was copied beside it.
            var file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AccountConfig.ini");
            if (File.Exists(file))
            {
                foreach (var line in File.ReadAllLines(file))
                {
                    int i = line.IndexOf('=');
                    // The first matching line wins. i > 0 skips lines that start with '=' or have
                    // none, and names are trimmed and compared case-sensitively. For example, "
                    // PackageName = Foo " gives "Foo", and "AppIcon=" gives an empty string rather
                    // than the default.
                    if (i > 0 && line.Substring(0, i).Trim() == name)
                        return line.Substring(i + 1).Trim();
                }
            }
            return defaultValue;
        }

        private static string GetOption(string name, string defaultValue)
        {
            using (var key = Registry.CurrentUser.OpenSubKey(OptionKey))
            {
                // A missing key or value gives the default; a stored value of any registry type is
                // returned as its ToString text.
                return key?.GetValue(name)?.ToString() ?? defaultValue;
            }
        }

        private static void SetOption(string name, string value)
        {
            using (var key = Registry.CurrentUser.CreateSubKey(OptionKey))
            {
                // null is stored as an empty string, so a later read returns "" instead of the
                // getter's default.
                key.SetValue(name, value ?? "");
            }
        }
    }
}
