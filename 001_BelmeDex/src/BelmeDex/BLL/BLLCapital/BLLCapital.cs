/*
 * Requests the logged-in user's capital, capital history and fund curve through the capital
 * dispatcher, and republishes the dispatcher's asynchronous replies as events. The constructor
 * subscribes to the dispatcher's three result events, so each Get method only sends a request and
 * the matching private handler runs later when the reply arrives. Capital replies update one
 * shared Capital object in place. Fund curve replies append to FundCurveItems, which GetFundCurve
 * clears before each request.
 */
using BLL.BLLFactory;
using Common.Enum;
using Common.Model;
using Common.Struct;
using Common.Util;
using Entity;
using System;
using System.Collections.Generic;

namespace BLL
{
	public class BLLCapital
	{
		public event Action<Capital> OnCapital;

        public event Action<HistoryCapitalInfo> OnCapitalHistory;

        public event Action<EnumErrorCode> OnFundCurveChanged;

        public Capital UserCapital { get; set; }

        /// <summary>
        /// Filled only by fund curve replies and cleared only by GetFundCurve, so several replies
        /// to one request accumulate here.
        /// </summary>
        public List<FundCurveItem> FundCurveItems { get; private set; }

		public BLLCapital()
		{
			this.UserCapital = new Capital();
            this.FundCurveItems = new List<FundCurveItem>();
			// These subscriptions are how replies reach this instance; without them the Get
			// methods send requests whose results are never seen here.
			BLLFactory.BLLFactory.ProxyDispatcher.CapitalDispatcher.OnCapitalResult += new CustomDelegates.OnCapitalResultHandler(this.OnCapitalResult);
            BLLFactory.BLLFactory.ProxyDispatcher.CapitalDispatcher.OnCapitalHistoryResult += new CustomDelegates.OnCapitalHistoryResultHandler(this.OnCapitalHistoryResult);
            BLLFactory.BLLFactory.ProxyDispatcher.CapitalDispatcher.OnFundCurveListResult += new CustomDelegates.OnListResultHandler<ProtoBody_FundCurve>(OnGetFundCurveResult);
		}

		public void GetCapital()
		{
			// The request is always for the user currently held by the login object, not a
			// caller-chosen user.
			int userId = BLLFactory.BLLFactory.Instance.Login.LoginUser.UserID;
			BLLFactory.BLLFactory.ProxyDispatcher.CapitalDispatcher.GetCapital(userId);
		}

		private void OnCapitalResult(ProtoBody_Capital capital)
		{
            // The existing Capital instance is updated rather than replaced, so code that kept a
            // reference to UserCapital sees the new values.
            this.UserCapital.Update(capital);
            if (this.OnCapital != null)
            {
                this.OnCapital(this.UserCapital);
            }
		}

        public void GetHistoryCapital(DateTime startDate, DateTime endDate)
        {
            AppGlobal.Logger.Info("BLLCapital.GetHistoryCapital()：获取用户历史资金信息");
            int userId = BLLFactory.BLLFactory.Instance.Login.LoginUser.UserID;
            BLLFactory.BLLFactory.ProxyDispatcher.CapitalDispatcher.GetCapitalHistory(userId, startDate, endDate);
        }

        public ResponseRecord ResponseRecord { get { return BLLFactory.BLLFactory.ProxyDispatcher.CapitalDispatcher.ResponseRecord; } }

        private void OnCapitalHistoryResult(ProtoBody_CapitalHistory capitalHistory)
        {
            AppGlobal.Logger.Info("BLLCapital.OnCapitalHistoryResult()：获取用户历史资金信息回报");
            HistoryCapitalInfo info = new HistoryCapitalInfo(capitalHistory);
            if (this.OnCapitalHistory != null)
            {
                this.OnCapitalHistory(info);
            }
        }

        public void GetFundCurve(DateTime startDate, DateTime endDate)
        {
            // Cleared before sending so the curve for the new range is not appended to the
            // previous one.
            this.FundCurveItems.Clear();

            AppGlobal.Logger.Info("BLLCapital.GetFundCurve()：获取用户资金曲线信息");
            int userId = BLLFactory.BLLFactory.Instance.Login.LoginUser.UserID;
            BLLFactory.BLLFactory.ProxyDispatcher.CapitalDispatcher.GetFundCurve(userId, startDate, endDate);
        }

        private void OnGetFundCurveResult(EnumErrorCode errorCode, List<ProtoBody_FundCurve> list)
        {
            AppGlobal.Logger.Info("BLLCapital.OnGetFundCurveResult()：获取用户资金曲线信息回报");
            // A null list adds nothing but still raises OnFundCurveChanged, so subscribers always
            // learn the error code.
            if (list != null)
            {
                foreach (var item in list)
                {
                    FundCurveItem info = new FundCurveItem(item);
                    this.FundCurveItems.Add(info);
                }
            }
            if (OnFundCurveChanged != null)
            {
                OnFundCurveChanged(errorCode);
            }
        }

	}

}
