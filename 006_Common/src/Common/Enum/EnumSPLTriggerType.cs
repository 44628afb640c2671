using System;

namespace Common.Enum
{
    /// <summary>
    /// 条件单和止盈止损单的触发类型
    /// </summary>
    public enum EnumSPLTriggerType
    {
        /// <summary>
        /// 按买价触发
        /// </summary>
        [System.ComponentModel.Description("按买价触发")]
        TriggerByBidPrice = 1,
        /// <summary>
        /// 按卖价触发
        /// </summary>
        [System.ComponentModel.Description("按卖价触发")]
        TriggerByAskPrice = 2,
    }
}
