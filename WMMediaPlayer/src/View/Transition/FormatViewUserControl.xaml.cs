/*
 * Hosts the format panel's XAML layout and has no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace WMMediaPlayer.View.Transition
{
    /// <summary>
    /// FormatViewUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class FormatViewUserControl : UserControl
    {
        public FormatViewUserControl()
        {
            InitializeComponent();
        }
    }
}
