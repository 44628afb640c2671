/*
 * Takes response packages from the quote link, decodes each by command code and raises a matching
 * event, and also builds and sends the matching requests through ProxyClient. Dispatch puts
 * tick-history replies on a queue capped at 100 that has its own background thread, and puts every
 * other package on an uncapped queue drained by a second thread. Both threads call HandlePackage,
 * so every event handler runs on one of those two threads and never on the caller of Dispatch.
 * Replies are decoded in three ways: fixed-size network-order structs checked by length, a tagged
 * incremental market-data format merged into records held by DispatcherCache, and JSON whose
 * payload is a comma-separated string read by position.
 */
using Common;
using Common.Constant;
using Entity.Struct;
using ServiceProxy;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Common.Struct;
using Common.Enum;
using Common.Util;
using System.Text;
using System.Net;
using CustomDelegates;
using System.Runtime.Serialization.Json;
using System.IO;
using Common.Model;
using Common.DataConverter;
namespace ServiceController.Dispatcher
{
    /// <summary>
    /// Each queue is guarded by its own lock and paired with its own AutoResetEvent, which wakes
    /// that queue's worker thread when a package arrives.
    /// </summary>
    public class QuoteDispatcher : IDispatcher
    {
        /// <summary>
        /// Raised by TrySpeedResult with the host-order integer taken from a 4-byte reply body.
        /// </summary>
        public event Action<int> OnTrySpeed;
        /// <summary>
        /// LoginResult raises this, and it always passes ERR_NOERROR together with the user struct
        /// decoded from the body.
        /// </summary>
        public event Action<EnumErrorCode, ProtoBody_User> OnLogin;
        public event Action<EnumErrorCode> OnModifyPassword;
        public event Action OnHeartBeat;
        public event OnRegisterQuoteResultHandler OnRegisterQuoteResult;
        public event OnUnRegisterQuoteResultHandler OnUnRegisterQuoteResult;
        /// <summary>
        /// Raised with full records by MarketDataResult and TickDataResult, and with merged records
        /// by MarketDataPartResult.
        /// </summary>
        public event OnMarketDataHandler OnMarketData;
        /// <summary>
        /// The head carries contract, goods, period and index from the JSON reply; the list holds
        /// one bar for each kline string that parsed.
        /// </summary>
        public event Action<T_KDataHead, List<T_KData>> OnKData;
        public event Action<T_TickDataHead, List<T_TickData>> OnTickData;

        /// <summary>
        /// Raised with QUOTELINK as the link type, so subscribers shared with other links can tell
        /// this source apart.
        /// </summary>
        public event Action<EnumHedgeAccountLoginStatus, EnumLinkType> OnMainAccountLoginStatus;
        public event Action<EnumErrorCode, EnumLinkType> OnMainAccountLogin;

        /// <summary>
        /// Created once in the constructor, which passes this dispatcher to it. Every request
        /// method in the class sends through it.
        /// </summary>
        public ProxyClient ProxyClient { get; private set; }
        /// <summary>
        /// Holds every package that is not a tick-history reply. The 100 passed in is only the
        /// initial capacity, so this queue grows without limit. Access it only under _locker.
        /// </summary>
        private readonly Queue<Package> _pkgQueue = new Queue<Package>(100);
        /// <summary>
        /// 单独启用一个线程接收行情及Tick历史数据，
        /// 这样做的目的在于防止行情数据数量过大时，影响到其它业务
        /// </summary>
        private readonly Queue<Package> _quoteQueue = new Queue<Package>(100);
        /// <summary>
        /// Guards _pkgQueue. It is held only for the enqueue or dequeue itself, never while a
        /// package is decoded.
        /// </summary>
        private readonly object _locker = new object();
        /// <summary>
        /// Guards _quoteQueue and packageCount.
        /// </summary>
        private readonly object _quoteLocker = new object();
        /// <summary>
        /// Stays signalled until one waiter consumes it. So a Set that lands after Run finds the
        /// queue empty but before Run calls WaitOne is not lost: the WaitOne returns at once.
        /// </summary>
        private EventWaitHandle _wh = new AutoResetEvent(false);
        private EventWaitHandle _quoteWh = new AutoResetEvent(false);
        private Thread _workingThread;
        private Thread _quoteThread;

        private readonly Dictionary<int, Tuple<T_KDataHead, List<T_KData>>> kDataMap = new Dictionary<int, Tuple<T_KDataHead, List<T_KData>>>();
        Dictionary<string, List<T_KData>> temps = new Dictionary<string, List<T_KData>>();
        private readonly Dictionary<int, Tuple<T_TickDataHead, List<T_TickData>>> tickDataMap = new Dictionary<int, Tuple<T_TickDataHead, List<T_TickData>>>();

        /// <summary>
        /// Counts every tick-history package handed to Dispatch, including the ones dropped because
        /// the queue was full.
        /// </summary>
        private int packageCount = 0;
        private int tickDataResultCount = 0;

        /// <summary>
        /// Only TickDataResult uses this shared serializer. Dispatch routes tick replies only to
        /// _quoteQueue, so only the quote thread ever calls it.
        /// </summary>
        DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(ResponseTick));
        /// <summary>
        /// Both worker threads start here and loop forever. They are background threads, so they do
        /// not keep the process alive at shutdown.
        /// </summary>
        public QuoteDispatcher()
        {
            ProxyClient = new ProxyClient("行情", this);

            // Run drains _pkgQueue.
            _workingThread = new Thread(Run);
            _workingThread.Name = "行情工作线程";
            _workingThread.IsBackground = true;
            _workingThread.Start();

            // RunQuote drains _quoteQueue.
            _quoteThread = new Thread(RunQuote);
            _quoteThread.Name = "行情回报线程";
            _quoteThread.IsBackground = true;
            _quoteThread.Start();
        }

        /// <summary>
        /// Routes by command code alone. CMD_R_ReqTickMarketData goes to the capped quote queue,
        /// and everything else goes to the main queue. Each branch wakes only its own worker
        /// thread.
        /// </summary>
        public void Dispatch(Package package)
        {
            if (package.CommandCode == (int)EnumCommandCode.CMD_R_ReqTickMarketData)
            {
                lock (_quoteLocker)
                {
                    packageCount++;
                    // Logs the counters once every 1000 tick packages, for example at the 1000th,
                    // 2000th and so on.
                    if (packageCount % 1000 == 0)
                    {
                        AppGlobal.Logger.Info($"{DateTime.Now.ToString("HH:mm:ss fff")}  QuotePackage总数：{packageCount}  QuoteQueue总数：{_quoteQueue.Count}  TickDataResult总数：{tickDataResultCount}");
                    }
                    // Keeps the quote queue at 100 or fewer. When 100 packages are already
                    // waiting, a new one is discarded without notice but has still been counted.
                    // For example, with 100 queued the 101st package raises packageCount but never
                    // reaches TickDataResult.
                    if (_quoteQueue.Count < 100)
                        _quoteQueue.Enqueue(package);
                }

                // Called outside the lock, even when the package was dropped. A spare signal only
                // makes RunQuote find the queue empty and wait again.
                _quoteWh.Set();
            }
            else
            {
                lock (_locker)
                {
                    _pkgQueue.Enqueue(package);
                }

                // Set after the lock is released, so the woken thread does not block at once on
                // _locker.
                _wh.Set();
            }
        }

