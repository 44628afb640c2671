/*
 * Lists the result codes the program passes around, each tied by a DescriptionAttribute to Chinese
 * display text that reflection can read back. The high byte of each hex value groups the codes:
 * 0x00 general, 0x01 database, 0x02 network and login, 0x03 trading, 0x04 system administration,
 * and 0x05 stop-loss edits, shout/show subscriptions and order modification. The values are
 * hexadecimal, so codes that look consecutive can be far apart in decimal. Members are not
 * declared in numeric order, and a few of them report success rather than failure.
 */
using System.ComponentModel;

namespace Common.Enum
{
    /// <summary>
    /// The underlying type is int by default. ERR_NOERROR is 0, the default of any uninitialised
    /// field of this type, so a zero-filled result reads as no error. An int that matches no member
    /// still casts to this enum as an unnamed value, and a Description lookup finds no field for
    /// it.
    /// </summary>
    public enum EnumErrorCode
    {
        // 通用
        [Description("没有错误")]
        ERR_NOERROR = 0x0000, //没有错误
        [Description("通用错误")]
        ERR_COMMONERR = 0x0001, //通用错误

        // 数据库
        [Description("初始化数据连接错误")]
        ERR_DB_INITCONNFAIL = 0x0101, //初始化数据连接错误
        [Description("建立数据库连接错误")]
        ERR_DB_CREATECONNFAIL = 0x0102, //建立数据库连接错误
        [Description("设置数据库连接字符集错误")]
        ERR_DB_SETCHASETFAIL = 0x0103, //设置数据库连接字符集错误
        /// <summary>
        /// No member takes 0x0104, so that number would cast to an unnamed value.
        /// </summary>
        [Description("数据库连接错误")]
        ERR_DB_CONNFAIL = 0x0105, //数据库连接错误
        [Description("尚未进行数据库连接")]
        ERR_DB_NOCONNECT = 0x0106, //尚未进行数据库连接
        [Description("执行sql语句错误")]
        ERR_DB_EXECUTESQL = 0x0107, //执行sql语句错误
        [Description("取执行SELECT语句的结果集失败")]
        ERR_DB_SELECTRESFAIL = 0x0108, //取执行SELECT语句的结果集失败
        [Description("查询返回0条数据！")]
        ERR_DB_SELECTNOROW = 0x0109, //取出记录行数为0
        /// <summary>
        /// 0x0110 is 272 in decimal, not 266. The digits after 0x0109 skip 0x010A–0x010F, and those
        /// six values have no member.
        /// </summary>
        [Description("取出记录行数不为0")]
        ERR_DB_SELECTEXIST = 0x0110, //取出记录行数不为0
        [Description("开始事务失败")]
        ERR_DB_STARTTRANFAIL = 0x0111, //开始事务失败
        [Description("回滚事务失败")]
        ERR_DB_CANCELTRANFAIL = 0x0112, //回滚事务失败
        [Description("提交事务失败")]
        ERR_DB_COMMITTRANFAIL = 0x0113, //提交事务失败

        // 网络
        [Description("网络连接失败")]
        ERR_NETFAIL = 0x0201, //网络连接失败
        [Description("登录失败")]
        ERR_LOGIN_FAIL = 0x0202, //登录失败
        [Description("用户不匹配")]
        ERR_USER_NOMATCH = 0x0203, //用户不匹配
        [Description("用户名不存在")]
        ERR_LOGINUSER_NOEXSIT = 0x0204, //用户名不存在
        [Description("用户名/登录名已存在")]
        ERR_LOGINUSER_EXSIT = 0x0205, //用户名/登录名已存在
        [Description("密码错误")]
        ERR_LOGINUSER_PSWERROR = 0x0206, //密码错误
        [Description("发送网络数据失败")]
        ERR_NET_WRITEFAIL = 0x0207, //发送网络数据失败
        [Description("一次发送的网络数据太大")]
        ERR_NET_OVERMAXLEN = 0x0208, //一次发送的网络数据太大
        [Description("网络数据解析失败")]
        ERR_NET_DATAPARSE = 0x0209, //网络数据解析失败
        /// <summary>
        /// 0x0210 is 528 decimal, seven above 0x0209 (521), because 0x020A–0x020F are unassigned.
        /// </summary>
        [Description("网络连接被关闭")]
        ERR_NET_CLOSE = 0x0210, //网络连接被关闭
        [Description("网络重连失败")]
        ERR_NET_RECONN_FAIL = 0x0211, //网络重连失败
        [Description("网络重连登陆失败")]
        ERR_RELOGIN_FAIL = 0x0212, //网络重连登陆失败
        /// <summary>
        /// This is a success outcome carried in the error enum, so not every non-zero code means
        /// failure.
        /// </summary>
        [Description("网络重连登陆成功")]
        ERR_RELOGIN_SUCC = 0x0213, //网络重连登陆成功
        [Description("报文错误")]
        ERR_NET_WRONG_MSG = 0x0214, //报文错误
        [Description("待审核用户")]    
        ERR_USER_UNAUDITED = 0x0215, //待审核用户

