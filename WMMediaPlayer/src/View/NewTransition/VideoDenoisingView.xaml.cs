/*
 * A window whose constructor only loads the XAML; the class adds no logic.
 */
using System.Windows;

namespace WMMediaPlayer.View.NewTransition
{
    /// <summary>
    /// VideoDenoisingView.xaml 的交互逻辑
    /// </summary>
    public partial class VideoDenoisingView : Window
    {
        public VideoDenoisingView()
        {
            InitializeComponent();
        }
    }
}
