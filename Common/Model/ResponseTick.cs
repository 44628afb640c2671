/*
 * Quote tick response: the ResponseBase header plus a data body carrying the latest quote for one
 * goods contract. Almost every price, amount and statistic is a string, so callers must parse each
 * before doing arithmetic. The sell and buy sides each come as groups of eleven fields: one
 * without a suffix and ten numbered 1 to 10. A few fields at the end are typed: two booleans, a
 * long timestamp value and three nullable ints.
 */
namespace Common.Model
{
    public class ResponseTick : ResponseBase
    {
        public Data data { get; set; }
        /// <summary>
        /// 返回数据模型
        /// </summary>
        public class Data
        {
            public string quote { get; set; }
            /// <summary>
            /// goodsId is a string here but an int in ResponseGoodsList.Data, so matching the two
            /// needs a conversion.
            /// </summary>
            public string goodsId { get; set; }
            public string goodsNo { get; set; }
            public string goodsName { get; set; }
            public string contractNo1 { get; set; }
            /// <summary>
            /// The sellPrice and sellAmount groups run in parallel by suffix, so adding or removing
            /// a numbered field means changing both groups and the matching buy groups.
            /// </summary>
            public string sellPrice { get; set; }
            public string sellPrice1 { get; set; }
            public string sellPrice2 { get; set; }
            public string sellPrice3 { get; set; }
            public string sellPrice4 { get; set; }
            public string sellPrice5 { get; set; }
            public string sellPrice6 { get; set; }
            public string sellPrice7 { get; set; }
            public string sellPrice8 { get; set; }
            public string sellPrice9 { get; set; }
            public string sellPrice10 { get; set; }
            public string sellAmount { get; set; }
            public string sellAmount1 { get; set; }
            public string sellAmount2 { get; set; }
            public string sellAmount3 { get; set; }
            public string sellAmount4 { get; set; }
            public string sellAmount5 { get; set; }
            public string sellAmount6 { get; set; }
            public string sellAmount7 { get; set; }
            public string sellAmount8 { get; set; }
            public string sellAmount9 { get; set; }
            public string sellAmount10 { get; set; }
            /// <summary>
            /// The buy side mirrors the sell side field for field, with the same unsuffixed entry
            /// plus suffixes 1 to 10.
            /// </summary>
            public string buyPrice { get; set; }
            public string buyPrice1 { get; set; }
            public string buyPrice2 { get; set; }
            public string buyPrice3 { get; set; }
            public string buyPrice4 { get; set; }
            public string buyPrice5 { get; set; }
            public string buyPrice6 { get; set; }
            public string buyPrice7 { get; set; }
            public string buyPrice8 { get; set; }
            public string buyPrice9 { get; set; }
            public string buyPrice10 { get; set; }
            public string buyAmount { get; set; }
            public string buyAmount1 { get; set; }
            public string buyAmount2 { get; set; }
            public string buyAmount3 { get; set; }
            public string buyAmount4 { get; set; }
            public string buyAmount5 { get; set; }
            public string buyAmount6 { get; set; }
            public string buyAmount7 { get; set; }
            public string buyAmount8 { get; set; }
            public string buyAmount9 { get; set; }
            public string buyAmount10 { get; set; }
            /// <summary>
            /// These summary values are strings too, so an absent value arrives as null rather than
            /// zero and must be checked before parsing.
            /// </summary>
            public string upRange { get; set; }
            public string upDownValue { get; set; }
            public string closePrice { get; set; }
            public string maxPrice { get; set; }
            public string currentPrice { get; set; }
            public string limitDownPrice { get; set; }
            public string limitUpPrice { get; set; }
            public string minPrice { get; set; }
            public string openPrice { get; set; }
            public string marketOwnAmount { get; set; }
            public string yesterdayClosePrice { get; set; }
            public string yesterdaySellPrice { get; set; }
            /// <summary>
            /// todayTotal is a string here but an int in ResponseKLine.Data.
            /// </summary>
            public string todayTotal { get; set; }
            /// <summary>
            /// Plain bools, so they read false when never assigned.
            /// </summary>
            public bool isTrade { get; set; }
            public bool isMaster { get; set; }
            /// <summary>
            /// createTime is a long here but a string in ResponseTrade.Data, so the two cannot be
            /// compared directly.
            /// </summary>
            public long createTime { get; set; }
            /// <summary>
            /// These three are nullable, so null, meaning no value was assigned, stays distinct
            /// from zero.
            /// </summary>
            public int? digitsCount { get; set; }
            public int? currentTotal { get; set; }
            public int? goodsItemId { get; set; }
        }
    }
}
