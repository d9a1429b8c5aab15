/*
 * Payment window that loads its markup, then takes PayHelp._Window as owner when set, otherwise
 * opening unowned.
 */
using System.Windows;
using WMMediaPlayer.Pay.ViewModel;

namespace WMMediaPlayer.Pay.View
{
    /// <summary>
    /// 支付窗口
    /// </summary>
    public partial class PaymentVIPView : Window
    {
        public PaymentVIPView()
        {
            InitializeComponent();
            if (PayHelp._Window != null)
            {
                Owner = PayHelp._Window;
            }
        }

    }
}
