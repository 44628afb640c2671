/*
 * Enumerations for capital change reasons, protocol command codes, the 3.x trade dispatcher codes,
 * a run-permit flag, the K-line service commands, and the operators, states and price index of
 * conditional orders and trade direction. EnumCommandCode gives each server service a block of
 * values between a _BASE and a _FINI member and keeps small values for the old-system commands. It
 * ends with alias names that reuse those values for the JSON protocol and the dispatcher.
 * Description attributes hold display text readable through
 * System.ComponentModel.DescriptionAttribute.
 */
using System.ComponentModel;

namespace Common.Enum
{
    #region 资金变动原因
    /// <summary>
    /// 资金变动原因
    /// 1:加保证金, 2:扣保证金, 3:额度追加, 4:额度收回, 5:资金红冲, 6:资金蓝补
    /// </summary>
    public enum EnumCapitalChangeType
    {
        /// <summary>
        /// No member has the value 0, so an uninitialized EnumCapitalChangeType matches no reason.
        /// </summary>
        [Description("加保证金")]
        AddDeposit = 1,
        [Description("扣保证金")]
        DeductDeposit = 2,
        [Description("额度追加")]
        AddEquipMoney = 3,
        [Description("额度收回")]
        DeductEquipMoney = 4,
        [Description("资金红冲")]
        AddMoney = 5,
        [Description("资金蓝补")]
        DeductMoney = 6,
    }
    #endregion

    #region
    /// <summary>
    /// Many members below are aliases that share a numeric value, so Enum.ToString or Enum.GetName
    /// on such a value returns only one of its names. A switch also cannot use two aliases of the
    /// same value as separate case labels. OtherCmd_Detail, ReqSeverTime and
    /// GET_HISTORY_TRADE_DETAIL are all 0, so default(EnumCommandCode) equals all three.
    /// </summary>
    public enum EnumCommandCode
    {
        /// <summary>
        /// These small codes, 0x47 to 0x4F with no 0x4D, lie below all the service blocks; the
        /// condition-order aliases near the end of the enum resolve to them.
        /// </summary>
        CMD71 = 0x47,       //71
        CMD72 = 0x48,       //72
        CMD73 = 0x49,       //73
        CMD74 = 0x4A,       //74
        CMD75 = 0x4B,       //75
        CMD76 = 0x4C,       //76
        CMD78 = 0x4E,       //78
        CMD79 = 0x4F,       //79

        /// <summary>
        /// Each service block below runs from its _BASE value, ending in 0x00, to its _FINI value,
        /// ending in 0xFF, and its commands lie between them. For example, NETCMD_LOGIN 0x10201
        /// lies in the block 0x10200 to 0x102FF.
        /// </summary>
        NETCMD_CM_ERROR = 0x10101,        // 错误命令

        // 登录验证服务命令码
        NETCMD_LOGIN_BASE = 0x10200,
        /// <summary>
        /// The heartbeat takes 0x102FE, one below NETCMD_LOGIN_FINI, instead of the next free login
        /// number.
        /// </summary>
        NETCMD_HEARTBEAT = 0x102FE,
        NETCMD_LOGIN = 0x10201,
        NETCMD_UPDLOGINUSERPWD = 0x10202,
        NETCMD_GETONLINEUSER = 0x10203,
        NETCMD_TRYSPEED = 0x10204,
        NETCMD_LOGIN_FINI = 0x102FF,

        // 市场列表数据查询服务
        NETCMD_RESOUREC_BASE = 0x10300,
        NETCMD_REQMARKETLIST = 0x10301,
        // 请求分品种合约数据
        NETCMD_REQINSTRUMENTINFO = 0x10305,
        // 请求合约列表请求
        NETCMD_REQINSTRUMENTLIST = 0x10306,
        // 请求合约乘数
        NETCMD_REQINSTRUMENTCTS = 0x10307,
        // 修改分品种合约信息
        NETCMD_UPDATEINSTRUMENTINFO = 0x10308,
        // 修改合约乘数
        NETCMD_UPDATEINSTRUMENTCTS = 0x10309,
        // 查询合约基本CTP信息
        NETCMD_REQCONTRACTBASEINFO = 0x1030A,
        // 查询货币汇率
        NETCMD_REQCURRENCYEXCHANGERATE = 0x1030B,
        //修改货币汇率
        NETCMD_UPDATECURRENCYEXCHANGERATE = 0x1030C,
        //为web提供的接口获取交割期合约
        NETCMD_WEBREQCONTRACTBASEINFO = 0x1030D,
        NETCMD_REQADDINSTRUMENTINFO = 0x1030E,
        NETCMD_REQINSTRUMENTMARKETLIST = 0x1030F,


