/*
 * Sends shout-order and show-trade subscriptions, shout orders and trading-hall queries through
 * the proxy client, and raises events for the server's replies. Dispatch switches on the package's
 * command code and passes the body to one result method. Subscription replies must be a lone
 * 4-byte error code. Shout-order and show-trade bodies must equal the marshalled size of their
 * struct and are reported with ERR_NOERROR. The two user-list queries each feed their own lazily
 * created ListDataReceiveHelper, whose OnShoutAndShowUserResult supplies the type value and list
 * passed to the public events. Wrong-length bodies are logged; unknown codes are ignored.
 */
using Common;
using Common.Enum;
using Common.Struct;
using Common.Util;
using ServiceController.Helper;
using ServiceProxy;
using System;
using System.Collections.Generic;

namespace ServiceController.Dispatcher
{
    /// <summary>
    /// Implements IDispatcher; all requests go out through the ProxyClient of the ProxyDispatcher
    /// captured in the constructor.
    /// </summary>
    public class ShoutAndShowDispatcher : IDispatcher
    {
        /// <summary>
        /// One helper per query, so replies to the trading-hall query and to the own-subscription
        /// query never pass through the same helper.
        /// </summary>
        private ListDataReceiveHelper<ProtoBody_ShoutAndShowUser> _allShoutAndShowUserHelper;
        private ListDataReceiveHelper<ProtoBody_ShoutAndShowUser> _shoutAndShowUserHelper;
        private ProxyDispatcher _proxyDispatcher;
        /// <summary>
        /// Raised with the error code decoded from a 4-byte subscribe-shout-order reply.
        /// </summary>
        public event CustomDelegates.OnSimpleResultHandler OnSubscribeShoutOrder;
        public event CustomDelegates.OnSimpleResultHandler OnSubscribeShowTrade;
        /// <summary>
        /// Raised with ERR_NOERROR and the decoded struct whenever a correctly sized shout-order
        /// body arrives.
        /// </summary>
        public event CustomDelegates.OnCommonResultHandler<ProtoBody_ShoutOrder> OnShoutOrder;
        public event CustomDelegates.OnCommonResultHandler<ProtoBody_ShoutTradeInfo> OnShowTrade;
        /// <summary>
        /// Raised with the type value and user list that the trading-hall helper reports.
        /// </summary>
        public event CustomDelegates.OnShoutAndShowUserHandler<ProtoBody_ShoutAndShowUser> OnQueryAllShoutAndShowUser;
        public event CustomDelegates.OnShoutAndShowUserHandler<ProtoBody_ShoutAndShowUser> OnQueryOwnRegisterUser;


        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="proxyDispatcher"></param>
        public ShoutAndShowDispatcher(ProxyDispatcher proxyDispatcher)
        {
            _proxyDispatcher = proxyDispatcher;
        }

        /// <summary>
        /// Routes each reply by its command code; the request methods send under these same codes,
        /// so each reply reaches its decoder. Codes without a case return silently.
        /// </summary>
        public void Dispatch(Package package)
        {
            byte[] protoBody = package.Body;
            switch ((EnumCommandCode)package.CommandCode)
            {
                case EnumCommandCode.QueryAllShoutAndShowUser: this.QueryAllShoutAndShowUserResult(protoBody); break;
                case EnumCommandCode.SubscribeShoutOrder: this.SubscribeShoutOrderResult(protoBody); break;
                case EnumCommandCode.SubscribeShowTrade: this.SubscribeShowTradeResult(protoBody); break;
                case EnumCommandCode.ShoutOrder: this.ShoutOrderResult(protoBody); break;
                case EnumCommandCode.ShowTrade: this.ShowTradeResult(protoBody); break;
                case EnumCommandCode.QueryOwnRegisterUser: this.QueryOwnRegisterUserResult(protoBody); break;


                default: return;
            }
        }

        /// <summary>
        /// 订阅喊单
        /// </summary>
        /// <param name="userIds"></param>
        public void SubscribeShoutOrder(List<int> userIds)
        {
            // The user ids are sent as a list of integers converted by the shared converter.
            byte[] netData = Common.DataConverter.ProxyDataConverter.HostListInt32ToNetBytes(userIds);
            _proxyDispatcher.ProxyClient.SendProtoBody((int)EnumCommandCode.SubscribeShoutOrder, netData, 0);
        }

