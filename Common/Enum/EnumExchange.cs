using System;

namespace Common.Enum
{
    /// <summary>
    /// 交易所定义
    /// </summary>
    public enum EnumExchange
    {
        /// <summary>
        /// 上期所
        /// </summary>
        [System.ComponentModel.Description("上期所")]
        SHFE = 1,
        /// <summary>
        /// 中金所
        /// </summary>
        [System.ComponentModel.Description("中金所")]
        CFFE = 2,
    }
}