        //交易相关
        [Description("报单提交到交易所失败")]
        ERR_TRADE_EXCHANGE_RSP_ERROR = 0x0350,
        /// <summary>
        /// The 0x0350–0x0355 exchange responses are declared before 0x0302 (770), but every value
        /// is explicit, so declaration order changes nothing. 0x0350 itself is 848.
        /// </summary>
        [Description("报单提交到交易所失败-小数点不符合")]
        ERR_TRADE_EXCHANGE_RSP_POINT_NOMATCH = 0x0351, //报单提交到交易所失败
        [Description("报单提交到交易所失败-此时段不允许该操作")]
        ERR_TRADE_EXCHANGE_RSP_TIME_NOTALLOW = 0x0352, //报单提交到交易所失败-此时段不允许该操作
        [Description("报单提交到交易所失败-未连接到交易所席位")]
        ERR_TRADE_EXCHANGE_RSP_SEAT_NOCONN = 0x0353, //报单提交到交易所失败
        [Description("提交到交易所失败-差价不正确(不符合最小变动单位)")]
        ERR_TRADE_EXCHANGE_RSP_INVALID_TICKSIZE = 0x0354, //提交到交易所失败-差价不正确(不符合最小变动单位)
        [Description("主账户未登录或掉线")]
        ERR_TRADE_ACCOUNT_UNLOGIN = 0x0355, //主账户未登录或掉线
        [Description("服务目前不能进行交易")]
        ERR_TRADE_UNNORMAL = 0x0302, // 服务目前不能进行交易
        [Description("合约不存在")]
        ERR_INSRUMENT_NOTEXIST = 0x0303, // 合约不存在
        [Description("合约不是正常交易状态")]
        ERR_INSTRUMENT_UNNORMAL = 0x0304, // 合约不是正常交易状态
        [Description("合约目前报价处于异常状态")]
        ERR_INSTRUMENT_PRICEUNNORMAL = 0x0305, // 合约目前报价处于异常状态
        [Description("合约目前处于关市状态")]
        ERR_INSTRUMENT_MARKETCLOSE = 0x0306, // 合约目前处于关市状态
        [Description("合约已超过最后交易日，无法完成交易")]
        ERR_INSTRUMENT_LASTORDERDAY_OVER = 0x0307, // 合约已超过最后交易日，无法完成交易
        [Description("合约处于最后交易日，只能进行平仓操作！")]
        ERR_INSTRUMENT_LASTORDERDAY_REFUSE = 0x0308, // 合约处于最后交易日，只能进行平仓操作！
        [Description("最小变动单位不符合！")]
        ERR_INSTRUMENT_WRONG_TICKSIZE = 0x0309, // 最小变动单位不符合！

