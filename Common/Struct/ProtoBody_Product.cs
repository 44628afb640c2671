/*
 * Fixed binary layout of a product record, packed the same way as the order struct, plus a helper
 * that turns its three session slots into time-of-day ranges. GetOpenTimeRanges visits slots 1, 2
 * and 3 in that order. It keeps each slot whose open and close strings both parse as whole
 * milliseconds. The use and next-day flag fields are not consulted, so a slot is dropped only when
 * its text fails to parse.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Common.Struct
{
    /// <summary>
    /// 商品(品种),开收盘时间为1970-01-01起的毫秒数
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1, Size = 0)]
    public struct ProtoBody_Product
    {
        public Int32 cat_id;
        public Int32 productId;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public String productName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public String productCode;
        public Double tickSize;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)]
        public String currency;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public String exchangeCode;
        public Double tradeUnit;        // 每手数量
        public Int32 prec;              // 价格小数位
        public Double deposit_rate;     // 保证金
        public Int32 time1UseFlag;      // 交易时段1~3是否启用(1启用)
        public Int32 time2UseFlag;
        public Int32 time3UseFlag;
        public Int32 time1T1Flag;       // 交易时段1~3跨日(1收盘在次日)
        public Int32 time2T1Flag;
        public Int32 time3T1Flag;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public String openTime1;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public String closeTime1;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public String openTime2;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public String closeTime2;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public String openTime3;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public String closeTime3;

        /// <summary>
        /// 交易时段(按本地时间),未设置的时段略过
        /// </summary>
        public List<OpenTimeRange> GetOpenTimeRanges()
        {
            List<OpenTimeRange> list = new List<OpenTimeRange>();
            AddRange(list, openTime1, closeTime1);
            AddRange(list, openTime2, closeTime2);
            AddRange(list, openTime3, closeTime3);
            return list;
        }

        private static void AddRange(List<OpenTimeRange> list, string openTime, string closeTime)
        {
            long open, close;
            if (long.TryParse(openTime, out open) && long.TryParse(closeTime, out close))
            {
                // The epoch is converted from UTC to the machine's zone before the offsets are
                // added, and only TimeOfDay is kept. In a UTC+8 zone, open 3600000 gives 08:00
                // plus one hour, that is 09:00. A session past midnight yields a CloseTs smaller
                // than its OpenTs.
                DateTime epoch = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
                list.Add(new OpenTimeRange
                {
                    OpenTs = epoch.AddMilliseconds(open).TimeOfDay,
                    CloseTs = epoch.AddMilliseconds(close).TimeOfDay
                });
            }
        }
    }

    /// <summary>
    /// 一个交易时段
    /// </summary>
    public class OpenTimeRange
    {
        public TimeSpan OpenTs { get; set; }

        public TimeSpan CloseTs { get; set; }
    }
}
