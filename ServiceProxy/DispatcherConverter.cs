/*
 * Translates between local command packages and the JSON messages of a remote trading service, in
 * both directions. ToBytes reads a Package's command code and turns its body (UTF-8 JSON, a plain
 * number, or a binary struct) into a typed request whose header carries the stored Token and a
 * service cmd code. It serializes that request with DataContractJsonSerializer and frames it with
 * a 4-byte big-endian length. ToHead parses an incoming JSON body with Newtonsoft, reads
 * header.cmd and wraps the unchanged bytes in a Package tagged with the matching local command
 * code. Static state links the two directions: the Login reply sets Token for later requests, the
 * GetGoodsItem reply closes the group-request gate, and the GetCapital reply flips how later
 * capital replies are tagged.
 */
using System;
using System.Text;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.Serialization.Json;
using Common.DataConverter;
using Common.Enum;
using Common.Model;
using Common.Struct;
using Entity.Struct;
using Newtonsoft.Json;
using ServiceProxy;
using Common.Util;

namespace ServiceProxy
{
    /// <summary>
    /// All members are static, so every caller in the process shares one token, one set of page
    /// indexes and one set of flags.
    /// </summary>
    public class DispatcherConverter
    {
        /// <summary>
        /// Written only by ToHead when a Login reply arrives, and copied into the header of every
        /// request built by ToBytes. While it is null or empty, a CsLogin package produces a login
        /// request; once it is set, CsLogin produces nothing.
        /// </summary>
        public static string Token { get; set; }
        /// <summary>
        /// Stays false until ToHead sees a GetGoodsItem reply. Together with ReloadFlag it decides
        /// whether ReqGroupInstrument builds a request.
        /// </summary>
        public static bool GoodsSucceed { get; set; } = false;
        public static string GoodsItemIdStr { get; set; } = "1";
        /// <summary>
        /// Zero-based page number for the goods list, sent as limitStart = GoodsItemIndex * 10; for
        /// example, 3 requests items 30 to 39.
        /// </summary>
        public static int GoodsItemIndex { get; set; } = 0;
        /// <summary>
        /// Zero-based page number for capital history, turned into limitStart = 10 * HistoryStart.
        /// </summary>
        public static int HistoryStart { get; set; } = 0;
        /// <summary>
        /// Zero-based page number for the trade list, turned into limitStart = 10 * TradeItemIndex.
        /// </summary>
        public static int TradeItemIndex { get; set; } = 0;
        public static int OrderItemIndex { get; set; } = 0;
        /// <summary>
        /// Setting this to true forces ReqGroupInstrument to send again even after a successful
        /// load. The next GetGoodsItem reply clears it.
        /// </summary>
        public static bool ReloadFlag { get; set; } = false;

        public static string GoodsNo { get; set; }
        public static string ContractNo1 { get; set; }
        /// <summary>
        /// False until the first GetCapital reply has been tagged. It is never reset here, so only
        /// that first reply maps to ReqAllContractData.
        /// </summary>
        private static bool isUserTrade = false;
        private static DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(ResponseBase));

