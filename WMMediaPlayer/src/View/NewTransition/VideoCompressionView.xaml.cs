/*
 * A window that does nothing in code-behind beyond loading its XAML.
 */
using System.Windows;

namespace WMMediaPlayer.View.NewTransition
{
    /// <summary>
    /// VideoCompressionView.xaml 的交互逻辑
    /// </summary>
    public partial class VideoCompressionView : Window
    {
        public VideoCompressionView()
        {
            InitializeComponent();
        }
    }
}
