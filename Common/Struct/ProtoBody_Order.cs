/*
 * Fixed binary layout of one order record, for marshaling between byte buffers and this struct.
 * Sequential layout with Pack = 1 places the fields in declaration order with no padding. Each
 * ByValTStr string takes exactly its SizeConst bytes of ANSI text. Reordering a field or changing
 * a size therefore shifts the offset of every later field and breaks agreement with the other end.
 */
using System;
using System.Runtime.InteropServices;

namespace Common.Struct
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1, Size = 0)]
    /// <summary>
    /// 委托单(ProtoBody_OrderSimple加合约、止盈止损跳数)
    /// </summary>
    public struct ProtoBody_Order
    {

        /// <summary>
        /// Offsets from the start: orderID at 0 (4 bytes), shadowOrderID at 4 (20 bytes), orderRef
        /// at 24 (50 bytes), userID at 74.
        /// </summary>
        public Int32 orderID;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public String shadowOrderID;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public String orderRef;
        public Int32 userID;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public String userName;
        public Int32 instrumentID;
        public Int32 contractID;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public String instrumentName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public String InstrumentNameNC;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public String currentDominantContract;
        public Double price;
        public Int32 totalVolume;
        public Double totalDeposit;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public String insertTime;
        public Int32 insertTimeStamp;
        public Int32 millSecond;
        public Int32 orderStatus;
        public Int32 tradeVolume;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public String lastTradeTime;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public String cancelTime;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public String orderExchangeId;
        public Int32 cancelReasonCode;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public String insertIP;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public String cancelIP;
        public Int32 forceCloseUserID;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public String forceCloseUserName;
        public Int32 cancelUserID;
        /// <summary>
        /// The seven Byte flags take one byte each with no alignment gap, so stopLossTick starts
        /// seven bytes after direction.
        /// </summary>
        public Byte direction;
        public Byte priceType;
        public Byte insertStatus;
        public Byte systemInsertFlag;
        public Byte orderWayType;
        public Byte cancelReasonType;
        public Byte showFlag;
        public Int32 stopLossTick;
        public Int32 stopWinTick;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public String exchangeName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public String productName;
    }
}
