/*
 * A borderless, transparent, topmost window that stays off the taskbar. It sizes itself to its
 * content and, once rendered, moves to the lower right of the work area.
 */
using System.Windows;
using System.Windows.Media;

namespace WMMediaPlayer.Control.Tool
{
    /// <summary>
    /// 桌面右下角的无边框置顶小窗（不在任务栏显示），承载提示内容
    /// </summary>
    public class UserSpriteWindow : Window
    {
        public UserSpriteWindow()
        {
            WindowStyle = WindowStyle.None;
            // Transparency is used together with WindowStyle.None, which is set on the line above.
            AllowsTransparency = true;
            Background = Brushes.Transparent;
            ShowInTaskbar = false;
            Topmost = true;
            ResizeMode = ResizeMode.NoResize;
            SizeToContent = SizeToContent.WidthAndHeight;
        }

        /// <summary>
        /// 放入内容，窗口显示后停在工作区右下角，离右边 right、离底边 bottom
        /// </summary>
        public Window GetNewUserSpriteWindow(object content, double right, double bottom)
        {
            Content = content;
            // Placement waits for ContentRendered because ActualWidth and ActualHeight are only
            // known after layout. For example, a work-area right edge of 1920, a width of 300 and
            // right of 20 give Left 1600.
            ContentRendered += (s, e) =>
            {
                Left = SystemParameters.WorkArea.Right - ActualWidth - right;
                Top = SystemParameters.WorkArea.Bottom - ActualHeight - bottom;
            };
            return this;
        }
    }
}
