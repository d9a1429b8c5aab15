/*
 * The main window; its constructor only loads the XAML.
 */
using System.Windows;

namespace WMMediaPlayer.View
{
    /// <summary>
    /// 主窗口
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
