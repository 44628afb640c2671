using System;
using Common.Enum;

namespace Entity
{
    /// <summary>
    /// K线查询请求Body
    /// </summary>
    public class KDataRequest
    {
        /// <summary>
        /// 多合约图K线图索引
        /// </summary>
        public int index { get; set; }
        /// <summary>
        /// 品种代码
        /// </summary>
        public String InstrumentCode { get; set; }
        /// <summary>
        /// K线周期
        /// </summary>
        public EnumKPeriod Period { get; set; }
        /// <summary>
        /// 开始时间: 可以为DateTime.MinValue
        /// </summary>
        public Nullable<DateTime> StartTime { get; set; }
        /// <summary>
        /// 结束时间: 可以为DateTime.MinValue
        /// </summary>
        public Nullable<DateTime> EndTime { get; set; }
        /// <summary>
        /// 品名
        /// </summary>
        public string GoodsNo { get; set; }
        /// <summary>
        /// 合约月份
        /// </summary>
        public string ContractNo1 { get; set; }
    }
}
