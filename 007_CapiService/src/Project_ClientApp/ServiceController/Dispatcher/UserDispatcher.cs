/*
 * Routes user-related packages from the communication layer to handlers chosen by command code,
 * and sends user requests through the proxy dispatcher's client. Each outgoing request is turned
 * into network-order bytes and sent with its command code. Login takes two steps: a successful
 * login reply triggers a user info request, and the user info reply raises OnLogin with the user's
 * data. Login, password and user info replies are JSON, while commission and whitelist replies are
 * binary: a 4-byte user id followed by packed records. Results reach callers only through the
 * public events.
 */
using Common.DataConverter;
using Common.Enum;
using Common.Model;
using Common.Struct;
using Common.Util;
using Newtonsoft.Json;
using ServiceController.Helper;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Json;
using ServiceProxy;
using System.IO;

namespace ServiceController.Dispatcher
{
    /// <summary>
    /// Each instance holds one proxy dispatcher, and every request it sends goes through that
    /// dispatcher's ProxyClient.
    /// </summary>
    public class UserDispatcher : IDispatcher
    {
        /// <summary>
        /// Set only in the constructor, and read by every send method, so the proxy dispatcher must
        /// already be in place before any request is sent.
        /// </summary>
        private ProxyDispatcher _proxyDispatcher;

        #region 外部通知委托

        /// <summary>
        /// 请求登录回报/推送委托
        /// </summary>
        /// <param name="error">系统返回错误信息</param>
        /// <param name="user">用户信息</param>
        public event Action<EnumErrorCode, ProtoBody_User> OnLogin;

        /// <summary>
        /// 修改密码回报
        /// </summary>
        /// <param name="error">系统返回错误信息</param>
        public event Action<EnumErrorCode> OnModifyPassword;

        /// <summary>
        /// 心跳回报
        /// </summary>
        public event Action OnHeartBeat;

        /// <summary>
        /// 请求用户信息回报
        /// </summary>
        /// <param name="error">系统返回错误信息</param>
        /// <param name="user">用户信息</param>
        public event Action<EnumErrorCode, ProtoBody_User> OnGetUserInfo;

        /// <summary>
        /// 获取用户佣金配置列表回报/推送
        /// </summary>
        public event Action<int, List<ProtoBody_UserCommisionSetting>> OnGetUserCommisionSetting;

        /// <summary>
        /// 获取用户交易合约白名单回报/推送
        /// </summary>
        public event Action<int, List<int>> OnGetUserInstrumentWhiteList;

        /// <summary>
        /// 远程登录通知
        /// </summary>
        public event Action OnRemoteLogin;

        /// <summary>
        /// 丢失Token通知
        /// </summary>
        public event Action OnLossToken;

        #endregion

        public UserDispatcher(ProxyDispatcher proxyDispatcher)
        {
            _proxyDispatcher = proxyDispatcher;
        }

        /// <summary>
        /// 通讯层分发包体
        /// </summary>
        /// <param name="package"></param>
        public void Dispatch(Package package)
        {
            // The body is passed unchanged to the handler; any command code not listed below is
            // ignored without logging.
            byte[] protoBody = package.Body;
            // Replies arrive under the same codes as their requests (LoginReq, UserInfoReq and so
            // on), so one enum value identifies both a request and its reply.
            switch ((EnumCommandCode)package.CommandCode)
            {
                case EnumCommandCode.LoginReq:
                    LoginResult(protoBody);
                    break;

                case EnumCommandCode.ModifyPassReq:
                    ModifyPasswordResult(protoBody);
                    break;

                case EnumCommandCode.HeartBeatReq:
                    HeartBeatResult(protoBody);
                    break;

                case EnumCommandCode.UserInfoReq:
                    GetUserInfoResult(protoBody);
                    break;

                case EnumCommandCode.UserCommisionSettingReq:
                    GetUserCommisionSettingResult(protoBody);
                    break;

                case EnumCommandCode.UserInstrumentWhiteListReq:
                    GetUserInstrumentWhiteListResult(protoBody);
                    break;

                // These two notifications use no body; their handlers only raise events.
                case EnumCommandCode.onLossToken:
                    LossToken();
                    break;
                case EnumCommandCode.onRemoteLogin:
                    RemoteLogin();
                    break;
            }
        }

        /// <summary>
        /// 用户登陆请求
        /// </summary>
        /// <param name="loginReq"></param>
        public void Login(ProtoBody_LoginReq loginReq)
        {            
            // The request struct is converted to network byte order before sending; every send in
            // this class passes 0 as the last argument.
            byte[] protoBody = ProxyDataConverter.HostTToNetBytes<ProtoBody_LoginReq>(loginReq);
            _proxyDispatcher.ProxyClient.SendProtoBody((UInt32)EnumCommandCode.LoginReq, protoBody,0);
        }

