/*
 * K-line request: RequestBase plus a data body naming goods and contract, with type and count as
 * plain ints that default to zero, and index nullable so it stays null unless set.
 */
namespace Common.Model
{
    public class RequestKLine : RequestBase
    {
        public Data data { get; set; }
        /// <summary>
        /// 请求数据模型
        /// </summary>
        public class Data
        {
            public string goodsNo { get; set; }
            public string contractNo { get; set; }
            public int type { get; set; }
            public int count { get; set; }
            /// <summary>
            /// 日线及分钟线均可尽量不获取，获取历史是需用此参数指定请求哪段历史
            /// </summary>
            public int? index { get; set; }

        }
    }
}
