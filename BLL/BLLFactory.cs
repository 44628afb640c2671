/*
 * Builds one shared set of business-logic objects, reachable through Instance, and holds the
 * static dispatchers those objects subscribe to.
 */
using ServiceController;

namespace BLL
{
    public class BLLFactory
    {
        /// <summary>
        /// 数据派发器
        /// </summary>
        internal static readonly ProxyDispatcher ProxyDispatcher = new ProxyDispatcher();
        /// <summary>
        /// 行情回调派发器
        /// </summary>
        internal static readonly ServiceController.Dispatcher.QuoteDispatcher QuoteDispatcher = new ServiceController.Dispatcher.QuoteDispatcher();

        public static BLLFactory Instance { get { return _instance; } }
        public BLLLogin Login { get; private set; }
        public BLLCapital Capital { get; private set; }
        public BLLInstrument Instrument { get; private set; }
        public BLLQuote Quote { get; private set; }
        public BLLOrder Order { get; private set; }
        public BLLInstrumentWhiteList InstrumentWhiteList { get; private set; }
        public BLLInstrumentSelfChoose InstrumentSelfChoose { get; private set; }
        public BLLConditionOrder ConditionOrder { get; private set; }
        public BLLStopProfitAndLossOrder SPLOrder { get; private set; }
        public BLLPosition Position { get; private set; }
        public BLLTrade Trade { get; private set; }
        public BLLShoutAndShowOrder BLLShoutAndShowOrder { get; private set; }
        public BLLShoutAndShowOrderSetting ShoutOrderSetting { get; private set; }
        public BLLHeartBeat HeartBeat { get; private set; }
        public BLLInfomation Infomation { get; private set; }

        /// <summary>
        /// 以下代码需要根据BLLFactory.Login的login结果进行初始化
        /// </summary>
        private BLLFactory()
        {
            // BLLOrder, BLLStopProfitAndLossOrder and BLLShoutAndShowOrder only subscribe to
            // dispatchers in their constructors. They read the login user later, in Load and
            // request methods, so those calls must wait for login.
            this.Login = new BLLLogin();
            this.Order = new BLLOrder();
            this.Capital = new BLLCapital();
            this.Quote = new BLLQuote();
            this.Instrument = new BLLInstrument();
            this.InstrumentWhiteList = new BLLInstrumentWhiteList();
            this.InstrumentSelfChoose = new BLLInstrumentSelfChoose();
            this.ConditionOrder = new BLLConditionOrder();
            this.SPLOrder = new BLLStopProfitAndLossOrder();
            this.Position = new BLLPosition();
            this.ShoutOrderSetting = new BLLShoutAndShowOrderSetting();
            this.BLLShoutAndShowOrder = new BLLShoutAndShowOrder();
            this.Trade = new BLLTrade();
            this.HeartBeat = new BLLHeartBeat();
            this.Infomation = new BLLInfomation();
        }

        /// <summary>
        /// Static initialisers run in text order, so both dispatchers exist before this line runs
        /// the constructor. Constructors such as BLLOrder's subscribe to ProxyDispatcher and would
        /// find it null if this field came first.
        /// </summary>
        private static readonly BLLFactory _instance = new BLLFactory();
    }
}
