/*
 * User control whose constructor only loads its markup, with no further code-behind.
 */
using System.Windows.Controls;

namespace WMMediaPlayer.Pay.View
{
    /// <summary>
    /// UserInfoControl.xaml 的交互逻辑
    /// </summary>
    public partial class UserInfoControl : UserControl
    {
        public UserInfoControl()
        {
            InitializeComponent();
        }
    }
}
