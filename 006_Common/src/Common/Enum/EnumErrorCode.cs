/*
 * Defines the numeric result codes passed between parts of the program. Each code has a
 * System.ComponentModel Description that holds its Chinese display text, which can be read back by
 * reflection. Values are grouped by hex range: 0 and 1 are general, 0x1xx database, 0x2xx network
 * and login, 0x3xx exchange replies and trading checks, 0x4xx settings, and 0x5xx stop-loss edits,
 * shout and show subscriptions and order changes. Source order does not follow numeric order, so a
 * new code must be checked against the whole list; as written, every value is distinct. Not every
 * code is a failure: 0 means no error and several members report success.
 */
using System;

namespace Common.Enum
{
    public enum EnumErrorCode
    {
        // 公共
        [System.ComponentModel.Description("没有错误")]
        ERR_NOERROR                         = 0,
        /// <summary>
        /// Besides naming a generic failure, the value 1 is added to the bases of the eight
        /// instrument and trade-state codes further down, so changing it moves all eight of them.
        /// </summary>
        [System.ComponentModel.Description("通用错误")]	
        ERR_COMMONERR						= 1,

        // 数据库
        [System.ComponentModel.Description("初始化数据连接错误")]
        ERR_DB_INITCONNFAIL                 = 0x101,
        [System.ComponentModel.Description("建立数据库连接错误")]
        ERR_DB_CREATECONNFAIL               = 0x102,
        [System.ComponentModel.Description("设置数据库连接字符集错误")]
        ERR_DB_SETCHASETFAIL                = 0x103,
        [System.ComponentModel.Description("数据库连接错误")]
        ERR_DB_CONNFAIL                     = 0x105,
        [System.ComponentModel.Description("尚未进行数据库连接")]
        ERR_DB_NOCONNECT                    = 0x106,
        [System.ComponentModel.Description("执行sql语句错误")]
        ERR_DB_EXECUTESQL                   = 0x107,
        [System.ComponentModel.Description("取执行SELECT语句的结果集失败")]
        ERR_DB_SELECTRESFAIL                = 0x108,
        /// <summary>
        /// This code and the next are opposites: one means a query found no rows, the other that it
        /// found some. Either one can be reported as the unwanted outcome.
        /// </summary>
        [System.ComponentModel.Description("查询返回0条数据！")]
        ERR_DB_SELECTNOROW					= 0x109,
        /// <summary>
        /// Values are hex: 0x110 is 272 and 0x109 is 265, so 266 to 271 are unused, and reading
        /// these numbers as decimal would mislead.
        /// </summary>
        [System.ComponentModel.Description("取出记录行数不为0")]
        ERR_DB_SELECTEXIST                  = 0x110,
        [System.ComponentModel.Description("开始事务失败")]
        ERR_DB_STARTTRANFAIL                = 0x111,
        [System.ComponentModel.Description("回滚事务失败")]
        ERR_DB_CANCELTRANFAIL               = 0x112,
        [System.ComponentModel.Description("提交事务失败")]
        ERR_DB_COMMITTRANFAIL               = 0x113,
 
        // 网络
        [System.ComponentModel.Description("网络连接失败")]	
        ERR_NETFAIL							= 0x201,
        /// <summary>
        /// Login outcomes share the network range: failed login, user mismatch, unknown or
        /// duplicate login name, and wrong password take 0x202 to 0x206.
        /// </summary>
        [System.ComponentModel.Description("登录失败")]
        ERR_LOGIN_FAIL						= 0x202,
        [System.ComponentModel.Description("用户不匹配")]
        ERR_USER_NOMATCH					= 0x203,
        [System.ComponentModel.Description("用户名不存在")]
        ERR_LOGINUSER_NOEXSIT               = 0x204,
        [System.ComponentModel.Description("用户名/登录名已存在")]
        ERR_LOGINUSER_EXSIT                 = 0x205,
        [System.ComponentModel.Description("密码错误")]
        ERR_LOGINUSER_PSWERROR              = 0x206,
        [System.ComponentModel.Description("发送网络数据失败")]
        ERR_NET_WRITEFAIL                   = 0x207,
        [System.ComponentModel.Description("一次发送的网络数据太大")]
        ERR_NET_OVERMAXLEN                  = 0x208,
        [System.ComponentModel.Description("网络数据解析失败")]
        ERR_NET_DATAPARSE                   = 0x209,
        [System.ComponentModel.Description("网络连接被关闭")]
        ERR_NET_CLOSE                       = 0x210,
        [System.ComponentModel.Description("网络重连失败")]
        ERR_NET_RECONN_FAIL                 = 0x211,
        [System.ComponentModel.Description("网络重连登陆失败")]
        ERR_RELOGIN_FAIL                    = 0x212,
        /// <summary>
        /// Despite the ERR_ prefix, this code reports a successful re-login after reconnecting, so
        /// a nonzero value is not always a failure.
        /// </summary>
        [System.ComponentModel.Description("网络重连登陆成功")]
        ERR_RELOGIN_SUCC                    = 0x213,
        [System.ComponentModel.Description("报文错误")]
        ERR_NET_WRONG_MSG                   = 0x214,
        [System.ComponentModel.Description("待审核用户")]
        ERR_USER_UNAUDITED                  = 0x215,

