// Stand-in for HandyControl's NotifyIcon (the system-tray icon). The shell tray is not rebuilt:
// this is a plain element the main window can declare and hand to MainViewModel.LoadedCommand.
using System.Windows;

namespace HandyControl.Controls
{
    public class NotifyIcon : FrameworkElement
    {
    }
}
