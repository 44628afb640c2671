/*
 * Records why an order was cancelled: by the user, by the monitor side, by branch-level risk
 * control, for short capital, at force close, on an error when it took effect, or unknown.
 */
using System;

namespace Common.Enum
{
    /// <summary>
    /// 订单撤销的原因分类
    /// </summary>
    public enum EnumOrderCancelReason
    {
        /// <summary>
        /// None is 0 and has no Description, so the default value of a field of this type means no
        /// reason has been set.
        /// </summary>
        None                        = 0,

        [System.ComponentModel.Description("用户取消")]
        UserCancel                  = 1,
        [System.ComponentModel.Description("监控端撤销")]
        MoniterCancel               = 2,
        [System.ComponentModel.Description("营业部级风控撤销")]
        BizLevelRiskControlCancel   = 3,
        [System.ComponentModel.Description("资金不足撤销")]
        CapitalNotEnoughCancel      = 4,
        [System.ComponentModel.Description("强平时撤销")]
        ForceCloseCancel            = 5,
        [System.ComponentModel.Description("未知情况")]
        UnKnown                     = 6,
        [System.ComponentModel.Description("生效时出错撤单")]
        ErrorWhenTradeCancel        = 7,
    }
}
