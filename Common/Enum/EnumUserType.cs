/*
 * Codes user roles from 1000 upward with gaps between them: unaudited, ordinary trader,
 * back-office monitor and branch risk-control user.
 */
using System.ComponentModel;

namespace Common.Enum
{
    public enum EnumUserType
    {
        [Description("未认证")]
        UnAudited      = 1000, // 未认证
        [Description("普通交易员")]
        Trader         = 1001, // 普通交易员
        [Description("后台设置与监控用户")]
        Monitor = 1011, // 后台设置与监控用户
        [Description("营业部级别的风控用户")]
        RiskCtl        = 1021, // 营业部级别的风控用户
    }
}