        /// <summary>
        /// Handles one package per pass. It dequeues under the lock and decodes outside it, so
        /// Dispatch can keep enqueuing while a slow handler runs. It sleeps on _wh only when the
        /// queue is empty.
        /// </summary>
        private void Run()
        {
            while (true)
            {
                try
                {
                    Package package = null;
                    lock (_locker)
                    {
                        if (_pkgQueue.Count > 0)
                        {
                            package = _pkgQueue.Dequeue();
                        }
                    }

                    // A null package means the queue was empty at this moment, not that a null was
                    // queued.
                    if (package != null)
                    {
                        HandlePackage(package);
                    }
                    else
                    {
                        // Each wake-up leads to at least one more check of the queue, so a single
                        // Set can be followed by several dequeues before the next wait.
                        _wh.WaitOne();
                    }
                }
                catch
                {
                    AppGlobal.Logger.Error("----- ----- ----- ----- 行情工作线程异常");
                }
            }
        }

        /// <summary>
        /// Same loop as Run, but over _quoteQueue and _quoteWh, so heavy tick traffic is decoded on
        /// its own thread and does not hold up the other replies.
        /// </summary>
        private void RunQuote()
        {
            while (true)
            {
                try
                {
                    Package package = null;
                    lock (_quoteLocker)
                    {
                        if (_quoteQueue.Count > 0)
                        {
                            package = _quoteQueue.Dequeue();
                        }
                    }

                    if (package != null)
                    {
                        HandlePackage(package);
                    }
                    else
                    {
                        _quoteWh.WaitOne();
                    }
                }
                catch
                {
                    AppGlobal.Logger.Error("----- ----- ----- ----- 行情回报工作线程异常");
                }
            }
        }

        /// <summary>
        /// Picks the decoder by command code. Codes with no case fall to default and are dropped
        /// without logging. The TestSubQryPart case returns instead of breaking, which has the same
        /// effect because nothing follows the switch.
        /// </summary>
        private void HandlePackage(Package package)
        {
            int commandCode = package.CommandCode;
            var protoBody = package.Body;
            switch ((EnumCommandCode)commandCode)
            {
                #region Proxy
                case EnumCommandCode.CMD_R_TrySpeed:
                    TrySpeedResult(protoBody);
                    break;
                case EnumCommandCode.CMD_R_Login:
                    HeartBeatResult(protoBody);
                    break;
                case EnumCommandCode.CMD_R_HeartBeat:
                    LoginResult(protoBody);
                    break;
                case EnumCommandCode.CMD_R_RegisterQuote:
                    RegisterQuoteResult(protoBody);
                    break;
                case EnumCommandCode.CMD_R_UnRegisterQuote:
                    UnRegisterQuoteResult(protoBody);
                    break;
                case EnumCommandCode.CMD_R_TestSubQry:
                    MarketDataResult(protoBody);
                    break;
                // Only the two history replies receive package.SequenceNo. Every other decoder
                // gets just the body.
                case EnumCommandCode.CMD_R_ReqDayMarketData:
                    KDataResult(package.SequenceNo, protoBody);
                    break;
                case EnumCommandCode.CMD_R_ReqTickMarketData:
                    TickDataResult(package.SequenceNo, protoBody);
                    break;
                case EnumCommandCode.CMD_R_TestSubQryPart:
                    // Incremental market-data update. It is merged into the cached record for its
                    // instrument instead of being decoded as a full struct.
                    MarketDataPartResult(protoBody);
                    return;
                #endregion

                // These two cases decode a single 4-byte status or error code and report it with
                // QUOTELINK.
                case EnumCommandCode.CMD_R_GetMainAccountLoginStatus:
                    {
                        GetMainAccountLoginStatusResult(protoBody);
                        break;
                    }
                case EnumCommandCode.CMD_R_LoginMainAccount:
                    {
                        LoginMainAccountResult(protoBody);
                        break;
                    }
                default:
                    break;
            }
        }
        #region TrySpeed
        /// <summary>
        /// Sends an empty body with sequence number 0. The reply comes back through TrySpeedResult.
        /// </summary>
        public void TrySpeed()
        {
            var protoBody = (new byte[0]);
            this.ProxyClient.SendProtoBody((int)EnumCommandCode.CMD_R_TrySpeed, protoBody, 0);
        }
        /// <summary>
        /// Expects exactly 4 bytes holding one network-order integer. For example, 00 00 00 64
        /// becomes 100 and is passed to OnTrySpeed. Any other length is logged as an error, and no
        /// event is raised.
        /// </summary>
        private void TrySpeedResult(byte[] protoBody)
        {
            if (protoBody.Length != 4)
            {
                AppGlobal.Logger.Error("QuoteDispatcher.TrySpeedResult()", new Exception("登录回报，包体长度不对"));
            }
            else
            {
                int speed = ProxyDataConverter.NetBytesToHostInt32(protoBody);
                if (this.OnTrySpeed != null)
                {
                    this.OnTrySpeed(speed);
                }
            }
        }
        #endregion

        /// <summary>
        /// Serializes the request struct to network-order bytes. The reply to this command is
        /// handled by MarketDataResult.
        /// </summary>
        public void TestSubQry(ProtoBody_QuoteSub loginReq)
        {
            var protoBody = ProxyDataConverter.HostTToNetBytes(loginReq);
            this.ProxyClient.SendProtoBody((int)EnumCommandCode.CMD_R_TestSubQry, protoBody, 0);
        }
        #region Login

        /// <summary>
        /// Serializes the request struct to network-order bytes and sends it with sequence number
        /// 0.
        /// </summary>
        public void Login(ProtoBody_LoginReq loginReq)
        {
            var protoBody = ProxyDataConverter.HostTToNetBytes(loginReq);
            this.ProxyClient.SendProtoBody((int)EnumCommandCode.CMD_R_Login, protoBody, 0);
        }

        /// <summary>
        /// The body is not length-checked here; it goes straight to NetBytesToHostT for
        /// ProtoBody_User. The error code passed to OnLogin is a constant, not read from the body.
        /// </summary>
        private void LoginResult(byte[] protoBody)
        {

            ProtoBody_User user = ProxyDataConverter.NetBytesToHostT<ProtoBody_User>(protoBody);
            if (this.OnLogin != null)
            {
                this.OnLogin(EnumErrorCode.ERR_NOERROR, user);
            }
        }
        #endregion
        #region HeartBeat
        /// <summary>
        /// Returns SendProtoBody's result, so the caller learns whether the send call succeeded,
        /// not whether a reply arrived. The body is empty.
        /// </summary>
        public bool HeartBeat()
        {
            return ProxyClient.SendProtoBody((int)EnumCommandCode.CMD_R_Login, (new byte[0]), 0);
        }
        /// <summary>
        /// Raises OnHeartBeat first, then decodes the same body as a user and raises OnLogin.
        /// Subscribers to both events see the heartbeat before the login result.
        /// </summary>
        private void HeartBeatResult(byte[] protoBody)
        {
            if (OnHeartBeat != null)
            {
                OnHeartBeat();
            }
            this.LoginResult(protoBody);
        }
        #endregion

