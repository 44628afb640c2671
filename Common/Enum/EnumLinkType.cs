/*
 * Tells a quote connection (1) apart from a trade connection (2).
 */
using System.ComponentModel;

namespace Common.Enum
{
    /// <summary>
    ///     链接类型
    /// </summary>
    public enum EnumLinkType
    {
        [Description("行情链接")]
        QUOTELINK = 1,
        [Description("交易链接")]
        TRADELINK = 2,
    }
}
