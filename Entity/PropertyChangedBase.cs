/*
 * Base for bindable entities: raises PropertyChanged for a named property and converts between
 * strings and DateTime for time fields, mapping unparsable text to DateTime.MinValue instead of
 * throwing.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace Entity
{
    /// <summary>
    /// 实体基类:属性变更通知及时间字符串转换
    /// </summary>
    [Serializable]
    public abstract class PropertyChangedBase : INotifyPropertyChanged
    {
        /// <summary>
        /// The attribute targets the event's backing field, so subscribers are not serialized along
        /// with the entity.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// 解析时间(HH:mm:ss),失败返回DateTime.MinValue
        /// </summary>
        protected static DateTime ParseTime(string time)
        {
            DateTime result;
            // An exact HH:mm:ss parse takes today's date, and other text falls back to
            // culture-dependent TryParse: "09:30:05" gives today at 09:30:05, and "x" gives
            // MinValue.
            return DateTime.TryParseExact(time, "HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out result)
                || DateTime.TryParse(time, out result) ? result : DateTime.MinValue;
        }

        /// <summary>
        /// 解析日期时间(yyyy-MM-dd HH:mm:ss),失败返回DateTime.MinValue
        /// </summary>
        protected static DateTime ParseDateTime(string dateTime)
        {
            DateTime result;
            return DateTime.TryParse(dateTime, out result) ? result : DateTime.MinValue;
        }

        protected static string GetTimeString(DateTime time)
        {
            return time.ToString("HH:mm:ss");
        }

        protected static string GetDateTimeString(DateTime dateTime)
        {
            return dateTime.ToString("yyyy-MM-dd HH:mm:ss");
        }
    }
}
