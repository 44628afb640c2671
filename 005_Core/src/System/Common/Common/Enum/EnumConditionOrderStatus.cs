/*
 * Condition order states valued 0 to 2, so a default-initialized value reads as NotActived; each
 * carries a Description label.
 */
using System;
using System.ComponentModel;

namespace Common.Enum
{
    /// <summary>
    /// 条件单状态
    /// </summary>
    public enum EnumConditionOrderStatus
    {
        [Description("未激活")]
        NotActived = 0,

        [Description("激活，未发送")]
        UnSent = 1,

        [Description("已发送")]
        Sent = 2
    }
}
