// Stand-in for Hardcodet's TaskbarIcon (a system-tray icon with balloons). The shell tray is not
// rebuilt: no balloon is ever shown, so CloseBalloon has nothing to close.
using System.Windows;

namespace Hardcodet.Wpf.TaskbarNotification
{
    public class TaskbarIcon : FrameworkElement
    {
        public void CloseBalloon()
        {
        }
    }
}
