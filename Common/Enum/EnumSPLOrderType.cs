/*
 * Tells a conditional order (1) from a stop-profit/stop-loss order (2).
 */
using System.ComponentModel;

namespace Common.Enum
{
    public enum EnumSPLOrderType
    {
        [Description("条件单")]
        ConditionOrder = 1,
        [Description("止赢止损单")]
        StopProfitAndLossOrder = 2,
    }
}
