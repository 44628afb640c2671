/*
 * Watches the quote and trade connections by heartbeat and reconnects whichever has gone silent.
 * StartHeartBeat creates the connection managers, starts a background thread that runs a check
 * every 5 seconds until AppGlobal.CloseConnectFlag is set, and also runs one check on the calling
 * thread. Each check reconnects a side if no heartbeat reply has been recorded for more than 15
 * seconds, then sends a new heartbeat. Heartbeat replies from the dispatchers refresh the
 * last-reply times and report the side as connected. A successful re-login reloads quotes or trade
 * data.
 */
using BLL.BLLFactory;
using BLL.LoginManager;
using Common.Util;
using System;
using System.Threading;

namespace BLL
{
    public class BLLHeartBeat
    {
        public event Action<bool> OnQuoteConnectStatusChanged;

        public event Action<bool> OnTradeConnectStatusChanged;

        private Thread _thread;

        private int _looperCountForHeartBeat;

        /// <summary>
        /// Starts at DateTime.MinValue, so the first check sees far more than 15 seconds elapsed
        /// and reconnects unless a quote heartbeat reply has already arrived; the same holds for
        /// _dtTradeLast.
        /// </summary>
        private DateTime _dtQuoteLast;

        private DateTime _dtTradeLast;

        private TradeConnectManager _tradeConnectManager;

        private QuoteConnectManager _quoteConnectManager;

        private DataLoadManagerBase _dataLoadManager;

        public Func<bool> OnMessageBox;

        public Action OnOK;

        private bool IsLock;

        /// <summary>
        /// Incremented per trade reconnect attempt and reset to zero on a successful trade login.
        /// </summary>
        private int _tradeReconnectCount = 0;

        public BLLHeartBeat()
        {
            BLLFactory.BLLFactory.ProxyDispatcher.UserDispatcher.OnHeartBeat += OnTradeHeartBeat;
            BLLFactory.BLLFactory.QuoteDispatcher.OnHeartBeat += OnQuoteHeartBeat;
            _looperCountForHeartBeat = 0;
        }

        public void StartHeartBeat()
        {
            // Must run before the thread starts, because every check calls Reconnect on these
            // managers.
            this.InitManager();
            try
            {
                this._thread = new Thread(Run);
                this._thread.IsBackground = true;
                this._thread.Name = "心跳线程";
                this._thread.Start();
                AppGlobal.Logger.Info("BLLHeartBeat.StartHeartBeat[启动心跳线程成功]");

            }
            catch (Exception ex)
            {
                AppGlobal.Logger.Error("BLLHeartBeat.StartHeartBeat[启动心跳线程失败]", ex);
            }
            // Gives an immediate check on the calling thread; the new thread also checks as soon
            // as it starts, so the two can run at about the same time.
            this.HeartBeat();
        }

        private void InitManager() 
        {
            this._tradeConnectManager = new TradeConnectManager();
            this._tradeConnectManager.OnLogin += new Action<bool, string>(OnTradeLogin);
            this._quoteConnectManager = new QuoteConnectManager();
            this._quoteConnectManager.OnLogin += new Action<bool, string>(OnQuoteLogin);
            this._dataLoadManager = new DefaultDataLoadManager();
        }

        private void HeartBeat()
        {
            this.HeartBeatForQuote();
            this.HeartBeatForTrade();
        }

        private void Run()
        {
            while (true)
            {
                // The flag is read once per cycle, so the thread can take up to 5 seconds to exit
                // after it is set.
                if (AppGlobal.CloseConnectFlag)
                {
                    return;
                }
                this.HeartBeat();
                Thread.Sleep(5000);
            }
        }
        /// <summary>
        /// 启动行情心跳检测
        /// </summary>
        private void HeartBeatForQuote()
        {
            // More than 15 seconds of silence is about three missed 5-second cycles.
            if (DateTime.Now.Subtract(this._dtQuoteLast).TotalSeconds > 15)
            {
                AppGlobal.Logger.Info("超时未收到行情心跳包回报，重连行情！");

                if (this._quoteConnectManager.Reconnect())
                {
                    this.NotifyQuoteConnectStatusChanged(true);
                }
                else
                {
                    this.NotifyQuoteConnectStatusChanged(false);
                }
            }
            // The heartbeat is sent on every check, even right after a reconnect; if sending
            // fails, disconnected is reported even when the reconnect above had just reported
            // connected.
            if (!BLLFactory.BLLFactory.QuoteDispatcher.HeartBeat())
            {
                this.NotifyQuoteConnectStatusChanged(false);
            }
        }
        private void OnQuoteHeartBeat()
        {
            // The time is recorded before notifying, so the next check treats the quote connection
            // as live.
            this._dtQuoteLast = DateTime.Now;
            this.NotifyQuoteConnectStatusChanged(true);
        }
        private void NotifyQuoteConnectStatusChanged(bool status)
        {
            if (this.OnQuoteConnectStatusChanged != null)
            {
                this.OnQuoteConnectStatusChanged(status);
            }
        }
        private void OnQuoteLogin(bool isOk, string msg)
        {
            // Only a successful login reloads quotes; failed logins are left for the next timeout
            // to retry.
            if (isOk)
            {
                BLLFactory.BLLFactory.Instance.Quote.Reload();
            }
        }

        /// <summary>
        /// 启动交易心跳检测
        /// </summary>
        private void HeartBeatForTrade()
        {
            if (DateTime.Now.Subtract(this._dtTradeLast).TotalSeconds > 15)
            {
                AppGlobal.Logger.Info("超时未收交易心跳包回报，重连交易！");
                _tradeReconnectCount++;

                if (this._tradeConnectManager.Reconnect())
                {
                    this.NotifyTradeConnectStatusChanged(true);
                }
                else
                {
                    this.NotifyTradeConnectStatusChanged(false);
                }
            }
            if (!BLLFactory.BLLFactory.ProxyDispatcher.UserDispatcher.HeartBeat())
            {
                this.NotifyTradeConnectStatusChanged(false);
            }
        }
        private void OnTradeHeartBeat()
        {
            this._dtTradeLast = DateTime.Now;
            this.NotifyTradeConnectStatusChanged(true);
        }
        private void NotifyTradeConnectStatusChanged(bool status)
        {
            if (this.OnTradeConnectStatusChanged != null)
            {
                this.OnTradeConnectStatusChanged(status);
            }
        }
        private void OnTradeLogin(bool isOk, string msg)
        {
            if (isOk)
            {
                _tradeReconnectCount = 0;
                AppGlobal.Logger.Debug("BLLHeartBeat.OnTradeLogin():交易重登成功");
                // After a trade re-login the data loader fetches the trade data again.
                this._dataLoadManager.LoadDatas();
            }
        }
    }
}
