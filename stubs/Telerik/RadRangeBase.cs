// Stand-in for Telerik UI for WPF (not available here): only the types and members AlsaRix uses.
// RadRangeBase: a nullable Value kept inside [Minimum, Maximum], with SmallChange/LargeChange steps and a
// ValueChanged event (RadRangeBaseValueChangedEventArgs), as RadNumericUpDown and its users need.
// Minimum/Maximum default to the whole double range (Telerik's own defaults may clamp, e.g. to 0..100);
// AlsaRix's XAML sets neither and puts prices in these boxes, so the stand-in must not clamp by default.
using System;
using System.Windows;
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
    public abstract class RadRangeBase : Control
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            nameof(Value), typeof(double?), typeof(RadRangeBase),
            new FrameworkPropertyMetadata(0d, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, e) => ((RadRangeBase)d).OnValueChanged((double?)e.OldValue, (double?)e.NewValue),
                (d, v) => ((RadRangeBase)d).CoerceToRange((double?)v)));

        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
            nameof(Minimum), typeof(double), typeof(RadRangeBase), new PropertyMetadata(double.MinValue, OnRangeChanged));

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
            nameof(Maximum), typeof(double), typeof(RadRangeBase), new PropertyMetadata(double.MaxValue, OnRangeChanged));

        public static readonly DependencyProperty SmallChangeProperty = DependencyProperty.Register(
            nameof(SmallChange), typeof(double), typeof(RadRangeBase), new PropertyMetadata(1d));

        public static readonly DependencyProperty LargeChangeProperty = DependencyProperty.Register(
            nameof(LargeChange), typeof(double), typeof(RadRangeBase), new PropertyMetadata(10d));

        public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent(
            nameof(ValueChanged), RoutingStrategy.Bubble, typeof(EventHandler<RadRangeBaseValueChangedEventArgs>), typeof(RadRangeBase));

        public double? Value
        {
            get { return (double?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public double Minimum
        {
            get { return (double)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public double Maximum
        {
            get { return (double)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public double SmallChange
        {
            get { return (double)GetValue(SmallChangeProperty); }
            set { SetValue(SmallChangeProperty, value); }
        }

        public double LargeChange
        {
            get { return (double)GetValue(LargeChangeProperty); }
            set { SetValue(LargeChangeProperty, value); }
        }

        public event EventHandler<RadRangeBaseValueChangedEventArgs> ValueChanged
        {
            add { AddHandler(ValueChangedEvent, value); }
            remove { RemoveHandler(ValueChangedEvent, value); }
        }

        /// <summary>Hook for subclasses to round a value already clamped to [Minimum, Maximum].</summary>
        protected virtual double Round(double value) => value;

        protected virtual void OnValueChanged(double? oldValue, double? newValue)
        {
            RaiseEvent(new RadRangeBaseValueChangedEventArgs(ValueChangedEvent, this));
        }

        private object CoerceToRange(double? value)
        {
            if (!value.HasValue || double.IsNaN(value.Value))
                return null;
            return Round(Math.Max(Minimum, Math.Min(Maximum, value.Value)));
        }

        private static void OnRangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            d.CoerceValue(ValueProperty);
        }
    }

    public class RadRangeBaseValueChangedEventArgs : RadRoutedEventArgs
    {
        public RadRangeBaseValueChangedEventArgs(RoutedEvent routedEvent, object source)
            : base(routedEvent, source)
        {
        }
    }
}
