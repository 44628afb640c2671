/*
 * Trade notice for a user and an instrument with direction, price, trade and show times, level and
 * volume, 188 bytes packed.
 */
using System;
using System.Runtime.InteropServices;

namespace Common.Struct
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1, Size = 0)]
    public struct ProtoBody_ShoutTradeInfo
    {
        public Int32 userid;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public String accountName;
        public Int32 InstrumentID;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public String instrumentName;
        public Int32 direction;
        public Double Price;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public String tradeTime;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public String showTime;
        /// <summary>
        /// Field order differs from ProtoBody_ShoutOrder: level comes after both time strings, at
        /// offset 180, with volume at 184.
        /// </summary>
        public Int32 level;
        public Int32 volume;
    }
}
