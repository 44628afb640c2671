/*
 * Says whether a fee is charged as a ratio (1) or as a fixed amount (2).
 */
using System;

namespace Common.Enum
{
    public enum EnumFeeType
    {
        [System.ComponentModel.Description("比例值")]
        RatioValue = 1,
        [System.ComponentModel.Description("固定值")]
        FixedValue = 2,
    }
}
