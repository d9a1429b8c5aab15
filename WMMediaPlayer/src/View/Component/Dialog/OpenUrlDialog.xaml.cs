/*
 * Only loads its XAML in the constructor; this class holds no logic or state of its own.
 */
using System.Windows.Controls;

namespace WMMediaPlayer.View.Component.Dialog
{
    /// <summary>
    /// 输入网络视频链接，结果为链接文字（取消为 null）
    /// </summary>
    public partial class OpenUrlDialog : UserControl
    {
        public OpenUrlDialog()
        {
            InitializeComponent();
        }
    }
}
