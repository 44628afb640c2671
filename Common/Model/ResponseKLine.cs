/*
 * K-line response: the ResponseBase header plus a data body echoing contract, goods, index and
 * type, with the bars in kdList and an integer todayTotal.
 */
namespace Common.Model
{
    public class ResponseKLine : ResponseBase
    {
        public Data data { get; set; }
        /// <summary>
        /// 返回数据模型
        /// </summary>
        public class Data
        {
            public string contractNo { get; set; }
            public string goodsNo { get; set; }
            public int index { get; set; }
            public int type { get; set; }
            public KLine[] kdList { get; set; }
            public int todayTotal { get; set; }
        }
        public class KLine
        {
            /// <summary>
            /// Each bar is held as one unparsed string, so its individual values have to be split
            /// out by the consumer.
            /// </summary>
            public string kline { get; set; }
        }
    }
}
