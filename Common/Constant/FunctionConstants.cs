namespace Common.Constant
{
    /// <summary>
    /// 功能常量，用于标识各个界面
    /// </summary>
    public static class FunctionConstants
    {
        #region 主界面功能标识
        /// <summary>
        /// Identifiers for screens and actions. Each value is the display text itself, so the
        /// values must stay distinct, and editing the text changes the identifier, not just its
        /// label. QUOTE_ANALYSIS names the quote analysis feature. Buy and sell pairs differ only
        /// in wording, for example SELL_WITH_BID_PRICE1 and BUY_WITH_ASK_PRICE1, so copy the text
        /// exactly when adding or matching entries.
        /// </summary>
        public const string QUOTE_ANALYSIS = "行情分析";
        /// <summary>
        /// 功能标识--切换分时图和K线
        /// </summary>
        public const string CHANGE_TC_AND_KC = "切换分时图和K线";
        /// <summary>
        /// 功能标识--走势图
        /// </summary>
        public const string TREND_CHART = "走势图";
        /// <summary>
        /// 功能标识--K线图
        /// </summary>
        public const string K_CHART = "K线图";
        /// <summary>
        /// 功能标识--查看合约列表
        /// </summary>
        public const string INSTRUMENT_LIST = "合约列表";
        /// <summary>
        /// 资金栏
        /// </summary>
        public const string CAPITAL_PANEL = "资金栏";
        /// <summary>
        /// 标准下单板
        /// </summary>
        public const string STD_PLACE_ORDER_PANEL = "标准下单板";
        /// <summary>
        /// 持仓查询面板
        /// </summary>
        public const string POSITION = "持仓";
        /// <summary>
        /// 未生效单
        /// </summary>
        public const string UNTRADED_ORDER = "未生效的委托单";
        /// <summary>
        /// 当日委托
        /// </summary>
        public const string ALL_ORDER = "当日委托";
        /// <summary>
        /// 成交单查询窗口
        /// </summary>
        public const string TRADE_RECORD = "当日成交";
        /// <summary>
        /// 预埋单面板
        /// </summary>
        public const string CONDITION_ORDER = "预埋单条件单";
        /// <summary>
        /// 止盈止损单面板
        /// </summary>
        public const string SPL_ORDER = "止盈止损单";
        /// <summary>
        /// 喊单
        /// </summary>
        public const string SHOUT_AND_SHOW_ORDER = "喊单和晒单";
        /// <summary>
        /// 以买一价买
        /// </summary>
        public const string BUY_WITH_BID_PRICE1 = "以买一价买";
        /// <summary>
        /// 以买一价卖
        /// </summary>
        public const string SELL_WITH_BID_PRICE1 = "以买一价卖";
        /// <summary>
        /// 以卖一价买
        /// </summary>
        public const string BUY_WITH_ASK_PRICE1 = "以卖一价买";
        /// <summary>
        /// 以卖一价卖
        /// </summary>
        public const string SELL_WITH_ASK_PRICE1 = "以卖一价卖";
        /// <summary>
        /// 以市价买
        /// </summary>
        public const string BUY_WITH_MARKET_PRICE = "以市价买";
        /// <summary>
        /// 以市价卖
        /// </summary>
        public const string SELL_WITH_MARKET_PRICE = "以市价卖";
        /// <summary>
        /// 以（卖一价+跳价）买
        /// </summary>
        public const string BUY_WITH_ASK_PRICE1_ADD_TICK = "以（卖一价+跳价）买";
        /// <summary>
        /// 以（买一价-跳价）卖 
        /// </summary>
        public const string SELL_WITH_BID_PRICE1_REDUCE_TICK = "以（买一价-跳价）卖";
        /// <summary>
        /// 全部撤单 
        /// </summary>
        public const string CANCEL_ALL = "全部撤单";
        #endregion
    }
}
