/*
 * Carries fifteen on/off switches for order, trade, revoke and stop-loss notifications: six remind
 * flags, five sound flags and four stop-loss tip flags, all plain auto-properties that default to
 * false.
 */
namespace Entity
{
    public class RemindItem
    {
        public bool order_and_revoke_remind_ { get; set; }
        public bool order_insert_succeed_remind_ { get; set; }
        public bool order_insert_defeat_remind_ { get; set; }
        public bool order_trade_remind_ { get; set; }
        public bool revoke_succeed_remind_ { get; set; }
        public bool revoke_defeat_remind_ { get; set; }
        /// <summary>
        /// The sound flags mirror the remind events except order_and_revoke_remind_, which has no
        /// sound counterpart.
        /// </summary>
        public bool order_insert_succeed_sound_ { get; set; }
        public bool order_insert_defeat_sound_ { get; set; }
        public bool order_trade_sound_ { get; set; }
        public bool revoke_succeed_sound_ { get; set; }
        public bool revoke_defeat_sound_ { get; set; }
        public bool stoploss_order_create_tip_ { get; set; }
        public bool stoploss_order_update_tip_ { get; set; }
        public bool stoploss_order_cancel_tip_ { get; set; }
        public bool stoploss_order_trigger_tip_ { get; set; }
                   
    }
}
