/*
 * Fixed-layout message bodies for capital data. Each is packed with Pack = 1, so fields sit back
 * to back in source order with no padding and can be marshalled to and from a byte buffer. Strings
 * are ByValTStr, inline arrays of SizeConst characters; with the default Ansi char set each takes
 * SizeConst bytes, and longer text is cut. Reordering fields or changing a SizeConst changes the
 * wire format, while renaming a field does not.
 */
using System;
using System.Runtime.InteropServices;

namespace Common.Struct
{
    /// <summary>
    /// 资金查询结构体
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ProtoBody_Capital
    {
        /// <summary>
        /// The body is 76 bytes: this int at offset 0, then nine doubles from offset 4 to 75, so
        /// totalMoney is at 4 and preferentialMoney at 68.
        /// </summary>
        public int      userId;                 // 用户Id
        public double   totalMoney;             // 总资金
        public double   floatMoney;             // 浮动盈亏
        public double   basicDeposit;           // 基础保证金
        public double   maintainDepositRate;    // 维持保证金比率
        public double   userDepositMoney;       // 用户保证金
        public double   equipMoney;             // 需求资金
        /// <summary>
        /// The capitalised names here do not affect layout; only type and position do.
        /// </summary>
        public double FrozenMoney;          //冻结保证金
        public double CanTakeOutMoney;      //可提资金（盈利）
        public double preferentialMoney;    //优惠资金
    }

    /// <summary>
    /// 资金变动通知到监控端
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ProtoBody_CapitalChange
    {
        /// <summary>
        /// The layout is 247 bytes: userID 0–3, userName 4–53, loginName 54–103, money 104–111,
        /// time 112–141, describe 142–241, type 242, upperBrokerId 243–246.
        /// </summary>
        public Int32 userID;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public string userName;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public string loginName;

        public double money;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public string time; // 最后更改时间

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 100)]
        public string describe;

        public byte type;   // 用于取反操作

        public int upperBrokerId;   // 变动资金的用户的营业部
    } // end of ProtoBody_CapitalChange

    /// <summary>
    /// 出入金的结构
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ProtoBody_CapitalHistory
    {
        /// <summary>
        /// The reply starts with its status, errorCode and errMsg, before the data. The 81-char
        /// errMsg pushes userId to byte 85, so the ints here are not aligned.
        /// </summary>
        public int      errorCode;          // 错误码
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 81)]
        public string   errMsg;

        public int      userId;             // 用户Id
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public string   userName;           // 用户名称
        public double   totalSave;          // 存入总额
        public double   totalDraw;          // 总出金
        public int      totalVolumes;       // 总量
        public double   totalCost;          // 总金额
        public double   totalProfit;        // 总盈亏
        public double   moneySurplus;       // 账户余额

        /// <summary>
        /// floatMoney and loginName come after moneySurplus and bring the body to 241 bytes.
        /// </summary>
        public double floatMoney;//浮动盈亏
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public string loginName;//用户登陆名
    }

    /// <summary>
    /// 出入金的结构
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ProtoBody_CapitalHistoryReq
    {
        /// <summary>
        /// The request is 44 bytes: a 4-byte userId then two 20-char date strings whose format the
        /// struct does not fix.
        /// </summary>
        public int userId;          // 用户Id
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string startDate;    // 开始时间
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string endDate;      // 结束时间
    }

    /// <summary>
    /// 客户端需要接收的资金信息
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ProtoBody_CapitalMonitorInfo
    {
        /// <summary>
        /// The first seven fields repeat the type and order of ProtoBody_Capital's first seven, a
        /// 52-byte common prefix; the whole body is 192 bytes.
        /// </summary>
        public Int32 userID;
        public double totalMoney;             // 总资金
        public double floatMoney;             // 浮动盈亏
        public double basicDeposit;           // 基础保证金
        public double maintainDepositRate;    // 维持保证金比率
        public double userDepositMoney;       // 用户保证金
        public double equipMoney;             // 需求资金

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public string loginName;    //登录名
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public string accountName;  //账户名
        /// <summary>
        /// The three configured lines sit at offsets 152, 160 and 168, and the two real values
        /// follow at 176 and 184.
        /// </summary>
        public double warningLine;      //预警线
        public double forceCloseLine;   //强平线
        public double limitOpenLine;    //限仓线

        public double realWarning;      //真实预警线
        public double realLimitOpen;    //真实限仓线
    }
}