        /// <summary>
        /// Returns the framed request bytes, or null when nothing was serialized. That happens for
        /// a command code with no case below, for CsLogin once a token exists, and for
        /// ReqGroupInstrument once groups are loaded and no reload is asked for. Each case builds
        /// its serializer for the exact request type, closed generics included, so the data member
        /// is written with its concrete fields.
        /// </summary>
        public static byte[] ToBytes(Package pack)
        {
            // Any value without a matching case falls through the switch and leaves ms empty.
            EnumCommandCode command = (EnumCommandCode)pack.CommandCode;
            // Collects the JSON text. Its length after the switch is the only test of whether a
            // request was produced.
            MemoryStream ms = new MemoryStream();
            byte[] bodyBytes = null;
            // Used by the cases that send only a header: HEARTBEAT, ReqAllGroup and
            // ReqAllContractData.
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(RequestBase));
            switch (command)
            {
                // The body is UTF-8 JSON, read by Newtonsoft into a list-query body and sent with
                // the GetConditionOrderList cmd.
                case EnumCommandCode.Buy:
                    {
                        var requestData = Newtonsoft.Json.JsonConvert.DeserializeObject<RequestConditionOrderListBody>(Encoding.UTF8.GetString(pack.Body));
                        RequestConditionOrder<RequestConditionOrderListBody> request = new RequestConditionOrder<RequestConditionOrderListBody>
                        {
                            data = requestData,
                            header = new RequestBase.Header { token = Token, cmd = (int)EnumRequestCmdType.GetConditionOrderList }
                        };
                        DataContractJsonSerializer datas = new DataContractJsonSerializer(typeof(RequestConditionOrder<RequestConditionOrderListBody>));
                        datas.WriteObject(ms, request);
                        break;
                    }

                // The body is the decimal id as text; for example, "42" becomes conditionOrderId
                // 42. int.Parse throws a FormatException for non-numeric text and an
                // OverflowException outside the int range.
                case EnumCommandCode.CancelBuy:
                    {
                        var requestString = Encoding.UTF8.GetString(pack.Body);
                        var requestData = int.Parse(requestString);
                        RequestConditionOrderDeleteBody data = new RequestConditionOrderDeleteBody();
                        data.conditionOrderId = requestData;
                        RequestConditionOrder<RequestConditionOrderDeleteBody> request = new RequestConditionOrder<RequestConditionOrderDeleteBody>
                        {
                            data = data,
                            header = new RequestBase.Header { token = Token, cmd = (int)EnumRequestCmdType.DeleteConditionOrder }
                        };
                        DataContractJsonSerializer datas = new DataContractJsonSerializer(typeof(RequestConditionOrder<RequestConditionOrderDeleteBody>));
                        datas.WriteObject(ms, request);
                        break;
                    }
                // Takes the same JSON body shape as Sell; the only difference is that the cmd is
                // QueryConditionOrder.
                case EnumCommandCode.QueryConditionOrder:
                    {
                        var requestData = Newtonsoft.Json.JsonConvert.DeserializeObject<RequestConditionOrderBody>(Encoding.UTF8.GetString(pack.Body));
                        RequestConditionOrder request = new RequestConditionOrder
                        {
                            data = requestData,
                            header = new RequestBase.Header { token = Token, cmd = (int)EnumRequestCmdType.QueryConditionOrder }
                        };
                        DataContractJsonSerializer datas = new DataContractJsonSerializer(typeof(RequestConditionOrder));
                        datas.WriteObject(ms, request);
                        break;
                    }

                // The same body type as QueryConditionOrder, sent with the AddConditionOrder cmd.
                case EnumCommandCode.Sell:
                    {
                        var requestData = Newtonsoft.Json.JsonConvert.DeserializeObject<RequestConditionOrderBody>(Encoding.UTF8.GetString(pack.Body));
                        RequestConditionOrder request = new RequestConditionOrder
                        {
                            data = requestData,
                            header = new RequestBase.Header { token = Token, cmd = (int)EnumRequestCmdType.AddConditionOrder }
                        };
                        DataContractJsonSerializer datas = new DataContractJsonSerializer(typeof(RequestConditionOrder));
                        datas.WriteObject(ms, request);
                        break;
                    }
                // Carries no data, only the token and cmd. The log call below is the only side
                // effect.
                case EnumCommandCode.HEARTBEAT:
                    {
                        RequestBase request = new RequestBase
                        {
                            header = new RequestBase.Header { token = Token, cmd = (int)EnumRequestCmdType.HEARTBEAT }
                        };
                        serializer.WriteObject(ms, request);
                        // Writes the marker only during seconds 55 to 59 of a minute divisible by
                        // 5. For example, it logs at 10:15:57 but not at 10:15:30 or 10:16:57, so
                        // the log gets a periodic sign of life rather than one line per heartbeat.
                        if (DateTime.Now.Minute % 5 == 0)
                        {
                            if (DateTime.Now.Second > 54)
                            {
                                AppGlobal.Logger.Error("----- ----- ----- ----- HEARTBEAT");
                            }
                        }
                        break;
                    }
                // The body is a binary struct that ProxyDataConverter.NetBytesToHostT converts to
                // host form. Because this branch runs only while Token is null or empty, the
                // header goes out with that empty token.
                case EnumCommandCode.CsLogin:////用户登陆
                    {
                        if (string.IsNullOrEmpty(Token))
                        {
                            ProtoBody_LoginReq login = ProxyDataConverter.NetBytesToHostT<ProtoBody_LoginReq>(pack.Body);
                            RequestLogin request = new RequestLogin
                            {
                                data = new RequestLogin.Data()
                                {
                                    loginName = login.szName,
                                    passwd = login.szPsw,
                                },
                                header = new RequestBase.Header { token = Token, cmd = (int)EnumRequestCmdType.Login }
                            };
                            DataContractJsonSerializer datas = new DataContractJsonSerializer(typeof(RequestLogin));
                            datas.WriteObject(ms, request);
                        }
                        break;
                    }
                case EnumCommandCode.CsModifyPassword:////修改密码
                    {
                        // Old and new passwords come from the binary request struct and are copied
                        // straight into the request data.
                        ProtoBody_ModifyPassReq reqData = ProxyDataConverter.NetBytesToHostT<ProtoBody_ModifyPassReq>(pack.Body);
                        RequestPassword request = new RequestPassword
                        {
                            data = new RequestPassword.Data()
                            {
                                oldPasswd = reqData.oldPass,
                                newPasswd = reqData.newPass
                            },
                            header = new RequestBase.Header { token = Token, cmd = (int)EnumRequestCmdType.ModifyPassword }
                        };
                        DataContractJsonSerializer datas = new DataContractJsonSerializer(typeof(RequestPassword));
                        datas.WriteObject(ms, request);
                        break;
                    }
                // pack.Body is ignored. The page size is fixed at 10 and the offset comes only
                // from GoodsItemIndex, so callers change pages by setting that property first.
                case EnumCommandCode.ReqAllInstrumentData://查看商品
                    {
                        RequestGoods request = new RequestGoods
                        {
                            data = new RequestGoods.Data
                            {
                                goodsId = null,
                                goodsItemIdStr = null,
                                count = 10,
                                isAvaliable = 0,
                                limitStart = GoodsItemIndex * 10,
                            },
                            header = new RequestBase.Header { cmd = (int)EnumRequestCmdType.GetGoods, token = Token }
                        };
                        DataContractJsonSerializer datas = new DataContractJsonSerializer(typeof(RequestGoods));
                        datas.WriteObject(ms, request);
                        break;
                    }
                case EnumCommandCode.ReqAllGroup://查看商品分组
                    {
                        // A header-only request, so the shared RequestBase serializer is enough.
                        RequestBase request = new RequestBase
                        {
                            header = new RequestBase.Header { cmd = (int)EnumRequestCmdType.GetGoodsItems, token = Token }
                        };
                        serializer.WriteObject(ms, request);
                        break;
                    }
                case EnumCommandCode.ReqGroupInstrument:////查看分组商品
                    {
                        // A request is built only when no GetGoodsItem reply has been seen yet, or
                        // when a reload was asked for. Otherwise ms stays empty and ToBytes
                        // returns null. A null goodsItemId is sent, so the request is not narrowed
                        // to one group.
                        if (GoodsSucceed == false || ReloadFlag == true)
                        {
                            RequestGoodsItem request = new RequestGoodsItem
                            {
                                data = new RequestGoodsItem.Data
                                {
                                    goodsItemId = null
                                },
                                header = new RequestBase.Header { cmd = (int)EnumRequestCmdType.GetGoodsItem, token = Token }
                            };
                            DataContractJsonSerializer datas = new DataContractJsonSerializer(typeof(RequestGoodsItem));
                            datas.WriteObject(ms, request);
                        }
                        break;
                    }
                // Sends the same GetCapital cmd as ReqAllContractDataaByToken. ToHead cannot tell
                // the two apart and tags the reply using isUserTrade instead.
                case EnumCommandCode.ReqAllContractData: //查看账户
                    {
                        RequestBase request = new RequestBase
                        {
                            header = new RequestBase.Header { token = Token, cmd = (int)EnumRequestCmdType.GetCapital }
                        };
                        serializer.WriteObject(ms, request);
                        break;
                    }
                case EnumCommandCode.ReqInstrumentQuoteSub: //订阅行情
                    {
                        // The binary struct gives the group, goods number, contract number and
                        // subscribe type. Its contract field is spelled conractNo.
                        ProtoBody_QuoteSub reqData = ProxyDataConverter.NetBytesToHostT<ProtoBody_QuoteSub>(pack.Body);
                        RequestQuoteSub request = new RequestQuoteSub
                        {
                            data = new RequestQuoteSub.Data
                            {
                                goodsItemId = reqData.goodsItemId,
                                contractNo = reqData.conractNo,
                                goodsNo = reqData.goodsNo,
                                type = reqData.type,
                            },
                            header = new RequestBase.Header
                            {
                                cmd = (int)EnumRequestCmdType.GetQuote,
                                token = Token
                            }
                        };
                        // The log line records the group, the goods-contract pair and the type. A
                        // type of 1 is labelled as keeping the group push, and any other value as
                        // cancelling it.
                        AppGlobal.Logger.Error($"----- ----- ----- ----- DisPathcer 订阅行情:分组(goodsItemId)={reqData.goodsItemId}@合约(goodsNo-contractNo)={reqData.goodsNo}-{reqData.conractNo}@类型(type)={reqData.type}-{(reqData.type == 1 ? "保持分组推送" : "取消分组推送")}");
                        DataContractJsonSerializer datas = new DataContractJsonSerializer(typeof(RequestQuoteSub));
                        datas.WriteObject(ms, request);
                        break;
                    }
                case EnumCommandCode.ReqKLineData: //请求K线
                    {
                        // The goods, contract, K-line type and index are copied unchanged from the
                        // binary request.
                        T_KDataReq reqData = ProxyDataConverter.NetBytesToHostT<T_KDataReq>(pack.Body);
                        RequestKLine request = new RequestKLine
                        {
                            data = new RequestKLine.Data
                            {
                                goodsNo = reqData.GoodsNo,
                                contractNo = reqData.ContractNo,
                                type = reqData.type,
                                index = reqData.index,
                            },
                            header = new RequestBase.Header
                            {
                                cmd = (int)EnumRequestCmdType.GetKLine,
                                token = Token
                            }
                        };
                        DataContractJsonSerializer datas = new DataContractJsonSerializer(typeof(RequestKLine));
                        datas.WriteObject(ms, request);
                        break;
                    }
                case EnumCommandCode.ReqBuyOrSell: //买卖下单
                    {
                        // showFlag 1 sends an AddOrderBill with boardLogCount and reservePrice.
                        // Any other value sends a NewMatchOrder with matchCount and price. Both
                        // map direction by subtracting 1, so direction 1 becomes upDown 0 and
                        // direction 2 becomes upDown 1.
                        ProtoBody_Order reqData = ProxyDataConverter.NetBytesToHostT<ProtoBody_Order>(pack.Body);
                        if (reqData.showFlag == 1)
                        {
                            RequestAddOrder request = new RequestAddOrder
                            {
                                data = new RequestAddOrder.Data
                                {
                                    goodsId = reqData.instrumentID,
                                    upDown = (short)(reqData.direction - 1),
                                    boardLogCount = reqData.totalVolume,
                                    reservePrice = (float)reqData.price,
                                    contract = reqData.contractID
                                },
                                header = new RequestBase.Header
                                {
                                    cmd = (int)EnumRequestCmdType.AddOrderBill,
                                    token = Token
                                }
                            };
                            // A zero price is sent as null instead of 0; for example, price 0.0
                            // leaves reservePrice null in the request.
                            if (request.data.reservePrice == (float)0)
                            {
                                request.data.reservePrice = null;
                            }
                            DataContractJsonSerializer datas = new DataContractJsonSerializer(typeof(RequestAddOrder));
                            datas.WriteObject(ms, request);
                        }
                        else
                        {
                            RequestOrder request = new RequestOrder
                            {
                                data = new RequestOrder.Data
                                {
                                    goodsId = reqData.instrumentID,
                                    upDown = (short)(reqData.direction - 1),
                                    matchCount = reqData.totalVolume,
                                    price = (float)reqData.price,
                                    contract = reqData.contractID
                                },
                                header = new RequestBase.Header
                                {
                                    cmd = (int)EnumRequestCmdType.NewMatchOrder,
                                    token = Token
                                }
                            };
                            // As in the other branch, a price of exactly 0 becomes null rather
                            // than being sent as a zero value.
                            if (request.data.price == (float)0)
                            {
                                request.data.price = null;
                            }
                            DataContractJsonSerializer datas = new DataContractJsonSerializer(typeof(RequestOrder));
                            datas.WriteObject(ms, request);
                        }
                        break;
                    }
                case EnumCommandCode.ReqCancelOrder://撤单
                    {
                        // Only the order id is taken from the binary struct; it becomes
                        // trustOrderId.
                        ProtoBody_CancelOrder reqData = ProxyDataConverter.NetBytesToHostT<ProtoBody_CancelOrder>(pack.Body);
                        RequestRemoveOrder request = new RequestRemoveOrder
                        {
                            data = new RequestRemoveOrder.Data
                            {
                                trustOrderId = reqData.orderID
                            },
                            header = new RequestBase.Header
                            {
                                cmd = (int)EnumRequestCmdType.RemoveOrder,
                                token = Token
                            }
                        };
                        DataContractJsonSerializer datas = new DataContractJsonSerializer(typeof(RequestRemoveOrder));
                        datas.WriteObject(ms, request);
                        break;
                    }
                case EnumCommandCode.ReqOrderListPagecall://当前委托
                    {
                        // The query window is one trading day that runs from 06:00 to 05:59:59 the
                        // next day, and before 06:00 the previous day is used. At 03:00 on day D
                        // the window is D-1 06:00:00 to D 05:59:59. At 14:00 on D it is D 06:00:00
                        // to D+1 05:59:59.
                        var now = System.DateTime.Now;
                        var startTime = now.Hour < 6 ? now.AddDays(-1) : now;
                        ProtoBody_TradeHistoryReq reqData = ProxyDataConverter.NetBytesToHostT<ProtoBody_TradeHistoryReq>(pack.Body);
                        RequestGetOrder request = new RequestGetOrder
                        {
                            data = new RequestGetOrder.Data
                            {
                                isAvaliable = 0,
                                limitStart = 10 * reqData.pageIndex,
                                count = 10,
                                isOver = null,
                                startTime = startTime.ToString("yyyy-MM-dd 06:00:00"),
                                endTime = startTime.AddDays(1).ToString("yyyy-MM-dd 05:59:59")
                            },
                            header = new RequestBase.Header
                            {
                                sessionId = reqData.sessionId,
                                cmd = (int)EnumRequestCmdType.GetOrder,
                                token = Token
                            }
                        };
                        DataContractJsonSerializer datas = new DataContractJsonSerializer(typeof(RequestGetOrder));
                        datas.WriteObject(ms, request);
                        break;
                    }
                case EnumCommandCode.CsReqTradeList://持仓
                    {
                        // The body is ignored. The page comes from TradeItemIndex, with 10 rows
                        // per page.
                        RequestTradeList request = new RequestTradeList
                        {
                            data = new RequestTradeList.Data
                            {
                                count = 10,
                                limitStart = 10 * TradeItemIndex
                            },
                            header = new RequestBase.Header()
                            {
                                cmd = (int)EnumRequestCmdType.GetExchangedOrder,
                                token = Token
                            }
                        };
                        DataContractJsonSerializer datas = new DataContractJsonSerializer(typeof(RequestTradeList));
                        datas.WriteObject(ms, request);
                        break;
                    }
                case EnumCommandCode.ReqConditionAndLossOrder://止盈止损
                    {
                        // orderDirection 2 maps to upDown 0 and every other value maps to 1. The
                        // stop-profit and stop-loss prices are passed through unchanged.
                        ProtoBody_ConditionAndLossOrder reqData = ProxyDataConverter.NetBytesToHostT<ProtoBody_ConditionAndLossOrder>(pack.Body);
                        RequestUpdateTrade request = new RequestUpdateTrade
                        {
                            data = new RequestUpdateTrade.Data
                            {
                                goodsId = reqData.instrumentID,
                                upDown = (double)(reqData.orderDirection == 2 ? 0 : 1),
                                contract = reqData.contractID,
                                stopProfit = reqData.stopWinPrice,
                                stopLoss = reqData.stopLossPrice
                            },
                            header = new RequestBase.Header
                            {
                                cmd = (int)EnumRequestCmdType.UpdateTrade,
                                token = Token
                            }
                        };
                        DataContractJsonSerializer datas = new DataContractJsonSerializer(typeof(RequestUpdateTrade));
                        datas.WriteObject(ms, request);
                        break;
                    }
                case EnumCommandCode.ReqHistoryOrderBillList://交易历史
                    {
                        // pageIndex is one-based here, so page 1 gives limitStart 0 and page 3
                        // gives 20. The start and end times are copied from the request struct.
                        ProtoBody_TradeHistoryReq reqData = ProxyDataConverter.NetBytesToHostT<ProtoBody_TradeHistoryReq>(pack.Body);
                        RequestRecord request = new RequestRecord
                        {
                            data = new RequestRecord.Data
                            {
                                count = 10,
                                limitStart = 10 * (reqData.pageIndex - 1),
                                startTime = reqData.startTime,
                                endTime = reqData.endTime,
                            },
                            header = new RequestBase.Header
                            {
                                cmd = (int)EnumRequestCmdType.GetRecord,
                                token = Token,
                                attachement = new RequestBase.Attachement
                                {
                                    isHistory = "test"
                                },
                            }
                        };
                        DataContractJsonSerializer datas = new DataContractJsonSerializer(typeof(RequestRecord));
                        datas.WriteObject(ms, request);
                        break;
                    }
                // Builds the same header-only GetCapital request as ReqAllContractData, but with
                // its own serializer instance.
                case EnumCommandCode.ReqAllContractDataaByToken:
                    {
                        RequestBase request = new RequestBase
                        {
                            header = new RequestBase.Header
                            {
                                token = Token,
                                cmd = (int)EnumRequestCmdType.GetCapital,
                            }
                        };
                        DataContractJsonSerializer datas = new DataContractJsonSerializer(typeof(RequestBase));
                        datas.WriteObject(ms, request);
                        break;
                    }
                case EnumCommandCode.ReqCapitalHistoryPageCall://查看出入金
                    {
                        // The page comes from HistoryStart, not from the body, while the date
                        // range comes from the body's startDate and endDate.
                        ProtoBody_CapitalHistoryReq reqData = ProxyDataConverter.NetBytesToHostT<ProtoBody_CapitalHistoryReq>(pack.Body);
                        RequestRecord request = new RequestRecord
                        {
                            data = new RequestRecord.Data
                            {
                                count = 10,
                                limitStart = 10 * HistoryStart,
                                startTime = reqData.startDate,
                                endTime = reqData.endDate,
                            },
                            header = new RequestBase.Header
                            {
                                cmd = (int)EnumRequestCmdType.GetRecord,
                                token = Token,
                                attachement = new RequestBase.Attachement
                                {
                                    isHistory = "123"
                                },
                            }
                        };
                        DataContractJsonSerializer datas = new DataContractJsonSerializer(typeof(RequestRecord));
                        datas.WriteObject(ms, request);
                        break;
                    }
                case EnumCommandCode.ReqSeverTime:////获取server时间
                    {
                        RequestRecord request = new RequestRecord
                        {
                            data = new RequestRecord.Data
                            {
                                startTime = (DateTime.Now.Hour >= 6 ? DateTime.Now.ToString("yyyy-MM-dd 06:00:00") : DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd 06:00:00")),
                                endTime = DateTime.Now.ToString("yyyy-MM-dd 23:59:59"),
                                limitStart = 0,
                                count = 20,
                            },
                            header = new RequestBase.Header
                            {
                                cmd = (int)EnumRequestCmdType.GetServerTime,
                                token = Token
                            }
                        };
                        DataContractJsonSerializer datas = new DataContractJsonSerializer(typeof(RequestRecord));
                        datas.WriteObject(ms, request);
                        break;
                    }
                case EnumCommandCode.ReqServerRangeTime:
                    {
                        RequestTime request = new RequestTime
                        {
                            data = new RequestTime.Data
                            {
                                goodsId = pack.SequenceNo,
                                count = null,
                                limitStart = null,
                            },
                            header = new RequestBase.Header
                            {    
                                cmd = (int)EnumRequestCmdType.GetTime,
                                token = Token
                            }
                        };
                        DataContractJsonSerializer datas = new DataContractJsonSerializer(typeof(RequestTime));
                        datas.WriteObject(ms, request);
                        break;
                    }
            }
            // Frames the message as a 4-byte big-endian length followed by the JSON. The length
            // counts only the JSON bytes, not the prefix.
            if (ms.Length > 0)
            {
                // Total buffer size is the JSON length plus 4; for example, 120 bytes of JSON give
                // len 124.
                int.TryParse(ms.Length + 4 + "", out int len);
                bodyBytes = new byte[len];
                // Writes len - 4 into the prefix; for the same example that is 120, stored as
                // bytes 00 00 00 78.
                GetLength(len - 4).CopyTo(bodyBytes, 0);
                // ToArray copies the whole stream regardless of its position, so the JSON lands
                // right after the prefix.
                ms.ToArray().CopyTo(bodyBytes, 4);
            }

            // Stays null when no case wrote anything, so callers must check for null before
            // sending.
            return bodyBytes;
        }

