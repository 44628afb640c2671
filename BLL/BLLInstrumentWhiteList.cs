/*
 * Provides lookups over the instrument list held in DataList, which is assigned from outside this
 * class. Each method scans the list in order and returns the first match, or 0 or null when
 * nothing matches. Different methods match different fields: InstrumentCode, ProductCode, or
 * ProductCode restricted to entries flagged IsMain. UserDataList is only stored here.
 */
using System.Collections.Generic;
using Entity;
using System.Linq;

namespace BLL
{
    /// <summary>
    /// 合约白名单业务逻辑
    /// </summary>
    public class BLLInstrumentWhiteList
    {
        public List<InstrumentBaseInfo> DataList { get; set; }
        public List<InstrumentBaseInfo> UserDataList { get; set; }

        /// <summary>
        /// 得到指定合约的小数精度。如果没有查到其精度，则返回0。
        /// </summary>
        /// <param name="instrumentCode"></param>
        /// <returns></returns>
        public int GetInstrumentPrecision(string instrumentCode)
        {
            // Null, empty and codes of one or two characters give 0 without scanning the list.
            if (instrumentCode == null || instrumentCode == "" || instrumentCode.Length <= 2)
            {
                return 0;
            }

            foreach (var x in this.DataList)
            {
                // Both codes lose their last character before the comparison, so codes that differ
                // only in the final character share a precision: AB12 and AB13 both become AB1 and
                // match the same entry.
                string s = x.InstrumentCode.Substring(0, x.InstrumentCode.Length - 1);
                string s2 = instrumentCode.Substring(0, instrumentCode.Length - 1);
                if (s == s2)
                {
                    return x.Precision;
                }
            }
            return 0;
        }

        public InstrumentBaseInfo GetInstrumentById(int instrumentId)
        {
            return this.DataList.FirstOrDefault(x => x.InstrumentId == instrumentId);
        }

        public InstrumentBaseInfo GetInstrumentByCode(string code)
        {
            if(string.IsNullOrEmpty(code))
            {
                return null;
            }
            // Matches on ProductCode, not InstrumentCode, and returns the first entry carrying
            // that product code.
            return this.DataList.FirstOrDefault(x => x.ProductCode == code);
        }

        /// <summary>
        /// 根据主力合约返回主力合约信息
        /// </summary>
        /// <param name="code">主力合约</param>
        /// <returns>主力合约信息</returns>
        public InstrumentBaseInfo GetMainInstrumentByMasterCode(string code)
        {
            if (string.IsNullOrEmpty(code))
            {
                return null;
            }

            // A null DataList is treated here as an empty list and yields null.
            for (int i = 0; this.DataList != null && i < this.DataList.Count; i++)
            {
                InstrumentBaseInfo item = this.DataList[i];

                if (item.IsMain == true)
                {
                    if (item.ProductCode == code)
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
            return this.DataList.FirstOrDefault(x => x.InstrumentCode == code);
        }

        /// <summary>
        /// 根据合约代码得到当前合约的币种
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public string GetCurrency(string code)
        {
            foreach (var item in this.DataList)
            {
                if (item.InstrumentCode == code)
                {
                    string currency = item.Currency;
                    // Only the text before the first colon is returned, so X:Y gives X. A matching
                    // entry without a colon is skipped and the scan goes on, ending in null if no
                    // later entry qualifies.
                    int i = currency.IndexOf(":");
                    if (i != -1)
                    {
                        return currency.Substring(0, i);
                    }
                }
            }
            return null;
        }
    }
}
