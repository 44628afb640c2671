/*
 * Keeps a user's trading and display settings in static memory, backed by an INI file under the
 * application data directory. The static constructor opens the file, creating it if it is missing,
 * and then runs each loader once, so every getter reads fields filled from the file's sections
 * REMIND, QuickOrderSet, TraceItem, QuoteIndex, KLineSetting and TrendSetting. Save methods write
 * keys back through the same INI operator and update the cached values, and SaveQuoteIndex also
 * raises QuoteIndexChanged. The shout-order flag is held only in memory, and nothing here writes
 * it to the file.
 */
using Common.Enum;
using Common.Util;
using Entity;
using LogHelper;
using System;
using System.Collections.Generic;
using System.IO;

namespace BLL.LocalCache
{
    /// <summary>
    /// 用户的相关设置项
    /// </summary>
    public static class UserSettingLocalCache
    {
        /// <summary>
        /// LoadRemindItem fills this. SaveRemindItem replaces it with the caller's item, and
        /// SaveRemindItemChange changes single flags on it.
        /// </summary>
        private static RemindItem _remind_item;
        /// <summary>
        /// LoadTraceOrderItem assigns this. SaveTraceOrderItem either updates only its
        /// IsStartTraceOrder or replaces it with the caller's item.
        /// </summary>
        private static TraceOrderItem _trace_order_item;

        /// <summary>
        /// These initializers apply only when a key is absent from the file. A key that is present
        /// but cannot be parsed becomes 0 through TryParse, so a bad quick_order_volume gives 0
        /// rather than 1.
        /// </summary>
        private static int _price_slippage = 0;
        private static int _volume = 1;
        /// <summary>
        /// No loader or save method touches this, so it is false again at each process start until
        /// SetShoutOrderOnOff changes it.
        /// </summary>
        private static bool _is_shout_order = false;
        /// <summary>
        /// Stays 1 when the QuoteIndex section has no quoteindex key.
        /// </summary>
        private static int _quote_index = 1;

        /// <summary>
        /// Every loader and save method uses this one operator. The static constructor creates it
        /// before any loader runs because each loader reads through it.
        /// </summary>
        private static INIFileOperator _iniFileOperator;

        static UserSettingLocalCache()
        {
            _iniFileOperator = new INIFileOperator(Path.Combine(AppGlobal.ApplicationDataPath, "System\\S00004.dll"));
            // Runs before the loaders so that they read from a file that exists.
            _iniFileOperator.CreateFileWhileNotExists();

            // Each loader reads its own section and sets its own fields, so their order does not
            // matter.
            LoadRemindItem();
            LoadFasterOrderSetItem();
            LoadTraceOrderItem();
            LoadQuoteIndex();
            LoadKLineSetting();
            LoadTrendSetting();
        }

        #region 消息提醒设置项

