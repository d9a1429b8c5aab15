/*
 * User control whose constructor only loads its markup, adding no code-behind behavior.
 */
using System.Windows;
using System.Windows.Controls;

namespace WMMediaPlayer.Pay.View
{
    /// <summary>
    /// PriceUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class PriceUserControl : UserControl
    {
        public PriceUserControl()
        {
            InitializeComponent();
        }
    }
}
