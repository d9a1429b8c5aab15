/*
 * Describes the installed product the uninstaller works on: the name of its Uninstall registry key,
 * the hive and view it lives in, and the player executable. Values come from the appSettings of
 * Uninstall.exe.config; a missing entry keeps the default below.
 */
using Microsoft.Win32;
using System;
using System.Configuration;
using System.Reflection;

namespace Uninstall.Configs
{
    public class AppInfo
    {
        public static AppInfo Instance { get; } = new AppInfo();

        /// <summary>
        /// 产品在 Uninstall 注册表下的键名，缺省为 "产品名 版本"
        /// </summary>
        public string ProductCode { get; set; }

        public RegistryHive RegistryHive { get; set; }

        public RegistryView RegistryView { get; set; }

        public string ProductName { get; set; }

        public string ProductVersion { get; set; }

        /// <summary>
        /// 安装目录下主程序的文件名
        /// </summary>
        public string AppExeName { get; set; }

        /// <summary>
        /// 读取配置，解析命令行之后调用
        /// </summary>
        public void InitializeData()
        {
            ProductName = Setting("ProductName", "万能播放器");
            ProductVersion = Setting("ProductVersion", Assembly.GetExecutingAssembly().GetName().Version.ToString());
            ProductCode = Setting("ProductCode", ProductName + " " + ProductVersion);
            RegistryHive = Enum.TryParse(Setting("RegistryHive", ""), out RegistryHive hive) ? hive : RegistryHive.LocalMachine;
            RegistryView = Enum.TryParse(Setting("RegistryView", ""), out RegistryView view) ? view : RegistryView.Registry32;
            AppExeName = Setting("AppExeName", "WMMediaPlayer.exe");
        }

        private static string Setting(string name, string defaultValue) => ConfigurationManager.AppSettings[name] ?? defaultValue;
    }
}
