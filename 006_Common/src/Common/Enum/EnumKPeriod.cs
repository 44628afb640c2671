/*
 * Lists K-line periods. Minute periods use their length in minutes as the value, so M60 is 60 and
 * M240 is 240, and these values match EnumKType.
 */
using System;

namespace Common.Enum
{
    /// <summary>
    /// K线周期分类
    /// </summary>
    public enum EnumKPeriod
    {
        [System.ComponentModel.Description("分钟线")]
        M1 = 1,
        [System.ComponentModel.Description("3分钟线")]
        M3 = 3,
        [System.ComponentModel.Description("5分钟线")]
        M5 = 5,
        [System.ComponentModel.Description("10分钟线")]
        M10 = 10,
        [System.ComponentModel.Description("15分钟线")]
        M15 = 15,
        [System.ComponentModel.Description("30分钟线")]
        M30 = 30,
        [System.ComponentModel.Description("1小时线")]
        M60 = 60,
        [System.ComponentModel.Description("2小时线")]
        M120 = 120,
        [System.ComponentModel.Description("4小时线")]
        M240 = 240,
        /// <summary>
        /// D1 is 24, not 1440, so code that reads the value as a count of minutes must handle the
        /// daily period on its own.
        /// </summary>
        [System.ComponentModel.Description("日线")]
        D1 = 24,
    }
}
