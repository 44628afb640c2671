namespace Common.Enum
{
    /// <summary>
    /// This enum has no Description attributes. The trailing comments are the only labels, and the
    /// member names are the only runtime text.
    /// </summary>
    public enum EnumRemindItemType
    {
        order_and_revoke_remind = 0,//下单和撤单提醒
        order_insert_succeed_remind = 1,//下单成功
        order_insert_defeat_remind = 2,//下单失败
        order_trade_remind = 3,//成交提示
        revoke_succeed_remind = 4,//撤单成功
        revoke_defeat_remind = 5,//撤单失败
        stoploss_create_remind = 6,//止盈止损创建
        stoploss_update_remind = 7,//止盈止损修改
        stoploss_trigger_remind = 8,//止盈止损触发下单
        stoploss_cancel_remind = 9,//止盈止损取消

    }
}
