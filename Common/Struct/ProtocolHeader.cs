/*
 * Defines fixed-layout value types whose fields map one-for-one onto byte regions of instrument
 * message bodies, so interop marshaling can convert a raw buffer to or from a struct. Sequential
 * layout with Pack = 1 places fields in declaration order with no padding. Each field's offset is
 * therefore the sum of the sizes before it, and reordering, inserting or resizing any field shifts
 * every later offset. Strings are marshaled as fixed-width inline buffers, so each one's size
 * comes from SizeConst and not from the text it holds.
 */
using System;
using System.Runtime.InteropServices;

namespace Common.Struct
{
    /// <summary>
    /// 报文体 合约信息：1001
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ProtoBody_Instrument
    {
        /// <summary>
        /// With the default ANSI character set each ByValTStr takes SizeConst bytes, so this struct
        /// is 4 + 50 + 50 + 2 + 50 = 156 bytes, with this int at offset 0.
        /// </summary>
        public int instrumentId;
        /// <summary>
        /// ByValTStr keeps room for a terminating null inside the SizeConst characters, so at most
        /// 49 characters survive marshaling and longer text is cut off.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public string instrumentCode;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public string instrumentName;
        /// <summary>
        /// U2 pins this field to two bytes, the same width as UInt16, at offset 104.
        /// </summary>
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 marketId;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public string instrumentNameNC;
    }

    /// <summary>
    /// Has no padding, so offsets follow directly from declaration order: the goods block ends at
    /// byte 36, tradeUnit starts at 152 and the struct totals 397 bytes with ANSI strings.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ProtoBody_InstrumentBaseInfo
    {
        #region 组合交易品种信息
        public int goodsId;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 12)]
        public string goodsCode;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string currentDominantContract;
        #endregion
        public int instrumentId;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 12)]
        public string productCode;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public string instrumentCode;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public string instrumentName;
       
        //合约乘数 [一手多少N(20161103前和元/吨)]
        public double tradeUnit;
        /// <summary>
        /// Doubles are 8-byte IEEE 754 values. Pack = 1 lets them sit at unaligned offsets, here
        /// 160 after tradeUnit at 152.
        /// </summary>
        public double tickSize;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public string lastOrdertradeDay;

        public double deposit; //保证金系数

        public double commission; //单笔手续费

        public int dayDataUseCloseDate; // 计算涨跌幅时的开盘价

        public int depositType; // 保证金模式

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string currency; // 合约计价的货币代码

        /// <summary>
        /// These five fields are marshaled as raw bytes from 0 to 255, not as bool. Any flag
        /// meaning depends on how callers test the value.
        /// </summary>
        public byte exchange;
        public byte productType;
        public byte is_subscribe;
        public byte is_main;
        public byte is_recommend;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public string exchangeOpenTime;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public string exchangeCloseTime;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public string productId;
    }
    /// <summary>
    /// 报文体 合约信息：5002
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ProtoBody_InstrumentInfo
    {
        /// <summary>
        /// The first four fields repeat the layout of ProtoBody_Instrument (int, two 50-wide
        /// strings and a two-byte id), so the first 106 bytes of both structs line up.
        /// </summary>
        public int instrumentId;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public string instrumentCode;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public string instrumentName;

        [MarshalAs(UnmanagedType.U2)]
        public UInt16 marketId;


        /// <summary>
        /// Starts at offset 106, right after marketId.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public string unit; //!据有 FS-20081001
        //!合约乘数 [一手多少N(20161103前和元/吨)]
        public double tradeUnit;
        //!据有 FS-20081001
        //!数字类型上市时段标志
        public byte time1UseFlag;
        //!特殊交易时段是否T+1交易	
        public byte time1T1Flag;
        //!该段强平时间是否有效 1 有效	
        public byte closefcflag1;
        //!2号交易时段是否有效 1 有效	
        public byte time2UseFlag;
        //!2号交易时段是否T+1交易	
        public byte time2T1Flag;
        //!该段强平时间是否有效 1 有效	
        public byte closefcflag2;
        //!3号交易时段是否有效 1 有效	
        public byte time3UseFlag;
        //!3号交易时段是否T+1交易	
        public byte time3T1Flag;
        //!该段强平时间是否有效 1 有效	
        public byte closefcflag3;

        //!据有 FS-20081001
        //!数字类型上市1号交易时段-开始时间
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public string openTime1;
        //!数字类型上市1号交易时段-结束时间
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public string closeTime1;
        //时段1强平时间
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public string forceCloseTime1;
        //!数字类型上市2号交易时段-开始时间
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public string openTime2;

        //!数字类型上市2号交易时段-结束时间
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public string closeTime2;
        //!数字类型上市2号交易时段-强平时间
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public string forceCloseTime2;
        //!数字类型上市3号交易时段-开始时间
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public string openTime3;

        //!数字类型上市3号交易时段-结束时间
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public string closeTime3;
        //!数字类型上市3号交易时段-强平时间
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public string forceCloseTime3;
        /// <summary>
        /// The four-byte ints and eight-byte doubles from here to tickSize follow the 30-wide
        /// lastOrdertradeDay slot in strict sequence. Changing any width moves everything below.
        /// </summary>
        public int forceCloseFlag; //!据有 FS-20081001

        public int useFlag; //启用止损标志 1 启用 同步FS

        public int priceSafeTimeStamp; //价格有效时间(秒) 同步FS

        public double priceWarnPoint; //价格有效波动点 同步FS

        public double commission; //手续费 同步FS

        //!合约最后交易日 格式'20081001' 同步FS
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public string lastOrdertradeDay;

        public double depositRate; //!保证金系数 同步FS

        public double tickSize; //!最小价格单位 同步FS

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public string exchange; //! 所在交易所 同步FS

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public string contract;

        public int commissionType;  //!据有(4)	//!据有 FS-20081001

       public int depositType; // 保证金模式

        // FS-20081001
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string currency; // 合约计价的货币代码

        public int timeFlag;  //时段标志
        public double closePrecostPlus; //按开仓成本加减价差 同步FS
        public int depositMulriple; //!保证金系数放大倍数
        /// <summary>
        /// A 30-wide slot holds at most 29 characters after the terminating null.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public string cancelStartTime; //!未成交订单撤单开始时间
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public string cancelEndTime; //!未成交订单撤单结束时间
        //EsunnyFields 起
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public string sendAcc;

        /// <summary>
        /// The struct ends with a single-byte instrumentType after these 50-wide strings. Pack = 1
        /// means no trailing padding follows it.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public string nameEsunny;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public string nameNC;
        //EsunnyFields 止
        public byte instrumentType;
    }
}
