/*
 * Reads and writes the general options as strings under one per-user registry key. Every property
 * access opens the key anew, so nothing is cached and the next read sees a change. Booleans are
 * stored as "1"/"0". ImageDirectory builds on ProjectFileFolder and creates the folder on each
 * read.
 */
using Microsoft.Win32;
using System;
using System.IO;

namespace WMMediaPlayer.Util
{
    /// <summary>
    /// 常规设置：保存在 HKCU\SOFTWARE\TorlaVex\VideoPlay（与 AccountConfig 的选项同处）
    /// </summary>
    public static class ValueBase
    {
        private const string OptionKey = @"SOFTWARE\TorlaVex\VideoPlay";

        /// <summary>
        /// 界面语言代码
        /// </summary>
        public static string Language { get => Get(nameof(Language), "zh-CN"); set => Set(nameof(Language), value); }

        /// <summary>
        /// 点关闭按钮时退出程序（否则最小化到托盘）
        /// </summary>
        public static bool IsExit { get => Get(nameof(IsExit), "0") == "1"; set => Set(nameof(IsExit), value ? "1" : "0"); }

        /// <summary>
        /// 开机自动启动
        /// </summary>
        public static bool IsAutoLuanch { get => Get(nameof(IsAutoLuanch), "0") == "1"; set => Set(nameof(IsAutoLuanch), value ? "1" : "0"); }

        /// <summary>
        /// 完成后自动打开输出文件夹
        /// </summary>
        public static bool IsAutoPopup { get => Get(nameof(IsAutoPopup), "1") == "1"; set => Set(nameof(IsAutoPopup), value ? "1" : "0"); }

        /// <summary>
        /// 文件关联保活
        /// </summary>
        public static bool IsAlive { get => Get(nameof(IsAlive), "0") == "1"; set => Set(nameof(IsAlive), value ? "1" : "0"); }

        /// <summary>
        /// 15 种关联格式的勾选状态，逗号分隔的 "1"/"0"
        /// </summary>
        public static string ExtensionBits { get => Get(nameof(ExtensionBits), "1,1,1,1,1,1,1,1,1,1,1,1,1,1,1"); set => Set(nameof(ExtensionBits), value); }

        /// <summary>
        /// 默认输出文件夹
        /// </summary>
        public static string ProjectFileFolder
        {
            // The Documents-based default is computed, not saved, so it follows that folder until
            // a value is written.
            get => Get(nameof(ProjectFileFolder), Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "WMVideoPlay"));
            set => Set(nameof(ProjectFileFolder), value);
        }

        /// <summary>
        /// 截图保存文件夹（输出文件夹下的 Images，不存在时创建）
        /// </summary>
        public static string ImageDirectory
        {
            get
            {
                var dir = Path.Combine(ProjectFileFolder, "Images");
                // CreateDirectory does nothing when the folder already exists, so callers can save
                // into the returned path at once.
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        private static string Get(string name, string defaultValue)
        {
            using (var key = Registry.CurrentUser.OpenSubKey(OptionKey))
            {
                // A missing key, a missing value or an empty string all give the default. Set
                // stores null as "", so the option then reads back as its default.
                var value = key?.GetValue(name)?.ToString();
                return string.IsNullOrEmpty(value) ? defaultValue : value;
            }
        }

        private static void Set(string name, string value)
        {
            // CreateSubKey opens the key with write access, creating it first if absent.
            using (var key = Registry.CurrentUser.CreateSubKey(OptionKey))
            {
                key.SetValue(name, value ?? "");
            }
        }
    }
}
