/*
 * Full instrument configuration record; Pack = 1 puts every field end to end, 872 bytes in total.
 * Its first four fields match ProtoBody_Instrument at the same offsets (0 to 105), but at offset
 * 106 this record holds unit where that one holds instrumentNameNC. Time settings come in three
 * numbered groups, each with a use flag, a T1 flag and a force-close flag byte plus open, close
 * and force-close time strings.
 */
using System;
using System.Runtime.InteropServices;

namespace Common.Struct
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1, Size = 0)]
    public struct ProtoBody_InstrumentInfo
    {
        public Int32 instrumentId;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public String instrumentCode;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public String instrumentName;
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 marketId;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public String unit;
        public Double tradeUnit;

        /// <summary>
        /// The nine flag bytes occupy offsets 164 to 172 in the order time1UseFlag, time1T1Flag,
        /// closefcflag1, then the same for groups 2 and 3, so the group-1 time strings start at
        /// offset 173.
        /// </summary>
        public Byte time1UseFlag;
        public Byte time1T1Flag;
        public Byte closefcflag1;
        public Byte time2UseFlag;
        public Byte time2T1Flag;
        public Byte closefcflag2;
        public Byte time3UseFlag;
        public Byte time3T1Flag;
        public Byte closefcflag3;
        /// <summary>
        /// Each time string is 30 bytes inline and holds at most 29 bytes of text; the nine strings
        /// together span offsets 173 to 442.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public String openTime1;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public String closeTime1;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public String forceCloseTime1;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public String openTime2;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public String closeTime2;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public String forceCloseTime2;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public String openTime3;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public String closeTime3;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public String forceCloseTime3;
        public Int32 forceCloseFlag;
        public Int32 useFlag;
        public Int32 priceSafeTimeStamp;
        public Double priceWarnPoint;

        public Double commission;
        /// <summary>
        /// This MarshalAs applies to lastOrdertradeDay below; the comment in between does not
        /// detach the attribute from the field.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        //交易日
        public String lastOrdertradeDay;
        public Double depositRate;
        public Double tickSize;
        //交易所
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public String exchange;
        //合约
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public String contract;
        public Int32 commissionType;

        public Int32 depositType;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public String currency;

        public Int32 timeFlag;
        public Double closePrecostPlus;
        public Int32 depositMulriple;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public String cancelStartTime;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public String cancelEndTime;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public String sendAcc;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public String nameEsunny;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public String nameNC;

        /// <summary>
        /// Single trailing byte at offset 871, the last byte of the 872-byte layout.
        /// </summary>
        public Byte instrumentType;
    }
}
