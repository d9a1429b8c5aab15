/*
 * Once loaded, the window hands itself to the VideoMergeViewModel in its DataContext through that
 * model's _window field.
 */
using System.Windows;
using System.Windows.Controls;
using WMMediaPlayer.ViewModel;

namespace WMMediaPlayer.View.Transition
{
    /// <summary>
    /// VideoMergeView.xaml 的交互逻辑
    /// </summary>
    public partial class VideoMergeView : Window
    {
        public VideoMergeView()
        {
            InitializeComponent();
            // 窗口加载后交给视图模型，用于最小化与关闭
            Loaded += (sender, e) => (DataContext as VideoMergeViewModel)._window = this;
        }
    }
}
