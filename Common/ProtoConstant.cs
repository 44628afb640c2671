namespace Common
{
    /// <summary>
    /// 协议数据结构常量定义
    /// </summary>
    public static class ProtoConstant
    {
        /// <summary>
        /// 用户类型-交易员
        /// </summary>
        public const int PROTO_USERTYPE_TRADE = 1001;
        /// <summary>
        /// User type codes are matched as exact integers. They are not bit flags, and 1000 marks an
        /// account that has not been audited.
        /// </summary>
        public const int PROTO_USERTYPE_MONITOR = 1011;
        public const int PROTO_USERTYPE_RISKCTL = 1021;
        public const int PROTO_USERTYPE_UNAUDITED = 1000;

        /// <summary>
        /// 合约编码长度
        /// </summary>
        public const int PROTO_CODE_LEN = 12;

        /// <summary>
        /// 通用20字节长度字符串
        /// </summary>
        public const int PROTO_COMM1_LEN = 20;

        /// <summary>
        /// 通用30字节长度字符串
        /// </summary>
        public const int PROTO_COMM2_LEN = 30;

        /// <summary>
        /// 交易员昵称长度
        /// </summary>
        public const int PROTO_NAME_LEN = 50;

        /// <summary>
        /// 通用大字符串长度
        /// </summary>
        public const int PROTO_COMM3_LEN = 100;

        /// <summary>
        /// 其他地址长度
        /// </summary>
        public const int PROTO_ADDRESS_LEN = 300;

        /// <summary>
        /// 公告内容长度
        /// </summary>
        public const int PROTO_NOTICE_CONTENT_LEN = 1200;
    }
}
