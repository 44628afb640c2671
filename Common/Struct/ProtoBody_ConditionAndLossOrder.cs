/*
 * Order record carrying trigger, stop-loss and stop-win settings, 370 bytes when marshalled with
 * Pack = 1. Single-byte codes sit between wider fields, so most later fields are unaligned; for
 * example validTime follows cOrderType at offset 85.
 */
using System;
using System.Runtime.InteropServices;

namespace Common.Struct
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1, Size = 0)]
    public struct ProtoBody_ConditionAndLossOrder
    {
        public Int32 cOrderID;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public String cOrderRef;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public String cInsertTime;
        public Byte cOrderType;
        public Int32 validTime;
        public Int32 cOrderStatus;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public String localIP;
        public Int32 userID;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public String userName;
        public Int32 instrumentID;
        public Int32 contractID;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public String instrumentName;
        public Byte orderDirection;
        public Byte orderPricetype;
        public Double price;
        public Int32 totalVolumes;
        public Byte triggerWay;
        public Double triggerPrice;
        public Byte triggerType;
        /// <summary>
        /// Each stop level has a price and a delta, both doubles: stopLossPrice, stopLossDelta,
        /// stopWinPrice and stopWinDelta sit at offsets 249, 257, 265 and 273.
        /// </summary>
        public Double stopLossPrice;
        public Double stopLossDelta;
        public Double stopWinPrice;
        public Double stopWinDelta;
        public Byte orderInsertWay;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public String triggerTime;
        public Int32 cancelReason;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public String InstrumentNameNc;
        public Int32 PositionID;
    }
}
