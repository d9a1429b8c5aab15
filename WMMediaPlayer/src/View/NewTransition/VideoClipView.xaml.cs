/*
 * A window whose code-behind only loads its XAML, with no handlers or state.
 */
using System.Windows;

namespace WMMediaPlayer.View.NewTransition
{
    /// <summary>
    /// VideoClipView.xaml 的交互逻辑
    /// </summary>
    public partial class VideoClipView : Window
    {
        public VideoClipView()
        {
            InitializeComponent();
        }
    }
}
