/*
 * A tool window whose code-behind only forwards ShowFunction to the ToolCabinetMainViewModel in
 * its DataContext and returns that model's task.
 */
using System.Threading.Tasks;
using System.Windows;
using WMMediaPlayer.ViewModel.TransitionModel;

namespace WMMediaPlayer.View.Transition
{
    /// <summary>
    /// ToolCabinetMainView.xaml 的交互逻辑：工具箱窗口（格式转换、视频剪辑、视频压缩、视频合并）
    /// </summary>
    public partial class ToolCabinetMainView : Window
    {
        public ToolCabinetMainView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 打开指定功能并交给它文件（transition、cut、compress、merge）
        /// </summary>
        public Task ShowFunction(string typeName, string path)
        {
            // If the DataContext is not a ToolCabinetMainViewModel, the cast gives null and the
            // call throws, so set the DataContext before calling this.
            return (DataContext as ToolCabinetMainViewModel).ShowFunction(typeName, path);
        }
    }
}
