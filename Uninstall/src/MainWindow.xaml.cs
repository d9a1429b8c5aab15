/*
 * Shows the application icon and a channel-dependent product name once the window has loaded, and
 * blocks closing while an uninstall is running. The name depends on AccountConfig.PackageChannel
 * and the icon comes from an embedded resource. The close guard reads the state of the shared
 * UninstallProgressVm.
 */
using Netpower.Models.App;
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Uninstall.ViewModels;
using WMMediaPlayer.Config;

namespace Uninstall
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        private ImageSource AppImageSource { get; set; }
        private string AppUninstallName { get; set; }


        public MainWindow()
        {
            InitializeComponent();

            Loaded += MainWindow_Loaded;
        }

        /// <summary>
        /// Both lookups tolerate failure: an icon that cannot be loaded gives a null source and an
        /// empty image instead of an exception.
        /// </summary>
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            AppImageSource = GetAppIcon();
            AppUninstallName = GetAppName();
            AppIcon.Source = AppImageSource;
            AppName.Text = AppUninstallName;
        }

        private ImageSource GetAppIcon()
        {
            return GetBitImageSource("pack://application:,,,/Uninstall;component/Resources/icon.ico");
        }

        /// <summary>
        /// Every path returns a string. Two channel values get the second, longer name, and all
        /// others fall to the first name, including values not listed here through the default
        /// branch.
        /// </summary>
        string GetAppName()
        {
            switch (AccountConfig.PackageChannel)
            {
                case PublishPlatform.MicrosoftStore:
                case PublishPlatform.BDSEM:
                case PublishPlatform.QH360SEM:
                case PublishPlatform.YS2345:
                case PublishPlatform.Bing:
                case PublishPlatform.YS2345A:
                case PublishPlatform.BaoYing:
                    return "万能播放器";
                case PublishPlatform.LenovoIntermodal:
                    return "万能播放器";
                case PublishPlatform.QihuIntermodal:
                    return "幂果万能播放器";
                case PublishPlatform.QihuInner:
                    return "幂果万能播放器";
                case PublishPlatform.Qihu360:
                    return "万能播放器";
                case PublishPlatform.Lenovo:
                    return "万能播放器";
                case PublishPlatform.Huawei:
                    return "万能播放器";
                case PublishPlatform.Onlinedown:
                case PublishPlatform.Tencent:
                case PublishPlatform.Put:
                case PublishPlatform.SpecialTest:
                case PublishPlatform.SEM:
                case PublishPlatform.HuaweiIntermodal:
                case PublishPlatform.Inner:
                default:
                    return "万能播放器";
            }
        }

        /// <summary>
        /// Builds a BitmapImage from a pack or file URI. Any exception thrown while the URI is
        /// parsed or the image is initialized is caught and turned into a null result.
        /// </summary>
        public BitmapImage GetBitImageSource(string path)
        {
            try
            {
                BitmapImage image = new BitmapImage();
                image.BeginInit();
                image.UriSource = new Uri(path);
                image.EndInit();
                return image;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Cancelling the close while the state is Uninstalling keeps the window, and with it the
        /// app, open until the state changes. In every other state the window closes normally.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (UninstallProgressVm.Instance.State == UninstallState.Uninstalling)
            {
                e.Cancel = true;
            }
        }
    }
}
