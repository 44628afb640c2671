/*
 * Request models, each pairing the header inherited from RequestBase with a nested Data object
 * that holds the fields of one command; the header's cmd selects the command. Order placement
 * comes in two shapes: one with boardLogCount and reservePrice, one with matchCount and price.
 * Both shapes carry goodsId, upDown and contract. Paging is count plus limitStart, plain ints in
 * RequestTradeList but nullable in RequestRecord and RequestTime, so only those two can leave
 * paging unset.
 */
namespace Common.Model
{
    /// <summary>
    /// Closes the generic condition-order request over RequestConditionOrderBody, giving a
    /// non-generic type to construct.
    /// </summary>
    public class RequestConditionOrder : RequestConditionOrder<RequestConditionOrderBody>
    {
    }

    public class RequestPassword : RequestBase
    {
        public Data data { get; set; }
        public class Data
        {
            public string oldPasswd { get; set; }
            public string newPasswd { get; set; }
        }
    }

    public class RequestGoodsItem : RequestBase
    {
        public Data data { get; set; }
        public class Data
        {
            public int? goodsItemId { get; set; }
        }
    }

    public class RequestAddOrder : RequestBase
    {
        public Data data { get; set; }
        public class Data
        {
            public int goodsId { get; set; }
            public short upDown { get; set; }
            public int boardLogCount { get; set; }
            /// <summary>
            /// Nullable, so null stays distinct from a zero price; price in RequestOrder is
            /// nullable in the same way.
            /// </summary>
            public float? reservePrice { get; set; }
            public int contract { get; set; }
        }
    }

    public class RequestOrder : RequestBase
    {
        public Data data { get; set; }
        public class Data
        {
            public int goodsId { get; set; }
            public short upDown { get; set; }
            public int matchCount { get; set; }
            public float? price { get; set; }
            public int contract { get; set; }
        }
    }

    public class RequestRemoveOrder : RequestBase
    {
        public Data data { get; set; }
        public class Data
        {
            public int trustOrderId { get; set; }
        }
    }

    public class RequestTradeList : RequestBase
    {
        public Data data { get; set; }
        public class Data
        {
            public int count { get; set; }
            public int limitStart { get; set; }
        }
    }

    public class RequestUpdateTrade : RequestBase
    {
        public Data data { get; set; }
        public class Data
        {
            public int goodsId { get; set; }
            /// <summary>
            /// upDown and both stop values are double here, while the order requests carry upDown
            /// as short.
            /// </summary>
            public double upDown { get; set; }
            public int contract { get; set; }
            public double stopProfit { get; set; }
            public double stopLoss { get; set; }
        }
    }

    public class RequestRecord : RequestBase
    {
        public Data data { get; set; }
        public class Data
        {
            public int? count { get; set; }
            public int? limitStart { get; set; }
            /// <summary>
            /// Both times are plain strings; this class enforces no format on them.
            /// </summary>
            public string startTime { get; set; }
            public string endTime { get; set; }
        }
    }

    public class RequestTime : RequestBase
    {
        public Data data { get; set; }
        public class Data
        {
            public int goodsId { get; set; }
            public int? count { get; set; }
            public int? limitStart { get; set; }
        }
    }
}
