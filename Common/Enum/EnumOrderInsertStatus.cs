using System.ComponentModel;

namespace Common.Enum
{
    /// <summary>
    /// Values skip 4, 8 and 9, and the StatusN names don't match their numbers (Status3 = 5,
    /// Status6 = 10). Stored and transmitted values are the numbers, so refer to members by name.
    /// </summary>
    public enum EnumOrderInsertStatus
    {
        /// <summary>
        /// 普通订单
        /// </summary>
        [Description("标准订单")]
        Normal = 0,

        /// <summary>
        /// 程序化订单
        /// </summary>
        [Description("接口下单")]
        Routinization = 1,

        /// <summary>
        /// 程序化-条件单触发
        /// </summary>
        [Description("条件单触发")]
        Status1 = 2,

        /// <summary>
        /// 程序化-止赢止损
        /// </summary>
        [Description("止赢止损")]
        Status2 = 3,

        /// <summary>
        /// 程序化-资金强平
        /// </summary>
        [Description("资金强平")]
        Status3 = 5,

        /// <summary>
        /// 程序化-休盘强平
        /// </summary>
        [Description("收盘强平")]
        Status4 = 6,
        /// <summary>
        /// 程序化-风控强平
        /// </summary>
        [Description("风控强平")]
        Status5 = 7,

        /// <summary>
        /// 程序化-web段下单
        /// </summary>
        [Description("网页订单")]
        Status6 = 10,
    }
}
