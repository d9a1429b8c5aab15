/*
 * Builds a window from its XAML markup and, in the constructor, attaches it to the shared
 * PayHelp._Window as owner when that reference is set.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shell;
using HandyControl.Media.Animation;

namespace WMMediaPlayer.Pay.View
{
    public partial class BuyVipView 
    {
        public BuyVipView()
        {
            InitializeComponent();
            // Owner is assigned only when a main window exists; otherwise this window opens
            // unowned.
            if (PayHelp._Window!=null)
            {
                Owner = PayHelp._Window;
            }
           
        }
    }
}
