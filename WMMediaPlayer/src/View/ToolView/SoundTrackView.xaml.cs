/*
 * A user control whose code-behind just loads its XAML.
 */
using System.Windows.Controls;

namespace WMMediaPlayer.View.ToolView
{
    /// <summary>
    /// SoundTrackView.xaml 的交互逻辑
    /// </summary>
    public partial class SoundTrackView : UserControl
    {
        public SoundTrackView()
        {
            InitializeComponent();
        }
    }
}