        // 交易所返回码
        [System.ComponentModel.Description("报单提交到交易所失败")]
        ERR_TRADE_EXCHANGE_RSP_ERROR		= 0x350,
        /// <summary>
        /// Codes 0x351 to 0x354 narrow the general exchange rejection 0x350 by reason: decimal
        /// places, trading session, seat not connected, and tick size.
        /// </summary>
        [System.ComponentModel.Description("报单提交到交易所失败-小数点不符合")]
        ERR_TRADE_EXCHANGE_RSP_POINT_NOMATCH = 0x351,
        [System.ComponentModel.Description("报单提交到交易所失败-此时段不允许该操作")]
        ERR_TRADE_EXCHANGE_RSP_TIME_NOTALLOW = 0x352,
        [System.ComponentModel.Description("报单提交到交易所失败-未连接到交易所席位")]
        ERR_TRADE_EXCHANGE_RSP_SEAT_NOCONN  = 0x353,
        [System.ComponentModel.Description("提交到交易所失败-差价不正确(不符合最小变动单位)")]
        ERR_TRADE_EXCHANGE_RSP_INVALID_TICKSIZE = 0x354,
        /// <summary>
        /// The code for a main account that is not logged in or has dropped sits in the exchange
        /// block at 0x355, just below 0x356 and 0x357, which are declared further down.
        /// </summary>
        [System.ComponentModel.Description("主账户未登录或掉线")]
        ERR_TRADE_ACCOUNT_UNLOGIN           = 0x355,