        /// <summary>
        /// 用户登陆回报
        /// </summary>
        /// <param name="protoBody"></param>
        private void LoginResult(byte[] protoBody)
        {
            // The reply is parsed as JSON into ResponseBase.
            ResponseBase response = JsonHelper.GetObject<ResponseBase>(protoBody);
            // With no OnLogin subscriber the reply is dropped entirely, and the follow-up user
            // info request is never sent.
            if (response != null && OnLogin != null)
            {
                ProtoBody_User user = new ProtoBody_User() { message = response.header.errorMsg };
                // Header code "0" means login succeeded, but success is not reported here; OnLogin
                // fires later from GetUserInfoResult once the user info reply arrives.
                if (response.header.code == "0")
                {
                    // An empty query condition is sent.
                    GetUserInfo(new ProtoBody_UserQueryCondition());       
                }
                else
                {
                    // The failure carries the server's error message in user.message, with all
                    // other user fields left at their defaults.
                    OnLogin(EnumErrorCode.LoginFailed, user);
                }
            }
        }

        /// <summary>
        /// 用户修改密码
        /// </summary>
        /// <param name="req"></param>
        public void ModifyPassword(ProtoBody_ModifyPassReq req)
        {
            byte[] protoBody = ProxyDataConverter.HostTToNetBytes<ProtoBody_ModifyPassReq>(req);
            _proxyDispatcher.ProxyClient.SendProtoBody((UInt32)EnumCommandCode.ModifyPassReq, protoBody, 0);
        }

        /// <summary>
        /// 修改密码回报
        /// </summary>
        /// <param name="protoBody"></param>
        private void ModifyPasswordResult(byte[] protoBody)
        {
            // Unlike the login reply, this one is decoded with DataContractJsonSerializer.
            MemoryStream ms = new MemoryStream(protoBody);
            DataContractJsonSerializer ds = new DataContractJsonSerializer(typeof(ResponseBase));
            ResponseBase response = (ResponseBase)ds.ReadObject(ms);
            if (response != null && OnModifyPassword != null)
            {
                // Success depends on errorMsg exactly matching a fixed text, not on the header
                // code, so any other message maps to ModifyPasswordFailed.
                OnModifyPassword(response.header.errorMsg == "成功" ? EnumErrorCode.ERR_NOERROR : EnumErrorCode.ModifyPasswordFailed);
            }
        }

        /// <summary>
        /// 心跳
        /// </summary>
        public bool HeartBeat()
        {
            // Sends an empty body and returns the send result, so a caller can see whether the
            // heartbeat went out.
            return _proxyDispatcher.ProxyClient.SendProtoBody((UInt32)EnumCommandCode.HeartBeatReq, new byte[0],0);
        }

        /// <summary>
        /// 心跳回报
        /// </summary>
        private void HeartBeatResult(byte[] protoBody)
        {
            // The reply body is not read; only its arrival is reported.
            if (OnHeartBeat != null)
            {
                OnHeartBeat();
            }
        }

        #region 用户信息
        
        /// <summary>
        /// 获取用户信息
        /// </summary>
        /// <param name="req"></param>
        public void GetUserInfo(ProtoBody_UserQueryCondition req)
        {
            // Built the same way as the login request. The reply is handled by GetUserInfoResult,
            // which completes a login.
            byte[] protoBody = ProxyDataConverter.HostTToNetBytes<ProtoBody_UserQueryCondition>(req);
            _proxyDispatcher.ProxyClient.SendProtoBody((UInt32)EnumCommandCode.UserInfoReq, protoBody,0);
        }

        /// <summary>
        /// 获取用户信息回报
        /// </summary>
        /// <param name="protoBody"></param>
        private void GetUserInfoResult(byte[] protoBody)
        {
            MemoryStream ms = new MemoryStream(protoBody);
            DataContractJsonSerializer ds = new DataContractJsonSerializer(typeof(ResponseUser));
            ResponseUser response = (ResponseUser)ds.ReadObject(ms);
            // A null response, a non-"0" code or missing data all report LoginFailed through
            // OnLogin, because this reply finishes the login sequence and does not raise
            // OnGetUserInfo.
            if (response == null || response.header.code != "0" || response.data == null)
            {
                // The message is null when the response itself is null, and the header's error
                // message otherwise.
                OnLogin(EnumErrorCode.LoginFailed, new ProtoBody_User() { message = response == null ? null : response.header.errorMsg });
                return;
            }
            // Copies the reply data into a ProtoBody_User under different field names; for
            // example, cordon becomes lineWarning.
            OnLogin(EnumErrorCode.ERR_NOERROR, new ProtoBody_User()
            {
                userID = response.data.userId,
                szAccountName = response.data.realName,
                szLoginName = response.data.loginName,
                szPhone = response.data.idCard,
                lineWarning = response.data.cordon,
                rechargeMoney = response.data.rechargeMoney,
                drawMoney = response.data.drawMoney,
                profitLoss = response.data.profitLoss,
                serviceCharge = response.data.serviceCharge
            });
        }

