/*
 * Stores candle (K-line) and tick records for each instrument as flat binary files under a Cache
 * folder of the application data path. Minute candles, all other candle periods and ticks each go
 * in their own subfolder. Full reads convert the whole file with ProxyDataConverter. The last-time
 * queries instead seek straight to the final fixed-size record, and the save methods use that same
 * record to decide whether a new batch is appended or dropped. Saving only creates or appends,
 * while ClearKDatas deletes the whole file. I/O errors are logged and turned into an empty list,
 * null, false or a skipped write.
 */
using Common;
using Common.DataConverter;
using Common.Enum;
using Common.Util;
using Entity.Struct;
using System;
using System.Collections.Generic;
using System.IO;

namespace BLL
{
    /// <summary>
    /// 历史数据文件缓存
    /// </summary>
    public static class HistoryDataFileCache
    {
        //数据文件存储的文件夹名称
        private static string _dataDirName;

        //分钟数据文件保存目录
        private static string _minDataDirPath;

        //日线数据文件保存目录
        private static string _dayDataDirPath;

        /// <summary>
        /// Folder for the .tk tick files, one file per instrument.
        /// </summary>
        private static string _tickDataDirPath;

        /// <summary>
        /// 初始化
        /// </summary>
        static HistoryDataFileCache()
        {
            // The static constructor runs before any member is used, so all four paths are set
            // before the first read or write.
            _dataDirName = AppGlobal.ApplicationDataPath + "\\Cache";
            _minDataDirPath = AppGlobal.ApplicationDataPath + "\\Cache\\min";
            _dayDataDirPath = AppGlobal.ApplicationDataPath + "\\Cache\\day";
            _tickDataDirPath = AppGlobal.ApplicationDataPath + "\\Cache\\tick";

            // Each folder is created only if it is missing. The root is handled first, though
            // DirectoryInfo.Create would also make a missing parent.
            DirectoryInfo info = new DirectoryInfo(_dataDirName);
            if (!info.Exists)
            {
                info.Create();
            }

            DirectoryInfo minDirInfo = new DirectoryInfo(_minDataDirPath);
            if (!minDirInfo.Exists)
            {
                minDirInfo.Create();
            }

            DirectoryInfo dayDirInfo = new DirectoryInfo(_dayDataDirPath);
            if (!dayDirInfo.Exists)
            {
                dayDirInfo.Create();
            }

            DirectoryInfo tickDirInfo = new DirectoryInfo(_tickDataDirPath);
            if (!tickDirInfo.Exists)
            {
                tickDirInfo.Create();
            }
        }

