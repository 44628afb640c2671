using System.ComponentModel;

namespace Common.Enum
{
    /// <summary>
    /// Test (0) and Sended (1) carry the same description, so mapping the text back cannot tell
    /// them apart. 0 is also the value of an unset status.
    /// </summary>
    public enum EnumOrderStatus
    {
        /// <summary>
        ///提交成功
        /// </summary>
        [Description("提交成功")]
        Test = 0x0,

        /// <summary>
        ///提交成功
        /// </summary>
        [Description("提交成功")]
        Sended = 0x1,

        /// <summary>
        ///全部成交
        /// </summary>
        [Description("全部成交")]
        AllTraded = 0x2,

        /// <summary>
        ///部分成交,剩余部分还在队列中
        /// </summary>
        [Description("部分成交,剩余部分还在队列中")]
        PartTradedQueueing = 0x3,

        /// <summary>
        ///部分成交，剩余部分被用户撤销
        /// </summary>
        [Description("部分成交，剩余部分被用户撤销")]
        PartTradedNotQueueingByUser = 0x4,

        /// <summary>
        ///部分成交，剩余部分被系统撤销
        /// </summary>
        [Description("部分成交，剩余部分被系统撤销")]
        PartTradedNotQueueingBySys = 0x5,

        /// <summary>
        ///用户撤销
        /// </summary>
        [Description("用户撤销")]
        CanceledByUser = 0x6,

        /// <summary>
        ///系统撤销
        /// </summary>
        [Description("系统撤销")]
        CanceledBySys = 0x7,

        /// <summary>
        ///提交中
        /// </summary>
        [Description("提交中")]
        Committing = 0x8,
        [Description("撤单申请成功")]
        ReqCanceled = 0x9,
        [Description("撤单失败")]
        Cancelfail = 0xA,
        [Description("删单申请成功")]
        ReqDeleted = 0xB,
    }
}
