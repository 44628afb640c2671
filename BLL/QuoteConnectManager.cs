/*
 * Gets a list of quote addresses and tries them in order until the quote client connects to one.
 * It then logs in to the quote server with the login user's name and password. Each address that
 * fails is reported through OnConnectFailed, and the quote login result is passed on as OnLogin
 * with a success flag and a message.
 */
using Common.Enum;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace BLL
{
    /// <summary>
    /// 行情服务器连接管理
    /// </summary>
    public class QuoteConnectManager
    {
        /// <summary>
        /// 行情服务器地址信息
        /// </summary>
        public Entity.QuoteAddressDto AddressInfo { get; private set; }
        /// <summary>
        /// 连接失败后触发
        /// </summary>
        public event Action<string> OnConnectFailed;
        /// <summary>
        /// 登录行情服务器之后触发
        /// </summary>
        public event Action<bool, string> OnLogin;

        private int index = 0;
        private List<Entity.QuoteAddressDto> _addressList;
        /// <summary>
        /// Subscribes to the shared singleton BLL objects and never unsubscribes, so every instance
        /// created keeps reacting to address lists and quote login results.
        /// </summary>
        public QuoteConnectManager()
        {
            BLLFactory.Instance.Login.OnQuoteAddressList += Login_OnQuoteAddressList;

            BLLFactory.Instance.Quote.OnLogin += Quote_OnLogin;
        }

        /// <summary>
        /// 第一次连接
        /// </summary>
        public void FirstConnect()
        {
            BLLFactory.Instance.Login.GetQuoteAddressList();
        }

        private void Login_OnQuoteAddressList(List<Entity.QuoteAddressDto> addressList)
        {
            _addressList = addressList;
            // A new address list restarts the search from the first entry.
            index = 0;
            TryConnect();
        }

        private bool TryConnect()
        {
            // Once every address has failed, this returns false without a separate final event;
            // one OnConnectFailed has already been raised per address.
            if (index >= _addressList.Count)
            {
                return false;
            }
            this.AddressInfo = _addressList[index];

            string ipStr;
            try
            {
                IPAddress[] IPArr = Dns.GetHostAddresses(this.AddressInfo.IP);
                // Prefers an IPv4 address and otherwise takes the first one; an empty result makes
                // IPArr[0] throw, which is handled like a failed lookup.
                IPAddress addr = IPArr.FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork) ?? IPArr[0];
                ipStr = addr.ToString();
            }
            catch (Exception)
            {
                if (OnConnectFailed != null)
                {
                    OnConnectFailed("尝试连接行情服务器失败");
                }
                index++;
                // The recursion moves on to the next address, so its depth is bounded by the list
                // length.
                return TryConnect();
            }
            // An empty error string means the connection succeeded.
            var errOut = BLLFactory.QuoteDispatcher.ProxyClient.Connect(ipStr, AddressInfo.Port, true);
            if (string.IsNullOrEmpty(errOut))
            {//连接成功
                Login();
                return true;
            }
            else
            {
                if (OnConnectFailed != null)
                {
                    string ip = string.Empty;
                    try
                    {
                        ip = this.AddressInfo.IP.Substring(0, 2);
                        // The message carries only the first two characters of the resolved
                        // address, replacing the two taken from the configured host. A string
                        // shorter than two characters throws, and the exception is ignored.
                        ip = ipStr.Substring(0, 2);
                    }
                    catch
                    {

                    }
                    OnConnectFailed("尝试连接行情服务器失败[" + ip + "]");
                }
                index++;
                return TryConnect();
            }

        }

        /// <summary>
        /// 重新连接
        /// </summary>
        public bool Reconnect()
        {
            // Reconnects through the client's ReConnect without fetching a new address list; Login
            // is attempted only after a successful reconnect.
            if (BLLFactory.QuoteDispatcher.ProxyClient.ReConnect())
            {
                Login();
                return true;
            }
            else
            {
                return false;
            }
        }

        private void Login()
        {
            var loginUser = BLLFactory.Instance.Login.LoginUser;
            // Without a logged-in user, no quote login request is sent.
            if (loginUser != null)
            {
                BLLFactory.Instance.Quote.Login(loginUser.LoginName, loginUser.LoginPwd);
            }
        }

        private void Quote_OnLogin(EnumErrorCode errorCode)
        {
            if (errorCode == EnumErrorCode.ERR_NOERROR)
            {
                NotifyOnLogin(true, "行情登录成功");
            }
            else
            {
                var msg = string.Format("行情登录失败：{0}", Common.Util.EnumHelper.GetDescription(errorCode));
                NotifyOnLogin(false, msg);
            }
        }

        private void NotifyOnLogin(bool isOk, string msg)
        {
            if (OnLogin != null)
            {
                OnLogin(isOk, msg);
            }
        }

    }
}
