/*
 * Names the route by which an order was placed: client, API, local condition or stop-order
 * trigger, monitor, forced close, shortcut key, web, or following a shown order.
 */
using System;

namespace Common.Enum
{
    /// <summary>
    /// 报单类型
    /// </summary>
    public enum EnumOrderWayType
    {
        [System.ComponentModel.Description("标准下单")]
        ClientStandard                              = 0, //标准下单
        [System.ComponentModel.Description("API下单")]
        ProgrammedInterface                         = 1,//程序化接口下单
        [System.ComponentModel.Description("本地条件单")]
        LocalCondition                              = 2,//本地条件单
        [System.ComponentModel.Description("止盈止损单下单")]
        StopLoss                                    = 3,//止盈止损单下单
        [System.ComponentModel.Description("监控下单")]
        MonitorClient                               = 4,//监控下单
        /// <summary>
        /// Values 5, 6 and 7 are closes not placed by the trader: short capital, before market
        /// close, and manual close from the monitor client.
        /// </summary>
        [System.ComponentModel.Description("资金强平")]
        ForceCloseWhenCapitalNotEnough              = 5,//资金不足强平
        [System.ComponentModel.Description("收盘强平")]
        ForceCloseBeforeMarketClose                 = 6,//收盘强平
        [System.ComponentModel.Description("监控平仓")]
        ManualForceCloseByMonitorClient             = 7,//监控手动强平
        /// <summary>
        /// UnKnown is 8, not the last value; 9 to 11 are real routes, so values above UnKnown must
        /// not be treated as invalid.
        /// </summary>
        [System.ComponentModel.Description("其他未知情况")]
        UnKnown                                     = 8,//其他未知情况
        [System.ComponentModel.Description("快捷键下单")]
        ShortCut                                    = 9,//快捷键下单
        [System.ComponentModel.Description("网页端下单")]
        Web                                         = 10,//网页端下单
        [System.ComponentModel.Description("晒单跟单")]
        TraceShow                                   = 11,//晒单跟单
    }
}
