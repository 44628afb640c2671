/*
 * Holds the account's entrusted orders and sends order actions to the trading engine over HTTP.
 * LoadHttp fetches the current day's orders on a background task, converts them to ProtoBody_Order
 * and passes them to OnUnTradedOrderListResultHttp. That method rebuilds OrderList under
 * AppGlobal.TrustOrderListLock, attaching each order's precision and volume-weighted trade price,
 * then raises OnDataListChanged. CreateOrderHttp tags an order and posts it to the open or close
 * endpoint, while CancelOrderHttp and CancelAllOrderHttp post cancellations and then reload.
 * Dispatcher notices about order charges trigger reloads, and trade notices are passed through as
 * OnTradeNotice.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Threading.Tasks;
using Common.Enum;
using Common.Model;
using Common.NewModel;
using Common.Struct;
using Common.Util;
using Core.Dto;
using Core.Model;
using Entity;
using Newtonsoft.Json;
using ELREVIA;

namespace BLL
{
    /// <summary>
    /// 委托单业务逻辑
    /// </summary>
    public class BLLOrder
    {
        /// <summary>
        /// http交易消息回报事件
        /// </summary>
        public event Action<string> OnHttpMessage;

        /// <summary>
        /// 交易订单价格改变事件
        /// </summary>
        public event Action<EnumErrorCode> OnDataListChanged;

        /// <summary>
        /// Raised for each trade notice the user dispatcher delivers, with the data passed through
        /// unchanged.
        /// </summary>
        public event Action<ResponseTrade> OnTradeNotice;

        /// <summary>
        /// 加载委托订单列表（只能加载当前交易账户的数据）
        /// </summary>
        public void LoadHttp()
        {
            // The request and the conversion run on a background task, so OnDataListChanged is
            // raised off the calling thread. Any exception is swallowed and leaves OrderList
            // untouched.
            var loginThread = new Task(() =>
            {
                try
                {
                    //根据北京时间设定查询时间
                    string starttime = DateTime.Now.Hour >= 6 ? DateTime.Now.ToString("yyyy-MM-dd 06:00:00") : DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd 06:00:00");
                    string endtime = DateTime.Now.ToString("yyyy-MM-dd 23:59:59");

                    string url = ConfigurationManager.AppSettings["EngineAddress"];
                    // Asks for at most 200 orders starting at offset 0, within the window computed
                    // above.
                    string parms = "userToken=" + ServiceProxy.DispatcherConverter.Token + "&isAvaliable=0&limitStart=0&count=200&startTime=" + starttime + "&endTime=" + endtime;
                    string data = HttpWebRequestHelper.HttpGet(url + "/trustOrder/getMyTrustOrder.in", parms);

                    Resp<List<TrustOrder>> _json = JsonConvert.DeserializeObject<Resp<List<TrustOrder>>>(data);
                    //防止服务器返回list为null异常
                    List<ProtoBody_Order> list = new List<ProtoBody_Order>();
                    if (_json != null && _json.Data != null)
                    {
                        for (int i = 0; i < _json.Data.Count; i++)
                        {
                            // direction is UpDown plus one (0 becomes 1, 1 becomes 2), and
                            // showFlag is 1 when IsAction is 0, otherwise 4. int.Parse on
                            // CurrentDominantContract throws for a non-numeric value, which aborts
                            // the whole load through the outer catch.
                            ProtoBody_Order item = new ProtoBody_Order()
                            {
                                instrumentName = _json.Data[i].GoodsName,      //商品名
                                InstrumentNameNC = _json.Data[i].GoodsCode,                 //商品代码
                                direction = (byte)(_json.Data[i].UpDown + 1),                        //买涨跌
                                orderStatus = _json.Data[i].IsOver,         //状态
                                contractID = int.Parse(_json.Data[i].CurrentDominantContract),            //合约类型
                                currentDominantContract = _json.Data[i].CurrentDominantContract, //合约类型文本
                                totalVolume = _json.Data[i].BoardLogCount,          //已成交
                                shadowOrderID = _json.Data[i].GoodsCode,      //前置编号
                                orderID = _json.Data[i].TrustOrderId,     //编号
                                showFlag = (byte)(_json.Data[i].IsAction == 0 ? 1 : 4)                   //开平
                            };
                            // A missing or unparsable ReservePrice leaves price at 0.
                            double.TryParse(_json.Data[i].ReservePrice, out item.price);

                            list.Add(item);
                        }
                    }

                    // The list is delivered only when the code is 0. Otherwise OrderList keeps its
                    // previous content and no event is raised.
                    if (_json != null && _json.Code == 0)
                    {
                        this.OnUnTradedOrderListResultHttp(EnumErrorCode.ERR_NOERROR, list);
                    }
                }
                catch { }
            });
            loginThread.Start();
        }

        /// <summary>
        /// 查询未报单列表 回报
        /// </summary>
        /// <param name="errorCode"></param>
        /// <param name="list"></param>
        private void OnUnTradedOrderListResultHttp(EnumErrorCode errorCode, List<ProtoBody_Order> list)
        {
            // The same lock guards the walk in CancelAllOrderHttp, so the list cannot be cleared
            // while it is being iterated. The Select is enumerated inside AddRange, so every
            // conversion happens while the lock is held.
            lock (AppGlobal.TrustOrderListLock)
            {
                this.OrderList.Clear();
                if (list != null)
                {
                    this.OrderList.AddRange(list.Select(x =>
                    {
                        // Precision is looked up by instrumentName, which LoadHttp fills with the
                        // goods name. A name that matches nothing gives precision 0.
                        int precision = BLLFactory.Instance.InstrumentWhiteList.GetInstrumentPrecision(x.instrumentName);

                        //委托结构体
                        Entity.Order order = new Entity.Order(x, precision, EnumErrorCode.ERR_NOERROR);

                        //查询此笔委托单分别成交的时候，按手数加权平均价
                        IEnumerable<Trade> query = BLLFactory.Instance.Trade.TradeList.Where(t => t.OrderID == order.OrderID);
                        // This is a weighted average over the order's fills: trades of 2 at 10 and
                        // 1 at 12 give (20 + 12) / 3 ≈ 10.67. With no fills the total is 0, the
                        // division is skipped and the average stays 0.
                        int totalVolume = query.Sum(t => t.TradeVolume);
                        double averagePrice = 0;
                        if(totalVolume != 0)
                        {
                            averagePrice = query.Sum(t => t.TradePrice * t.TradeVolume) / totalVolume;
                        }

                        order.TradeAvgPrice = averagePrice;

                        return order;
                    }));
                }
            }

            // Raised after the lock is released.
            if (OnDataListChanged != null)
            {
                OnDataListChanged(errorCode);
            }
        }

        /// <summary>
        /// 委托单列表
        /// </summary>
        public List<Entity.Order> OrderList { get; private set; }

        /// <summary>
        /// 条件单列表
        /// </summary>
        public List<ConditionOrderDto> ConditionOrderList { get; private set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public BLLOrder()
        {
            // OrderList is created once and afterwards cleared and refilled in place, so a
            // reference taken to it follows later reloads.
            this.OrderList = new List<Entity.Order>();
            this.ConditionOrderList = new List<ConditionOrderDto>();

            // These subscriptions are made per instance and are never removed.
            BLLFactory.ProxyDispatcher.UserDispatcher.OnTradeNotice += UserDispatcher_OnTradeNotice;
            BLLFactory.ProxyDispatcher.UserDispatcher.OnGetOrderChargeNotice += this.UserDispatcher_OnGetOrderChargeNotice; //委托单费用事件
        }

        private void UserDispatcher_OnGetOrderChargeNotice(int type)
        {
            // Type 2 reloads both orders and positions, type 1 reloads only orders, and other
            // values are ignored. Reloads go through the instances held by BLLFactory.Instance.
            if (type == 2)
            {
                BLLFactory.Instance.Order.LoadHttp();
                BLLFactory.Instance.Position.LoadHttp();
            }
            if (type == 1)
            {
                BLLFactory.Instance.Order.LoadHttp();
            }
        }

        #region 委托单

        /// <summary>
        /// Http委托单-以Http方式 创建委托单
        /// </summary>
        /// <param name="order"></param>
        public void CreateOrderHttp(Entity.Order order)
        {
            #region 1 设置委托订单标签
            #region  
            // A fresh GUID is written into the caller's order, and the same value travels in the
            // request as orderRef.
            order.OrderRef = Guid.NewGuid().ToString();
            #endregion

            //服务器仅需以下属性
            ProtoBody_Order req = new ProtoBody_Order()
            {
                userID = BLLFactory.Instance.Login.LoginUser.UserID,            //账户ID
                instrumentName = order.InstrumentCode,      //商品代码
                direction = (byte)order.Direction,          //买涨跌
                showFlag = (byte)order.OpenOffsetFlag,      //开平
                totalVolume = order.TotalVolume,            //数量
                priceType = (byte)order.PriceType,          //报单价格类型（市价、限价、排队）
                price = order.Price,                        //价格
                orderWayType = (byte)order.OrderWayType,    //报单方式（双向、仅多、仅空）
                orderRef = order.OrderRef,                  //报单引用
                stopLossTick = order.stopLossTick,          //止损滑点
                stopWinTick = order.stopWinTick,            //止盈滑点
                instrumentID = order.InstrumentID,
                contractID = order.ContractID,
            };
            #endregion

            #region  打日志
            // A direction of 1 is logged with the buy-up label and any other value with the
            // buy-down label. A price of 0 is logged with the market-price label.
            string direct = req.direction - 1 == 0 ? "买涨" : "买跌";
            AppGlobal.Logger.Info(string.Format("标准下单:[{0}] 合约[{1} {2}] 委托价={3} {4} 数量={5} 方向={6}",
                                                 BLLFactory.Instance.Login.LoginUser.LoginName,
                                                 req.instrumentID, req.contractID,
                                                 (req.price) == 0 ? "市价" : (req.price).ToString(),
                                                 req.showFlag == 1 ? "开" : "平", req.totalVolume, direct
                                                ));
            #endregion
            #region 3 设置所属分类---开形单还是平仓
            // A showFlag of 1 routes the request to the open endpoint; any other value goes to the
            // close endpoint.
            if (req.showFlag == 1)
            {
                this.CreateOrderHttpOpen(req);
            }
            else
            {
                this.CreateOrderHttpClose(req);
            }
            #endregion

        }

        /// <summary>
        /// 以Http方式 下开仓单
        /// </summary>
        /// <param name="req"></param>
        private void CreateOrderHttpOpen(ProtoBody_Order req)
        {
            var loginThread = new Task(() =>
            {
                string engineurl = ConfigurationManager.AppSettings["EngineAddress"];
                // upDown is sent as direction minus one, the inverse of the mapping used when
                // loading orders.
                string postdata = "" +
                    "userToken=" + ServiceProxy.DispatcherConverter.Token +
                    "&goodsId=" + req.instrumentID +
                    "&upDown=" + (req.direction - 1) +
                    "&boardLogCount=" + req.totalVolume +
                    "&contract=" + req.contractID;

                //若设定委托价，提交服务端，若没有委托价不提交
                if ((float)req.price != 0)
                {
                    // The price is cast to float both for the zero test and for the text that is
                    // sent.
                    postdata += "&reservePrice=" + (float)req.price;
                }
                // Handles three outcomes. A non-zero code is logged and its ErrorMsg raised
                // through OnHttpMessage. A null response is logged as a timeout. Code 0 produces
                // no event and no reload here.
                Resp<string> _json = JsonConvert.DeserializeObject<Resp<string>>(HttpWebRequestHelper.HttpPost(engineurl + "/trustOrder/addTrustOrder.in", postdata));

                if (_json != null && _json.Code != 0)
                {
                    string direct = req.direction - 1 == 0 ? "买涨" : "买跌";
                    AppGlobal.Logger.Info(string.Format("标准下单失败:[{0}] Code={1} Msg={2} 合约[{3} {4}] 委托价={5} {6} 数量={7} 方向={8}",
                                                         BLLFactory.Instance.Login.LoginUser.LoginName,
                                                         _json.Code, _json.ErrorMsg,
                                                         req.instrumentID, req.contractID,
                                                         (req.price) == 0 ? "市价" : (req.price).ToString(),
                                                         req.showFlag == 1 ? "开" : "平", req.totalVolume, direct
                                                        ));
                    if (this.OnHttpMessage != null) { this.OnHttpMessage(_json.ErrorMsg); }
                }
                else if (_json == null)
                {
                    //反馈服务端下单超时处理
                    string direct = req.direction - 1 == 0 ? "买涨" : "买跌";
                    AppGlobal.Logger.Info(string.Format("标准下单超时:[{0}] 合约[{1} {2}] 委托价={3} {4} 数量={5} 方向={6}",
                                                         BLLFactory.Instance.Login.LoginUser.LoginName,
                                                         req.instrumentID, req.contractID,
                                                         (req.price) == 0 ? "市价" : (req.price).ToString(),
                                                         req.showFlag == 1 ? "开" : "平", req.totalVolume, direct
                                                        ));
                }
            });
            loginThread.Start();
        }

        /// <summary>
        /// 以Http方式 下平仓单
        /// </summary>
        /// <param name="req"></param>
        private void CreateOrderHttpClose(ProtoBody_Order req)
        {
            // Sends the same form body as the open path, but to the close endpoint and parsed as
            // Resp<object>. Outcomes are handled the same way as in CreateOrderHttpOpen.
            var loginThread = new Task(() =>

            {
                string engineurl = ConfigurationManager.AppSettings["EngineAddress"];
                string postdata = "" +
                    "userToken=" + ServiceProxy.DispatcherConverter.Token +
                    "&goodsId=" + req.instrumentID +
                    "&upDown=" + (req.direction - 1) +
                    "&boardLogCount=" + req.totalVolume +
                    "&contract=" + req.contractID;

                //若设定委托价，提交服务端，若没有委托价不提交
                if ((float)req.price != 0)
                {
                    postdata += "&reservePrice=" + (float)req.price;
                }

                Resp<object> resp = JsonConvert.DeserializeObject<Resp<object>>(HttpWebRequestHelper.HttpPost(engineurl + "/trustOrder/addTrustOrderForClose.in", postdata));

                if (resp != null && resp.Code != 0)
                {
                    string direct = req.direction - 1 == 0 ? "买涨" : "买跌";
                    AppGlobal.Logger.Info(string.Format("标准下单失败:[{0}] Code={1} Msg={2} 合约[{3} {4}] 委托价={5} {6} 数量={7} 方向={8}",
                                                         BLLFactory.Instance.Login.LoginUser.LoginName,
                                                         resp.Code, resp.ErrorMsg,
                                                         req.instrumentID, req.contractID,
                                                         (req.price) == 0 ? "市价" : (req.price).ToString(),
                                                         req.showFlag == 1 ? "开" : "平", req.totalVolume, direct
                                                        ));
                    if (this.OnHttpMessage != null) { this.OnHttpMessage(resp.ErrorMsg); }
                }
                else if (resp == null)
                {//反馈服务端下单超时处理
                    string direct = req.direction - 1 == 0 ? "买涨" : "买跌";
                    AppGlobal.Logger.Info(string.Format("标准下单超时:[{0}] 合约[{1} {2}] 委托价={3} {4} 数量={5} 方向={6}",
                                                         BLLFactory.Instance.Login.LoginUser.LoginName,
                                                         req.instrumentID, req.contractID,
                                                         (req.price) == 0 ? "市价" : (req.price).ToString(),
                                                         req.showFlag == 1 ? "开" : "平", req.totalVolume, direct
                                                        ));
                }
            });
            loginThread.Start();
        }

        /// <summary>
        /// 以Http方式 撤单
        /// </summary>
        /// <param name="t_orderID"></param>
        /// <param name="t_instrumentID"></param>
        public void CancelOrderHttp(int t_orderID, int t_instrumentID, bool flush = true)
        {
            var loginThread = new Task(() =>
            {
                AppGlobal.Logger.Info("BLLOrder.CancelOrder()：撤单");

                string engineurl = ConfigurationManager.AppSettings["EngineAddress"];
                // The form carries the token and the order ID only.
                string postdata = $"from=pc&userToken={ServiceProxy.DispatcherConverter.Token}&trustOrderId={t_orderID}";

                Resp<string> _json = JsonConvert.DeserializeObject<Resp<string>>(HttpWebRequestHelper.HttpPost(engineurl + "/trustOrder/updateTrustOrderForCancel.in", postdata));

                // A non-zero code is surfaced through OnHttpMessage. The reload below still runs
                // when flush is true, whatever the outcome.
                if (_json.Code != 0)
                {
                    if (OnHttpMessage != null) { OnHttpMessage(_json.ErrorMsg); }
                }

                // CancelAllOrderHttp passes false, so it can issue one reload after its loop
                // instead of one per order.
                if (flush) LoadHttp();
            });
            loginThread.Start();

        }

        /// <summary>
        /// 以Http方式 全部撤单/活动订单中即未超市价成交的订单有 未成交 排队中 部分成交
        /// </summary>
        public void CancelAllOrderHttp()
        {
            AppGlobal.Logger.Info("BLLOrder.CancelAllOrder()：全撤");
            // Held while walking OrderList so a rebuild on another thread cannot change it
            // mid-loop. Each cancellation only starts a task, so the lock is held briefly. Every
            // order whose status is anything but AllTraded is cancelled.
            lock (AppGlobal.TrustOrderListLock)
            {
                foreach (var item in this.OrderList)
                {
                    if (item.OrderStatus != EnumOrderStatus.AllTraded)
                    {
                        this.CancelOrderHttp(item.OrderID, item.InstrumentID, false);
                    }
                }
            }
            // A single reload, started after all cancellation tasks have been launched.
            this.LoadHttp();
        }
        #endregion


        private void UserDispatcher_OnTradeNotice(ResponseTrade data)
        {
            // Passes the dispatcher's trade notice straight to subscribers when any exist.
            if (OnTradeNotice != null)
            {
                OnTradeNotice(data);
            }
        }
    }
}
