/*
 * Filters an order query by kind. The members take char literals, so their int values are the
 * character codes 48 ('0') through 53 ('5'), not 0 through 5.
 */
using System.ComponentModel;

namespace Common.Enum
{
    /// <summary>
    /// 委托单枚举值
    /// </summary>
    public enum EnumOrderTypeReq
    {
        [Description("全部")]
        AllOrder = '0',

        [Description("未成交")]
        UnTradedOrder = '1',

        [Description("已成交")]
        TradedOrder = '2',

        [Description("已撤单")]
        CanceledOrder = '3',

        [Description("条件单")]
        ConditionOrder = '4',

        [Description("止盈止损单")]
        StopLossOrder = '5',
    }
}
