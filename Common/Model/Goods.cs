/*
 * Goods query request: RequestBase plus a data body selecting goods by id or an id string, with an
 * availability flag and paging values.
 */
namespace Common.Model
{
    public class RequestGoods : RequestBase
    {
        public Data data { get; set; }
        public class Data
        {
            /// <summary>
            /// 获取条件单可用的商品品种ID
            /// </summary>
            public int? goodsId { get; set; }
            public string goodsItemIdStr { get; set; }
            /// <summary>
            /// These three are non-nullable, so they default to zero when not assigned, unlike
            /// goodsId.
            /// </summary>
            public int isAvaliable { get; set; }
            public int limitStart { get; set; }
            public int count { get; set; }
        }
    }
}
