/*
 * Decides what a triggered stop order does when the position is smaller than its volume: skip it,
 * cap it at the position, or use the order volume.
 */
using System;

namespace Common.Enum
{
    /// <summary>
    /// 止盈止损录入方式
    /// </summary>
    public enum EnumSPLOrderInsertWay
    {
        [System.ComponentModel.Description("触发时持仓不足不下单")]
        NotInsertWhenPositionNotEnough = 0,
        [System.ComponentModel.Description("触发时持仓不足按持仓数下单")]
        InsertByPositionWhenPositionNotEnough = 1,
        [System.ComponentModel.Description("触发时按委托数量下单")]
        InsertByOrderVolume = 2,

    }
}
