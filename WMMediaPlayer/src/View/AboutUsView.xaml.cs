/*
 * Once the XAML is loaded, puts App.PackageVesion.ToString(3) behind a fixed label into the
 * version text.
 */
using System.Windows.Controls;

namespace WMMediaPlayer.View
{
    /// <summary>
    /// 关于：程序名称与版本
    /// </summary>
    public partial class AboutUsView : UserControl
    {
        public AboutUsView()
        {
            InitializeComponent();
            version.Text = "版本 " + App.PackageVesion.ToString(3);
        }
    }
}
