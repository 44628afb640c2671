/*
 * Sends trading requests to the server and turns its replies into events for the rest of the
 * client. Each public send method encodes a request and passes it with a command code to the
 * shared proxy client. Replies come back through Dispatch, which reads the command code and hands
 * the body to the matching result handler. Some replies are JSON (read with
 * DataContractJsonSerializer or Json.NET); others are fixed-size binary structs in network byte
 * order. Paged queries keep their partial results in instance fields until the last page arrives,
 * and then deliver the whole list in one event.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Common.Util;
using Common.Enum;
using LogHelper;
using Common.Struct;
using ServiceProxy;
using System.Runtime.Serialization.Json;
using Common.DataConverter;
using Common.Model;
using ServiceController.Helper;
using Newtonsoft.Json;
using Common.NewModel;

namespace ServiceController.Dispatcher
{
    //交易相关命令字处理
    public class TradeDispatcher : IDispatcher
    {
        #region 接口实现
        /// <summary>
        /// Routes one incoming package by its command code. The code is first read as an
        /// EnumCommandCode, and any value not matched there is read again as an EnumCommandCode3x.
        /// A code that matches neither is ignored without logging. The create and cancel
        /// stop-profit/stop-loss replies share one handler, because both carry the same result
        /// struct.
        /// </summary>
        public void Dispatch(Package package)
        {
            var protoBody = package.Body;
            switch ((Common.Enum.EnumCommandCode)package.CommandCode)
            {
                case Common.Enum.EnumCommandCode.CREATE_ORDER://下单命令
                    CreateOrderResult(protoBody);
                    break;
                case Common.Enum.EnumCommandCode.ORDER_CHANGE://委托变更
                    OrderChangeResult(protoBody);
                    break;
                case Common.Enum.EnumCommandCode.CANCEL_ORDER://撤单
                    OrderCancelResult(protoBody);
                    break;
                case Common.Enum.EnumCommandCode.TRADE_CHANGE://成交通知
                    TradeResult(protoBody);
                    break;
                case Common.Enum.EnumCommandCode.CREATE_CONDITION_AND_LOSS_ORDER://下止盈止损单
                    ConditionAndLossOrderResult(protoBody);
                    break;
                case Common.Enum.EnumCommandCode.CANCEL_CONDITION_AND_LOSS_ORDER://撤销止盈止损单
                    ConditionAndLossOrderResult(protoBody);
                    break;
                case Common.Enum.EnumCommandCode.QUERY_UN_TRIGGER_CONDITION_AND_LOSS_ORDER://查询未处理的止盈止损委托
                    GetConditionAndLossOrderResult(protoBody);
                    break;
                case Common.Enum.EnumCommandCode.UPDATE_CONDITION_AND_LOSS_ORDER://修改止盈止损单
                    UpdateStopLossOrderResult(protoBody);
                    break;
                case Common.Enum.EnumCommandCode.MODIFY_ORDER_SPL://修改委托的止盈止损
                    ModifyOrderSPLResult(protoBody);
                    break;
                case Common.Enum.EnumCommandCode.GET_HISTORY_TRADE_DETAIL:
                    GetTradeHistoryDetailListResult(protoBody);
                    break;
                // The order-charge notice and the trade-deal notice are parsed the same way. The
                // second argument (1 or 2) is written into the parsed notice, so subscribers can
                // tell the two apart.
                case Common.Enum.EnumCommandCode.ORDER_CHARGE_NOTICE:
                    Console.WriteLine("GetOrderCharge_Notice cmd 59");
                    GetOrderChargeNotice(protoBody,1);
                    break;
                case Common.Enum.EnumCommandCode.TRADEDEAL:
                    Console.WriteLine("NETCMD_TRADEDEAL cmd 61");
                    GetOrderChargeNotice(protoBody,2);
                    break;
                case Common.Enum.EnumCommandCode.CONDITION_ORDER_LIST_CHANGE:
                    ConditionOrderListChangeResult(protoBody);
                    break;
                case Common.Enum.EnumCommandCode.CONDITION_ORDER_LIST_RESULT:
                    GetConditionOrderListResult(protoBody);
                    break;
                case Common.Enum.EnumCommandCode.CREATE_CONDITION_ORDER_RESULT:
                    CreateConditionOrderResult(protoBody);
                    break;
                case Common.Enum.EnumCommandCode.DELETE_CONDITION_ORDER_RESULT:
                    DeleteConditionOrderResult(protoBody);
                    break;
                default:
                    Common.Enum.EnumCommandCode3x commandCode3x = ((Common.Enum.EnumCommandCode3x)package.CommandCode);
                    switch (commandCode3x)
                    {
                        // All three position commands, and GET_POSITION_BY_CONDITION below, feed
                        // the same paging logic in GetPositionResult. They therefore add to one
                        // shared buffer.
                        case Common.Enum.EnumCommandCode3x.GET_POSITION:
                        case Common.Enum.EnumCommandCode3x.GET_POSITION_REAL_TIME:
                        case Common.Enum.EnumCommandCode3x.GET_POSITION_CHANGE:
                            GetPositionResult(protoBody);
                            break;
                        case Common.Enum.EnumCommandCode3x.GET_UNFINISHED_ORDER_LIST:
                            GetUnTradedOrderListResult(protoBody);
                            break;
                        case Common.Enum.EnumCommandCode3x.GET_USER_ORDERS:
                            GetUserOrdersResult(protoBody);
                            break;
                        case Common.Enum.EnumCommandCode3x.GET_TRADE_HISTORY_LIST:
                            GetTradeHistoryListResult(protoBody);
                            break;
                        case Common.Enum.EnumCommandCode3x.GET_POSITION_BY_CONDITION:
                            GetPositionResult(protoBody);
                            break;
                        case Common.Enum.EnumCommandCode3x.GET_USER_HISTORY_ORDER:
                            GetUserHistoryOrdersResult(protoBody);
                            break;
                        case Common.Enum.EnumCommandCode3x.FORCE_CLOSE_ALL:
                            FroceCloseAllResult(protoBody);
                            break;
                        case Common.Enum.EnumCommandCode3x.GET_INSTRUMENT_TRADE_HISTORY:
                            GetTradeHistoryListByInstrumentResult(protoBody);
                            break;
                        default:
                            break;
                    }
                    break;
            }
        }

        #endregion

        #region 获取持仓
        /// <summary>
        /// Sends the user id as a 4-byte big-endian integer. GetPositionResult also calls this with
        /// 0 to ask for the next page.
        /// </summary>
        public void GetPosition(int userId)
        {
            byte[] converedBody = ProxyDataConverter.HostInt32ToNetBytes(userId);
            _proxyDispatcher.ProxyClient.SendProtoBody((int)Common.Enum.EnumCommandCode3x.GET_POSITION, converedBody);
        }

        /// <summary>
        /// Queries positions by a filter struct. Its reply goes through the same accumulation as
        /// GET_POSITION.
        /// </summary>
        public void GetPositionByCondition(ProtoBody_PositionQueryCondition condition)
        {
            var mybody = ProxyDataConverter.HostTToNetBytes(condition);
            _proxyDispatcher.ProxyClient.SendProtoBody((int)Common.Enum.EnumCommandCode3x.GET_POSITION_BY_CONDITION, mybody);
        }
        #region 收到获取持仓的回复
        /// <summary>
        /// Parses one JSON page of positions and appends it to _positionPages. A page of exactly 10
        /// rows means more may follow. In that case it increments
        /// DispatcherConverter.TradeItemIndex and requests again. A shorter page, or a null data
        /// array, ends the sequence. For example, 23 positions arrive as pages of 10, 10 and 3. The
        /// first two pages each trigger another request, and then all 23 are delivered. If the
        /// reply itself deserializes to null, nothing happens and the buffer and counter keep their
        /// values.
        /// </summary>
        void GetPositionResult(byte[] protoBody)
        {
            var Resulttxt = System.Text.Encoding.UTF8.GetString(protoBody);
            MemoryStream memStream = new MemoryStream(protoBody);
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(ResponseTradeList));
            ResponseTradeList data = (ResponseTradeList)serializer.ReadObject(memStream);
            if (data != null)
            {
                // This holds a reference to the shared buffer, not a copy, so rows from earlier
                // pages stay in it.
                List<ProtoBody_Position> list = _positionPages;
                if (data.data != null)
                {
                    for (int i = 0; i < data.data.Length; i++)
                    {
                        ProtoBody_Position _position;
                        _position = new ProtoBody_Position()
                        {
                            deposit = (double)data.data[i].minimumDeposit.Value * data.data[i].matchCount,
                            direction = (int)(data.data[i].upDown + 1),
                            instrumentCode = data.data[i].goodsCode == null ? "" : data.data[i].goodsCode,
                            totalVolumes = data.data[i].matchCount,
                            price = double.Parse(data.data[i].matchPrice.ToString()),
                            time = data.data[i].currentDominantContract,
                            currentDominantContract= data.data[i].currentDominantContract,
                        };

                        // If stopLoss or stopProfit is empty or not numeric, TryParse leaves the
                        // price at 0 rather than throwing.
                        double.TryParse(data.data[i].stopLoss, out _position.stopLossPrice);
                        double.TryParse(data.data[i].stopProfit, out _position.stopWinPrice);

                        list.Add(_position);
                    }
                }
                // The page size of 10 is fixed here. If the total is an exact multiple of 10, one
                // extra request is made and comes back empty before the final delivery.
                if (data.data != null && data.data.Length == 10)//是否有下一页？
                {
                    DispatcherConverter.TradeItemIndex++;
                    GetPosition(0);
                }
                else
                {
                    // Resets the page counter and gives the field a new empty list before the
                    // event fires. The next query then starts clean, while `list` still holds the
                    // finished result.
                    DispatcherConverter.TradeItemIndex = 0;
                    _positionPages = new List<ProtoBody_Position>();
                    _positionHelper_OnResult(EnumErrorCode.ERR_NOERROR, list);
                }
            }
        }


        /// <summary>
        /// Forwards the finished position list to OnGetPosition subscribers, if there are any.
        /// </summary>
        private void _positionHelper_OnResult(EnumErrorCode errorCode, System.Collections.Generic.List<ProtoBody_Position> list)
        {
            if (OnGetPosition != null)
            {
                OnGetPosition(errorCode, list);
            }
        }
        #endregion
        #endregion

        #region 获取未成交委托单
        /// <summary>
        /// Requests one page of today's unfinished orders. The req.sessionId ties the replies
        /// together across pages.
        /// </summary>
        public void GetUnTradedOrderList(ProtoBody_TradeHistoryReq req)
        {
            var converedBody = ProxyDataConverter.HostTToNetBytes(req);
            _proxyDispatcher.ProxyClient.SendProtoBody((int)Common.Enum.EnumCommandCode3x.GET_UNFINISHED_ORDER_LIST, converedBody);
        }
        #region 收到获取未成交委托单的命令字
        /// <summary>
        /// Holds partial unfinished-order results, keyed by the session prefix (the text before
        /// '-'). Several queries with different prefixes can therefore build up at the same time.
        /// </summary>
        Dictionary<string, List<ProtoBody_Order>> dicList =
                    new Dictionary<string, List<ProtoBody_Order>>();
        List<ProtoBody_Order> list =
                    new List<ProtoBody_Order>();
        /// <summary>
        /// Handles one page of unfinished orders. The reply's sessionId is expected to look like
        /// "prefix-page". Rows are appended under the prefix. A full page of 10 rows sends a
        /// follow-up for page+1. A shorter page delivers everything collected under that prefix and
        /// removes the entry.
        /// </summary>
        void GetUnTradedOrderListResult(byte[] protoBody)
        {
            var Resulttxt = System.Text.Encoding.UTF8.GetString(protoBody);
            MemoryStream memStream = new MemoryStream(protoBody);
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(ResponseGetOrder));
            ResponseGetOrder data = (ResponseGetOrder)serializer.ReadObject(memStream);
            if (data != null)
            {
                // Creates the bucket on the first page seen for this prefix. Without it, the Add
                // further down would throw KeyNotFoundException.
                if (!dicList.ContainsKey(((ResponseBase)data).header.sessionId.Split('-')[0]))
                {
                    dicList.Add(((ResponseBase)data).header.sessionId.Split('-')[0], new List<ProtoBody_Order>());
                }

                if (data.data != null)
                {
                    for (int i = 0; i < data.data.Length; i++)
                    {
                        ProtoBody_Order _entrustment;
                        _entrustment = new ProtoBody_Order()
                        {
                            instrumentName = data.data[i].goodsName,
                            InstrumentNameNC = data.data[i].goodsCode,
                            direction = (byte)(data.data[i].upDown + 1),
                            orderStatus = data.data[i].isOver,
                            contractID = int.Parse(data.data[i].currentDominantContract),
                            currentDominantContract=data.data[i].currentDominantContract,
                            totalVolume = data.data[i].boardLogCount,
                            shadowOrderID = data.data[i].goodsCode,
                            orderID = data.data[i].trustOrderId,
                            showFlag = (byte)(data.data[i].isAction == 0 ? 1 : 4),
                        };
                        // A missing or non-numeric reservePrice leaves the order price at 0.
                        double.TryParse(data.data[i].reservePrice, out _entrustment.price);
                        dicList[((ResponseBase)data).header.sessionId.Split('-')[0]].Add(_entrustment);
                    }
                }
                if (data.data != null && data.data.Length == 10)//是否有下一页？
                {
                    // Builds the next page's request from the current sessionId. For example,
                    // "u7-1" becomes sessionId "u7-2" with pageIndex 2. The part after '-' must be
                    // an integer, and the '-' must be present, or this throws.
                    var req = new ProtoBody_TradeHistoryReq()
                    {
                        sessionId = ((ResponseBase)data).header.sessionId.Split('-')[0] + "-" + (int.Parse(((ResponseBase)data).header.sessionId.Split('-')[1]) + 1).ToString(),
                        pageIndex = int.Parse(((ResponseBase)data).header.sessionId.Split('-')[1]) + 1
                    };

                    GetUnTradedOrderList(req);
                }
                else
                {
                    // Delivers the accumulated list first and only then drops the key. A later
                    // query reusing the same prefix therefore starts from an empty bucket.
                    _unTradedOrderHelper_OnResult(EnumErrorCode.ERR_NOERROR, dicList[((ResponseBase)data).header.sessionId.Split('-')[0]]);
                    dicList.Remove(((ResponseBase)data).header.sessionId.Split('-')[0]);
                }
            }
        }
        /// <summary>
        /// Forwards the finished unfinished-order list to OnUnTradedOrderListResult subscribers, if
        /// there are any.
        /// </summary>
        private void _unTradedOrderHelper_OnResult(EnumErrorCode errorCode, List<ProtoBody_Order> list)
        {
            if (OnUnTradedOrderListResult != null)
            {
                OnUnTradedOrderListResult(errorCode, list);
            }
        }
        #endregion
        #endregion

        #region 历史委托订单
        /// <summary>
        /// Sends a historical-orders request as a network-order struct. Its reply is handled by
        /// GetUserOrdersResult.
        /// </summary>
        public void GetUserOrders(ProtoBody_OrderReq req)
        {
            var converedBody = ProxyDataConverter.HostTToNetBytes(req);
            _proxyDispatcher.ProxyClient.SendProtoBody((int)Common.Enum.EnumCommandCode3x.GET_USER_ORDERS, converedBody);
        }
        #region 历史委托订单接收
        /// <summary>
        /// Creates the receive helper and subscribes to it only on the first reply, so the handler
        /// is attached exactly once. The body is then passed to the helper, which raises OnResult
        /// when it has a result.
        /// </summary>
        void GetUserOrdersResult(byte[] protoBody)
        {
            if (_getUserOrdersHelper == null)
            {
                _getUserOrdersHelper = new ListDataReceiveHelper<ProtoBody_Order>();
                _getUserOrdersHelper.OnResult += _getUserOrdersHelper_OnResult;
            }
            _getUserOrdersHelper.ReceiveWithSendFlag1(protoBody);
        }

        /// <summary>
        /// Relays the helper's result to OnGetUserOrders subscribers, if there are any.
        /// </summary>
        private void _getUserOrdersHelper_OnResult(EnumErrorCode errorCode, List<ProtoBody_Order> list)
        {
            if (OnGetUserOrders != null)
            {
                OnGetUserOrders(errorCode, list);
            }
        }
        #endregion
        #endregion

        #region 历史成交委托订单
        #region 获取历史成交委托
        /// <summary>
        /// Sends the same encoded request under two commands: one for the trade list and one for
        /// its detail. Both replies come back separately through Dispatch. The is_lock flag blocks
        /// further calls. Nothing in this class clears it, so a caller must reset the public field
        /// before another request can be sent.
        /// </summary>
        public void GetTradeHistoryList(ProtoBody_TradeHistoryReq req)
        {
            if (is_lock)
            {
                return;
            }
            is_lock = true;
            var converedBody = ProxyDataConverter.HostTToNetBytes(req);
            _proxyDispatcher.ProxyClient.SendProtoBody((int)Common.Enum.EnumCommandCode3x.GET_TRADE_HISTORY_LIST, converedBody);
            _proxyDispatcher.ProxyClient.SendProtoBody((int)EnumCommandCode.GET_HISTORY_TRADE_DETAIL, converedBody);
        }
        /// <summary>
        /// Holds the most recent detail reply. No event is raised when it changes, so callers read
        /// this property themselves.
        /// </summary>
        public ResponseDetail ResponseDetail { get; private set; }
        /// <summary>
        /// Parses the detail reply and stores it in ResponseDetail, replacing the previous value
        /// even when the reply parses to null.
        /// </summary>
        void GetTradeHistoryDetailListResult(byte[] protoBody)
        {
            MemoryStream memStream = new MemoryStream(protoBody);
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(ResponseDetail));
            ResponseDetail data = (ResponseDetail)serializer.ReadObject(memStream);
            ResponseDetail = data;

        }
        /// <summary>
        /// Parses the notice only when OnTradeNotice has subscribers. It then stamps the notice
        /// with the type chosen in Dispatch. Any parsing failure is swallowed, including a reply
        /// whose data part is null. OnGetOrderChargeNotice is raised after the try block whether or
        /// not parsing succeeded.
        /// </summary>
        void GetOrderChargeNotice(byte[] protoBody,int type)
        {
            try
            {
                if (OnTradeNotice != null)
                {
                    MemoryStream memStream = new MemoryStream(protoBody);
                    DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(ResponseTrade));
                    ResponseTrade data = (ResponseTrade)serializer.ReadObject(memStream);
                    data.data.type = type;
                    OnTradeNotice(data);
                }
            }
            catch
            {
                // 捕获所有异常
            }
         

            if (OnGetOrderChargeNotice != null)
            {
                OnGetOrderChargeNotice();
            }
        }
        #endregion

        bool isLocked = false;
        public bool is_lock = false;
        /// <summary>
        /// Converts one JSON page of filled trades and raises OnTradeHistoryListResult with error
        /// code 0. The page info passed on is always pageIndex 0, pageSize 1, recordCount 10,
        /// whatever the reply contained. This handler does not touch is_lock.
        /// </summary>
        void GetTradeHistoryListResult(byte[] protoBody)
        {
            MemoryStream memStream = new MemoryStream(protoBody);
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(ResponseRecord));
            ResponseRecord data = (ResponseRecord)serializer.ReadObject(memStream);
            if (data != null)
            {
                List<ProtoBody_Trade> list = new List<ProtoBody_Trade>();
                if (data.data != null)
                {
                    for (int i = 0; i < data.data.Length; i++)
                    {
                        // This direction mapping differs from the +1 shift used for positions:
                        // upDown 0 gives 1, and any other value gives 2.
                        var type = (byte)(data.data[i].upDown == 0 ? 1 : 2);
                        list.Add(new ProtoBody_Trade()
                        {
                            instrumentName = data.data[i].goodsName,
                            tradePrice = data.data[i].matchPrice,
                            tradeID = data.data[i].trustOrderId,
                            tradevolumes = data.data[i].matchCount,
                            tradeTime = GetUnixTime(data.data[i].startTime),
                            direction = type,
                        });
                    }
                }

                if (OnTradeHistoryListResult != null)
                {
                    OnTradeHistoryListResult((Common.Enum.EnumErrorCode)0, new ProtoBody_PageInfo() { pageIndex = 0, pageSize = 1, recordCount = 10 }, list);
                }
            }
        }
        /// <summary>
        /// Treats the string as milliseconds since the Unix epoch. It converts the epoch to local
        /// time first, adds the milliseconds, and formats the result as "yyyy-MM-dd HH:mm:ss" with
        /// a 24-hour clock. For example, "86400000" yields the local epoch plus one day. A
        /// non-numeric string throws FormatException from Double.Parse.
        /// </summary>
        public string GetUnixTime(string time)
        {
            DateTime Jan1st1970 = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            return Jan1st1970.AddMilliseconds(Double.Parse(time)).ToString("yyyy-MM-dd HH:mm:ss");
        }
        #endregion

        #region 下单
        #region 发送下单命令
        /// <summary>
        /// Sends a new order as a network-order struct. The reply handled by CreateOrderResult
        /// carries only a status header.
        /// </summary>
        public void CreateOrder(ProtoBody_Order order)
        {
            var converedBody = ProxyDataConverter.HostTToNetBytes(order);
            _proxyDispatcher.ProxyClient.SendProtoBody((int)Common.Enum.EnumCommandCode3x.CREATE_ORDER, converedBody);
        }

        #endregion
        /// <summary>
        /// Carries server status text to the UI. It is raised by the order, cancel and update
        /// handlers, and by the condition-order create handler.
        /// </summary>
        public event Action<string> OnMessage;
        #region 收到下单命令字
        /// <summary>
        /// Reports the reply's error text only when it differs from the success text "成功". A
        /// successful order raises no event from this path.
        /// </summary>
        void CreateOrderResult(byte[] protoBody)
        {
            MemoryStream memStream = new MemoryStream(protoBody);
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(ResponseBase));
            ResponseBase data = (ResponseBase)serializer.ReadObject(memStream);
            if (data != null)
            {
                if (data.header.errorMsg != "成功")
                {
                    OnMessage?.Invoke(data.header.errorMsg);
                }
            }
        }

        #endregion

        #endregion

        #region 委托变更通知
        #region 收到委托变更通知
        /// <summary>
        /// Decodes a binary order-change push: a 4-byte network-order error code followed by one
        /// marshalled ProtoBody_Order. Bytes after those are ignored, because the length check only
        /// requires at least 4 + size. A shorter body is logged and dropped.
        /// </summary>
        void OrderChangeResult(byte[] protoBody)
        {
            int size = System.Runtime.InteropServices.Marshal.SizeOf(typeof(ProtoBody_Order));
            if (protoBody.Length >= 4 + size)
            {
                //解码
                byte[] errorCodeBuf = new byte[4];
                Array.Copy(protoBody, 0, errorCodeBuf, 0, 4);
                EnumErrorCode errorCode = (EnumErrorCode)ProxyDataConverter.NetBytesToHostInt32(errorCodeBuf);
                byte[] orderBuf = new byte[size];
                Array.Copy(protoBody, 4, orderBuf, 0, size);
                ProtoBody_Order order = ProxyDataConverter.NetBytesToHostT<ProtoBody_Order>(orderBuf);
                //通知上层
                if (this.OnOrder != null)
                {
                    this.OnOrder(errorCode, order);
                }
            }
            else
            {
                AppGlobal.Logger.Error("TradeDispatcher.OrderChangeResult()", new Exception("委托变更回报，包体长度不对"));
            }
        }

        #endregion

        #endregion

        #region 撤单
        #region 发送撤单命令
        /// <summary>
        /// Sends a cancel request as a network-order struct. Its reply is handled by
        /// OrderCancelResult.
        /// </summary>
        public void CancelOrder(ProtoBody_CancelOrder cancel_order)
        {
            var converedBody = ProxyDataConverter.HostTToNetBytes(cancel_order);
            _proxyDispatcher.ProxyClient.SendProtoBody((int)Common.Enum.EnumCommandCode3x.CANCEL_ORDER, converedBody);
        }

        #endregion

        #region 收到撤单命令字
        /// <summary>
        /// Unlike CreateOrderResult, this raises OnMessage with the header text on every parsed
        /// reply, success included.
        /// </summary>
        void OrderCancelResult(byte[] protoBody)
        {
            MemoryStream memStream = new MemoryStream(protoBody);
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(ResponseBase));
            ResponseBase data = (ResponseBase)serializer.ReadObject(memStream);
            if (data != null)
            {
                OnMessage?.Invoke(data.header.errorMsg);
            }
        }
        #endregion
        #endregion

        #region 成交通知
        #region 收到成交通知
        /// <summary>
        /// Unlike the order-change handler, this requires the body to be exactly 4 + size bytes.
        /// The leading error code is decoded but not passed on, so OnTrade receives only the trade
        /// struct.
        /// </summary>
        public void TradeResult(byte[] protoBody)
        {
            int size = System.Runtime.InteropServices.Marshal.SizeOf(typeof(ProtoBody_Trade));
            if (protoBody.Length == size + 4)
            {
                //解码
                byte[] errorCodeBuf = new byte[4];
                Array.Copy(protoBody, 0, errorCodeBuf, 0, 4);
                EnumErrorCode errorCode = (EnumErrorCode)ProxyDataConverter.NetBytesToHostInt32(errorCodeBuf);
                byte[] tradeBuf = new byte[size];
                Array.Copy(protoBody, 4, tradeBuf, 0, size);
                ProtoBody_Trade trade = ProxyDataConverter.NetBytesToHostT<ProtoBody_Trade>(tradeBuf);
                //通知上层
                if (this.OnTrade != null)
                {
                    OnTrade(trade);
                }
            }
            else
            {
                AppGlobal.Logger.Error("TradeDispatcher.TradeResult()", new Exception("成交回报，包体长度不对"));
            }
        }
        #endregion
        #endregion

        #region 止盈止损委托处理
        #region 发送止盈止损委托命令
        /// <summary>
        /// Sends a new stop-profit/stop-loss order as a network-order struct. Its reply comes back
        /// through ConditionAndLossOrderResult.
        /// </summary>
        public void CreateConditionAndLossOrder(ProtoBody_ConditionAndLossOrder cOrder)
        {
            var converedBody = ProxyDataConverter.HostTToNetBytes(cOrder);
            _proxyDispatcher.ProxyClient.SendProtoBody((int)Common.Enum.EnumCommandCode3x.CREATE_CONDITION_AND_LOSS_ORDER, converedBody);
        }
        #region 接受止盈止损委托回报

        /// <summary>
        /// Expects the body to be exactly one marshalled result struct. After the outer conversion,
        /// the nested cOrder gets its own net-to-host conversion before subscribers see it. Both
        /// create and cancel replies arrive here.
        /// </summary>
        void ConditionAndLossOrderResult(byte[] protoBody)
        {
            int size = System.Runtime.InteropServices.Marshal.SizeOf(typeof(ProtoBody_ConditionAndLossOrderResult));
            if (protoBody.Length == size)
            {
                //----------解码
                ProtoBody_ConditionAndLossOrderResult result = ProxyDataConverter.NetBytesToHostT<ProtoBody_ConditionAndLossOrderResult>(protoBody);
                //取值字段转换    

                result.cOrder = HostNetOrderConverter.NetToHost<ProtoBody_ConditionAndLossOrder>(result.cOrder);
                //通知上层   
                if (OnConditionAndLossOrderResult != null)
                {
                    OnConditionAndLossOrderResult(result);
                }
            }
            else
            {
                AppGlobal.Logger.Error("TradeDispatcher.ConditionAndLossOrderResult()", new Exception("止盈止损单回报，包体长度不对"));
            }

        }

        #endregion
        #endregion

        #region 发送撤销止盈止损命令
        /// <summary>
        /// Sends a cancel request for a stop-profit/stop-loss order. The reply shares
        /// ConditionAndLossOrderResult with the create reply.
        /// </summary>
        public void CancelConditionAndLossOrder(ProtoBody_CancelConditionAndLossOrder cancelCOrder)
        {
            var converedBody = ProxyDataConverter.HostTToNetBytes(cancelCOrder);
            _proxyDispatcher.ProxyClient.SendProtoBody((int)Common.Enum.EnumCommandCode3x.CANCEL_CONDITION_AND_LOSS_ORDER, converedBody);
        }
        #endregion

        #region 发送修改止盈止损信息(计划委托)
        /// <summary>
        /// Sends a modified stop-profit/stop-loss order as a network-order struct. Its JSON reply
        /// is handled by UpdateStopLossOrderResult.
        /// </summary>
        public void UpdateStopLossOrder(ProtoBody_ConditionAndLossOrder cOrder)
        {
            var converedBody = ProxyDataConverter.HostTToNetBytes(cOrder);
            _proxyDispatcher.ProxyClient.SendProtoBody((int)Common.Enum.EnumCommandCode3x.UPDATE_CONDITION_AND_LOSS_ORDER, converedBody);
        }
        /// <summary>
        /// Handles the update reply by passing its header text to OnMessage, success included.
        /// OnUpdateLossOrderResult is not raised from this path.
        /// </summary>
        public void UpdateStopLossOrderResult(byte[] protoBody)
        {
            MemoryStream memStream = new MemoryStream(protoBody);
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(ResponseBase));
            ResponseBase data = (ResponseBase)serializer.ReadObject(memStream);
            if (data != null)
            {
                OnMessage?.Invoke(data.header.errorMsg);
            }
        }
        #endregion

        #region 查询未处理的止盈止损委托
        /// <summary>
        /// Requests the stop-profit/stop-loss orders that have not yet triggered. The reply is
        /// handled through a lazily created helper in GetConditionAndLossOrderResult.
        /// </summary>
        public void GetUnTriggerConditionAndLossOrder(ProtoBody_GetUnTriggerConditionAndLossOrder req)
        {
            var converedBody = ProxyDataConverter.HostTToNetBytes(req);
            _proxyDispatcher.ProxyClient.SendProtoBody((int)Common.Enum.EnumCommandCode3x.QUERY_UN_TRIGGER_CONDITION_AND_LOSS_ORDER, converedBody);
        }

        /// <summary>
        /// Creates the helper and subscribes to it only once, on the first reply. Each reply is
        /// then parsed by the helper, which reports a type code along with the list.
        /// </summary>
        void GetConditionAndLossOrderResult(byte[] protoBody)
        {
            if (_LossOrderHelper == null)
            {
                _LossOrderHelper = new ListDataReceiveHelper<ProtoBody_ConditionAndLossOrder>();
                _LossOrderHelper.OnLossOrderResult += _LossOrderHelper_OnResult;
            }
            _LossOrderHelper.ReceiveWithSendFlag4(protoBody);
        }

        /// <summary>
        /// Casts the helper's integer type to EnumSPLOrderType before raising
        /// OnGetConditionAndLossOrderResult.
        /// </summary>
        private void _LossOrderHelper_OnResult(EnumErrorCode errorCode, int type, List<ProtoBody_ConditionAndLossOrder> list)
        {
            if (OnGetConditionAndLossOrderResult != null)
            {
                OnGetConditionAndLossOrderResult(errorCode, (EnumSPLOrderType)type, list);
            }
        }

        #endregion
        #endregion

        #region 修改委托止盈止损
        /// <summary>
        /// Sends an order struct carrying new stop-profit/stop-loss prices. The reply is handled by
        /// ModifyOrderSPLResult.
        /// </summary>
        public void ModifyOrderSPL(ProtoBody_Order order)
        {
            var converedBody = ProxyDataConverter.HostTToNetBytes(order);
            _proxyDispatcher.ProxyClient.SendProtoBody((int)Common.Enum.EnumCommandCode3x.MODIFY_ORDER_SPL, converedBody);
        }
        /// <summary>
        /// Uses the same layout as OrderChangeResult: a 4-byte error code followed by an order.
        /// Here, though, the length must match 4 + size exactly. The decoded pair goes to
        /// OnModifyOrderSPL.
        /// </summary>
        void ModifyOrderSPLResult(byte[] protoBody)
        {
            int size = System.Runtime.InteropServices.Marshal.SizeOf(typeof(ProtoBody_Order));
            if (protoBody.Length == 4 + size)
            {
                //解码
                byte[] errorCodeBuf = new byte[4];
                Array.Copy(protoBody, 0, errorCodeBuf, 0, 4);
                EnumErrorCode errorCode = (EnumErrorCode)ProxyDataConverter.NetBytesToHostInt32(errorCodeBuf);
                byte[] orderBuf = new byte[size];
                Array.Copy(protoBody, 4, orderBuf, 0, size);
                ProtoBody_Order order = ProxyDataConverter.NetBytesToHostT<ProtoBody_Order>(orderBuf);
                //通知上层
                if (this.OnModifyOrderSPL != null)
                {
                    this.OnModifyOrderSPL(errorCode, order);
                }
            }
            else
            {
                AppGlobal.Logger.Error("TradeDispatcher.ModifyOrderSPLResult()", new Exception("修改委托的止盈止损回报，包体长度不对"));
            }
        }
        #endregion

        #region 设置强平标准
        #region 设置强平合约
        /// <summary>
        /// Sends the instrument id as a 4-byte big-endian integer under FORCE_CLOSE_ALL.
        /// </summary>
        public void FroceCloseAll(int instrumentID)
        {
            byte[] converedBody = ProxyDataConverter.HostInt32ToNetBytes(instrumentID);
            _proxyDispatcher.ProxyClient.SendProtoBody((int)Common.Enum.EnumCommandCode3x.FORCE_CLOSE_ALL, converedBody);
        }

        /// <summary>
        /// Reads only the leading 4-byte network-order error code and ignores any further bytes. A
        /// body shorter than 4 bytes makes Array.Copy throw.
        /// </summary>
        void FroceCloseAllResult(byte[] protoBody)
        {
            byte[] errCodeBuf = new byte[4];

            Array.Copy(protoBody, errCodeBuf, 4);

            EnumErrorCode errCode = (EnumErrorCode)ProxyDataConverter.NetBytesToHostInt32(errCodeBuf);
            if (OnFroceCloseAllResult != null)
            {
                OnFroceCloseAllResult(errCode);
            }
        }
        #endregion
        #endregion

        #region 获取用户历史委托记录
        /// <summary>
        /// Requests one page of the user's historical orders. The reply is handled by
        /// GetUserHistoryOrdersResult.
        /// </summary>
        public void GetUserHistoryOrders(ProtoBody_OrderHistoryReq req)
        {
            var converedBody = ProxyDataConverter.HostTToNetBytes(req);
            _proxyDispatcher.ProxyClient.SendProtoBody((int)EnumCommandCode3x.GET_USER_HISTORY_ORDER, converedBody);
        }
        /// <summary>
        /// Creates the paged receive helper on the first reply and subscribes to it once. Every
        /// reply is then passed to it to parse.
        /// </summary>
        void GetUserHistoryOrdersResult(byte[] protoBody)
        {
            if (_getUserHistoryOrdersHelper == null)
            {
                _getUserHistoryOrdersHelper = new ListDataReceiveHelper<ProtoBody_OrderSimple>();
                _getUserHistoryOrdersHelper.OnPageDataResult += _getUserHistoryOrdersHelper_OnPageDataResult;
            }
            _getUserHistoryOrdersHelper.ReceivePageDataWithSendFlag1(protoBody);
        }

        /// <summary>
        /// Relays the helper's result to OnGetUserHistoryOrders subscribers. The page info may be
        /// null, so subscribers must handle a missing value.
        /// </summary>
        private void _getUserHistoryOrdersHelper_OnPageDataResult(EnumErrorCode errorCode, ProtoBody_PageInfo? pageInfo, List<ProtoBody_OrderSimple> list)
        {
            if (OnGetUserHistoryOrders != null)
            {
                OnGetUserHistoryOrders(errorCode, pageInfo, list);
            }
        }
        #endregion

        #region 获取品种历史成交记录
        /// <summary>
        /// Requests the trade history for one instrument. The reply is handled by
        /// GetTradeHistoryListByInstrumentResult.
        /// </summary>
        public void GetInstrumentTradeHistory(ProtoBody_InstrumentTradeHistoryReq req)
        {
            var converedBody = ProxyDataConverter.HostTToNetBytes(req);
            _proxyDispatcher.ProxyClient.SendProtoBody((int)EnumCommandCode3x.GET_INSTRUMENT_TRADE_HISTORY, converedBody);
        }
        /// <summary>
        /// Uses the same lazy helper setup as the user-history handler, but with trade rows instead
        /// of simplified orders.
        /// </summary>
        void GetTradeHistoryListByInstrumentResult(byte[] protoBody)
        {
            if (_getTradeHistoryListByInstrumentHelper == null)
            {
                _getTradeHistoryListByInstrumentHelper = new ListDataReceiveHelper<ProtoBody_Trade>();
                _getTradeHistoryListByInstrumentHelper.OnPageDataResult += _getTradeHistoryListByInstrumentHelper_OnPageDataResult;
            }
            _getTradeHistoryListByInstrumentHelper.ReceivePageDataWithSendFlag1(protoBody);
        }

        /// <summary>
        /// Relays the helper's result to OnGetInstrumentTradeHistory subscribers. The page info may
        /// be null here as well.
        /// </summary>
        private void _getTradeHistoryListByInstrumentHelper_OnPageDataResult(EnumErrorCode errorCode, ProtoBody_PageInfo? pageInfo, List<ProtoBody_Trade> list)
        {
            if (OnGetInstrumentTradeHistory != null)
            {
                OnGetInstrumentTradeHistory(errorCode, pageInfo, list);
            }
        }
        #endregion

        #region 计划委托
        /// <summary>
        /// Condition orders use JSON rather than binary structs. The request is serialized with
        /// Json.NET and encoded with Encoding.Default, which depends on the platform, while the
        /// replies below are decoded as UTF-8.
        /// </summary>
        public void CreateConditionOrderOrder(RequestConditionOrderBody request)
        {
            string s = JsonConvert.SerializeObject(request);
            byte[] converedBody = System.Text.Encoding.Default.GetBytes(s);
            _proxyDispatcher.ProxyClient.SendProtoBody((int)Common.Enum.EnumCommandCode.CREATE_CONDITION_ORDER, converedBody);
        }

        /// <summary>
        /// Uses the same JSON encoding as creation, but sends under the update command. No handler
        /// for an update reply appears in Dispatch.
        /// </summary>
        public void UpdateConditionOrderOrder(RequestConditionOrderBody request)
        {
            string s = JsonConvert.SerializeObject(request);
            byte[] converedBody = System.Text.Encoding.Default.GetBytes(s);
            _proxyDispatcher.ProxyClient.SendProtoBody((int)Common.Enum.EnumCommandCode.UPDATE_CONDITION_ORDER, converedBody);
        }

        /// <summary>
        /// On failure, raises both the general OnMessage and the dedicated
        /// OnCreateConditionOrderError with the same text. A successful reply raises nothing.
        /// </summary>
        void CreateConditionOrderResult(byte[] protoBody)
        {
            MemoryStream memStream = new MemoryStream(protoBody);
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(ResponseBase));
            ResponseBase data = (ResponseBase)serializer.ReadObject(memStream);
            if (data != null)
            {
                if (data.header.errorMsg != "成功")
                {
                    OnMessage?.Invoke(data.header.errorMsg);
                    OnCreateConditionOrderError?.Invoke(data.header.errorMsg);
                }
            }
        }


        /// <summary>
        /// The body is just the id as decimal text. For example, 42 is sent as the bytes of "42".
        /// </summary>
        public void DeleteConditionOrder(int conditionOrderId)
        {
            string s = conditionOrderId.ToString();
            byte[] converedBody = System.Text.Encoding.Default.GetBytes(s);
            _proxyDispatcher.ProxyClient.SendProtoBody((int)Common.Enum.EnumCommandCode.DELETE_CONDITION_ORDER, converedBody);
        }


        /// <summary>
        /// The decoded text is not inspected. Every delete reply raises the same list-changed event
        /// as a pushed change.
        /// </summary>
        public void DeleteConditionOrderResult(byte[] protoBody)
        {
            var s = System.Text.Encoding.Default.GetString(protoBody);
            OnConditionOrderListChangeResult?.Invoke();
        }



        /// <summary>
        /// Requests the condition-order list. The JSON reply is handled by
        /// GetConditionOrderListResult.
        /// </summary>
        public void ListConditionOrderOrder(RequestConditionOrderListBody request)
        {
            string s = JsonConvert.SerializeObject(request);
            byte[] converedBody = System.Text.Encoding.Default.GetBytes(s);
            _proxyDispatcher.ProxyClient.SendProtoBody((int)Common.Enum.EnumCommandCode.CONDITION_ORDER_LIST, converedBody);
        }

        /// <summary>
        /// Parses the reply with Json.NET and passes its Data to OnConditionOrderListResult. A body
        /// that parses to null raises nothing, and malformed JSON throws out of this handler.
        /// </summary>
        void GetConditionOrderListResult(byte[] protoBody)
        {
            var s = Encoding.UTF8.GetString(protoBody);

            ResponseConditionOrder data = JsonConvert.DeserializeObject<ResponseConditionOrder>(s);
           if(data!=null)
            {
                OnConditionOrderListResult?.Invoke(data.Data);
            }
        }


        /// <summary>
        /// Treats any list-change push as a plain signal. The body is decoded but not used, and
        /// subscribers get no details.
        /// </summary>
        void ConditionOrderListChangeResult(byte[] protoBody)
        {
            var s = Encoding.UTF8.GetString(protoBody);

            OnConditionOrderListChangeResult?.Invoke();
        }
        #endregion

        #region 事件
        //委托单变更通知
        public event CustomDelegates.OnOrderHandler OnOrder;
        //修改委托止盈止损回报
        public event CustomDelegates.OnOrderHandler OnModifyOrderSPL;
        //成交回报
        public event CustomDelegates.SingleDataHandler<ResponseTrade> OnTradeNotice;
        //成交回报
        public event CustomDelegates.OnTradeHandler OnTrade;
        //订单费用计算回报
        public event CustomDelegates.OnGetOrderChargeNoticeHandler OnGetOrderChargeNotice;
        //持仓信息回报
        public event CustomDelegates.OnListResultHandler<ProtoBody_Position> OnGetPosition;
        //查询用户今日未成交的订单回报
        public event CustomDelegates.OnListResultHandler<ProtoBody_Order> OnUnTradedOrderListResult;
        //历史委托订单回报
        public event CustomDelegates.OnListResultHandler<ProtoBody_Order> OnGetUserOrders;
        //查询历史成交请求回报
        public event CustomDelegates.OnTradeHistoryListResultHandler OnTradeHistoryListResult;
        //止盈止损单回报
        public event CustomDelegates.OnCorderHandler OnConditionAndLossOrderResult;
        //“修改止盈止损”操作回报
        public event CustomDelegates.OnCorderHandler OnUpdateLossOrderResult;
        /// <summary>
        /// Receives the untriggered stop-profit/stop-loss orders together with the order type
        /// decoded from the helper.
        /// </summary>
        public event Action<EnumErrorCode, EnumSPLOrderType, List<ProtoBody_ConditionAndLossOrder>> OnGetConditionAndLossOrderResult;
        /// <summary>
        /// Receives paged historical orders. The page info is nullable.
        /// </summary>
        public event Action<EnumErrorCode, ProtoBody_PageInfo?, List<ProtoBody_OrderSimple>> OnGetUserHistoryOrders;
        /// <summary>
        /// Receives only the error code from the force-close-all reply.
        /// </summary>
        public event Action<EnumErrorCode> OnFroceCloseAllResult;
        /// <summary>
        /// Receives paged trade history for one instrument. The page info is nullable.
        /// </summary>
        public event Action<EnumErrorCode, ProtoBody_PageInfo?, List<ProtoBody_Trade>> OnGetInstrumentTradeHistory;

        /// <summary>
        /// Receives the Data part of the condition-order list reply.
        /// </summary>
        public event CustomDelegates.ListDataHandler<ConditionOrderDto> OnConditionOrderListResult;

        /// <summary>
        /// Raised both by list-change pushes and by delete replies.
        /// </summary>
        public event CustomDelegates.OnResultHandler OnConditionOrderListChangeResult;

        /// <summary>
        /// Raised only when creating a condition order returns text other than the success text.
        /// </summary>
        public event Action<string> OnCreateConditionOrderError;
        #endregion

        #region 字段 

        /// <summary>
        /// Every send method goes through the proxy client of this dispatcher, so it must be set
        /// before any request is made.
        /// </summary>
        public TradeDispatcher(ProxyDispatcher proxyDispatcher)
        {
            _proxyDispatcher = proxyDispatcher;
        }

        ListDataReceiveHelper<ProtoBody_Position> _positionHelper;
        /// <summary>
        /// Shared buffer for position pages. GetPositionResult replaces it with a new list once a
        /// paged query completes.
        /// </summary>
        List<ProtoBody_Position> _positionPages = new List<ProtoBody_Position>();
        ListDataReceiveHelper<ProtoBody_Order> _unTradedOrderHelper = null;
        ListDataReceiveHelper<Common.Struct.ProtoBody_Order> _getUserOrdersHelper = null;
        ListDataReceiveHelper<Common.Struct.ProtoBody_ConditionAndLossOrder> _LossOrderHelper = null;
        ListDataReceiveHelper<ProtoBody_OrderSimple> _getUserHistoryOrdersHelper = null;
        ListDataReceiveHelper<ProtoBody_Trade> _getTradeHistoryListByInstrumentHelper = null;
        /// <summary>
        /// Set only by the constructor and used by every send method to reach the proxy client.
        /// </summary>
        ProxyDispatcher _proxyDispatcher;
        #endregion
    }
}