        private static void LoadRemindItem()
        {
            // order_and_revoke_remind_ defaults to true when its key is missing. The other flags
            // keep whatever RemindItem sets on construction unless the file has their key.
            _remind_item = new RemindItem()
                {
                    order_and_revoke_remind_ = true
                };

            Dictionary<string, string> dic = _iniFileOperator.ReadSectionKeyValues("REMIND");
            if (dic.ContainsKey("order_and_revoke_remind"))
            {
                bool order_and_revoke_remind_ = false;
                // bool.TryParse accepts "True" and "False" in any case, which matches the
                // bool.ToString text that SaveRemindItem writes. A malformed value such as "yes"
                // yields false, which turns this reminder off even though its default is true.
                bool.TryParse(dic["order_and_revoke_remind"], out order_and_revoke_remind_);
                _remind_item.order_and_revoke_remind_ = order_and_revoke_remind_;
            }
            if (dic.ContainsKey("order_insert_succeed_remind"))
            {
                bool order_insert_succeed_remind_ = false;
                bool.TryParse(dic["order_insert_succeed_remind"], out order_insert_succeed_remind_);
                _remind_item.order_insert_succeed_remind_ = order_insert_succeed_remind_;
            }
            if (dic.ContainsKey("order_insert_defeat_remind"))
            {
                bool order_insert_defeat_remind_ = false;
                bool.TryParse(dic["order_insert_defeat_remind"], out order_insert_defeat_remind_);
                _remind_item.order_insert_defeat_remind_ = order_insert_defeat_remind_;
            }
            if (dic.ContainsKey("order_trade_remind"))
            {
                bool order_trade_remind_ = false;
                bool.TryParse(dic["order_trade_remind"], out order_trade_remind_);
                _remind_item.order_trade_remind_ = order_trade_remind_;
            }
            if (dic.ContainsKey("revoke_succeed_remind"))
            {
                bool revoke_succeed_remind_ = false;
                bool.TryParse(dic["revoke_succeed_remind"], out revoke_succeed_remind_);
                _remind_item.revoke_succeed_remind_ = revoke_succeed_remind_;
            }
            if (dic.ContainsKey("revoke_defeat_remind"))
            {
                bool revoke_defeat_remind_ = false;
                bool.TryParse(dic["revoke_defeat_remind"], out revoke_defeat_remind_);
                _remind_item.revoke_defeat_remind_ = revoke_defeat_remind_;
            }
            // The sound keys and stop-loss tip keys follow the same pattern. A key that is present
            // but malformed gives false.
            if (dic.ContainsKey("order_insert_succeed_sound"))
            {
                bool temp = false;
                bool.TryParse(dic["order_insert_succeed_sound"], out temp);
                _remind_item.order_insert_succeed_sound_ = temp;
            }
            if (dic.ContainsKey("order_insert_defeat_sound"))
            {
                bool temp = false;
                bool.TryParse(dic["order_insert_defeat_sound"], out temp);
                _remind_item.order_insert_defeat_sound_ = temp;
            }
            if (dic.ContainsKey("order_trade_sound"))
            {
                bool temp = false;
                bool.TryParse(dic["order_trade_sound"], out temp);
                _remind_item.order_trade_sound_ = temp;
            }
            if (dic.ContainsKey("revoke_succeed_sound"))
            {
                bool temp = false;
                bool.TryParse(dic["revoke_succeed_sound"], out temp);
                _remind_item.revoke_succeed_sound_ = temp;
            }
            if (dic.ContainsKey("revoke_defeat_sound"))
            {
                bool temp = false;
                bool.TryParse(dic["revoke_defeat_sound"], out temp);
                _remind_item.revoke_defeat_sound_ = temp;
            }
            if (dic.ContainsKey("stoploss_order_create_tip"))
            {
                bool temp = false;
                bool.TryParse(dic["stoploss_order_create_tip"], out temp);
                _remind_item.stoploss_order_create_tip_ = temp;
            }
            if (dic.ContainsKey("stoploss_order_update_tip"))
            {
                bool temp = false;
                bool.TryParse(dic["stoploss_order_update_tip"], out temp);
                _remind_item.stoploss_order_update_tip_ = temp;
            }
            if (dic.ContainsKey("stoploss_order_cancel_tip"))
            {
                bool temp = false;
                bool.TryParse(dic["stoploss_order_cancel_tip"], out temp);
                _remind_item.stoploss_order_cancel_tip_ = temp;
            }
            if (dic.ContainsKey("stoploss_order_trigger_tip"))
            {
                bool temp = false;
                bool.TryParse(dic["stoploss_order_trigger_tip"], out temp);
                _remind_item.stoploss_order_trigger_tip_ = temp;
            }
        }

        /// <summary>
        /// Returns the cached item, which is loaded at startup or set by the last SaveRemindItem
        /// call and may since have been changed by SaveRemindItemChange.
        /// </summary>
        public static RemindItem GetRemindItem()
        {
            return _remind_item;
        }

        /// <summary>
        /// 保存消息提醒的设置项
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public static bool SaveRemindItem(RemindItem item)
        {
            // All fifteen keys are written one by one, and the cached item is swapped only after
            // the last write. If a write throws, the cache keeps the old item while the file may
            // already hold some of the new values.
            _iniFileOperator.WriteString("REMIND", "order_and_revoke_remind", item.order_and_revoke_remind_.ToString());
            _iniFileOperator.WriteString("REMIND", "order_insert_succeed_remind", item.order_insert_succeed_remind_.ToString());
            _iniFileOperator.WriteString("REMIND", "order_insert_defeat_remind", item.order_insert_defeat_remind_.ToString());
            _iniFileOperator.WriteString("REMIND", "order_trade_remind", item.order_trade_remind_.ToString());
            _iniFileOperator.WriteString("REMIND", "revoke_succeed_remind", item.revoke_succeed_remind_.ToString());
            _iniFileOperator.WriteString("REMIND", "revoke_defeat_remind", item.revoke_defeat_remind_.ToString());
            _iniFileOperator.WriteString("REMIND", "order_insert_succeed_sound", item.order_insert_succeed_sound_.ToString());
            _iniFileOperator.WriteString("REMIND", "order_insert_defeat_sound", item.order_insert_defeat_sound_.ToString());
            _iniFileOperator.WriteString("REMIND", "order_trade_sound", item.order_trade_sound_.ToString());
            _iniFileOperator.WriteString("REMIND", "revoke_succeed_sound", item.revoke_succeed_sound_.ToString());
            _iniFileOperator.WriteString("REMIND", "revoke_defeat_sound", item.revoke_defeat_sound_.ToString());

            _iniFileOperator.WriteString("REMIND", "stoploss_order_create_tip", item.stoploss_order_create_tip_.ToString());
            _iniFileOperator.WriteString("REMIND", "stoploss_order_update_tip", item.stoploss_order_update_tip_.ToString());
            _iniFileOperator.WriteString("REMIND", "stoploss_order_cancel_tip", item.stoploss_order_cancel_tip_.ToString());
            _iniFileOperator.WriteString("REMIND", "stoploss_order_trigger_tip", item.stoploss_order_trigger_tip_.ToString());

            _remind_item = item;

            // Returns true unconditionally, so callers can learn of a failure only through an
            // exception raised by the INI operator.
            return true;
        }