        /// <summary>
        /// Funding and permission checks start at 0x0320 (800 decimal), and no member lies in
        /// 0x030A–0x031F.
        /// </summary>
        [Description("用户资金不足以完成交易")]
        ERR_TRADE_NOENOUGHMONEY = 0x0320, // 用户资金不足以完成交易
        [Description("用户资金低于强平线无法开仓")]
        ERR_TRADE_MONEY_LOWER_FORCELINE = 0x0321, // 用户资金低于强平线无法开仓
        [Description("用户资金低于限仓线无法开仓")]
        ERR_TRADE_MONEY_HIGH_LIMITLINE = 0x0322, // 用户资金低于限仓线无法开仓
        [Description("用户委托参数错误")]
        ERR_ORDER_ARGERROR = 0x0323, // 用户委托参数错误
        [Description("用户没有开仓权限，请联系经纪商")]
        ERR_ORDER_NOPEREMISSION = 0x0324, // 用户没有开仓权限，请联系经纪商
        [Description("用户没有该合约开仓权限")]
        ERR_ORDER_CONTRACT_NOPERMISSION = 0x0325, // 用户没有该合约开仓权限
        /// <summary>
        /// 0x0356 and 0x0357 extend the 0x0350 exchange-response run even though they are declared
        /// beside the order checks.
        /// </summary>
        [Description("每笔订单超过最大手数")]
        ERR_ORDER_MAX_ORDER_VOLUME = 0x0356,//每笔订单超过最大手数
        [Description("单合约最大持仓量(单方向)")]
        ERR_ORDER_MAX_INSTRUMENT_VOLUME = 0x0357,//单合约最大持仓量(单方向)
        [Description("用户的委托不存在")]
        ERR_ORDER_NOEXIST = 0x0326, // 用户的委托不存在
        [Description("cts登录状态为已登录,无需重复登录")]
        ERR_CTS_LOGIN_REPEAT = 0x0327, // cts无需重复登录
        [Description("cts系统目前正在登录,请等待该次登录完成")]
        ERR_CTS_LOGIN_BEING = 0x0328, // cts系统目前正在登录,请等待该次登录完成
        [Description("无该帐户的对冲策略")]
        ERR_WITHOUT_THIS_USERS_STRATEGY = 0x0329, // 无该帐户的对冲策略
        [Description("超出该用户规定的交易时间段")]
        ERR_BEYOND_THE_TRADE_TIME_OF_USER = 0x0330,
        [Description("orderID指定的条件单和止赢止损单不在在")]
        ERR_NO_SPECIFIC_CONDITION_OR_STOP_LOSS_ORDER = 0x0331, // orderID指定的条件单和止赢止损单不在在
        [Description("系统强制平仓时间")]
        ERR_CLOSE_FORCECLOSE = 0x0332, //系统强制平仓时间
        [Description("超过系统强平时间，禁止下单")]
        ERR_ORDER_TIME_BEYOND_THE_SYS_FORCECLOSE = 0x0333, //超过系统强平时间，禁止下单
        [Description("币种不存在")]
        ERR_CURRENCY_NOEXIST = 0x0334,  //币种不存在
        [Description("设置币种参数错误")]
        ERR_WRONG_CURRENCYRATEPARA = 0x0335, //设置币种参数错误

        [Description("系统结算时间强制撤单")]
        ERR_CANCEL_FORCECANCEL = 0x0336, //系统结算时间强制撤单
        [Description("止盈止损单重复创建")]
        ERR_REPEAT_CORDER = 0x0337, //止盈止损单重复创建
        [Description("已经失效")]
        ERR_TRIGGERED_NOEXIST = 0x0338,
        [Description("监控端根据合约一键强平")]
        ERR_CLOSE_FORCECLOSE_BY_INSTRUMENT = 0x0339,//监控端根据合约一键强平

