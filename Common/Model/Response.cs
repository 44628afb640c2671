/*
 * Response models. Most extend ResponseBase and add a data member. For list replies such as
 * positions, open orders, fills, goods groups, exchange rates and trading hours it is an array of
 * rows; for the capital reply it is a single object. ResponseDetail adds nothing to the base, and
 * ResponseConditionOrder and ServerModel stand alone without ResponseBase. Several number-like
 * values arrive as strings, among them stop levels, reservePrice and times, so they have to be
 * converted before any arithmetic. Each row type is a nested class named Data, referred to through
 * its outer class, as in ResponseRecord.Data.
 */
using System.Collections.Generic;
using Common.NewModel;

namespace Common.Model
{
    /// <summary>
    /// 持仓列表(GetExchangedOrder)
    /// </summary>
    public class ResponseTradeList : ResponseBase
    {
        public Data[] data { get; set; }
        public class Data
        {
            /// <summary>
            /// The only nullable number in the row; the other numeric fields cannot hold null.
            /// </summary>
            public double? minimumDeposit { get; set; }
            public int matchCount { get; set; }
            public int upDown { get; set; }
            public string goodsCode { get; set; }
            public double matchPrice { get; set; }
            public string currentDominantContract { get; set; }
            /// <summary>
            /// Stop levels are strings here although RequestUpdateTrade sends them as double; parse
            /// them before comparing with matchPrice.
            /// </summary>
            public string stopLoss { get; set; }
            public string stopProfit { get; set; }
        }
    }

    /// <summary>
    /// 当前委托(GetOrder)
    /// </summary>
    public class ResponseGetOrder : ResponseBase
    {
        public Data[] data { get; set; }
        public class Data
        {
            public string goodsName { get; set; }
            public string goodsCode { get; set; }
            public int upDown { get; set; }
            public int isOver { get; set; }
            public string currentDominantContract { get; set; }
            public int boardLogCount { get; set; }
            public int trustOrderId { get; set; }
            public int isAction { get; set; }
            /// <summary>
            /// Price as text, unlike the double matchPrice of the fill and position rows.
            /// </summary>
            public string reservePrice { get; set; }
        }
    }

    /// <summary>
    /// 成交记录(GetRecord)
    /// </summary>
    public class ResponseRecord : ResponseBase
    {
        public Data[] data { get; set; }
        public class Data
        {
            public int upDown { get; set; }
            public string goodsName { get; set; }
            public double matchPrice { get; set; }
            public int trustOrderId { get; set; }
            public int matchCount { get; set; }
            public string startTime { get; set; }
        }
    }

    /// <summary>
    /// 服务器时间应答(GetServerTime),只保存
    /// </summary>
    public class ResponseDetail : ResponseBase
    {
    }

    /// <summary>
    /// 用户资金(GetCapital)
    /// </summary>
    public class ResponseUser : ResponseBase
    {
        public Data data { get; set; }
        public class Data
        {
            public int userId { get; set; }
            public string realName { get; set; }
            public string loginName { get; set; }
            public string idCard { get; set; }
            public double cordon { get; set; }
            public double rechargeMoney { get; set; }
            public double drawMoney { get; set; }
            public double profitLoss { get; set; }
            /// <summary>
            /// Money fields are double except serviceCharge, which is float and so keeps only about
            /// seven significant digits.
            /// </summary>
            public float serviceCharge { get; set; }
            public double afterMoney { get; set; }
            public double freezeMoney { get; set; }
            public double usableMoney { get; set; }
            public double safeLevel { get; set; }
        }
    }

    /// <summary>
    /// 商品分组(GetGoodsItems)
    /// </summary>
    public class ResponseGoodsItem : ResponseBase
    {
        public Data[] data { get; set; }
        public class Data
        {
            public int goodsItemId { get; set; }
            public string goodsItemName { get; set; }
        }
    }

    /// <summary>
    /// 汇率
    /// </summary>
    public class ResponseExchangeRate : ResponseBase
    {
        public Data[] data { get; set; }
        public class Data
        {
            public string moneyResourceId { get; set; }
            public double exchangeRate { get; set; }
        }
    }

    /// <summary>
    /// 交易时段(GetTime)
    /// </summary>
    public class ResponseTime : ResponseBase
    {
        public Data[] data { get; set; }
        public class Data
        {
            public int goodsId { get; set; }
            public string openingTime { get; set; }
            public string closingTime { get; set; }
        }
    }

    /// <summary>
    /// 条件单列表
    /// </summary>
    public class ResponseConditionOrder
    {
        /// <summary>
        /// Capitalized Data as a List, unlike the lowercase data arrays of the other responses, and
        /// no header from ResponseBase.
        /// </summary>
        public List<ConditionOrderDto> Data { get; set; }
    }

    /// <summary>
    /// 行情服务器地址
    /// </summary>
    public class ServerModel
    {
        public Data data { get; set; }
        public class Data
        {
            /// <summary>
            /// Quote server endpoint; ip is text and port a plain int with no range check.
            /// </summary>
            public string ip { get; set; }
            public int port { get; set; }
        }
    }
}
