/*
 * Panel defined entirely in XAML; constructing it only loads the markup, adding no behaviour in
 * code.
 */
using System.Windows;
using System.Windows.Controls;

namespace WMMediaPlayer.Pay.View
{
    /// <summary>
    /// LXVIPRetention.xaml 的交互逻辑
    /// </summary>
    public partial class LXVIPRetention : UserControl
    {
        public LXVIPRetention()
        {
            InitializeComponent();
        }
    }
}
