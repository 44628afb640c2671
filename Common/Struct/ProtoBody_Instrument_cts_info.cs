/*
 * Instrument id followed by three 50-byte strings, Exchange, Contract and Code, 154 bytes packed,
 * with Contract at offset 54 and Code at 104.
 */
using System;
using System.Runtime.InteropServices;

namespace Common.Struct
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1, Size = 0)]
    public struct ProtoBody_Instrument_cts_info
    {
        public Int32 instrumentID;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public String Exchange;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public String Contract;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public String Code;
    }
}