        [Description("未找到对应的品种")]
        ERR_PRODUCT_NOTEXIST = 0x0340,
        [Description("品种使用中")]
        ERR_TEMPLATE_IN_USE = 0x0341,
        [Description("提交到交易所超时")]
        ERR_ORDER_EXCHANGE_TIMEOUT = 0x0342,
        [Description("止盈止损手数超过持仓手数")]
        ERR_STOPLOSS_ORDER_VOLUME_OVER_LIMIT = 0x0343,
        [Description("由于委托和持仓存在导致不能切换模板")]
        ERR_TEMPLATE_CHANGEERR_POSAORDER = 0x0344, // 由于委托和持仓存在导致不能切换模板
        [Description("提交中,暂不能撤除")]
        ERR_ORDER_FORBIDCANCEL = 0x0345,//提交中,暂不能撤除
        [Description("可平量不足")]
        ERR_ORDER_POSVOLUMES_NOENOUGH = 0x0346,
        [Description("会员资金不足")]
        ERR_MEMBER_MONEY_NOENOUGH = 0x0347,//会员资金不足
        [Description("会员资金低于强平线")]
        ERR_MEMBER_MONEY_LOWER_FORCELINE = 0x0348,//会员资金低于强平线
        [Description("会员资金低于限仓线")]
        ERR_MEMBER_MONEY_HIGH_LIMITLINE = 0x0349,//会员资金低于限仓线
        /// <summary>
        /// 0x0369 is 873 decimal, and nothing is assigned in 0x0358–0x0368, so this value stands
        /// apart from the rest of the trading block.
        /// </summary>
        [Description("监控端手动强平")]
        ERR_CLOSE_FORCE_BY_USERS = 0x0369,


        //系统相关
        [Description("无权限")]
        ERR_SYS_NOPERMISSION = 0x0401, // 无权限
        /// <summary>
        /// The 10% floor appears only in the display text; nothing attached to the member enforces
        /// it.
        /// </summary>
        [Description("营业部级设置强平线不能低于10%")]
        ERR_SYS_FORCECLOSE_LOWER = 0x0402, // 营业部级设置强平线不能低于10%
        [Description("未配置手续费模板")]
        ERR_USER_NO_TEMPLATE = 0x0405, // 未配置手续费模板
        [Description("用户存在仓位")]
        ERR_SYS_HAS_POSITION = 0x0407, // 用户存在仓位
        [Description("用户存在挂单")]
        ERR_SYS_HAS_UNTRADE_ORDER = 0x0408, // 用户存在挂单
        [Description("会员账户使用中")]
        ERR_SYS_MEMBER_USEING = 0x0409, // 会员账户使用中
        
        //止盈止损相关
        [Description("止盈止损单不是工作中的状态不能修改！")]
        ERR_STOPLOSS_ORDER_NOTWORKING = 0x0500, // ERR_STOPLOSS_ORDER_NOTWORKING 止盈止损单不是工作中的状态不能修改！

        // 喊单晒单
        [Description("订阅喊单成功!")]
        ERR_REGISTER_SHOUTORDER_SUCCEED = 0x0501, // ERR_REGISTER_SHOUTORDER_SUCCEED  订阅喊单成功
        [Description("订阅喊单失败!")]
        ERR_REGISTER_SHOUTORDER_FAILURE = 0x0502, 
        /// <summary>
        /// The trailing decimal codes in this block are the hex values converted: 0x0503 = 5×256 +
        /// 3 = 1283.
        /// </summary>
        [Description("订阅晒单成功!")]
        ERR_REGISTER_SHOWORDER_SUCCEED = 0x0503, //code: 1283
        [Description("订阅晒单失败!")]
        ERR_REGISTER_SHOWORDER_FAILURE = 0x0504, //code: 1284
        [Description("晒单订阅成功,喊单订阅失败！")]
        ERR_REGISTER_SHOWORDER_SUCCEED_SHOUTORDER_FAILURE = 0x0505, //  code: 1285 

        [Description("晒单订阅失败，喊单订阅成功")]        //  code: 1286 
        ERR_REGISTER_SHOWORDER_FAILURE_SHOUTORDER_SUCCEED = 0x0506, 
        [Description("喊单晒单订阅失败!")]          //  code: 1287 
        ERR_REGISTER_ALL_FAILURE = 0x0507, 
        [Description("喊单晒单成功!")]              //  code: 1288 
        ERR_REGISTER_ALL_SUCCEED = 0x0508, 

        // 修改报单
        [Description("找不到修改的报单")]  //  code: 1289  
        ERR_ORDER_NOT_FIND = 0x0509, 
        /// <summary>
        /// 0x0510 is 5×256 + 16 = 1296, which is why the noted code jumps from 1289 to 1296.
        /// </summary>
        [Description("报单的状态不支持修改")]  //  code: 1296  
        ERR_ORDER_STATE_CHANGES = 0x0510, 
    }
}
