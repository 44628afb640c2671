// Stand-in for Telerik UI for WPF (not available here): only the types and members AlsaRix uses.
// RadNumericUpDown: a text box with up/down buttons (look in Themes/Generic.xaml). Value is clamped to
// [Minimum, Maximum] and rounded to NumberDecimalDigits (0 when IsInteger); ContentText is the shown text.
// Typed text is taken on Enter or when the box loses focus; Up/Down keys and the buttons step by
// SmallChange, PageUp/PageDown by LargeChange. Emptying the box sets Value to null.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Telerik.Windows.Controls
{
    [TemplatePart(Name = "PART_TextBox", Type = typeof(TextBox))]
    [TemplatePart(Name = "PART_IncreaseButton", Type = typeof(ButtonBase))]
    [TemplatePart(Name = "PART_DecreaseButton", Type = typeof(ButtonBase))]
    public class RadNumericUpDown : RadRangeBase
    {
        public static readonly DependencyProperty NumberDecimalDigitsProperty = DependencyProperty.Register(
            nameof(NumberDecimalDigits), typeof(int), typeof(RadNumericUpDown), new PropertyMetadata(2, OnFormatChanged));

        public static readonly DependencyProperty IsIntegerProperty = DependencyProperty.Register(
            nameof(IsInteger), typeof(bool), typeof(RadNumericUpDown), new PropertyMetadata(false, OnFormatChanged));

        private TextBox _textBox;

        static RadNumericUpDown()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RadNumericUpDown), new FrameworkPropertyMetadata(typeof(RadNumericUpDown)));
        }

        public int NumberDecimalDigits
        {
            get { return (int)GetValue(NumberDecimalDigitsProperty); }
            set { SetValue(NumberDecimalDigitsProperty, value); }
        }

        public bool IsInteger
        {
            get { return (bool)GetValue(IsIntegerProperty); }
            set { SetValue(IsIntegerProperty, value); }
        }

        /// <summary>The text shown for Value ("" when Value is null), in the current culture.</summary>
        public string ContentText =>
            Value.HasValue ? Value.Value.ToString("F" + Digits, CultureInfo.CurrentCulture) : string.Empty;

        private int Digits => IsInteger ? 0 : Math.Max(0, Math.Min(15, NumberDecimalDigits));

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (_textBox != null)
            {
                _textBox.LostKeyboardFocus -= TextBox_LostKeyboardFocus;
                _textBox.PreviewKeyDown -= TextBox_PreviewKeyDown;
            }
            _textBox = GetTemplateChild("PART_TextBox") as TextBox;
            if (_textBox != null)
            {
                _textBox.LostKeyboardFocus += TextBox_LostKeyboardFocus;
                _textBox.PreviewKeyDown += TextBox_PreviewKeyDown;
            }
            // The template is built anew for each control, so its buttons need no unhooking.
            if (GetTemplateChild("PART_IncreaseButton") is ButtonBase up)
                up.Click += (s, e) => Step(SmallChange);
            if (GetTemplateChild("PART_DecreaseButton") is ButtonBase down)
                down.Click += (s, e) => Step(-SmallChange);
            ShowValue();
        }

        protected override double Round(double value) => Math.Round(value, Digits);

        protected override void OnValueChanged(double? oldValue, double? newValue)
        {
            ShowValue();
            base.OnValueChanged(oldValue, newValue);
        }

        private void Step(double delta)
        {
            TakeText();
            Value = (Value ?? 0) + delta;
        }

        private void TakeText()
        {
            if (_textBox == null || _textBox.Text == ContentText)
                return;
            string text = _textBox.Text.Trim();
            if (text.Length == 0)
                Value = null;
            else if (double.TryParse(text, NumberStyles.Number, CultureInfo.CurrentCulture, out double parsed))
                Value = parsed;
            ShowValue(); // reformat, or undo text that is not a number
        }

        private void ShowValue()
        {
            if (_textBox != null)
                _textBox.Text = ContentText;
        }

        private void TextBox_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e) => TakeText();

        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                TakeText(); // not handled: a default button still gets the Enter, after the value is taken
                return;
            }
            switch (e.Key)
            {
                case Key.Up: Step(SmallChange); break;
                case Key.Down: Step(-SmallChange); break;
                case Key.PageUp: Step(LargeChange); break;
                case Key.PageDown: Step(-LargeChange); break;
                default: return;
            }
            e.Handled = true;
        }

        private static void OnFormatChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = (RadNumericUpDown)d;
            box.CoerceValue(ValueProperty);
            box.ShowValue();
        }
    }
}
