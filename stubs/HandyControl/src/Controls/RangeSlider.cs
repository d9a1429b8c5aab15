// Stand-in for HandyControl's RangeSlider: a slider with a start and an end thumb. Here the two
// thumbs are two plain sliders (start above, end below) bound to ValueStart and ValueEnd; the
// start is kept at or below the end. ValueChanged reports both ends, old and new.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using HandyControl.Data;

namespace HandyControl.Controls
{
    /// <summary>
    /// Unlike HandyControl's RangeSlider, which is a templated control with one track and two
    /// thumbs, this is a UserControl whose content is built in code, so a style or ControlTemplate
    /// aimed at the real control has nothing to act on here.
    /// </summary>
    public class RangeSlider : UserControl
    {
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
            "Minimum", typeof(double), typeof(RangeSlider), new PropertyMetadata(0d));

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
            "Maximum", typeof(double), typeof(RangeSlider), new PropertyMetadata(10d));

        public static readonly DependencyProperty ValueStartProperty = DependencyProperty.Register(
            "ValueStart", typeof(double), typeof(RangeSlider),
            new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueStartChanged, CoerceValueStart));

        public static readonly DependencyProperty ValueEndProperty = DependencyProperty.Register(
            "ValueEnd", typeof(double), typeof(RangeSlider),
            new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueEndChanged));

        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent(
            "ValueChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<DoubleRange>), typeof(RangeSlider));

        public RangeSlider()
        {
            var panel = new StackPanel();
            panel.Children.Add(CreateSlider(ValueStartProperty));
            panel.Children.Add(CreateSlider(ValueEndProperty));
            Content = panel;
        }

        public double Minimum
        {
            get => (double)GetValue(MinimumProperty);
            set => SetValue(MinimumProperty, value);
        }

        public double Maximum
        {
            get => (double)GetValue(MaximumProperty);
            set => SetValue(MaximumProperty, value);
        }

        public double ValueStart
        {
            get => (double)GetValue(ValueStartProperty);
            set => SetValue(ValueStartProperty, value);
        }

        public double ValueEnd
        {
            get => (double)GetValue(ValueEndProperty);
            set => SetValue(ValueEndProperty, value);
        }

        public event RoutedPropertyChangedEventHandler<DoubleRange> ValueChanged
        {
            add => AddHandler(ValueChangedEvent, value);
            remove => RemoveHandler(ValueChangedEvent, value);
        }

        private Slider CreateSlider(DependencyProperty valueProperty)
        {
            var slider = new Slider();
            slider.SetBinding(RangeBase.MinimumProperty, new Binding(nameof(Minimum)) { Source = this });
            slider.SetBinding(RangeBase.MaximumProperty, new Binding(nameof(Maximum)) { Source = this });
            slider.SetBinding(RangeBase.ValueProperty, new Binding(valueProperty.Name) { Source = this, Mode = BindingMode.TwoWay });
            return slider;
        }

        private static object CoerceValueStart(DependencyObject d, object value)
        {
            var end = ((RangeSlider)d).ValueEnd;
            return (double)value > end ? end : value;
        }

        private static void OnValueStartChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var slider = (RangeSlider)d;
            slider.RaiseValueChanged(new DoubleRange((double)e.OldValue, slider.ValueEnd), new DoubleRange((double)e.NewValue, slider.ValueEnd));
        }

        private static void OnValueEndChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var slider = (RangeSlider)d;
            var oldStart = slider.ValueStart;
            slider.CoerceValue(ValueStartProperty);
            slider.RaiseValueChanged(new DoubleRange(oldStart, (double)e.OldValue), new DoubleRange(slider.ValueStart, (double)e.NewValue));
        }

        private void RaiseValueChanged(DoubleRange oldValue, DoubleRange newValue)
        {
            RaiseEvent(new RoutedPropertyChangedEventArgs<DoubleRange>(oldValue, newValue) { RoutedEvent = ValueChangedEvent });
        }
    }
}
