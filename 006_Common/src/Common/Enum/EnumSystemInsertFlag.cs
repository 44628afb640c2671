/*
 * Marks whether an order was entered by the user (0, the default) or by the system (1).
 */
using System;

namespace Common.Enum
{
    /// <summary>
    /// 报单系统标志
    /// </summary>
    public enum EnumSystemInsertFlag
    {
        [System.ComponentModel.Description("用户下单")]
        UserInsert      = 0,
        [System.ComponentModel.Description("系统下单")]
        SystemInsert    = 1,
    }
}
