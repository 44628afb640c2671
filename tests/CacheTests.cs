using System.Collections.Generic;
using System.Linq;
using System.Text;
using BLL;
using Common.Enum;
using Entity.Struct;
using Xunit;

namespace AlsaRix.Tests
{
    public class CacheTests
    {
        [Fact]
        public void ZipCompressUtil_round_trips_bytes()
        {
            byte[] data = Encoding.UTF8.GetBytes(string.Concat(Enumerable.Repeat("行情数据 quote ", 200)));
            byte[] zipped = ZipCompressUtil.Compress(data);
            Assert.True(zipped.Length < data.Length);
            Assert.Equal(data, ZipCompressUtil.DeCompress(zipped));
        }

        [Fact]
        public void HistoryDataFileCache_appends_newer_kdatas_and_ignores_older_ones()
        {
            string id = "TEST-" + System.Guid.NewGuid().ToString("N");
            HistoryDataFileCache.SaveKDatas(id, EnumKPeriod.M1, new List<T_KData>
            {
                new T_KData { Date = 20261210, Time = 93000, Close = 10 },
                new T_KData { Date = 20261210, Time = 93100, Close = 11 },
            });
            HistoryDataFileCache.SaveKDatas(id, EnumKPeriod.M1, new List<T_KData> { new T_KData { Date = 20261210, Time = 93100, Close = 99 } });
            HistoryDataFileCache.SaveKDatas(id, EnumKPeriod.M1, new List<T_KData> { new T_KData { Date = 20261210, Time = 93200, Close = 12 } });

            List<T_KData> read = HistoryDataFileCache.ReadKDatas(id, EnumKPeriod.M1);
            Assert.Equal(new[] { 10.0, 11.0, 12.0 }, read.Select(k => k.Close));
            Assert.Equal(new System.DateTime(2026, 12, 10, 9, 32, 0), HistoryDataFileCache.ReadLastKDataTime(id, EnumKPeriod.M1));
            Assert.Empty(HistoryDataFileCache.ReadKDatas(id, EnumKPeriod.D1));

            Assert.True(HistoryDataFileCache.ClearKDatas(id, EnumKPeriod.M1));
            Assert.Empty(HistoryDataFileCache.ReadKDatas(id, EnumKPeriod.M1));
        }
    }
}
