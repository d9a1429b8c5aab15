/*
 * Loads the XAML markup for this partial view; its layout and base type come from that markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shell;
using HandyControl.Media.Animation;

namespace WMMediaPlayer.Pay.View
{
    public partial class MicrosoftVIPView
    {
        public MicrosoftVIPView()
        {
            InitializeComponent();
        }
    }
}