        /// <summary>
        /// 保存一个消息提醒弹框设置的改变
        /// </summary>
        /// <param name="type"></param>
        public static void SaveRemindItemChange(EnumRemindItemType type)
        {
            // tmp_value is always false, so every case turns the chosen reminder off both in the
            // cache and in the file. For example, stoploss_cancel_remind sets
            // stoploss_order_cancel_tip_ to false and writes "False". No case covers the sound
            // flags.
            bool tmp_value = false;

            switch (type)
            {
                case EnumRemindItemType.order_and_revoke_remind:
                    _remind_item.order_and_revoke_remind_ = tmp_value;
                    _iniFileOperator.WriteString("REMIND", "order_and_revoke_remind", tmp_value.ToString());
                    break;
                case EnumRemindItemType.order_insert_succeed_remind:
                    _remind_item.order_insert_succeed_remind_ = tmp_value;
                    _iniFileOperator.WriteString("REMIND", "order_insert_succeed_remind", tmp_value.ToString());
                    break;
                case EnumRemindItemType.order_insert_defeat_remind:
                    _remind_item.order_insert_defeat_remind_ = tmp_value;
                    _iniFileOperator.WriteString("REMIND", "order_insert_defeat_remind", tmp_value.ToString());
                    break;
                case EnumRemindItemType.order_trade_remind:
                    _remind_item.order_trade_remind_ = tmp_value;
                    _iniFileOperator.WriteString("REMIND", "order_trade_remind", tmp_value.ToString());
                    break;
                case EnumRemindItemType.revoke_succeed_remind:
                    _remind_item.revoke_succeed_remind_ = tmp_value;
                    _iniFileOperator.WriteString("REMIND", "revoke_succeed_remind", tmp_value.ToString());
                    break;
                case EnumRemindItemType.revoke_defeat_remind:
                    _remind_item.revoke_defeat_remind_ = tmp_value;
                    _iniFileOperator.WriteString("REMIND", "revoke_defeat_remind", tmp_value.ToString());
                    break;
                case EnumRemindItemType.stoploss_create_remind:
                    _remind_item.stoploss_order_create_tip_ = tmp_value;
                    _iniFileOperator.WriteString("REMIND", "stoploss_order_create_tip", tmp_value.ToString());
                    break;
                case EnumRemindItemType.stoploss_update_remind:
                    _remind_item.stoploss_order_update_tip_ = tmp_value;
                    _iniFileOperator.WriteString("REMIND", "stoploss_order_update_tip", tmp_value.ToString());
                    break;
                case EnumRemindItemType.stoploss_trigger_remind:
                    _remind_item.stoploss_order_trigger_tip_ = tmp_value;
                    _iniFileOperator.WriteString("REMIND", "stoploss_order_trigger_tip", tmp_value.ToString());
                    break;
                case EnumRemindItemType.stoploss_cancel_remind:
                    _remind_item.stoploss_order_cancel_tip_ = tmp_value;
                    _iniFileOperator.WriteString("REMIND", "stoploss_order_cancel_tip", tmp_value.ToString());
                    break;
                // Any other enum value returns without changing the cache or the file.
                default:
                    return;
            }
        }

        #endregion

        #region 设置行情展示风格

        /// <summary>
        /// 启动时加载的默认行情展示样式
        /// </summary>
        public static void LoadQuoteIndex()
        {
            // This method is public and can be called again later to reload the index from the
            // file after startup.
            Dictionary<string, string> dic = _iniFileOperator.ReadSectionKeyValues("QuoteIndex");

            if (dic.ContainsKey("quoteindex"))
            {
                int StyleType = 1;
                // A present but unparsable value leaves 0 here, which overrides the default of 1.
                int.TryParse(dic["quoteindex"], out StyleType);

                _quote_index = StyleType;
            }
        }

