/*
 * Fixed-layout message bodies and a header that the marshaler turns into flat byte buffers and
 * back, one struct for each kind of request or reply. Every body struct uses sequential layout
 * with Pack=1, so its fields sit back to back in declaration order with no padding. The byte size
 * of each struct is therefore the plain sum of its fields. Strings are fixed-width inline buffers,
 * so a struct has one constant size however long its text is. Changing the order, type or
 * SizeConst of any field changes the byte image, and the other side of the exchange must change to
 * match.
 */
using System.Runtime.InteropServices;

namespace Common.Struct{
    [StructLayout(LayoutKind.Sequential,Pack=1)]
    public struct ProtoBody_SystemNotice
    {
        /// <summary>
        /// ByValTStr reserves SizeConst slots inline and the marshaler writes a terminating null
        /// into them, so at most 49 bytes of title survive here. Longer text is cut off rather than
        /// rejected, and under the default ANSI character set one character may take more than one
        /// slot.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public string title;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1200)]
        public string content;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ProtoBody_SystemNoticeExt
    {
        /// <summary>
        /// The nested notice is laid out inline, so its 1250 bytes come first and time starts at
        /// offset 1250, for 1280 bytes in total.
        /// </summary>
        public ProtoBody_SystemNotice notice;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public string time;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ProtoBody_SystemNoticeReq
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public string startTime;
    }

    /// <summary>
    /// Size traced field by field: 4 + 50 + 4 + 4 + 8 + 8 + 50 = 128 bytes, with buy and sell
    /// figures kept as separate fields.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ProtoBody_SystemPosition
    {
        // 合约ID
        public int instrumentId;
        // 合约Code
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public string instrumentCode;
        // 买入数量
        public int buyVolumes;
        // 卖出数量
        public int sellVolumes;
        // 买的浮动盈亏
        public double buyFloatMoney;
        // 卖的浮动盈亏
        public double sellFloatMoney;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public string name_nc;
    }

    [StructLayout(LayoutKind.Sequential,Pack=1)]
    public struct ProtoBody_SystemSet
    {
        /// <summary>
        /// With Pack=1 the 8 + 8 + 4 bytes of these fields marshal to exactly 20 bytes, where
        /// default packing would pad the trailing int out to 24.
        /// </summary>
        public double deposit;
        public double forceOrderLine;
        public int system_n;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ProtoBody_Trade
    {
        public int tradeID;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string shadowTradeID;
        public int orderID;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string shadowOrderID;
        public int userID;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public string userName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public string loginName;  // 登录账号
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
        /// direction sits at offset 268 and showFlag at 269, so brokerId starts at 270, which is
        /// not four-byte aligned; only Pack=1 keeps it there.
        /// </summary>
        public byte direction;
        public byte showFlag;
        public int brokerId;
        /// <summary>
        /// The char field after openTradeId marshals as a single byte under the default ANSI
        /// character set, while ProtoBody_User carries hedgeStrategy as a four-byte int.
        /// </summary>
        public int openTradeId;
        // 对冲策略： 0-静默  1-重仓 2-轻仓
        public char hedgeStrategy;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ProtoBody_TradeHistoryReq
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public string sessionId;
        public int userId;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public string startTime;
        /// <summary>
        /// endTime has the same 30-slot width as every time string in these structs.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public string endTime;
        // 从0开始
        public int pageIndex;
    }

    // 用户注册表
    [StructLayout(LayoutKind.Sequential, Pack=1)]
    public struct ProtoBody_User
    {
        /// <summary>
        /// Strings take 540 of this struct's 707 marshaled bytes, and the numeric fields fill the
        /// rest.
        /// </summary>
        public int userID;
        public int userType;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public string szLoginName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public string szLoginPsw;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public string szAccountName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 300)]
        public string szAddress;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public string szPhone;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public string szRegisterDate;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public string szLoginTime;
        public double moneyUserDeposit;
        public double moneyEquip;
        public double lineWarning;
        public double lineLimitOpen;
        public double lineForceClose;
        public int safeLineEnbled;
        public double safeLine;
        public int riskLineEnbled;
        public double riskLine;
        public int overnight_type;
        public double overnight_safe_line;
        // 对冲策略： 0-静默  1-重仓 2-轻仓
        public int hedgeStrategy;
        public int agentID;
        //开仓管控配置
        public byte limitOpenOrder;
        //消息模板
        public int templateID;
        /// <summary>
        /// After the one-byte limitOpenOrder at offset 632, templateID starts at 633 and param1 at
        /// 637, with no gaps only because of Pack=1.
        /// </summary>
        public int param1;

        /// <summary>
        /// The four trailing amounts are four-byte floats, unlike the double money fields above, so
        /// they keep fewer significant digits.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public string message;
        //充值金额
        public float rechargeMoney;
        //提款金额
        public float drawMoney;
        //平仓盈亏
        public float profitLoss;
        //手续费
        public float serviceCharge;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ProtoBody_UserBrief
    {
        public int userID;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public string szAccountName;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ProtoBody_UserCommisionSetting
    {
        public int instrumentID;
        public double value;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ProtoBody_UserCommisionSetting2
    {
        /// <summary>
        /// Same fields as ProtoBody_UserCommisionSetting with userId put in front, so instrumentID
        /// moves from offset 0 to 4 and the struct grows from 12 to 16 bytes.
        /// </summary>
        public int userId;
        public int instrumentID;
        public double value;
    }

    // 账户排位
    [StructLayout(LayoutKind.Sequential,Pack=1)]
    public struct ProtoBody_UserDepart
    {
        public int    userID;
        public int    agentID;
        // 账户名称
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst=50)]
        public string szAccountName;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ProtoBody_UserInstrumentWhiteListSetResult
    {
        public int userID;
        public int sqlErrorCode;    // SQL更新结果
        public int memoryErrorCode; // 内存更新结果
    }

    // 账户查询条件（服务器使用）
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ProtoBody_UserListQueryCondition
    {
        // 每页显示的数量
        public int pageCount;
        /// <summary>
        /// Apart from the leading pageCount, these are the same queryType, userID and accountName
        /// fields as in ProtoBody_UserQueryCondition, in the same order.
        /// </summary>
        public int queryType;
        public int userID;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public string accountName;
    }

    // 账户查询条件（服务器使用）
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ProtoBody_UserQueryCondition
    {
        public int queryType;
        public int userID;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public string accountName;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ProtoBody_ViceAccLoginReq
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public string accName;
        public int accType;
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ProtoBody_ViceAccount
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public string accountSymbol;
    }

    [StructLayout(LayoutKind.Sequential, Pack=1)]
    public struct ProtoBody_ViceAccountLoginStatus
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public string accountSymbol;
        public int loginStatus;
    }

    /// <summary>
    /// ProtoHead has no StructLayout attribute, but a C# struct defaults to sequential layout and
    /// three ints need no padding, so it still marshals to 12 bytes in declaration order.
    /// </summary>
    public struct ProtoHead
    {
        public int commandCode;
        public int sequenceNo;
        public int msgLen;
    }
}
