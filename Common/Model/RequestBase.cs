/*
 * Header sent with every request: the session token and id, cmd as the integer of an
 * EnumRequestCmdType value, and an attachement whose isHistory flag is text rather than a bool.
 */
namespace Common.Model
{
    /// <summary>
    /// 请求包头模型,各请求继承并带上自己的data
    /// </summary>
    public class RequestBase
    {
        public Header header { get; set; }

        public class Header
        {
            public string token { get; set; }
            /// <summary>
            /// 服务命令字(EnumRequestCmdType)
            /// </summary>
            public int cmd { get; set; }
            public string sessionId { get; set; }
            public Attachement attachement { get; set; }
        }

        public class Attachement
        {
            public string isHistory { get; set; }
        }
    }
}
