/*
 * This window gives its CompressViewModel a reference to itself once it has loaded, and lets the
 * user drag it by a grid. The DataContext must already be set by the XAML when Loaded fires.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WMMediaPlayer.ViewModel;
using WMMediaPlayer.ViewModel.TransitionModel;

namespace WMMediaPlayer.View.Transition
{
    /// <summary>
    /// CompressView.xaml 的交互逻辑
    /// </summary>
    public partial class CompressView : Window
    {
        public CompressView()
        {
            InitializeComponent();
            this.Loaded += CompressView_Loaded;

        }

        private void CompressView_Loaded(object sender, RoutedEventArgs e)
        {
            (this.DataContext as CompressViewModel)._window = this;
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove only works while the left mouse button is down, and this handler runs at
            // exactly that moment.
            DragMove();
        }
    }
}
