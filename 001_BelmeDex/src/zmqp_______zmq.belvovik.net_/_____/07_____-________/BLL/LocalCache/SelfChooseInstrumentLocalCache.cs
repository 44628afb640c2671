/*
 * Stores one user's chosen instrument codes in a per-user INI-format file named from the user id,
 * as one comma-joined value under a fixed section and key. SetInstrumentCodeList overwrites that
 * value and GetInstrumentCodeList splits it back.
 */
using Common.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace BLL.LocalCache
{
    public class SelfChooseInstrumentsLocalCache
    {
        INIFileOperator _iniFileOperator;

        public SelfChooseInstrumentsLocalCache(int userId)
        {
            string filePath = Path.Combine(AppGlobal.ApplicationDataPath, string.Format(@"System\S00002_{0}.dll", userId));
            _iniFileOperator = new INIFileOperator(filePath);
            _iniFileOperator.CreateFileWhileNotExists();
        }

        #region 合约代码

        public void SetInstrumentCodeList(List<string> instrumentCodeList)
        {
            _iniFileOperator.WriteString("自选合约", "合约代码", string.Join(",", instrumentCodeList));
        }

        public List<string> GetInstrumentCodeList()
        {
            string value = _iniFileOperator.ReadString("自选合约", "合约代码", "");
            // An empty or missing value gives an empty list rather than a list holding one empty
            // string.
            if (string.IsNullOrEmpty(value))
                return new List<string>();

            // For example "a,b" gives ["a","b"]; a code that itself contains a comma comes back as
            // two codes.
            return value.Split(',').ToList();
        }

        #endregion
    }
}
