/*
 * Keeps the user's open positions in two lists and refreshes them from trade dispatcher replies.
 * Load asks for the logged-in user's positions. OnPositionListResult rebuilds PositionDetailList
 * from the reply, pricing each entry against the instrument white list and the current quote. It
 * then copies those entries into PositionList and raises OnDataListChanged. Later capital, stop
 * order and quote updates patch fields on the existing Position objects without sending a new
 * request. Both lists are cleared and refilled in place, so a caller holding either list keeps the
 * same list object.
 */
using System;
using System.Collections.Generic;
using Common.Enum;
using Common.Struct;
using Common.Util;
using Entity;

namespace BLL
{
    public class BLLPosition
    {
        #region 事件
        public event Action<EnumErrorCode> OnDataListChanged;
        #endregion

        #region 属性
        /// <summary>
        /// After a reply, both lists hold the same Position instances, because PositionList is
        /// filled element by element from PositionDetailList.
        /// </summary>
        public List<Position> PositionDetailList { get; private set; }//持仓详情
        public List<Position> PositionList { get; private set; }//持仓列表
        #endregion

        public BLLPosition()
        {
            this.PositionDetailList = new List<Position>();
            this.PositionList = new List<Position>();

            BLLFactory.ProxyDispatcher.TradeDispatcher.OnGetPosition += this.OnPositionListResult;
        }

        //加载
        public void Load()
        {
            AppGlobal.Logger.Info("BLLPosition.Load()：加载用户持仓列表");
            // Requires a completed trading login, because LoginUser is null before one succeeds.
            int userID = BLLFactory.Instance.Login.LoginUser.UserID;
            BLLFactory.ProxyDispatcher.TradeDispatcher.GetPosition(userID);
        }

        private void OnPositionListResult(EnumErrorCode errorCode, List<ProtoBody_Position> list)
        {
            AppGlobal.Logger.Info("BLLPosition.OnPositionListResult()：加载用户持仓列表回报");
            // The detail list must be rebuilt first, since UpdatePositionList copies from it.
            UpdatePositionDetailList(list);
            UpdatePositionList(this.PositionDetailList);

            if (this.OnDataListChanged != null)
            {
                // Raised with the reply's code whatever it is, and only after both lists have been
                // rebuilt.
                this.OnDataListChanged(errorCode);
            }
        }

        /// <summary>
        /// 更新持仓详情
        /// </summary>
        /// <param name="list"></param>
        private void UpdatePositionDetailList( List<ProtoBody_Position> list)
        {
            // 清空列表
            PositionDetailList.Clear();

            // When the white list's DataList is null, instrument stays null for every item. Each
            // position then gets zero floating profit and productId 0.
            List<InstrumentBaseInfo> instruments = BLLFactory.Instance.InstrumentWhiteList.DataList;
            if (list != null)
            {
                foreach (var item in list)
                {
                    InstrumentBaseInfo instrument = null;
                    // productId stays 0 when the instrument is missing or its ProductId is not
                    // numeric; 0 < 5 then passes true to the Position constructor.
                    int productId = 0;
                    // 白名单不为空时，
                    if (instruments != null)
                    {
                        instrument = BLLFactory.Instance.InstrumentWhiteList.GetInstrumentByCode(item.instrumentCode);
                        if (instrument != null)
                        {
                            int.TryParse(instrument.ProductId, out productId);
                        }
                    }

                    // Looks up the code joined with the position's time first, e.g. code "AB" and
                    // time "01" give "AB-01", and falls back to the bare code when that finds
                    // nothing.
                    Quote quote = BLLFactory.Instance.Quote.GetQuoteByInstrumentCode(string.Format("{0}-{1}", item.instrumentCode, item.time));
                    if (quote == null)
                    {
                        quote = BLLFactory.Instance.Quote.GetQuoteByInstrumentCode(item.instrumentCode);
                    }
                    double FloatMoney = 0;
                    if (instrument != null && quote != null)
                    {
                        // Example: bought at 100, last price 102, volume 3, tick size 0.5, trade
                        // unit 10 gives 2 * 3 / 0.5 * 10 * 1 = 120. The same figures on a sell
                        // position give -120.
                        FloatMoney = (quote.LastPrice - item.price) * item.totalVolumes / instrument.TickSize * instrument.TradeUnit * ((int)item.direction == (int)Common.Enum.EnumDirection.BUY ? 1 : -1);
                        // The quote's precision is written onto the instrument before that
                        // instrument is passed to the new Position.
                        instrument.Precision = quote.Precision;
                    }
                    PositionDetailList.Add(new Position(item, instrument, productId < 5, FloatMoney));
                }
            }
        }

