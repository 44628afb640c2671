/*
 * Market id and a 50-byte name, 54 bytes; marketID here is 4 bytes, while ProtoBody_Instrument
 * stores marketId in 2.
 */
using System;
using System.Runtime.InteropServices;

namespace Common.Struct
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1, Size = 0)]
    public struct ProtoBody_Market
    {
        public Int32 marketID;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public String marketName;
    }
}
