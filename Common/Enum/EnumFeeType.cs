/*
 * Marks a fee as a ratio (1) or a fixed amount (2); zero matches neither.
 */
using System.ComponentModel;

namespace Common.Enum
{
    public enum EnumFeeType : int
    {
        [Description("比例值")]
        RatioValue = 1,
        [Description("固定值")]
        FixedValue = 2,
    }
}
