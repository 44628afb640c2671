/*
 * Order query request: RequestBase plus a data body of filters and paging values, each nullable so
 * it can be left unset rather than zero.
 */
namespace Common.Model
{
    public class RequestGetOrder : RequestBase
    {
        public Data data { get; set; }
        public class Data
        {
            public int? isAvaliable { get; set; }
            public int? limitStart { get; set; }
            public int? count { get; set; }
            public int? isOver { get; set; }
            public string startTime { get; set; }
            public string endTime { get; set; }
        }
    }
}
