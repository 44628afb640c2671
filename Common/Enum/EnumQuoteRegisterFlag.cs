/*
 * Records whether quotes are subscribed: 0 not registered, 1 registered.
 */
using System.ComponentModel;

namespace Common.Enum
{
    public enum EnumQuoteRegisterFlag
    {
        [Description("未注册")]
        UnRegistered = 0,

        [Description("已注册")]
        Registered = 1,
    }
}
