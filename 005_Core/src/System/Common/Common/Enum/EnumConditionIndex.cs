/*
 * Names the price a condition watches, valued 1 to 3, each with a Description label; zero matches
 * no member.
 */
using System;
using System.ComponentModel;

namespace Common.Enum
{
    /// <summary>
    /// 条件指标类型
    /// </summary>
    public enum EnumConditionIndex
    {
        [Description("最新价")]
        LastPrice = 0x01,

        [Description("买一价")]
        BidPrice1 = 0x02,

        [Description("卖一价")]
        AskPrice1 = 0x03, 
    }
}
