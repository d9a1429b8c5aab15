/*
 * Finds the monitor nearest a window through user32, reads that monitor's work area in device
 * pixels and converts it to WPF device-independent units with the window's composition target
 * transform.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace WMMediaPlayer.Pay
{
    /// <summary>
    /// 窗口所在显示器的工作区（不含任务栏），单位为 WPF 设备无关像素
    /// </summary>
    public class ScreenWorkArea
    {
        public Rect WorkingArea { get; private set; }

        public static ScreenWorkArea GetScreenFrom(Window window)
        {
            // GetMonitorInfo uses cbSize to tell which structure it is filling, so the size must
            // be set before the call.
            var info = new MonitorInfo { cbSize = Marshal.SizeOf(typeof(MonitorInfo)) };
            GetMonitorInfo(MonitorFromWindow(new WindowInteropHelper(window).Handle, 2 /* MONITOR_DEFAULTTONEAREST */), ref info);
            // The native rectangle holds edges, so width and height come from subtracting them:
            // left 0 and right 1920 give a width of 1920.
            var area = new Rect(info.rcWork.Left, info.rcWork.Top, info.rcWork.Right - info.rcWork.Left, info.rcWork.Bottom - info.rcWork.Top);
            var source = PresentationSource.FromVisual(window);
            // At 150% display scaling, TransformFromDevice turns a 1920-pixel width into 1280
            // units. Without a presentation source, as before the window is shown, the area stays
            // in device pixels.
            if (source?.CompositionTarget != null)
            {
                area.Transform(source.CompositionTarget.TransformFromDevice);
            }
            return new ScreenWorkArea { WorkingArea = area };
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct NativeRect
        {
            public int Left, Top, Right, Bottom;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct MonitorInfo
        {
            public int cbSize;
            public NativeRect rcMonitor;
            public NativeRect rcWork;
            public int dwFlags;
        }

        [DllImport("user32.dll")]
        private static extern IntPtr MonitorFromWindow(IntPtr hwnd, int flags);

        [DllImport("user32.dll")]
        private static extern bool GetMonitorInfo(IntPtr hMonitor, ref MonitorInfo info);
    }
}
