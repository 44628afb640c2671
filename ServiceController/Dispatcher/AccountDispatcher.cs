/*
 * Handles account traffic with the proxy server. Public methods build request bodies and send them
 * through the owning ProxyDispatcher's ProxyClient, and Dispatch routes each reply package by
 * command code to a private Result method. Each Result method checks the body length against a
 * fixed layout, logs and drops a mismatch, converts the network-order bytes to host values and
 * raises its event only when a handler is attached. Requests and replies are not paired here: a
 * reply raises its event whenever it arrives. The quote address list can also be fetched over
 * HTTP, and that path feeds the same event.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Common.Enum;
using Common.Struct;
using System.Runtime.InteropServices;
using Common.DataConverter;
using Common.Util;
using System.IO;
using System.Runtime.Serialization.Json;
using Common.Model;
using System.Configuration;

namespace ServiceController.Dispatcher
{
    public partial class AccountDispatcher : ServiceProxy.IDispatcher
    {
        /// <summary>
        /// Owner of the connection. Requests go out through its ProxyClient, and its HandlePackage
        /// routes account replies back into Dispatch.
        /// </summary>
        private ProxyDispatcher _proxyDispatcher = null;

        public AccountDispatcher(ProxyDispatcher proxyDispatcher)
        {
            _proxyDispatcher = proxyDispatcher;
        }

        /// <summary>
        /// 主账号登录状态
        /// </summary>
        public event Action<EnumHedgeAccountLoginStatus, EnumLinkType> OnMainAccountLoginStatus;
        /// <summary>
        /// 主账号登录
        /// </summary>
        public event Action<EnumErrorCode, EnumLinkType> OnMainAccountLogin;
        /// <summary>
        /// 副账号登录
        /// </summary>
        public event Action<ProtoBody_ViceAccountLoginStatus> OnViceAccountLogin;
        /// <summary>
        /// 副账号登录状态
        /// </summary>
        public event Action<ProtoBody_ViceAccountLoginStatus> OnViceAccountLoginStatus;
        /// <summary>
        /// 可登录的副账号列表
        /// </summary>
        public event Action<List<ProtoBody_ViceAccount>> OnGetViceAccountList;
        /// <summary>
        /// 行情地址列表
        /// </summary>
        public event Action<List<ProtoBody_QuoteAddressInfo>> OnGetQuoteAddressList;

        /// <summary>
        /// Codes without a case fall to default and are dropped silently, with nothing logged.
        /// </summary>
        public void Dispatch(Common.Struct.Package package)
        {
            byte[] body = package.Body;
            int cmdCode = package.CommandCode;
            switch ((EnumCommandCode)cmdCode)
            {
                case EnumCommandCode.LoginMainAccount:
                    LoginMainAccountResult(body);
                    break;
                case EnumCommandCode.LoginViceAccount:
                    LoginViceAccountResult(body);
                    break;
                case EnumCommandCode.GetMainAccountInfo:
                    GetMainAccountInfoResult(body);
                    break;
                case EnumCommandCode.GetViceAccountInfo:
                    GetViceAccountInfoResult(body);
                    break;
                case EnumCommandCode.UpdateMainAccountInfo:
                    UpdateMainAccountInfoResult(body);
                    break;
                case EnumCommandCode.GetMainAccountLoginStatus:
                    GetMainAccountLoginStatusResult(body);
                    break;
                case EnumCommandCode.GetViceAccountLoginStatus:
                    GetViceAccountLoginStatusResult(body);
                    break;
                case EnumCommandCode.RegisterMarket:
                    RegisterMarketResult(body);
                    break;
                case EnumCommandCode.GetViceAccountList:
                    GetViceAccountListResult(body);
                    break;
                case EnumCommandCode.GetQuoteAddressList:
                    GetQuoteAddressListResult(body);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 接口--获取行情下单地址列表
        /// </summary>
        public void GetQuoteAddressList()
        {
            // A new WebClient is made on each call. The handler below runs once, when the download
            // finishes, fails or is cancelled.
            WebClient downloader = new WebClient();
            downloader.DownloadDataCompleted += (obj, e) =>
            {
                List<ProtoBody_QuoteAddressInfo> list = new List<ProtoBody_QuoteAddressInfo>();
                // Failure and cancellation still raise the event, with an empty list, so
                // subscribers always get a reply. e.Error is null on cancellation, which is why a
                // substitute exception is logged.
                if (e.Error != null || e.Cancelled)
                {
                    AppGlobal.Logger.Error("AccountDispatcher.GetQuoteAddressList()", e.Error ?? new Exception("请求已取消"));
                    if (OnGetQuoteAddressList != null)
                    {
                        OnGetQuoteAddressList(list);
                    }
                    return;
                }
                // The response must be a JSON object matching ServerModel. Its data part gives a
                // single ip and port, so the list holds at most one entry, and none when data is
                // missing.
                Stream buffer = new MemoryStream(e.Result);
                DataContractJsonSerializer Serializer = new DataContractJsonSerializer(typeof(ServerModel));
                ServerModel serverModel = (ServerModel)Serializer.ReadObject(buffer);

                if (serverModel != null && serverModel.data != null)
                {
                    list.Add(new ProtoBody_QuoteAddressInfo()
                    {
                        ip = serverModel.data.ip,
                        port = serverModel.data.port,
                        name = "行情服务器"
                    });
                }

                if (OnGetQuoteAddressList != null)
                {
                    OnGetQuoteAddressList(list);
                }
            };
            // The QuoteAddress app setting must hold an absolute URI, because new Uri throws
            // before any request starts if the value is missing or relative. The call returns at
            // once and the handler above runs later.
            downloader.DownloadDataAsync(new Uri(ConfigurationManager.AppSettings["QuoteAddress"]));
        }

        /// <summary>
        /// 接口--获取行情下单地址列表result
        /// </summary>
        /// <param name="protoBody"></param>
        private void GetQuoteAddressListResult(byte[] protoBody)
        {
            // The body holds a 4-byte network-order count followed by that many fixed-size
            // ProtoBody_QuoteAddressInfo structs.
            int itemLenByte = Marshal.SizeOf(typeof(ProtoBody_QuoteAddressInfo));
            // This rejects bodies too short for the count and bodies whose remainder is not a
            // whole number of items. With a 40-byte item, an 84-byte body passes, because 80 = 2 ×
            // 40.
            if (protoBody.Length < 4 || (protoBody.Length - 4) % itemLenByte != 0)
            {
                AppGlobal.Logger.Error("AccountDispatcher.GetQuoteAddressListResult()", new Exception("包体长度错误"));
                return;
            }

            byte[] cntBytes = new byte[4];
            Array.Copy(protoBody, cntBytes, 4);
            int cnt = ProxyDataConverter.NetBytesToHostInt32(cntBytes);
            // The count may be smaller than the number of items present, but never negative or
            // larger. With 84 bytes and cnt = 1, only the 40 bytes after the count are converted
            // and the rest are ignored.
            if (cnt < 0 || cnt > (protoBody.Length - 4) / itemLenByte)
            {
                AppGlobal.Logger.Error("AccountDispatcher.GetQuoteAddressListResult()", new Exception("包体长度错误"));
                return;
            }

            byte[] dataBytes = new byte[itemLenByte * cnt];
            Array.Copy(protoBody, 4, dataBytes, 0, (itemLenByte * cnt));
            List<ProtoBody_QuoteAddressInfo> list = ProxyDataConverter.NetBytesToHostListT<ProtoBody_QuoteAddressInfo>(dataBytes);

            // This is the same event the HTTP path in GetQuoteAddressList raises, so a subscriber
            // cannot tell which source produced the list.
            if (OnGetQuoteAddressList != null)
            {
                OnGetQuoteAddressList(list);
            }
        }

        /// <summary>
        /// 接口--获取主账号登录状态
        /// </summary>
        public void GetMainAccountLoginStatus()
        {
            /// 发送Body
            byte[] bodyBytes = new byte[] { };

            /// 发送ProtoBuff
            _proxyDispatcher.ProxyClient.SendProtoBody((int)EnumCommandCode.GetMainAccountLoginStatus, bodyBytes, 0);
        }

        /// <summary>
        /// 接口--获取主账号登录状态result(成功)
        /// </summary>
        /// <param name="protoBody"></param>
        private void GetMainAccountLoginStatusResult(byte[] protoBody)
        {
            ///必须是int类型的长度
            if (protoBody.Length != 4)
            {
                AppGlobal.Logger.Error("AccountDispatcher.GetMainAccountLoginStatusResult()", new Exception("包体长度错误"));
                return;
            }

            // The reply is one 4-byte network-order int, converted to host order and then cast to
            // the status enum. Any int value passes the cast, even one with no named member.
            byte[] enumStatusBytes = new byte[4];
            Array.Copy(protoBody, enumStatusBytes, 4);

            EnumHedgeAccountLoginStatus enumStatus =
                (EnumHedgeAccountLoginStatus)ProxyDataConverter.NetBytesToHostInt32(enumStatusBytes);

            if (OnMainAccountLoginStatus != null)
            {
                // Always reports TRADELINK as the link type.
                OnMainAccountLoginStatus(enumStatus, EnumLinkType.TRADELINK);
            }
        }

        /// <summary>
        /// 接口--登录主账号
        /// </summary>
        public void LoginMainAccount()
        {
            // The request is just the command code with an empty body. The outcome arrives later
            // through LoginMainAccountResult.
            byte[] bodyBytes = new byte[] { };
            _proxyDispatcher.ProxyClient.SendProtoBody((int)EnumCommandCode.LoginMainAccount, bodyBytes, 0);
        }

        /// <summary>
        /// 接口--登录主账号result(成功返回状态)
        /// </summary>
        /// <param name="protoBody"></param>
        private void LoginMainAccountResult(byte[] protoBody)
        {
            ///必须是int类型的长度
            if (protoBody.Length != 4)
            {
                AppGlobal.Logger.Error("AccountDispatcher.LoginMainAccountResult()", new Exception("包体长度错误"));
                return;
            }

            byte[] enumErrorCode = new byte[4];
            Array.Copy(protoBody, enumErrorCode, 4);

            // Same 4-byte layout as the status reply, but here the int is read as an error code.
            EnumErrorCode errorCode = (EnumErrorCode)ProxyDataConverter.NetBytesToHostInt32(enumErrorCode);

            if (OnMainAccountLogin != null)
            {
                OnMainAccountLogin(errorCode, EnumLinkType.TRADELINK);
            }
        }

        /// <summary>
        /// 接口--设置合约的主账号行情订阅
        /// </summary>
        public void RegisterMarket(int instrumentID)
        {
            // The instrument id is sent as a 4-byte int in network byte order.
            byte[] instrumentIDBytes = ProxyDataConverter.HostInt32ToNetBytes(instrumentID);
            _proxyDispatcher.ProxyClient.SendProtoBody((int)EnumCommandCode.RegisterMarket, instrumentIDBytes, 0);
        }

        /// <summary>
        /// Dispatch accepts replies to RegisterMarket, but they are discarded here and no event is
        /// raised.
        /// </summary>
        private void RegisterMarketResult(byte[] protoBody)
        {
        }

        /// <summary>
        /// 接口--副账号登录
        /// </summary>
        public void LoginViceAccount(ProtoBody_ViceAccLoginReq loginReq)
        {
            // The whole request struct is marshalled to bytes, so its layout must match the one
            // the server reads.
            byte[] loginReqBytes = ProxyDataConverter.HostTToNetBytes(loginReq);

            _proxyDispatcher.ProxyClient.SendProtoBody((int)EnumCommandCode.LoginViceAccount, loginReqBytes, 0);
        }

        /// <summary>
        /// 接口--副账号登录result
        /// </summary>
        /// <param name="protoBody"></param>
        private void LoginViceAccountResult(byte[] protoBody)
        {
            // The reply must be exactly one ProtoBody_ViceAccountLoginStatus. Any other length is
            // logged and dropped, and OnViceAccountLogin is not raised.
            int structLenByte = Marshal.SizeOf(typeof(ProtoBody_ViceAccountLoginStatus));
            if (protoBody.Length != structLenByte)
            {
                AppGlobal.Logger.Error("AccountDispatcher.LoginViceAccountResult()", new Exception("包体长度错误"));
                return;
            }

            byte[] loginStatusBytes = new byte[structLenByte];
            Array.Copy(protoBody, loginStatusBytes, structLenByte);

            ProtoBody_ViceAccountLoginStatus loginStatus =
                ProxyDataConverter.NetBytesToHostT<ProtoBody_ViceAccountLoginStatus>(loginStatusBytes);

            if (OnViceAccountLogin != null)
            {
                OnViceAccountLogin(loginStatus);
            }
        }

        /// <summary>
        /// 接口--获取副账号登录状态result
        /// </summary>
        /// <param name="protoBody"></param>
        private void GetViceAccountLoginStatusResult(byte[] protoBody)
        {
            // Same layout as the login reply. Only the event differs, which lets subscribers tell
            // a status query from a login result.
            int structLenByte = Marshal.SizeOf(typeof(ProtoBody_ViceAccountLoginStatus));
            if (protoBody.Length != structLenByte)
            {
                AppGlobal.Logger.Error("AccountDispatcher.GetViceAccountLoginStatusResult()", new Exception("包体长度错误"));
                return;
            }

            byte[] loginStatusBytes = new byte[structLenByte];
            Array.Copy(protoBody, loginStatusBytes, structLenByte);

            ProtoBody_ViceAccountLoginStatus loginStatus =
                ProxyDataConverter.NetBytesToHostT<ProtoBody_ViceAccountLoginStatus>(loginStatusBytes);

            if (OnViceAccountLoginStatus != null)
            {
                OnViceAccountLoginStatus(loginStatus);
            }
        }

        /// <summary>
        /// 接口--获取可登录的副账号列表
        /// </summary>
        public void GetViceAccountList()
        {
            // The request has an empty body. The list arrives through GetViceAccountListResult.
            byte[] bodyBytes = new byte[] { };
            _proxyDispatcher.ProxyClient.SendProtoBody((int)EnumCommandCode.GetViceAccountList, bodyBytes, 0);
        }

        /// <summary>
        /// 接口--获取可登录的副账号列表result
        /// </summary>
        /// <param name="protoBody"></param>
        private void GetViceAccountListResult(byte[] protoBody)
        {
            // Unlike the quote address reply, this one has no count prefix: the item count is the
            // body length divided by the struct size.
            int structLenByte = Marshal.SizeOf(typeof(ProtoBody_ViceAccount));
            int bodyLenByte = protoBody.Length;
            // A zero-length body also passes, since 0 is a multiple of any size. With a 60-byte
            // struct, 180 bytes gives three accounts, while 170 bytes is logged as a length error.
            if (bodyLenByte % structLenByte == 0)
            {
                byte[] bodyBytes = new byte[bodyLenByte];
                Array.Copy(protoBody, bodyBytes, bodyBytes.Length);

                List<ProtoBody_ViceAccount> list =
                    ProxyDataConverter.NetBytesToHostListT<ProtoBody_ViceAccount>(bodyBytes);

                if (OnGetViceAccountList != null)
                {
                    OnGetViceAccountList(list);
                }
            }
            else
            {
                AppGlobal.Logger.Error("AccountDispatcher.GetViceAccountListResult()", new Exception("包体长度错误"));
            }
        }
    }
}
