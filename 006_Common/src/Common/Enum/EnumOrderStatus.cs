/*
 * Holds an order's state, from committing and sent through partial or full fills to cancellation
 * by the user or the system.
 */
using System;

namespace Common.Enum
{
    /// <summary>
    /// 报单状态
    /// </summary>
    public enum EnumOrderStatus
    {
        /// <summary>
        /// Test (0) has the same Description as Sended (1), so display text taken from Description
        /// cannot tell them apart.
        /// </summary>
        [System.ComponentModel.Description("提交成功")]	
        Test                        = 0,      //交易测试
        [System.ComponentModel.Description("提交成功")]		
        Sended                      = 1,      //已经提交
        [System.ComponentModel.Description("全部成交")]	
        AllTraded                   = 2,      //全部成交
        [System.ComponentModel.Description("部分成交,剩余部分还在队列中")]	
        PartTradedQueueing          = 3,      //部分成交还在队列中
        /// <summary>
        /// Partial fills split three ways by what happened to the rest: still queued (3), cancelled
        /// by the user (4), or cancelled by the system (5).
        /// </summary>
        [System.ComponentModel.Description("部分成交，剩余部分被用户撤销")]	
        PartTradedNotQueueingByUser = 4,      //部分成交不在队列中
        [System.ComponentModel.Description("部分成交，剩余部分被系统撤销")]	
        PartTradedNotQueueingBySys  = 5,      //部分成交不在队列中
        [System.ComponentModel.Description("用户撤销")]	
        CanceledByUser              = 6,      //撤单
        [System.ComponentModel.Description("系统撤销")]	
        CanceledBySys               = 7,      //撤单
        /// <summary>
        /// Committing is 8, numbered after the final states, so value order is not the order of
        /// states.
        /// </summary>
        [System.ComponentModel.Description("提交中")]		
        Committing                  = 8,      //正在提交中
    }
}
