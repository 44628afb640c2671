/*
 * Receives quote-side packages through Dispatch and processes them on two background worker
 * threads. Packages with command code 66826 go to a quote queue that holds at most 100 entries;
 * all others go to an unbounded general queue. Each queue has its own lock and AutoResetEvent:
 * Dispatch enqueues under the lock and then signals, and the matching worker dequeues under the
 * lock and waits on the event only when the queue is empty. Both workers call HandlePackage, which
 * routes heartbeat, K-line and tick packages to handlers that decode the body and raise
 * OnHeartBeat and OnLogin, OnKData or OnMarketData on that worker thread. Login, HeartBeat,
 * RequestKData and TestSubQry serialize a request and send it through ProxyClient with a fixed
 * command code.
 */
using Common.DataConverter;
using Common.Enum;
using Common.Model;
using Common.Struct;
using Common.Util;
using Entity.Struct;
using ServiceProxy;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Threading;

namespace ServiceController.Dispatcher
{
    public class QuoteDispatcher : IDispatcher
    {
        /// <summary>
        /// 工作线程
        /// </summary>
        private Thread _workingThread, _quoteThread;

        public ProxyClient ProxyClient { get; private set; }

        /// <summary>
        /// The 100 is only the initial capacity. _pkgQueue grows without limit, while _quoteQueue
        /// is held to 100 entries by the check in Dispatch.
        /// </summary>
        private readonly Queue<Package> _pkgQueue = new Queue<Package>(100);
        private readonly Queue<Package> _quoteQueue = new Queue<Package>(100);

        private readonly object _locker = new object();
        private readonly object _quoteLocker = new object();

        /// <summary>
        /// An AutoResetEvent releases one waiter per Set and then resets itself. A Set that happens
        /// while the worker is busy stays signalled, so the worker's next WaitOne returns at once
        /// and no wakeup is lost.
        /// </summary>
        private EventWaitHandle _wh = new AutoResetEvent(false);
        private EventWaitHandle _quoteWh = new AutoResetEvent(false);

        /// <summary>
        /// The ProxyClient is given this dispatcher, and both threads start here, so packages can
        /// be handled from construction onward. IsBackground lets the process exit while the
        /// endless worker loops are still running.
        /// </summary>
        public QuoteDispatcher()
        {
            ProxyClient = new ProxyClient("行情", this);

            //启动工作线程
            _workingThread = new Thread(Run);
            _workingThread.Name = "[TH-007]-行情回报工作线程";
            _workingThread.IsBackground = true;
            _workingThread.Start();

            _quoteThread = new Thread(RunQuote);
            _quoteThread.Name = "[TH-008]-单个行情回报工作线程";
            _quoteThread.IsBackground = true;
            _quoteThread.Start();
        }

        public void Dispatch(Package package)
        {
            //行情回报数据，延时队列处理
            if (package.CommandCode == 66826)
            {
                lock (_quoteLocker)
                {
                    // The counter and the queue-length check both run under _quoteLocker, so
                    // concurrent Dispatch calls cannot disagree about the count or overfill the
                    // queue.
                    packageCount++;
                    // This logs once per 1000 quote packages (at the 1000th, the 2000th and so
                    // on), using the same counter that also counts dropped packages.
                    if (packageCount % 1000 == 0)
                    {
                        AppGlobal.Logger.Info(DateTime.Now.ToString("HH:mm:ss fff") + "  QuotePackage总数：" + this.packageCount + "  QuoteQueue总数：" + this._quoteQueue.Count + "  TickDataResult总数：" + this.tickDataResultCount);
                    }
                    // When 100 quote packages are already waiting, the newest one is discarded
                    // rather than queued. This keeps the backlog small when quotes arrive faster
                    // than they are handled.
                    if (_quoteQueue.Count < 100)
                    {
                        _quoteQueue.Enqueue(package);
                    }
                }
                // The signal is sent even when the package was discarded; the worker then simply
                // drains what is already queued.
                _quoteWh.Set();
            }
            else
            {
                lock (_locker)
                {
                    _pkgQueue.Enqueue(package);
                }
                _wh.Set();
            }
        }

