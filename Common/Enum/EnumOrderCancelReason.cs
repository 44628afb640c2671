/*
 * Codes why an order was withdrawn: by the user, the monitor, branch risk control, lack of funds,
 * forced close, an unknown cause or an error while taking effect.
 */
using System.ComponentModel;

namespace Common.Enum
{
    public enum EnumOrderCancelReason
    {
        /// <summary>
        /// Zero means no cancel reason and has no Description.
        /// </summary>
        None = 0x00,
        [Description("用户取消")]
        UserCancel = 0x01,
        [Description("监控端撤销")]
        MoniterCancel = 0x02,
        [Description("营业部级风控撤销")]
        BizLevelRiskControlCancel = 0x03,
        [Description("资金不足撤销")]
        CapitalNotEnoughCancel = 0x04,
        [Description("强平时撤销")]
        ForceCloseCancel = 0x05,
        [Description("未知情况")]
        UnKnown = 0x06,
        [Description("生效时出错撤单")]
        ErrorWhenTradeCancel = 0x07,
    } 
}
