/*
 * Starts the player. On startup it waits for PayHelp to load its data, passing the package version
 * string, and only then creates the tray icon and shows the main window. Static members hold the
 * package version, a tray-tip flag, a click counter and the ViewModelLocator resource, all shared
 * with the rest of the program.
 */
using Hardcodet.Wpf.TaskbarNotification;
using System;
using System.Reflection;
using System.Windows;
using WMMediaPlayer.Pay;
using WMMediaPlayer.View;
using WMMediaPlayer.ViewModel;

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

        /// <summary>
        /// 唯一的 ViewModelLocator：App.xaml 中键为 Locator 的资源（在界面线程创建）
        /// </summary>
        public static ViewModelLocator Locator => (ViewModelLocator)Current.Resources["Locator"];

        /// <summary>
        /// 托盘气泡
        /// </summary>
        public static TaskbarIcon Taskbar { get; private set; }

        /// <summary>
        /// The override cannot return a Task, so the method is async void. MainWindow is not shown
        /// until InitDataSource has finished.
        /// </summary>
        protected override async void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            // 先初始化账号与支付数据，之后才读取账号
            await PayHelp.Instance.InitDataSource(PackageVesion.ToString());
            Taskbar = new TaskbarIcon();
            new MainWindow().Show();
        }
    }
}