        //查询品种类型
        NETCMD_GET_PRODUCT_CATLIST = 0x1031E,

        //根据类型查询品种关键信息
        NETCMD_GET_PRODUCTLIST = 0x1031F,

        // 资源查询服务
        NETCMD_RESOURCE_FINI = 0x103FF,

        // 用户信息查询服务命令码
        NETCMD_USERINFO_BASE = 0x10400,
        //匿名用户申请账户
        NETCMD_USER_ADD = 0x10401,
        // 请求用户列表
        NETCMD_USER_GETLIST = 0x10403,
        // 请求用户信息
        NETCMD_USER_GETINFO = 0x10404,
        // 请求修改用户手续费信息
        NETCMD_USER_TRADECOSTSET = 0x10408,
        // 修改交易员手数优惠
        NETCMD_USER_BARGINADJUSTSET = 0x10409,
        // 返回交易员白名单
        NETCMD_USER_GET_CONTRACTWHITELIST = 0x10412,

        NETCMD_USERINFO_FINI = 0x104FF,

        // 资金系统通用命令码
        NETCMD_GFTRADE_BASE = 0x10500,
        // 市场数据服务注册
        NETCMD_MARKETDATA_REGISTER = 0x10501,
        // 市场数据服务注销
        NETCMD_MARKETDATA_UNREGISTER = 0x10502,
        // 实时市场数据
        NETCMD_MARKETDATA_REALPRICE = 0x10503,
        // 近一天行情最高最低
        NETCMD_MARKETDATA_HIGHLOWPRICE = 0x10504,
        // 注册历史K线
        NETCMD_MARKETDATA_HISTORY_CANDLE = 0x10509,
        // 注册历史分笔
        NETCMD_MARKETDATA_HISTORY_TICK = 0x1050A,
        // V3协议注册
        NETCMD_MARKETDATA_REGISTER_V3 = 0x1050C,
        // V3协议市场数据
        NETCMD_MARKETDATA_REALPRICE_V3 = 0x1050D,

        NETCMD_GFTRADE_FINI = 0x105FF,

        // 交易服务通用命令码
        NETCMD_TRADE_BASE = 0x10900,
        // 创建委托单
        NETCMD_CREATEORDER = 0x10905,
        // 修改委托单
        NETCMD_CHANGEORDER = 0x10906,
        // 撤销委托单
        NETCMD_CANCELORDER = 0x10907,
        // 请求委托单查询
        NETCMD_GETUSERORDER = 0x10920,

        // 交易事件通知
        NETCMD_TRADECHANGE = 0x10908,
        // 请求持仓记录
        NETCMD_GETHOLDPOSITION = 0x10909,

        //预埋单止盈止损单新增改撤单请求类型
        NETCMD_CREATE_CONDITION_AND_STOP_LOSS_ORDER = 0x10910,
        /// <summary>
        /// Create, cancel, get and update for conditional and stop-loss orders are 0x10910,
        /// 0x10911, 0x10913 and 0x10914; no member has 0x10912.
        /// </summary>
        NETCMD_CANCEL_CONDITION_AND_STOP_LOSS_ORDER = 0x10911,
        NETCMD_GET_CONDITION_AND_STOP_LOSS_ORDER = 0x10913,
        NETCMD_UPDATE_STOP_LOSS_ORDER = 0x10914,
        NETCMD_MODIFYORDER_STOPLOSS = 0x10915, // 修改委托单的止盈止损

        // 请求成交记录
        NETCMD_GETUSERTRADE = 0x10921,
        // 根据合约请求持仓信息
        NETCMD_GETHOLDPOSITION_BYCONDITION = 0x10951,
        NETCMD_GETHOLDPOSITION_BYINS = 0x10952,
        NETCMD_GETHOLDPOSITION_BYUSERNAME = 0x10953,
        NETCMD_GETHOLDPOSITION_BYUSERID = 0x10954,

        // 根据日期查询记录
        NETCMD_GETUSERORDERBYDATE = 0x10955,
        NETCOM_GETUSERORDERBYDATEANDTYPE = 0x10956,

