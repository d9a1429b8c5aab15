/*
 * A window whose code-behind does nothing but load its XAML.
 */
using System.Windows;

namespace WMMediaPlayer.View
{
    /// <summary>
    /// 申请发票窗口，DataContext 为 InvoiceViewModel
    /// </summary>
    public partial class InvoiceView : Window
    {
        public InvoiceView()
        {
            InitializeComponent();
        }
    }
}
