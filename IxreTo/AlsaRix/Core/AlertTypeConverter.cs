/*
 * Maps an alert type to its display label for one-way WPF bindings.
 */
using System;
using System.Windows.Data; 

namespace IxreTo.AlsaRix.Core
{
    public class AlertTypeConverter:IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        { 
            // Compares text, so 2 or "2" gives the continuous-alert label and anything else the
            // one-time label.
            if(value.ToString()=="2")
                return "连续预警";
            else
                return "一次预警";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
