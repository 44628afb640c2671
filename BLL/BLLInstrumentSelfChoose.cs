/*
 * Keeps the user's chosen instruments as a subset of the instrument white list, saved per user as
 * a list of codes. Load must run before Update, because it creates the per-user cache from the
 * logged-in user's ID. Load reads the saved codes and keeps only white-list entries whose code is
 * among them, so saved codes no longer on the white list drop out. Update writes the codes of a
 * new list back to that cache and replaces DataList. Both methods raise OnDataListChanged
 * afterwards.
 */
using System;
using System.Collections.Generic;
using BLL.LocalCache;
using Common.Util;
using Entity;
using System.Linq;

namespace BLL
{
    /// <summary>
    /// 自选合约列表业务逻辑
    /// </summary>
    public class BLLInstrumentSelfChoose
    {

        public event Action OnDataListChanged;

        public List<InstrumentBaseInfo> DataList { get; private set; }

        private SelfChooseInstrumentsLocalCache _localCache;

        /// <summary>
        /// 加载上次缓存的自选合约列表
        /// </summary>
        public void Load()
        {
            AppGlobal.Logger.Info("BLLInstrumentSelfChoose.Load()：加载自选合约列表");
            int userId = BLLFactory.Instance.Login.LoginUser.UserID;
            this._localCache = new SelfChooseInstrumentsLocalCache(userId);
            List<string> selfChooseList = this._localCache.GetInstrumentCodeList();


            List<InstrumentBaseInfo> whiteList = BLLFactory.Instance.InstrumentWhiteList.DataList;
            if (whiteList != null)
            {
                // The result follows the white list's order, not the saved order: saved codes [B,
                // A] with white list [A, B, C] give [A, B].
                this.DataList = whiteList.Where(x => selfChooseList.Contains(x.InstrumentCode)).ToList();
            }
            else
            {
                this.DataList = new List<InstrumentBaseInfo>();
            }

            if (this.OnDataListChanged != null)
            {
                this.OnDataListChanged();
            }
        }

        /// <summary>
        /// 更新当前自选合约列表缓存
        /// </summary>
        /// <param name="list"></param>
        public void Update(List<InstrumentBaseInfo> list)
        {
            AppGlobal.Logger.Info("BLLInstrumentSelfChoose.Update()：更新自选合约列表");
            List<string> selfChooseList = list.Select(x => x.InstrumentCode).ToList();
            this._localCache.SetInstrumentCodeList(selfChooseList);
            // The caller's list object itself becomes DataList.
            this.DataList = list;

            if (this.OnDataListChanged != null)
            {
                this.OnDataListChanged();
            }
        }
    }
}
