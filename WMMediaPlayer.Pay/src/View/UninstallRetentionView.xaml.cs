/*
 * Window that only loads its markup and, unlike most windows here, takes no owner window.
 */
using System.Windows;
using WMMediaPlayer.Pay.ViewModel;
using System.Windows.Controls;

namespace WMMediaPlayer.Pay.View
{
    /// <summary>
    /// UninstallRetentionView.xaml 的交互逻辑
    /// </summary>
    public partial class UninstallRetentionView : Window
    {
        public UninstallRetentionView()
        {
            InitializeComponent();
        }
    }
}
