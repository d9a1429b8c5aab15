/*
 * Returns the working area of the screen that holds a window, as found by
 * ScreenWorkArea.GetScreenFrom.
 */
using System.Windows;
namespace WMMediaPlayer.Pay
{
    public static class WpfScreenExtensions
    {
        public static Rect GetCurrentScreenWorkArea(this Window window)
        {
            return ScreenWorkArea.GetScreenFrom(window).WorkingArea;
        }
    }
}
