/*
 * Separates condition orders (1) from stop-profit/stop-loss orders (2); both kinds share the SPL
 * status and trigger enums.
 */
using System;

namespace Common.Enum
{
    /// <summary>
    /// 条件单和止盈止损单的类型
    /// </summary>
    public enum EnumSPLOrderType
    {
        [System.ComponentModel.Description("条件单")]
        ConditionOrder = 1,
        [System.ComponentModel.Description("止赢止损单")]
        StopProfitAndLossOrder = 2,
    }
}
