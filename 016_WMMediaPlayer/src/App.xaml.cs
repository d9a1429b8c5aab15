using System;
using System.Reflection;
using System.Windows;

namespace WMMediaPlayer
{
    /// <summary>
    /// 播放器程序入口
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// 程序包版本
        /// </summary>
        public static Version PackageVesion { get; } = Assembly.GetExecutingAssembly().GetName().Version;

        /// <summary>
        /// 已隐藏到托盘时不再弹出文件关联提示
        /// </summary>
        public static bool IsFileAssociationTip { get; set; }

        /// <summary>
        /// 点击次数（超过 5 次打开开发者窗口）
        /// </summary>
        public static int _clickNum;
    }
}
