using System.Windows;
using System.Windows.Controls;
using WMMediaPlayer.Helper;
using WMMediaPlayer.ViewModel;
using WMMediaPlayer.ViewModel.Transition;

namespace WMMediaPlayer.View.Transition
{
    /// <summary>
    /// ToolCabinetMainUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class ToolCabinetMainUserControl : UserControl
    {
        public ToolCabinetMainUserControl()
        {
            // Only builds the XAML tree; this control has no logic of its own.
            InitializeComponent();
        }
    }
}
