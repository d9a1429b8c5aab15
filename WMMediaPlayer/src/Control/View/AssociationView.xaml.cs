/*
 * Code-behind for the default-player prompt. It only loads its XAML and leaves the behaviour to
 * its data context.
 */
using System.Windows.Controls;

namespace WMMediaPlayer.Control.View
{
    /// <summary>
    /// 设置默认播放器提示，DataContext 为 DialogResultableViewModel
    /// </summary>
    public partial class AssociationView : UserControl
    {
        public AssociationView()
        {
            InitializeComponent();
        }
    }
}
