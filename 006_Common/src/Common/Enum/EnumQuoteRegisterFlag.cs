/*
 * Flags whether quotes are registered; UnRegistered is 0 and so is also the default.
 */
using System;

namespace Common.Enum
{
    public enum EnumQuoteRegisterFlag
    {
        [System.ComponentModel.Description("未注册")]
        UnRegistered = 0,
        [System.ComponentModel.Description("已注册")]
        Registered = 1,
    }
}
