using Common.Enum;

namespace BLL
{
    /// <summary>
    /// K线请求参数
    /// </summary>
    public class KDataRequestArgment
    {
        /// <summary>
        /// 合约Id
        /// </summary>
        public string InstrumentId { get; set; }

        /// <summary>
        /// [分线、日线、周线、月线]
        /// </summary>
        public EnumKPeriod Period { get; set; }

        /// <summary>
        /// 是否需要请求历史数据
        /// </summary>
        public bool NeedHistoryData { get; set; }
    }
}
