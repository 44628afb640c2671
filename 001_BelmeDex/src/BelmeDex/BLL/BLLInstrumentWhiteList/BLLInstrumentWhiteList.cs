/*
 * Loads the logged-in user's instrument white list in two steps and answers lookups against it.
 * Load asks the user dispatcher for the white-listed instrument ids; a reply for the current user
 * then triggers a request for those instruments' base info. The base-info reply replaces DataList
 * and raises OnDataListChanged with its error code. DataList is null until the first non-null
 * base-info reply arrives. The lookup methods search DataList for precision, currency or a
 * matching instrument by id, product code or instrument code.
 */
using BLL.BLLFactory;
using Common.Enum;
using Common.Util;
using Entity;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BLL
{
	public class BLLInstrumentWhiteList
	{
		public event Action<EnumErrorCode> OnDataListChanged;

		public List<InstrumentBaseInfo> DataList { get; private set; }

		public BLLInstrumentWhiteList()
		{
            BLLFactory.BLLFactory.ProxyDispatcher.IntrumentDispatcher.OnInstrumentBaseInfoListResult += new CustomDelegates.OnListResultHandler<Common.Struct.ProtoBody_InstrumentBaseInfo>(OnInstrumentBaseInfoListResult);
			BLLFactory.BLLFactory.ProxyDispatcher.UserDispatcher.OnGetUserInstrumentWhiteList += new Action<int, List<int>>(this.OnUserInstrumentWhiteListResult);
        }

		public void Load()
		{
			AppGlobal.Logger.Info("BLLInstrumentWhiteList.LoadInstrumentWhiteList()：加载合约白名单");
			var userId = BLLFactory.BLLFactory.Instance.Login.LoginUser.UserID;
            BLLFactory.BLLFactory.ProxyDispatcher.UserDispatcher.GetUserInstrumentWhiteList(userId);
		}

		private void OnUserInstrumentWhiteListResult(int userId, List<int> instrumentIds)
		{
			AppGlobal.Logger.Info("BLLInstrumentWhiteList.OnUserInstrumentWhiteListResult()：请求合约白名单回报");
			// A reply for any other user id is logged and dropped, so no base-info request is sent
			// for it.
			if (userId != BLLFactory.BLLFactory.Instance.Login.LoginUser.UserID)
			{
				AppGlobal.Logger.Error("请求合约白名单回报，返回的不是当前登录用户的合约白名单");
				return;
			}
            BLLFactory.BLLFactory.ProxyDispatcher.IntrumentDispatcher.ReqInstrumentBaseInfoList(instrumentIds);
		}

		private void OnInstrumentBaseInfoListResult(EnumErrorCode errorCode, List<Common.Struct.ProtoBody_InstrumentBaseInfo> instrumentBaseInfoList)
		{
			AppGlobal.Logger.Info("BLLInstrumentWhiteList.OnInstrumentBaseInfoListResult()：请求合约基本信息列表回报");
			// A null reply keeps the previous DataList but still raises OnDataListChanged with the
			// error code.
			if (instrumentBaseInfoList != null)
			{
                this.DataList = instrumentBaseInfoList.Select(x => new InstrumentBaseInfo(x)).ToList();
			}
			if (this.OnDataListChanged != null)
			{
				this.OnDataListChanged(errorCode);
			}
        }

        public int GetInstrumentPrecision(string instrumentCode)
        {
            // Codes of two characters or fewer return 0, because the comparison below drops the
            // last character.
            if (instrumentCode == null || instrumentCode == "" || instrumentCode.Length <= 2)
            {
                return 0;
            }
            foreach (var item in this.DataList)
            {
                // Both codes lose their last character before comparing, so "XY5" and "XY7" both
                // become "XY" and match the same entry.
                var code = item.InstrumentCode.Substring(0, item.InstrumentCode.Length - 1);
                var temp = instrumentCode.Substring(0, instrumentCode.Length - 1);
                if (code == temp)
                {
                    return item.Precision;
                }
            }
            // Also 0 when no entry matches.
            return 0;
        }

        public InstrumentBaseInfo GetInstrumentById(int instrumentId)
        {
            return this.DataList.FirstOrDefault(x => x.InstrumentId == instrumentId);
        }

        public InstrumentBaseInfo GetInstrumentByCode(string code)
        {
            if (string.IsNullOrEmpty(code))
            {
                return null;
            }
            // Matches ProductCode, not InstrumentCode, and returns the first such entry.
            return this.DataList.FirstOrDefault(x => x.ProductCode == code);
        }

        public InstrumentBaseInfo GetMainInstrumentByMasterCode(string code)
        {
            if (string.IsNullOrEmpty(code))
            {
                return null;
            }
            if (this.DataList != null)
            {
                for (int i = 0; i < this.DataList.Count; i++)
                {
                    var item = this.DataList[i];
                    // Returns the first entry that is flagged IsMain and has this product code;
                    // null when none matches or DataList has not been loaded.
                    if (item.IsMain&&item.ProductCode==code)
                    {
                        return item;
                    }
                }
            }
            return null;
        }

        public InstrumentBaseInfo GetInstrumentByInstrumentCode(string code)
        {
            if (string.IsNullOrEmpty(code))
            {
                return null;
            }
            // Requires an exact match on the full instrument code.
            return this.DataList.FirstOrDefault(x => x.InstrumentCode == code);
        }

        public List<string> GetAllCode()
        {
            var allCode = new List<string>();
            allCode = this.DataList.Select(x => x.InstrumentCode).ToList();
            return allCode;
        }

        public string GetCurrency(string code)
        {
            foreach (var item in this.DataList)
            {
                if (item.InstrumentCode == code)
                {
                    string str = item.Currency;
                    // Returns the part of Currency before the first colon, so "X:Y" gives "X"; a
                    // matching entry without a colon is skipped and the search continues, which
                    // can end in null.
                    int j = str.IndexOf(":");
                    if (j != -1)
                        return str.Substring(0, j);
                }
            }
            return null;
        }
	}
}
