/*
 * Connects and logs in to the trade server. TryConnect opens the proxy client to the given server
 * and reports any failure message through OnConnectFailed. Otherwise it logs in with the account,
 * the password and a MAC address string read from the machine's network interfaces. The login
 * result arrives through a one-shot subscription to the login module's OnLogin and is relayed
 * through this class's OnLogin. Reconnect repeats the login with the stored user after the client
 * reconnects.
 */
using Common;
using Common.Enum;
using Common.Util;
using System;
using System.Net.NetworkInformation;

namespace BLL
{
    /// <summary>
    /// 交易连接管理器
    /// </summary>
    public class TradeConnectManager
    {
      
        /// <summary>
        /// 连接失败回复
        /// </summary>
        public event Action<string> OnConnectFailed;

        /// <summary>
        /// 登录回复
        /// </summary>
        public event Action<bool, string> OnLogin;


        /// <summary>
        /// 获取网卡物理地址（MAC地址）
        /// </summary>
        /// <returns></returns>
        public static string GetMacByNetworkInterface()
        {
            try
            {
                NetworkInterface[] nice = NetworkInterface.GetAllNetworkInterfaces();
                for (int i = 0; i < nice.Length; i++)
                {
                    // The loop returns on its first pass, so the result is the physical address of
                    // the first interface the system lists, as dash-separated hex pairs. With no
                    // interfaces, or on an exception, the fixed string below is returned.
                    return BitConverter.ToString(nice[i].GetPhysicalAddress().GetAddressBytes());
                }
            }
            catch (Exception)
            {
            }
            return "00-00-00-00-00-00";
        }

     

        /// <summary>
        /// 连接
        /// </summary>
        public void TryConnect(Entity.ServerInfo serverInfo, string account, string pwd)
        {
            AppGlobal.Logger.Info("TradeConnectManager.TryConnect():尝试连接交易");

            // Connect returns null or empty on success; otherwise its error message is passed to
            // OnConnectFailed.
            string msg = BLLFactory.ProxyDispatcher.ProxyClient.Connect(serverInfo.Ip, serverInfo.Port, false);
            if (!string.IsNullOrEmpty(msg))
            {
                if (OnConnectFailed != null)
                {
                    OnConnectFailed(msg);
                }

                return;
            }

            string loginMac = GetMacByNetworkInterface();
            Login(account, pwd, loginMac);
        }

        /// <summary>
        /// 登录
        /// </summary>
        /// <param name="account"></param>
        /// <param name="pwd"></param>
        private void Login(string account, string pwd, string loginMac)
        {
            // The handler is attached before the request is sent, and Login_OnLogin detaches it on
            // the first reply.
            BLLFactory.Instance.Login.OnLogin += Login_OnLogin;
            BLLFactory.Instance.Login.Login(account, pwd, loginMac);
        }

        /// <summary>
        /// 登录结果业务
        /// </summary>
        /// <param name="errorCode"></param>
        private void Login_OnLogin(EnumErrorCode errorCode)
        {
            // Detaching first limits each login attempt to one notification.
            BLLFactory.Instance.Login.OnLogin -= Login_OnLogin;

            if (errorCode == EnumErrorCode.Success)
            {
                //登录成功
                NotifyOnLogin(true, "交易登录成功");
            }
            else
            {
                //登陆失败显示自定义信息
                NotifyOnLogin(false, BLLFactory.Instance.Login.message);
            }
        }

        /// <summary>
        /// 通知界面
        /// </summary>
        /// <param name="isOk"></param>
        /// <param name="msg"></param>
        private void NotifyOnLogin(bool isOk, string msg)
        {
            if (OnLogin != null)
            {
                OnLogin(isOk, msg);
            }
        }

        /// <summary>
        /// 断线重连
        /// </summary>
        /// <returns></returns>
        public bool Reconnect()
        {
            if (BLLFactory.ProxyDispatcher.ProxyClient.ReConnect())
            {
                Entity.User loginUser = BLLFactory.Instance.Login.LoginUser;
                // Without a stored user, the reconnect still returns true but no login is sent.
                if (loginUser != null)
                {
                    string loginMac = GetMacByNetworkInterface();
                    Login(loginUser.LoginName, loginUser.LoginPwd, loginMac);
                }

                return true;
            }

            return false; ;
        }
    }
}
