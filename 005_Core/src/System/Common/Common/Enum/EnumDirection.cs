/*
 * Buy and sell sides valued 1 and 2; zero matches neither.
 */
using System;
using System.ComponentModel;

namespace Common.Enum
{
    public enum EnumDirection
    {
        [Description("买入")]
        Buy = 0x01,

        [Description("卖出")]
        Sell = 0x02,
    }
}