        // 根据合约强平持仓
        NETCOM_FROCECLOSE_BY_INSTRUMENT = 0x10957,
        // 根据合约查询成交记录
        NETCOM_GETTRADERECORDBYINSTRUMENT = 0x10958,

        NETCMD_TRADE_FINI = 0x109FF,

        // 添加  查询智能设置服务
        NETCMD_ADDUSERAUTOSTRATEGY = 0x11101,  //添加智能设置
        /// <summary>
        /// The smart-setting commands 0x11101 to 0x11104 have no _BASE or _FINI member, unlike the
        /// other service blocks.
        /// </summary>
        NETCMD_DELUSERAUTOSTRATEGY = 0x11102,  //删除智能设置
        NETCMD_MODUSERAUTOSTRATEGY = 0x11103,  //修改智能设置
        NETCMD_ROSUSERAUTOSTRATEGY = 0x11104,  //查询智能设置

        // 系统设置服务命令
        NETCMD_SYSSET_BASE = 0x10600,
        // 系统设置获取
        NETCMD_REQSYSTEMSET = 0x10608,
        // 系统设置修改
        NETCMD_UPDATESYSTEMSET = 0x10609,
        // 系统运行状态获取
        NETCMD_SYSRUNFLAG_GET = 0x10610,
        // 系统运行状态设置
        NETCMD_SYSRUNFLAG_SET = 0x10611,

        // 系统消息推送
        NETCMD_SYS_MESSAGE = 0x10612,
        NETCMD_SYSTEM_NOTICE = 0x10613,
        //请求系统公告
        NETCMD_REQ_SYSTEM_NOTICE = 0x10614,


        NETCMD_SYS_PCNEED_ADDRESS = 0x10624,  //V3加的

        NETCMD_SYSSET_FINI = 0x106FF,

        // 字典服务命令码
        NETCMD_CTS_BASE = 0x10700,
        // 请求字典信息
        NETCMD_REQCTSACCOUNTINFO = 0x10701,
        // 请求修改字典
        NETCMD_UPDATECTSACCOUNTINFO = 0x10702,
        // 请求修改连接状态
        NETCMD_CTSLOGINSTATUS = 0x10703,
        // 登录其他账户
        NETCMD_CTSLOGINCOMMAND = 0x10704,
        // 字典服务注册
        NETCMD_CTSREGISTERMARKET = 0x10705,
        // 在字典标准下登录主账户（目前用于主账户提现）
        NETCMD_SPECIALCTS_LOGINCOMMAND = 0x10706,
        // 请求主账户密钥
        NETCMD_REQ_MAINACCOUNTINFO = 0x10707,
        //请求主账户连接状态
        NETCMD_MAINLOGINSTATUS = 0x10708,
        // 请求主账户列表
        NETCMD_REQ_MAINACCOUNTLIST = 0x10709,
        // 请求行情地址列表
        NETCMD_REQ_QUOTEADDRESSLIST = 0x10710,

        NETCMD_CTS_FINI = 0x107FF,

        // 资金服务命令码
        NETCMD_MONEY_BASE = 0x10800,
        // 用户资金变动
        NETCMD_USER_CHANGEMONEY = 0x10806,
        // 用户资金变动记录
        NETCMD_USER_DETAILMONEY = 0x10807,
        // 请求变动历史记录
        NETCMD_GET_MONEYCHANGE_HISTORY = 0x10808,
        NETCMD_SYS_GETSPECIALUSERGATHERMONEY = 0x10811,       // 获取经纪商账户资金统计信息
        NETCMD_USER_MONEY_MONITOR = 0x10812,    // 资金风险警示
        NETCMD_GET_FUND_CURVE = 0x10813,        // 获得全部交易员最近时间的资金统计,用于绘制趋势图


        NETCMD_MONEY_FINI = 0x108FF,
        // 报表服务命令码
        NETCMD_REPORT_BASE = 0x11000,
        // 日结单报表查询
        NETCMD_REQUEST_REPORT_CLOSE_RECORD = 0x11001,
        // 日结单查询
        NETCMD_REQUEST_REPORT_SETTLEMENT_RECORD = 0x11002,
        // 请求结算价
        NETCMD_REQUEST_REPORT_SETTLEMENT_PRICE = 0x11003,
        // 到日结命令
        NETCMD_REPORT_SETTLEMENT_COMMAND = 0x11004,
        // 结算命令
        NETCMD_REPORT_SETTLE_MONEY_COMMAND = 0x11005,
        // 就否验资账户
        NETCMD_REPORT_CONFIRM_SETTLEMENT = 0x11006,
        // 报表服务结束
        NETCMD_REPORT_FINI = 0x110FF,

