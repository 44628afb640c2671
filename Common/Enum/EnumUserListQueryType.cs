/*
 * Selects how a user list is queried: all users, by login name or by account name.
 */
using System.ComponentModel;

namespace Common.Enum
{
    public enum EnumUserListQueryType
    {
        [Description("查询全部")]
        All = 1,

        [Description("按登录名查询")]
        ByLoginName = 2,

        [Description("按账户名查询")]
        ByAccountName = 3,
    }
}
