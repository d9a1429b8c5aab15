/*
 * In mini mode each mouse move shows the title and control bars and restarts a 3-second timer
 * whose tick hides them, so the bars vanish 3 s after the last move. The title bar also drags the
 * window, and a button opens its context menu on a left click.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace WMMediaPlayer.View
{
    /// <summary>
    /// 播放主页：播放区、标题栏、控制栏、播放列表
    /// </summary>
    public partial class MainPage : UserControl
    {
        /// <summary>
        /// 迷你模式下鼠标移动时显示标题栏和控制栏，3 秒后再隐藏
        /// </summary>
        public DispatcherTimer _ordinaryTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(3) };

        public MainPage()
        {
            InitializeComponent();
            // Stopping inside the tick makes the timer fire once per showing rather than hiding
            // every 3 s.
            _ordinaryTimer.Tick += (s, e) =>
            {
                _ordinaryTimer.Stop();
                title_container.Visibility = Visibility.Hidden;
                controller_container.Visibility = Visibility.Hidden;
            };
            MouseMove += (s, e) =>
            {
                if (App.Locator.MainPage.MiniMode)
                {
                    title_container.Visibility = Visibility.Visible;
                    controller_container.Visibility = Visibility.Visible;
                    _ordinaryTimer.Stop();
                    _ordinaryTimer.Start();
                }
            };
        }

        /// <summary>
        /// 拖动标题栏移动窗口
        /// </summary>
        private void Title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ButtonState == MouseButtonState.Pressed)
            {
                Window.GetWindow(this)?.DragMove();
            }
        }

        /// <summary>
        /// 左键点按钮时打开它的菜单
        /// </summary>
        private void Menu_Click(object sender, RoutedEventArgs e)
        {
            var button = (Button)sender;
            button.ContextMenu.PlacementTarget = button;
            // A context menu is not in the button's visual tree, so it is given the button's
            // DataContext for its bindings.
            button.ContextMenu.DataContext = button.DataContext;
            button.ContextMenu.IsOpen = true;
        }
    }
}
