/*
 * Code-behind for the association-protection prompt shown on close. It only loads its XAML.
 */
using System.Windows.Controls;

namespace WMMediaPlayer.Control.View
{
    /// <summary>
    /// 关闭窗口时的关联保护提示
    /// </summary>
    public partial class KeepAliveView : UserControl
    {
        public KeepAliveView()
        {
            InitializeComponent();
        }
    }
}
