/*
 * Window that loads its markup and takes PayHelp._Window as owner when set; one constructor also
 * accepts a data context.
 */
using System.Windows;
using System.Windows.Controls;
using WMMediaPlayer.Pay.Control;
using WMMediaPlayer.Pay.ViewModel;

namespace WMMediaPlayer.Pay.View
{
    /// <summary>
    /// UserTipPayTextView.xaml 的交互逻辑
    /// </summary>
    public partial class UserTipPayTextView : Window
    {
        public UserTipPayTextView()
        {
            InitializeComponent();
            if (PayHelp._Window != null)
            {
                Owner = PayHelp._Window;
            }
        }
        /// <summary>
        /// DataContext is set after InitializeComponent, so the passed object replaces any context
        /// the markup itself declares.
        /// </summary>
        public UserTipPayTextView(object datacon)
        {
            InitializeComponent();
            this.DataContext = datacon;
            if (PayHelp._Window != null)
            {
                Owner = PayHelp._Window;
            }
        }
    }
}
