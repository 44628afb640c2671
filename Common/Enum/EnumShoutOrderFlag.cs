/*
 * Grants permission to shout or show orders. Both (3) equals CanShout | CanShow, that is 1 | 2.
 */
using System.ComponentModel;

namespace Common.Enum
{
    public enum EnumShoutOrderFlag
    {
        [Description("无权限")]
        None = 0,

        [Description("允许喊单")]
        CanShout = 1,

        [Description("允许晒单")]
        CanShow = 2,

        [Description("完全权限")]
        Both = 3,
    }
}
