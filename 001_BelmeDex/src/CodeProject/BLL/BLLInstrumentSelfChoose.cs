/*
 * Keeps the logged-in user's favourite instruments. Load reads the saved instrument codes from a
 * per-user local cache and keeps only the whitelist entries whose code is among them. Update
 * writes a new selection back to that cache. Both replace DataList and then raise
 * OnDataListChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Entity;
using BLL.LocalCache;
using Common.Util;
using ServiceProxy;
using ServiceController;

namespace BLL
{
    public class BLLInstrumentSelfChoose
    {
        private SelfChooseInstrumentsLocalCache _localCache;

        public List<InstrumentBaseInfo> DataList { get; private set; }

        public event Action OnDataListChanged;

        public void Load()
        {
            AppGlobal.Logger.Info("BLLInstrumentSelfChoose.Load()：加载自选合约列表");
            int userId = BLLFactory.Instance.Login.LoginUser.UserID;

            // The cache is keyed by the current user id, so Load must run after login and before
            // Update, which writes through this field.
            _localCache = new SelfChooseInstrumentsLocalCache(userId);

            List<string> codeList = _localCache.GetInstrumentCodeList();

            List<InstrumentBaseInfo> tradeableList = BLLFactory.Instance.InstrumentWhiteList.DataList;
            if (tradeableList != null)
            {
                // The result follows the whitelist's order, not the saved code order, and saved
                // codes that are not in the whitelist are dropped.
                DataList = tradeableList.Where(x => codeList.Contains(x.InstrumentCode)).ToList();
            }
            else
            {
                DataList = new List<InstrumentBaseInfo>();
            }

            if (OnDataListChanged != null)
            {
                OnDataListChanged();
            }
        }

        public void Update(List<InstrumentBaseInfo> list)
        {
            AppGlobal.Logger.Info("BLLInstrumentSelfChoose.Update()：更新自选合约列表");
            List<string> codeList = list.Select(x => x.InstrumentCode).ToList();
            _localCache.SetInstrumentCodeList(codeList);
            
            // The caller's list object itself becomes DataList.
            DataList = list;
            if (OnDataListChanged != null)
            {
                OnDataListChanged();
            }
        }
    }
}
