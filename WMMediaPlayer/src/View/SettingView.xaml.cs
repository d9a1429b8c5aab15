/*
 * A window whose code-behind only loads its XAML.
 */
using System.Windows;

namespace WMMediaPlayer.View
{
    /// <summary>
    /// 设置窗口：常规设置与文件关联两页，各页保存自己的设置
    /// </summary>
    public partial class SettingView : Window
    {
        public SettingView()
        {
            InitializeComponent();
        }
    }
}
