/*
 * Paged request for a user's capital changes over a time range: two 30-byte time strings sit
 * between userID and pageIndex, 68 bytes in all, with pageIndex at offset 64.
 */
using System;
using System.Runtime.InteropServices;

namespace Common.Struct
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1, Size = 0)]
    public struct ProtoBody_CaptitalChangeReq
    {
        public Int32 userID;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public String StartTime;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public String endTime;
        public Int32 pageIndex;
    }
}
