/*
 * Record pairing a user and an instrument with a flag, buy and sell prices and a time, 212 bytes
 * packed.
 */
using System;
using System.Runtime.InteropServices;

namespace Common.Struct
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1, Size = 0)]
    public struct ProtoBody_ShoutOrder
    {
        public Int32 userId;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public String accountName;
        public Int32 level;
        public Int32 InstrumentID;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public String instrumentName;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public String instrumentCode;
        /// <summary>
        /// flag sits at offset 162, then buyPrice at 166, sellPrice at 174 and the 30-byte time at
        /// 182.
        /// </summary>
        public Int32 flag;
        public Double buyPrice;
        public Double sellPrice;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public String time;
    }
}
