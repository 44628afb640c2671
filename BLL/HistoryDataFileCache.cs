/*
 * Caches history bars and tick records as binary files under a Cache folder, with one file per
 * instrument. One-minute bars, all other bar periods and ticks each live in their own subfolder.
 * Each file is a plain run of fixed-size records converted by ProxyDataConverter, so the last
 * record can be read by seeking one record size back from the end. Saves only append when the
 * incoming batch starts after the last stored record; otherwise the batch is dropped. Read and
 * write failures are logged and turned into an empty list, null or false rather than thrown.
 */
using Common.DataConverter;
using Common.Enum;
using Common.Util;
using Core.Setting;
using Entity.Struct;
using System;
using System.Collections.Generic;
using System.IO;

namespace BLL
{
    /// <summary>
    /// 历史缓存数据操作
    /// </summary>
    public static class HistoryDataFileCache
    {
        /// <summary>
        /// 数据存储目录
        /// </summary>
        private static string _dataDirName;
        /// <summary>
        /// 分钟数据文件夹
        /// </summary>
        private static string _minDataDirPath;
        /// <summary>
        /// 天数据文件夹
        /// </summary>
        private static string _dayDataDirPath;
        /// <summary>
        /// 时间数据文件夹
        /// </summary>
        private static string _tickDataDirPath;

        /// <summary>
        /// Runs once before the class is first used and creates the four folders if they are
        /// absent, so the read and write methods can assume the directories exist.
        /// </summary>
        static HistoryDataFileCache()
        {
            _dataDirName = DataDirSetting.ApplicationSystemPath + @"\Cache";
            _minDataDirPath = DataDirSetting.ApplicationSystemPath + @"\Cache\min";
            _dayDataDirPath = DataDirSetting.ApplicationSystemPath + @"\Cache\day";
            _tickDataDirPath = DataDirSetting.ApplicationSystemPath + @"\Cache\tick";
            DirectoryInfo dirInfo = new DirectoryInfo(_dataDirName);
            if (!dirInfo.Exists)
            {
                dirInfo.Create();
            }
            DirectoryInfo dirInfo_min = new DirectoryInfo(_minDataDirPath);
            if (!dirInfo_min.Exists)
            {
                dirInfo_min.Create();
            }
            DirectoryInfo dirInfo_day = new DirectoryInfo(_dayDataDirPath);
            if (!dirInfo_day.Exists)
            {
                dirInfo_day.Create();
            }
            DirectoryInfo dirInfo_tick = new DirectoryInfo(_tickDataDirPath);
            if (!dirInfo_tick.Exists)
            {
                dirInfo_tick.Create();
            }
        }

        /// <summary>
        /// 清空文形缓存
        /// </summary>
        /// <param name="instrumentId"></param>
        /// <param name="period"></param>
        public static bool ClearKDatas(string instrumentId, EnumKPeriod period)
        {
            // File.Delete does not throw when the file is absent, so this returns true even when
            // nothing was cached; false follows only an I/O or permission error.
            var filePath = GetKDataFilePath(instrumentId, period);
            try
            {
                File.Delete(filePath);
                return true;
            }
            catch (Exception ex)
            {
                AppGlobal.Logger.Error("HistoryDataFileCache.ClearKDatas", ex);
                return false;
            }
        }

        /// <summary>
        /// 从文件读取历史数据
        /// </summary>
        /// <param name="instrumentId">品种合约代码</param>
        /// <param name="period">周期</param>
        /// <returns>K线历史数据</returns>
        public static List<T_KData> ReadKDatas(string instrumentId, EnumKPeriod period)
        {
            var filePath = GetKDataFilePath(instrumentId, period);
            try
            {
                // A missing file throws here and is caught below, so callers get an empty list
                // both when nothing is cached and when the cache is unreadable.
                byte[] bytes = File.ReadAllBytes(filePath);
                return ProxyDataConverter.NetBytesToHostListT<T_KData>(bytes);
            }
            catch (Exception ex)
            {
                AppGlobal.Logger.Error("HistoryDataFileCache.ReadKDatas", ex);
                return new List<T_KData>();
            }
        }

