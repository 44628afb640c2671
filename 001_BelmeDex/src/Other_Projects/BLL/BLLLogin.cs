/*
 * Wraps the trading-side login session. Public methods build request structs and hand them to the
 * user, account and system dispatchers on BLLFactory.ProxyDispatcher. The constructor subscribes
 * private handlers to those dispatchers' reply events. Each handler converts the protocol body
 * into an entity type (User, QuoteAddressInfo, SystemNotice, AddressItem) and re-raises it through
 * this class's own events, so UI code listens here rather than on the dispatchers. Login must run
 * before ModifyPassword and LoginGetAllNotice, since those read LoginUser and the stored login
 * name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Common.Bean;
using Common.Enum;
using Common.Struct;
using Common.Util;
using Common.Util.Helper;
using Entity;

namespace BLL
{
    /// <summary>
    /// 登录业务类
    /// </summary>
    public class BLLLogin
    {
        /// <summary>
        /// Kept from Login because the reply arrives later: OnLoginResult uses both values to fill
        /// in the returned User, and LoginGetAllNotice looks up the local cache entry for this
        /// name.
        /// </summary>
        private string _loginName;
        private string _loginPwd;
        /// <summary>
        /// Opened in the constructor on a file under the System subfolder of
        /// AppGlobal.ApplicationDataPath.
        /// </summary>
        private INIFileOperator _iniFileOperator = null;//配置文件操作
        #region 事件
        /// <summary>
        /// Raised for both success and failure; subscribers must inspect the error code, because
        /// LoginUser is replaced only when it is SUCCESS.
        /// </summary>
        public event Action<EnumErrorCode> OnLogin;
        public event Action<EnumErrorCode> OnModifyPassword;
        public event Action<Dictionary<string, List<ServerInfo>>> OnServerMapChanged;
        public event Action<SystemNotice> OnNotice;
        public event Action<List<SystemNotice>> OnAllNotice;
        public event Action<List<QuoteAddressInfo>> OnQuoteAddressList;
        /// <summary>
        /// Relayed from the user dispatcher with no payload; OnLossToken below is relayed the same
        /// way.
        /// </summary>
        public event Action OnRemoteLogin;
        public event Action OnLossToken;
        #endregion

        /// <summary>
        /// Assigned only by a successful login reply and null before that, so ModifyPassword and
        /// BLLPosition.Load depend on an earlier success.
        /// </summary>
        public User LoginUser { get; set; }
        /// <summary>
        /// Filled by OnAddressResult after ReqAddress; it stays null until the system dispatcher
        /// replies.
        /// </summary>
        public AddressItem addressItem { get; set; }

        public BLLLogin()
        {
            // The path is built relative to AppGlobal.ApplicationDataPath, so it follows wherever
            // that folder points.
            string filePath = System.IO.Path.Combine(AppGlobal.ApplicationDataPath, "System\\S00001.dll");
            this._iniFileOperator = new INIFileOperator(filePath);//实例化文件操作对象
            //注册登录和修改密码应答事件
            BLLFactory.ProxyDispatcher.UserDispatcher.OnLogin += OnLoginResult;
            BLLFactory.ProxyDispatcher.UserDispatcher.OnModifyPassword += OnModifyPasswordResult;
            BLLFactory.ProxyDispatcher.UserDispatcher.OnLossToken += UserDispatcher_OnLossToken;
            BLLFactory.ProxyDispatcher.UserDispatcher.OnRemoteLogin += UserDispatcher_OnRemoteLogin;
            // Handlers are attached for the object's whole lifetime and no -= appears in this
            // class, so every BLLLogin instance created adds another set of subscribers to the
            // shared dispatchers.
            BLLFactory.ProxyDispatcher.SystemDispatcher.OnSystemNoticePush += this.OnNoticeResult;
            BLLFactory.ProxyDispatcher.SystemDispatcher.OnSystemNoticeListResult += this.OnAllNoticeResult;
            BLLFactory.ProxyDispatcher.AccountDispatcher.OnGetQuoteAddressList += this.AccountDispatcher_OnGetQuoteAddressList;
            BLLFactory.ProxyDispatcher.SystemDispatcher.OnSysAddress += this.OnAddressResult;
        }

        /// <summary>
        /// Forwards the notice only when someone has subscribed; invoking a null event would throw.
        /// </summary>
        private void UserDispatcher_OnRemoteLogin()
        {
            if (OnRemoteLogin != null)
            {
                OnRemoteLogin();
            }
        }

        private void UserDispatcher_OnLossToken()
        {
            if (OnLossToken != null)
            {
                OnLossToken();
            }
        }

        /// <summary>
        /// 获取所有服务器分组信息
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, List<ServerInfo>> GetAllServerInfos()
        {
            AppGlobal.Logger.Info("BLLLogin.GetServerListMap()：读取服务器信息");
            // Reads straight from the local server list configuration; nothing is requested from
            // the server.
            return BLL.LocalCache.ServerListConfiguration.GetAll();
        }

        /// <summary>
        /// 保存服务器分组信息
        /// </summary>
        /// <param name="serverMap"></param>
        public void SaveAllServerInfos(Dictionary<string, List<ServerInfo>> serverMap)
        {
            AppGlobal.Logger.Info("BLLLogin.SaveServerList()：保存服务器列表");
            // The map is saved before OnServerMapChanged fires, so a listener that calls
            // GetAllServerInfos in response sees the new data.
            LocalCache.ServerListConfiguration.SaveAll(serverMap);
            if (this.OnServerMapChanged != null)
            {
                this.OnServerMapChanged(serverMap);
            }
        }

        /// <summary>
        /// 交易终端登录
        /// </summary>
        /// <param name="username">用户名</param>
        /// <param name="pwd">密码</param>
        public void Login(string username, string pwd, string loginMac)
        {
            AppGlobal.Logger.Info("BLLLogin.Login()[交易登录]");
            // Credentials are stored before the request is sent, because OnLoginResult runs when
            // the asynchronous reply arrives and needs them.
            this._loginName = username;
            this._loginPwd = pwd;
            // linkType 2 marks the trading link; BLLQuote.Login sends the same request type with
            // linkType 1 for the quote link.
            ProtoBody_LoginReq loginReq = new ProtoBody_LoginReq()
            {
                szName = username,
                szPsw = pwd,
                linkType = 2,
                szLoginMac = loginMac
            };
            BLLFactory.ProxyDispatcher.UserDispatcher.Login(loginReq);
        }

        public string message { get; set; }
        /// <summary>
        /// message and the User are taken from userInfo before the error code is checked, so a
        /// non-null reply body is expected on failure as well.
        /// </summary>
        private void OnLoginResult(EnumErrorCode errorCode, ProtoBody_User userInfo)
        {
            this.message = userInfo.message;
            User user = new User(userInfo);

            if (errorCode == EnumErrorCode.SUCCESS)
            {
                AppGlobal.Logger.Info("BLLLogin.OnLoginResult()[交易登录成功]");

                // _loginName和login返回的UserName大小写可能不一致
                if (!string.IsNullOrEmpty(user.LoginName) && user.LoginName.ToUpper() == _loginName.ToUpper())
                {
                    user.LoginPwd = _loginPwd;
                }
                LoginUser = user;
            }
            else
            {
                AppGlobal.Logger.Error(string.Format("BLLLogin.OnLoginResult()[交易登录失败]:{0}", errorCode.GetDescription()));
                // On failure the proxy connection is closed before OnLogin is raised, so
                // subscribers see an already disconnected client.
                BLLFactory.ProxyDispatcher.ProxyClient.Disconnect();
            }

            if (this.OnLogin != null)
            {
                this.OnLogin(errorCode);
            }
        }

        public void GetQuoteAddressList()
        {
            BLLFactory.ProxyDispatcher.AccountDispatcher.GetQuoteAddressList();
        }

        /// <summary>
        /// Converts each protocol entry in order; an empty reply still raises OnQuoteAddressList,
        /// with an empty list.
        /// </summary>
        private void AccountDispatcher_OnGetQuoteAddressList(List<ProtoBody_QuoteAddressInfo> list)
        {
            List<QuoteAddressInfo> result = new List<QuoteAddressInfo>();
            foreach (var item in list)
            {
                result.Add(new QuoteAddressInfo(item));
            }
            if (this.OnQuoteAddressList != null)
            {
                this.OnQuoteAddressList(result);
            }
        }

        public void ModifyPassword(string oldpass, string newpass)
        {
            AppGlobal.Logger.Info("BLLLogin.ModifyPassword()：修改密码");
            // Declaring without new and then setting fields works because ProtoBody_ModifyPassReq
            // is a struct; UserID comes from LoginUser, which must already be set.
            ProtoBody_ModifyPassReq modifyPassword;
            modifyPassword.UserID = this.LoginUser.UserID;
            modifyPassword.oldPass = oldpass;
            modifyPassword.newPass = newpass;
            BLLFactory.ProxyDispatcher.UserDispatcher.ModifyPassword(modifyPassword);
        }

        private void OnModifyPasswordResult(EnumErrorCode errorcode)
        {
            AppGlobal.Logger.Info(string.Format("BLLLogin.OnModifyPasswordResult()：修改密码回报,{0}", errorcode.GetDescription()));
            if (this.OnModifyPassword != null)
            {
                this.OnModifyPassword(errorcode);
            }
        }

        /// <summary>
        /// Single pushed notices are forwarded with no error check, unlike the list reply handled
        /// in OnAllNoticeResult.
        /// </summary>
        private void OnNoticeResult(ProtoBody_SystemNoticeExt systemNotice)
        {
            AppGlobal.Logger.Info(string.Format("BLLLogin.OnNoticeResult()：系统公告回报"));
            var notice = new SystemNotice(systemNotice);
            if (this.OnNotice != null)
            {
                this.OnNotice(notice);
            }
        }

        //登录获取所有系统公告
        public void LoginGetAllNotice()
        {
            // Needs a prior Login, since the cache is keyed by _loginName. The cached last-login
            // time is parsed with Convert.ToDateTime and passed as the start of the notice-list
            // request.
            DateTime time = Convert.ToDateTime(LocalCache.LoginUserLocalCache.GetCache(_loginName).lastLoginTime);
            BLLFactory.ProxyDispatcher.SystemDispatcher.ReqSystemNoticeList(time);
        }

        private void OnAllNoticeResult(EnumErrorCode errorCode, List<ProtoBody_SystemNoticeExt> items)
        {
            AppGlobal.Logger.Info(string.Format("BLLLogin.OnAllNoticeResult()：登录获取所有未系统公告回报,{0}", errorCode.GetDescription()));
            var list = new List<SystemNotice>();
            foreach (var notice in items)
            {
                SystemNotice no = new SystemNotice(notice);
                list.Add(no);
            }
            // The list is always built, but OnAllNotice fires only on SUCCESS; for any other code,
            // subscribers hear nothing.
            if ((errorCode == EnumErrorCode.SUCCESS) && (this.OnAllNotice != null))
            {
                this.OnAllNotice(list);
            }
        }

        #region 连接地址查询
        public void ReqAddress()
        {
            AppGlobal.Logger.Info("BLLLogin.ReqAddress()[请求链接地址]");
            // The reply is handled by OnAddressResult, not returned here.
            BLLFactory.ProxyDispatcher.SystemDispatcher.reqLinkAddress();
        }

        private void OnAddressResult(ProtoBody_Address address)
        {
            // Only stores the address and raises no event, so callers read addressItem after the
            // reply has come in.
            this.addressItem = new AddressItem(address);
        }
        #endregion
    }
}