        /// <summary>
        /// 工作线程处理过程
        /// </summary>
        private void Run()
        {
            // Each pass takes at most one package under the lock and handles it outside the lock,
            // so Dispatch can keep enqueuing while a slow handler runs.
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
                    if (package != null)
                    {
                        HandlePackage(package);
                    }
                    else
                    {
                        // If a package was enqueued between the empty check and this wait, its Set
                        // has already signalled the event, so WaitOne returns immediately.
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
        /// This follows the same pattern as Run but reads the quote queue. Each queue has one
        /// consumer, so packages keep their arrival order within a queue, but there is no ordering
        /// between the two queues.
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
        /// 处理数据包
        /// </summary>
        /// <param name="package">数据包</param>
        private void HandlePackage(Package package)
        {
            int commandCode = package.CommandCode;
            byte[] protoBody = package.Body;

            // Any command code other than these three is ignored without logging.
            switch ((EnumCommandCode)commandCode)
            {
                case EnumCommandCode.NETCMD_HEARTBEAT:
                    HeartBeatResult(protoBody);
                    break;
                case EnumCommandCode.NETCMD_KDATA:
                    KDataResult(package.SequenceNo, protoBody);
                    break;
                case EnumCommandCode.NETCMD_TICKDATA:
                    TickDataResult(package.SequenceNo, protoBody);
                    break;
            }
        }

        public void TestSubQry(ProtoBody_QuoteSub loginReq)
        {
            // The subscription request is serialized to network bytes and sent with command code
            // 66819 and sequence number 0.
            byte[] protoBody = ProxyDataConverter.HostTToNetBytes<ProtoBody_QuoteSub>(loginReq);
            ProxyClient.SendProtoBody(66819, protoBody, 0);
        }

        #region 请求
        /// <summary>
        /// 请求登录
        /// </summary>
        /// <param name="loginReq"></param>
        public void Login(ProtoBody_LoginReq loginReq)
        {
            byte[] protoBody = ProxyDataConverter.HostTToNetBytes<ProtoBody_LoginReq>(loginReq);
            // The login request is sent with command code 66302 and sequence number 0.
            ProxyClient.SendProtoBody(66302, protoBody, 0);
        }
        #endregion

        #region 事件
        /// <summary>
        /// This event is raised from HeartBeatResult, because HandlePackage has no separate login
        /// case.
        /// </summary>
        public event Action<EnumErrorCode, ProtoBody_User> OnLogin;

        /// <summary>
        /// 登录返回消息处理
        /// </summary>
        /// <param name="protoBody"></param>
        private void LoginResult(byte[] protoBody)
        {
            // The body is decoded directly as a ProtoBody_User, and success (ERR_NOERROR) is
            // reported whatever the user contains.
            ProtoBody_User user = ProxyDataConverter.NetBytesToHostT<ProtoBody_User>(protoBody);
            if (OnLogin != null)
            {
                OnLogin(EnumErrorCode.ERR_NOERROR, user);
            }
        }
        #endregion

        #region 心跳
        public event Action OnHeartBeat;

        /// <summary>
        /// 心跳
        /// </summary>
        public bool HeartBeat()
        {
            // The heartbeat is an empty body sent with code 66302 and sequence 0; the bool
            // returned by SendProtoBody is passed straight back.
            return ProxyClient.SendProtoBody(66302, new byte[0], 0);
        }

        /// <summary>
        /// 心跳返回消息处理
        /// </summary>
        /// <param name="protoBody"></param>
        private void HeartBeatResult(byte[] protoBody)
        {
            // A heartbeat reply first raises OnHeartBeat and then decodes the same body as a user
            // and raises OnLogin, so OnLogin subscribers are called on every heartbeat reply.
            if (OnHeartBeat != null)
            {
                OnHeartBeat();
            }
            LoginResult(protoBody);
        }
        #endregion

        #region KLineNew
        /// <summary>
        /// The counter is advanced only by RequestKData and is not locked. The sequenceNo handed to
        /// KDataResult is not read there, so replies are matched by the head fields rather than by
        /// this number.
        /// </summary>
        private int _sequenceNo = 0;

        /// <summary>
        /// K线请求
        /// </summary>
        /// <param name="request"></param>
        public void RequestKData(T_KDataReq request)
        {
            byte[] protoBody = ProxyDataConverter.HostTToNetBytes<T_KDataReq>(request);
            // Because the increment comes after the read, the first request goes out with 0, the
            // next with 1, and so on.
            ProxyClient.SendProtoBody(66825, protoBody, _sequenceNo++);
        }

        public event Action<T_KDataHead, List<T_KData>> OnKData;

        /// <summary>
        /// K线返回消息处理
        /// </summary>
        /// <param name="protoBody"></param>
        private void KDataResult(int sequenceNo, byte[] protoBody)
        {
            // A new serializer is built for each K-line reply. If deserialization fails, kLineRsp
            // becomes null and OnKData is not raised at all.
            MemoryStream ms = new MemoryStream(protoBody);
            DataContractJsonSerializer kLineSerializer = new DataContractJsonSerializer(typeof(ResponseKLine));
            ResponseKLine kLineRsp;
            try
            {
                kLineRsp = (ResponseKLine)kLineSerializer.ReadObject(ms);
            }
            catch
            {
                kLineRsp = null;
            }

            // When the response and its data are present, OnKData is raised even if every bar was
            // skipped and the list is empty.
            if (kLineRsp != null && kLineRsp.data != null)
            {
                List<T_KData> list = new List<T_KData>();
                for (int i = 0; i < kLineRsp.data.kdList.Length; i++)
                {
                    ResponseKLine.KLine kLine = kLineRsp.data.kdList[i];
                    if (kLine != null)
                    {
                        try
                        {
                            int index = 0;
                            // Expected field order: time in milliseconds since the epoch, high,
                            // low, close, running total volume, open, previous running total
                            // volume, and an optional average price. Lines with fewer than 7
                            // fields are skipped.
                            string[] dataList = kLine.kline.Split(',');
                            if (dataList.Length >= 7)
                            {
                                T_KData kData = new T_KData();
                                string time = dataList[index++];
                                double.TryParse(dataList[index++], out kData.High);
                                double.TryParse(dataList[index++], out kData.Low);
                                double.TryParse(dataList[index++], out kData.Close);
                                int totalVolume;
                                int.TryParse(dataList[index++], out totalVolume);
                                double.TryParse(dataList[index++], out kData.Open);
                                int prevVolume;
                                int.TryParse(dataList[index++], out prevVolume);
                                // The result is discarded, but a non-numeric time throws here, and
                                // the outer catch then skips this bar.
                                double.Parse(time);
                                kData.Date = GetUnixTime(time);
                                kData.Time = GetUnitXTime(time);
                                // A bar's volume is the difference between the two running totals;
                                // for example, 1500 and 1200 give 300.
                                kData.Volume = totalVolume - prevVolume;
                                kData.TodayVolume = kLineRsp.data.todayTotal;
                                // The eighth field is optional. With exactly 7 fields, dataList[7]
                                // throws IndexOutOfRangeException, which is caught here, and
                                // AvgPrice stays 0.
                                try
                                {
                                    double.TryParse(dataList[index++], out kData.AvgPrice);
                                }
                                catch
                                {
                                }
                                list.Add(kData);
                            }
                        }
                        catch
                        {
                        }
                    }
                }

                if (OnKData != null)
                {
                    // The head identifies the series the bars belong to; Period is taken from the
                    // response's type field.
                    T_KDataHead head = new T_KDataHead()
                    {
                        ContractNo = kLineRsp.data.contractNo,
                        GoodsNo = kLineRsp.data.goodsNo,
                        Period = kLineRsp.data.type,
                        Index = kLineRsp.data.index
                    };

                    OnKData(head, list);
                }
            }
        }

        /// <summary>
        /// 毫秒时间戳转换为日期（yyyyMMdd）
        /// </summary>
        private int GetUnixTime(string time)
        {
            // The epoch is converted to local time with the TimeZone API before the milliseconds
            // are added. The date is then packed as year*10000 + month*100 + day, so month 3 and
            // day 5 make the number end in 0305.
            DateTime start = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            DateTime dt = start.AddMilliseconds(double.Parse(time));
            return dt.Year * 10000 + dt.Month * 100 + dt.Day;
        }

        /// <summary>
        /// 毫秒时间戳转换为时间（HHmmss）
        /// </summary>
        public int GetUnitXTime(string time)
        {
            // The time of day is packed as hour*10000 + minute*100 + second: 14:05:09 gives
            // 140509, and 09:30:00 gives 93000 because an int has no leading zero.
            DateTime start = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            DateTime dt = start.AddMilliseconds(double.Parse(time));
            return dt.Hour * 10000 + dt.Minute * 100 + dt.Second;
        }

        Dictionary<string, List<T_KData>> temps = new Dictionary<string, List<T_KData>>();

        /// <summary>
        /// The tick is turned into a string and parsed back as a double before the milliseconds are
        /// added to the local epoch; a tick of 0 gives the local epoch itself.
        /// </summary>
        public DateTime UnixToLocalTime(long tick)
        {
            string s_tick = tick.ToString();
            return TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1)).AddMilliseconds(double.Parse(s_tick));
        }

