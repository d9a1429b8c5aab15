/*
 * UserControl code-behind with no logic beyond loading its XAML layout at construction.
 */
using System.Windows.Controls;

namespace Uninstall.Pages
{
    /// <summary>
    /// UninstallPage.xaml 的交互逻辑
    /// </summary>
    public partial class UninstallPage : UserControl
    {
        public UninstallPage()
        {
            InitializeComponent();
        }
    }
}