        // 遥控交易服务命令码
        NETCMD_SHOUTORDER_BASE = 0x11200,
        // 获取允许遥控交易账户
        NETCMD_GET_USER_IF_THEY_CAN_SHOUTORDER = 0x11201,
        // 注册遥控交易账户
        NETCMD_REGISTER_SHOUTORDER_USER = 0x11202,
        // 请求遥控交易
        NETCMD_SHOUTORDER = 0x11203,
        //请求晒单
        NETCMD_SHOWTRADE = 0x11204,
        // 获取已注册允许遥控交易账户
        NRTCMD_GET_REGISTER_SHOUTORDER_USER = 0x11205,
        // 注册人为遥控交易
        NETCMD_REGISTER_SHOW_TRADE_USER = 0x11206,
        // 遥控交易服务结束
        NETCMD_SHOUTORDER_FINI = 0x112FF,




        //----------------旧系统的命令码-------------------
        OtherCmd_Detail = 0x00,
        /// <summary>
        /// The old-system codes are 0x00 to 0x03, 0x40, 0x46 and 0x52, none of which collides with
        /// CMD71 to CMD79 (0x47 to 0x4F).
        /// </summary>
        GetOpenCloseTime = 0x01,//请求开平仓时间



        GetOrderCharge_Notice = 0x02,//接收公告
        NETCMD_TRADEDEAL = 0x03,



        LOSS_TOKEN = 0x46,//回20

        //远程登录回20
        REMOTE_LOGIN = 0x40,//64
        PAY_CHANGE = 0x52,//82

        // JSON协议(DispatcherConverter)使用的命令字
        CsLogin = NETCMD_LOGIN,
        /// <summary>
        /// Each alias takes the value of the member it names, so it compares equal to it: CsLogin
        /// is 0x10201 and HEARTBEAT is 0x102FE.
        /// </summary>
        CsModifyPassword = NETCMD_UPDLOGINUSERPWD,
        HEARTBEAT = NETCMD_HEARTBEAT,
        ReqAllContractData = NETCMD_USER_GETINFO,
        ReqAllContractDataaByToken = NETCMD_USER_DETAILMONEY,
        ReqCapitalHistoryPageCall = NETCMD_GET_MONEYCHANGE_HISTORY,
        ReqAllInstrumentData = NETCMD_REQINSTRUMENTLIST,
        ReqAllGroup = NETCMD_GET_PRODUCT_CATLIST,
        ReqGroupInstrument = NETCMD_GET_PRODUCTLIST,
        ReqServerRangeTime = GetOpenCloseTime,
        ReqSeverTime = OtherCmd_Detail,
        PushInfo = GetOrderCharge_Notice,
        PushState = NETCMD_TRADEDEAL,
        ReqBuyOrSell = NETCMD_CREATEORDER,
        ReqCancelOrder = NETCMD_CANCELORDER,
        CsReqTradeList = NETCMD_GETHOLDPOSITION,
        ReqOrderListPagecall = NETCMD_GETUSERORDER,
        ReqHistoryOrderBillList = NETCMD_GETUSERTRADE,
        /// <summary>
        /// Request and response share 0x10914 with UPDATE_CONDITION_AND_LOSS_ORDER, so the code
        /// alone does not tell these members apart.
        /// </summary>
        ReqConditionAndLossOrder = NETCMD_UPDATE_STOP_LOSS_ORDER,
        RspConditionAndLossOrder = NETCMD_UPDATE_STOP_LOSS_ORDER,
        /// <summary>
        /// Aliases can chain. CMD53 takes NETCMD_MARKETDATA_REALPRICE and ReqInstrumentQuoteSub
        /// takes CMD53, so all three are 0x10503; NETCMD_KDATA and ReqKLineData resolve to 0x10509
        /// in the same way.
        /// </summary>
        CMD53 = NETCMD_MARKETDATA_REALPRICE,
        ReqInstrumentQuoteSub = CMD53,
        NETCMD_KDATA = NETCMD_MARKETDATA_HISTORY_CANDLE,
        ReqKLineData = NETCMD_KDATA,
        NETCMD_TICKDATA = NETCMD_MARKETDATA_HISTORY_TICK,
        ReqRealTimeData = NETCMD_TICKDATA,
        /// <summary>
        /// Sell, CancelBuy, Buy and QueryConditionOrder are the command codes 0x47, 0x49, 0x4B and
        /// 0x4F. They share those values with CREATE_CONDITION_ORDER, DELETE_CONDITION_ORDER,
        /// CONDITION_ORDER_LIST and UPDATE_CONDITION_ORDER, and are unrelated to EnumDirection.Buy
        /// (1) and EnumDirection.Sell (2).
        /// </summary>
        Sell = CMD71,                   // 新增条件单
        CancelBuy = CMD73,              // 删除条件单
        Buy = CMD75,                    // 条件单列表
        QueryConditionOrder = CMD79,    // 修改条件单