        #region RegisterQuote
        /// <summary>
        /// 注册行情
        /// </summary>
        /// <param name="instrumentIds">合约ID列表，不可为空</param>
        public void RegisterQuote(List<int> instrumentIds)
        {
            // Each instrument id becomes a network-order 32-bit integer in the body.
            var protoBody = ProxyDataConverter.HostListInt32ToNetBytes(instrumentIds);
            ProxyClient.SendProtoBody(66828, protoBody, 0);
        }
        /// <summary>
        /// Accepts a body whose length is a whole multiple of the result struct's marshalled size,
        /// and decodes one result per struct-sized slice. A body three structs long yields three
        /// results. An empty body also passes the check, because 0 is a multiple of any size.
        /// </summary>
        private void RegisterQuoteResult(byte[] protoBody)
        {
            int structSize = Marshal.SizeOf(typeof(ProtoBody_RegisterQuoteResult));
            // A partial trailing struct fails this check, and the whole reply is logged and
            // dropped rather than cut short.
            if (protoBody.Length % structSize == 0)
            {
                List<ProtoBody_RegisterQuoteResult> protoBody_RegisterQuoteResult = ProxyDataConverter.NetBytesToHostListT<ProtoBody_RegisterQuoteResult>(protoBody);
                if (this.OnRegisterQuoteResult != null)
                {
                    this.OnRegisterQuoteResult(protoBody_RegisterQuoteResult);
                }
            }
            else
            {
                AppGlobal.Logger.Error("QuoteDispatcher.RegisterQuoteResult()", new Exception("注册行情回报，包体长度不对"));
            }
        }
        #endregion

        #region UnRegisterQuote
        /// <summary>
        /// 注销行情订阅
        /// </summary>
        /// <param name="instrumentIds">合约ID列表，不可为空</param>
        public void UnRegisterQuote(List<int> instrumentIds)
        {
            // Same body layout as RegisterQuote: one network-order integer per instrument id.
            var protoBody = ProxyDataConverter.HostListInt32ToNetBytes(instrumentIds);
            ProxyClient.SendProtoBody((int)EnumCommandCode.CMD_R_UnRegisterQuote, protoBody, 0);
        }
        /// <summary>
        /// Decodes with the same struct and the same length rule as RegisterQuoteResult, but raises
        /// OnUnRegisterQuoteResult.
        /// </summary>
        private void UnRegisterQuoteResult(byte[] protoBody)
        {
            int structSize = Marshal.SizeOf(typeof(ProtoBody_RegisterQuoteResult));
            if (protoBody.Length % structSize == 0)
            {
                List<ProtoBody_RegisterQuoteResult> protoBody_RegisterQuoteResult = ProxyDataConverter.NetBytesToHostListT<ProtoBody_RegisterQuoteResult>(protoBody);
                if (this.OnUnRegisterQuoteResult != null)
                {
                    this.OnUnRegisterQuoteResult(protoBody_RegisterQuoteResult);
                }
            }
            else
            {
                AppGlobal.Logger.Error("QuoteDispatcher.UnRegisterQuoteResult()", new Exception("注销行情回报，包体长度不对"));
            }
        }
        #endregion

        #region MarketData
        /// <summary>
        /// Only a body exactly one ProtoBody_MarketData long is decoded. Shorter or longer bodies
        /// are logged, and nothing is raised.
        /// </summary>
        private void MarketDataResult(byte[] protoBody)
        {
            int structSize = Marshal.SizeOf(typeof(ProtoBody_MarketData));
            if (protoBody.Length == structSize)
            {
                ProtoBody_MarketData protoBody_MarketData = ProxyDataConverter.NetBytesToHostT<ProtoBody_MarketData>(protoBody);
                if (this.OnMarketData != null)
                {
                    this.OnMarketData(protoBody_MarketData);
                }
            }
            else
            {
                AppGlobal.Logger.Error("QuoteDispatcher.MarketDataResult()", new Exception("行情回报，包体长度不对"));
            }
        }

