/*
 * Picks how a user list is queried: all users (1), by login name (2), or by account name (3).
 * Values 2 and 3 match EnumUserQueryType.
 */
using System;

namespace Common.Enum
{
    /// <summary>
    /// 查询用户的方式
    /// </summary>
    public enum EnumUserListQueryType
    {
        [System.ComponentModel.Description("查询全部")]
        All = 1,             //按查询全部

        [System.ComponentModel.Description("按登录名查询")]
        ByLoginName = 2,	//按登录名查询

        [System.ComponentModel.Description("按账户名查询")]
        ByAccountName = 3,	//按账户名查询
    }
}
