// Stand-in for Telerik UI for WPF (not available here): only the types and members AlsaRix uses.
// RadTimePicker is implied by SearchView's code-behind (rtpStartTime/rtpEndTime.SelectedTime, TimeSpan?);
// its XAML is not written yet. Here it is a text box for a time of day ("HH:mm", look in Themes/Generic.xaml):
// typed text is taken on Enter or when the box loses focus; empty text means null.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Telerik.Windows.Controls
{
    [TemplatePart(Name = "PART_TextBox", Type = typeof(TextBox))]
    public class RadTimePicker : Control
    {
        public static readonly DependencyProperty SelectedTimeProperty = DependencyProperty.Register(
            nameof(SelectedTime), typeof(TimeSpan?), typeof(RadTimePicker),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, e) => ((RadTimePicker)d).ShowTime()));

        private static readonly string[] Formats = { @"h\:mm", @"h\:mm\:ss" };
        private TextBox _textBox;

        static RadTimePicker()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RadTimePicker), new FrameworkPropertyMetadata(typeof(RadTimePicker)));
        }

        public TimeSpan? SelectedTime
        {
            get { return (TimeSpan?)GetValue(SelectedTimeProperty); }
            set { SetValue(SelectedTimeProperty, value); }
        }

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
            ShowTime();
        }

        private void TakeText()
        {
            if (_textBox == null)
                return;
            string text = _textBox.Text.Trim();
            if (text.Length == 0)
                SelectedTime = null;
            else if (TimeSpan.TryParseExact(text, Formats, CultureInfo.InvariantCulture, out TimeSpan time) && time < TimeSpan.FromDays(1))
                SelectedTime = time;
            ShowTime(); // reformat, or undo text that is not a time
        }

        private void ShowTime()
        {
            if (_textBox != null)
                _textBox.Text = SelectedTime.HasValue ? SelectedTime.Value.ToString(@"hh\:mm", CultureInfo.InvariantCulture) : string.Empty;
        }

        private void TextBox_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e) => TakeText();

        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
                TakeText();
        }
    }
}
