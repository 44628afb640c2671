/*
 * Routes user-related packages by command code to handlers that decode their bodies and raise
 * events: login result, payment change, heartbeat, lost token, remote login, and
 * order-confirmation and trade-deal notices. Unlike QuoteDispatcher it has no queue or thread of
 * its own, so each handler runs on whichever thread calls Dispatch. Login and heartbeat requests
 * are sent through the ProxyClient of the ProxyDispatcher passed to the constructor.
 */
using System;
using Common.Enum;
using ServiceProxy;
using Common.Struct;
using System.Runtime.Serialization.Json;
using System.IO;
using ServiceController.Helper;
using Common.Util;
using Common.DataConverter;
using Common.Model;
using Core.Dto;
using Core.Model;

namespace ServiceController.Dispatcher
{
    public class UserDispatcher : IDispatcher
    {
        ProxyDispatcher _proxyDispatcher;
        public UserDispatcher(ProxyDispatcher proxyDispatcher)
        {
            this._proxyDispatcher = proxyDispatcher;
        }

        /// <summary>
        /// 对用户相关事件的分派
        /// </summary>
        public void Dispatch(Package package)
        {
            int commandCode = package.CommandCode;
            byte[] protoBody = package.Body;

            
            // Codes not listed here fall through to the default case and are ignored.
            switch ((EnumCommandCode)commandCode)
            {
                case EnumCommandCode.NETCMD_LOGIN:
                    LoginResult(protoBody);
                    break;
                case EnumCommandCode.PAY_CHANGE:
                    PayIndexChangeResult(protoBody);
                    break;
                case EnumCommandCode.NETCMD_HEARTBEAT:
                    HeartBeatResult(protoBody);
                    break;
                case EnumCommandCode.LOSS_TOKEN:
                    this.LossToken();
                    break;
                case EnumCommandCode.REMOTE_LOGIN:
                    this.RemoteLogin();
                    break;
                case EnumCommandCode.GetOrderCharge_Notice:
                    Console.WriteLine("GetOrderCharge_Notice cmd 59");
                    // Order confirmations and trade deals share one handler and are told apart by
                    // the type argument: 1 for confirmations, 2 for deals.
                    GetOrderChargeNotice(protoBody, 1);
                    break;
                case EnumCommandCode.NETCMD_TRADEDEAL:
                    Console.WriteLine("NETCMD_TRADEDEAL cmd 61");
                    GetOrderChargeNotice(protoBody, 2);
                    break;
                default:
                    break;
            }
        }

        #region 请求
        /// <summary>
        /// 登录请求
        /// </summary>
        /// <param name="loginReq"></param>
        public void Login(ProtoBody_LoginReq loginReq)
        {
            byte[] protoBody = ProxyDataConverter.HostTToNetBytes<ProtoBody_LoginReq>(loginReq);
            // The login request is sent with command code 66049 and sequence number 0.
            _proxyDispatcher.ProxyClient.SendProtoBody(66049, protoBody, 0);
        }

        #endregion

        #region 事件
        /// <summary>
        /// 登录完成后调用
        /// </summary>
        public event Action<EnumErrorCode,ProtoBody_User> OnLogin;

        /// <summary>
        /// 登录返回消息处理
        /// </summary>
        /// <param name="protoBody"></param>
        private void LoginResult(byte[] protoBody)
        {
            // If JsonHelper returns null, no event is raised. Success is reported only when
            // header.code is exactly the string "0", and header.errorMsg is passed through
            // user.message in both the success and the failure case.
            ResponseBase resp = JsonHelper.GetObject<ResponseBase>(protoBody);
            if (resp != null)
            {
                if (this.OnLogin != null)
                {
                    ProtoBody_User user = new ProtoBody_User();
                    user.message = resp.header.errorMsg;
                    if (resp.header.code == "0")
                    {
                        this.OnLogin(EnumErrorCode.ERR_NOERROR, user);
                    }
                    else
                    {
                        this.OnLogin(EnumErrorCode.ERR_LOGIN_FAIL, user);
                    }                                        
                }
            }            
        }

        #endregion

