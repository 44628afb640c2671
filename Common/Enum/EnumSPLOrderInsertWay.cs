/*
 * Chooses what a triggered order does when the held position is smaller than its volume: skip the
 * order, cut it to the position, or send the full order volume.
 */
using System.ComponentModel;

namespace Common.Enum
{
    public enum EnumSPLOrderInsertWay
    {
        /// <summary>
        /// 触发时持仓不足不下单
        /// </summary>
        [Description("触发时持仓不足不下单")]
        NotInsertWhenPositionNotEnough = 0,

        /// <summary>
        /// 触发时持仓不足按持仓下单
        /// </summary>
        [Description("触发时持仓不足按持仓数下单")]
        InsertByPositionWhenPositionNotEnough  =1,

        /// <summary>
        /// 直接按委托下单
        /// </summary>
        [Description("触发时按委托数量下单")]
        InsertByOrderVolume=2,
    }
}
