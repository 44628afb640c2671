using System;

namespace Common.KStruct
{
    /// <summary>
    /// k线 1分钟对应结构
    /// </summary>
    public struct KData
    {
        /// <summary>
        /// 时间
        /// </summary>
        public DateTime Time;

        /// <summary>
        /// 开盘价
        /// </summary>
        public double Open;

        /// <summary>
        /// 今日最高
        /// </summary>
        public double High;

        /// <summary>
        /// 今日最低
        /// </summary>
        public double Low;

        /// <summary>
        /// 收盘价
        /// </summary>
        public double Close;

        /// <summary>
        /// 今日成交量(手)
        /// </summary>
        public int Volume;

        /// <summary>
        /// 成交额(万)
        /// </summary>
        public double Turnover;
    }

}
