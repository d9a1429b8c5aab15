/*
 * Builds a window from its XAML markup and, before it can be shown, makes PayHelp._Window its
 * owner whenever that shared reference is set.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace WMMediaPlayer.Pay.View
{
  /// <summary>
  /// CloseVipView.xaml 的交互逻辑
  /// </summary>
  public partial class CloseVipView : Window
  {
    public CloseVipView()
    {
      InitializeComponent();
      if (PayHelp._Window != null)
      {
        Owner = PayHelp._Window;
      }
    }
  }
}