        /// <summary>
        /// The body is a 4-byte network-order instrument id followed by entries. Each entry is a
        /// one-byte type tag, then a value: 4-byte network-order ints for volumes and open
        /// interest, 8-byte doubles for prices, or 24 bytes of text for UpdateTime. Each entry
        /// overwrites one field of the cached record. The record is stored and raised at the end
        /// only when its last price is positive.
        /// </summary>
        private void MarketDataPartResult(byte[] protoBody)
        {
            int pos = 0;
            // A body shorter than 4 bytes makes BitConverter throw here, and the exception reaches
            // Run's catch.
            int instrumentId = BitConverter.ToInt32(protoBody, pos);
            instrumentId = IPAddress.NetworkToHostOrder(instrumentId);
            pos += 4;
            // A zero or negative id makes the whole package ignored: nothing is cached or raised.
            if (instrumentId > 0)
            {
                // Fields not named in this package keep whatever value the record returned from
                // getMarketData already holds, so one update can carry a single changed field.
                var protoBody_MarketData = DispatcherCache.getMarketData(instrumentId);
                // 正常的行情，不会超过200次，200纯粹是为了防止死循环
                for (int i = 0; i < 200; i++)
                {
                    // Normal exit: every byte of the body has been consumed.
                    if (protoBody.Length <= pos)
                        break;
                    // 数据类型
                    byte dataType = protoBody[pos];
                    // pos now points at the value that belongs to the tag just read. A tag
                    // matching no branch below consumes only this one byte, so the next byte is
                    // read as a new tag.
                    pos++;
                    if (dataType == (byte)EnumMarketDataEntryType.Numerical)
                    {
                        // Stops at a truncated value rather than reading past the end. For
                        // example, with a 10-byte body and pos 7, 7 + 4 = 11 > 10, so the loop
                        // breaks and the fields read so far are kept.
                        if (protoBody.Length < pos + 4)
                        {
                            break;
                        }
                        // Integer values are sent in network byte order, so each one is swapped to
                        // host order before it is stored.
                        int _CurVolume = BitConverter.ToInt32(protoBody, pos);
                        _CurVolume = IPAddress.NetworkToHostOrder(_CurVolume);
                        protoBody_MarketData.curVolume = _CurVolume;
                        pos += 4;
                    }
                    else if (dataType == (byte)EnumMarketDataEntryType.LastPrice)
                    {
                        if (protoBody.Length < pos + 8)
                        {
                            break;
                        }
                        // Price values are read with BitConverter directly. Unlike the integers,
                        // no byte-order swap is applied.
                        protoBody_MarketData.lastPrice = BitConverter.ToDouble(protoBody, pos);
                        pos += 8;
                    }
                    else if (dataType == (byte)EnumMarketDataEntryType.AskPrice1)
                    {
                        if (protoBody.Length < pos + 8)
                        {
                            break;
                        }
                        protoBody_MarketData.askPrice1 = BitConverter.ToDouble(protoBody, pos);
                        pos += 8;
                    }
                    else if (dataType == (byte)EnumMarketDataEntryType.AskPrice2)
                    {
                        if (protoBody.Length < pos + 8)
                        {
                            break;
                        }
                        protoBody_MarketData.askPrice2 = BitConverter.ToDouble(protoBody, pos);
                        pos += 8;
                    }
                    else if (dataType == (byte)EnumMarketDataEntryType.AskPrice3)
                    {
                        if (protoBody.Length < pos + 8)
                        {
                            break;
                        }
                        protoBody_MarketData.askPrice3 = BitConverter.ToDouble(protoBody, pos);
                        pos += 8;
                    }
                    else if (dataType == (byte)EnumMarketDataEntryType.AskPrice4)
                    {
                        if (protoBody.Length < pos + 8)
                        {
                            break;
                        }
                        protoBody_MarketData.askPrice4 = BitConverter.ToDouble(protoBody, pos);
                        pos += 8;
                    }
                    else if (dataType == (byte)EnumMarketDataEntryType.AskPrice5)
                    {
                        if (protoBody.Length < pos + 8)
                        {
                            break;
                        }
                        protoBody_MarketData.askPrice5 = BitConverter.ToDouble(protoBody, pos);
                        pos += 8;
                    }
                    else if (dataType == (byte)EnumMarketDataEntryType.AskPrice6)
                    {
                        if (protoBody.Length < pos + 8)
                        {
                            break;
                        }
                        protoBody_MarketData.askPrice6 = BitConverter.ToDouble(protoBody, pos);
                        pos += 8;
                    }
                    else if (dataType == (byte)EnumMarketDataEntryType.AskPrice7)
                    {
                        if (protoBody.Length < pos + 8)
                        {
                            break;
                        }
                        protoBody_MarketData.askPrice7 = BitConverter.ToDouble(protoBody, pos);
                        pos += 8;
                    }
                    else if (dataType == (byte)EnumMarketDataEntryType.AskPrice8)
                    {
                        if (protoBody.Length < pos + 8)
                        {
                            break;
                        }
                        protoBody_MarketData.askPrice8 = BitConverter.ToDouble(protoBody, pos);
                        pos += 8;
                    }
                    else if (dataType == (byte)EnumMarketDataEntryType.AskPrice9)
                    {
                        if (protoBody.Length < pos + 8)
                        {
                            break;
                        }
                        protoBody_MarketData.askPrice9 = BitConverter.ToDouble(protoBody, pos);
                        pos += 8;
                    }
                    else if (dataType == (byte)EnumMarketDataEntryType.AskPrice10)
                    {
                        if (protoBody.Length < pos + 8)
                        {
                            break;
                        }
                        protoBody_MarketData.askPrice10 = BitConverter.ToDouble(protoBody, pos);
                        pos += 8;
                    }
                    else if (dataType == (byte)EnumMarketDataEntryType.BidPrice1)
                    {
                        if (protoBody.Length < pos + 8)
                        {
                            break;
                        }
                        protoBody_MarketData.bidPrice1 = BitConverter.ToDouble(protoBody, pos);
                        pos += 8;
                    }
                    else if (dataType == (byte)EnumMarketDataEntryType.BidPrice2)
                    {
                        if (protoBody.Length < pos + 8)
                        {
                            break;
                        }
                        protoBody_MarketData.bidPrice2 = BitConverter.ToDouble(protoBody, pos);
                        pos += 8;
                    }
                    else if (dataType == (byte)EnumMarketDataEntryType.BidPrice3)
                    {
                        if (protoBody.Length < pos + 8)
                        {
                            break;
                        }
                        protoBody_MarketData.bidPrice3 = BitConverter.ToDouble(protoBody, pos);
                        pos += 8;
                    }
                    else if (dataType == (byte)EnumMarketDataEntryType.BidPrice4)
                    {
                        if (protoBody.Length < pos + 8)
                        {
                            break;
                        }
                        protoBody_MarketData.bidPrice4 = BitConverter.ToDouble(protoBody, pos);
                        pos += 8;
                    }
                    else if (dataType == (byte)EnumMarketDataEntryType.BidPrice5)
                    {
                        if (protoBody.Length < pos + 8)
                        {
                            break;
                        }
                        protoBody_MarketData.bidPrice5 = BitConverter.ToDouble(protoBody, pos);
                        pos += 8;
                    }
                    else if (dataType == (byte)EnumMarketDataEntryType.BidPrice6)
                    {
                        if (protoBody.Length < pos + 8)
                        {
                            break;
                        }
                        protoBody_MarketData.bidPrice6 = BitConverter.ToDouble(protoBody, pos);
                        pos += 8;
                    }
                    else if (dataType == (byte)EnumMarketDataEntryType.BidPrice7)
                    {
                        if (protoBody.Length < pos + 8)
                        {
                            break;
                        }
                        protoBody_MarketData.bidPrice7 = BitConverter.ToDouble(protoBody, pos);
                        pos += 8;
                    }
                    else if (dataType == (byte)EnumMarketDataEntryType.BidPrice8)
                    {
                        if (protoBody.Length < pos + 8)
                        {
                            break;
                        }
                        protoBody_MarketData.bidPrice8 = BitConverter.ToDouble(protoBody, pos);
                        pos += 8;
                    }
                    else if (dataType == (byte)EnumMarketDataEntryType.BidPrice9)
                    {
                        if (protoBody.Length < pos + 8)
                        {
                            break;
                        }
                        protoBody_MarketData.bidPrice9 = BitConverter.ToDouble(protoBody, pos);
                        pos += 8;
                    }
                    else if (dataType == (byte)EnumMarketDataEntryType.BidPrice10)
                    {
                        if (protoBody.Length < pos + 8)
                        {
                            break;
                        }
                        protoBody_MarketData.bidPrice10 = BitConverter.ToDouble(protoBody, pos);
                        pos += 8;
                    }
                    else if (dataType == (byte)EnumMarketDataEntryType.PreSettlementPrice)
                    {
                        if (protoBody.Length < pos + 8)
                        {
                            break;
                        }
                        protoBody_MarketData.preSettlementPrice = BitConverter.ToDouble(protoBody, pos);
                        pos += 8;
                    }
                    else if (dataType == (byte)EnumMarketDataEntryType.PreClosePrice)
                    {
                        if (protoBody.Length < pos + 8)
                        {
                            break;
                        }
                        protoBody_MarketData.preClosePrice = BitConverter.ToDouble(protoBody, pos);
                        pos += 8;
                    }
                    else if (dataType == (byte)EnumMarketDataEntryType.OpenPrice)
                    {
                        if (protoBody.Length < pos + 8)
                        {
                            break;
                        }
                        protoBody_MarketData.openPrice = BitConverter.ToDouble(protoBody, pos);
                        pos += 8;
                    }
                    else if (dataType == (byte)EnumMarketDataEntryType.HighestPrice)
                    {
                        if (protoBody.Length < pos + 8)
                        {
                            break;
                        }
                        protoBody_MarketData.highestPrice = BitConverter.ToDouble(protoBody, pos);
                        pos += 8;
                    }
                    else if (dataType == (byte)EnumMarketDataEntryType.LowestPrice)
                    {
                        if (protoBody.Length < pos + 8)
                        {
                            break;
                        }
                        protoBody_MarketData.lowestPrice = BitConverter.ToDouble(protoBody, pos);
                        pos += 8;
                    }
                    else if (dataType == (byte)EnumMarketDataEntryType.CurTurnOver)
                    {
                        if (protoBody.Length < pos + 8)
                        {
                            break;
                        }
                        protoBody_MarketData.curTurnOver = BitConverter.ToDouble(protoBody, pos);
                        pos += 8;
                    }
                    else if (dataType == (byte)EnumMarketDataEntryType.TurnOver)
                    {
                        if (protoBody.Length < pos + 8)
                        {
                            break;
                        }
                        protoBody_MarketData.turnOver = BitConverter.ToDouble(protoBody, pos);
                        pos += 8;
                    }
                    else if (dataType == (byte)EnumMarketDataEntryType.ClosePrice)
                    {
                        if (protoBody.Length < pos + 8)
                        {
                            break;
                        }
                        protoBody_MarketData.closePrice = BitConverter.ToDouble(protoBody, pos);
                        pos += 8;
                    }
                    else if (dataType == (byte)EnumMarketDataEntryType.SettlementPrice)
                    {
                        if (protoBody.Length < pos + 8)
                        {
                            break;
                        }
                        protoBody_MarketData.settlementPrice = BitConverter.ToDouble(protoBody, pos);
                        pos += 8;
                    }
                    else if (dataType == (byte)EnumMarketDataEntryType.UpperLimitPrice)
                    {
                        if (protoBody.Length < pos + 8)
                        {
                            break;
                        }
                        protoBody_MarketData.upperLimitPrice = BitConverter.ToDouble(protoBody, pos);
                        pos += 8;
                    }
                    else if (dataType == (byte)EnumMarketDataEntryType.LowerLimitPrice)
                    {
                        if (protoBody.Length < pos + 8)
                        {
                            break;
                        }
                        protoBody_MarketData.lowerLimitPrice = BitConverter.ToDouble(protoBody, pos);
                        pos += 8;
                    }
                    else if (dataType == (byte)EnumMarketDataEntryType.AveragePrice)
                    {
                        if (protoBody.Length < pos + 8)
                        {
                            break;
                        }
                        protoBody_MarketData.averagePrice = BitConverter.ToDouble(protoBody, pos);
                        pos += 8;
                    }
                    else if (dataType == (byte)EnumMarketDataEntryType.AskVolume1)
                    {
                        if (protoBody.Length < pos + 4)
                        {
                            break;
                        }
                        int _AskVolume1 = BitConverter.ToInt32(protoBody, pos);
                        _AskVolume1 = IPAddress.NetworkToHostOrder(_AskVolume1);
                        protoBody_MarketData.askVolume1 = _AskVolume1;
                        pos += 4;
                    }
                    else if (dataType == (byte)EnumMarketDataEntryType.AskVolume2)
                    {
                        if (protoBody.Length < pos + 4)
                        {
                            break;
                        }
                        int _AskVolume2 = BitConverter.ToInt32(protoBody, pos);
                        _AskVolume2 = IPAddress.NetworkToHostOrder(_AskVolume2);
                        protoBody_MarketData.askVolume2 = _AskVolume2;
                        pos += 4;
                    }
                    else if (dataType == (byte)EnumMarketDataEntryType.AskVolume3)
                    {
                        if (protoBody.Length < pos + 4)
                        {
                            break;
                        }
                        int _AskVolume3 = BitConverter.ToInt32(protoBody, pos);
                        _AskVolume3 = IPAddress.NetworkToHostOrder(_AskVolume3);
                        protoBody_MarketData.askVolume3 = _AskVolume3;
                        pos += 4;
                    }
                    else if (dataType == (byte)EnumMarketDataEntryType.AskVolume4)
                    {
                        if (protoBody.Length < pos + 4)
                        {
                            break;
                        }
                        int _AskVolume4 = BitConverter.ToInt32(protoBody, pos);
                        _AskVolume4 = IPAddress.NetworkToHostOrder(_AskVolume4);
                        protoBody_MarketData.askVolume4 = _AskVolume4;
                        pos += 4;
                    }
                    else if (dataType == (byte)EnumMarketDataEntryType.AskVolume5)
                    {
                        if (protoBody.Length < pos + 4)
                        {
                            break;
                        }
                        int _AskVolume5 = BitConverter.ToInt32(protoBody, pos);
                        _AskVolume5 = IPAddress.NetworkToHostOrder(_AskVolume5);
                        protoBody_MarketData.askVolume5 = _AskVolume5;
                        pos += 4;
                    }
                    else if (dataType == (byte)EnumMarketDataEntryType.AskVolume6)
                    {
                        if (protoBody.Length < pos + 4)
                        {
                            break;
                        }
                        int _AskVolume6 = BitConverter.ToInt32(protoBody, pos);
                        _AskVolume6 = IPAddress.NetworkToHostOrder(_AskVolume6);
                        protoBody_MarketData.askVolume6 = _AskVolume6;
                        pos += 4;
                    }
                    else if (dataType == (byte)EnumMarketDataEntryType.AskVolume7)
                    {
                        if (protoBody.Length < pos + 4)
                        {
                            break;
                        }
                        int _AskVolume7 = BitConverter.ToInt32(protoBody, pos);
                        _AskVolume7 = IPAddress.NetworkToHostOrder(_AskVolume7);
                        protoBody_MarketData.askVolume7 = _AskVolume7;
                        pos += 4;
                    }
                    else if (dataType == (byte)EnumMarketDataEntryType.AskVolume8)
                    {
                        if (protoBody.Length < pos + 4)
                        {
                            break;
                        }
                        int _AskVolume8 = BitConverter.ToInt32(protoBody, pos);
                        _AskVolume8 = IPAddress.NetworkToHostOrder(_AskVolume8);
                        protoBody_MarketData.askVolume8 = _AskVolume8;
                        pos += 4;
                    }
                    else if (dataType == (byte)EnumMarketDataEntryType.AskVolume9)
                    {
                        if (protoBody.Length < pos + 4)
                        {
                            break;
                        }
                        int _AskVolume9 = BitConverter.ToInt32(protoBody, pos);
                        _AskVolume9 = IPAddress.NetworkToHostOrder(_AskVolume9);
                        protoBody_MarketData.askVolume9 = _AskVolume9;
                        pos += 4;
                    }
                    else if (dataType == (byte)EnumMarketDataEntryType.AskVolume10)
                    {
                        if (protoBody.Length < pos + 4)
                        {
                            break;
                        }
                        int _AskVolume10 = BitConverter.ToInt32(protoBody, pos);
                        _AskVolume10 = IPAddress.NetworkToHostOrder(_AskVolume10);
                        protoBody_MarketData.askVolume10 = _AskVolume10;
                        pos += 4;
                    }
                    else if (dataType == (byte)EnumMarketDataEntryType.BidVolume1)
                    {
                        if (protoBody.Length < pos + 4)
                        {
                            break;
                        }
                        int _BidVolume1 = BitConverter.ToInt32(protoBody, pos);
                        _BidVolume1 = IPAddress.NetworkToHostOrder(_BidVolume1);
                        protoBody_MarketData.bidVolume1 = _BidVolume1;
                        pos += 4;
                    }
                    else if (dataType == (byte)EnumMarketDataEntryType.BidVolume2)
                    {
                        if (protoBody.Length < pos + 4)
                        {
                            break;
                        }
                        int _BidVolume2 = BitConverter.ToInt32(protoBody, pos);
                        _BidVolume2 = IPAddress.NetworkToHostOrder(_BidVolume2);
                        protoBody_MarketData.bidVolume2 = _BidVolume2;
                        pos += 4;
                    }
                    else if (dataType == (byte)EnumMarketDataEntryType.BidVolume3)
                    {
                        if (protoBody.Length < pos + 4)
                        {
                            break;
                        }
                        int _BidVolume3 = BitConverter.ToInt32(protoBody, pos);
                        _BidVolume3 = IPAddress.NetworkToHostOrder(_BidVolume3);
                        protoBody_MarketData.bidVolume3 = _BidVolume3;
                        pos += 4;
                    }
                    else if (dataType == (byte)EnumMarketDataEntryType.BidVolume4)
                    {
                        if (protoBody.Length < pos + 4)
                        {
                            break;
                        }
                        int _BidVolume4 = BitConverter.ToInt32(protoBody, pos);
                        _BidVolume4 = IPAddress.NetworkToHostOrder(_BidVolume4);
                        protoBody_MarketData.bidVolume4 = _BidVolume4;
                        pos += 4;
                    }
                    else if (dataType == (byte)EnumMarketDataEntryType.BidVolume5)
                    {
                        if (protoBody.Length < pos + 4)
                        {
                            break;
                        }
                        int _BidVolume5 = BitConverter.ToInt32(protoBody, pos);
                        _BidVolume5 = IPAddress.NetworkToHostOrder(_BidVolume5);
                        protoBody_MarketData.bidVolume5 = _BidVolume5;
                        pos += 4;
                    }
                    else if (dataType == (byte)EnumMarketDataEntryType.BidVolume6)
                    {
                        if (protoBody.Length < pos + 4)
                        {
                            break;
                        }
                        int _BidVolume6 = BitConverter.ToInt32(protoBody, pos);
                        _BidVolume6 = IPAddress.NetworkToHostOrder(_BidVolume6);
                        protoBody_MarketData.bidVolume6 = _BidVolume6;
                        pos += 4;
                    }
                    else if (dataType == (byte)EnumMarketDataEntryType.BidVolume7)
                    {
                        if (protoBody.Length < pos + 4)
                        {
                            break;
                        }
                        int _BidVolume7 = BitConverter.ToInt32(protoBody, pos);
                        _BidVolume7 = IPAddress.NetworkToHostOrder(_BidVolume7);
                        protoBody_MarketData.bidVolume7 = _BidVolume7;
                        pos += 4;
                    }
                    else if (dataType == (byte)EnumMarketDataEntryType.BidVolume8)
                    {
                        if (protoBody.Length < pos + 4)
                        {
                            break;
                        }
                        int _BidVolume8 = BitConverter.ToInt32(protoBody, pos);
                        _BidVolume8 = IPAddress.NetworkToHostOrder(_BidVolume8);
                        protoBody_MarketData.bidVolume8 = _BidVolume8;
                        pos += 4;
                    }
                    else if (dataType == (byte)EnumMarketDataEntryType.BidVolume9)
                    {
                        if (protoBody.Length < pos + 4)
                        {
                            break;
                        }
                        int _BidVolume9 = BitConverter.ToInt32(protoBody, pos);
                        _BidVolume9 = IPAddress.NetworkToHostOrder(_BidVolume9);
                        protoBody_MarketData.bidVolume9 = _BidVolume9;
                        pos += 4;
                    }
                    else if (dataType == (byte)EnumMarketDataEntryType.BidVolume10)
                    {
                        if (protoBody.Length < pos + 4)
                        {
                            break;
                        }
                        int _BidVolume10 = BitConverter.ToInt32(protoBody, pos);
                        _BidVolume10 = IPAddress.NetworkToHostOrder(_BidVolume10);
                        protoBody_MarketData.bidVolume10 = _BidVolume10;
                        pos += 4;
                    }
                    else if (dataType == (byte)EnumMarketDataEntryType.PreOpenInterest)
                    {
                        if (protoBody.Length < pos + 4)
                        {
                            break;
                        }
                        int _PreOpenInterest = BitConverter.ToInt32(protoBody, pos);
                        _PreOpenInterest = IPAddress.NetworkToHostOrder(_PreOpenInterest);
                        protoBody_MarketData.preOpenInterest = _PreOpenInterest;
                        pos += 4;
                    }
                    else if (dataType == (byte)EnumMarketDataEntryType.Volume)
                    {
                        if (protoBody.Length < pos + 4)
                        {
                            break;
                        }
                        int _Volume = BitConverter.ToInt32(protoBody, pos);
                        _Volume = IPAddress.NetworkToHostOrder(_Volume);
                        protoBody_MarketData.volume = _Volume;
                        pos += 4;
                    }
                    else if (dataType == (byte)EnumMarketDataEntryType.OpenInterest)
                    {
                        if (protoBody.Length < pos + 4)
                        {
                            break;
                        }
                        int _OpenInterest = BitConverter.ToInt32(protoBody, pos);
                        _OpenInterest = IPAddress.NetworkToHostOrder(_OpenInterest);
                        protoBody_MarketData.openInterest = _OpenInterest;
                        pos += 4;
                    }
                    else if (dataType == (byte)EnumMarketDataEntryType.UpdateTime)
                    {
                        // UpdateTime is a fixed 24-byte field and needs the whole 24 bytes to be
                        // present.
                        if (protoBody.Length < pos + 8 * 3)
                        {
                            break;
                        }
                        byte[] bytes = protoBody.Skip(pos).Take(8 * 3).ToArray();
                        // Decoded with the process default encoding. Any zero padding bytes stay
                        // in the string as NUL characters.
                        protoBody_MarketData.updateTime = Encoding.Default.GetString(bytes);
                        pos += 8 * 3;
                    }
                }
                // Gates both the cache write and the event. An update for a record whose last
                // price is still zero or below is neither stored nor raised, and the next update
                // starts again from the previous cached record.
                if (protoBody_MarketData.lastPrice > 0)
                {
                    DispatcherCache.setMarketData(instrumentId, protoBody_MarketData);
                    // Raised on the worker thread that decoded the package, with the merged
                    // record.
                    OnMarketData(protoBody_MarketData);
                }
            }
        }
        #endregion