        /// <summary>
        /// 清空某合约某周期的本地K线数据
        /// </summary>
        /// <param name="instrumentId"></param>
        /// <param name="period"></param>
        /// <returns></returns>
        public static bool ClearKDatas( string instrumentId, EnumKPeriod period)
        {
            // File.Delete does not throw for a file that is not there, so clearing a missing cache
            // still returns true. False means the delete itself failed, for example because the
            // file is in use.
            string filePath = GetKDataFilePath(instrumentId, period);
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
        /// 获得某合约某周期的本地K线数据
        /// </summary>
        /// <param name="instrumentId"></param>
        /// <param name="period"></param>
        /// <returns></returns>
        public static List<T_KData> ReadKDatas( string instrumentId, EnumKPeriod period)
        {
            string filePath = GetKDataFilePath(instrumentId, period);

            try
            {
                // A missing file throws here and is logged like any other error. Callers therefore
                // get an empty list both when nothing is cached and when reading fails.
                return ProxyDataConverter.NetBytesToHostListT<T_KData>(File.ReadAllBytes(filePath));
            }
            catch (Exception ex)
            {
                AppGlobal.Logger.Error("HistoryDataFileCache.ReadKDatas", ex);
                return new List<T_KData>();
            }
        }

        /// <summary>
        /// 获得某合约某周期的本地K线数据最后一条数据的时间
        /// </summary>
        /// <param name="instrumentId"></param>
        /// <param name="period"></param>
        /// <returns></returns>
        public static DateTime? ReadLastKDataTime( string instrumentId, EnumKPeriod period)
        {
            string filePath = GetKDataFilePath(instrumentId, period);

            // Checked up front so that a missing file yields null without logging an exception.
            if (!File.Exists(filePath))
            {
                return null;
            }

            try
            {
                T_KData lastKData = ReadLastKData(filePath);
                // The stored record's Date and Time are combined by DateTimeUtil.TryGetDateTime,
                // and its result is returned as is.
                return DateTimeUtil.TryGetDateTime(lastKData.Date, lastKData.Time);
            }
            catch (Exception ex)
            {
                AppGlobal.Logger.Error("HistoryDataFileCache.ReadLastKDataTime" , ex);
                return null;
            }
        }

        /// <summary>
        /// 通过文件路径直接获取K线文件最后一条数据（高效获取K线数据）
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private static T_KData ReadLastKData(string filePath)
        {
            // The file is treated as records of this marshalled size placed back to back, so the
            // last record starts exactly size bytes before the end.
            int size = System.Runtime.InteropServices.Marshal.SizeOf(typeof(T_KData));
            byte[] data = new byte[size];
            using (FileStream fs = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // In a file shorter than one record, this seek would land before the start and
                // throw, and the callers catch that. FileShare.Read lets other readers open the
                // file at the same time.
                fs.Seek(-size, SeekOrigin.End);
                fs.Read(data, 0, size);
                T_KData lastKData = ProxyDataConverter.NetBytesToHostT<T_KData>(data);
                return lastKData;
            }
        }

        /// <summary>
        /// 保存某合约某周期的本地K线数据
        /// </summary>
        /// <param name="instrumentId"></param>
        /// <param name="period"></param>
        /// <param name="datas"></param>
        public static void SaveKDatas( string instrumentId, EnumKPeriod period, List<T_KData> datas)
        {
            // An empty batch writes nothing and does not create the file.
            if (datas.Count == 0)
            {
                return;
            }

            string filePath = GetKDataFilePath(instrumentId, period);

            try
            {
                // The whole batch is serialised before the duplicate check, so a rejected batch is
                // simply discarded.
                byte[] buffer = ProxyDataConverter.HostListTToNetBytes(datas);
                FileMode mode;

                if (File.Exists(filePath))
                {
                    var fileLastData = ReadLastKData(filePath);   //高效获取最后一条数据
                    var data = datas[0];
                    // Only the first new record is compared with the last stored one, and the
                    // batch is dropped whole unless it starts strictly later. For example, if the
                    // file ends at date d, time t, a batch starting at (d, t) or earlier is
                    // skipped entirely. A batch starting at any later time is appended in full.
                    if (data.Date < fileLastData.Date || (data.Date == fileLastData.Date && data.Time <= fileLastData.Time))
                    {
                        return;
                    }
                    mode = FileMode.Append;
                }
                else
                {
                    mode = FileMode.Create;
                }

                // Append adds the bytes after the existing records. Create is used only when no
                // file exists yet.
                using (FileStream fs = File.Open(filePath, mode, FileAccess.Write, FileShare.Write))
                {
                    using (BinaryWriter bw = new BinaryWriter(fs))
                    {
                        bw.Write(buffer);
                    }
                }
            }
            catch (Exception ex)
            {
                AppGlobal.Logger.Error("HistoryDataFileCache.SaveKDatas", ex);
            }
        }

        /// <summary>
        /// 根据合约和周期，生成文件路径
        /// </summary>
        /// <param name="instrumentId"></param>
        /// <param name="period"></param>
        /// <returns></returns>
        private static string GetKDataFilePath(string instrumentId, EnumKPeriod period)
        {
            // Only Min1 goes to the min folder. Every other period maps to the same .day file, so
            // for instrument abc all non-minute periods share Cache\day\abc.day.
            if (period == EnumKPeriod.Min1)
            {
                return Path.Combine(_minDataDirPath, string.Format("{0}.min", instrumentId));
            }
            else
            {
                return Path.Combine(_dayDataDirPath, string.Format("{0}.day", instrumentId));
            }
        }

        /// <summary>
        /// 获取指定合约的分笔数据  
        /// </summary>
        /// <param name="instrumentId"></param>
        /// <returns></returns>
        public static List<T_TickData> ReadTickDatas(string instrumentId)
        {
            // Tick files use the .tk extension in the tick folder. As with candles, a missing file
            // is logged and gives an empty list.
            string filePath = Path.Combine(_tickDataDirPath, string.Format("{0}.tk", instrumentId));

            try
            {
                return ProxyDataConverter.NetBytesToHostListT<T_TickData>(File.ReadAllBytes(filePath));
            }
            catch (Exception ex)
            {
                AppGlobal.Logger.Error("HistoryDataFileCache.ReadTickDatas", ex);
                return new List<T_TickData>();
            }
        }

        /// <summary>
        /// 获取最新的历史分笔数据，便于控制服务器推送
        /// </summary>
        /// <param name="instrumentId"></param>
        /// <returns></returns>
        public static DateTime? ReadLastTickDataTime(string instrumentId)
        {
            string filePath = Path.Combine(_tickDataDirPath, string.Format("{0}.tk", instrumentId));
            // A missing file returns null without logging, the same as the candle version.
            if (!File.Exists(filePath))
            {
                return null;
            }

            try
            {
                T_TickData lastKData = ReadLastTickData(filePath);
                return DateTimeUtil.TryGetDateTime(lastKData.Date, lastKData.Time);
            }
            catch (Exception ex)
            {
                AppGlobal.Logger.Error("HistoryDataFileCache.ReadLastTickDataTime", ex);
                return null;
            }
        }


        /// <summary>
        /// 通过文件路径直接获取分笔数据最后一条数据（高效获取分笔数据）
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private static T_TickData ReadLastTickData(string filePath)
        {
            // Same end-seek as ReadLastKData, sized to one tick record.
            int size = System.Runtime.InteropServices.Marshal.SizeOf(typeof(T_TickData));
            byte[] data = new byte[size];
            using (FileStream fs = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                fs.Seek(-size, SeekOrigin.End);
                fs.Read(data, 0, size);
                T_TickData lastKData = ProxyDataConverter.NetBytesToHostT<T_TickData>(data);
                return lastKData;
            }
        }


        /// <summary>
        /// 保存指定合约的分笔数据
        /// </summary>
        /// <param name="instrumentId"></param>
        /// <param name="datas"></param>
        public static void SaveTickDatas(string instrumentId, List<T_TickData> datas)
        {
            if (datas.Count == 0)
            {
                return;
            }

            string filePath = Path.Combine(_tickDataDirPath, string.Format("{0}.tk", instrumentId));

            try
            {
                FileMode mode;

                if (File.Exists(filePath))
                {
                    //防止重复保存分笔数据
                    var fileLastData = ReadLastTickData(filePath);  
                    var data = datas[0];
                    // Unlike candles, a batch whose first tick has the same date and time as the
                    // last stored tick is accepted. Only batches starting strictly earlier are
                    // dropped whole.
                    if (data.Date < fileLastData.Date || (data.Date == fileLastData.Date && data.Time < fileLastData.Time))
                    {
                        return;
                    }
                    // Ticks carrying exactly the last stored timestamp are removed from the
                    // caller's own list, so the caller sees it shortened. For example, if the file
                    // ends at (d, t) and the batch holds (d, t), (d, t), (d, t+1), both (d, t)
                    // ticks are removed and only (d, t+1) is appended.
                    datas.RemoveAll(x => x.Date == fileLastData.Date && x.Time == fileLastData.Time);

                    mode = FileMode.Append;
                }
                else
                {
                    mode = FileMode.Create;
                }

                // Serialised after the removal, so only the remaining ticks are written. If none
                // remain, the append writes zero bytes.
                byte[] buffer = ProxyDataConverter.HostListTToNetBytes(datas);
                using (FileStream fs = File.Open(filePath, mode, FileAccess.Write, FileShare.Write))
                {
                    using (BinaryWriter bw = new BinaryWriter(fs))
                    {
                        bw.Write(buffer);
                    }
                }
            }
            catch (Exception ex)
            {
                AppGlobal.Logger.Error("HistoryDataFileCache.SaveTickDatas", ex);
            }
        }
    }

}
