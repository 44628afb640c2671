/*
 * Fetches trade history through the trade dispatcher for two consumers and keeps per-instrument
 * totals of trades. Load requests the current trading day into TradeList and TradeTotalList, while
 * GetTradeHistoryByDate requests any range into TradeListToReport and sets is_account_report_ so
 * replies go to the report path instead. Replies arrive page by page in OnTradeHistoryListResult,
 * which asks for the next page by reusing the shared _tradeHistoryReq and raises the matching
 * completion event after the last page or an error. OnMessage and OnCreateConditionOrderError
 * forward subscriptions straight to the dispatcher's events.
 */
using BLL.BLLFactory;
using Common.Enum;
using Common.Model;
using Common.Service;
using Common.Struct;
using Common.Util;
using Entity;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BLL
{
	public class BLLTrade
	{
		/// <summary>
		/// Adding or removing a handler acts directly on the dispatcher's event; this class keeps
		/// no handler list of its own.
		/// </summary>
		public event Action<string> OnMessage
		{ 
			add
			{
                BLLFactory.BLLFactory.ProxyDispatcher.TradeDispatcher.OnMessage += value; 
			}
			remove
			{
                BLLFactory.BLLFactory.ProxyDispatcher.TradeDispatcher.OnMessage -= value;
			}
		}

        public event Action<string> OnCreateConditionOrderError
        {
            add
            {
                BLLFactory.BLLFactory.ProxyDispatcher.TradeDispatcher.OnCreateConditionOrderError += value;
            }
            remove
            {
                BLLFactory.BLLFactory.ProxyDispatcher.TradeDispatcher.OnCreateConditionOrderError -= value;
            }
        }
		public List<Trade> TradeList { get; private set; }

        public List<TradeTotal> TradeTotalList { get; private set; }

        public event Action<EnumErrorCode> OnDataListChanged;

        public ResponseDetail ResponseDetail { get { return BLLFactory.BLLFactory.ProxyDispatcher.TradeDispatcher.ResponseDetail; } }

        public List<Trade> TradeListToReport { get; private set; }
        public event Action<EnumErrorCode> OnTradeHistoryResultToReport;

        /// <summary>
        /// Shared by both request paths; ContinueGetTradeHistoryByDate changes its pageIndex, so
        /// starting a new request while pages are still arriving changes which request later pages
        /// are fetched with.
        /// </summary>
        private ProtoBody_TradeHistoryReq _tradeHistoryReq;

		public BLLTrade()
		{
			this.TradeList = new List<Trade>();
            this.TradeTotalList = new List<TradeTotal>();
            this.TradeListToReport = new List<Trade>();
			BLLFactory.BLLFactory.ProxyDispatcher.TradeDispatcher.OnTradeHistoryListResult += new CustomDelegates.OnTradeHistoryListResultHandler(this.OnTradeHistoryListResult);
		}

        /// <summary>
        /// 获取当天的历史成交
        /// </summary>
		public void Load()
		{
			AppGlobal.Logger.Info("BLLTradeHistory.Load()：加载当天历史交易记录");
			this.TradeList.Clear();
            this.TradeTotalList.Clear();
            
            String dayZeroHour = "06:00:00";
            String startTimes;
            // A plain string compare works because "HH:mm:ss" is fixed-width 24-hour time; at
            // "05:59:59", which sorts before "06:00:00", the start moves to 06:00 yesterday.
            if (DateTime.Now.ToString("HH:mm:ss").CompareTo(dayZeroHour) < 0)
            {
                startTimes = DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd 06:00:00");
            }
            else
            {
                startTimes = DateTime.Today.ToString("yyyy-MM-dd 06:00:00");
            }

            this._tradeHistoryReq = new ProtoBody_TradeHistoryReq
			{
				userId = BLLFactory.BLLFactory.Instance.Login.LoginUser.UserID,
				pageIndex = 1,
                startTime = startTimes,
                endTime = DateTime.Today.AddDays(1).ToString("yyyy-MM-dd HH:mm:ss"),
			};
            BLLFactory.BLLFactory.ProxyDispatcher.TradeDispatcher.GetTradeHistoryList(_tradeHistoryReq);
		}

        public void GetHistory()
        {
            ProxyClient proxyClient = BLLFactory.BLLFactory.ProxyDispatcher.ProxyClient;
            // Sends the packet straight through ProxyClient with an empty body rather than through
            // a dispatcher request method.
            proxyClient.SendProtoBody(0x00010921, new byte[0], 0);
        }

        public void GetHistoryForDetail()
        {
            ProxyClient proxyClient = BLLFactory.BLLFactory.ProxyDispatcher.ProxyClient;
            proxyClient.SendProtoBody(0x00000000, new byte[0], 0);
        }

        /// <summary>
        /// Routes every reply: while true, pages go to TradeListToReport, so a reply to Load
        /// arriving in that time also goes to the report list.
        /// </summary>
        public bool is_account_report_ = false;

        /// <summary>
        /// 获取指定日期范围内的历史交易记录
        /// </summary>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        public void GetTradeHistoryByDate(DateTime startDate, DateTime endDate)
        {
            AppGlobal.Logger.Info("BLLTradeHistory.GetTradeHistoryByDate()：请求时间段内的历史交易记录");
            
            this.TradeListToReport.Clear();

            // Set before sending so the first reply is already routed to the report path.
            this.is_account_report_ = true;
            this._tradeHistoryReq = new ProtoBody_TradeHistoryReq
            {
                userId = BLLFactory.BLLFactory.Instance.Login.LoginUser.UserID,
                pageIndex = 1,
                startTime = startDate.ToString("yyyy-MM-dd HH:mm:ss"),
                endTime = endDate.ToString("yyyy-MM-dd HH:mm:ss")
            };
            BLLFactory.BLLFactory.ProxyDispatcher.TradeDispatcher.GetTradeHistoryList(this._tradeHistoryReq);
        }

        private bool ContinueGetTradeHistoryByDate(ProtoBody_PageInfo pageInfo)
        {
            var totalPage = 0;
            // Rounds the page count up: 45 records at 20 per page gives 45 / 20 + 1 = 3 pages, and
            // 0 records gives 0 pages.
            if (pageInfo.recordCount % pageInfo.pageSize == 0)
            {
                totalPage = pageInfo.recordCount / pageInfo.pageSize;
            }
            else
            {
                totalPage = pageInfo.recordCount / pageInfo.pageSize + 1;

            }
            // Returns true when this page is the last one; otherwise requests the next page and
            // returns false, so the reply handler drives paging one page at a time.
            if (totalPage <= pageInfo.pageIndex)
            {
                return true;
            }
            else
            {
                this._tradeHistoryReq.pageIndex = pageInfo.pageIndex + 1;
                BLLFactory.BLLFactory.ProxyDispatcher.TradeDispatcher.GetTradeHistoryList(this._tradeHistoryReq);
                return false;
            }
        }

        private void OnTradeHistoryListResult(EnumErrorCode errorCode, ProtoBody_PageInfo? pageInfo, List<ProtoBody_Trade> list)
        {
            AppGlobal.Logger.Info("BLLTradeHistory.OnTradeHistoryListResult()：请求历史交易记录回报");

            var isReportFinish = false;
            if (pageInfo != null)
            {
                // The next page is requested before the current page's trades are processed; a
                // reply without page info counts as the final page.
                isReportFinish = this.ContinueGetTradeHistoryByDate(pageInfo.Value);

            }
            else
            {
                isReportFinish = true;
            }

            // Trades are added to TradeList only when OnDataListChanged has subscribers; without
            // any, the page's trades are discarded.
            if (!this.is_account_report_ && this.OnDataListChanged != null)
            {
                if (list != null)
                {
                    foreach (var item in list)
                    {
                        // Precision comes from the white list by instrument name and is 0 when no
                        // entry matches.
                        var precision = BLLFactory.BLLFactory.Instance.InstrumentWhiteList.GetInstrumentPrecision(item.instrumentName);
                        var info = new Trade(item, precision);
                        this.TradeList.Add(info);

                        this.CalculateTradeTotal(info);
                    }
                }
                // The event fires once after the last page, or on an error page even though a next
                // page may already have been requested.
                if (isReportFinish || (errorCode != EnumErrorCode.Success))
                {
                    this.OnDataListChanged(errorCode);
                }
            }

            if (is_account_report_ &&
                this.OnTradeHistoryResultToReport != null)
            {
                if (list != null)
                {
                    foreach (var item in list)
                    {
                        var precision = BLLFactory.BLLFactory.Instance.InstrumentWhiteList.GetInstrumentPrecision(item.instrumentName);
                        var info = new Trade(item, precision);
                        this.TradeListToReport.Add(info);
                    }
                }
                if (isReportFinish || (errorCode != EnumErrorCode.Success))
                {
                    // Cleared before raising the event so later replies, including any remaining
                    // pages, go to the normal path.
                    is_account_report_ = false;
                    this.OnTradeHistoryResultToReport(errorCode);
                }
            }
		}

        /// <summary>
        /// Adds one trade outside the paged replies, updates its total and always reports Success
        /// to subscribers.
        /// </summary>
        public void AddTradeRecord(Trade trade)
        {
            this.TradeList.Add(trade);

            this.CalculateTradeTotal(trade);

            if (this.OnDataListChanged != null)
            {
                this.OnDataListChanged(EnumErrorCode.Success);
            }
        }

        private void CalculateTradeTotal(Trade trade)
        {
            // Totals are kept per combination of instrument id, direction and open/offset flag.
            var total = this.TradeTotalList.FirstOrDefault(x => x.InstrumentID == trade.InstrumentID&&
                x.Direction == trade.Direction&&x.OpenOffsetFlag==trade.OpenOffsetFlag);
            if (total == null)
            {
                var precision = BLLFactory.BLLFactory.Instance.InstrumentWhiteList.GetInstrumentPrecision(trade.InstrumentCode);

                total = new TradeTotal()
                {
                    InstrumentID = trade.InstrumentID,
                    InstrumentCode = trade.InstrumentCode,
                    Direction = trade.Direction,
                    AvgPrice = trade.TradePrice,
                    Precision = precision,
                    TotalVolume = trade.TradeVolume,
                    TotalCommission = trade.Commission,
                    OpenOffsetFlag = trade.OpenOffsetFlag,
                };
                this.TradeTotalList.Add(total);
            }
            else
            {
                int totalVolume = total.TotalVolume + trade.TradeVolume;

                // Volume-weighted average: 2 lots at 100 plus 3 lots at 110 gives (200 + 330) / 5
                // = 106.
                total.AvgPrice = (total.AvgPrice * total.TotalVolume + trade.TradePrice * trade.TradeVolume) / totalVolume;
                total.TotalVolume = totalVolume;
                total.TotalCommission += trade.Commission;
            }
        }
	}
}
