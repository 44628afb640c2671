/*
 * Tracks a condition or stop order: it is working (0, the default) until the user cancels it, it
 * triggers, or it becomes invalid.
 */
using System;

namespace Common.Enum
{
    /// <summary>
    /// 条件单和止盈止损单的状态
    /// </summary>
    public enum EnumSPLOrderStatus
    {
        [System.ComponentModel.Description("工作中")]
        Working = 0,
        [System.ComponentModel.Description("已撤销")]
        UserCancel = 1,
        [System.ComponentModel.Description("已触发")]
        Triggered = 2,
        [System.ComponentModel.Description("已失效")]
        Failure = 3,
    }
}
