using System;
using LogHelper;
using System.Configuration;

namespace Common.Util
{
    /// <summary>
    /// 当前应用程序的信息
    /// </summary>
    public static class AppGlobal
    {
        /// <summary>
        /// 获取程序的日志记录
        /// </summary>
        public static LogHelper.ILogger Logger { get; private set; }

        /// <summary>
        /// 程序存储相关配置及数据的目录
        /// </summary>
        public static string ApplicationDataPath
        {
            get
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Futures\";
            }
        }

        static AppGlobal()
        {
            Logger = LogHelper.LogHelperFactory.Logger;
            Logger.LogLevel = LogLevel.Debug;
        }

        /// <summary>
        /// 历史行情的播放倍数
        /// </summary>
        public static int QuoteSimuTimes
        {
            get
            {
                string val = ConfigurationManager.AppSettings["QuoteSimuTimes"];
                if (string.IsNullOrEmpty(val))
                {
                    return 0;
                }
                return int.Parse(val);
            }
        }

        /// <summary>
        /// K线Webservice地址
        /// </summary>
        public static string KDataWebServiceHost { get; set; }

        /// <summary>
        /// 确认标志
        /// </summary>
        public static bool ConfirmFlag { get; set; }

        /// <summary>
        /// 关闭连接标志
        /// </summary>
        public static bool CloseConnectFlag { get; set; }

        /// <summary>
        /// 委托单列表锁
        /// </summary>
        public static readonly object TrustOrderListLock = new object();

        /// <summary>
        /// 持仓列表锁
        /// </summary>
        public static readonly object PositionLock = new object();
    }
}
