/*
 * Hosts the desktop association-protection prompt. It passes the sprite window to a new view
 * model, so a button click there can close that window.
 */
using System.Windows.Controls;
using WMMediaPlayer.Control.Tool;
using WMMediaPlayer.Control.ViewModel;

namespace WMMediaPlayer.Control.View
{
    /// <summary>
    /// 桌面右下角的关联保护提示，选择后关闭所在的小窗
    /// </summary>
    public partial class KeepAliveWindowView : UserControl
    {
        public KeepAliveWindowView(UserSpriteWindow window)
        {
            InitializeComponent();
            DataContext = new KeepAliveWindowViewModel(window);
        }
    }
}
