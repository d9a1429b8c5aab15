/*
 * Hosts the tool cabinet's main XAML layout, and its constructor only builds the tree defined in
 * the markup.
 */
using System.Windows;
using System.Windows.Controls;
using WMMediaPlayer.ViewModel;
using WMMediaPlayer.ViewModel.TransitionModel;

namespace WMMediaPlayer.View.Transition
{
    /// <summary>
    /// ToolCabinetMainUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class ToolCabinetMainUserControl : UserControl
    {
        public ToolCabinetMainUserControl()
        {
            InitializeComponent();
        }
    }
}
