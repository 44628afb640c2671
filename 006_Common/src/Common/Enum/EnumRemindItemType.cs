using System;

namespace Common.Enum
{
    /// <summary>
    /// 报警选项分类
    /// </summary>
    public enum EnumRemindItemType
    {
        /// <summary>
        /// 0 stands for all items, not for one kind of reminder; the single items are 1 to 9.
        /// </summary>
        order_and_revoke_remind = 0,//全选
        order_insert_succeed_remind =1,//报单成功
        order_insert_defeat_remind = 2,//报单失败
        order_trade_remind = 3,//报单成交
        revoke_succeed_remind = 4,//撤单成功
        revoke_defeat_remind = 5,//撤单失败
        stoploss_create_remind = 6,//创建止盈止损单
        stoploss_update_remind = 7,//修改止盈止损单
        stoploss_trigger_remind = 8,//止盈止损单触发
        stoploss_cancel_remind = 9,//取消止盈止损单
    }
}
