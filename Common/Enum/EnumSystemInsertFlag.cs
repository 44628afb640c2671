/*
 * Marks an order as placed by the user (0) or by the system (1).
 */
using System.ComponentModel;

namespace Common.Enum
{
    public enum EnumSystemInsertFlag
    {
        [Description("用户下单")]
        UserInsert = 0,

        [Description("系统下单")]
        SystemInsert = 1,
    }
}