        // 交易
        [System.ComponentModel.Description("服务目前不能进行交易")]
        ERR_TRADE_UNNORMAL                  = 0x301 + (int)EnumErrorCode.ERR_COMMONERR,
        /// <summary>
        /// Each code in this run is a base plus ERR_COMMONERR, for example 0x302 + 1 = 0x303 (771),
        /// so the written bases 0x301 to 0x308 actually occupy 0x302 to 0x309.
        /// </summary>
        [System.ComponentModel.Description("合约不存在")]
        ERR_INSRUMENT_NOTEXIST              = 0x302 + (int)EnumErrorCode.ERR_COMMONERR,
        [System.ComponentModel.Description("合约不是正常交易状态")]
        ERR_INSTRUMENT_UNNORMAL             = 0x303 + (int)EnumErrorCode.ERR_COMMONERR,
        [System.ComponentModel.Description("合约目前报价处于异常状态")]
        ERR_INSTRUMENT_PRICEUNNORMAL         = 0x304 + (int)EnumErrorCode.ERR_COMMONERR,
        [System.ComponentModel.Description("合约目前处于关市状态")]
        ERR_INSTRUMENT_MARKETCLOSE           = 0x305 + (int)EnumErrorCode.ERR_COMMONERR,
        [System.ComponentModel.Description("合约已超过最后交易日，无法完成交易")]
        ERR_INSTRUMENT_LASTORDERDAY_OVER    = 0x306 + (int)EnumErrorCode.ERR_COMMONERR,
        [System.ComponentModel.Description("合约处于最后交易日，只能进行平仓操作！")]
        ERR_INSTRUMENT_LASTORDERDAY_REFUSE  = 0x307 + (int)EnumErrorCode.ERR_COMMONERR,
        /// <summary>
        /// This is the highest computed code, 0x308 + 1 = 0x309; the next block starts at 0x320, so
        /// 0x30A to 0x31F are free.
        /// </summary>
        [System.ComponentModel.Description("最小变动单位不符合！")]
        ERR_INSTRUMENT_WRONG_TICKSIZE       = 0x308 + (int)EnumErrorCode.ERR_COMMONERR,
        /// <summary>
        /// Funds and permission checks start here at 0x320: short funds, funds below the
        /// force-close line, funds past the open-limit line, bad arguments, and missing open rights
        /// overall or for one instrument.
        /// </summary>
        [System.ComponentModel.Description("用户资金不足以完成交易")]
        ERR_TRADE_NOENOUGHMONEY             = 0x320,
        [System.ComponentModel.Description("用户资金低于强平线无法开仓")]
        ERR_TRADE_MONEY_LOWER_FORCELINE     = 0x321,
        [System.ComponentModel.Description("用户资金低于限仓线无法开仓")]
        ERR_TRADE_MONEY_HIGH_LIMITLINE      = 0x322,
        [System.ComponentModel.Description("用户委托参数错误")]
        ERR_ORDER_ARGERROR                  = 0x323,
        [System.ComponentModel.Description("用户没有开仓权限，请联系经纪商")]
        ERR_ORDER_NOPEREMISSION             = 0x324,
        [System.ComponentModel.Description("用户没有该合约开仓权限")]
        ERR_ORDER_CONTRACT_NOPERMISSION     = 0x325,
        /// <summary>
        /// These two are declared among the 0x32x codes but valued 0x356 and 0x357, after the
        /// exchange block; ERR_ORDER_NOEXIST then resumes at 0x326.
        /// </summary>
        [System.ComponentModel.Description("每笔订单超过最大手数")]
        ERR_ORDER_MAX_ORDER_VOLUME          = 0x356,
        [System.ComponentModel.Description("单合约最大持仓量(单方向)")]
        ERR_ORDER_MAX_INSTRUMENT_VOLUME      = 0x357,
        [System.ComponentModel.Description("用户的委托不存在")]
        ERR_ORDER_NOEXIST                   = 0x326,
        /// <summary>
        /// Two separate CTS login states: already logged in (0x327) and a login still in progress
        /// (0x328).
        /// </summary>
        [System.ComponentModel.Description("cts登录状态为已登录,无需重复登录")]
        ERR_CTS_LOGIN_REPEAT                = 0x327,
        [System.ComponentModel.Description("cts系统目前正在登录,请等待该次登录完成")]
        ERR_CTS_LOGIN_BEING                 = 0x328,
        [System.ComponentModel.Description("无该帐户的对冲策略")]
        ERR_WITHOUT_THIS_USERS_STRATEGY     = 0x329,
        [System.ComponentModel.Description("超出该用户规定的交易时间段")]
        ERR_BEYOND_THE_TRADE_TIME_OF_USER   = 0x330,
        [System.ComponentModel.Description("orderID指定的条件单和止赢止损单不在在")]
        ERR_NO_SPECIFIC_CONDITION_OR_STOP_LOSS_ORDER = 0x331,
        /// <summary>
        /// The codes 0x332, 0x336, 0x339 and 0x369 name actions taken by the system or the monitor
        /// side, not faults in the request.
        /// </summary>
        [System.ComponentModel.Description("系统强制平仓时间")]
        ERR_CLOSE_FORCECLOSE                = 0x332,
        [System.ComponentModel.Description("超过系统强平时间，禁止下单")]
        ERR_ORDER_TIME_BEYOND_THE_SYS_FORCECLOSE = 0x333,
        [System.ComponentModel.Description("币种不存在")]
        ERR_CURRENCY_NOEXIST				= 0x334,
        [System.ComponentModel.Description("设置币种参数错误")]
        ERR_WRONG_CURRENCYRATEPARA			= 0x335,
        [System.ComponentModel.Description("系统结算时间强制撤单")]
        ERR_CANCEL_FORCECANCEL				= 0x336,	//系统结算时间强制撤单
        [System.ComponentModel.Description("止盈止损单重复创建")]
        ERR_REPEAT_CORDER					= 0x337,	//止盈止损单重复创建
        [System.ComponentModel.Description("已经失效")]
        ERR_TRIGGERED_NOEXIST				= 0x338,	//已经失效
        [System.ComponentModel.Description("监控端根据合约一键强平")]
        ERR_CLOSE_FORCECLOSE_BY_INSTRUMENT	= 0x339,	//监控端根据合约一键强平
        [System.ComponentModel.Description("未找到对应的品种")]
        ERR_PRODUCT_NOTEXIST				= 0x340, //未找到对应的品种
        [System.ComponentModel.Description("品种使用中")]
        ERR_TEMPLATE_IN_USE                 = 0x341,

        /// <summary>
        /// A timeout on submission to the exchange, kept separate from the exchange's own
        /// rejections 0x350 to 0x354.
        /// </summary>
        [System.ComponentModel.Description("提交到交易所超时")]
        ERR_ORDER_EXCHANGE_TIMEOUT          = 0x342,

        [System.ComponentModel.Description("止盈止损手数超过持仓手数")]
        ERR_STOPLOSS_ORDER_VOLUME_OVER_LIMIT = 0x343,

        [System.ComponentModel.Description("由于委托和持仓存在导致不能切换模板")]
        ERR_TEMPLATE_CHANGEERR_POSAORDER    = 0x344,