        public static int GetQuoteIndex()
        {
            return _quote_index;
        }

        public static void SaveQuoteIndex(int index)
        {
            // The cache is updated before the write and the event is raised last, so a handler
            // that calls GetQuoteIndex sees the same value as its argument.
            _quote_index = index;

            _iniFileOperator.WriteString("QuoteIndex", "quoteindex", index.ToString());

            // The null check lets the save go ahead when no handler is subscribed.
            if (QuoteIndexChanged != null)
                QuoteIndexChanged(index);
        }

        /// <summary>
        /// 缓存的是一个int类型的下标 1-经典类型
        /// </summary>
        public static event Action<int> QuoteIndexChanged;

        #endregion

        #region 急速委托追踪状态

        /// <summary>
        /// 加载账户设置列表启动的时候默认读取
        /// </summary>
        private static void LoadTraceOrderItem()
        {
            Dictionary<string, string> dic = _iniFileOperator.ReadSectionKeyValues("TraceItem");

            // A fresh item is built on each load. IsStartTraceOrder is not stored in the file, so
            // it starts at TraceOrderItem's default. Missing keys leave the other fields at their
            // defaults, and malformed values become 0.
            TraceOrderItem Item = new TraceOrderItem();

            if (dic.ContainsKey("trace_direction"))//开启追价
            {
                int value = 0;
                int.TryParse(dic["trace_direction"], out value);
                Item.TraceDirection = value;
            }

            if (dic.ContainsKey("volume"))
            {
                int value = 0;
                int.TryParse(dic["volume"], out value);
                Item.Volume = value;
            }

            if (dic.ContainsKey("price_slippage"))//追价幅度下限  
            {
                int value = 0;
                int.TryParse(dic["price_slippage"], out value);
                Item.PriceSlippage = value;
            }

            // The cache is replaced only after all three keys have been read, so a partly filled
            // item is never visible through the cache.
            _trace_order_item = Item;

        }

        /// <summary>
        /// 获取追价设置项
        /// </summary>
        /// <returns></returns>
        public static TraceOrderItem GetTraceOrderItem()
        {
            return _trace_order_item;
        }

        /// <summary>
        /// 保存追价设置选项
        /// </summary>
        /// <param name="item"></param>
        public static Boolean SaveTraceOrderItem(TraceOrderItem item)
        {
            // The start flag is copied onto the cached item whether tracing is enabled or
            // disabled. For example, an item with IsStartTraceOrder false and Volume 5 sets the
            // cached flag to false but leaves the cached and stored volume unchanged.
            _trace_order_item.IsStartTraceOrder = item.IsStartTraceOrder;

            // Direction, volume and slippage are written and cached only when tracing is enabled.
            // In that case the caller's item becomes the cached one.
            if (item.IsStartTraceOrder)
            {
                _iniFileOperator.WriteString("TraceItem", "trace_direction", item.TraceDirection.ToString());
                _iniFileOperator.WriteString("TraceItem", "volume", item.Volume.ToString());
                _iniFileOperator.WriteString("TraceItem", "price_slippage", item.PriceSlippage.ToString());
                _trace_order_item = item;
            }
            return true;
        }

        #endregion

        #region 急速委托设置

        /// <summary>
        /// 加载账户设置列表启动的时候默认读取
        /// </summary>
        private static void LoadFasterOrderSetItem()
        {
            Dictionary<string, string> dic = _iniFileOperator.ReadSectionKeyValues("QuickOrderSet");

            // A malformed quick_order_volume yields 0 and overrides the initializer of 1. The same
            // applies to quick_order_price_slippage, which stays 0 either way.
            if (dic.ContainsKey("quick_order_volume"))
            {
                int value = 0;
                int.TryParse(dic["quick_order_volume"], out value);
                _volume = value;
            }

            if (dic.ContainsKey("quick_order_price_slippage"))
            {
                int value = 0;
                int.TryParse(dic["quick_order_price_slippage"], out value);
                _price_slippage = value;
            }
        }

        /// <summary>
        /// 获取急速下单设置项数据
        /// </summary>
        /// <param name="volume">成交量</param>
        /// <param name="PriceSlippage">委托价格允许的范围</param>
        /// <returns></returns>
        public static Boolean GetFasterOrderSetItem(out int volume, out int PriceSlippage)
        {
            // Hands back the values from the last load or save. The method returns true
            // unconditionally, so the return value carries no information.
            volume = _volume;
            PriceSlippage = _price_slippage;
            return true;
        }

