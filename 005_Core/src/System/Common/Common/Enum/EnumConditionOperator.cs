/*
 * Comparison operators for conditions, valued 1 to 4, whose Description attributes hold the symbol
 * shown; zero, the default, matches none.
 */
using System;
using System.ComponentModel;

namespace Common.Enum
{
    public enum EnumConditionOperator
    {
        [Description("＞")]
        GreaterThan = 0x01,

        [Description("≥")]
        GreaterThanOrEqual = 0x02,

        [Description("＜")]
        LitterThan = 0x03,

        [Description("≤")]
        LitterThanOrEqual = 0x04,
    }
}