        #region CustomizePart

        /// <summary>
        /// Sends an empty body. The outcome comes back through LoginMainAccountResult.
        /// </summary>
        public void LoginMainAccount()
        {
            var protoBody = (new byte[0]);
            this.ProxyClient.SendProtoBody((int)EnumCommandCode.CMD_R_LoginMainAccount, protoBody, 0);
        }
        /// <summary>
        /// Needs exactly 4 bytes, read as a network-order error code. Other lengths are logged, and
        /// no event is raised.
        /// </summary>
        private void LoginMainAccountResult(byte[] protoBody)
        {
            if (protoBody.Length != 4)
            {
                AppGlobal.Logger.Error("QuoteDispatcher.LoginMainAccountResult()", new Exception("包体长度错误"));
                return;
            }
            // The converter receives a separate 4-byte array, not protoBody itself.
            var newProtoBody = new byte[4];
            Array.Copy(protoBody, newProtoBody, 4);
            EnumErrorCode errorCode = (EnumErrorCode)ProxyDataConverter.NetBytesToHostInt32(newProtoBody);
            OnMainAccountLogin?.Invoke(errorCode, EnumLinkType.QUOTELINK);
        }

        /// <summary>
        /// Sends an empty body. The status comes back through GetMainAccountLoginStatusResult.
        /// </summary>
        public void GetMainAccountLoginStatus()
        {
            var protoBody = (new byte[0]);
            this.ProxyClient.SendProtoBody((int)EnumCommandCode.CMD_R_GetMainAccountLoginStatus, protoBody, 0);
        }