        // 分发器(ServiceController)使用的命令字
        CREATE_ORDER = NETCMD_CREATEORDER,
        ORDER_CHANGE = NETCMD_CHANGEORDER,
        CANCEL_ORDER = NETCMD_CANCELORDER,
        TRADE_CHANGE = NETCMD_TRADECHANGE,
        CREATE_CONDITION_AND_LOSS_ORDER = NETCMD_CREATE_CONDITION_AND_STOP_LOSS_ORDER,
        CANCEL_CONDITION_AND_LOSS_ORDER = NETCMD_CANCEL_CONDITION_AND_STOP_LOSS_ORDER,
        QUERY_UN_TRIGGER_CONDITION_AND_LOSS_ORDER = NETCMD_GET_CONDITION_AND_STOP_LOSS_ORDER,
        UPDATE_CONDITION_AND_LOSS_ORDER = NETCMD_UPDATE_STOP_LOSS_ORDER,
        MODIFY_ORDER_SPL = NETCMD_MODIFYORDER_STOPLOSS,
        GET_HISTORY_TRADE_DETAIL = OtherCmd_Detail,
        ORDER_CHARGE_NOTICE = GetOrderCharge_Notice,
        TRADEDEAL = NETCMD_TRADEDEAL,
        /// <summary>
        /// Request and result codes sit in pairs: 0x47 and 0x48 for create, 0x49 and 0x4A for
        /// delete, 0x4B and 0x4C for the list. 0x4E is the list change and 0x4F the update.
        /// </summary>
        CREATE_CONDITION_ORDER = CMD71,
        CREATE_CONDITION_ORDER_RESULT = CMD72,
        DELETE_CONDITION_ORDER = CMD73,
        DELETE_CONDITION_ORDER_RESULT = CMD74,
        CONDITION_ORDER_LIST = CMD75,
        CONDITION_ORDER_LIST_RESULT = CMD76,
        CONDITION_ORDER_LIST_CHANGE = CMD78,
        UPDATE_CONDITION_ORDER = CMD79,
        CommandCode_TimeOfOpenClose = GetOpenCloseTime,
        CommandCode_ReqMarketList = NETCMD_REQMARKETLIST,
        CommandCode_ReqInstrumentInfo = NETCMD_REQINSTRUMENTINFO,
        CommandCode_ReqInstrumentList = NETCMD_REQINSTRUMENTLIST,
        CommandCode_ReqInstrumentCts = NETCMD_REQINSTRUMENTCTS,
        CommandCode_UpdateInstrumentInfo = NETCMD_UPDATEINSTRUMENTINFO,
        CommandCode_UpdateInstrumentCts = NETCMD_UPDATEINSTRUMENTCTS,
        CommandCode_ReqInstrumentBaseInfoList = NETCMD_REQCONTRACTBASEINFO,
        CommandCode_ReqExchangeRate = NETCMD_REQCURRENCYEXCHANGERATE,
        CommandCode_UpdateCurrencyExchangeRate = NETCMD_UPDATECURRENCYEXCHANGERATE,
        CommandCode_AddInstrument = NETCMD_REQADDINSTRUMENTINFO,
        CommandCode_ReqInstrumentMarketList = NETCMD_REQINSTRUMENTMARKETLIST,
        CommandCode_ReqProductListCat = NETCMD_GET_PRODUCT_CATLIST,
        CommandCode_ReqProductList = NETCMD_GET_PRODUCTLIST,
        ReqSystemSet = NETCMD_REQSYSTEMSET,
        UpdateSystemSet = NETCMD_UPDATESYSTEMSET,
        GetSystemRunFlag = NETCMD_SYSRUNFLAG_GET,
        SetSystemRunFlag = NETCMD_SYSRUNFLAG_SET,
        SysMessage = NETCMD_SYS_MESSAGE,
        /// <summary>
        /// ReceiveSystemNotice and PushSystemNotice are both 0x10613 and cannot be told apart by
        /// value.
        /// </summary>
        ReceiveSystemNotice = NETCMD_SYSTEM_NOTICE,
        PushSystemNotice = NETCMD_SYSTEM_NOTICE,
        ReqSystemNoticeList = NETCMD_REQ_SYSTEM_NOTICE,
        reqLinkAddress = NETCMD_SYS_PCNEED_ADDRESS,
        /// <summary>
        /// The vice- and main-account members all map into the 0x10700 to 0x107FF block.
        /// </summary>
        GetViceAccountInfo = NETCMD_REQCTSACCOUNTINFO,
        UpdateMainAccountInfo = NETCMD_UPDATECTSACCOUNTINFO,
        GetViceAccountLoginStatus = NETCMD_CTSLOGINSTATUS,
        LoginViceAccount = NETCMD_CTSLOGINCOMMAND,
        RegisterMarket = NETCMD_CTSREGISTERMARKET,
        LoginMainAccount = NETCMD_SPECIALCTS_LOGINCOMMAND,
        GetMainAccountInfo = NETCMD_REQ_MAINACCOUNTINFO,
        GetMainAccountLoginStatus = NETCMD_MAINLOGINSTATUS,
        GetViceAccountList = NETCMD_REQ_MAINACCOUNTLIST,
        GetQuoteAddressList = NETCMD_REQ_QUOTEADDRESSLIST,
        ReqChangeCapital = NETCMD_USER_CHANGEMONEY,
        ReqGetCapital = NETCMD_USER_DETAILMONEY,
        ReqGetCapitalHistory = NETCMD_GET_MONEYCHANGE_HISTORY,
        ReqGetCapitalChangeHistory = NETCMD_SYS_GETSPECIALUSERGATHERMONEY,
        ReqCapitalMonitor = NETCMD_USER_MONEY_MONITOR,
        ReqGetFundCurve = NETCMD_GET_FUND_CURVE,
        QueryAllShoutAndShowUser = NETCMD_GET_USER_IF_THEY_CAN_SHOUTORDER,
        SubscribeShoutOrder = NETCMD_REGISTER_SHOUTORDER_USER,
        ShoutOrder = NETCMD_SHOUTORDER,
        ShowTrade = NETCMD_SHOWTRADE,
        QueryOwnRegisterUser = NRTCMD_GET_REGISTER_SHOUTORDER_USER,
        SubscribeShowTrade = NETCMD_REGISTER_SHOW_TRADE_USER,
    }

