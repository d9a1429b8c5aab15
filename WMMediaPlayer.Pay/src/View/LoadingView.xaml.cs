/*
 * Loading panel that loads its XAML and exposes a bindable TextTip string, so callers can set the
 * tip shown with the indicator.
 */
using System.Windows;
using System.Windows.Controls;

namespace WMMediaPlayer.Pay.View
{
    /// <summary>
    /// LoadingView.xaml 的交互逻辑
    /// </summary>
    public partial class LoadingView : UserControl
    {
        /// <summary>
        /// Registered as a dependency property so bindings and styles can set it; it starts as an
        /// empty string rather than null.
        /// </summary>
        public static readonly DependencyProperty TextTipProperty = DependencyProperty.Register("TextTip", typeof(string), typeof(LoadingView), new PropertyMetadata(""));
        public string TextTip
        {
            get { return (string)GetValue(TextTipProperty); }
            set { SetValue(TextTipProperty, value); }
        }
        public LoadingView()
        {
            InitializeComponent();
        }

       
    }
}
