/*
 * Request for a user's fund curve between two times: userId, then two 30-byte time strings, 64
 * bytes, with startTime at offset 4 and endTime at 34.
 */
using System;
using System.Runtime.InteropServices;

namespace Common.Struct
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1, Size = 0)]
    public struct ProtoBody_FundCurve_Req
    {
        public Int32 userId;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public String startTime;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public String endTime;
    }
}
