/*
 * Keeps the client's open positions. LoadHttp fetches the user's merged trade orders from the
 * engine host on a background task, maps each record to a ProtoBody_Position and passes the list
 * to OnPositionListResultHttp2. That method rebuilds PositionList under AppGlobal.PositionLock and
 * raises OnDataListChanged. Each Position is built with its white-list instrument, a product-id
 * flag and a floating profit taken from the latest quote of the shared quote service. UpdateQuote
 * later refreshes the counter price and floating profit of matching positions in place as quotes
 * arrive. PositionDetailList is filled by a separate path, which then copies its items into
 * PositionList.
 */
using Common.Enum;
using Common.Struct;
using Common.Util;
using Core.Model;
using Entity;
using ServiceProxy;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Threading.Tasks;
using ELREVIA;

namespace BLL
{
    public class BLLPosition
    {
        /// <summary>
        /// 明细数据变化
        /// </summary>
        public event Action<EnumErrorCode> OnDataListChanged;


        /// <summary>
        /// 列表显示持仓信息
        /// </summary>
        public List<Position> PositionList { get; private set; }

 
        /// <summary>
        /// 持仓明细，关于止盈，止损数据在此
        /// </summary>
        public List<Position> PositionDetailList { get; private set; }

        /// <summary>
        /// Both lists start empty rather than null, so callers can enumerate them before the first
        /// load completes.
        /// </summary>
        public BLLPosition()
        {

            PositionDetailList = new List<Position>();
            PositionList = new List<Position>();
        }




        /// <summary>
        /// 第二版的后台获取持仓列表的方法
        /// </summary>
        /// <param name="list"></param>
        void UpdatePositionDetailList2(List<ProtoBody_Position> list)
        {
            // The lock is the shared AppGlobal.PositionLock, so code taking the same lock sees the
            // list either before Clear or after the last Add, never half rebuilt.
            lock (AppGlobal.PositionLock)
            {
                // Clearing first means a null input leaves PositionList empty rather than
                // unchanged.
                PositionList .Clear();

                var list_instr = BLLFactory.Instance.InstrumentWhiteList.DataList;

                if (list != null)
                {
                    foreach (var item in list)
                    {
                        InstrumentBaseInfo instrument = null;

                        int product_id = 0;

                        // The instrument lookup runs only when the white list has data. Otherwise
                        // instrument stays null and product_id stays 0, so the position gets the
                        // product flag true (0 < 5) and zero floating profit.
                        if (list_instr != null)
                        {
                            instrument = BLLFactory.Instance.InstrumentWhiteList.GetInstrumentByCode(item.instrumentCode);
                            if (instrument != null)
                                int.TryParse(instrument.ProductId, out product_id);
                        }

                        double float_money = 0;

                        // The quote is first looked up by the code joined to the contract with a
                        // dash, since LoadHttp sets time to the dominant contract. The bare code
                        // is tried only if that lookup finds nothing.
                        Quote quote = BLLFactory.Instance.Quote.GetQuoteByInstrumentCode(item.instrumentCode + "-" + item.time);
                        if (quote == null)
                            quote = BLLFactory.Instance.Quote.GetQuoteByInstrumentCode(item.instrumentCode);
                        if (quote != null && instrument != null)
                        {
                            // Floating profit is the price gap times the volume, divided by the
                            // tick size, times the trade unit, negated unless direction is 1.
                            // Example: last 105, open 100, 2 lots, tick size 1, trade unit 10
                            // gives 5*2/1*10 = 100 for direction 1 and -100 otherwise.
                            float_money = (quote.LastPrice - item.price) * item.totalVolumes / instrument.TickSize * instrument.TradeUnit * (item.direction == 1 ? 1 : -1);

                            // Copies the quote's display precision onto the instrument before the
                            // Position is built from it.
                            instrument.Precision = quote.Precision;
                        }
                        // The third argument is true whenever product_id is below 5, including
                        // when the id could not be parsed and stayed 0.
                        PositionList .Add(new Position(item, instrument, product_id < 5, float_money));
                    }
                }
            }
        }




      
        /// <summary>
        /// Same mapping as UpdatePositionDetailList2, but it fills PositionDetailList and does not
        /// take AppGlobal.PositionLock.
        /// </summary>
        void  UpdatePositionDetailList(List<ProtoBody_Position> list)
        {
            PositionDetailList .Clear();

            var list_instr = BLLFactory.Instance.InstrumentWhiteList.DataList;

            if (list != null)
            {
                foreach (var item in list)
                {
                    InstrumentBaseInfo instrument = null;

                    int product_id = 0;

                    if (list_instr != null)
                    {
                        instrument = BLLFactory.Instance.InstrumentWhiteList.GetInstrumentByCode(item.instrumentCode);
                        if (instrument != null)
                            int.TryParse(instrument.ProductId, out product_id);
                    }

                    var quote = BLLFactory.Instance.Quote.GetQuoteByInstrumentCode(item.instrumentCode + "-" + item.time);
                    if (quote == null)
                        quote = BLLFactory.Instance.Quote.GetQuoteByInstrumentCode(item.instrumentCode);

                    double float_money = 0;
                    if (quote != null && instrument != null)
                    {
                        float_money = (quote.LastPrice - item.price) * item.totalVolumes / instrument.TickSize * instrument.TradeUnit * (item.direction == 1 ? 1 : -1);


                        instrument.Precision = quote.Precision;
                    }

                    PositionDetailList .Add(new Position(item, instrument, product_id < 5, float_money));
                }
            }
        }

