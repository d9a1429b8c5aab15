/*
 * Window that only loads its markup and, unlike most sibling windows, sets no owner.
 */
using System.Windows;
using System.Windows.Controls;
using WMMediaPlayer.Pay.ViewModel;

namespace WMMediaPlayer.Pay.View
{
    public partial class NewVipView : Window
    {
        public NewVipView()
        {
            InitializeComponent();
        }
    }
}