        /// <summary>
        /// Same 4-byte rule as LoginMainAccountResult, but the integer is cast to a login status.
        /// </summary>
        private void GetMainAccountLoginStatusResult(byte[] protoBody)
        {
            if (protoBody.Length != 4)
            {
                AppGlobal.Logger.Error("QuoteDispatcher.GetMainAccountLoginStatusResult()", new Exception("包体长度错误"));
                return;
            }
            var newProtoBody = new byte[4];
            Array.Copy(protoBody, newProtoBody, 4);
            EnumHedgeAccountLoginStatus status = (EnumHedgeAccountLoginStatus)ProxyDataConverter.NetBytesToHostInt32(newProtoBody);
            OnMainAccountLoginStatus?.Invoke(status, EnumLinkType.QUOTELINK);

        }
        #endregion


        #region KData

        /// <summary>
        /// Shared by the KData and tick requests. Postfix increment means the first request of
        /// either kind sends 0, the next 1, and so on.
        /// </summary>
        private int _sequenceNo = 0;
        /// <summary>
        /// Serializes the request struct to network bytes and tags it with the next sequence
        /// number.
        /// </summary>
        public void RequestKData(T_KDataReq request)
        {
             var protoBody = ProxyDataConverter.HostTToNetBytes(request);
            ProxyClient.SendProtoBody((int)EnumCommandCode.CMD_R_ReqDayMarketData, protoBody, _sequenceNo++);
        }
        /// <summary>
        /// The body is JSON for ResponseKLine. If deserialization fails, the reply is dropped
        /// without an event. Each kdList item holds a comma string read by position: millisecond
        /// timestamp, high, low, close, cumulative volume, open, earlier cumulative volume, and an
        /// optional average price.
        /// </summary>
        private void KDataResult(int sequenceNo, byte[] protoBody)
        {
            var jsonString = Encoding.UTF8.GetString(protoBody);
            var f = new MemoryStream(protoBody);
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(ResponseKLine));
            ResponseKLine responseKLine;
            // Any deserialization exception is swallowed here, and the null result skips all
            // further work.
            try
            {
                responseKLine = serializer.ReadObject(f) as ResponseKLine;
            }
            catch (Exception ex)
            {
                responseKLine = null;
            }

