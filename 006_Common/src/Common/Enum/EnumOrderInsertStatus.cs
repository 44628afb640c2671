/*
 * Tags how an order was placed: standard, through an interface, triggered by a condition or stop
 * order, forced close for capital, at market close or by risk control, or from the web.
 */
using System;

namespace Common.Enum
{
    /// <summary>
    /// 订单类型
    /// </summary>
    public enum EnumOrderInsertStatus
    {
        ///常规下单
        [System.ComponentModel.Description("标准订单")]
        Normal = 0,
        ///接口下单
        [System.ComponentModel.Description("接口下单")]
        Routinization = 1,
        /// <summary>
        /// Status1 to Status6 are named only by position, and values 4, 8 and 9 are unused. Values
        /// 0, 1, 2, 3, 5, 6 and 10 match EnumOrderWayType in meaning, but 7 there is a monitor
        /// close.
        /// </summary>
        [System.ComponentModel.Description("条件单触发")]
        Status1 = 2,           //条件单触发
        [System.ComponentModel.Description("止赢止损")]
        Status2 = 3,           //止赢止损
        [System.ComponentModel.Description("资金强平")]
        Status3 = 5,           //资金强平
        [System.ComponentModel.Description("收盘强平")]
        Status4 = 6,           //收盘强平
        [System.ComponentModel.Description("风控强平")]
        Status5 = 7,           //风控强平
        ///网页下单
        [System.ComponentModel.Description("网页订单")]
        Status6 = 10,
    }
}
