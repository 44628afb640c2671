/*
 * Provides one process-wide holder of the business-logic objects, plus two static dispatchers that
 * the connection managers use for the trade and quote links. A static initializer builds the
 * instance eagerly, so each BLL object exists once. Because the property setters are private, the
 * properties never change after construction.
 */
using ServiceController;
using ServiceController.Dispatcher;

namespace BLL
{ 
    public class BLLFactory
    {
        /// <summary>
        /// Static and shared through BLLFactory.ProxyDispatcher; TradeConnectManager connects and
        /// reconnects the trade link through its ProxyClient.
        /// </summary>
        internal static readonly ProxyDispatcher ProxyDispatcher = new ProxyDispatcher();
        /// <summary>
        /// Holds the quote-server client; QuoteConnectManager connects it to each candidate address
        /// in turn.
        /// </summary>
        internal static readonly QuoteDispatcher QuoteDispatcher = new QuoteDispatcher();

        private static readonly BLLFactory _instance = new BLLFactory();
        public static BLLFactory Instance
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// Private, so _instance is the only instance; each BLL object is created here once and
        /// shared by all code that goes through Instance.
        /// </summary>
        private BLLFactory()
        {
            Login = new BLLLogin();
            Order = new BLLOrder();
            Capital = new BLLCapital();
            Quote = new BLLQuote();
            Instrument = new BLLInstrument();
            InstrumentWhiteList = new BLLInstrumentWhiteList();
            InstrumentSelfChoose = new BLLInstrumentSelfChoose();
            ConditionOrder = new BLLConditionOrder();
            SPLOrder = new BLLStopProfitAndLossOrder();
            Position = new BLLPosition();
            Trade = new BLLTrade();
            HeartBeat = new BLLHeartBeat();
        }

        /// <summary>
        /// 登录
        /// </summary>
        public BLLLogin Login { get; private set; }

        #region 交易业务逻辑

        /// <summary>
        /// 资金
        /// </summary>
        public BLLCapital Capital { get; private set; }
        /// <summary>
        /// 合约
        /// </summary>
        public BLLInstrument Instrument { get; private set; }
        /// <summary>
        /// 行情
        /// </summary>
        public BLLQuote Quote { get; private set; }
        /// <summary>
        /// 委托
        /// </summary>
        public BLLOrder Order { get; private set; }
        /// <summary>
        /// 合约白名单
        /// </summary>
        public BLLInstrumentWhiteList InstrumentWhiteList { get; private set; }
        /// <summary>
        /// 合约自选列表
        /// </summary>
        public BLLInstrumentSelfChoose InstrumentSelfChoose { get; private set; }
        /// <summary>
        /// 条件单
        /// </summary>
        public BLLConditionOrder ConditionOrder { get; private set; }
        /// <summary>
        /// 止盈止损单
        /// </summary>
        public BLLStopProfitAndLossOrder SPLOrder { get; private set; }
        /// <summary>
        /// 持仓
        /// </summary>
        public BLLPosition Position { get; private set; }
        /// <summary>
        /// 交易记录
        /// </summary>
        public BLLTrade Trade { get; private set; }
        /// <summary>
        /// 心跳
        /// </summary>
        public BLLHeartBeat HeartBeat { get; private set; }
        #endregion
    }
}
