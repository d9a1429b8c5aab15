/*
 * Handles the cut-out panel's input. It filters typing in the hour, minute and second boxes,
 * pushes edited or dragged times into the CutOutViewModel, and shows the span between the slider
 * thumbs. It also swaps the view model's FFME media element as the range slider shows or hides.
 * Every handler casts the DataContext to CutOutViewModel and uses it directly. When the value
 * handler forces the slider visible, that can start the media reload.
 */
using HandyControl.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using WMMediaPlayer.ViewModel;

namespace WMMediaPlayer.View.Transition
{
    /// <summary>
    /// CutOutUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class CutOutUserControl : UserControl
    {
        public CutOutUserControl()
        {
            InitializeComponent();
            // The slider's visibility controls the media's lifetime: showing it opens a fresh
            // element, and hiding it disposes the current one.
            rangeSlider.IsVisibleChanged += RangeSlider_IsVisibleChanged;


        }
        private async void RangeSlider_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var range = sender as RangeSlider;
            double valusStart = range.ValueStart;
            double valueEnd = range.ValueEnd;

            var model = this.DataContext as CutOutViewModel;
            if ((bool)e.NewValue)
            {
                // The position is read before Media is replaced, because the new element starts at
                // zero. For example, playback at 00:01:10 is seeked back to 00:01:10 after the
                // file reopens.
                TimeSpan itemTime = model.Media.Position;
                model.Media = new Unosquare.FFME.MediaElement();
                // The source is the first entry of VideoInfos. Awaiting Open lets the handler
                // resume on the UI thread once loading has finished.
                await model.Media.Open(new Uri(model.VideoInfos[0].FileSourcePath));
                // The seek is skipped if the open did not succeed.
                if (model.Media.IsOpen)
                {
                    model.Media.Position = itemTime;
                }
            }
            else
            {
                // Hiding the slider releases this element; showing it again builds a new one
                // rather than reopening this one.
                model.Media.Dispose();
            }
        }
        private bool IsNumericKey(Key key)
        {
            // This relies on the top-row digits and the numpad digits each forming an unbroken run
            // in the Key enum.
            return (key >= Key.D0 && key <= Key.D9) || (key >= Key.NumPad0 && key <= Key.NumPad9);
        }

        private bool IsControlKey(Key key)
        {
            return key == Key.Back || key == Key.Delete || key == Key.Left || key == Key.Right || key == Key.Tab;
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            var tb = sender as TextBox;
            if (tb != null)
            {
                // An emptied box is refilled with 00 and the method returns, so SetDateTime is not
                // called for this focus loss.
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
        /// Blocks every key that is neither a digit nor Back, Delete, Left, Right or Tab, as well
        /// as Ctrl+S, Ctrl+V and Ctrl+A. With paste blocked, text can only arrive by typing, and it
        /// then passes the text-input filters.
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
        /// Keeps the hour box between 00 and 23. The first digit must be 0 to 2, and after a
        /// leading 2 the second digit must be 0 to 3. A box already holding two characters rejects
        /// more input, even over a selection. For example, 2 then 4 is refused, while 1 then 9
        /// gives 19.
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
        /// For minutes and seconds, the first digit must be 0 to 5 and the second can be any digit,
        /// with two characters at most. So 59 is the largest value, and 6 is refused as a first
        /// digit.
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

            if (tb.Text.Length == 2)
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
            // If both ends are zero, the method returns early and the view model keeps its
            // previous times.
            if (newValueStart == 0 && newValueEnd == 0)
                return;
            try
            {
                var vm = this.DataContext as CutOutViewModel;
                // Slider values are read as seconds.
                vm.Start_DateTime = TimeSpan.FromSeconds(newValueStart);
                vm.End_DateTime = TimeSpan.FromSeconds(newValueEnd);
                // The time boxes follow the slider, so leaving a box keeps the dragged times.
                vm.SetDateTimeData();
                this.centerTime.Text = (vm.End_DateTime - vm.Start_DateTime).ToString();
                // The span is shown as hours, minutes and seconds; a range from 30 to 95 displays
                // 00:01:05.
                this.centerTime.Text = (vm.End_DateTime - vm.Start_DateTime).ToString("hh\\:mm\\:ss");

                // Setting the slider visible can raise IsVisibleChanged, which reopens the media.
                this.rangeSlider.Visibility = Visibility.Visible;
            }
            catch (System.Exception)
            {
            }
        }

        private void RangeSlider_Loaded(object sender, RoutedEventArgs e)
        {
            var ctl = sender as RangeSlider;
            if (ctl != null)
            {
                // The brush goes into the slider's own resources, so any lookup of this key from
                // inside the slider finds it before an application-level brush.
                SolidColorBrush solidColorBrush = new SolidColorBrush(Color.FromArgb(255, 15, 197, 90));
                ctl.Resources["PrimaryTextBrush"] = solidColorBrush;
            }
        }
    }
}
