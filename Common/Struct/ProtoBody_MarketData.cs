/*
 * Quote snapshot for one instrument: prices, volumes, open interest, an update time and ten levels
 * of bid and ask. Three strings have no MarshalAs and marshal as pointers, so the record is 430
 * bytes of inline data plus three pointers, 442 bytes in a 32-bit process or 454 in a 64-bit one.
 */
using System;
using System.Runtime.InteropServices;

namespace Common.Struct
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1, Size = 0)]
    public struct ProtoBody_MarketData
    {
        public String GoodsNo;
        public Int32 GoodsCateId;
        public String ContractNo1;
        public Int32 digitsCount;
        /// <summary>
        /// A bool without MarshalAs marshals as a 4-byte Win32 BOOL, not one byte, and the sizes
        /// above count it that way.
        /// </summary>
        public Boolean IsMain;
        public Int32 instrumentId;

        public Double lastPrice;
        public Double preSettlementPrice;
        public Double preClosePrice;
        public Int32 preOpenInterest;
        public Double openPrice;
        public Double highestPrice;
        public Double lowestPrice;
        public Int32 volume;
        public Double turnOver;
        public Int32 curVolume;
        public Double curTurnOver;
        public Int32 openInterest;
        public Double closePrice;
        public Double settlementPrice;
        public Double upperLimitPrice;
        public Double lowerLimitPrice;
        public Double averagePrice;
        //深度数据
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public String updateTime;
        /// <summary>
        /// Depth levels repeat as bidPrice, bidVolume, askPrice, askVolume, 24 bytes per level;
        /// level n begins 24 × (n − 1) bytes after bidPrice1, so level 10 begins 216 bytes in and
        /// the whole block spans 240 bytes.
        /// </summary>
        public Double bidPrice1;
        public Int32 bidVolume1;
        public Double askPrice1;
        public Int32 askVolume1;
        public Double bidPrice2;
        public Int32 bidVolume2;
        public Double askPrice2;
        public Int32 askVolume2;
        public Double bidPrice3;
        public Int32 bidVolume3;
        public Double askPrice3;
        public Int32 askVolume3;
        public Double bidPrice4;
        public Int32 bidVolume4;
        public Double askPrice4;
        public Int32 askVolume4;
        public Double bidPrice5;
        public Int32 bidVolume5;
        public Double askPrice5;
        public Int32 askVolume5;
        public Double bidPrice6;
        public Int32 bidVolume6;
        public Double askPrice6;
        public Int32 askVolume6;
        public Double bidPrice7;
        public Int32 bidVolume7;
        public Double askPrice7;
        public Int32 askVolume7;
        public Double bidPrice8;
        public Int32 bidVolume8;
        public Double askPrice8;
        public Int32 askVolume8;
        public Double bidPrice9;
        public Int32 bidVolume9;
        public Double askPrice9;
        public Int32 askVolume9;
        public Double bidPrice10;
        public Int32 bidVolume10;
        public Double askPrice10;
        public Int32 askVolume10;

        public Double upDownValue;
        public Double upRange;
        /// <summary>
        /// Like GoodsNo and ContractNo1, kLineTime is a pointer-sized field rather than inline
        /// text.
        /// </summary>
        public String kLineTime;
        public Double avgPrice;
    }
}
