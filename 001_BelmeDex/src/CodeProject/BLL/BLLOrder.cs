/*
 * Holds the user's order list and turns trade-dispatcher replies into Order objects, raising
 * events for listeners. Load, CreateOrder, CancelOrder and ModifyOrderSPL only send a message. The
 * replies arrive through the handlers subscribed in the constructor, which rebuild or patch
 * OrderList. Each reply is converted with the instrument precision from the whitelist, and an
 * order's average trade price is computed from the trades held by the factory's trade object. A
 * notice of order or position change reloads both positions and orders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Enum;
using Common.Struct;
using ServiceController;
using Common.Util;
using Entity;
using Common.Model;
using Common.NewModel;

namespace BLL
{
    public class BLLOrder
    {
        public event Action<EnumErrorCode> OnDataListChanged;

        public event Action<EnumErrorCode, Order> OnOrder;

        public event Action<Trade> OnTrade;

        //通知弹出窗前台发起客户端请求
        public event Action<ResponseTrade> OnTradeNotice;
        /// <summary>
        /// 止盈止损修改回报（止盈改止损或者止损改止盈）
        /// </summary>
        public event Action<EnumErrorCode> OnModifyOrderSPL;

        /// <summary>
        /// The list is replaced as a whole by the list replies and patched in place by order and
        /// trade replies. Entries are matched by OrderID, or by OrderRef while the server id is
        /// still 0.
        /// </summary>
        public List<Order> OrderList { get; private set; }
        /// <summary>
        /// 条件单列表(行情止损，存储没有修改成功的独立止损单)
        /// </summary>
        public List<ConditionOrderEntity> ConditionOrderList { get; private set; }

        public BLLOrder()
        {
            OrderList = new List<Order>();
            ConditionOrderList = new List<ConditionOrderEntity>();
            // Results reach this class only through these handlers. BLLFactory.ProxyDispatcher is
            // a static field initialised before the factory instance, so it is ready when this
            // constructor runs.
            BLLFactory.ProxyDispatcher.TradeDispatcher.OnUnTradedOrderListResult += OnUnTradedOrderListResult;
            BLLFactory.ProxyDispatcher.TradeDispatcher.OnGetUserOrders += OnAllOrderListResult;
            BLLFactory.ProxyDispatcher.TradeDispatcher.OnOrder += OnOrderResult;
            BLLFactory.ProxyDispatcher.TradeDispatcher.OnTrade += OnTradeResult;
            BLLFactory.ProxyDispatcher.TradeDispatcher.OnModifyOrderSPL += OnModifyOrderSPLResult;
            BLLFactory.ProxyDispatcher.TradeDispatcher.OnGetOrderChargeNotice += OnGetOrderChargeNoticeResult;
            BLLFactory.ProxyDispatcher.TradeDispatcher.OnTradeNotice += TradeDispatcher_OnTradeNotice;
        }

        public void Load()
        {
            AppGlobal.Logger.Info("BLLOrder.Load()：加载委托列表");

            int userId = BLLFactory.Instance.Login.LoginUser.UserID;
            //只查未成交委托
                ProtoBody_TradeHistoryReq req = new ProtoBody_TradeHistoryReq();
                // The session id is the current tick count followed by "-0"; for example, ticks
                // 100 give "100-0". A pageIndex of 0 asks for the first page.
                req.sessionId = ((DateTime.Now).Ticks).ToString() + '-' + 0;
                req.pageIndex = 0;
                // The reply is handled by OnUnTradedOrderListResult.
                BLLFactory.ProxyDispatcher.TradeDispatcher.GetUnTradedOrderList(req);
        }

        /// <summary>
        /// 加载当前用户的所有未成交委托
        /// </summary>
        /// <param name="errorCode"></param>
        /// <param name="list"></param>
        private void OnUnTradedOrderListResult(EnumErrorCode errorCode, List<ProtoBody_Order> list)
        {
            AppGlobal.Logger.Info("BLLOrder.OnUnTradedOrderListResult()：加载未成交委托回报");
            // The list is cleared even when the reply is null, so a null reply leaves OrderList
            // empty, unlike OnAllOrderListResult.
            OrderList.Clear();
            if (list != null)
            {
                OrderList.AddRange(list.Select(x =>
                    {
                        int insPrecision = BLLFactory.Instance.InstrumentWhiteList.GetInstrumentPrecision(x.instrumentName);
                        Order order = new Order(x, insPrecision);
                        
                        // The average price is volume-weighted over the trades already held by the
                        // trade object. Trades of 2 at 10 and 3 at 12 give (20+36)/5 = 11.2. With
                        // no matching trades it stays 0, which also keeps the division from
                        // dividing by zero.
                        IEnumerable<Trade> queryList = BLLFactory.Instance.Trade.TradeList.Where(t => t.OrderID == order.OrderID);
                        int tradeTotal = queryList.Sum(t => t.TradeVolume);
                        double avgPrice = 0;
                        if (tradeTotal != 0)
                        {
                            avgPrice = queryList.Sum(t => t.TradePrice * t.TradeVolume) / tradeTotal;
                        }
                        order.TradeAvgPrice = avgPrice;
                        return order;
                    }));

            }
            // Raised on error too, passing the server's code through.
            if (OnDataListChanged != null)
            {
                OnDataListChanged(errorCode);
            }

        }
        /// <summary>
        /// 获取用户当天已成交的委托列表
        /// </summary>
        private void GetTodayTradedOrderList()
        {
            AppGlobal.Logger.Info("BLLOrder.GetTodayTradedOrderList()：获取用户当天已成交的委托列表");
            //这个时间考虑到了0-6的夜盘
            string time = "06:00:00";
            string tStr = DateTime.Now.ToString("HH:mm:ss");
            string start;
            // Zero-padded HH:mm:ss strings compare in time order. At 03:15:00 the time sorts
            // before 06:00:00, so the window starts at 06:00 yesterday; at 14:00 it starts at
            // 06:00 today. This keeps a night session that runs past midnight inside one window.
            if (tStr.CompareTo(time) < 0)
            {
                tStr = DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd 06:00:00");
                start = tStr;
            }
            else
            {
                tStr = DateTime.Today.ToString("yyyy-MM-dd 06:00:00");
                start = tStr;
            }
            // Today has a zero time part, so endDate is tomorrow at 00:00:00.
            ProtoBody_OrderReq req = new ProtoBody_OrderReq
            {
                userId = BLLFactory.Instance.Login.LoginUser.UserID,
                reqUnTradedOrder = 1,//只查未成交委托
                startDate = start,
                endDate = DateTime.Today.AddDays(1).ToString("yyyy-MM-dd HH:mm:ss"),
            };
                // The reply is handled by OnAllOrderListResult.
                BLLFactory.ProxyDispatcher.TradeDispatcher.GetUserOrders(req);
        }
        /// <summary>
        /// 获取用户当天已成交的委托列表回报
        /// </summary>
        /// <param name="errorCode"></param>
        /// <param name="list"></param>
        private void OnAllOrderListResult(EnumErrorCode errorCode, List<ProtoBody_Order> list)
        {
            AppGlobal.Logger.Info("BLLOrder.OnAllOrderListResult()：获取用户当天已成交的委托列表回报");
            if (list != null)
            {
                // A null reply keeps the current list. Otherwise the list is replaced and the
                // averages are recomputed as in OnUnTradedOrderListResult.
                OrderList.Clear();
                OrderList.AddRange(list.Select(x =>
                {
                    int insPrecision = BLLFactory.Instance.InstrumentWhiteList.GetInstrumentPrecision(x.instrumentName);
                    Order order = new Order(x, insPrecision);

                    IEnumerable<Trade> queryList = BLLFactory.Instance.Trade.TradeList.Where(t => t.OrderID == order.OrderID);
                    int tradeTotal = queryList.Sum(t => t.TradeVolume);
                    double avgPrice = 0;
                    if (tradeTotal != 0)
                    {
                        avgPrice = queryList.Sum(t => t.TradePrice * t.TradeVolume) / tradeTotal;
                    }
                    order.TradeAvgPrice = avgPrice;
                    return order;
                }));

            }
            if (OnDataListChanged != null)
            {
                OnDataListChanged(errorCode);
            }
        }

        /// <summary>
        /// 下单
        /// </summary>
        /// <param name="order"></param>
        public void CreateOrder(Order order)
        {
            AppGlobal.Logger.Info("BLLOrder.CreateOrder()：标准下单");
            // A fresh GUID is written back to the caller's order. The reply may still carry
            // OrderID 0, and OnOrderResult can then match it by this OrderRef.
            order.OrderRef = Guid.NewGuid().ToString();
            ProtoBody_Order req = new ProtoBody_Order
            {
                userID = BLLFactory.Instance.Login.LoginUser.UserID,
                instrumentName = order.InstrumentCode,  //合约code
                direction = (byte)order.Direction,
                showFlag = (byte)order.OpenOffsetFlag,
                totalVolume = order.TotalVolume,
                priceType = (byte)order.PriceType,
                price = order.Price,
                orderWayType = (byte)order.OrderWayType,
                orderRef=order.OrderRef,
                stopLossTick = order.stopLossTick,//止损价格-止损对应大边行情的price字段
                stopWinTick = order.stopWinTick,//止盈价格-止盈对应小边行情的price字段
                InstrumentNameNC = order.InstrumentNameNC,
                instrumentID = order.InstrumentID,
                contractID = order.ContractID
            };          
            // Nothing is added locally here; the order enters OrderList only when OnOrderResult
            // receives the reply.
            BLLFactory.ProxyDispatcher.TradeDispatcher.CreateOrder(req);  
               
        }


        /// <summary>
        /// 服务器下单结果
        /// </summary>
        /// <param name="errorCode"></param>
        /// <param name="orderInfo"></param>
        private void OnOrderResult(EnumErrorCode errorCode, ProtoBody_Order orderInfo)
        {
            AppGlobal.Logger.Info(string.Format("BLLOrder.OnOrderResult()：委托回报，ErrorCode[{0}]", EnumHelper.GetDescription(errorCode)));
            int insPrecision = BLLFactory.Instance.InstrumentWhiteList.GetInstrumentPrecision(orderInfo.instrumentName);          
            Order order = new Order(orderInfo, insPrecision);
            Order target = null;
            // A reply with a server id is matched by OrderID. A reply with id 0 can only be
            // matched by the OrderRef that CreateOrder set.
            if (order.OrderID != 0)//本地下单orderID=0
            {
                target = OrderList.FirstOrDefault(x => x.OrderID == order.OrderID);
            }
            else//本地获取服务器推送的下单回报，只能根据唯一参考orderRef判断
            {
                target = OrderList.FirstOrDefault(x => x.OrderRef == order.OrderRef);
            }
            // An unmatched reply is appended. A matched one is updated in place, always passing
            // SUCCESS to Update, while listeners get the server's code and the newly built order
            // rather than the stored one.
            if (target == null)
            {
                OrderList.Add(order);
                if (OnOrder != null)
                {
                    OnOrder(errorCode, order);
                }
            }
            else
            {
                target.Update(order, EnumErrorCode.SUCCESS);
                if (OnOrder != null)
                {
                    OnOrder(errorCode, order);
                }
            }
        }

        /// <summary>
        /// 服务器成交结果
        /// </summary>
        /// <param name="tradeInfo"></param>
        private void OnTradeResult(ProtoBody_Trade tradeInfo)
        {
            AppGlobal.Logger.Info("BLLOrder.OnTradeResult()：成交回报");
            int insPrecision = BLLFactory.Instance.InstrumentWhiteList.GetInstrumentPrecision(tradeInfo.instrumentName);
            Trade trade = new Trade(tradeInfo, insPrecision);

            Order order = OrderList.FirstOrDefault(x => x.OrderID == trade.OrderID);
            if (order != null)
            {
                // Rolls the trade into a volume-weighted average using the order's TradeVolume as
                // it stands. An average of 10 over 2 lots plus a trade of 3 at 12 gives (20+36)/5
                // = 11.2. TradeVolume itself is not changed here.
                order.TradeAvgPrice = (order.TradeAvgPrice * order.TradeVolume + trade.TradePrice * trade.TradeVolume) / (order.TradeVolume + trade.TradeVolume);
            }

            //成交记录加载
            BLLFactory.Instance.Trade.AddTradeRecord(trade);

            if (OnTrade != null)
            {
                OnTrade(trade);
            }
        }

        /// <summary>
        /// 撤单
        /// </summary>
        /// <param name="t_orderID"></param>
        /// <param name="t_instrumentID"></param>
        public void CancelOrder(int t_orderID, int t_instrumentID)
        {
            AppGlobal.Logger.Info("BLLOrder.CancelOrder()：撤单");
            ProtoBody_CancelOrder cancelOrder = new ProtoBody_CancelOrder
            {
                orderID = t_orderID,
                instrumentID = t_instrumentID
            };
            BLLFactory.ProxyDispatcher.TradeDispatcher.CancelOrder(cancelOrder);
        }

        /// <summary>
        /// 全撤
        /// </summary>
        public void CancelAllOrder()
        {
            AppGlobal.Logger.Info("BLLOrder.CancelAllOrder()：全撤");
            // Only orders in Queued status get a cancel request, one request per order; OrderList
            // is not changed here.
            foreach (var order in OrderList)
            {
                var status = order.OrderStatus;
                if (status == EnumOrderStatus.Queued)
                {
                    ProtoBody_CancelOrder cancelOrder = new ProtoBody_CancelOrder
                    {
                        orderID = order.OrderID,
                        instrumentID = order.InstrumentID
                    };
                    BLLFactory.ProxyDispatcher.TradeDispatcher.CancelOrder(cancelOrder);
                }

            }
        }

        /// <summary>
        /// 修改委托单的止盈止损
        /// </summary>
        public void ModifyOrderSPL(Order order)
        {
            AppGlobal.Logger.Info("BLLOrder.ModifyOrderSPL():修改委托的止盈止损");
            // Only the fields that identify the order, plus its new stop-loss and stop-win ticks,
            // are sent; the reply goes to OnModifyOrderSPLResult.
            ProtoBody_Order req = new ProtoBody_Order
            {
                userID = BLLFactory.Instance.Login.LoginUser.UserID,
                instrumentName = order.InstrumentCode,  //合约code
                direction = (byte)order.Direction,
                stopLossTick = order.stopLossTick,
                stopWinTick = order.stopWinTick,
                orderID = order.OrderID
            };
            BLLFactory.ProxyDispatcher.TradeDispatcher.ModifyOrderSPL(req);
        }

        /// <summary>
        /// 修改委托单的止盈止损回报
        /// </summary>
        /// <param name="errorCode"></param>
        /// <param name="orderInfo"></param>
        private void OnModifyOrderSPLResult(EnumErrorCode errorCode, ProtoBody_Order orderInfo)
        {
            int insPrecision = BLLFactory.Instance.InstrumentWhiteList.GetInstrumentPrecision(orderInfo.instrumentName);
            Order order = new Order(orderInfo, insPrecision);
            Order target = OrderList.FirstOrDefault(x => x.OrderID == order.OrderID);
            // If the order id is not in OrderList, the server's code is replaced with
            // NO_MODIFY_ORDER_EXIST even on server success, and nothing is updated.
            if (target == null)//当前订单列表中不存在修改的订单号
            {
                errorCode = EnumErrorCode.NO_MODIFY_ORDER_EXIST;
            }
            else
            {
                target.UpdateStop(order);
                
            }
            // Logged after the override, so the log shows the same code that listeners receive.
            AppGlobal.Logger.Info(string.Format("BLLOrder.OnModifyOrderSPLResult():修改委托的止盈止损回报,ErrorCode[{0}]", EnumHelper.GetDescription(errorCode)));
                if (OnModifyOrderSPL != null)
                {
                    OnModifyOrderSPL(errorCode);
                }
        }

        /// <summary>
        /// 通知存在新的订单或持仓变化
        /// </summary>
        private void OnGetOrderChargeNoticeResult()
        {
            //刷新持仓
            BLLFactory.Instance.Position.Load();
            //刷新委托
            BLLFactory.Instance.Order.Load();
            // The order reload above only sends a request, so this success line does not mean the
            // new list has arrived.
            AppGlobal.Logger.Info(string.Format("收到委托或持仓变化通知，结果[{0}]", "成功"));    
        }

        private void TradeDispatcher_OnTradeNotice(ResponseTrade data)
        {
            // Passes the dispatcher's trade notice straight on to listeners without touching
            // OrderList.
            if (OnTradeNotice != null)
            {
                OnTradeNotice(data);
            }
        }
    }
}
