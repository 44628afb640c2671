using System.ComponentModel;

namespace Common.Enum
{
    /// <summary>
    /// Starts at 1, so the default 0 is neither Market nor Limit.
    /// </summary>
    public enum EnumPriceType
    {
        /// <summary>
        /// 市价
        /// </summary>
        [Description("市价")]
        Market = 1,

        /// <summary>
        /// 限价
        /// </summary>
        [Description("限价")]
        Limit = 2,
    }
}
