// Stand-in for HandyControl's NotifyIcon (the system-tray icon), holding the members the main window
// uses: while Visible it sits in the tray through System.Windows.Forms.NotifyIcon with its Text and
// Icon, opens its WPF ContextMenu on a right click and raises MouseDoubleClick on a double click.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace HandyControl.Controls
{
    public class NotifyIcon : FrameworkElement
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(nameof(Text), typeof(string), typeof(NotifyIcon));

        public static readonly DependencyProperty IconProperty = DependencyProperty.Register(nameof(Icon), typeof(ImageSource), typeof(NotifyIcon));

        private readonly System.Windows.Forms.NotifyIcon tray = new System.Windows.Forms.NotifyIcon();

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public ImageSource Icon
        {
            get => (ImageSource)GetValue(IconProperty);
            set => SetValue(IconProperty, value);
        }

        public event EventHandler MouseDoubleClick;

        public NotifyIcon()
        {
            tray.MouseDoubleClick += (s, e) => MouseDoubleClick?.Invoke(this, e);
            tray.MouseUp += (s, e) =>
            {
                // Only a right-button release is handled, and it opens the menu. A left click
                // raises nothing in this stub, whereas HandyControl's NotifyIcon raises its Click
                // event.
                if (e.Button != System.Windows.Forms.MouseButtons.Right) return;
                // 菜单不在可视树中：取托盘元素的 DataContext；置前台后点别处才会关闭
                ContextMenu.DataContext = DataContext;
                ContextMenu.Placement = PlacementMode.Mouse;
                ContextMenu.IsOpen = true;
                if (PresentationSource.FromVisual(ContextMenu) is HwndSource source) SetForegroundWindow(source.Handle);
            };
            Loaded += (s, e) => tray.Visible = Visibility == Visibility.Visible;
            Dispatcher.ShutdownStarted += (s, e) => tray.Dispose();
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == TextProperty) tray.Text = Text;
            else if (e.Property == IconProperty) tray.Icon = ToIcon(Icon);
            else if (e.Property == VisibilityProperty && IsLoaded) tray.Visible = Visibility == Visibility.Visible;
        }

        /// <summary>WPF 图片转为托盘用的图标</summary>
        private static System.Drawing.Icon ToIcon(ImageSource image)
        {
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create((BitmapSource)image));
            using (var stream = new MemoryStream())
            {
                encoder.Save(stream);
                using (var png = new System.Drawing.Bitmap(stream))
                {
                    return System.Drawing.Icon.FromHandle(png.GetHicon());
                }
            }
        }

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);
    }
}
