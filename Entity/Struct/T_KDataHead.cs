/*
 * Defines candlestick and tick records plus the headers and requests that go with them for chart
 * data. The packed structs have fixed byte layouts, with Date and Time held as separate Int32
 * values. The head structs carry the lengths or counts of the associated series.
 */
using System;
using System.Runtime.InteropServices;


namespace Entity.Struct
{   
    /// <summary>
    /// With Pack=1 the eleven fields total 72 bytes: Int32 Date and Time, four Double prices, then
    /// Volume, Amount, TodayVolume, TodayAmount and AvgPrice.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct T_KData
    {   
        // 日期
        public Int32 Date;
        // 时间
        public Int32 Time;
        // 开盘价
        public Double Open;
        // 最高价
        public Double High; 
        // 最低价
        public Double Low;
        // 收盘价
        public Double Close;
        // 成交量或持仓量
        public Int32 Volume;
        // 成交金额
        public Double Amount;
        // 当日成交量
        public Int32 TodayVolume;
        // 成交金额
        public Double TodayAmount;
        // 均价(结算价)
        public Double AvgPrice;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct T_KDataHead
	{
        // K 线编号
        public Int32 Index;
        // 品种代码
        public String GoodsNo;
        // 合约代码
        public String ContractNo;
        // 合约ID
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public String InstrumentId;
        // K 线类型
        public Byte ChartType;
        // 周期
        public Int32 Period;
        // K线长度
        public Int32 KDataLength;
        // Tick长度
        public Int32 TickDataLength;
    }

    /// <summary>
    /// It has no StructLayout, and its index is a Nullable&lt;int&gt;, a generic type that
    /// Marshal.SizeOf and StructureToPtr cannot handle; null leaves the index unspecified.
    /// </summary>
    public struct T_KDataReq
    {
        // 品种代码
        public String GoodsNo;
        // 合约代码
        public String ContractNo;
        // K 线类型
        public int type;
        // 合约K线列表变化索引
        public int? index;
    }

    /// <summary>
    /// Packed size is 20 bytes: Date and Time, an 8-byte LastPrice at offset 8, then Volume at
    /// offset 16.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct T_TickData
    {
        // 日期
        public Int32 Date;
        // 时间
        public Int32 Time;
        // 最新价
        public Double LastPrice;
        // 当前成交量
        public Int32 Volume;       
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct T_TickDataHead
    {
        // 市场代码
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public String Market;
        // 合约ID
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public String InstrumentId;
        // Tick数目
        public Int32 TickCount;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct T_TickDataReq
    {
        // 市场代码
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string Market;
        // 合约ID
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public String InstrumentId;
        // 起始时间的日期
        public Int32 StartDate;
        // 起始时间
        public Int32 StartTime;
        // 终止时间的日期
        public Int32 EndDate;
        // 终止时间
        public Int32 EndTime;
    }
}
