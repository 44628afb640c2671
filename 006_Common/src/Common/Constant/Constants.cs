namespace Common.Constant
{
    /// <summary>
    /// Shared relative file paths, config section names and a float tolerance. Each path has no
    /// drive or root, so file APIs resolve it against the process's current directory. The {0}
    /// paths must go through string.Format with an account value before use.
    /// </summary>
    public static class Constants
    {
        #region 外置文件路径常量定义
        /// <summary>
        /// 系统文件夹名
        /// </summary>
        public const string SYSTEM_DIRECTORY = "System";

        /// <summary>
        /// 服务器配置文件路径
        /// </summary>
        public const string SERVER_CONFIG_FILE_PATH = "PCServerList.ini";
        /// <summary>
        /// 记录登录人的缓存文件
        /// </summary>
        public const string LOGIN_USER_CACHE_FILE_PATH = "System\\S00001.dll";
        /// <summary>
        /// 自选合约持久化文件路径，格式为： 交易账户+ID
        /// </summary>
        public const string SELF_CHOOSE_INSTRUMENTS_FILE_PATH = "System\\S00002_{0}.dll";
        /// <summary>
        /// 条件单持久化文件格式， float tickDiff; int interval;交易账户ID+参数类型
        /// </summary>
        public const string CONDITION_ORDER_FILE_PATH = "System\\S00003_{0}.dll";
        /// <summary>
        /// 市场推送的显示类型信息与自选合约的各个列的显示状态信息
        /// </summary>
        public const string SETTING_CONFIG_FILE_PATH = "System\\S00004.dll";
        /// <summary>
        /// 热键绑定配置文件
        /// </summary>
        public const string HOT_KEY_FILE_PATH = "System\\Hotkey.cfg";
        /// <summary>
        /// 恢复默认后保存的热键配置文件
        /// </summary>
        public const string HOT_KEY_ORIGINAL_FILE_PATH = "System\\HotKeyOri.cfg";
        #endregion

        #region  字符串
        /// <summary>
        /// 行情服务器名，也是配置文件的Key
        /// </summary>
        public const string SECTION_QUOTE = "行情服务器";
        /// <summary>
        /// Trade server name, the counterpart of SECTION_QUOTE. If it is also a config key, as
        /// SECTION_QUOTE is documented to be, then changing the text changes which section is read.
        /// </summary>
        public const string SECTION_TRADE = "交易服务器";
        /// <summary>
        /// K线
        /// </summary>
        public const string SECTION_KDATA = "K线服务器";
        #endregion

        #region 浮点数比较阈值
        /// <summary>
        /// 误差取(0.0000001)
        /// </summary>
        public const double DELTA = 0.0000001;
        #endregion
    }
}
