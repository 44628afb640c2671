/*
 * Login request: RequestBase plus a data body holding the login name and password strings.
 */
namespace Common.Model
{
    public class RequestLogin : RequestBase
    {
        public Data data { get; set; }
        /// <summary>
        /// 请求数据模型
        /// </summary>
        public class Data
        {
            public string loginName { get; set; }
            public string passwd { get; set; }
        }
    }
}
