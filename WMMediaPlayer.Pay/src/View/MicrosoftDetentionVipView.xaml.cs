/*
 * Its constructor makes PayHelp._Window the owner when that is set, so this window stays above
 * that window and closes with it.
 */
using System.Windows;

namespace WMMediaPlayer.Pay.View
{
    /// <summary>
    /// 微软商店关闭挽留窗口
    /// </summary>
    public partial class MicrosoftDetentionVipView : Window
    {
        public MicrosoftDetentionVipView()
        {
            InitializeComponent();
            if (PayHelp._Window != null)
            {
                Owner = PayHelp._Window;
            }
        }
    }
}
