/*
 * Trade response: the ResponseBase header plus a data body with order and user ids, goods code and
 * name, integer direction, count and status flags, an optional price, a creation time string and a
 * contract field.
 */
namespace Common.Model
{
    public class ResponseTrade : ResponseBase
    {
        public Data data { get; set; }
        /// <summary>
        /// 返回数据模型
        /// </summary>
        public class Data
        {
            public int type { get; set; }
            public int trustOrderId { get; set; }
            public int goodsId { get; set; }
            public string goodsCode { get; set; }
            public string goodsName { get; set; }
            public int userId { get; set; }
            public int upDown { get; set; }
            public int boardLogCount { get; set; }
            /// <summary>
            /// Nullable float here but a nullable decimal in RequestConditionOrderBody, so moving a
            /// price between them needs a conversion and can lose precision.
            /// </summary>
            public float? reservePrice { get; set; }
            public int isOver { get; set; }
            public int isAction { get; set; }
            public int isAvaliable { get; set; }
            /// <summary>
            /// Held as a string rather than a date or number, so ordering records by time needs
            /// parsing first.
            /// </summary>
            public string createTime { get; set; }
            public int currentDominantContracte { get; set; }

        }
    }
}
