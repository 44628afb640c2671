/*
 * Picks the key for a user query: user Id (1), login name (2), or account name (3).
 */
using System;
using System.ComponentModel;

namespace Common.Enum
{
    /// <summary>
    /// 怎样查询用户
    /// </summary>
    public enum EnumUserQueryType
    {
        [Description("按用户Id查询")]
        ByUserId = 1,			//按UserId查询

        [Description("按登录名查询")]
        ByLoginName = 2,		//按登录名查询

        [Description("按账户名查询")]
        ByAccountName = 3,		//按账户名查询
    }
}
