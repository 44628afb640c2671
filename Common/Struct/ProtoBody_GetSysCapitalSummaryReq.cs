/*
 * Time-range request for the system capital summary, made of just two 20-byte time strings, 40
 * bytes; each holds at most 19 bytes of text.
 */
using System;
using System.Runtime.InteropServices;

namespace Common.Struct
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1, Size = 0)]
    public struct ProtoBody_GetSysCapitalSummaryReq
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public String startTime;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public String endTime;
    }
}
