using System;
using System.Runtime.InteropServices;

namespace Entity.Struct
{
    /// <summary>
    /// K线头结构
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct T_KDataHead
    {
        /// <summary>
        /// Index, GoodsNo and ContractNo have no MarshalAs, so the strings marshal as pointers.
        /// </summary>
        public int Index; //K线缓存起始位置
        public string GoodsNo; //商品号
        public string ContractNo; //合约号
        /// <summary>
        /// Only InstrumentId is an inline 20-byte buffer in this header.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string InstrumentId;
        public byte ChartType; //0-5分钟  1-日  2-分k
        public int Period; //分时周期，仅在k线图分k时有效
        public int KDataLength; //K线数据长度
        public int TickDataLength; //TICK数据长度
    }
    /// <summary>
    /// K线的tick数据结构
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct T_TickData
    {
        public int Date; //数据时间
        public int Time; //数据时间
        public double LastPrice;
        public int Volume; //成交量
    }

    /// <summary>
    /// K线数据
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct T_KData
    {
        /// <summary>
        /// 日期
        /// </summary>
        public int Date;
        /// <summary>
        /// 时间
        /// </summary>
        public int Time;
        /// <summary>
        /// 开盘价
        /// </summary>
        public double Open;
        /// <summary>
        /// 最高价
        /// </summary>
        public double High;
        /// <summary>
        /// 最低
        /// </summary>
        public double Low;
        /// <summary>
        /// 收盘
        /// </summary>
        public double Close;
        /// <summary>
        /// 成交量
        /// </summary>
        public int Volume;
        /// <summary>
        /// 成交额
        /// </summary>
        public double Amount;
        /// <summary>
        /// 当天的成交量
        /// </summary>
        public int TodayVolume;
        /// <summary>
        /// 当天的成交额
        /// </summary>
        public double TodayAmount;
        /// <summary>
        /// 均价线
        /// </summary>
        public double AvgPrice;
    }

    /// <summary>
    /// Marshals to 44 bytes: two 20-byte buffers and TickCount.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct T_TickDataHead
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string Market;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string InstrumentId;
        public int TickCount;
    }

    public struct T_KDataReq
    {
        public string GoodsNo;
        public string ContractNo;
        public int type;
        /// <summary>
        /// Nullable, so the request can be built without an index.
        /// </summary>
        public int? index;
    }
}
