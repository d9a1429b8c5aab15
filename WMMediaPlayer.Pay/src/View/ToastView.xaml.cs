/*
 * Show builds the toast on the UI thread and fills in the message and an icon glyph. It then picks
 * where to centre it and closes it with a one-shot DispatcherTimer.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using WMMediaPlayer.Pay.Enums;

namespace WMMediaPlayer.Pay.View
{
    /// <summary>
    /// 轻提示：在主窗口中央显示一条消息，两秒后自动关闭
    /// </summary>
    public partial class ToastView : Window
    {
        public ToastView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 显示提示（可在任意线程调用）
        /// </summary>
        public static void Show(string message, ToastIcons icon = ToastIcons.None)
        {
            // Invoke blocks the calling thread until the toast is shown. If Application.Current is
            // null, nothing is shown.
            Application.Current?.Dispatcher.Invoke(() =>
            {
                var toast = new ToastView();
                toast.MessageText.Text = message;
                // Any icon value not matched here, including None, gets an empty glyph.
                toast.IconText.Text = icon == ToastIcons.Information ? "ⓘ" : icon == ToastIcons.Error ? "✕" : icon == ToastIcons.Warning ? "!" : icon == ToastIcons.Busy ? "…" : icon == ToastIcons.Success ? "✓" : "";
                var owner = Application.Current.MainWindow;
                if (owner != null && owner.IsVisible)
                {
                    toast.Owner = owner;
                    toast.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                }
                else
                {
                    toast.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                }
                var timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(2) };
                // The timer stops itself on its first tick, so Close runs only once. The lambda
                // keeps both the timer and the toast reachable until then.
                timer.Tick += (s, e) => { timer.Stop(); toast.Close(); };
                toast.Show();
                timer.Start();
            });
        }
    }
}
