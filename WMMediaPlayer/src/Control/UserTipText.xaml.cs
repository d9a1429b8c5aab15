/*
 * Code-behind for a WPF user control that loads its XAML markup and can receive a binding source.
 */
using System.Windows;
using System.Windows.Controls;

namespace WMMediaPlayer.Control
{
    /// <summary>
    /// UserTipText.xaml 的交互逻辑
    /// </summary>
    public partial class UserTipText : UserControl
    {
        public UserTipText()
        {
            InitializeComponent();
        }

        public UserTipText(object datacon)
        {
            InitializeComponent();
            // Assigned after InitializeComponent so that bindings declared in the XAML resolve
            // against the passed object.
            DataContext= datacon;
        }
    }
}
