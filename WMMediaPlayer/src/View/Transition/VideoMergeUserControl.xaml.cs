/*
 * A user control whose code-behind does nothing beyond loading its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using WMMediaPlayer.ViewModel;

namespace WMMediaPlayer.View.Transition
{
    /// <summary>
    /// VideoMergeUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class VideoMergeUserControl : UserControl
    {
        public VideoMergeUserControl()
        {
            InitializeComponent();
        }
    }
}
