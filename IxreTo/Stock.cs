using System;
using System.Collections.Generic;

namespace IxreTo
{
    /// <summary>
    /// 一根K线(分时图中为一分钟),以及为它计算出的各项指标值
    /// </summary>
    public class Stock
    {
        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime Date { get; set; }

        /// <summary>
        /// 截止时间(合并周期的K线)
        /// </summary>
        public DateTime EndDate { get; set; }

        public double Open { get; set; }

        public double High { get; set; }

        public double Low { get; set; }

        public double Close { get; set; }

        /// <summary>
        /// 成交量
        /// </summary>
        public int Volume { get; set; }

        /// <summary>
        /// 成交金额
        /// </summary>
        public double Amount { get; set; }

        /// <summary>
        /// 均价
        /// </summary>
        public double AvgPrice { get; set; }

        /// <summary>
        /// 当日累计成交量
        /// </summary>
        public int TodayVolume { get; set; }

        /// <summary>
        /// 指标值,如 Index["MA5"]、Index["DIFF"]
        /// </summary>
        public Dictionary<string, double> Index { get; } = new Dictionary<string, double>();

        /// <summary>
        /// 取指标值,没有算出时返回缺省值
        /// </summary>
        public double TryGetIndex(string key, double dflt = 0)
        {
            // Dictionary lookup with the default comparer: keys are case-sensitive, and a null key
            // throws ArgumentNullException.
            double value;
            // A key that was never computed yields dflt, e.g. TryGetIndex("MA5") gives 0 until
            // Index["MA5"] is set.
            return Index.TryGetValue(key, out value) ? value : dflt;
        }
    }
}