    /// <summary>
    /// 交易分发器3.x命令字,与同一请求的EnumCommandCode取值相同
    /// </summary>
    public enum EnumCommandCode3x
    {
        /// <summary>
        /// Each member is defined from an EnumCommandCode member, so casting through the integer
        /// converts between the two enums: (EnumCommandCode)(int)EnumCommandCode3x.CREATE_ORDER
        /// equals NETCMD_CREATEORDER, 0x10905.
        /// </summary>
        CREATE_ORDER = EnumCommandCode.ReqBuyOrSell,
        CANCEL_ORDER = EnumCommandCode.ReqCancelOrder,
        GET_POSITION = EnumCommandCode.CsReqTradeList,
        GET_POSITION_REAL_TIME = EnumCommandCode.NETCMD_GETHOLDPOSITION_BYINS,
        GET_POSITION_CHANGE = EnumCommandCode.NETCMD_GETHOLDPOSITION_BYUSERNAME,
        GET_POSITION_BY_CONDITION = EnumCommandCode.NETCMD_GETHOLDPOSITION_BYCONDITION,
        CREATE_CONDITION_AND_LOSS_ORDER = EnumCommandCode.CREATE_CONDITION_AND_LOSS_ORDER,
        CANCEL_CONDITION_AND_LOSS_ORDER = EnumCommandCode.CANCEL_CONDITION_AND_LOSS_ORDER,
        /// <summary>
        /// Through the EnumCommandCode aliases, the update and query members resolve to 0x10914 and
        /// 0x10913.
        /// </summary>
        UPDATE_CONDITION_AND_LOSS_ORDER = EnumCommandCode.ReqConditionAndLossOrder,
        QUERY_UN_TRIGGER_CONDITION_AND_LOSS_ORDER = EnumCommandCode.QUERY_UN_TRIGGER_CONDITION_AND_LOSS_ORDER,
        MODIFY_ORDER_SPL = EnumCommandCode.MODIFY_ORDER_SPL,
        GET_UNFINISHED_ORDER_LIST = EnumCommandCode.ReqOrderListPagecall,
        GET_TRADE_HISTORY_LIST = EnumCommandCode.ReqHistoryOrderBillList,
        GET_USER_ORDERS = EnumCommandCode.NETCMD_GETUSERORDERBYDATE,
        GET_USER_HISTORY_ORDER = EnumCommandCode.NETCOM_GETUSERORDERBYDATEANDTYPE,
        /// <summary>
        /// FORCE_CLOSE_ALL takes 0x10957, the value of NETCOM_FROCECLOSE_BY_INSTRUMENT.
        /// </summary>
        FORCE_CLOSE_ALL = EnumCommandCode.NETCOM_FROCECLOSE_BY_INSTRUMENT,
        GET_INSTRUMENT_TRADE_HISTORY = EnumCommandCode.NETCOM_GETTRADERECORDBYINSTRUMENT,
    }

