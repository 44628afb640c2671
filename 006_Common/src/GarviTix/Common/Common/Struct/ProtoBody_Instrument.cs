/*
 * Fixed-layout instrument record: with Pack = 1 the fields sit back to back, so it marshals to 156
 * bytes (4 + 50 + 50 + 2 + 50), with marketId at offset 104.
 */
using System;
using System.Runtime.InteropServices;

namespace Common.Struct
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1, Size = 0)]
    public struct ProtoBody_Instrument
    {
        public Int32 instrumentId;
        /// <summary>
        /// Each ByValTStr buffer is 50 ANSI bytes inline, so at most 49 bytes of text fit before
        /// the terminating null; longer strings are truncated when marshalled.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public String instrumentCode;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public String instrumentName;
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 marketId;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public String instrumentNameNC;
    }
}
