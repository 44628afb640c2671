/*
 * Goods list response: the ResponseBase header plus an array of entries, each describing a goods
 * item with its ids, name, codes, dominant contracts, exchange, status flags, units and contract
 * list.
 */
namespace Common.Model
{
    public class ResponseGoodsList : ResponseBase
    {
        /// <summary>
        /// An array reference, so it is null rather than empty when never assigned.
        /// </summary>
        public Data[] data { get; set; }
        /// <summary>
        /// 返回数据模型
        /// </summary>
        public class Data
        {
            public int goodsId { get; set; }
            public int monetaryUnitId { get; set; }
            public int goodsItemId { get; set; }
            public string goodsName { get; set; }
            public string goodsCode { get; set; }
            public string currentDominantContract { get; set; }
            public string nextDominantContract { get; set; }
            /// <summary>
            /// Held as a string rather than a date type, so any time comparison needs parsing
            /// first.
            /// </summary>
            public string nextDominantContractStartTime { get; set; }
            public int goodsOrder { get; set; }
            public string exchangeCode { get; set; }
            /// <summary>
            /// 状态0为正常，1为休市状态
            /// </summary>
            public short tradeType { get; set; }
            public short pauseCloseOut { get; set; }
            public double unitMinimum { get; set; }
            public float unitValue { get; set; }
            /// <summary>
            /// A string array reference; it stays null when never assigned, so iterating it needs a
            /// null check.
            /// </summary>
            public string[] contractList { get; set; }
        }
    }
}
