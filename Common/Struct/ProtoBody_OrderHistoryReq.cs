/*
 * Paged order-history query for a user and a date range, 69 bytes; the one-byte orderType comes
 * last, at offset 68, after pageIndex at 64.
 */
using System;
using System.Runtime.InteropServices;

namespace Common.Struct
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1, Size = 0)]
    public struct ProtoBody_OrderHistoryReq
    {
        public Int32 userId;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public String startDate;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public String endDate;
        public Int32 pageIndex;
        public Byte orderType;
    }
}