        // 报单撤销
        [System.ComponentModel.Description("提交中,暂不能撤除")]
        ERR_ORDER_FORBIDCANCEL              = 0x345,
        /// <summary>
        /// Not enough closable volume; it sits at 0x346, next to the cancel-forbidden code 0x345.
        /// </summary>
        [System.ComponentModel.Description("可平量不足")]
        ERR_ORDER_POSVOLUMES_NOENOUGH       = 0x346,

        /// <summary>
        /// Member-level versions of the user funds codes 0x320 to 0x322, with the same three
        /// outcomes: short, below the force-close line, and past the open-limit line.
        /// </summary>
        [System.ComponentModel.Description("会员资金不足")]
        ERR_MEMBER_MONEY_NOENOUGH				= 0x347,	//会员资金不足
        [System.ComponentModel.Description("会员资金低于强平线")]
        ERR_MEMBER_MONEY_LOWER_FORCELINE		= 0x348,	//会员资金低于强平线
        [System.ComponentModel.Description("会员资金低于限仓线")]
        ERR_MEMBER_MONEY_HIGH_LIMITLINE			= 0x349,	//会员资金低于限仓线

        /// <summary>
        /// 0x369 stands apart from the 0x34x run and is the highest value in the 0x3xx range.
        /// </summary>
        [System.ComponentModel.Description("监控端手动强平")]
        ERR_CLOSE_FORCE_BY_USERS                = 0x369,

        // 兴管家设置
        [System.ComponentModel.Description("无权限")]
        ERR_SYS_NOPERMISSION                = 0x401,
        /// <summary>
        /// The 10% floor appears only in the text; this enum neither holds nor enforces the number.
        /// </summary>
        [System.ComponentModel.Description("营业部级设置强平线不能低于10%")]
        ERR_SYS_FORCECLOSE_LOWER            = 0x402,
        [System.ComponentModel.Description("未配置手续费模板")]
        ERR_USER_NO_TEMPLATE                = 0x405,

        [System.ComponentModel.Description("用户存在仓位")]
        ERR_SYS_HAS_POSITION                = 0x407,
        [System.ComponentModel.Description("用户存在挂单")]
        ERR_SYS_HAS_UNTRADE_ORDER           = 0x408,
        [System.ComponentModel.Description("会员账户使用中")]
        ERR_SYS_MEMBER_USEING               = 0x409,   

        //止盈止损报单错误码
        [System.ComponentModel.Description("止盈止损单不是工作中的状态不能修改！")]
        ERR_STOPLOSS_ORDER_NOTWORKING       = 0x500,

        // 晒喊单报错
        [System.ComponentModel.Description("订阅喊单成功!")]
       ERR_REGISTER_SHOUTORDER_SUCCEED = 0x501,
        /// <summary>
        /// Codes 0x501 to 0x504 report one subscription alone, and 0x505 to 0x508 cover the four
        /// pairings of both. 0x501, 0x503 and 0x508 are successes; for example, show succeeding
        /// while shout fails gives 0x505.
        /// </summary>
        [System.ComponentModel.Description("订阅喊单失败!")]
       ERR_REGISTER_SHOUTORDER_FAILURE=0x502,
        [System.ComponentModel.Description("订阅晒单成功!")]
       ERR_REGISTER_SHOWORDER_SUCCEED=0x503,
        [System.ComponentModel.Description("订阅晒单失败!")]
       ERR_REGISTER_SHOWORDER_FAILURE=0x504,
        [System.ComponentModel.Description("晒单订阅成功,喊单订阅失败！")]
       ERR_REGISTER_SHOWORDER_SUCCEED_SHOUTORDER_FAILURE=0x505,
        [System.ComponentModel.Description("晒单订阅失败，喊单订阅成功")]
       ERR_REGISTER_SHOWORDER_FAILURE_SHOUTORDER_SUCCEED = 0x506,
        [System.ComponentModel.Description("喊单晒单订阅失败!")]
       ERR_REGISTER_ALL_FAILURE = 0x507,
        [System.ComponentModel.Description("喊单晒单成功!")]
       ERR_REGISTER_ALL_SUCCEED = 0x508,

        // 修改报单报错
        [System.ComponentModel.Description("找不到修改的报单")]
       ERR_ORDER_NOT_FIND = 0x509,
        /// <summary>
        /// 0x510 (1296) follows 0x509 (1289) in hex, completing the order-change pair after the
        /// subscription codes.
        /// </summary>
        [System.ComponentModel.Description("报单的状态不支持修改")]
       ERR_ORDER_STATE_CHANGES = 0x510,
    }
}
