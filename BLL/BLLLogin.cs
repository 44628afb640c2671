/*
 * Handles trading login and account-level notifications. Login records the typed name and password
 * and sends a request through the user dispatcher, and the reply arrives at OnLoginResult. On
 * success, OnLoginResult enriches the user through an HTTP call that uses the session token, keeps
 * the password only when the names match, and stores LoginUser. OnLogin is raised for either
 * outcome. The constructor subscribes to dispatcher events for login results, token loss, remote
 * login and paid-day changes and re-raises them as this class's events. Server lists, quote
 * addresses and password changes go through configuration and HTTP instead.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Configuration;
using Common.Enum;
using Common.Struct;
using Common.Util;
using Core.Model;
using Core.Setting;
using Entity;
using ELREVIA;
using Newtonsoft.Json;
using Core.Dto;
using Newtonsoft.Json.Linq;
using Core.Service;
using BLL.LocalCache;


namespace BLL
{
    /// <summary>
    /// 登录业务逻辑
    /// </summary>
    public class BLLLogin
    {
        #region 属性、变量

        /// <summary>
        /// Kept from Login until the reply arrives, where they decide whether LoginUser receives
        /// the password.
        /// </summary>
        private string _loginName;
        private string _loginPwd;

        /// <summary>
        /// 登录后，得到的账户
        /// </summary>
        public User LoginUser { get; set; }

        private INIFileOperator _iniFileOperator;

        #endregion

        #region 事件

        /// <summary>
        /// 登录回报事件
        /// </summary>
        public event Action<EnumErrorCode> OnLogin;

        /// <summary>
        /// 修改密码回报事件
        /// </summary>
        public event Action<EnumErrorCode> OnModifyPassword;

        /// <summary>
        /// 服务器列表改变事件
        /// </summary>
        public event Action<Dictionary<string, List<ServerInfo>>> OnServerMapChanged;

        /// <summary>
        /// 行情服务器回报事件
        /// </summary>
        public event Action<List<QuoteAddressDto>> OnQuoteAddressList;

        /// <summary>
        /// 异地登陆
        /// </summary>
        public event Action OnRemoteLogin;

        /// <summary>
        /// Token失效
        /// </summary>
        public event Action OnLossToken;

        /// <summary>
        /// 托管天数变更事件
        /// </summary>
        public event Action<User> OnPayIndexChange;

        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public BLLLogin()
        {
            string iniFilePath = Path.Combine(DataDirSetting.ApplicationSystemPath, "S00001.dll");
            this._iniFileOperator = new INIFileOperator(iniFilePath);

            // Handlers are attached once per instance and never detached, so every BLLLogin
            // created receives each dispatcher event.
            BLLFactory.ProxyDispatcher.UserDispatcher.OnLogin += this.OnLoginResult;
            BLLFactory.ProxyDispatcher.UserDispatcher.OnLossToken += this.UserDispatcher_OnLossToken;
            BLLFactory.ProxyDispatcher.UserDispatcher.OnRemoteLogin += this.UserDispatcher_OnRemoteLogin;
            BLLFactory.ProxyDispatcher.UserDispatcher.OnPayIndexChange += this.UserDispatcher_OnPayIndexChange;
        }

        private void UserDispatcher_OnPayIndexChange(EnumErrorCode arg1, UserDto arg2)
        {
            // Relies on a successful login having already set LoginUser. Only Days is copied from
            // the reply before the same user object is re-raised.
            this.LoginUser.Days = arg2.Days;
            OnPayIndexChange?.Invoke(this.LoginUser);
        }

        private void UserDispatcher_OnRemoteLogin()
        {
            if (OnRemoteLogin != null)
            {
                OnRemoteLogin.Invoke();
            }
        }

        private void UserDispatcher_OnLossToken()
        {
            if (OnLossToken != null)
            {
                OnLossToken.Invoke();
            }
        }

        /// <summary>
        /// 读取服务器信息
        /// </summary>
        public Dictionary<string, List<ServerInfo>> GetAllServerInfos()
        {
            AppGlobal.Logger.Info("BLLLogin.GetServerListMap()：读取服务器信息");
            return ServerListConfiguration.GetAll();
        }

        /// <summary>
        /// 保存服务器列表
        /// </summary>
        /// <param name="serverMap"></param>
        public void SaveAllServerInfos(Dictionary<string, List<ServerInfo>> serverMap)
        {
            AppGlobal.Logger.Info("BLLLogin.SaveServerList()：保存服务器列表");
            // Listeners hear of the new map only after it has been saved through
            // ServerListConfiguration.
            ServerListConfiguration.SaveAll(serverMap);

            if (this.OnServerMapChanged != null)
            {
                this.OnServerMapChanged(serverMap);
            }
        }

        /// <summary>
        /// 交易登录
        /// </summary>
        /// <param name="username"></param>
        /// <param name="pwd"></param>
        public void Login(string username, string pwd, string loginMac)
        {
            AppGlobal.Logger.Info("BLLLogin.Login()[交易登录]");

            this._loginName = username;
            this._loginPwd = pwd;
            // Nothing is returned here; the result arrives asynchronously through the OnLogin
            // subscription made in the constructor.
            ProtoBody_LoginReq req = new ProtoBody_LoginReq()
            {
                szName = username,
                szPsw = pwd,
                linkType = 2,
                szLoginMac = loginMac
            };
            BLLFactory.ProxyDispatcher.UserDispatcher.Login(req);
        }

        public string message { get; set; }

        /// <summary>
        /// 交易登录回报
        /// </summary>
        /// <param name="errorCode"></param>
        /// <param name="userInfo"></param>
        private void OnLoginResult(EnumErrorCode errorCode, ProtoBody_User userInfo)
        {
            // message is taken from the reply whatever the error code, so it is available on
            // failure as well.
            message = userInfo.message;
            User user = new User(userInfo);
            if (errorCode == EnumErrorCode.ERR_NOERROR)
            {
                #region
                //== 使用账户Token获取交易账户
                UserDto userinfo = this.GetUserInfoHttp();
                // If the HTTP lookup fails it returns null, and the user keeps the values built
                // from the login reply.
                if (userinfo != null)
                {
                    user.AccountName = userinfo.RealName;
                    user.LoginName = userinfo.LoginName;
                    user.UserID = userinfo.UserId;
                }
                #endregion


                // 获取资金信息
                 BLLFactory.Instance.Capital.GetCapitalHttp();

                AppGlobal.Logger.Info("BLLLogin.OnLoginResult()[交易登录成功]");

                // 只有当登录用户账户等于输入名，才记录密码
                if (!string.IsNullOrEmpty(user.LoginName) && user.LoginName.ToUpper() == this._loginName.ToUpper())
                {
                    // The comparison ignores case, so a typed abc matches ABC. LoginName here
                    // reflects the HTTP lookup when that succeeded.
                    user.LoginPwd = this._loginPwd;
                }

                // LoginUser is assigned before OnLogin fires, so handlers can already read it.
                this.LoginUser = user;

                try
                {
                    // Any failure of the server-log post is swallowed, so it cannot stop the
                    // OnLogin notification below.
                    BLLServerLog.HttpClientDoPost(this.LoginUser.AccountName + ":登录成功");
                }
                catch { }
            }
            else
            {
                AppGlobal.Logger.Error(string.Format("BLLLogin.OnLoginResult()[交易登录失败]:{0}", errorCode.GetDescription()));
                // On failure LoginUser keeps its previous value, and the proxy connection is
                // dropped before OnLogin reports the error code.
                BLLFactory.ProxyDispatcher.ProxyClient.Disconnect();
            }

            if (this.OnLogin != null)
            {
                this.OnLogin(errorCode);
            }
        }

        /// <summary>
        /// 获取行情服务器列表
        /// </summary>
        public bool GetQuoteAddressList()
        {
            try
            {
                // Returns true whenever nothing throws, even when the response code is non-zero
                // and no event is raised. It returns false only when the request or the parsing
                // throws.
                string strUrl = ConfigurationManager.AppSettings["QuoteAddress"];

                string str = HttpWebRequestHelper.HttpGet(strUrl, string.Empty);

                Resp<QuoteAddressDto> respJson = JsonConvert.DeserializeObject<Resp<QuoteAddressDto>>(str);

                if (respJson != null && respJson.Code == 0)
                {
                    // The response carries a single address, which is wrapped in a one-item list
                    // for OnQuoteAddressList.
                    List<QuoteAddressDto> list = new List<QuoteAddressDto>
                    {
                        respJson.Data
                    };

                    this.OnQuoteAddressList?.Invoke(list);
                }

                return true;
            }
            catch (Exception e2)
            {
                AppGlobal.Logger.Error("H获取行情服务器失败:", e2);
                return false;
            }
        }

        /// <summary>
        /// 以Http方式 修改交易密码
        /// </summary>
        /// <param name="oldpass"></param>
        /// <param name="newpass"></param>
        public void ModifyPasswordHttp(string oldpass, string newpass)
        {
            // Runs on a background task, so OnModifyPassword is raised on that task's thread. If
            // the request throws, the error is logged and no event is raised at all.
            var loginThread = new Task(() =>
            {
                AppGlobal.Logger.Info("H修改密码");

                try
                {
                    string engineurl = ConfigurationManager.AppSettings["EngineAddress"];
                    // Both passwords are escaped with Uri.EscapeDataString, so characters such as
                    // & or = cannot split the form body.
                    string postdata = "from=pc&userToken=" + ServiceProxy.DispatcherConverter.Token + "&oldPasswd=" + Uri.EscapeDataString(oldpass) + "&newPasswd=" + Uri.EscapeDataString(newpass);
                    string result = HttpWebRequestHelper.HttpPost(engineurl + "/user/updatePassword.in", postdata);

                    // Any non-zero code is reported as ERR_LOGINUSER_PSWERROR, whatever the
                    // server's reason.
                    if (JsonConvert.DeserializeObject<Resp<string>>(result).Code == 0)
                    {
                        this.OnModifyPasswordResultHttp(EnumErrorCode.ERR_NOERROR);
                    }
                    else
                    {
                        this.OnModifyPasswordResultHttp(EnumErrorCode.ERR_LOGINUSER_PSWERROR);
                    }
                }
                catch (Exception ex)
                {
                    AppGlobal.Logger.Error("H获取条件单列表", ex);
                }
            });
            loginThread.Start();
        }

        /// <summary>
        /// Http交易接口-修改密码回报(内部使用)
        /// </summary>
        /// <param name="errorcode"></param>
        private void OnModifyPasswordResultHttp(EnumErrorCode errorcode)
        {
            AppGlobal.Logger.Info(string.Format("H修改密码回报,{0}", errorcode.GetDescription()));

            if (this.OnModifyPassword != null)
            {
                this.OnModifyPassword(errorcode);
            }
        }

        /// <summary>
        /// 以Http方式 获取交易账户信息
        /// </summary>
        public UserDto GetUserInfoHttp()
        {
            try
            {
                // Runs synchronously, and OnLoginResult calls it after a successful login, once
                // the token exists. A non-zero code or any exception yields null.
                string engineurl = ConfigurationManager.AppSettings["EngineAddress"];
                string url = engineurl + "/user/getUserByMyself.in";
                string parms = "from=pc" + "&userToken=" + ServiceProxy.DispatcherConverter.Token;
                string jsonstr = HttpWebRequestHelper.HttpGet(url, parms);

                Resp<UserDto> _json = JsonConvert.DeserializeObject<Resp<UserDto>>(jsonstr);

                if (_json.Code == 0)
                {
                    return _json.Data;
                }
                else
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }
        }
    }
}
