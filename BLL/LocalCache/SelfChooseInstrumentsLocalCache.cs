/*
 * Persists one user's chosen instrument codes as a single comma-joined value in a per-user INI
 * file, and reads the value back by splitting on commas.
 */
using Common.Util;
using Core.Setting;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BLL.LocalCache
{
    /// <summary>
    /// 用户自选列表本地缓存
    /// </summary>
    public class SelfChooseInstrumentsLocalCache
    {
        private INIFileOperator _iniFileOperator;
        public SelfChooseInstrumentsLocalCache(int userId)
        {
            // The userId is part of the file name, so each account keeps its own list.
            string path = System.IO.Path.Combine(DataDirSetting.ApplicationSystemPath, string.Format("S00002_{0}.dll", userId));
            _iniFileOperator = new INIFileOperator(path);
            _iniFileOperator.CreateFileWhileNotExists();
        }

        /// <summary>
        /// 修改本地缓存
        /// </summary>
        /// <param name="instrumentCodeList"></param>
        public void SetInstrumentCodeList(List<string> instrumentCodeList)
        {
            // Each call overwrites the whole list; an empty list writes an empty string, which
            // GetInstrumentCodeList reads back as an empty list.
            _iniFileOperator.WriteString("自选合约", "合约代码", string.Join(",", instrumentCodeList));
        }

        /// <summary>
        ///  获取最新的本地缓存
        /// </summary>
        /// <returns></returns>
        public List<string> GetInstrumentCodeList()
        {
            string value = _iniFileOperator.ReadString("自选合约", "合约代码", "");
            if (string.IsNullOrEmpty(value))
            {
                return new List<string>();
            }
            string[] strArr = value.Split(',');
            return strArr.ToList();
        }
    }
}
