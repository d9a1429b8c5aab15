/*
 * Code-behind for a UserControl; its constructor only builds the layout declared in its XAML.
 */
using System.Windows.Controls;

namespace Uninstall.Pages
{
    /// <summary>
    /// UninstallCompletedPage.xaml 的交互逻辑
    /// </summary>
    public partial class UninstallCompletedPage : UserControl
    {
        public UninstallCompletedPage()
        {
            InitializeComponent();
        }
    }
}
