/*
 * Loads the current trading day's trade history from the engine host and keeps several views of
 * it. LoadHttp starts two independent background requests. The first fetches finished order
 * records and converts them to ProtoBody_Trade items. It then appends Trade entries to TradeList
 * and folds each into a total per instrument, direction and open/offset flag in TradeTotalList,
 * before raising OnDataListChanged and OnTradeHistoryResultToReport. The second fetches trade
 * orders into TradeHistoryList and raises OnGetTradeOrderList. The two tasks are unordered, so
 * either event can fire first.
 */
using Common.Enum;
using Common.Struct;
using Common.Util;
using Core.Dto;
using Core.Model;
using Entity;
using Newtonsoft.Json;
using ServiceProxy;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Threading.Tasks;
using ELREVIA;

namespace BLL
{
    public class BLLTrade
    {
        public bool is_account_report_;

        /// <summary>
        /// 成交明细列表获取完成事件
        /// </summary>
        public event Action OnGetTradeOrderList;

        /// <summary>
        /// 历史交易记录
        /// </summary>
        public List<Core.Dto.TradeOrderOverDto> TradeOrderOverList { get; private set; }
        /// <summary>
        /// H成交视图数据变化事件
        /// </summary>
        public event Action<EnumErrorCode> OnDataListChanged;

        /// <summary>
        /// H转成交回报视图数据变化事件
        /// </summary>
        public event Action<EnumErrorCode> OnTradeHistoryResultToReport;

        /// <summary>
        /// H成交记录数据列表
        /// </summary>
        public List<Trade> TradeList { get; private set; }

        /// <summary>
        /// 按商品分类的交易数据列表
        /// </summary>
        public List<TradeTotal> TradeTotalList { get; private set; }

        /// <summary>
        /// H成交记录数据列表-报表数据
        /// </summary>
        public List<Trade> TradeListToReport { get; private set; }

        /// <summary>
        /// H成交明细列表
        /// </summary>
        public List<TradeOrderDto> TradeHistoryList { get; private set; }

        /// <summary>
        /// TradeHistoryList is not created here and stays null until the detail request succeeds.
        /// </summary>
        public BLLTrade()
        {
            TradeList = new List<Trade>();
            TradeTotalList = new List<TradeTotal>();
            TradeListToReport = new List<Entity.Trade>();
        }

        void CalculateTradeTotal(Trade trade)
        {
            // Totals are keyed by instrument ID, direction and open/offset flag together.
            var item = TradeTotalList.FirstOrDefault(x => x.InstrumentID == trade.InstrumentID && x.Direction == trade.Direction&&x.OpenOffsetFlag==trade.OpenOffsetFlag);
            if (item == null)
            {
                var precision = BLLFactory.Instance.InstrumentWhiteList.GetInstrumentPrecision(trade.InstrumentCode);

                item = new TradeTotal()
                {
                    InstrumentID = trade.InstrumentID,
                    InstrumentCode = trade.InstrumentCode,
                    Direction = trade.Direction,
                    AvgPrice = trade.TradePrice,
                    Precision = precision,
                    TotalVolume = trade.TradeVolume,
                    TotalCommission = trade.Commission,
                    OpenOffsetFlag = trade.OpenOffsetFlag
                };
                TradeTotalList.Add(item);
            }
            else
            {
                var totalVolume = item.TotalVolume + trade.TradeVolume;
                // This is a volume-weighted average: 2 lots at 100 plus 3 at 110 give (200 + 330)
                // / 5 = 106.
                item.AvgPrice = (item.AvgPrice * item.TotalVolume + trade.TradePrice * trade.TradeVolume) / (totalVolume);
                item.TotalVolume = totalVolume;
                item.TotalCommission += trade.Commission;
            }
        }


        /// <summary>
        /// 查询最近历史成交回报，查询条件起始位置为第一条
        /// </summary>
        public void LoadHttp() 
        {
            AppGlobal.Logger.Info("LoadHttp：H加载当天历史交易记录");
            // Empty times make GetHistoryHttp fill in the trading-day window, and the first 200
            // records are requested.
            GetHistoryHttp("",  "", 200,  0);
            GetHistoryForDetailHttp();
        }


