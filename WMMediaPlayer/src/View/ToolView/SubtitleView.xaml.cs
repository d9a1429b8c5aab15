/*
 * A user control with no code-behind logic beyond loading its XAML.
 */
using System.Windows.Controls;

namespace WMMediaPlayer.View.ToolView
{
    /// <summary>
    /// SubtitleView.xaml 的交互逻辑
    /// </summary>
    public partial class SubtitleView : UserControl
    {
        public SubtitleView()
        {
            InitializeComponent();
        }
    }
}
