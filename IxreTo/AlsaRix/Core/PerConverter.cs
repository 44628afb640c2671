/*
 * Formats a numeric binding value as percentage text for display; converting back is not
 * supported.
 */
using System;
using System.Windows.Data;

namespace IxreTo.AlsaRix.Core
{
    public class PerConverter : 
        IValueConverter
    {
        /// <summary>
        /// 资金账户返回的数据格式转换
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null) return "";
            // The value is not multiplied by 100, so 12.5 becomes "12.50%", with the current
            // culture's separators.
            return Double.Parse(value.ToString()).ToString("N2") + "%";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
