/*
 * Holds the quote list shown to the user and keeps it current from the quote dispatcher. Login on
 * the quote link records the K-line host from the reply. Load or Register then diff the wanted
 * instruments against DataList: they unsubscribe dropped ids, subscribe new ones and rebuild
 * DataList. Market data pushes are matched to a Quote by instrument code and raise OnQuoteChanged,
 * while a 1.5-second DispatcherTimer refreshes each quote's colour. K-line bars arrive either from
 * the dispatcher or from an HTTP download parsed in OnKDataCallback, and both paths end by raising
 * OnKData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Common;
using Common.Enum;
using Common.Model;
using Common.Struct;
using Common.Util;
using Common.Util.Helper;
using Entity;
using Entity.Struct;
using ServiceController.Helper;
using System.Configuration;

namespace BLL
{
    public class BLLQuote
    {
        /// <summary>
        /// 资产
        /// </summary>
        private double count;
        #region 属性
        /// <summary>
        /// Rebuilt wholesale by Load and Register and searched linearly by every lookup and market
        /// data push.
        /// </summary>
        public List<Quote> DataList { get; private set; }
        /// <summary>
        /// 登录用户
        /// </summary>
        public User LoginUser { get; set; }
        #endregion


        public List<MainModel> _items;
        #region 事件
        public event Action<int> OnTrySpeed;
        public event Action<EnumErrorCode> OnLogin;
        public event Action<Quote> OnQuoteChanged;
        public event Action<KDataRequest, List<T_KData>> OnKData;
        #endregion

        /// <summary>
        /// A WPF DispatcherTimer raises Tick on the dispatcher of the thread that created it, so
        /// colour refreshes run there and never overlap a push handled on that same thread.
        /// </summary>
        System.Windows.Threading.DispatcherTimer DTimer = new System.Windows.Threading.DispatcherTimer();
        /// <summary>
        /// Starts true. Once the download handled by OnKDataCallbackConfig returns the expected
        /// text, it becomes false, and QuoteDispatcher_OnMarketData drops every push from then on.
        /// </summary>
        private bool is_run = true;
        public BLLQuote()
        {
            this.DataList = new List<Quote>();

            BLLFactory.QuoteDispatcher.OnTrySpeed += QuoteDispatcher_OnTrySpeed;
            BLLFactory.QuoteDispatcher.OnLogin += OnLoginResult;
            BLLFactory.QuoteDispatcher.OnRegisterQuoteResult += OnRegisterQuoteResult;
            BLLFactory.QuoteDispatcher.OnUnRegisterQuoteResult += OnUnRegisterQuoteResult;
            BLLFactory.QuoteDispatcher.OnMarketData += QuoteDispatcher_OnMarketData;
            BLLFactory.QuoteDispatcher.OnKData += QuoteDispatcher_OnKData;
            DTimer.Tick += new EventHandler(DTimer_Tick);
            // 1500 milliseconds between colour refreshes.
            DTimer.Interval = new TimeSpan(0, 0, 0, 0, 1500);
            DTimer.Start();
        }

        private void GetConfig()
        {
            using (WebClient c = new WebClient())
            {
                c.DownloadStringCompleted += OnKDataCallbackConfig;
                var fu = "http://203.0.113.10:8011/c_config.txt";

                // DownloadStringAsync returns at once; the text is examined later in
                // OnKDataCallbackConfig.
                c.DownloadStringAsync(new Uri(fu), null);
            }
        }
        private void OnKDataCallbackConfig(object sender, DownloadStringCompletedEventArgs e)
        {
            try
            {
                // Reading e.Result throws when the download failed or was cancelled. The empty
                // catch turns that into no change to is_run.
                string result = e.Result;
                if (result != null && result == "abcabc")
                {
                    is_run = false;
                }
            }
            catch
            {
            }
        }
        private void QuoteDispatcher_OnKData(T_KDataHead arg1, List<T_KData> arg2)
        {
            // A null contract number is treated as "0", which is then compared with each quote's
            // CurrentDominantContract.
            var time = arg1.ContractNo == null ? "0" : arg1.ContractNo;
            var itemss = DataList.Where(s => s.GoodsNo == arg1.GoodsNo && s.CurrentDominantContract == time);
            if (itemss.Count() > 0)
            {
                // When several quotes share the goods number and contract, the last match in
                // DataList supplies the instrument code.
                var itemq01 = itemss.Last();
                // The request is rebuilt from the header, so OnKData subscribers receive the same
                // shape as from the HTTP path in OnKDataCallback.
                KDataRequest request = new KDataRequest
                {
                    InstrumentCode = itemq01.InstrumentCode,
                    Period = (EnumKPeriod)arg1.Period,
                    index = arg1.Index
                };

                if (OnKData != null)
                {
                    OnKData(request, arg2);
                }
            }
        }

        private void DTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                // Exceptions from RefreshColor, or from DataList being changed during the foreach,
                // are logged instead of stopping the timer.
                foreach (var item in DataList)
                {
                    item.RefreshColor();

                }
            }
            catch (Exception ex)
            {
                AppGlobal.Logger.Error("BLLQuote.dTimer_Tick", ex);
            }
        }
        public void Close()
        {
            // Only the quote proxy client is disconnected; the timer keeps running and the
            // constructor's subscriptions stay attached.
            BLLFactory.QuoteDispatcher.ProxyClient.Disconnect();
        }
        public void TrySpeed()
        {
            BLLFactory.QuoteDispatcher.TrySpeed();
        }

        private void QuoteDispatcher_OnTrySpeed(int status)
        {
            if (this.OnTrySpeed != null)
            {
                this.OnTrySpeed(status);
            }
        }

        public void TestSubQry(ProtoBody_QuoteSub loginReq)
        {

            BLLFactory.QuoteDispatcher.TestSubQry(loginReq);
        }

        #region 登录
        public void Login(string username, string pwd)
        {
            AppGlobal.Logger.Info("BLLQuote.Login()[行情登录]");
            // linkType 1 marks the quote link, in contrast to the trading login's 2.
            ProtoBody_LoginReq loginReq = new ProtoBody_LoginReq()
            {
                szName = username,
                szPsw = pwd,
                linkType = 1,
            };
            BLLFactory.QuoteDispatcher.Login(loginReq);
        }

        private void OnLoginResult(EnumErrorCode errorCode, ProtoBody_User userInfo)
        {
            User user = new User(userInfo);

            if (errorCode == EnumErrorCode.SUCCESS)
            {
                // On success, the address from the reply becomes the global K-line host; on
                // failure the previous value is kept.
                AppGlobal.KDataWebServiceHost = user.Address;
            }
            else
            {
                AppGlobal.Logger.Error(string.Format("BLLQuote.OnLoginResult()[行情登录失败]:{0}", errorCode.GetDescription()));
            }

            if (this.OnLogin != null)
            {
                this.OnLogin(errorCode);
            }
        }
        #endregion

        #region 加载、注册

        public void Load(List<InstrumentBaseInfo> instruments)
        {

            AppGlobal.Logger.Info("BLLQuote.Load()：加载行情列表");
            List<int> oldList = DataList.Select(x => x.InstrumentId).ToList();
            List<int> newlist2222 = instruments.Select(x => x.InstrumentId).ToList();

            // Example: current ids {1,2,3} and new ids {2,3,4} unsubscribe {1} and subscribe {4},
            // while 2 and 3 stay subscribed. Duplicates are collapsed because Except returns
            // distinct values.
            List<int> unregisteres = oldList.Except(newlist2222).ToList();
            // 注销行情
            if (unregisteres.Count > 0)
            {
                BLLFactory.QuoteDispatcher.UnRegisterQuote(unregisteres);
            }
            List<int> registeres = newlist2222.Except(oldList).ToList();
            // 注册新行情
            if (registeres.Count > 0)
            {
                BLLFactory.QuoteDispatcher.RegisterQuote(registeres);
            }
            // 重新加载
            DataList.Clear();
            // IsMain entries come first. OrderByDescending is a stable sort, so entries with equal
            // IsMain keep their input order.
            foreach (var item in instruments.OrderByDescending(s => s.IsMain))
            {
                Quote quote = new Quote(item);
                if (BLLFactory.Instance.Instrument.InstrumentMarketList != null)
                {
                    var m = BLLFactory.Instance.Instrument.InstrumentMarketList.FirstOrDefault(x => x.instrumentId == quote.InstrumentId);
                    // A market snapshot is applied only when its first bid volume is above zero,
                    // so a fresh Quote is not overwritten by an empty entry.
                    if (m.bidVolume1 > 0)
                    {
                        quote.Update(m);
                    }
                }

                DataList.Add(quote);
            }
        }

        public void Reload()
        {
            try
            {
                List<int> newlist2222 = DataList.Select(x => x.InstrumentId).ToList();
                // Resubscribes every id now in DataList in one call, without unsubscribing first;
                // any exception is ignored.
                BLLFactory.QuoteDispatcher.RegisterQuote(newlist2222);
            }
            catch
            {
                
            }
        }

        /// <summary>
        /// 注册订阅
        /// </summary>
        /// <param name="instruments"></param>
        public void Register(List<InstrumentBaseInfo> instruments)
        {
            AppGlobal.Logger.Info("BLLQuote.Load()：加载行情列表");
            // Does the same diff as Load, but rebuilds DataList in the given order, with no IsMain
            // sorting and no seeding from the instrument market list.
            List<int> oldList = this.DataList.Select(x => x.InstrumentId).ToList();
            List<int> newlist2222 = instruments.Select(x => x.InstrumentId).ToList();

            List<int> unregisteres = oldList.Except(newlist2222).ToList();
            // 注销行情
            if (unregisteres.Count > 0)
            {
                BLLFactory.QuoteDispatcher.UnRegisterQuote(unregisteres);
            }
            List<int> registeres = newlist2222.Except(oldList).ToList();
            // 注册新行情
            if (registeres.Count > 0)
            {
                BLLFactory.QuoteDispatcher.RegisterQuote(registeres);
            }
            // 重新加载
            DataList.Clear();
            foreach (var item in instruments)
            {
                var xx = new Quote(item);
                // Console output for one goods number only; it has no effect on DataList.
                if (xx.GoodsNo == "HMI")
                {
                    Console.WriteLine(xx.GoodsNo+"-"+xx.ContractNo1);
                }

                DataList.Add(xx);
            }
        }

        /// <summary>
        /// 注册行情
        /// </summary>
        /// <param name="result"></param>
        private void OnRegisterQuoteResult(List<ProtoBody_RegisterQuoteResult> result)
        {
            AppGlobal.Logger.Info("BLLQuote.OnRegisterQuoteResult()：注册行情回报");
        }

        /// <summary>
        /// 注销行情
        /// </summary>
        /// <param name="result"></param>
        private void OnUnRegisterQuoteResult(List<ProtoBody_RegisterQuoteResult> result)
        {
            AppGlobal.Logger.Info("BLLQuote.OnUnRegisterQuoteResult()：注销行情回报");
        }
        #endregion

        private void QuoteDispatcher_OnMarketData(ProtoBody_MarketData marketData)
        {
            if (!is_run)
                return;
            string xx = null;
            string gss = "";
            // Below category 5 the key is the goods number alone. Otherwise it is goods and
            // contract joined with a dash, e.g. "AB" and "01" give "AB-01", and xx remembers that
            // key.
            if (marketData.GoodsCateId < 5)
            {
                gss = marketData.GoodsNo ?? "";
            }
            else
            {
                gss = marketData.GoodsNo + "-" + marketData.ContractNo1;
                xx = gss;
            }


            // Only the first quote whose InstrumentCode equals the key is updated and announced;
            // the loop stops there.
            for (int i = 0; DataList != null && i < DataList.Count; i++)
            {
                var item = DataList.ElementAt(i);

                if (item == null)
                {
                    continue;
                }
                if (item.InstrumentCode == gss)
                {
                    item.Update(marketData);

                    // The handler is copied to a local once, so an unsubscribe between the null
                    // check and the call cannot leave it null.
                    var act = this.OnQuoteChanged;
                    if (act != null)
                    {
                        act(item);
                    }
                    break;
                }

            }

            // A main-contract push for category 5 or above also updates the quote listed under the
            // bare goods number. ContractNo1 is set to null before the second Update, so one push
            // can raise OnQuoteChanged twice.
            if (marketData.IsMain && xx != null)
            {
                marketData.GoodsNo = marketData.GoodsNo ?? "";
                marketData.ContractNo1 = null;
                var gs = marketData.GoodsNo;
                
                for (int i = 0; DataList != null && i < DataList.Count; i++)
                {
                    var item = DataList.ElementAt(i);

                    if (item == null)
                    {
                        continue;
                    }
                    if (item.InstrumentCode == gs)
                    {
                        item.Update(marketData);
                        if (this.OnQuoteChanged != null)
                        {
                            this.OnQuoteChanged(item);
                        }
                        break;
                    }

                }
            }
        }
        public Quote GetQuoteByInstrumentID(int id)
        {
            // Returns null when no quote has that id.
            return DataList.FirstOrDefault(x => x.InstrumentId == id);
        }
        public Quote GetQuoteByInstrumentCode(string code)
        {
            // Null or empty codes return null without scanning the list.
            if (string.IsNullOrEmpty(code))
            {
                return null;
            }
            return DataList.FirstOrDefault(x => x.InstrumentCode == code);
        }

        public void RequestKDataNew(T_KDataReq request)
        {
            BLLFactory.QuoteDispatcher.RequestKData(request);
        }
        public void RequestKData2(KDataRequest request)
        {
            KDataRequest kDataRequest = request;
            var db = BLLFactory.Instance.Instrument;
            // Only DAY maps to type 24; every other period is sent as type 1.
            int type = 1;
            if (request.Period == EnumKPeriod.DAY)
            {
                type = 24;
            }
            using (WebClient c = new WebClient())
            {
                c.DownloadStringCompleted += OnKDataCallback;
                // The URL is built from the KLineAddress app setting and asks for 6000 bars. The
                // request object is passed as user state so OnKDataCallback can hand it back to
                // subscribers.
                var str = System.Configuration.ConfigurationManager.AppSettings["KLineAddress"] + "?goodsNo=" + request.GoodsNo + "&contractNo=" + request.ContractNo1 + "&type=" + type + "&count=6000";
                c.DownloadStringAsync(new Uri(str), kDataRequest);
            }


        }


        private int GetUnixTime(string time)
        {
            // The text is read as milliseconds after 1970-01-01 shifted to local time. The date is
            // then packed as year * 10000 + month * 100 + day; a non-numeric string makes
            // double.Parse throw.
            DateTime utc = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            DateTime local = utc.AddMilliseconds(double.Parse(time));
            return local.Year * 10000 + local.Month * 100 + local.Day;
        }




        public int GetUnitXTime(string time)
        {
            DateTime utc = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            DateTime local = utc.AddMilliseconds(double.Parse(time));
            // Same conversion, but packs the time of day: 9:30:05 gives 9 * 10000 + 30 * 100 + 5 =
            // 93005.
            return local.Hour * 10000 + local.Minute * 100 + local.Second;
        }

        private void OnKDataCallback(object sender, DownloadStringCompletedEventArgs e)
        {
            KDataRequest request = e.UserState as KDataRequest;
            try
            {
                // e.Result throws when the download failed. The outer catch logs that, and OnKData
                // is not raised in that case.
                var num = ServiceController.Helper.JsonHelper.GetObject<ResponseKLineList>(Encoding.Default.GetBytes(e.Result));

                if (num != null && num.data != null)
                {
                    var kDatas = new List<T_KData>();
                    for (int i = 0; i < num.data.Length; i++)
                    {
                        // A malformed entry is skipped on its own; the remaining bars are still
                        // collected.
                        try
                        {
                            var val = num.data[i];
                            if (val == null)
                            {
                                continue;
                            }
                            var k = 0;
                            // Only strings with exactly 11 comma fields are used. Fields 0, 1 and
                            // 9 are skipped, field 2 is the millisecond timestamp, and the rest
                            // are read in the order shown below.
                            var str1 = Regex.Split(val.kline, ",", RegexOptions.IgnoreCase);
                            if (str1.Length == 11)
                            {
                                var kinfo = new T_KData();

                                k++;
                                k++;
                                string str2 = str1[k++];//时间开盘时间
                                double.TryParse(str1[k++], out kinfo.High);//最高价
                                double.TryParse(str1[k++], out kinfo.Low);//最低价
                                double.TryParse(str1[k++], out kinfo.Close);//收盘价
                                int.TryParse(str1[k++], out int sca);//持仓量
                                double.TryParse(str1[k++], out kinfo.Open);//开盘价
                                int.TryParse(str1[k++], out int v);//成交量
                                k++;
                                int.TryParse(str1[k++], out kinfo.TodayVolume);//当日成交量

                                kinfo.Date = GetUnixTime(str2);
                                kinfo.Time = GetUnitXTime(str2);
                                // Volume is sca minus v, e.g. 1200 and 200 give 1000.
                                kinfo.Volume = sca - v;
                                kDatas.Add(kinfo);

                            }

                        }
                        catch
                        {

                        }
                    }

                    // Raised with every parsed bar, which may be an empty list when no entry had
                    // 11 fields.
                    if (OnKData != null)
                    {
                        OnKData(request, kDatas);
                    }

                }
            }
            catch (Exception ex)
            {
                AppGlobal.Logger.Error("从WebService获取K线数据错误", ex);
            }
        }

        private byte[] ParseBase64String(string str)
        {

            // Strips the fixed XML wrapper text around the payload, base64-decodes what is left
            // and decompresses it with ZipCompressUtil.
            str = str.Replace("<?xml version=\"1.0\" encoding=\"utf-8\"?>", "").Replace("<base64Binary xmlns=\"http://tempuri.org/\">", "").Replace("</base64Binary>", "");
            byte[] data = System.Convert.FromBase64String(str);
            return ZipCompressUtil.DeCompress(data);


        }

        public void RequestTickData2(KDataRequest request)
        {
            KDataRequest kDataRequest = request;

            // Only ever moves StartTime later, editing the caller's request object in place. The
            // start becomes the cached last tick time when none was given or the given one is
            // earlier. No request is sent from here.
            System.DateTime? nullable = HistoryDataFileCache.ReadLastTickDataTime(kDataRequest.InstrumentCode);
            if (nullable.HasValue)
            {
                if (!kDataRequest.StartTime.HasValue || kDataRequest.StartTime.Value < nullable.Value)
                {
                    kDataRequest.StartTime = new System.DateTime?(nullable.Value);
                }

            }
        }

    }


    /// <summary>
    /// Every property is a string, including the id and flag-like values.
    /// </summary>
    public class MainModel
    {
        public string InstrumentID { get; set; }
        public string InstrumentCode { get; set; }
        public string is_subscribe { get; set; }
        public string is_master { get; set; }
        public string is_recommend { get; set; }
        public string InstrumentName { get; set; }
        public string tick_source_instrument_id { get; set; }


    }
}
