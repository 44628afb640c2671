/*
 * Quote subscription request: RequestBase plus a data body naming a goods item by id, goods number
 * and contract number, with an integer type.
 */
namespace Common.Model
{
    public class RequestQuoteSub : RequestBase
    {
        public Data data { get; set; }
        /// <summary>
        /// 请求数据模型
        /// </summary>
        public class Data
        {
            public int goodsItemId { get; set; }
            public string goodsNo { get; set; }
            public string contractNo { get; set; }
            public int type { get; set; }
        }
    }
}
