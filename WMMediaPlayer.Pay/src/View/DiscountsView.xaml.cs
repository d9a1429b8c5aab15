/*
 * Panel whose content and behaviour come entirely from its XAML; the constructor only loads that
 * markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace WMMediaPlayer.Pay.View
{
  /// <summary>
  /// DiscountsView.xaml 的交互逻辑
  /// </summary>
  public partial class DiscountsView : UserControl
  {
    public DiscountsView()
    {
      InitializeComponent();
    }
  }
}
