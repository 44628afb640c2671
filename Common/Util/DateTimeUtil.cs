/*
 * Packs dates and times into decimal integers and back. GetDate and GetTime build yyyyMMdd and
 * HHmmss numbers, and TryGetDateTime splits them with division and remainder, so time 93005
 * becomes 9:30:05.
 */
using System;

namespace Common.Util
{
    /// <summary>
    /// 日期(yyyyMMdd)、时间(HHmmss)整数与DateTime的转换
    /// </summary>
    public static class DateTimeUtil
    {
        public static int GetDate(DateTime dateTime)
        {
            return dateTime.Year * 10000 + dateTime.Month * 100 + dateTime.Day;
        }

        public static int GetTime(DateTime dateTime)
        {
            return dateTime.Hour * 10000 + dateTime.Minute * 100 + dateTime.Second;
        }

        /// <summary>
        /// 由日期和时间整数组成DateTime,不合法时返回null
        /// </summary>
        public static DateTime? TryGetDateTime(int date, int time)
        {
            try
            {
                // Any out-of-range part, such as time 996000 giving hour 99, makes the constructor
                // throw, and the result is null.
                return new DateTime(date / 10000, date / 100 % 100, date % 100, time / 10000, time / 100 % 100, time % 100);
            }
            catch (ArgumentOutOfRangeException)
            {
                return null;
            }
        }

        public static string ToyyyyMMddHHmm(DateTime dateTime)
        {
            return dateTime.ToString("yyyyMMddHHmm");
        }
    }
}