        /// <summary>
        /// 读取文件最后时间
        /// </summary>
        /// <returns></returns>
        public static DateTime? ReadLastKDataTime(string instrumentId, EnumKPeriod period)
        {
            var filePath = GetKDataFilePath(instrumentId, period);
            // Checked first so that a missing file yields null without logging an error.
            if (!File.Exists(filePath))
            {
                return null;
            }
            try
            {
                // A file shorter than one record makes the seek in ReadLastKData throw; that
                // exception is logged and null is returned.
                var kdata = ReadLastKData(filePath);
                var lastTime = DateTimeUtil.TryGetDateTime(kdata.Date, kdata.Time);
                return lastTime;
            }
            catch (Exception ex)
            {
                AppGlobal.Logger.Error("HistoryDataFileCache.ReadLastKDataTime", ex);
                return null;
            }
        }

        /// <summary>
        ///保存历史缓存数据 
        ///1.如果文件不存在，则新建文件，直接保存
        ///2.如果文件存在，则取文件最后数据时间
        ///（1）如果本次保存数据时间在文件最后时间之后，则追加数据
        ///（2）如果本次保存数据时间在文件最后时间之前，则丢弃
        /// </summary>
        /// <param name="instrumentId"></param>
        /// <param name="period"></param>
        /// <param name="datas"></param>
        public static void SaveKDatas(string instrumentId, EnumKPeriod period, List<T_KData> datas)
        {
            // An empty batch returns before any file is touched, so no empty file is ever created.
            if (datas.Count == 0)
            {
                return;
            }
            var filePath = GetKDataFilePath(instrumentId, period);
            try
            {
                // The conversion happens before the append check, so a batch that is later dropped
                // is still converted.
                byte[] bytes = ProxyDataConverter.HostListTToNetBytes<Entity.Struct.T_KData>(datas);
                FileMode fileMode = FileMode.Create;
                if (File.Exists(filePath))
                {
                    var fileLastData = ReadLastKData(filePath);
                    var firstData = datas[0];

                    // Only datas[0] is compared with the file's last record, so the batch is taken
                    // to be in time order and later items are not checked. Example: if datas[0]
                    // has the same Date and Time as the last stored bar, the <= test holds and the
                    // whole batch is discarded. If datas[0] has the same Date and a later Time,
                    // the batch is appended.
                    if (firstData.Date < fileLastData.Date || firstData.Date == fileLastData.Date && firstData.Time <= fileLastData.Time)
                    {
                        //历史本地数据时间比较新，故不用存储
                        return;
                    }
                    else
                    {
                        fileMode = FileMode.Append;
                    }
                }

                // Create makes a new file or truncates an existing one, while Append adds to the
                // end, keeping the file a continuous sequence of records.
                using (FileStream fs = File.Open(filePath, fileMode, FileAccess.Write, FileShare.Write))
                {
                    using (BinaryWriter bw = new BinaryWriter(fs))
                    {
                        bw.Write(bytes);
                    }
                }
            }
            catch (Exception ex)
            {
                AppGlobal.Logger.Error("HistoryDataFileCache.SaveKDatas", ex);
            }
        }

        /// <summary>
        /// Marshal.SizeOf gives the unmanaged size of T_KData. Seeking that many bytes back from
        /// the end lands on the first byte of the last record, provided the file length is a whole
        /// multiple of that size.
        /// </summary>
        private static T_KData ReadLastKData(string filePath)
        {
            int size = System.Runtime.InteropServices.Marshal.SizeOf(typeof(T_KData));
            byte[] bytes = new byte[size];
            using (FileStream fs = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                fs.Seek(-size, SeekOrigin.End);
                fs.Read(bytes, 0, size);

                var kdata = ProxyDataConverter.NetBytesToHostT<Entity.Struct.T_KData>(bytes);
                return kdata;
            }
        }

        private static string GetKDataFilePath(string instrumentId, EnumKPeriod period)
        {
            // Only M1 goes to the min folder. Every other period maps to the same .day file, so
            // two different non-M1 periods of one instrument read and write the same file.
            if (period == EnumKPeriod.M1)
            {
                return Path.Combine(_minDataDirPath, string.Format("{0}.min", instrumentId));
            }
            else
            {
                return Path.Combine(_dayDataDirPath, string.Format("{0}.day", instrumentId));
            }
        }

