/*
 * A balloon content control that is created either empty or with a message shown in its
 * markup-defined text element.
 */
using System.Windows;
using System.Windows.Controls;

namespace WMMediaPlayer.Control
{
    /// <summary>
    /// FancyBalloon.xaml 的交互逻辑
    /// </summary>
    public partial class FancyBalloon : UserControl
    {
        public FancyBalloon()
        {
            this.InitializeComponent();
        }

        public FancyBalloon(string text)
        {
            this.InitializeComponent();
            // This must come after InitializeComponent, because txt is only assigned once the
            // markup has loaded.
            this.txt.Text = text;
        }
    }
}
