/*
 * User control that only loads its markup; the constructor adds no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace WMMediaPlayer.Pay.View
{
    /// <summary>
    /// TipVipView.xaml 的交互逻辑
    /// </summary>
    public partial class TipVipView : UserControl
    {

        public TipVipView()
        {
            InitializeComponent();
        }
    }
}
