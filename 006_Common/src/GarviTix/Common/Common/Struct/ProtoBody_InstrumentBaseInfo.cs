/*
 * Lays out one instrument's base record as fixed-width, unpadded binary data, so marshaling copies
 * it to or from a byte buffer field by field in declaration order.
 */
using System;
using System.Runtime.InteropServices;

namespace Common.Struct
{
    /// <summary>
    /// Pack = 1 removes padding, so reordering or resizing any field shifts the offset of every
    /// field after it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1, Size = 0)]
    public struct ProtoBody_InstrumentBaseInfo
    {
        /// <summary>
        /// ByValTStr keeps SizeConst ANSI bytes including the terminator, so at most 19 characters
        /// fit here.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public String currentDominantContract;
        public Int32 instrumentId;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 12)]
        public String productCode;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public String instrumentCode;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public String instrumentName;
        public Double tradeUnit;
        public Double tickSize;
        //交易日
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public String lastOrdertradeDay;
        public Double deposit;
        public Double commission;
        public Int32 dayDataUseCloseDate;
        public Int32 depositType;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public String currency;
        /// <summary>
        /// These five single bytes sit back to back with no padding between them.
        /// </summary>
        public Byte exchange;
        public Byte productType;
        public Byte is_subscribe;
        public Byte is_main;
        public Byte is_recommend;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public String exchangeOpenTime;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public String exchangeCloseTime;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public String productId;
    }
}
