/*
 * Marks an order as opening a position or closing one; close-today (2) and close-yesterday (3) are
 * separate from a plain close (4).
 */
using System;

namespace Common.Enum
{
    public enum EnumOpenOffsetFlag
    {
        [System.ComponentModel.Description("开仓")]
        Open            = 1,
        [System.ComponentModel.Description("平今")]
        OffsetToday     = 2,
        [System.ComponentModel.Description("平昨")]
        OffsetYesterday = 3,
        [System.ComponentModel.Description("平仓")]
        Offset          = 4,
    }
}
