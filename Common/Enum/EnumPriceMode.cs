using System.ComponentModel;

namespace Common.Enum
{
    /// <summary>
    /// Starts at 1, so an unset value (0) is no mode. Counter takes the opposing side's price.
    /// </summary>
    public enum EnumPriceMode
    {
        /// <summary>
        /// 指定价
        /// </summary>
        [Description("指定价")]
        Certain = 1,

        /// <summary>
        /// 对手价
        /// </summary>
        [Description("对手价")]
        Counter  = 2,

        /// <summary>
        /// 市价
        /// </summary>
        [Description("市价")]
        Market = 3,
    }
}