        public void GetHistoryHttp(string startTime = "", string endTime = "", int count = 200, int limitStart = 0)
        {
            var t = new Task(() =>
            {
                try
                {
                    AppGlobal.Logger.Info("H请求历史交易记录回报");

                    // The trading day starts at 06:00. At or after 06:00 the window begins at
                    // 06:00 today; before it, at 06:00 the previous day. For example, a call at
                    // 03:00 covers yesterday 06:00 to today 23:59:59.
                    if (string.IsNullOrEmpty(startTime))
                        startTime = System.DateTime.Now.Hour >= 6 ? System.DateTime.Now.ToString("yyyy-MM-dd 06:00:00") : System.DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd 06:00:00");
                    if (string.IsNullOrEmpty(endTime))
                        endTime = System.DateTime.Now.ToString("yyyy-MM-dd 23:59:59");

                    string engineHost = ConfigurationManager.AppSettings["EngineAddress"];
                    var post = string.Format("from=pc&userToken={0}&limitStart={1}&count={2}&startTime={3}&endTime={4}", DispatcherConverter.Token, limitStart, count, startTime, endTime);
                    var resp = JsonConvert.DeserializeObject<Resp<List<TradeOrderOverDto>>>(HttpWebRequestHelper.HttpGet(engineHost + "/orderOverRecord/getOrderOverRecordByUserId.in", post));
                    var newList = new List<ProtoBody_Trade>();
                    // A reply that does not deserialise ends in the empty catch with no event.
                    if (resp.Data != null)
                    {
                        TradeOrderOverList = resp.Data;
                        for (int i = 0; i < resp.Data.Count; i++)
                        {
                            // UpDown 0 maps to direction 1 and anything else to 2.
                            byte direction =(byte) (resp.Data[i].UpDown == 0 ? 1 : 2);
                            // tradeTime turns the record's millisecond start time into local text
                            // through GetUnixTime.
                            newList.Add(new ProtoBody_Trade()
                            {
                                instrumentName = resp.Data[i].GoodsName,
                                tradePrice = resp.Data[i].MatchPrice,
                                tradeID = resp.Data[i].TrustOrderId,
                                tradevolumes = resp.Data[i].MatchCount,
                                tradeTime = GetUnixTime(resp.Data[i].StartTime),
                                direction = direction,
                            });
                        }
                    }
                    // Events fire only for code 0. TradeOrderOverList may already have been
                    // replaced even when the code is not 0.
                    if (resp.Code == 0)
                    {
                        OnTradeHistoryListResultHttp(EnumErrorCode.ERR_NOERROR, newList);
                    }




                }
                catch
                {
                }
            });

            t.Start();
        }

        /// <summary>
        /// Converts milliseconds since 1970, with the base shifted to local time, into "yyyy-MM-dd
        /// HH:mm:ss" text. double.Parse throws on non-numeric input.
        /// </summary>
        public string GetUnixTime(string time)
        {
            DateTime dt1970 = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            DateTime current = dt1970.AddMilliseconds(double.Parse(time));
            return  current.ToString("yyyy-MM-dd HH:mm:ss");
        }

        void OnTradeHistoryListResultHttp(EnumErrorCode errorCode, List<ProtoBody_Trade> list)
        {
            AppGlobal.Logger.Info("H请求历史交易记录回报");
            if (list != null)
            {
                foreach (var item in list)
                {
                    // Precision is looked up by the trade's instrument name.
                    int precision = BLLFactory.Instance.InstrumentWhiteList.GetInstrumentPrecision(item.instrumentName);
                    var trade = new Entity.Trade(item, precision);
                    // Entries are appended. Nothing here clears TradeList or TradeTotalList, so
                    // each completed load adds its trades and volumes on top of earlier ones.
                    TradeList.Add(trade);
                    CalculateTradeTotal(trade);
                }
            }
            //完成历史记录查询

            OnDataListChanged?.Invoke(errorCode);

            if (OnTradeHistoryResultToReport != null)
            {
                OnTradeHistoryResultToReport(errorCode);
            }
        }




        /// <summary>
        /// 协议接口 历史交易查询 告诉你某交易下，每笔成交记录的价格和数量，用于交易明细中查询交易详情。
        /// </summary>
        public void GetHistoryForDetailHttp()
        {
            var t = new Task(() =>
            {
                try
                {
                    AppGlobal.Logger.Info("H获取历史成交记录明细");

                    string startTime = System.DateTime.Now.Hour >= 6 ? System.DateTime.Now.ToString("yyyy-MM-dd 06:00:00") : System.DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd 06:00:00");
                    string endTime = System.DateTime.Now.ToString("yyyy-MM-dd 23:59:59");

                    string engineHost = ConfigurationManager.AppSettings["EngineAddress"];
                    
                    // Uses the same 06:00 window, but with a fixed count of 100 starting from
                    // record 0.
                    var post = "from=pc&userToken=" + DispatcherConverter.Token + "&limitStart=" + 0 + "&count=" + 100 + "&startTime=" + startTime + "&endTime=" + endTime;
                    var resp = JsonConvert.DeserializeObject<Resp<List<TradeOrderDto>>>(HttpWebRequestHelper.HttpGet(engineHost + "/tradeOrder/getTradeOrderForApp.in", post));
                    if (resp.Code == 0)
                    {
                        // Data replaces the list as a whole, so it may be null if the reply
                        // carries no data.
                        TradeHistoryList = resp.Data;
                        OnGetTradeOrderList?.Invoke();

                    }

                }
                catch
                {
                }
            });

            t.Start();
        }
    }
}
