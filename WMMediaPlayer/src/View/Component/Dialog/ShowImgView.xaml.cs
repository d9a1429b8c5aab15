/*
 * Shows the ImageSource given to the constructor, set after InitializeComponent because img exists
 * only from then on.
 */
using System.Windows.Controls;
using System.Windows.Media;

namespace WMMediaPlayer.View.Component.Dialog
{
    /// <summary>
    /// 显示一张图片（如开票二维码）
    /// </summary>
    public partial class ShowImgView : UserControl
    {
        public ShowImgView(ImageSource source)
        {
            InitializeComponent();
            img.Source = source;
        }
    }
}
