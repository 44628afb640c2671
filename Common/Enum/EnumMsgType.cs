/*
 * Says which line an account has reached: force close (1), alarm (2), or open limit (3).
 */
using System;
using System.ComponentModel;

namespace Common.Enum
{
    public enum EnumMsgType
    {
        [Description("达到强平线")]
        ForceOffset = 1,
        [Description("达到报警线")]
        Alarm = 2,
        [Description("达到限仓线")]
        OpenLimit = 3,
    }
}
