/*
 * A settings panel for trade reminders and sounds, stored through UserSettingLocalCache as one
 * RemindItem. The constructor fills five sound combo boxes with two entries each: index 0 is no
 * sound and index 1 is the PC speaker. It then calls Init to load the stored flags into the check
 * boxes and combos. Save builds a new RemindItem from the controls and writes it back. Cancel
 * re-runs Init. TriggerEvent saves on Confirm or Apply.
 */
using BLL;
using BLL.LocalCache;
using Common.Enum;
using System.Windows;
using System.Windows.Controls;

namespace PublicClient.UI
{
    /// <summary>
    /// TipsAndFeedbackCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class TipsAndFeedbackCtrl : UserControl, ICommonUIEvent
    {
        public TipsAndFeedbackCtrl()
        {
            InitializeComponent();
            OrderSucceedCombo.Items.Add("不发声");
            OrderSucceedCombo.Items.Add("PC喇叭发声");
            // Index 0 is the default. Init only moves a combo to index 1, so a false sound flag
            // relies on this starting value.
            OrderSucceedCombo.SelectedIndex = 0;

            OrderErrorCombo.Items.Add("不发声");
            OrderErrorCombo.Items.Add("PC喇叭发声");
            OrderErrorCombo.SelectedIndex = 0;
            OrderTradeCombo.Items.Add("不发声");
            OrderTradeCombo.Items.Add("PC喇叭发声");
            OrderTradeCombo.SelectedIndex = 0;
            CancelSucceedCombo.Items.Add("不发声");
            CancelSucceedCombo.Items.Add("PC喇叭发声");
            CancelSucceedCombo.SelectedIndex = 0;

            CancelErrorCombo.Items.Add("不发声");
            CancelErrorCombo.Items.Add("PC喇叭发声");
            CancelErrorCombo.SelectedIndex = 0;
            // Must run after the combos are filled, since Init selects index 1.
            Init();
        }

        #region 窗体操作

        public void Init()
        {
            // Each stored remind flag maps straight onto one check box.
            Entity.RemindItem item = UserSettingLocalCache.GetRemindItem();
            OrderConfirmCheck.IsChecked = item.order_and_revoke_remind_;
            OrderSucceedCheck.IsChecked = item.order_insert_succeed_remind_;
            OrderErrorCheck.IsChecked = item.order_insert_defeat_remind_;
            OrderTradeCheck.IsChecked = item.order_trade_remind_;
            CancelSucceedCheck.IsChecked = item.revoke_succeed_remind_;
            CancelErrorCheck.IsChecked = item.revoke_defeat_remind_;
            // A true sound flag selects the PC speaker entry; a false flag leaves the combo as it
            // was.
            if (item.order_insert_succeed_sound_)
            {
                OrderSucceedCombo.SelectedIndex = 1;
            }

            if (item.order_insert_defeat_sound_)
            {
                OrderErrorCombo.SelectedIndex = 1;
            }

            if (item.order_trade_sound_)
            {
                OrderTradeCombo.SelectedIndex = 1;
            }

            if (item.revoke_succeed_sound_)
            {
                CancelSucceedCombo.SelectedIndex = 1;
            }

            if (item.revoke_defeat_sound_)
            {
                CancelErrorCombo.SelectedIndex = 1;
            }

            // The four stop-loss tip flags map one to one onto their check boxes.
            CBStopLossOrderCreateTip.IsChecked = item.stoploss_order_create_tip_;
            CBStopLossOrderUpdateTip.IsChecked = item.stoploss_order_update_tip_;
            CBStopLossOrderCancelTip.IsChecked = item.stoploss_order_cancel_tip_;
            CBStopLossOrderTriggerTip.IsChecked = item.stoploss_order_trigger_tip_;
        }

        public void Save()
        {
            Entity.RemindItem item = new Entity.RemindItem();
            // The .Value reads require each check box to hold true or false rather than null.
            item.order_and_revoke_remind_ = OrderConfirmCheck.IsChecked.Value;

            item.order_insert_succeed_remind_ = OrderSucceedCheck.IsChecked.Value;
            item.order_insert_defeat_remind_ = OrderErrorCheck.IsChecked.Value;
            item.order_trade_remind_ = OrderTradeCheck.IsChecked.Value;
            item.revoke_succeed_remind_ = CancelSucceedCheck.IsChecked.Value;
            item.revoke_defeat_remind_ = CancelErrorCheck.IsChecked.Value;

            bool s = false;
            // bool.TryParse accepts only "True" or "False", so the index text "0" or "1" always
            // fails and leaves s false. The result comes from the index test below; for example,
            // index 1 fails the parse and is then set true.
            bool.TryParse(OrderSucceedCombo.SelectedIndex.ToString(), out s);
            if (OrderSucceedCombo.SelectedIndex == 1)
            {
                s = true;
            }
            item.order_insert_succeed_sound_ = s;

            // s is reset before each combo so one combo's value cannot carry into the next flag.
            s = false;
            if (OrderErrorCombo.SelectedIndex == 1)
            {
                s = true;
            }
            item.order_insert_defeat_sound_ = s;

            s = false;
            if (OrderTradeCombo.SelectedIndex == 1)
            {
                s = true;
            }
            item.order_trade_sound_ = s;

            s = false;
            if (CancelSucceedCombo.SelectedIndex == 1)
            {
                s = true;
            }
            item.revoke_succeed_sound_ = s;


            s = false;
            if (CancelErrorCombo.SelectedIndex == 1)
            {
                s = true;
            }
            item.revoke_defeat_sound_ = s;

            item.stoploss_order_create_tip_ = CBStopLossOrderCreateTip.IsChecked.Value;
            item.stoploss_order_update_tip_ = CBStopLossOrderUpdateTip.IsChecked.Value;
            item.stoploss_order_cancel_tip_ = CBStopLossOrderCancelTip.IsChecked.Value;
            item.stoploss_order_trigger_tip_ = CBStopLossOrderTriggerTip.IsChecked.Value;

            // The whole item is written at once, so every field set above replaces the stored
            // value.
            UserSettingLocalCache.SaveRemindItem(item);
        }

        public void Cancel()
        {
            // Reapplies the stored values to the controls. A combo whose stored sound flag is
            // false is not moved back to index 0.
            Init();
        }

        #endregion

        #region ICommonUIEvent 成员

        public void TriggerEvent(EnumCommonUIEvents eventCode, object sender, RoutedEventArgs e)
        {
            // Only Confirm and Apply save; every other event code is ignored.
            if (eventCode == EnumCommonUIEvents.Confirm || eventCode == EnumCommonUIEvents.Apply)
            {
                Save();
            }
        }

        #endregion
    }
}
