/*
 * Shared constants: file names for server lists, caches and hot keys, two of them format strings
 * taking a user name at {0}; config section names for the quote, trade and K-line servers; a
 * tolerance for treating a double as zero; and one process-wide mutable dictionary.
 */
using System.Collections.Concurrent;

namespace Common.Constant
{
    public static class Constants
    {
        public const string SYSTEM_DIRECTORY = "System";

        // 文件名
        public const string SERVER_CONFIG_FILE_PATH = "PCServerList.ini";
        public const string LOGIN_USER_CACHE_FILE_PATH = "S00001.dll";
        public const string SELF_CHOOSE_INSTRUMENTS_FILE_PATH = "S00002_{0}.dll"; // 用户自选行情缓存, 拼接用户名
        public const string CONDITION_ORDER_FILE_PATH = "S00003_{0}.dll"; // 用户条件单缓存, 拼接用户名
        public const string SETTING_CONFIG_FILE_PATH = "S00004.dll";
        public const string HOT_KEY_FILE_PATH = "Hotkey.cfg";
        public const string HOT_KEY_ORIGINAL_FILE_PATH = "HotKeyOri.cfg";

        // 配置文件section
        public const string SECTION_QUOTE = "行情服务器";
        public const string SECTION_TRADE = "交易服务器";
        public const string SECTION_KDATA = "K线服务器";

        /// <summary>
        /// 系统用来判定0的偏差值
        /// </summary>
        public const double DELTA = 0.0000001;

        /// <summary>
        /// One instance serves the whole process, and ConcurrentDictionary lets several threads add
        /// and read entries without outside locking.
        /// </summary>
        public static ConcurrentDictionary<int, string> MyTheadList = new ConcurrentDictionary<int, string>();
    }
}
