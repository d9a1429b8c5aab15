/*
 * Hosts the compress panel's XAML layout, and its constructor only builds the tree defined in the
 * markup.
 */
using System.Windows;
using System.Windows.Controls;
using WMMediaPlayer.ViewModel;
using WMMediaPlayer.ViewModel.TransitionModel;

namespace WMMediaPlayer.View.Transition
{
    /// <summary>
    /// CompressUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class CompressUserControl : UserControl
    {
        public CompressUserControl()
        {
            InitializeComponent();
        }
    }
}
