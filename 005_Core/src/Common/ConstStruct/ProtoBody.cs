/*
 * Message bodies for login, market quotes, positions, product categories, system notices and
 * trades, laid out for marshaling to and from raw bytes. Pack = 1 removes all padding, so each
 * field starts right after the previous one. With the default ANSI charset, a ByValTStr field
 * becomes an inline buffer of SizeConst one-byte chars, terminator included. A string field
 * without MarshalAs marshals as a pointer, so it adds pointer width rather than its text to the
 * native size.
 */
using System.Runtime.InteropServices;

namespace Common.Struct
{
    /// <summary>
    /// With no padding and ANSI chars, the native size is 50 + 50 + 4 + 30 = 134 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ProtoBody_LoginReq
    {
        /// <summary>
        /// Only 49 characters survive marshaling, because the last slot of the 50-char buffer holds
        /// the terminator.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public string szName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public string szPsw;
        /// <summary>
        /// Sits at byte offset 100, right after the two 50-byte buffers, so szLoginMac starts at
        /// offset 104.
        /// </summary>
        public int linkType;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public string szLoginMac;
    }

    /// <summary>
    /// 行情结构体
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ProtoBody_MarketData
    {
        /// <summary>
        /// Without MarshalAs this string marshals as a pointer, so the struct's native size depends
        /// on the process's pointer width.
        /// </summary>
        public string GoodsNo; //品种
        public int GoodsCateId; //品种类型
        public string ContractNo1;
        public int digitsCount;
        /// <summary>
        /// With default marshaling, bool occupies a 4-byte Win32 BOOL rather than one byte.
        /// </summary>
        public bool IsMain;
        public int instrumentId;
        public double lastPrice;
        public double preSettlementPrice;
        public double preClosePrice;
        public int preOpenInterest;
        public double openPrice;
        public double highestPrice;
        public double lowestPrice;
        public int volume;
        public double turnOver;
        public int curVolume;
        public double curTurnOver;
        public int openInterest; //总持仓
        public double closePrice;
        public double settlementPrice;
        public double upperLimitPrice; //涨停价
        public double lowerLimitPrice;
        public double averagePrice;
        /// <summary>
        /// Inline 30-char buffer, leaving 29 usable characters.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public string updateTime;
        //买价1
        public double bidPrice1;
        //买量1
        public int bidVolume1;
        //卖价1
        public double askPrice1;
        //卖量1
        public int askVolume1;
        //买价2
        public double bidPrice2;
        //买量2
        public int bidVolume2;
        //卖价2
        public double askPrice2;
        //卖量2
        public int askVolume2;
        //买价3
        public double bidPrice3;
        //买量3
        public int bidVolume3;
        //卖价3
        public double askPrice3;
        //卖量3
        public int askVolume3;
        //买价4
        public double bidPrice4;
        //买量4
        public int bidVolume4;
        //卖价4
        public double askPrice4;
        //卖量4
        public int askVolume4;
        //买价5
        public double bidPrice5;
        //买量5
        public int bidVolume5;
        //卖价5
        public double askPrice5;
        //卖量5
        public int askVolume5;
        //买价6
        public double bidPrice6;
        //买量6
        public int bidVolume6;
        //卖价6
        public double askPrice6;
        //卖量6
        public int askVolume6;
        //买价7
        public double bidPrice7;
        //买量7
        public int bidVolume7;
        //卖价7
        public double askPrice7;
        //卖量7
        public int askVolume7;
        //买价8
        public double bidPrice8;
        //买量8
        public int bidVolume8;
        //卖价8
        public double askPrice8;
        //卖量8
        public int askVolume8;
        //买价9
        public double bidPrice9;
        //买量9
        public int bidVolume9;
        //卖价9
        public double askPrice9;
        //卖量9
        public int askVolume9;
        //买价10
        public double bidPrice10;
        //买量10
        public int bidVolume10;
        //卖价10
        public double askPrice10;
        //卖量10
        public int askVolume10;
        public double upDownValue;//涨跌 
        public double upRange;//涨跌比
        /// <summary>
        /// Like GoodsNo and ContractNo1, this has no MarshalAs, so it marshals as a pointer rather
        /// than inline text.
        /// </summary>
        public string kLineTime;
        //均价
        public double avgPrice;
    }

    /// <summary>
    /// Mixes one pointer-marshaled string (currentDominantContract) with fixed inline buffers for
    /// the names, code and time.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ProtoBody_Position
    {
        public string currentDominantContract;
        public int positionId;
        public int userId;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public string userName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public string loginName;
        public int instrumentId;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public string instrumentCode;
        public int direction;
        public double price;
        public int totalVolumes;
        public double deposit;
        public double floatMoney;
        public int prePositionVolume;
        public double prePositionDeposit;
        public int preModifyFlag;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public string time;
        /// <summary>
        /// These private fields still take part in the marshaled layout, because marshaling covers
        /// every instance field regardless of access.
        /// </summary>
        private int openTradeId;
        private int brokerId;
        /// <summary>
        /// Under the default ANSI charset, a char field marshals as a single byte.
        /// </summary>
        private char hedgeStrategy;
        public double stopLossPrice;
        public double stopWinPrice;
    }

    /// <summary>
    /// 商品类别
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ProtoBody_ProductCategory
    {
        /// <summary>
        /// 商品类别号
        /// </summary>
        public int catId;
        /// <summary>
        /// The attribute still applies to catName even though it precedes the doc comment, giving 4
        /// + 30 = 34 bytes in all.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        /// <summary>
        /// 商品类别名
        /// </summary>
        public string catName;
    }

    /// <summary>
    /// 系统公告
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ProtoBody_SystemNotice
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public string title;
        /// <summary>
        /// With the 50-byte title, the body is 1250 bytes, and content keeps at most 1199
        /// characters.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1200)]
        public string content;
    }

    /// <summary>
    /// The two shadow IDs use 20-char buffers, each holding up to 19 characters.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ProtoBody_Trade
    {
        //内部ID
        public int tradeID;
        //创业版 影子成交ID
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string shadowTradeID;
        //内部ID
        public int orderID;
        //创业版 影子订单ID
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string shadowOrderID;
        public int userID;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public string userName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public string loginName;
        public int instrumentID;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public string instrumentName;
        public int orderStatus;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public string tradeTime;
        public double tradePrice;
        public int tradevolumes;
        public double tradeCommission;
        public double OverNightPlusCommission;
        /// <summary>
        /// direction and showFlag are one byte each, and with Pack = 1 the following int brokerId
        /// starts immediately after them.
        /// </summary>
        public byte direction;
        public byte showFlag;
        public int brokerId;
        public int openTradeId;
        /// <summary>
        /// Marshals as one ANSI byte, so the struct ends with no trailing padding.
        /// </summary>
        public char hedgeStrategy;
    }
}
