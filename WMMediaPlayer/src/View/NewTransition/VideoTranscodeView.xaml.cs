/*
 * A window with no code-behind logic; the constructor just loads its XAML.
 */
using System.Windows;

namespace WMMediaPlayer.View.NewTransition
{
    /// <summary>
    /// VideoTranscodeView.xaml 的交互逻辑
    /// </summary>
    public partial class VideoTranscodeView : Window
    {
        public VideoTranscodeView()
        {
            InitializeComponent();
        }
    }
}
