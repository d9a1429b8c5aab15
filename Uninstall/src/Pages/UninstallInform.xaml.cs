/*
 * UserControl code-behind: construction loads its XAML markup through InitializeComponent and adds
 * no logic.
 */
using System.Windows.Controls;

namespace Uninstall.Pages
{
    /// <summary>
    /// UninstallInform.xaml 的交互逻辑
    /// </summary>
    public partial class UninstallInform : UserControl
    {
        public UninstallInform()
        {
            InitializeComponent();
        }
    }
}