        #region 心跳
        public event Action OnHeartBeat;

        /// <summary>
        /// 心跳
        /// </summary>
        public bool HeartBeat()
        {
            // This sends an empty body with code 66302, the same code and body that
            // QuoteDispatcher.HeartBeat uses.
            return _proxyDispatcher.ProxyClient.SendProtoBody(66302, new byte[0], 0);
        }

        /// <summary>
        /// 心跳返回消息处理
        /// </summary>
        /// <param name="protoBody"></param>
        private void HeartBeatResult(byte[] protoBody)
        {
            if (this.OnHeartBeat != null)
            {
                this.OnHeartBeat();
            }
        }
        #endregion

        #region 异地登录
        public event Action OnRemoteLogin;
        /// <summary>
        /// 异地登录通知处理
        /// </summary>
        public void RemoteLogin()
        {
            // Both notifications carry no body; the handlers only forward them to subscribers.
            if (this.OnRemoteLogin != null)
            {
                this.OnRemoteLogin();
            }
        }

        public event Action OnLossToken;
        /// <summary>
        /// 掉线通知处理
        /// </summary>
        public void LossToken()
        {
            if (this.OnLossToken != null)
            {
                this.OnLossToken();
            }
        }
        #endregion

        #region 支付方式改变
        //支付方式--新
        public event Action<EnumErrorCode, UserDto> OnPayIndexChange;


        /// <summary>
        /// 支付方式改变返回消息处理  --新
        /// </summary>
        /// <param name="protoBody"></param>
        private void PayIndexChangeResult(byte[] protoBody)
        {
            // Deserialization here is not wrapped in a try, so a malformed body throws out of
            // Dispatch to its caller.
            MemoryStream stream = new MemoryStream(protoBody);
            DataContractJsonSerializer defaultSerializer = new DataContractJsonSerializer(typeof(Core.Model.Resp<UserDto>));
            Core.Model.Resp<UserDto> rep = (Core.Model.Resp<UserDto>)defaultSerializer.ReadObject(stream);
            OnPayIndexChange(EnumErrorCode.ERR_NOERROR, rep.Data);
        }
        #endregion

        #region 委托成交回报

        public event CustomDelegates.SingleDataHandler<ResponseTrade> OnTradeNotice;

        public event Action<int> OnGetOrderChargeNotice;

        /// <summary>
        /// The trade is decoded only when OnTradeNotice has subscribers. Type-1 notices that have
        /// no reservePrice, or that have isOver equal to 4, are not forwarded. Type 2 always
        /// reaches OnGetOrderChargeNotice, even if decoding failed.
        /// </summary>
        private void GetOrderChargeNotice(byte[] protoBody, int type)
        {
            ResponseTrade trade = null;
            try
            {
                if (OnTradeNotice != null)
                {
                    MemoryStream stream = new MemoryStream(protoBody);
                    DataContractJsonSerializer defaultSerializer = new DataContractJsonSerializer(typeof(ResponseTrade));
                    trade = (ResponseTrade)defaultSerializer.ReadObject(stream);
                    // The type is written into the decoded data so that subscribers can tell a
                    // confirmation from a deal.
                    trade.data.type = type;
                    //委托确认
                    if (type == 1 && !trade.data.reservePrice.HasValue)
                    {
                        // Returning from inside the try leaves the whole method, so
                        // OnGetOrderChargeNotice is not raised for this notice either.
                        return;
                    }
                    //类型是委托确认，并且条件单状态为触发后废除
                    if (type == 1 && trade.data.isOver == 4)
                    {
                        return;
                    }
                    OnTradeNotice(trade);
                }
            }
            catch { };
            // For type 1, trade is still null when OnTradeNotice has no subscribers or decoding
            // failed, so in those cases the charge notice is skipped; type 2 is raised regardless.
            if (OnGetOrderChargeNotice != null)
            {
                //委托确认
                if (type == 1 && (trade == null || trade.data == null || !trade.data.reservePrice.HasValue))
                {
                    return;
                }
                OnGetOrderChargeNotice(type);
            }
        }
        #endregion
    }
}