        /// <summary>
        /// 订阅喊单回报
        /// </summary>
        /// <param name="protoBody"></param>
        private void SubscribeShoutOrderResult(byte[] protoBody)
        {
            // Only a lone 4-byte error code is valid; its value is passed to the event unchanged,
            // and any other length is logged instead.
            if (protoBody.Length == 4) // ProtoBody_None
            {
                byte[] errCodeBuffer = new byte[4];
                Array.Copy(protoBody, errCodeBuffer, 4);
                EnumErrorCode errorCode = (EnumErrorCode)Common.DataConverter.ProxyDataConverter.NetBytesToHostInt32(errCodeBuffer);
                if (OnSubscribeShoutOrder != null)
                    OnSubscribeShoutOrder(errorCode);
            }
            else
            {
                AppGlobal.Logger.Error("ShoutAndShowDispatcher.SubscribeShoutOrderResult()", new Exception("订阅喊单回报，包体长度不对"));
            }
        }

        /// <summary>
        /// 订阅晒单
        /// </summary>
        public void SubscribeShowTrade(List<ProtoBody_SubscribeShowTradeReq> reqlist)
        {
            // Each subscription request is a struct, and the whole list is converted into one
            // body.
            byte[] netData = Common.DataConverter.ProxyDataConverter.HostListTToNetBytes(reqlist);
            _proxyDispatcher.ProxyClient.SendProtoBody((int)EnumCommandCode.SubscribeShowTrade, netData, 0);
        }

        /// <summary>
        /// 订阅晒单回报
        /// </summary>
        /// <param name="protoBody"></param>
        private void SubscribeShowTradeResult(byte[] protoBody)
        {
            // Same rule as the shout-order subscription reply: exactly four bytes, otherwise the
            // body is logged.
            if (protoBody.Length == 4) // ProtoBody_None
            {
                byte[] errCodeBuffer = new byte[4];
                Array.Copy(protoBody, errCodeBuffer, 4);
                EnumErrorCode errorCode = (EnumErrorCode)Common.DataConverter.ProxyDataConverter.NetBytesToHostInt32(errCodeBuffer);
                if (OnSubscribeShowTrade != null)
                    OnSubscribeShowTrade(errorCode);
            }
            else
            {
                AppGlobal.Logger.Error("ShoutAndShowDispatcher.SubscribeShowTradeResult()", new Exception("订阅晒单回报，包体长度不对"));
            }
        }

        /// <summary>
        /// 喊单
        /// </summary>
        public void ShoutOrder(ProtoBody_ShoutOrder shoutOrder)
        {
            // The shout order struct is converted and sent under ShoutOrder, the same code
            // Dispatch uses for incoming shout-order bodies.
            byte[] netData = Common.DataConverter.ProxyDataConverter.HostTToNetBytes(shoutOrder);
            _proxyDispatcher.ProxyClient.SendProtoBody((int)EnumCommandCode.ShoutOrder, netData, 0);
        }

        /// <summary>
        /// 喊单回报
        /// </summary>
        /// <param name="protoBody"></param>
        private void ShoutOrderResult(byte[] protoBody)
        {
            // The body must be exactly the marshalled size of ProtoBody_ShoutOrder. It holds no
            // error code, so the event always receives ERR_NOERROR.
            if (protoBody.Length == System.Runtime.InteropServices.Marshal.SizeOf(typeof(ProtoBody_ShoutOrder))) 
            {
                ProtoBody_ShoutOrder shoutOrder = Common.DataConverter.ProxyDataConverter.NetBytesToHostT<ProtoBody_ShoutOrder>(protoBody);
                if (OnShoutOrder != null)
                    OnShoutOrder(EnumErrorCode.ERR_NOERROR, shoutOrder);
            }
            else
            {
                AppGlobal.Logger.Error("ShoutAndShowDispatcher.ShoutOrderResult()", new Exception("喊单回报，包体长度不对"));
            }
        }
        /// <summary>
        /// 查询交易大厅 type:0-喊单类型 1-直播类型
        /// </summary>
        ///<param name="type"></param>
        public void QueryAllShoutAndShowUser(int type)
        {
            // The type is the whole request body, sent as a single 4-byte integer.
            byte[] netBuffer = Common.DataConverter.ProxyDataConverter.HostInt32ToNetBytes(type);
            this._proxyDispatcher.ProxyClient.SendProtoBody((int)EnumCommandCode.QueryAllShoutAndShowUser, netBuffer, 0);
        }
        /// <summary>
        ///  查询交易大厅回报
        /// </summary>
        /// <param name="protoBody"></param>
        public void QueryAllShoutAndShowUserResult(byte[] protoBody)
        {
            // Created on the first reply and kept, so only one handler is ever subscribed to this
            // helper.
            if (_allShoutAndShowUserHelper == null)
            {
                _allShoutAndShowUserHelper = new ListDataReceiveHelper<ProtoBody_ShoutAndShowUser>();
                _allShoutAndShowUserHelper.OnShoutAndShowUserResult += new CustomDelegates.OnShoutAndShowUserHandler<ProtoBody_ShoutAndShowUser>(_AllShoutAndShowUserHelper_OnResult);
            }
            // This helper reports through OnShoutAndShowUserResult, the only event subscribed
            // above, rather than through OnResult.
            _allShoutAndShowUserHelper.ReceiveWithSendFlag3(protoBody);
        }