        #endregion

        #region TickData

        readonly Dictionary<int, Tuple<T_KDataHead, List<T_KData>>> kDataMap = new Dictionary<int, Tuple<T_KDataHead, List<T_KData>>>();

        #region 事件
        public event CustomDelegates.OnMarketDataHandler OnMarketData;

        #endregion

        private int packageCount = 0;
        private int tickDataResultCount = 0;

        /// <summary>
        /// A single serializer instance is reused for every tick body, unlike KDataResult, which
        /// builds a new one per reply.
        /// </summary>
        DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(ResponseTick));

        /// <summary>
        /// 行情返回
        /// </summary>
        /// <param name="protoBody"></param>
        private void TickDataResult(int sequenceNo, byte[] protoBody)
        {
            // All parsing happens inside one try. A malformed body, or a field list too short for
            // the fixed layout, throws at the first missing index, and the empty catch drops the
            // whole tick.
            MemoryStream ms = new MemoryStream(protoBody);
            try
            {
                ResponseTick tick = (ResponseTick)serializer.ReadObject(ms);

                // Nothing is parsed when OnMarketData has no subscriber.
                if (tick != null && tick.data != null && OnMarketData != null)
                {
                    ProtoBody_MarketData data = new ProtoBody_MarketData();
                    string[] dataList = tick.data.quote.Split(',');
                    int len = dataList.Length;

                    if (dataList.Length > 0)
                    {
                        int index = 0;
                        // Layout by index: 0 contract, 1 ignored, 2 goods, 3 to 12 bid volumes, 13
                        // to 22 bid prices, 23 close, 24 update time in milliseconds.
                        data.ContractNo1 = dataList[index++];
                        index++;
                        data.GoodsNo = dataList[index++];
                        int.TryParse(dataList[index++], out data.bidVolume1);
                        int.TryParse(dataList[index++], out data.bidVolume2);
                        int.TryParse(dataList[index++], out data.bidVolume3);
                        int.TryParse(dataList[index++], out data.bidVolume4);
                        int.TryParse(dataList[index++], out data.bidVolume5);
                        int.TryParse(dataList[index++], out data.bidVolume6);
                        int.TryParse(dataList[index++], out data.bidVolume7);
                        int.TryParse(dataList[index++], out data.bidVolume8);
                        int.TryParse(dataList[index++], out data.bidVolume9);
                        int.TryParse(dataList[index++], out data.bidVolume10);

                        double.TryParse(dataList[index++], out data.bidPrice1);
                        double.TryParse(dataList[index++], out data.bidPrice2);
                        double.TryParse(dataList[index++], out data.bidPrice3);
                        double.TryParse(dataList[index++], out data.bidPrice4);
                        double.TryParse(dataList[index++], out data.bidPrice5);
                        double.TryParse(dataList[index++], out data.bidPrice6);
                        double.TryParse(dataList[index++], out data.bidPrice7);
                        double.TryParse(dataList[index++], out data.bidPrice8);
                        double.TryParse(dataList[index++], out data.bidPrice9);
                        double.TryParse(dataList[index++], out data.bidPrice10);
                        double.TryParse(dataList[index++], out data.closePrice);
                        long tempDate;
                        long.TryParse(dataList[index++], out tempDate);

                        DateTime dt = UnixToLocalTime(tempDate);
                        data.updateTime = dt.ToString("yyyy-MM-dd HH:mm:ss");
                        // 25 last price, 26 current volume, 27 digits, 28 instrument id, 29
                        // category, 30 main flag, 31 ignored, 32 open interest.
                        double.TryParse(dataList[index++], out data.lastPrice);
                        int.TryParse(dataList[index++], out data.curVolume);
                        int.TryParse(dataList[index++], out data.digitsCount);
                        int.TryParse(dataList[index++], out data.instrumentId);
                        int.TryParse(dataList[index++], out data.GoodsCateId);
                        // bool.TryParse accepts only "true" or "false" in any letter case, so a
                        // value such as "1" gives false.
                        bool.TryParse(dataList[index++], out data.IsMain);
                        index++;
                        // preOpenInterest is set to the same value as the current open interest.
                        int.TryParse(dataList[index++], out data.openInterest); data.preOpenInterest = data.openInterest;

                        // 33 high, 34 low, 35 open, 36 ignored, 37 to 46 ask volumes, 47 to 56 ask
                        // prices, 57 volume, 58 and 59 change and range, 60 previous close, 61
                        // previous settlement; at least 62 fields are therefore needed.
                        double.TryParse(dataList[index++], out data.highestPrice);
                        double.TryParse(dataList[index++], out data.lowestPrice);
                        double.TryParse(dataList[index++], out data.openPrice);
                        index++;

                        int.TryParse(dataList[index++], out data.askVolume1);
                        int.TryParse(dataList[index++], out data.askVolume2);
                        int.TryParse(dataList[index++], out data.askVolume3);
                        int.TryParse(dataList[index++], out data.askVolume4);
                        int.TryParse(dataList[index++], out data.askVolume5);
                        int.TryParse(dataList[index++], out data.askVolume6);
                        int.TryParse(dataList[index++], out data.askVolume7);
                        int.TryParse(dataList[index++], out data.askVolume8);
                        int.TryParse(dataList[index++], out data.askVolume9);
                        int.TryParse(dataList[index++], out data.askVolume10);
                        double.TryParse(dataList[index++], out data.askPrice1);
                        double.TryParse(dataList[index++], out data.askPrice2);
                        double.TryParse(dataList[index++], out data.askPrice3);
                        double.TryParse(dataList[index++], out data.askPrice4);
                        double.TryParse(dataList[index++], out data.askPrice5);
                        double.TryParse(dataList[index++], out data.askPrice6);
                        double.TryParse(dataList[index++], out data.askPrice7);
                        double.TryParse(dataList[index++], out data.askPrice8);
                        double.TryParse(dataList[index++], out data.askPrice9);
                        double.TryParse(dataList[index++], out data.askPrice10);
                        int.TryParse(dataList[index++], out data.volume);

                        double.TryParse(dataList[index++], out data.upDownValue);
                        double.TryParse(dataList[index++], out data.upRange);

                        double.TryParse(dataList[index++], out data.preClosePrice);
                        double.TryParse(dataList[index++], out data.preSettlementPrice);

                        // Index 62, the K-line time, exists only when the list has 63 or more
                        // fields; index 63, the average price, is read only when there are 64 or
                        // more.
                        if (len > 62)
                        {
                            long kLintTime;
                            long.TryParse(dataList[index++], out kLintTime);

                            DateTime ndt = UnixToLocalTime(kLintTime);
                            data.kLineTime = ndt.ToString("yyyy-MM-dd HH:mm:ss");
                        }
                        if (len > 63)
                        {
                            double.TryParse(dataList[index++], out data.avgPrice);
                        }
                        // A negative current volume is clamped to 0 before the event is raised.
                        if (data.curVolume < 0)
                            data.curVolume = 0;
                        // The event runs synchronously on the calling worker thread, and any
                        // exception a subscriber throws is swallowed by the catch below.
                        this.OnMarketData(data);
                    }
                }
            }
            catch
            {
            }
        }
        #endregion

    }
}
