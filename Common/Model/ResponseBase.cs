namespace Common.Model
{
    public class ResponseBase
    {
        /// <summary>
        /// Status for the call; derived responses put their payload in data alongside this header.
        /// </summary>
        public Header header { get; set; }
        /// <summary>
        /// 返回包头模型
        /// </summary>
        public class Header
        {
            /// <summary>
            /// 服务命令字
            /// </summary>
            public int cmd { get; set; }
            /// <summary>
            /// sessionId and token are plain strings and are not interpreted by this model.
            /// </summary>
            public string sessionId { get; set; }
            /// <summary>
            /// 返回code，成功为0，失败为1000如下
            ///    1000-代表未知错误,登录会话超时
            ///    1001-用户名不存在
            ///    1003-密码不对
            ///    1004-验证码错误需要换一个验证码
            ///    1008-账户多次密码输入错误账户暂时被冻结
            ///    1018-账户没有持仓，平仓提交无效
            ///    1019-当前没有下单交易，委托单位打印无效
            ///    1020-保证金不足
            ///    1021-委托无效
            ///    1022-没有交易用户号可用
            ///    1023-提交委托没有价格flightId
            ///    1030-行情商品不在交易状态（或停盘）
            ///    1031-无可平仓持仓
            ///    1032-持仓数目与当前可平数目不符
            ///    1033-没有合适的保险服务
            ///    1040-没有该合同行情服务
            ///    1041-该合同行情仅支持分时请求
            ///    1042-该合同行情仅支持5分钟k线请求
            ///    1043-该合同行情仅支持5秒K线请求
            ///    1044-日月季年k线请求必须指定起始时间
            ///    1045-1分钟K线只能请求2个月的数据
            ///    1046-5秒K线只能请求1天的数据
            ///    1047-5分钟K线只能请求3个月的数据
            ///    1048-请求日期格式不正确（yyyy-MM-dd hh:mm:ss）
            ///    1049-该合约指定时间内暂无数据
            ///    1050-查看的数据不属于本机构，无查看权限
            ///    1051-公告不存在
            ///    1052-授权码不正确
            ///    1053-提供的数据格式不正确
            ///    1060-条件交易单不存在
            ///    1061-不能修改已执行或无效的条件单
            /// </summary>
            public string code { get; set; }
            /// <summary>
            /// errorMsg is a free-text companion to code.
            /// </summary>
            public string errorMsg { get; set; }
            public string time { get; set; }
            public string token { get; set; }
            /// <summary>
            /// Only the history flag is modelled here.
            /// </summary>
            public Attachement attachement { get; set; }
        }

        /// <summary>
        /// isHistory is a string, so test it against "0" or "1" as text, not as a number.
        /// </summary>
        public class Attachement
        {
            /// <summary>
            /// 0:正在获取历史数据,1:当前是缓存数据
            /// </summary>
            public string isHistory { get; set; }
        }
    }
}
