/*
 * Window owned by PayHelp._Window when set, and draggable only by its top strip.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WMMediaPlayer.Pay.View
{
    /// <summary>
    /// 播放视频会员页面
    /// </summary>
    public partial class PlayVideoVIPView : Window
    {
        public PlayVideoVIPView()
        {
            InitializeComponent();
            if (PayHelp._Window != null)
            {
                Owner = PayHelp._Window;
            }
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // DragMove throws if the left button is already released; the empty catch swallows
            // that.
            try
            {
                // The position is relative to this window, so a press at Y = 25 drags the window
                // and one at Y = 60 does not.
                if (Mouse.GetPosition(this).Y < 40)
                {
                    this.DragMove();
                }
            }
            catch
            {
            }
        }

        private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
    }
}