        /// <summary>
        /// 保存急速下单的设置信息
        /// </summary>
        /// <param name="volume">成交量</param>
        /// <param name="price_slippage">委托价格允许的范围</param>
        /// <returns></returns>
        public static Boolean SaveFasterOrderSetItem(int volume, int price_slippage)
        {
            // The fields are updated before the writes, so the in-memory values change even if a
            // write later throws.
            _volume = volume;
            _price_slippage = price_slippage;

            _iniFileOperator.WriteString("QuickOrderSet", "quick_order_volume", volume.ToString());
            _iniFileOperator.WriteString("QuickOrderSet", "quick_order_price_slippage", price_slippage.ToString());
            return true;
        }

        /// <summary>
        /// 设置拉条开启或者关闭
        /// </summary>
        /// <param name="on_off">拉条状态</param>
        public static void SetShoutOrderOnOff(bool on_off)
        {
            // Kept in memory only, so the state is lost on restart.
            _is_shout_order = on_off;
        }

        /// <summary>
        /// 获取拉条开启或者关闭
        /// </summary>
        /// <returns></returns>
        public static bool GetShoutOrderOnOff()
        {
            return _is_shout_order;
        }

        #endregion

        #region 趋势设置

        /// <summary>
        /// Both values stay 0 when their keys are absent or malformed. Assigning a property
        /// directly changes only memory; the Save methods below also persist the value.
        /// </summary>
        public static int TrendMouseOperation { get; set; }
        public static int TrendMouseNeverRemind { get; set; }

        private static void LoadTrendSetting()
        {
            Dictionary<string, string> dic = _iniFileOperator.ReadSectionKeyValues("TrendSetting");

            if (dic.ContainsKey("TrendMouseOperation"))
            {
                int operation = 0;
                // A malformed value gives 0, the same as a missing key.
                int.TryParse(dic["TrendMouseOperation"], out operation);

                TrendMouseOperation = operation;
            }

            if (dic.ContainsKey("TrendMouseNeverRemind"))
            {
                int remind = 0;
                int.TryParse(dic["TrendMouseNeverRemind"], out remind);

                TrendMouseNeverRemind = remind;
            }
        }

        /// <summary>
        /// The property is set first and then the value is written as decimal text, which
        /// LoadTrendSetting parses back with int.TryParse.
        /// </summary>
        public static void SaveTrendMouseOperation(int operation)
        {
            TrendMouseOperation = operation;
            _iniFileOperator.WriteString("TrendSetting", "TrendMouseOperation", operation.ToString());
        }

        /// <summary>
        /// Despite its parameter name, this method stores the never-remind value, not a mouse
        /// operation.
        /// </summary>
        public static void SaveTrendMouseNeverRemind(int operation)
        {
            TrendMouseNeverRemind = operation;
            _iniFileOperator.WriteString("TrendSetting", "TrendMouseNeverRemind", operation.ToString());
        }

        #endregion

        #region K线设置

        /// <summary>
        /// Both values stay 0 when their keys are absent or malformed. Direct assignment is not
        /// saved to the file; only the Save methods below write through.
        /// </summary>
        public static int KLineMouseOperation { get; set; }
        public static int KLineMouseNeverRemind { get; set; }

        private static void LoadKLineSetting()
        {
            // Works the same way as LoadTrendSetting, but reads the KLineSetting section.
            Dictionary<string, string> dic = _iniFileOperator.ReadSectionKeyValues("KLineSetting");

            if (dic.ContainsKey("KLineMouseOperation"))
            {
                int operation = 0;
                int.TryParse(dic["KLineMouseOperation"], out operation);

                KLineMouseOperation = operation;
            }

            if (dic.ContainsKey("KLineMouseNeverRemind"))
            {
                int remind = 0;
                int.TryParse(dic["KLineMouseNeverRemind"], out remind);

                KLineMouseNeverRemind = remind;
            }
        }

        /// <summary>
        /// The cached value is updated before the write, so callers see the new value even if the
        /// write fails.
        /// </summary>
        public static void SaveKLineMouseOperation(int operation)
        {
            KLineMouseOperation = operation;
            _iniFileOperator.WriteString("KLineSetting", "KLineMouseOperation", operation.ToString());
        }

        /// <summary>
        /// The operation parameter holds the never-remind value that is cached and written under
        /// KLineMouseNeverRemind.
        /// </summary>
        public static void SaveKLineMouseNeverRemind(int operation)
        {
            KLineMouseNeverRemind = operation;
            _iniFileOperator.WriteString("KLineSetting", "KLineMouseNeverRemind", operation.ToString());
        }

        #endregion
    }
}
