/*
 * Currency and rate pair: a 20-byte currency string (up to 19 bytes of text) followed by an 8-byte
 * double, 28 bytes packed.
 */
using System;
using System.Runtime.InteropServices;

namespace Common.Struct
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1, Size = 0)]
    public struct ProtoBody_CurrentExchangeRate
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public String currency;
        public Double exchangeRate;
    }
}
