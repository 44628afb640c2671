using System;

namespace Common.KStruct
{
    /// <summary>
    /// K线的基础结构
    /// </summary>
    public struct KData
    {
        public System.DateTime Time;            // 日期
        public double Open;                     // 开盘价
        public double High;                     // 最高价
        public double Low;                      // 最低价
        public double Close;                    // 收盘价
        /// <summary>
        /// Volume is an int and tops out at 2,147,483,647, while Turnover is a double.
        /// </summary>
        public int Volume;                      // 成交量
        public double Turnover;                 // 成交额
    }
}
