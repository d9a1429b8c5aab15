/*
 * A UserControl whose constructor just calls InitializeComponent, which loads the visual tree
 * declared in its XAML.
 */
using System.Windows.Controls;

namespace Uninstall.Pages
{
    /// <summary>
    /// UninstallConfirmationPage.xaml 的交互逻辑
    /// </summary>
    public partial class UninstallConfirmationPage : UserControl
    {
        public UninstallConfirmationPage()
        {
            InitializeComponent();
        }
    }
}
