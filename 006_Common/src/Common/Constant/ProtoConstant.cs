namespace Common {
    using Common;

    /// <summary>
    /// Protocol constants. User types are 1000 while still unverified, then 1001, 1011 or 1021 once
    /// the role is known. Each *_LEN fixes a field width, so both ends must agree on it.
    /// </summary>
    public static class ProtoConstant
    {
        /// <summary>
        /// 交易员类型
        /// </summary>
        public const int PROTO_USERTYPE_TRADE = 1001;
        /// <summary>
        /// 监控员类型
        /// </summary>
        public const int PROTO_USERTYPE_MONITOR = 1011;
        /// <summary>
        /// 风控员类型
        /// </summary>
        public const int PROTO_USERTYPE_RISKCTL = 1021;
        /// <summary>
        /// 还未经验证，还不能决定类型
        /// </summary>
        public const int PROTO_USERTYPE_UNAUDITED = 1000;

        /// <summary>
        /// 代码长度
        /// </summary>
        public const int PROTO_CODE_LEN = 12;
        /// <summary>
        /// 备用字符1 长度 20
        /// </summary>
        public const int PROTO_COMM1_LEN = 20;
        /// <summary>
        /// 备用字符2 长度 30
        /// </summary>
        public const int PROTO_COMM2_LEN = 30;
        /// <summary>
        /// 名称长度
        /// </summary>
        public const int PROTO_NAME_LEN = 50;
        /// <summary>
        /// 备用字符3 长度 100
        /// </summary>
        public const int PROTO_COMM3_LEN = 100;
        /// <summary>
        /// 地址长度300
        /// </summary>
        public const int PROTO_ADDRESS_LEN = 300;
        /// <summary>
        /// 公告内容最大长度
        /// </summary>
        public const int PROTO_NOTICE_CONTENT_LEN = 1200;
    }
}
