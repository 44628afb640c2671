/*
 * Holds the list of quotes shown to the user and keeps it current from the quote dispatcher. The
 * constructor subscribes to the dispatcher's login, market-data and K-line events and starts a
 * 1.5-second timer that refreshes each quote's colour. Load rebuilds DataList from the instrument
 * list, main contracts first, seeding each quote from the instrument market snapshot. Pushed
 * market data then updates the matching quote and raises OnQuoteChanged. K-line data comes either
 * from the dispatcher or from an HTTP request whose comma-separated rows are parsed into KLineDto
 * items. Both paths map the goods and contract back to a quote's code before raising their event.
 */
using Common.Enum;
using Common.Struct;
using Common.Util;
using Core.Dto;
using Entity;
using Entity.Struct;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace BLL
{
    public class BLLQuote
    {
        public static long QuoteSimuCount;

        public event Action<EnumErrorCode> OnLogin;
        public event Action<Quote> OnQuoteChanged;
        public event Action<KDataRequest, List<T_KData>> OnKData;
        public event Action<KDataRequest, List<Core.Dto.KLineDto>> OnKDataHttp;

        public List<Quote> DataList { get; private set; }//所有Quote列表

        public User LoginUser { get; set; }//登录用户信息

        /// <summary>
        /// A DispatcherTimer ticks on the dispatcher of the thread that creates this object, so
        /// colour refreshes run on that thread.
        /// </summary>
        DispatcherTimer DTimer = new DispatcherTimer();
        bool is_run = true;


        double count = 0;

        /// <summary>
        /// 定时处理每个Quote的颜色
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                // Any exception during a pass is logged and ends that pass. The next tick, 1500 ms
                // later, walks the whole list again.
                foreach (var item in DataList)
                {
                    item.RefreshColor();
                }
            }
            catch (Exception sdex)
            {
                AppGlobal.Logger.Error("BLLQuote.dTimer_Tick", sdex);
            }
        }

        public BLLQuote()
        {
            DataList = new List<Quote>();

            // Nothing here detaches these handlers, so each new BLLQuote adds another set of
            // handlers to the shared dispatcher.
            BLLFactory.QuoteDispatcher.OnLogin += new Action<EnumErrorCode, ProtoBody_User>(OnLoginResult);//登录行后台
            BLLFactory.QuoteDispatcher.OnMarketData += new CustomDelegates.OnMarketDataHandler(this.QuoteDispatcher_OnMarketData);//市场分析数据，推送行情
            BLLFactory.QuoteDispatcher.OnKData += new Action<T_KDataHead, List<T_KData>>(this.QuoteDispatcher_OnKData);
            DTimer.Tick += new EventHandler(this.dTimer_Tick);
            DTimer.Interval = new TimeSpan(0, 0, 0, 0, 1500);
            DTimer.Start();
        }

        private void QuoteDispatcher_OnKData(T_KDataHead arg1, List<T_KData> arg2)
        {
            // A null contract number is treated as "0", so it matches quotes whose
            // CurrentDominantContract is "0".
            string CurrentDominantContract = arg1.ContractNo == null ? "0" : arg1.ContractNo;
            var query = from s in DataList
                        where s.GoodsNo == arg1.GoodsNo && s.CurrentDominantContract == CurrentDominantContract
                        select s;

            // When several quotes match, the last one in DataList supplies the code. With no match
            // the K-line data is dropped and OnKData is not raised.
            if (query.Count() > 0)
            {
                var quote = query.Last();
                var request = new KDataRequest() { InstrumentCode = quote.InstrumentCode, Period = (EnumKPeriod)arg1.Period, index = arg1.Index };
                if (OnKData != null)
                    OnKData(request, arg2);
            }
        }

        public void Close()
        {
            BLLFactory.QuoteDispatcher.ProxyClient.Disconnect();
        }

        /// <summary>
        /// 测试订阅标的物行情（报价）
        /// </summary>
        /// <param name="loginReq"></param>
        public void TestSubQry(ProtoBody_QuoteSub loginReq)
        {
            BLLFactory.QuoteDispatcher.TestSubQry(loginReq);
        }


        public void Login(string username, string pwd)
        {
            AppGlobal.Logger.Info("BLLQuote.Login()[行情登录]");
            ProtoBody_LoginReq loginReq = new ProtoBody_LoginReq();
            loginReq.szName = username;
            loginReq.szPsw = pwd;
            loginReq.linkType = 1;

            BLLFactory.QuoteDispatcher.Login(loginReq);
        }

        void OnLoginResult(EnumErrorCode errorCode, ProtoBody_User userInfo)
        {
            var user = new User(userInfo);
            // The User object is built even on failure. Only on success does its Address become
            // the K-line web service host.
            if (errorCode == EnumErrorCode.ERR_NOERROR)
            {
                AppGlobal.KDataWebServiceHost = user.Address;
            }
            else
            {
                AppGlobal.Logger.Error(string.Format("BLLQuote.OnLoginResult()[行情登录失败]:{0}", errorCode.GetDescription()));
            }
            // OnLogin fires for success and failure alike, carrying the dispatcher's error code.
            if (OnLogin != null)
                OnLogin(errorCode);
        }

        //加载行情列表
        public void Load(List<InstrumentBaseInfo> instruments)
        {
            AppGlobal.Logger.Info("BLLQuote.Load()：加载行情列表");
            var tmp = DataList.Select(x => x.InstrumentId).ToList();
            var tmp2 = instruments.Select(x => x.InstrumentId).ToList();

            // Clearing discards the earlier Quote objects, so references callers kept to them are
            // no longer updated by this class.
            DataList.Clear();
            //先添加主连合约(原来的主联合约数字版，文华版的主力合约)
            foreach (var item in instruments.OrderByDescending(s => s.IsMain))
            {
                // Instruments are ordered by IsMain descending, which places main contracts first.
                // FirstOrDefault lookups by code therefore reach them before later entries.
                var quote = new Quote(item);
                if (BLLFactory.Instance.Instrument.InstrumentMarketList != null)
                {
                    ProtoBody_MarketData mdata = BLLFactory.Instance.Instrument.InstrumentMarketList.FirstOrDefault(x => x.instrumentId == quote.InstrumentId);
                    // The snapshot is applied only when its bidVolume1 is positive. Otherwise the
                    // quote keeps the values built from the instrument.
                    if (mdata.bidVolume1 > 0)
                        quote.Update(mdata);
                }

                DataList.Add(quote);
            }
        }

        /// <summary>
        /// 实时行情
        /// </summary>
        /// <param name="marketData"></param>
        void QuoteDispatcher_OnMarketData(ProtoBody_MarketData marketData)
        {
            // Pushes are ignored while is_run is false.
            if (!is_run)
                return;

            string ins_code_and_cdc = null;

            // How the key is chosen: GoodsCateId below 5 uses the goods number alone. Otherwise
            // the goods number and ContractNo1 are joined with a dash, e.g. goods "X" and contract
            // "7" give "X-7", and that key is also kept for the main-contract step.
            string ContractNo = "";
          

            //金融期货
            if (marketData.GoodsCateId < 5)
                ContractNo = marketData.GoodsNo ?? "";
            else
            {
                ContractNo = marketData.GoodsNo + "-" + marketData.ContractNo1;
                ins_code_and_cdc = ContractNo;
            }

            // Only the first quote with that code is updated and announced; the loop stops there.
            for (int i = 0; DataList != null && i < DataList.Count; i++)
            {
                var quote = DataList.ElementAt(i);
                if (quote != null && quote.InstrumentCode == ContractNo)
                {
                    quote.Update(marketData);
                    OnQuoteChanged?.Invoke(quote);
                    break;
                }
            }

            //处理主力合约
            if (marketData.IsMain && ins_code_and_cdc != null)
            {
                // For a main contract pushed under its dash key, the same data is also applied to
                // the quote listed under the bare goods number, so "X-7" also updates "X".
                // ContractNo1 is cleared on the pushed object itself before that second Update.
                marketData.GoodsNo = marketData.GoodsNo ?? "";
                marketData.ContractNo1 = null;
                for (int i = 0; DataList != null && i < DataList.Count; i++)
                {
                    var quote = DataList.ElementAt(i);
                    if (quote != null && quote.InstrumentCode == marketData.GoodsNo)
                    {
                        quote.Update(marketData);

                        OnQuoteChanged?.Invoke(quote);

                        break;
                    }
                }
            }
        }

        public Quote GetQuoteByInstrumentID(int id)
        {
            return DataList.FirstOrDefault(x => x.InstrumentId == id);
        }

        public Quote GetQuoteByInstrumentCode(string code)
        {
            // Null or empty codes return null without scanning the list.
            if (string.IsNullOrEmpty(code))
                return null;

            return DataList.FirstOrDefault(x => x.InstrumentCode == code);
        }

        int GetUnixTime(string time)
        {
            // time is milliseconds since 1970 as text, and the 1970 base is shifted to local time
            // first. The local date is packed as year*10000+month*100+day, an eight-digit integer.
            DateTime dt1970 = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            DateTime current = dt1970.AddMilliseconds(double.Parse(time));

            return current.Year * 10000 + current.Month * 100 + current.Day;
        }

        public int GetUnitXTime(string time)
        {
            DateTime dt1970 = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            // Same conversion, packing the time of day as hour*10000+minute*100+second, e.g.
            // 9:05:30 gives 90530. double.Parse throws on text that is not a number.
            DateTime current = dt1970.AddMilliseconds(double.Parse(time));

            return current.Hour * 10000 + current.Minute * 100 + current.Second;
        }


        public void RequestKDataNew(T_KDataReq request)
        {
            BLLFactory.QuoteDispatcher.RequestKData(request);
        }

        public void RequestTickData2(KDataRequest request)
        {
            var dataRequest = request;

            // Moves the request's start forward to the last tick time read from
            // HistoryDataFileCache when the start is unset or earlier. The method only adjusts
            // StartTime.
            var lastTime = HistoryDataFileCache.ReadLastTickDataTime(dataRequest.InstrumentCode);
            if (lastTime.HasValue == true)
            {
                if (dataRequest.StartTime.HasValue == false || dataRequest.StartTime.Value < lastTime.Value)
                    dataRequest.StartTime = lastTime.Value;
            }
        }

        /// <summary>
        /// http 请求K线
        /// </summary>
        /// <param name="s"></param>
        public void RequestKDataNewHttp(T_KDataReq s)
        {
            // The task body has no outer catch; only the parsing of each row is guarded.
            var t = new Task(() =>
            {
                string klineHost = System.Configuration.ConfigurationManager.AppSettings["KlineAddress"];
                var post = string.Format("goodsNo={0}&contractNo={1}&type={2}&index={3}", s.GoodsNo, s.ContractNo, s.type, s.index);
                var result = ELREVIA.HttpWebRequestHelper.HttpGet(klineHost + "/kline/getKPckline.htm", post, 10000, 10000);
                // An empty or null reply ends the request with no event.
                if (string.IsNullOrEmpty(result))
                    return;

                var resp = Newtonsoft.Json.JsonConvert.DeserializeObject<Core.Model.Resp<Core.Dto.KlineContinuDto>>(result);

                if (resp.Code == 0)
                {
                    var revData = new List<Core.Dto.KLineDto>();

                    // Each row is "time,high,low,close,total,open,avgVolume[,avgPrice]", with time
                    // in milliseconds. Example: "T,12,10,11,500,10.5,120,11.2" gives High 12, Low
                    // 10, Close 11, Open 10.5 and AvgPrice 11.2.
                    for (int i = 0; i < resp.Data.KdList.Count; i++)
                    {
                        var stringKline = resp.Data.KdList[i];

                        if (stringKline != null)//只有非空数据才做 
                        {
                            try
                            {
                                int idx = 0;
                                string[] s2 = stringKline.Kline.Split(',');
                                if (s2.Length >= 7)
                                {
                                    var KD= new KLineDto();
                                    var kLineTime = s2[idx++];
                                    double.TryParse(s2[idx++], out KD.High);
                                    double.TryParse(s2[idx++], out KD.Low);
                                    double.TryParse(s2[idx++], out KD.Close);
                                    int toltal = 0;
                                    int.TryParse(s2[idx++], out toltal);
                                    double.TryParse(s2[idx++], out KD.Open);
                                    int avgVolume = 0;
                                    int.TryParse(s2[idx++], out avgVolume);
                                    // Parsing the time with double.Parse makes a non-numeric time
                                    // throw here, and the outer catch drops that row before it is
                                    // added.
                                    double.Parse(kLineTime);
                                    KD.Date = GetUnixTime(kLineTime);
                                    KD.Time = GetUnitXTime(kLineTime);
                                    // Volume is the total minus the seventh field, e.g. 500 - 120
                                    // = 380. A field that fails to parse counts as 0.
                                    KD.Volume = toltal - avgVolume;
                                    KD.TodayVolume = resp.Data.TodayTotal;
                                    // The eighth field is optional. Reading past the end of the
                                    // array throws inside this try and leaves AvgPrice at its
                                    // default.
                                    try
                                    {
                                        double.TryParse(s2[idx++], out KD.AvgPrice);
                                    }
                                    catch
                                    {
                                    }
                                    
                                    revData.Add(KD);
                                }
                            }
                            catch
                            {

                            }
                        }
                    }
                    // Rows are delivered only when OnKDataHttp has a subscriber. The head is
                    // rebuilt from the response so the same quote-code mapping as the dispatcher
                    // path can run.
                    if (OnKDataHttp != null)
                    {
                        T_KDataHead tkd;
                        tkd = new T_KDataHead();
                        tkd.ContractNo = resp.Data.ContractNo;
                        tkd.GoodsNo = resp.Data.GoodsNo;
                        tkd.Period = resp.Data.Type;
                        tkd.Index = resp.Data.Index;
                        QuoteDispatcher_OnKDataHttp(tkd, revData);

                    }

                }
            });

            t.Start();
        }
        private void QuoteDispatcher_OnKDataHttp(T_KDataHead arg1, List<KLineDto> arg2)
        {
            // Mirrors QuoteDispatcher_OnKData: a null contract becomes "0" and the last matching
            // quote supplies the instrument code.
            string CurrentDominantContract = arg1.ContractNo == null ? "0" : arg1.ContractNo;
            var query = from s in DataList
                        where s.GoodsNo == arg1.GoodsNo && s.CurrentDominantContract == CurrentDominantContract
                        select s;

            if (query.Count() > 0)
            {
                var quote = query.Last();
                var request = new KDataRequest() { InstrumentCode = quote.InstrumentCode, Period = (EnumKPeriod)arg1.Period, index = arg1.Index };
                if (OnKDataHttp != null)
                    OnKDataHttp(request, arg2);
            }
        }
    }
}
