/*
 * Chooses how an order's actual price is set: a specified price (1), the counterparty's price (2),
 * or market (3).
 */
using System;

namespace Common.Enum
{
    /// <summary>
    /// 实际委托价格的类型定义
    /// </summary>
    public enum EnumPriceMode
    {
        [System.ComponentModel.Description("指定价")]
        Certain = 1,
        [System.ComponentModel.Description("对手价")]
        Counter = 2,
        [System.ComponentModel.Description("市价")]
        Market = 3,
    }
}