        /// <summary>
        /// 更新持仓列表（持仓详情的合并）
        /// </summary>
        /// <param name="positionDetailList"></param>
        private void UpdatePositionList(List<Position> positionDetailList)
        {
            // 清空列表
            this.PositionList.Clear();
            // Nothing is merged: each detail becomes one entry, so both lists always have the same
            // count.
            foreach (var item in positionDetailList)
            {
                this.PositionList.Add(item);
            }
        }

        /// <summary>
        /// 收到资金变化推送时
        /// </summary>
        /// <param name="capital"></param>
        public void UpdateCapital(Capital capital)
        {
            // Every position receives the same deposit figure from the capital push.
            foreach (var position in this.PositionList)
            {
                position.UserDepositMoney = capital.UserDepositMoney;
            }
        }

        /// <summary>
        /// 收到止损止盈修改时
        /// </summary>
        /// <param name="order"></param>
        public void UpdateStopLoss(StopProfitAndLossOrder order)
        {
            foreach (var item in this.PositionDetailList)
            {
                // Every detail entry with a matching PositionId is updated. Since PositionList
                // holds the same objects after a reload, the change shows there too.
                if (item.PositionId == order.PositionID)
                {
                    item.stopLossPrice = order.StopLossPrice;// 止损价
                    item.stopWinPrice = order.StopWinPrice; // 止盈价格
                }
            }
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="quote"></param>
        public void UpdateQuote(Quote quote)
        {

            // Any exception raised while updating is swallowed. Positions processed before the
            // failure keep their new values and the rest stay unchanged.
            try
            {
                foreach (var position in this.PositionList)
                {
                    if (position.InstrumentCode == quote.InstrumentCode)
                    {
                        InstrumentBaseInfo instrument = BLLFactory.Instance.InstrumentWhiteList.GetInstrumentByInstrumentCode(quote.InstrumentCode);
                        if (instrument != null)
                        {
                            position.CounterPrice = quote.LastPrice;
                            if (position.Direction == EnumDirection.BUY)
                            {
                                // Buy profit rises with the counter price. Example: price 100,
                                // counter 102, volume 3, unit 10, tick 0.5 gives 2 * 3 * 10 / 0.5
                                // = 120. The sell branch flips the subtraction.
                                position.FloatMoney = (position.CounterPrice - position.Price) * position.Volume * instrument.TradeUnit / instrument.TickSize;
                            }
                            else
                            {
                                position.FloatMoney = (position.Price - position.CounterPrice) * position.Volume * instrument.TradeUnit / instrument.TickSize;
                            }
                        }

                    }
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// 用属性ID获取手数
        /// </summary>
        /// <returns></returns>
        public int GetVolumeBuyInstrumentID(int id)
        {
            // Returns the volume of the first detail entry with that instrument id, or 0 when none
            // matches; later entries for the same instrument are not added.
            int volume = 0;
            if (PositionDetailList != null)
            {
                foreach (var item in PositionDetailList)
                {
                    if (item.InstrumentId == id)
                    {
                        volume = item.Volume;
                        break;
                    }
                }
            }
            return volume;
        }
    }
}