    /// <summary>
    /// 系统运行许可标志
    /// </summary>
    public enum EnumPermitFlag
    {
        /// <summary>
        /// NotPermit is 0, so an unset EnumPermitFlag reads as not permitted.
        /// </summary>
        NotPermit = 0,
        Permit = 1,
    }

    /// <summary>
    /// The K-line service uses its own sequential codes 0 to 5, separate from EnumCommandCode.
    /// Request and response codes sit next to each other: RequestKData 1 and ResponseKData 2,
    /// RequestTrendData 4 and ResponseTrendData 5.
    /// </summary>
    public enum EnumCommandCode_K
    {
        /// <summary>
        /// HeartBeat is 0, the default value, so an uninitialized EnumCommandCode_K reads as a
        /// heartbeat.
        /// </summary>
        HeartBeat = 0,      //表示没有数据
        RequestKData = 1,
        ResponseKData = 2,
        QuoteData = 3,
        RequestTrendData = 4,
        ResponseTrendData = 5,
    }
    #endregion

    #region 预埋单条件判断的枚举
    /// <summary>
    /// 条件判断符
    /// </summary>
    public enum EnumConditionOperator
    {
        /// <summary>
        /// 大于
        /// </summary>
        [Description("＞")]
        GreaterThan = 1,
        /// <summary>
        /// 大于等于
        /// </summary>
        [Description("≥")]
        GreaterThanOrEqual = 2,
        /// <summary>
        /// 小于
        /// </summary>
        [Description("＜")]
        LitterThan = 3,
        /// <summary>
        /// 小于等于
        /// </summary>
        [Description("≤")]
        LitterThanOrEqual = 4,
    }

    /// <summary>
    /// 预埋单条件单状态
    /// </summary>
    public enum EnumConditionOrderStatus
    {
        /// <summary>
        /// 未激活
        /// </summary>
        [Description("未激活")]
        NotActived = 0,
        /// <summary>
        /// 激活，未发送
        /// </summary>
        [Description("激活，未发送")]
        UnSent = 1,
        /// <summary>
        /// 已发送
        /// </summary>
        [Description("已发送")]
        Sent = 2,
    }
    #endregion

    /// <summary>
    /// 条件指数
    /// </summary>
    public enum EnumConditionIndex
    {
        /// <summary>
        /// 最新价
        /// </summary>
        [Description("最新价")]
        LastPrice = 1,
        /// <summary>
        /// 买一价
        /// </summary>
        [Description("买一价")]
        BidPrice1 = 2,
        /// <summary>
        /// 卖一价
        /// </summary>
        [Description("卖一价")]
        AskPrice1 = 3,
    }

    /// <summary>
    /// 买卖方向
    /// </summary>
    public enum EnumDirection
    {
        /// <summary>
        /// 买入
        /// </summary>
        [Description("买入")]
        Buy = 1,
        /// <summary>
        /// 卖出
        /// </summary>
        [Description("卖出")]
        Sell = 2,
    }
}
