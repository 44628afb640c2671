/*
 * Extends the bar periods with chart kinds that have no fixed length: time-share (0), tick (100),
 * any N minutes (999), any number of days (9999) and finance (9998). Shared members keep the
 * numbers used in EnumKPeriod, so M5 is 5 in both.
 */
using System.ComponentModel;

namespace Common.Enum
{
    /// <summary>
    /// K 线类型
    /// </summary>
    public enum EnumKType
    {
        [Description("分时图")]
        Trend = 0,
        [Description("Tick")]
        Tick = 100,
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
        [Description("任意NM")]
        MN = 999,
        [Description("日线")]
        D1 = 24,
        /// <summary>
        /// Week and month continue after D1 as 25 and 26 instead of counting minutes.
        /// </summary>
        [Description("周线")]
        W1 = 25,
        [Description("月线")]
        MM1 = 26,
        [Description("任意天")]
        MD = 9999,
        [Description("财经")]
        财经 = 9998,
    }
}
