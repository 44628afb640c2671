/*
 * Paged trade-history query for one instrument over a time range: 72 bytes, with pageIndex at
 * offset 64 and pageSize at 68, after the two 30-byte times.
 */
using System;
using System.Runtime.InteropServices;

namespace Common.Struct
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1, Size = 0)]
    public struct ProtoBody_InstrumentTradeHistoryReq
    {
        public Int32 instrumentId;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public String startTime;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public String endTime;
        public Int32 pageIndex;
        public Int32 pageSize;
    }
}