        /// <summary>
        /// 更新持仓列表
        /// </summary>
        /// <param name="positionDetailList"></param>
        void  UpdatePositionList(List<Position> positionDetailList)
        {
            // Replaces PositionList's contents with the items of the given list while holding the
            // shared lock.
            lock (AppGlobal.PositionLock)
            {
                PositionList .Clear();
                foreach (var item in positionDetailList)
                {
                    PositionList.Add(item);
                }
            }
        }

        /// <summary>
        /// 更新报价
        /// </summary>
        /// <param name="quote"></param>
        public void UpdateQuote(Quote quote)
        {
            try
            {
                // Each position whose code equals the quote's code is refreshed. Exceptions are
                // swallowed, so a failure part way through leaves later positions with their old
                // values.
                foreach (var item in PositionList)
                {
                    if (item.InstrumentCode == quote.InstrumentCode)
                    {
                        var instrument = BLLFactory.Instance.InstrumentWhiteList.GetInstrumentByInstrumentCode(quote.InstrumentCode);
                        if (instrument != null)
                        {
                            item.CounterPrice = quote.LastPrice;


                            if (item.Direction == EnumDirection.Buy)
                            {
                                // A buy gains when the counter price is above the open price, and
                                // a sell uses the reverse difference. This multiplies by the trade
                                // unit before dividing by the tick size, which gives the same
                                // value as the load-time formula: 5*2*10/1 = 100.
                                item.FloatMoney = (item.CounterPrice - item.Price) * item.Volume * instrument.TradeUnit / instrument.TickSize;
                            }
                            else
                            {
                                item.FloatMoney = (item.Price - item.CounterPrice) * item.Volume * instrument.TradeUnit / instrument.TickSize;
                            }
                        }
                    }
                }
            }
            catch
            {

            }
        }

        public void LoadHttp()
        {
            // The task is started but not awaited, so LoadHttp returns at once and
            // OnDataListChanged is raised from a pool thread. Any exception ends the task silently
            // with no event.
            var t = new Task(() =>
            {
                try
                {
                    string engineHost = ConfigurationManager.AppSettings["EngineAddress"];

                    // Asks for the first 100 records (limitStart 0, count 100), sent as the query
                    // string for HttpGet.
                    var post = "from=pc&userToken=" + DispatcherConverter.Token + "&limitStart=" + 0 + "&count=" + 100;
                    var resp = Newtonsoft.Json.JsonConvert.DeserializeObject<Resp<List<TradeOrder>>>(HttpWebRequestHelper.HttpGet(engineHost + "/tradeOrder/getMyTradeOrderForMerge.in", post));
                    var newList = new List<ProtoBody_Position>();
                    if (resp != null)
                    {
                        if (resp.Data != null)
                        {
                            for (int i = 0; i < resp.Data.Count; i++)
                            {
                                var positionDto = new ProtoBody_Position();
                                // Deposit is the per-lot minimum deposit times the matched lots,
                                // e.g. 500 * 3 = 1500.
                                positionDto.deposit = (double)resp.Data[i].MinimumDeposit * resp.Data[i].MatchCount;
                                // UpDown 0 becomes direction 1, which the profit formula counts as
                                // positive. Any other value gives a negated profit.
                                positionDto.direction = resp.Data[i].UpDown + 1;
                                positionDto.instrumentCode = resp.Data[i].GoodsCode == null ? "" : resp.Data[i].GoodsCode;
                                positionDto.totalVolumes = resp.Data[i].MatchCount;
                                positionDto.price = double.Parse(resp.Data[i].MatchPrice.ToString());
                                // time and currentDominantContract both take the dominant
                                // contract, so quote lookups use code-contract keys.
                                positionDto.time = resp.Data[i].CurrentDominantContract;
                                positionDto.currentDominantContract = resp.Data[i].CurrentDominantContract;
                                // A stop price that fails to parse is left as 0.
                                double.TryParse(resp.Data[i].StopLoss, out positionDto.stopLossPrice);
                                double.TryParse(resp.Data[i].StopProfit, out positionDto.stopWinPrice);
                                newList.Add(positionDto);
                            }
                        }
                    }
                    // The list is published only when the response code is 0. Otherwise the
                    // previous PositionList stays as it was.
                    if (resp != null && resp.Code == 0)
                    {
                        OnPositionListResultHttp2(EnumErrorCode.ERR_NOERROR, newList);
                    }
                }
                catch
                {
                }
            });
            t.Start();
        }




        /// <summary>
        /// Fills PositionDetailList, copies it into PositionList, then raises the event. The order
        /// matters because UpdatePositionList reads the freshly filled detail list.
        /// </summary>
        void OnPositionListResultHttp(EnumErrorCode errorCode, List<ProtoBody_Position> list)
        {
            UpdatePositionDetailList(list);
            UpdatePositionList(PositionDetailList);
            if (OnDataListChanged != null)
                OnDataListChanged(errorCode);
        }

        void OnPositionListResultHttp2(EnumErrorCode errorCode, List<ProtoBody_Position> list)
        {
            // Only PositionList is rebuilt here. PositionDetailList keeps whatever it held before.
            UpdatePositionDetailList2(list);
            if (OnDataListChanged != null)
                OnDataListChanged(errorCode);
        }
    }
}