        #region Tick 数据缓存
        /// <summary>
        /// 从文件中读取Tick行情数据
        /// </summary>
        /// <param name="instrumentId"></param>
        /// <returns></returns>
        public static List<T_TickData> ReadTickDatas(string instrumentId)
        {
            // Tick files use the .tk extension in the tick folder; a missing file is caught and
            // returns an empty list.
            var filePath = Path.Combine(_tickDataDirPath, string.Format("{0}.tk", instrumentId));
            try
            {
                byte[] bytes = File.ReadAllBytes(filePath);
                return ProxyDataConverter.NetBytesToHostListT<T_TickData>(bytes);
            }
            catch (Exception ex)
            {
                AppGlobal.Logger.Error("HistoryDataFileCache.ReadTickDatas", ex);
                return new List<T_TickData>();
            }
        }

        /// <summary>
        /// 读取Tick行情文件的最后一条数据时间
        /// </summary>
        /// <param name="instrumentId"></param>
        /// <returns></returns>
        public static DateTime? ReadLastTickDataTime(string instrumentId)
        {
            var filePath = Path.Combine(_tickDataDirPath, string.Format("{0}.tk", instrumentId));
            if (!File.Exists(filePath))
            {
                return null;
            }
            try
            {
                var tickData = ReadLastTickData(filePath);
                var lastTime = DateTimeUtil.TryGetDateTime(tickData.Date, tickData.Time);
                return lastTime;
            }
            catch (Exception ex)
            {
                AppGlobal.Logger.Error("HistoryDataFileCache.ReadLastTickDataTime", ex);
                return null;
            }
        }

        /// <summary>
        /// 从文件或中读取最后一条
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private static T_TickData ReadLastTickData(string filePath)
        {
            // The same tail read as ReadLastKData, using the marshaled size of T_TickData.
            int size = System.Runtime.InteropServices.Marshal.SizeOf(typeof(T_TickData));
            byte[] bytes = new byte[size];
            using (FileStream fs = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                fs.Seek(-size, SeekOrigin.End);
                fs.Read(bytes, 0, size);

                var data = ProxyDataConverter.NetBytesToHostT<T_TickData>(bytes);
                return data;
            }
        }

        /// <summary>
        /// 保存本地缓存
        /// </summary>
        /// <param name="instrumentId"></param>
        /// <param name="datas"></param>
        public static void SaveTickDatas(string instrumentId, List<T_TickData> datas)
        {
            if (datas.Count == 0)
            {
                return;
            }
            var filePath = Path.Combine(_tickDataDirPath, string.Format("{0}.tk",instrumentId));
            try
            {
                FileMode fileMode = FileMode.Create;
                if (File.Exists(filePath))
                {
                    var fileLastData = ReadLastTickData(filePath);
                    var firstData = datas[0];

                    // Unlike SaveKDatas, an equal first timestamp is not rejected here (the test
                    // is strict <), because copies of the last stored tick are removed below
                    // before appending.
                    if (firstData.Date < fileLastData.Date || firstData.Date == fileLastData.Date && firstData.Time < fileLastData.Time)
                    {//历史本地数据时间比较新，故不用存储
                        return;
                    }
                    else
                    {
                        // Removes every record whose Date and Time both equal the last stored
                        // tick, changing the caller's list. Example: the file ends at tick X and
                        // datas holds X followed by two later ticks, so X is removed and the two
                        // later ticks are appended.
                        datas.RemoveAll(x=> 
                        {
                            return x.Date == fileLastData.Date && x.Time == fileLastData.Time;
                        });
                        fileMode = FileMode.Append;
                    }
                }

                // Converted after RemoveAll, so the written bytes leave out the removed
                // duplicates.
                var bytes = ProxyDataConverter.HostListTToNetBytes(datas);
                using (FileStream fs = File.Open(filePath, fileMode, FileAccess.Write, FileShare.Write))
                {
                    using (BinaryWriter bw = new BinaryWriter(fs))
                    {
                        bw.Write(bytes);
                    }
                }
            }
            catch (Exception ex)
            {
                AppGlobal.Logger.Error("HistoryDataFileCache.SaveTickDatas", ex);
            }
        }

        #endregion
    }
}
