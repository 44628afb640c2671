/*
 * Drives the login screen as a chain. A login request validates the user, stores the credentials
 * in static properties and connects to the trade server chosen by ServerIndex. A successful trade
 * login starts the quote connection, a successful quote login starts data loading, and that
 * loading's progress and finish are exposed to the view. IsActive is false while a login is in
 * flight and returns to true on any failure, while Message carries validation errors, connection
 * results and loading progress in turn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Entity;
using BLL;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System.Windows;
using BLL.LoginManager;
using Core.Service;
using Core.Setting;

namespace IxreTo.ViewModel
{
    public class LoginViewModel : ObservableObject
    {

        private String _message;
        private TradeConnectManager _tradeConnectManager = new TradeConnectManager();
        private QuoteConnectManager _quoteConnectManager = new QuoteConnectManager();
        private DefaultDataLoadManager _dataLoadManager = new DefaultDataLoadManager();
        private bool _isActive = true;
        public LoginUserCache User { get; set; }

        public static string SavedUserAccount { get; set; } = "";

        public List<String> ServerList
        {
            get
            {
                // This is queried again on every get. It returns the server names under the
                // trade-server key in list order, or null when that key is absent. ServerIndex
                // indexes this same list at login.
                var dict = BLLFactory.Instance.Login.GetAllServerInfos();
                if (dict.ContainsKey("交易服务器"))
                {
                    return dict["交易服务器"].Select(m => m.ServerName).ToList();
                }
                else
                {
                    return null;
                }
            }
        }

        public static string SavedPassword { get; set; }

        public Int32 ServerIndex { get; set; }

        public string Message
        {
            get
            {
                return _message;
            }
            set
            {
                // MvvmLight's Set raises PropertyChanged only when the value actually changes.
                Set(nameof(Message), ref _message, value);
            }
        }

        public bool IsActive
        {
            get
            {
                return _isActive;
            }
            set
            {
                Set(nameof(IsActive), ref _isActive, value);
            }
        }
        /// <summary>
        /// 登录initialization
        /// </summary>
        public LoginViewModel()
        {
            // A failed trade connection re-enables input and shows the reason.
            _tradeConnectManager.OnConnectFailed += (msg) =>
            {
                IsActive = true;
                Message = msg;
            };
            _tradeConnectManager.OnLogin += (token, msg) =>
            {
                // token is the success flag: true keeps input disabled and moves on to the quote
                // connection, and false re-enables input.
                IsActive = !token;
                Message = msg;
                //如果是重新加载session，重置UI
                if(DataLoadManagerBase.ReloadFlag && !DataLoadManagerBase.ReloadFinishedFlag)
                {
                    IsActive = true;
                }
                if (token)
                {
                    //登录交易成功后连接行情
                    _quoteConnectManager.FirstConnect();
                }
            };

            _quoteConnectManager.OnConnectFailed += (msg) =>
            {
                IsActive = true;
                Message = msg;
            };
            _quoteConnectManager.OnLogin += (token, msg) =>
            {
                IsActive = !token;
                Message = msg;
                //如果是重新加载session，重置UI
                if (DataLoadManagerBase.ReloadFlag && !DataLoadManagerBase.ReloadFinishedFlag)
                {
                    IsActive = true;
                }
                if (token)
                {
                    // Only once the quote login succeeds does data loading begin; its end is
                    // reported through OnFinish.
                    _dataLoadManager.LoadDatas();
                }
            };

            _dataLoadManager.OnProgress += (msg, id) =>
            {
                // The id argument is ignored; only the text is shown.
                Message = msg;
            };
        }

        /// <summary>
        /// 登录
        /// </summary>
        public RelayCommand LoginCommand
        {
            get
            {
                // A new command is built on every get. Its body matches Login, except that it does
                // not clear DataLoadManagerBase.ReloadFinishedFlag.
                return new RelayCommand(() =>
                {
                    // The checks run in order: missing user, empty name, then empty password. The
                    // first one that fails sets Message and returns before any state changes.
                    if (User == null)
                    {
                        Message = "请输入账号";
                        return;
                    }
                    if (string.IsNullOrEmpty(User.LoginName))
                    {
                        Message = "请输入用户名";
                        return;
                    }
                    if (string.IsNullOrEmpty(User.LoginPwd))
                    {
                        Message = "请输入密码";
                        return;
                    }
                    SavedUserAccount = User.LoginName;
                    // The log tag combines the app title, the executing assembly's version and the
                    // account name.
                    BLLServerLog.App = $"Pc.{AlsaRix.Core.GlobalCache.AppTitle}.{System.Reflection.Assembly.GetExecutingAssembly().GetName().Version}-{SavedUserAccount}";
                    SavedPassword = User.LoginPwd;
                    IsActive = false;
                    BLL.LocalCache.LoginUserLocalCache.Add(User);
                    // Throws if the trade-server key is missing or ServerIndex falls outside its
                    // list.
                    var server = BLLFactory.Instance.Login.GetAllServerInfos()["交易服务器"][ServerIndex];
                    _tradeConnectManager.TryConnect(server, User.LoginName, User.LoginPwd);

                    if (!string.IsNullOrEmpty(User.LoginName))
                    {
                        try
                        {
                            // OpenOrCreate followed by SetLength truncates any longer earlier
                            // content, so the file holds exactly the new UTF-8 name. For example,
                            // a 13-byte old name replaced by "bob" leaves 3 bytes. Any IO error is
                            // swallowed and does not affect the login.
                            using (System.IO.FileStream file = new System.IO.FileStream(DataDirSetting.ApplicationSystemPath + "\\UserCurrent.dll", System.IO.FileMode.OpenOrCreate))
                            {
                                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(User.LoginName);
                                file.SetLength(bytes.Length);
                                file.Write(bytes, 0, bytes.Length);
                            }
                        }
                        catch
                        {

                        }
                    }
                });
            }
        }

        /// <summary>
        /// 登录
        /// </summary>
        public void Login()
        {
            if (User == null)
            {
                Message = "请输入账号";
                return;
            }
            if (string.IsNullOrEmpty(User.LoginName))
            {
                Message = "请输入用户名";
                return;
            }
            if (string.IsNullOrEmpty(User.LoginPwd))
            {
                Message = "请输入密码";
                return;
            }
            SavedUserAccount = User.LoginName;
            BLLServerLog.App = $"Pc.{AlsaRix.Core.GlobalCache.AppTitle}.{System.Reflection.Assembly.GetExecutingAssembly().GetName().Version}-{SavedUserAccount}";
            SavedPassword = User.LoginPwd;
            // This is cleared before connecting, so if ReloadFlag is set, the OnLogin handlers
            // treat the login as an unfinished reload and re-enable input.
            DataLoadManagerBase.ReloadFinishedFlag = false;
            IsActive = false;
            BLL.LocalCache.LoginUserLocalCache.Add(User);
            var server = BLLFactory.Instance.Login.GetAllServerInfos()["交易服务器"][ServerIndex];
            _tradeConnectManager.TryConnect(server, User.LoginName, User.LoginPwd);

            if (!string.IsNullOrEmpty(User.LoginName))
            {
                try
                {
                    using (System.IO.FileStream file = new System.IO.FileStream(DataDirSetting.ApplicationSystemPath + "\\UserCurrent.dll", System.IO.FileMode.OpenOrCreate))
                    {
                        byte[] bytes = System.Text.Encoding.UTF8.GetBytes(User.LoginName);
                        file.SetLength(bytes.Length);
                        file.Write(bytes, 0, bytes.Length);
                    }
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// Subscriptions pass straight through to the data load manager's event, so handlers run
        /// when loading finishes after both logins succeed.
        /// </summary>
        public event Action OnFinish
        {
            add
            {
                _dataLoadManager.OnFinish += value;
            }
            remove
            {
                _dataLoadManager.OnFinish -= value;
            }
        }
    }
}
