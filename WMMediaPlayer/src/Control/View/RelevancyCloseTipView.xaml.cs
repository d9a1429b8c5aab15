/*
 * Code-behind for the second confirmation of association protection. It only loads its XAML.
 */
using System.Windows.Controls;

namespace WMMediaPlayer.Control.View
{
    /// <summary>
    /// 关联保护的二次确认
    /// </summary>
    public partial class RelevancyCloseTipView : UserControl
    {
        public RelevancyCloseTipView()
        {
            InitializeComponent();
        }
    }
}