        private static int packageCount = 0;

        /// <summary>
        /// Reads the body as UTF-8 JSON and returns a Package that keeps the original bytes and has
        /// sequence number 0. It returns null when the text fails to parse, when it has no header,
        /// or when the cmd has no case. Some replies also update shared state as a side effect.
        /// </summary>
        public static Package ToHead(byte[] body)
        {
            string requestData = Encoding.UTF8.GetString(body);
            // Counts every call, including calls that later return null.
            packageCount++;
            ResponseBase jsonData = null;
            try
            {
                jsonData = Newtonsoft.Json.JsonConvert.DeserializeObject<ResponseBase>(requestData);
            }
            catch (Exception)
            {
                return null;
            }
            if (jsonData.header == null)
            {
                return null;
            }
            switch (jsonData.header.cmd)
            {
                case (int)EnumResponseCmdType.Login:
                    {
                        // Stores the session token. From here on every request from ToBytes
                        // carries it, and further CsLogin packages produce no bytes.
                        Token = jsonData.header.token;
                        AppGlobal.Logger.Error("----- ----- ----- ----- 登录成功");
                        return new Package((int)EnumCommandCode.CsLogin, 0, body);
                    }
                case (int)EnumResponseCmdType.HEARTBEAT:
                    {
                        return new Package((int)EnumCommandCode.HEARTBEAT, 0, body);
                    }
                // A one-off quote reply and an unrequested quote push both go to the same
                // ReqRealTimeData handler.
                case (int)EnumResponseCmdType.GetQuote:
                case (int)EnumResponseCmdType.QuotePush:
                    {
                        return new Package((int)EnumCommandCode.ReqRealTimeData, 0, body);
                    }
                case (int)EnumResponseCmdType.GetKLine:
                    {
                        return new Package((int)EnumCommandCode.ReqKLineData, 0, body);
                    }
                // Replies to both order kinds, AddOrderBill and NewMatchOrder, are tagged
                // ReqBuyOrSell, so the handler cannot tell them apart by code.
                case (int)EnumResponseCmdType.AddOrderBill:
                    {
                        return new Package((int)EnumCommandCode.ReqBuyOrSell, 0, body);
                    }
                case (int)EnumResponseCmdType.GetCapital:
                    {
                        // The first GetCapital reply becomes ReqAllContractData and every later
                        // one becomes ReqAllContractDataaByToken. This ignores which request
                        // produced it, because both requests use the same cmd.
                        var package = new Package(isUserTrade == false ? (int)EnumCommandCode.ReqAllContractData : (int)EnumCommandCode.ReqAllContractDataaByToken, 0, body);
                        isUserTrade = true;
                        return package;
                    }
                case (int)EnumResponseCmdType.ModifyPassword:
                    {
                        return new Package((int)EnumCommandCode.CsModifyPassword, 0, body);
                    }
                case (int)EnumResponseCmdType.GetOrder:
                    {
                        return new Package((int)EnumCommandCode.ReqOrderListPagecall, 0, body);
                    }
                case (int)EnumResponseCmdType.UpdateTrade:
                    {
                        return new Package((int)EnumCommandCode.RspConditionAndLossOrder, 0, body);
                    }
                case (int)EnumResponseCmdType.NewMatchOrder:
                    {
                        return new Package((int)EnumCommandCode.ReqBuyOrSell, 0, body);
                    }
                case (int)EnumResponseCmdType.RemoveOrder:
                    {
                        return new Package((int)EnumCommandCode.ReqCancelOrder, 0, body);
                    }
                case (int)EnumResponseCmdType.GetExchangedOrder:
                    {
                        return new Package((int)EnumCommandCode.CsReqTradeList, 0, body);
                    }
                case (int)EnumResponseCmdType.GetRecord:
                    {
                        // Pairs with the marker set in ToBytes: "test" marks trade history, and
                        // any other value is treated as capital history.
                        if (jsonData.header.attachement.isHistory == "test")
                        {
                            return new Package((int)EnumCommandCode.ReqHistoryOrderBillList, 0, body);
                        }
                        return new Package((int)EnumCommandCode.ReqCapitalHistoryPageCall, 0, body);
                    }
                case (int)EnumResponseCmdType.GetGoods:
                    {
                        return new Package((int)EnumCommandCode.ReqAllInstrumentData, 0, body);
                    }
                case (int)EnumResponseCmdType.GetGoodsItem:
                    {
                        // Marks groups as loaded and clears any reload request, so later
                        // ReqGroupInstrument packages produce nothing until ReloadFlag is set
                        // again.
                        GoodsSucceed = true;
                        ReloadFlag = false;
                        return new Package((int)EnumCommandCode.ReqGroupInstrument, 0, body);
                    }
                case (int)EnumResponseCmdType.GetGoodsItems:
                    {
                        return new Package((int)EnumCommandCode.ReqAllGroup, 0, body);
                    }
                case (int)EnumResponseCmdType.GetServerTime:
                    {
                        return new Package((int)EnumCommandCode.ReqSeverTime, 0, body);
                    }
                case (int)EnumResponseCmdType.GetTime:
                    {
                        return new Package((int)EnumCommandCode.ReqServerRangeTime, 0, body);
                    }
                case (int)EnumResponseCmdType.PushInfo:
                    {
                        return new Package((int)EnumCommandCode.PushInfo, 0, body);
                    }
                case (int)EnumResponseCmdType.PushState:
                    {
                        return new Package((int)EnumCommandCode.PushState, 0, body);
                    }
                case (int)EnumResponseCmdType.PushTrade:
                    {
                        // Unlike the mapped cases, the package's command code is the server cmd
                        // value itself. The console line only marks that a push arrived.
                        Console.WriteLine("CMD64");
                        return new Package(jsonData.header.cmd, 0, body);
                    }
                case (int)EnumResponseCmdType.PushOrder:
                    {
                        Console.WriteLine("CMD70");
                        return new Package(jsonData.header.cmd, 0, body);
                    }
                // These cmds are passed through unchanged as the package command code, so handlers
                // must match on the service's numbers.
                case (int)EnumResponseCmdType.PayChange:
                case (int)EnumResponseCmdType.QueryConditionOrder:
                case (int)EnumResponseCmdType.DeleteConditionOrder:
                case (int)EnumResponseCmdType.GetConditionOrderList:
                case (int)EnumResponseCmdType.UpdateConditionOrder:
                    {
                        return new Package(jsonData.header.cmd, 0, body);
                    }
                default:
                    {
                        // Any cmd not listed above is dropped by returning null.
                        return null;
                    }
            }

        }

        /// <summary>
        /// 获取int数的byte数组
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        private static byte[] GetLength(int i)
        {
            // Returns the value in big-endian order. On a little-endian host BitConverter gives
            // the lowest byte first, and the index swap reverses it; for example, 300 gives bytes
            // 00 00 01 2C.
            byte[] bytes = new byte[4];
            byte[] len = BitConverter.GetBytes(i);
            bytes[0] = len[3];
            bytes[1] = len[2];
            bytes[2] = len[1];
            bytes[3] = len[0];
            return bytes;
        }
    }
}
