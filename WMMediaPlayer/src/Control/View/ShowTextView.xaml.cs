/*
 * Code-behind for the desktop tip about a new video. It only loads its XAML.
 */
using System.Windows.Controls;

namespace WMMediaPlayer.Control.View
{
    /// <summary>
    /// “发现新视频”桌面提示，DataContext 为 ShowTextViewModel
    /// </summary>
    public partial class ShowTextView : UserControl
    {
        public ShowTextView()
        {
            InitializeComponent();
        }
    }
}
