/*
 * Handles input for the cut-out window in the same way as the cut-out panel. Key and text filters
 * keep the hour, minute and second boxes to two-digit values, and leaving a box calls SetDateTime
 * on the CutOutViewModel. Slider moves write the start and end times and show the span. Unlike the
 * panel, this window does not manage the media element. The view model receives the window
 * reference on Loaded, and a grid lets the user drag the window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WMMediaPlayer.View;
using WMMediaPlayer.ViewModel;
using WMMediaPlayer.ViewModel.TransitionModel;

namespace WMMediaPlayer.View.Transition
{
    /// <summary>
    /// CutOutView.xaml 的交互逻辑
    /// </summary>
    public partial class CutOutView : Window
    {
        public CutOutView()
        {
            InitializeComponent();
            this.Loaded += CutOutView_Loaded;
        }

        public CutOutView(string path)
        {
            InitializeComponent();
            (this.DataContext as CutOutViewModel).Mp4Path = path;
            this.Loaded += CutOutView_Loaded;
        }

        private void CutOutView_Loaded(object sender, RoutedEventArgs e)
        {
            (this.DataContext as CutOutViewModel)._window = this;
        }

        private bool IsNumericKey(Key key)
        {
            return (key >= Key.D0 && key <= Key.D9) || (key >= Key.NumPad0 && key <= Key.NumPad9);
        }

        private bool IsControlKey(Key key)
        {
            return key == Key.Back || key == Key.Delete || key == Key.Left || key == Key.Right || key == Key.Tab;
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        /// <summary>
        /// An empty box becomes 00 without calling SetDateTime, while any other value is passed on
        /// to the view model.
        /// </summary>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            var tb = sender as TextBox;
            if (tb != null)
            {
                if (string.IsNullOrEmpty(tb.Text))
                {
                    tb.Text = "00";
                    return;
                }
                else
                {
                    (this.DataContext as CutOutViewModel).SetDateTime();
                }
            }
        }

        /// <summary>
        /// Only digits and Back, Delete, Left, Right and Tab get through; Ctrl+S, Ctrl+V and Ctrl+A
        /// are also blocked.
        /// </summary>
        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (!IsNumericKey(e.Key) && !IsControlKey(e.Key))
            {
                e.Handled = true;
            }
            if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control && e.Key == Key.S)
            {
                e.Handled = true;
            }
            if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control && e.Key == Key.V)
            {
                e.Handled = true;
            }
            if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control && e.Key == Key.A)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Hours stay between 00 and 23. The first digit must be 0 to 2, only 0 to 3 may follow a
        /// leading 2, and no third character is accepted. For example, 2 then 5 is refused.
        /// </summary>
        private void TextBox_HHPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var tb = sender as TextBox;
            if (tb.Text.Length == 0)
            {

                if (!char.IsDigit(e.Text, 0) || !(e.Text[0] >= '0' && e.Text[0] <= '2'))
                {
                    e.Handled = true;
                    return;
                }
            }
            if (tb.Text.Length == 1 && tb.Text[0] == '2')
            {
                if (!(e.Text[0] >= '0' && e.Text[0] <= '3'))
                {
                    e.Handled = true;
                    return;
                }
            }
            else
            {
                if (tb.Text.Length == 2)
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Minutes and seconds take a first digit of 0 to 5 and a second digit of any value, so the
        /// most they can hold is 59.
        /// </summary>
        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var tb = sender as TextBox;
            if (tb.Text.Length == 0)
            {

                if (!char.IsDigit(e.Text, 0) || !(e.Text[0] >= '0' && e.Text[0] <= '5'))
                {
                    e.Handled = true;
                    return;
                }
            }

            if (tb.Text.Length == 1 && !char.IsDigit(e.Text, 0))
            {
                e.Handled = true;
            }

           if (tb.Text.Length==2)
            {
                e.Handled = true;
            }
        }

        private void RangeSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<HandyControl.Data.DoubleRange> e)
        {
            var newValueStart = e.NewValue.Start;
            var newValueEnd = e.NewValue.End;
            var oldValueStart = e.OldValue.Start;
            var oldValueEnd = e.OldValue.End;
            // A range with both ends at zero is skipped.
            if (newValueStart == 0 && newValueEnd == 0)
                return;
            try
            {
                var vm = this.DataContext as CutOutViewModel;
                // Slider positions are in seconds. For example, 30 and 95 set 00:00:30 and
                // 00:01:35, and the span then shows 00:01:05.
                vm.Start_DateTime = TimeSpan.FromSeconds(newValueStart);
                vm.End_DateTime = TimeSpan.FromSeconds(newValueEnd);
                // The time boxes follow the slider, so leaving a box keeps the dragged times.
                vm.SetDateTimeData();
                this.centerTime.Text= (vm.End_DateTime- vm.Start_DateTime).ToString();
                this.centerTime.Text = (vm.End_DateTime - vm.Start_DateTime).ToString("hh\\:mm\\:ss");

                this.rangeSlider.Visibility = Visibility.Visible;
            }
            catch (System.Exception)
            {
            }
        }
    }
}