        /// <summary>
        /// Forwards the type and list to OnQueryAllShoutAndShowUser if anyone is listening.
        /// </summary>
        void _AllShoutAndShowUserHelper_OnResult(int type, List<ProtoBody_ShoutAndShowUser> list)
        {
            if (OnQueryAllShoutAndShowUser != null)
                OnQueryAllShoutAndShowUser(type, list);
        }
        /// <summary>
        /// 查询自己订阅的喊单和晒单
        /// </summary>
        /// <param name="type"></param>
        public void QueryOwnRegisterUser(int type)
        {
            // Like the trading-hall query, the type is sent as a 4-byte integer, but under
            // QueryOwnRegisterUser.
            byte[] netBuffer = Common.DataConverter.ProxyDataConverter.HostInt32ToNetBytes(type);
            this._proxyDispatcher.ProxyClient.SendProtoBody((int)EnumCommandCode.QueryOwnRegisterUser, netBuffer, 0);
        }
        /// <summary>
        /// 查询自己订阅的喊单和晒单回报
        /// </summary>
        /// <param name="protoBody"></param>
        public void QueryOwnRegisterUserResult(byte[] protoBody)
        {
            // Uses its own helper, separate from the trading-hall one, created lazily with a
            // single handler.
            if (_shoutAndShowUserHelper == null)
            {
                _shoutAndShowUserHelper = new ListDataReceiveHelper<ProtoBody_ShoutAndShowUser>();
                _shoutAndShowUserHelper.OnShoutAndShowUserResult += new CustomDelegates.OnShoutAndShowUserHandler<ProtoBody_ShoutAndShowUser>(_OwnRegisterUserHelper_OnResult);
            }
            _shoutAndShowUserHelper.ReceiveWithSendFlag3(protoBody);
        }

        /// <summary>
        /// Forwards the type and list to OnQueryOwnRegisterUser if anyone is listening.
        /// </summary>
        void _OwnRegisterUserHelper_OnResult(int type, List<ProtoBody_ShoutAndShowUser> list)
        {
            if (OnQueryOwnRegisterUser != null)
                OnQueryOwnRegisterUser(type, list);
        }
        /// <summary>
        /// 晒单回报
        /// </summary>
        /// <param name="protoBody"></param>
        public void ShowTradeResult(byte[] protoBody)
        {
            // Requires exactly the marshalled size of ProtoBody_ShoutTradeInfo; a match is
            // reported with ERR_NOERROR, and any other length is logged.
            if (protoBody.Length == System.Runtime.InteropServices.Marshal.SizeOf(typeof(ProtoBody_ShoutTradeInfo)))
            {
                ProtoBody_ShoutTradeInfo info = Common.DataConverter.ProxyDataConverter.NetBytesToHostT<ProtoBody_ShoutTradeInfo>(protoBody);
                if (OnShowTrade != null)
                    OnShowTrade(EnumErrorCode.ERR_NOERROR, info);
            }
            else
            {
                AppGlobal.Logger.Error("ShoutAndShowDispatcher.ShowTradeResult()", new Exception("晒单回报，包体长度不对"));
            }
        }
    }
}
