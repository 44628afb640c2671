/*
 * Watches the quote and trade connections from one background thread that wakes every 5 seconds.
 * On each cycle it checks when the last heartbeat reply arrived on each connection. If more than
 * 15 seconds have passed, it asks the matching connection manager to reconnect; in every case it
 * then sends a new heartbeat on the dispatcher. Reply handlers, subscribed in the constructor,
 * stamp the arrival time and report the connection as up, and each outcome reaches subscribers
 * through the two status events. StartHeartBeat must create the managers before the loop runs, and
 * the loop ends once AppGlobal.CloseConnectFlag is set.
 */
using BLL.LoginManager;
using Common.Struct;
using Common.Util;
using System;
using System.Threading;

namespace BLL
{
    /// <summary>
    /// 心跳业务类
    /// </summary>
    public class BLLHeartBeat
    {
        /// <summary>
        /// 心跳线程
        /// </summary>
        private Thread _thread;

        /// <summary>
        /// 最后一次行情服务器心跳包回报时间
        /// </summary>
        private DateTime _dtQuoteLast = new DateTime();

        /// <summary>
        /// 最后一次交易心跳包回报时间
        /// </summary>
        private DateTime _dtTradeLast = new DateTime();

        /// <summary>
        /// 交易连接管理对象
        /// </summary>
        private TradeConnectManager _tradeConnectManager;

        /// <summary>
        /// 行情连接管理对象
        /// </summary>
        private QuoteConnectManager _quoteConnectManager;

        /// <summary>
        /// 数据加载管理对象
        /// </summary>
        private BLL.LoginManager.DataLoadManagerBase _dataLoadManager;

        /// <summary>
        /// 交易重连次数计数器
        /// </summary>
        private int _reconnectCount = 0;

        /// <summary>
        /// 弹出提示框回调
        /// </summary>
        public Func<bool> OnMessageBox;

        /// <summary>
        /// 提示框确认回调
        /// </summary>
        public Action OnOK;

        #region HTTP

        /// <summary>
        /// 行情连接状态发生变化
        /// </summary>
        public event Action<bool> OnQuoteConnectStatusChanged;
        /// <summary>
        /// 交易连接状态发生变化
        /// </summary>
        public event Action<bool> OnTradeConnectStatusChanged;

        /// <summary>
        /// 构造函数
        /// </summary>
        public BLLHeartBeat()
        {
            // Subscribed here, before StartHeartBeat creates the managers, so replies that arrive
            // early already update the timestamps.
            BLLFactory.ProxyDispatcher.UserDispatcher.OnHeartBeat += OnTradeHeartBeat;
            BLLFactory.QuoteDispatcher.OnHeartBeat += OnQuoteHeartBeat;
        }

        /// <summary>
        /// 启动心跳
        /// </summary>
        /// <returns></returns>
        public void StartHeartBeat()
        {
            // The managers are created before the thread starts because the first cycle uses them.
            // Calling StartHeartBeat again replaces them and starts a second loop thread.
            InitManager();

            try
            {
                _thread = new Thread(Run);
                // A background thread does not keep the process alive on exit.
                _thread.IsBackground = true;
                _thread.Name = "[TH-005]-心跳线程";
                _thread.Start();

                AppGlobal.Logger.Info("BLLHeartBeat.StartHeartBeat[启动心跳线程成功]");
            }
            catch (Exception ex)
            {
                AppGlobal.Logger.Error("BLLHeartBeat.StartHeartBeat[启动心跳线程失败]", ex);
            }
        }

        /// <summary>
        /// 初始化管理对象
        /// </summary>
        private void InitManager()
        {
            //初始化交易连接管理对象
            _tradeConnectManager = new TradeConnectManager();
            // Only the trade manager's login result is watched, and it is used to reset the
            // reconnect counter.
            _tradeConnectManager.OnLogin += OnTradeLogin;
            //初始化行情连接管理类
            _quoteConnectManager = new QuoteConnectManager();
            //初始化数据加载管理类
            _dataLoadManager = new DefaultDataLoadManager();
        }

        /// <summary>
        /// 触发心跳
        /// </summary>
        private void HeartBeat()
        {
            // The quote connection is checked first, so a slow quote reconnect delays the trade
            // check in the same cycle.
            HeartBeatForQuote();

            HeartBeatForTrade();
        }

