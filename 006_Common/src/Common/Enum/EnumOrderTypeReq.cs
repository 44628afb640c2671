/*
 * Selects which orders a query asks for. Values are char codes, so AllOrder is '0', which is 48 as
 * an int, and StopLossOrder is '5', which is 53.
 */
using System;

namespace Common.Enum
{
    /// <summary>
    /// 委托类型
    /// </summary>
    public enum EnumOrderTypeReq
    {
        [System.ComponentModel.Description("全部")]
        AllOrder = '0',
        [System.ComponentModel.Description("未成交")]
        UnTradedOrder = '1',
        [System.ComponentModel.Description("已成交")]
        TradedOrder = '2',
        [System.ComponentModel.Description("已撤单")]
        CanceledOrder = '3',
        [System.ComponentModel.Description("条件单")]
        ConditionOrder = '4',
        [System.ComponentModel.Description("止盈止损单")]
        StopLossOrder = '5',
    }
}
