/*
 * A user control whose constructor only loads the XAML and adds nothing else.
 */
using System.Windows.Controls;

namespace WMMediaPlayer.View.ToolView
{
    /// <summary>
    /// VideoAdjustView.xaml 的交互逻辑
    /// </summary>
    public partial class VideoAdjustView : UserControl
    {
        public VideoAdjustView()
        {
            InitializeComponent();
        }
    }
}
