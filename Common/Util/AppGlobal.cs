/*
 * Holds process-wide state as static members. The static constructor sets up a logger once. The
 * data path and the replay setting are recomputed on each read. Other code reads and overwrites
 * the UI and chart defaults. Two lock objects are shared by code that touches the order and
 * position lists. Nothing here synchronizes itself, so the flags and chart selections are plain
 * shared variables, and the last writer wins.
 */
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
                // Rebuilt on every read from the machine-wide common application data folder; the
                // result always ends in a backslash, so callers can append a file name directly.
                return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Futures\";
            }
        }

        static AppGlobal()
        {
            // Runs once before the first use of any member, so Logger is already set and at Debug
            // level before anything can log through it.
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
                // Read from the app settings on each access; a missing or empty value gives 0,
                // while text that is not an integer makes int.Parse throw FormatException.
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

        /// <summary>
        /// 付费指标功能已上线:指标需购买(天数大于0)才能使用
        /// </summary>
        public static bool ParaBuyFinished { get; set; } = true;

        /// <summary>
        /// 自定义页面分割功能已上线,及其按钮是否显示在工具栏上
        /// </summary>
        public static bool SplitFinished { get; set; } = true;
        public static bool SplitShowInToolBar { get; set; } = true;

        /// <summary>
        /// 自定义页面变化时自动保存
        /// </summary>
        public static bool SplitAutoSave { get; set; } = true;

        /// <summary>
        /// 工具栏显示10分钟K线
        /// </summary>
        public static bool ShowM10KLine { get; set; } = true;

        /// <summary>
        /// 屏幕缩放比例(设备像素/逻辑像素),K线画图与鼠标定位用
        /// </summary>
        public static double M11 { get; set; } = 1;

        /// <summary>
        /// 主图指标及三个分图的指标
        /// </summary>
        public static Common.Enum.EnumPara MainChartPara { get; set; } = Common.Enum.EnumPara.MA;
        /// <summary>
        /// The three sub-chart defaults start as VOL, MACD and VOL, so charts A and C open with the
        /// same indicator until one of them is changed.
        /// </summary>
        public static Common.Enum.EnumPara GroupChartAPara { get; set; } = Common.Enum.EnumPara.VOL;
        public static Common.Enum.EnumPara GroupChartBPara { get; set; } = Common.Enum.EnumPara.MACD;
        public static Common.Enum.EnumPara GroupChartCPara { get; set; } = Common.Enum.EnumPara.VOL;

        /// <summary>
        /// 当前选中的图(MainChart、ChartGroupA/B/C),是否选中了指标线或画线,右键菜单期间锁定画线的选中
        /// </summary>
        public static string SelectedChart { get; set; }
        public static bool SelectedPara { get; set; }
        public static bool SelectedDrawLine { get; set; }
        public static bool LockSelectDraw { get; set; }

        /// <summary>
        /// 交易区的默认高度和最小高度
        /// </summary>
        public static double DealViewHeight { get; set; } = 300;
        /// <summary>
        /// The minimum of 260 sits below the default of 300, so the deal view starts 40 above its
        /// lower limit.
        /// </summary>
        public static double DealViewMinHeight { get; set; } = 260;
    }
}