        #endregion

        #region 用户佣金配置

        /// <summary>
        /// 获取用户佣金配置列表
        /// </summary>
        public void GetUserCommisionSetting(int userId)
        {
            // The request body is only the 4-byte user id in network order.
            byte[] protoBody = ProxyDataConverter.HostInt32ToNetBytes(userId);
            _proxyDispatcher.ProxyClient.SendProtoBody((UInt32)EnumCommandCode.UserCommisionSettingReq, protoBody,0);
        }

        /// <summary>
        /// 获取用户佣金配置列表回报/推送
        /// </summary>
        /// <param name="protoBody"></param>
        private void GetUserCommisionSettingResult(byte[] protoBody)
        {
            // This is the marshalled size of one record. The reply holds a 4-byte user id followed
            // by whole records placed back to back.
            int structLeng = Marshal.SizeOf(typeof(ProtoBody_UserCommisionSetting));
            // With a 16-byte record, a 36-byte body passes because 32 % 16 == 0, giving two
            // records; a 30-byte body leaves 26 % 16 = 10, so it is logged and dropped.
            if ((protoBody.Length - 4) % structLeng != 0)
            {
                AppGlobal.Logger.Error("UserDispatcher.GetUserCommisionSettingResult()", new Exception("包体长度错误"));
                return;
            }

            byte[] userIDBytes = new byte[4];
            Array.Copy(protoBody, userIDBytes, 4);
            // The first 4 bytes are converted back from network to host order.
            int userId = ProxyDataConverter.NetBytesToHostInt32(userIDBytes);

            // The bytes after the user id are copied into their own array, so the converter sees
            // only record bytes; a 4-byte body leaves zero record bytes.
            byte[] _protoBody = new byte[protoBody.Length - 4];
            Array.Copy(protoBody, 4, _protoBody, 0, _protoBody.Length);

            // The converter splits the bytes into records of the marshalled struct size.
            List<ProtoBody_UserCommisionSetting> list = ProxyDataConverter.NetBytesToHostListT<ProtoBody_UserCommisionSetting>(_protoBody);

            if (OnGetUserCommisionSetting != null)
            {
                OnGetUserCommisionSetting(userId, list);
            }
        }


        #endregion

        #region 用户交易合约白名单

        /// <summary>
        /// 获取用户交易合约白名单
        /// </summary>
        public void GetUserInstrumentWhiteList(int userId)
        {
            byte[] protoBody = ProxyDataConverter.HostInt32ToNetBytes(userId);
            _proxyDispatcher.ProxyClient.SendProtoBody((UInt32)EnumCommandCode.UserInstrumentWhiteListReq, protoBody,0);
        }

        /// <summary>
        /// 用户交易合约白名单回报
        /// </summary>
        /// <param name="protoBody"></param>
        private void GetUserInstrumentWhiteListResult(byte[] protoBody)
        {
            // The body must hold the user id and whole 4-byte ints. For example, 12 bytes gives a
            // user id and two instrument ids, while 10 bytes is rejected.
            if (protoBody.Length < 4 || protoBody.Length % 4 != 0)
            {
                AppGlobal.Logger.Error("UserInfoDispatcher.GetUserInstrumentWhiteListResult()", new Exception("请求用户交易合约白名单列表回报，包体长度不对"));
                return;
            }
            byte[] userIdBytes = new byte[4];
            Array.Copy(protoBody, 0, userIdBytes, 0,4);
            int userId = ProxyDataConverter.NetBytesToHostInt32(userIdBytes);
            byte[] _protobody = new byte[protoBody.Length - 4];
            Array.Copy(protoBody, 4, _protobody, 0, protoBody.Length-4);

            // Each following 4-byte group becomes one host-order int in the list.
            List<int> list = ProxyDataConverter.NetBytesToHostListInt32(_protobody);
            if (OnGetUserInstrumentWhiteList != null)
            {
                OnGetUserInstrumentWhiteList(userId,list);
            }
        }

        #endregion

        #region 远程登录
        
        /// <summary>
        /// 远程登录通知
        /// </summary>
        public void RemoteLogin()
        {
            // This method is public and is also called by Dispatch for onRemoteLogin; it only
            // raises the event and changes no state.
            if (OnRemoteLogin != null)
            {
                OnRemoteLogin();
            }
        }

        /// <summary>
        /// 丢失Token通知
        /// </summary>
        public void LossToken()
        {
            // Called by Dispatch for onLossToken, this method likewise only forwards the notice to
            // subscribers.
            if (OnLossToken != null)
            {
                OnLossToken();
            }
        }
        #endregion
    }
}
