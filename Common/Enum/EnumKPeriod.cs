/*
 * Names chart bar periods. Each minute member's value is its length in minutes, so M60 is 60, but
 * D1 is 24 rather than a minute count.
 */
using System.ComponentModel;

namespace Common.Enum
{
    /// <summary>
    /// K 线周期
    /// </summary>
    public enum EnumKPeriod
    {
        [Description("分钟线")]
        M1 = 1,
        [Description("3分钟线")]
        M3 = 3,
        [Description("5分钟线")]
        M5 = 5,
        [Description("10分钟线")]
        M10 = 10,
        [Description("15分钟线")]
        M15 = 15,
        [Description("30分钟线")]
        M30 = 30,
        [Description("1小时线")]
        M60 = 60,
        [Description("2小时线")]
        M120 = 120,
        [Description("4小时线")]
        M240 = 240,
        /// <summary>
        /// A day would be 1440 minutes; 24 is a code, not a length.
        /// </summary>
        [Description("日线")]
        D1 = 24,
    }
}