            if (responseKLine != null)
            {
                if (responseKLine.data != null)
                {
                    List<T_KData> list = new List<T_KData>();
                    // A null kdList makes this throw; Run's catch then logs it, and no OnKData is
                    // raised for the reply.
                    for (int i = 0; i < responseKLine.data.kdList.Length; i++)
                    {
                        ResponseKLine.KLine item = responseKLine.data.kdList[i];
                        if (item == null)
                            continue;
                        try
                        {
                            int pos = 0;
                            string[] splits = item.kline.Split(',');
                            // Items with fewer than 7 fields are skipped.
                            if (splits.Length >= 7)
                            {
                                T_KData kd = new T_KData();
                                string timestmap = splits[pos++];
                                // A field that fails TryParse leaves the target at 0, and the bar
                                // is still added.
                                double.TryParse(splits[pos++], out kd.High);
                                double.TryParse(splits[pos++], out kd.Low);
                                double.TryParse(splits[pos++], out kd.Close);
                                int volume = 0;
                                int.TryParse(splits[pos++], out volume);
                                double.TryParse(splits[pos++], out kd.Open);
                                int diffVolume = 0;
                                int.TryParse(splits[pos++], out diffVolume);
                                // The timestamp is parsed with double.Parse, so a non-numeric
                                // timestamp throws. The catch below then skips just this bar.
                                double time = double.Parse(timestmap);
                                // Splits the same millisecond timestamp into a yyyyMMdd date and
                                // an HHmmss time, both as local time.
                                kd.Date = GetUnixTime(timestmap);
                                kd.Time = GetUnitXTime(timestmap);
                                // The bar's own volume is the difference of two cumulative counts.
                                // For example, 1500 and 1200 give 300.
                                kd.Volume = volume - diffVolume;
                                // Every bar in the reply gets the same day total.
                                kd.TodayVolume = responseKLine.data.todayTotal;
                                // The average price is the optional eighth field. If it is absent,
                                // the index throws, the empty catch absorbs it, and AvgPrice keeps
                                // its initial value while the bar is still added.
                                try
                                {
                                    double.TryParse(splits[pos++], out kd.AvgPrice);   //均价
                                }
                                catch
                                {
                                }
                                list.Add(kd);
                            }
                        }
                        catch
                        {
                        }
                    }
                    // The event is raised even when no item parsed, and then the list is empty.
                    // With no subscribers, the parsed bars are discarded.
                    if (OnKData != null)
                    {
                        T_KDataHead kDataHead = new T_KDataHead();
                        kDataHead.ContractNo = responseKLine.data.contractNo;
                        kDataHead.GoodsNo = responseKLine.data.goodsNo;
                        kDataHead.Period = responseKLine.data.type;
                        kDataHead.Index = responseKLine.data.index;
                        OnKData(kDataHead, list);
                    }
                }
            }
        }

        /// <summary>
        /// Adds the milliseconds to the local-time form of the 1970-01-01 epoch and packs the date
        /// as yyyyMMdd. For example, 86,400,000 ms at a UTC+8 offset gives 1970-01-02 08:00, which
        /// becomes 19700102.
        /// </summary>
        int GetUnixTime(string time)
        {
            string timestmap = time;
            System.DateTime dtStart = System.TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            // double.Parse throws on a non-numeric string, and callers rely on their own catch
            // blocks.
            DateTime newTime = dtStart.AddMilliseconds(double.Parse(timestmap));
            return newTime.Year * 10000 + newTime.Month * 100 + newTime.Day;
        }

        /// <summary>
        /// Same epoch conversion as GetUnixTime, but packs the time of day as HHmmss. For example,
        /// 09:30:05 becomes 93005, and midnight becomes 0.
        /// </summary>
        public int GetUnitXTime(string time)
        {
            string timestmap = time;
            System.DateTime dtStart = System.TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            DateTime newTime = dtStart.AddMilliseconds(double.Parse(timestmap));
            return newTime.Hour * 10000 + newTime.Minute * 100 + newTime.Second;
        }
        #endregion

        #region TickData

        /// <summary>
        /// A null bound is sent with 0 for both its date and its time. A non-null bound is split
        /// into date and time by DateTimeUtil. The reply is dispatched to the quote thread and
        /// handled by TickDataResult.
        /// </summary>
        public void RequestTickData(string instrumentCode, DateTime? startTime, DateTime? endTime)
        {
            var request = new T_TickDataReq()
            {
                Market = "",
                InstrumentId = instrumentCode,
                StartDate = 0,
                StartTime = 0,
                EndDate = 0,
                EndTime = 0
            };
            if (startTime != null)
            {
                request.StartDate = DateTimeUtil.GetDate(startTime.Value);
                request.StartTime = DateTimeUtil.GetTime(startTime.Value);
            }
            if (endTime != null)
            {
                request.EndDate = DateTimeUtil.GetDate(endTime.Value);
                request.EndTime = DateTimeUtil.GetTime(endTime.Value);
            }

            var protoBody = ProxyDataConverter.HostTToNetBytes(request);
            ProxyClient.SendProtoBody((int)EnumCommandCode.CMD_R_ReqTickMarketData, protoBody, _sequenceNo++);
        }

        int test = 0;
        /// <summary>
        /// The body is JSON for ResponseTick, and data.quote holds one full market snapshot as a
        /// comma string read strictly by position. The result is a new record raised through
        /// OnMarketData; it is not merged with DispatcherCache, and OnTickData is not raised.
        /// </summary>
        private void TickDataResult(int sequenceNo, byte[] protoBody)
        {
            MemoryStream ms = new MemoryStream(protoBody);
            try
            {
                // Uses the shared serializer field. That works only because this method runs on
                // the quote thread alone.
                var responseData = serializer.ReadObject(ms) as ResponseTick;
                if (responseData != null)
                {
                    if (responseData.data != null)
                    {
                        // With no OnMarketData subscribers, the quote string is not parsed at all.
                        if (OnMarketData != null)
                        {
                            ProtoBody_MarketData kd = new ProtoBody_MarketData();
                            // Too few fields make a later index throw. The catch at the end then
                            // takes it, nothing is raised, and the fields parsed so far are lost.
                            string[] splits = responseData.data.quote.Split(',');
                            if (splits.Length > 0)
                            {
                                int pos = 0;
                                kd.ContractNo1 = splits[pos++];
                                // The second field is skipped; nothing reads it.
                                pos++;
                                kd.GoodsNo = splits[pos++];
                                // Ten bid volumes come first, then ten bid prices, both from level
                                // 1 up to level 10.
                                int.TryParse(splits[pos++], out kd.bidVolume1);
                                int.TryParse(splits[pos++], out kd.bidVolume2);
                                int.TryParse(splits[pos++], out kd.bidVolume3);
                                int.TryParse(splits[pos++], out kd.bidVolume4);
                                int.TryParse(splits[pos++], out kd.bidVolume5);
                                int.TryParse(splits[pos++], out kd.bidVolume6);
                                int.TryParse(splits[pos++], out kd.bidVolume7);
                                int.TryParse(splits[pos++], out kd.bidVolume8);
                                int.TryParse(splits[pos++], out kd.bidVolume9);
                                int.TryParse(splits[pos++], out kd.bidVolume10);
                                double.TryParse(splits[pos++], out kd.bidPrice1);
                                double.TryParse(splits[pos++], out kd.bidPrice2);
                                double.TryParse(splits[pos++], out kd.bidPrice3);
                                double.TryParse(splits[pos++], out kd.bidPrice4);
                                double.TryParse(splits[pos++], out kd.bidPrice5);
                                double.TryParse(splits[pos++], out kd.bidPrice6);
                                double.TryParse(splits[pos++], out kd.bidPrice7);
                                double.TryParse(splits[pos++], out kd.bidPrice8);
                                double.TryParse(splits[pos++], out kd.bidPrice9);
                                double.TryParse(splits[pos++], out kd.bidPrice10);
                                double.TryParse(splits[pos++], out kd.closePrice);

                                long DateTimeStamp = 0;
                                // A millisecond timestamp. If it does not parse, it stays 0 and
                                // the update time becomes the local-time form of the epoch.
                                long.TryParse(splits[pos++], out DateTimeStamp);
                                var timestamp = UnixToLocalTime(DateTimeStamp);
                                kd.updateTime = timestamp.ToString("yyyy-MM-dd HH:mm:ss");

                                double.TryParse(splits[pos++], out kd.lastPrice);
                                int.TryParse(splits[pos++], out kd.curVolume);
                                int.TryParse(splits[pos++], out kd.digitsCount);
                                int.TryParse(splits[pos++], out kd.instrumentId);
                                int.TryParse(splits[pos++], out kd.GoodsCateId);
                                bool.TryParse(splits[pos++], out kd.IsMain);
                                // One field between IsMain and open interest is skipped.
                                pos++;
                                int.TryParse(splits[pos++], out kd.openInterest);
                                // The snapshot carries only one open-interest figure, so the
                                // previous value is set to the same number.
                                kd.preOpenInterest = kd.openInterest;
                                double.TryParse(splits[pos++], out kd.highestPrice);
                                double.TryParse(splits[pos++], out kd.lowestPrice);
                                double.TryParse(splits[pos++], out kd.openPrice);
                                // One field between the open price and the ask volumes is skipped.
                                pos++;
                                // The ask side follows the same layout as the bid side: ten
                                // volumes, then ten prices.
                                int.TryParse(splits[pos++], out kd.askVolume1);
                                int.TryParse(splits[pos++], out kd.askVolume2);
                                int.TryParse(splits[pos++], out kd.askVolume3);
                                int.TryParse(splits[pos++], out kd.askVolume4);
                                int.TryParse(splits[pos++], out kd.askVolume5);
                                int.TryParse(splits[pos++], out kd.askVolume6);
                                int.TryParse(splits[pos++], out kd.askVolume7);
                                int.TryParse(splits[pos++], out kd.askVolume8);
                                int.TryParse(splits[pos++], out kd.askVolume9);
                                int.TryParse(splits[pos++], out kd.askVolume10);
                                double.TryParse(splits[pos++], out kd.askPrice1);
                                double.TryParse(splits[pos++], out kd.askPrice2);
                                double.TryParse(splits[pos++], out kd.askPrice3);
                                double.TryParse(splits[pos++], out kd.askPrice4);
                                double.TryParse(splits[pos++], out kd.askPrice5);
                                double.TryParse(splits[pos++], out kd.askPrice6);
                                double.TryParse(splits[pos++], out kd.askPrice7);
                                double.TryParse(splits[pos++], out kd.askPrice8);
                                double.TryParse(splits[pos++], out kd.askPrice9);
                                double.TryParse(splits[pos++], out kd.askPrice10);
                                int.TryParse(splits[pos++], out kd.volume);
                                if (kd.ContractNo1 == "2006" && kd.GoodsNo == "CL")
                                {
                                    test = kd.volume;
                                }

                                double.TryParse(splits[pos++], out kd.upDownValue);
                                double.TryParse(splits[pos++], out kd.upRange);
                                double.TryParse(splits[pos++], out kd.preClosePrice);
                                double.TryParse(splits[pos++], out kd.preSettlementPrice);
                                long KTimeStamp = 0;
                                long.TryParse(splits[pos++], out KTimeStamp);
                                // The kline timestamp is also in milliseconds and is formatted the
                                // same way as the update time.
                                kd.kLineTime = UnixToLocalTime(KTimeStamp).ToString("yyyy-MM-dd HH:mm:ss");

                                // The average price is an optional trailing field. If it is
                                // missing, the index throws, the empty catch absorbs it, and the
                                // snapshot is still raised.
                                try
                                {
                                    double.TryParse(splits[pos++], out kd.avgPrice);   //均价
                                }
                                catch
                                {
                                }

                                // A negative current volume is clamped to 0 before subscribers see
                                // it.
                                if (kd.curVolume < 0)
                                    kd.curVolume = 0;
                                OnMarketData(kd);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                string jsonString = Encoding.UTF8.GetString(protoBody);
            }
        }
        #endregion

        /// <summary>
        /// Treats tick as milliseconds since the 1970-01-01 epoch and returns local time. For
        /// example, 0 returns the epoch itself shifted by the local offset, such as 1970-01-01
        /// 08:00 at UTC+8.
        /// </summary>
        public DateTime UnixToLocalTime(long tick)
        {
            // Goes through a string and double.Parse, which for any long value gives the same
            // number of milliseconds as a direct conversion.
            string timestmap = tick.ToString();
            DateTime result = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1)).AddMilliseconds(double.Parse(timestmap));
            return result;
        }

    }
}
