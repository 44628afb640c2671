using System.ComponentModel;

namespace Common.Enum
{
    /// <summary>
    /// ShortCut, Web and TraceShow have no explicit value and take 9, 10 and 11 after UnKnown = 8.
    /// Inserting a member before them renumbers them. Zero is ClientStandard, so an unset value
    /// reads as a standard client order.
    /// </summary>
    public enum EnumOrderWayType
    {
        /// <summary>
        /// 客户端标准下单
        /// </summary>
        [Description("标准下单")]
        ClientStandard = 0,

        /// <summary>
        /// API下单
        /// </summary>
        [Description("API下单")]
        ProgrammedInterface = 1,

        /// <summary>
        /// 本地条件单
        /// </summary>
        [Description("本地条件单")]
        LocalCondition = 2,

        /// <summary>
        /// 止盈止损
        /// </summary>
        [Description("止盈止损单下单")]
        StopLoss = 3,

        /// <summary>
        /// 监控端下单
        /// </summary>
        [Description("监控下单")]
        MonitorClient = 4,

        /// <summary>
        /// 资金不足强平
        /// </summary>
        [Description("资金强平")]
        ForceCloseWhenCapitalNotEnough = 5,

        /// <summary>
        /// 收盘强平
        /// </summary>
        [Description("收盘强平")]
        ForceCloseBeforeMarketClose = 6,

        /// <summary>
        /// 监控端强平
        /// </summary>
        [Description("监控平仓")]
        ManualForceCloseByMonitorClient = 7,

        /// <summary>
        /// 其他情况
        /// </summary>
        [Description("其他未知情况")]
        UnKnown = 8,


        /// <summary>
        /// 快捷键下单
        /// </summary>
        [Description("快捷键下单")]
        ShortCut,


        /// <summary>
        /// 网页端下单
        /// </summary>
        [Description("网页端下单")]
        Web,
        /// <summary>
        /// 晒单跟单
        /// </summary>
        [Description("晒单跟单")]
        TraceShow,
    }
}
