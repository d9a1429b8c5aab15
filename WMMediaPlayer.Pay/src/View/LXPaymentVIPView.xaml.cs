/*
 * Payment panel defined entirely in XAML; the constructor only loads that markup and adds no logic
 * of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace WMMediaPlayer.Pay.View
{
    /// <summary>
    /// LXPaymentVIPView.xaml 的交互逻辑
    /// </summary>
    public partial class LXPaymentVIPView : UserControl
    {
        public LXPaymentVIPView()
        {
            InitializeComponent();
        }
    }
}