        /// <summary>
        /// 线程调用执行心跳
        /// </summary>
        private void Run()
        {
            while (true)
            {
                // The flag is checked only between cycles, so shutdown can wait up to one 5-second
                // sleep plus any reconnect already in progress.
                if (AppGlobal.CloseConnectFlag)
                {
                    return;
                }

                HeartBeat();

                Thread.Sleep(5000);
            }
        }

        /// <summary>
        /// 发起行情服务器心跳包
        /// </summary>
        private void HeartBeatForQuote()
        {
            // Both timestamps start at DateTime.MinValue, so the first cycle always exceeds 15
            // seconds and forces a reconnect before any reply is seen. Because the timestamp is
            // not reset here, a reconnect is retried on every cycle until a reply arrives. With
            // 5-second cycles, a lost reply is acted on 15 to 20 seconds after the last one.
            if (DateTime.Now.Subtract(_dtQuoteLast).TotalSeconds > 15)
            {
                AppGlobal.Logger.Info("超时未收到行情心跳包回报，重连行情！");

                // The status reported here is the reconnect result; the heartbeat send below or a
                // later reply can report a different status in the same cycle.
                if (_quoteConnectManager.Reconnect())
                {
                    NotifyQuoteConnectStatusChanged(true);
                }
                else
                {
                    NotifyQuoteConnectStatusChanged(false);
                }
            }

            //继续原有连接继续发心跳
            if (BLLFactory.QuoteDispatcher.HeartBeat() == false)
            {
                // A failed send reports the connection as down but leaves the timestamp alone, so
                // a reconnect still waits for the 15-second rule.
                NotifyQuoteConnectStatusChanged(false);
            }
        }

        /// <summary>
        /// 行情服务器心跳回报
        /// </summary>
        private void OnQuoteHeartBeat()
        {
            // Runs on whatever thread the dispatcher raises replies on.
            _dtQuoteLast = DateTime.Now;
            NotifyQuoteConnectStatusChanged(true);
        }

        /// <summary>
        /// 通知行情连接状态发生变化
        /// </summary>
        /// <param name="status"></param>
        private void NotifyQuoteConnectStatusChanged(bool status)
        {
            // Raised on every check rather than only when the status changes, so subscribers
            // receive repeated identical values.
            if (OnQuoteConnectStatusChanged != null)
                OnQuoteConnectStatusChanged(status);
        }

        /// <summary>
        /// 发起交易服务器心跳包
        /// </summary>
        private void HeartBeatForTrade()
        {
            if (DateTime.Now.Subtract(_dtTradeLast).TotalSeconds > 15)
            {
                AppGlobal.Logger.Info("超时未收交易心跳包回报，重连交易！");
                // Counts trade reconnect attempts; the counter is reset only by a successful trade
                // login.
                _reconnectCount++;
                if (_tradeConnectManager.Reconnect())
                {
                    NotifyTradeConnectStatusChanged(true);
                }
                else
                {
                    NotifyTradeConnectStatusChanged(false);
                }
            }

            //继续原有连接继续发心跳
            if (BLLFactory.ProxyDispatcher.UserDispatcher.HeartBeat() == false)
            {
                NotifyTradeConnectStatusChanged(false);
            }
        }

        /// <summary>
        /// 交易服务器心跳包回报
        /// </summary>
        private void OnTradeHeartBeat()
        {
            // Mirrors the quote handler: stamps the time and reports the trade connection as up.
            _dtTradeLast = DateTime.Now;
            NotifyTradeConnectStatusChanged(true);
        }

        /// <summary>
        /// 通知交易连接状态发生变化
        /// </summary>
        /// <param name="status"></param>
        private void NotifyTradeConnectStatusChanged(bool status)
        {
            if (OnTradeConnectStatusChanged != null)
                OnTradeConnectStatusChanged(status);
        }

        /// <summary>
        /// 交易登陆成功后重置重连计数
        /// </summary>
        /// <param name="isOk"></param>
        /// <param name="msg"></param>
        private void OnTradeLogin(bool isOk, string msg)
        {
            // A failed login leaves the counter unchanged, so attempts keep accumulating until a
            // login succeeds.
            if (isOk)
            {
                _reconnectCount = 0;
                AppGlobal.Logger.Debug("BLLHeartBeat.OnTradeLogin():交易重登成功");
            }
        }
        #endregion
    }
}
