/*
 * User control whose text box, once loaded, takes keyboard focus with all its text selected.
 */
using System.Windows;
using System.Windows.Controls;

namespace WMMediaPlayer.View.Component.Dialog
{
    /// <summary>
    /// RechristenView.xaml 的交互逻辑
    /// </summary>
    public partial class RechristenView : UserControl
    {
        public RechristenView()
        {
            this.InitializeComponent();

            // Deferred to Loaded because the box must be in the visual tree before it can take
            // focus.
            this.textBox.Loaded += this.TextBox_Loaded;
        }
        private void TextBox_Loaded(object sender, RoutedEventArgs e)
        {
            textBox.Focus();
            textBox.SelectAll();
        }
    }
}
