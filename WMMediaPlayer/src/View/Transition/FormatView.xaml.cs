/*
 * This window gives its FormatViewModel a reference to itself on Loaded and lets the user drag it
 * by a grid.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WMMediaPlayer.ViewModel;

namespace WMMediaPlayer.View.Transition
{
    /// <summary>
    /// FormatView.xaml 的交互逻辑
    /// </summary>
    public partial class FormatView : Window
    {
        public FormatView()
        {
            InitializeComponent();
            this.Loaded += FormatView_Loaded;
        }

        /// <summary>
        /// This runs once the DataContext set by the XAML exists, so the view model can reach the
        /// window.
        /// </summary>
        private void FormatView_Loaded(object sender, RoutedEventArgs e)
        {
            (this.DataContext as FormatViewModel)._window = this;
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
