/*
 * Window that loads its markup, then takes PayHelp._Window as owner when set, otherwise opening
 * unowned.
 */
using System.Windows;

namespace WMMediaPlayer.Pay.View
{
    /// <summary>
    /// VIPRetention.xaml 的交互逻辑
    /// </summary>
    public partial class VIPRetention : Window
    {
        public VIPRetention()
        {
            InitializeComponent();
            if (PayHelp._Window != null)
            {
                Owner = PayHelp._Window;
            }
        }
    }
}
