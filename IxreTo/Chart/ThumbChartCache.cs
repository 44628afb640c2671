/*
 * Shares two static dictionaries across the program, both keyed by the same chart identifier: one
 * holds the bars a chart shows and the other their times. Callers read and replace entries
 * directly, and no locking is done here.
 */
using System;
using System.Collections.Generic;

namespace IxreTo.Chart
{
    /// <summary>
    /// 每个K线图(以 ChartView 的 Identification 区分)当前显示的K线及其时间,供画线使用
    /// </summary>
    public static class ThumbChartCache
    {
        public static Dictionary<string, List<Stock>> StockList { get; } = new Dictionary<string, List<Stock>>();

        public static Dictionary<string, List<DateTime>> Times { get; } = new Dictionary<string, List<DateTime>>();
    }
}
