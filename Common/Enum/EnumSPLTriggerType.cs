/*
 * Chooses whether the bid price (1) or the ask price (2) fires the trigger.
 */
using System.ComponentModel;

namespace Common.Enum
{
    public enum EnumSPLTriggerType
    {
        [Description("按买价触发")]
        TriggerByBidPrice = 1,
        [Description("按卖价触发")]
        TriggerByAskPrice = 2,

    }
}
