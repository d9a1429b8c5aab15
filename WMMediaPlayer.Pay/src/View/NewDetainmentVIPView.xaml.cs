/*
 * Window whose constructor only loads its markup; unlike the payment windows, it never sets an
 * owner window.
 */
using System.Windows;
using System.Windows.Controls;

namespace WMMediaPlayer.Pay.View
{
    /// <summary>
    /// NewDetainmentVIPView.xaml 的交互逻辑
    /// </summary>
    public partial class NewDetainmentVIPView : Window
    {
        public NewDetainmentVIPView()
        {
            InitializeComponent();
        }
    }
}
