/*
 * Gives the lifecycle of a conditional or stop order: working (0), cancelled, triggered or
 * expired.
 */
using System.ComponentModel;

namespace Common.Enum
{
    public enum EnumSPLOrderStatus
    {
        [Description("工作中")]
        Working = 0,
        [Description("已撤销")]
        UserCancel = 1,
        [Description("已触发")]
        Triggered = 2,
        [Description("已失效")]
        Failure = 3,
    }
}
