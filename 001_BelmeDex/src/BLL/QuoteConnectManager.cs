/*
 * Connects the quote feed. It asks the login module for a list of quote servers and tries them in
 * order until one accepts a connection. It then logs in with the stored user's credentials and
 * relays the result through OnLogin. The constructor subscribes to the address-list and
 * quote-login events, so an instance must exist before FirstConnect is called. _addressList and
 * _index are shared between the address callback and TryConnect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Common;
using Common.Enum;
using Common.Util;

namespace BLL
{
    /// <summary>
    /// 行情连接管理器
    /// </summary>
    public class QuoteConnectManager
    {
        /// <summary>
        /// 地址列表
        /// </summary>
        private List<Entity.QuoteAddressInfo> _addressList;

        /// <summary>
        /// 地址列表索引
        /// </summary>
        private int _index;

        /// <summary>
        /// 当前链接地址
        /// </summary>
        public Entity.QuoteAddressInfo AddressInfo { get; private set; }

        /// <summary>
        /// 连接失败
        /// </summary>
        public event Action<string> OnConnectFailed;

        /// <summary>
        /// 登录回复
        /// </summary>
        public event Action<bool, string> OnLogin;

        /// <summary>
        /// 构造函数
        /// </summary>
        public QuoteConnectManager()
        {
            BLLFactory.Instance.Login.OnQuoteAddressList += Login_OnQuoteAddressList;
            BLLFactory.Instance.Quote.OnLogin += Quote_OnLogin;
        }

        /// <summary>
        /// 第一次链接
        /// </summary>
        public void FirstConnect()
        {
            // Only sends the request. Connecting starts when Login_OnQuoteAddressList receives the
            // reply.
            BLLFactory.Instance.Login.GetQuoteAddressList();
        }




        /// <summary>
        /// 返回报价服务器地址列表
        /// </summary>
        /// <param name="addressList"></param>
        private void Login_OnQuoteAddressList(List<Entity.QuoteAddressInfo> addressList)
        {
            _addressList = addressList;
            // Each new list restarts the search from its first entry.
            _index = 0;

            TryConnect();
        }

        /// <summary>
        /// 尝试连接
        /// </summary>
        /// <returns></returns>
        private bool TryConnect()
        {
            // Past the last entry this returns false without raising another event, and
            // AddressInfo stays at the last address tried.
            if (_index >= _addressList.Count)
            {
                return false;
            }

            //使用_addressList中不同的地址进行尝试链接，中断循环
            AddressInfo = _addressList[_index];
            IPAddress[] addresses = Dns.GetHostAddresses(AddressInfo.IP);
            // The host name is resolved, and the first IPv4 address is preferred over the first
            // address of any family. Connect then returns null or empty on success, and any text
            // means failure.
            string ip = (addresses.FirstOrDefault(a => a.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork) ?? addresses.First()).ToString();  //获取首选ip的字符串
            //如果连接成功，通知上层业务
            if (string.IsNullOrEmpty(BLLFactory.QuoteDispatcher.ProxyClient.Connect(ip, AddressInfo.Port, true)))
            {
                Login();
                return true;
            }
            //如果没有连接成功，通知界面
            if (OnConnectFailed != null)
            {
                OnConnectFailed(string.Format("尝试连接行情[{0}:{1}]失败", AddressInfo.IP, AddressInfo.Port));
            }

            //如果此次连接不成功，再尝试另一套IP地址连接，递归
            _index++;
            // Recursion moves to the next address, so the depth is at most the list length. For
            // example, with three addresses where only the third connects, OnConnectFailed fires
            // twice before Login.
            return TryConnect();
        }

        /// <summary>
        /// 断线重连
        /// </summary>
        /// <returns></returns>
        public bool Reconnect()
        {
            //连接成功，调用Login()尝试登录
            if (BLLFactory.QuoteDispatcher.ProxyClient.ReConnect())
            {
                // Reconnecting goes through ProxyClient.ReConnect instead of walking the address
                // list, and on success the user is logged in again.
                Login();
                return true;
            }

            return false;
        }

        /// <summary>
        /// 尝试登录
        /// </summary>
        private void Login()
        {
            Entity.User loginUser = BLLFactory.Instance.Login.LoginUser;
            // With no logged-in user, the login is skipped and OnLogin is not raised for this
            // connection.
            if (loginUser != null)
            {
                BLLFactory.Instance.Quote.Login(loginUser.LoginName, loginUser.LoginPwd);
            }
        }

        private void Quote_OnLogin(EnumErrorCode errorCode)
        {
            if (errorCode == EnumErrorCode.Success)
            {
                //登录成功
                NotifyOnLogin(true, "行情登录成功");
            }
            else
            {
                 //登录失败
                string message = string.Format("行情登录失败：{0}", EnumHelper.GetDescription(errorCode));
                // The failure text includes the description that EnumHelper.GetDescription gives
                // for the error code.
                NotifyOnLogin(false, message);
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
    }
}
