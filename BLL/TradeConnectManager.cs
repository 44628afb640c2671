/*
 * Connects the trade client to the given server and, on success, logs in with the account, the
 * password and a MAC address string. The login result arrives asynchronously through the login BLL
 * event and is passed on as OnLogin. A failed connect is reported through OnConnectFailed with the
 * client's error text, and nothing further is attempted.
 */
using Common.Enum;
using System;
using System.Net.NetworkInformation;

namespace BLL
{
    /// <summary>
    /// 交易服务器连接管理
    /// </summary>
    public class TradeConnectManager
    {
        /// <summary>
        /// 连接失败后触发
        /// </summary>
        public event Action<string> OnConnectFailed;
        /// <summary>
        /// 登录交易服务器之后触发
        /// </summary>
        public event Action<bool, string> OnLogin;

        /// <summary>
        /// 根据网络取出Mac地址
        /// </summary>
        /// <returns></returns>
        public static string GetMacByNetworkInterface()
        {
            try
            {
                NetworkInterface[] Interfaces = NetworkInterface.GetAllNetworkInterfaces();
                // The loop returns on its first pass, so the result is the address of the first
                // interface listed. BitConverter formats it as two-digit hex bytes joined by
                // hyphens, so six bytes give six groups. With no interfaces, or on an exception,
                // the method falls through to the fixed fallback string.
                foreach (NetworkInterface NI in Interfaces)
                {
                    return System.BitConverter.ToString(NI.GetPhysicalAddress().GetAddressBytes());
                 }
            }
            catch (Exception)
            {
            }
            return "00-00-00-00-00-00";
        }

        /// <summary>
        /// 根据模拟交易的地址尝试连接
        /// </summary>
        public void TryConnect(Entity.ServerInfo serverInfo, string account, string pwd)
        {
            Common.Util.AppGlobal.Logger.Info("TradeConnectManager.TryConnect():尝试连接交易");
            var errOut = BLLFactory.ProxyDispatcher.ProxyClient.Connect(serverInfo.Ip, serverInfo.Port, false);
            if (!string.IsNullOrEmpty(errOut))
            {
                if (OnConnectFailed != null)
                {
                    OnConnectFailed(errOut);
                }
                return;
            }

            string mac = GetMacByNetworkInterface();
            Login(account, pwd, mac);
        }

        private void Login(string account, string pwd, string loginMac)
        {
            // Subscribed before the call so the reply is not missed; Login_OnLogin removes itself,
            // so each attempt handles exactly one reply.
            BLLFactory.Instance.Login.OnLogin += Login_OnLogin;
            BLLFactory.Instance.Login.Login(account, pwd, loginMac);
        }

        private void Login_OnLogin(EnumErrorCode errorCode)
        {
            BLLFactory.Instance.Login.OnLogin -= Login_OnLogin;
            if (errorCode == EnumErrorCode.ERR_NOERROR)
            {//登录成功
                NotifyOnLogin(true, "交易登录成功");
            }
            else
            {//登录失败
                // On failure, the text passed on is the message held by the login BLL rather than
                // a description of the error code.
                NotifyOnLogin(false, BLLFactory.Instance.Login.message);
            }
        }

        private void NotifyOnLogin(bool isOk, string msg)
        {
            if (OnLogin != null)
            {
                OnLogin(isOk, msg);
            }
        }

        /// <summary>
        /// 重新连接
        /// </summary>
        public bool Reconnect()
        {
            // Returns true when the socket reconnects, even if no user is stored and so no login
            // is sent.
            if (BLLFactory.ProxyDispatcher.ProxyClient.ReConnect())
            {
                var loginUser = BLLFactory.Instance.Login.LoginUser;
                if (loginUser != null)
                {
                    string mac = GetMacByNetworkInterface();
                    Login(loginUser.LoginName, loginUser.LoginPwd, mac);
                }
                return true;
            }
            else
            {
                return false;
            }
        }

    }
}
