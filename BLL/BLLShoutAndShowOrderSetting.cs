/*
 * Manages the shout-order and show-trade user lists. Query and subscribe methods forward requests
 * to the shout-and-show dispatcher. Handlers subscribed in the constructor turn the replies into
 * ShowOrderUserInfo lists or error codes for the UI events. A numeric type selects the feature: 1
 * routes a reply to the shout-order events and 2 to the show-trade events. Each user's level is
 * also turned into a star string for display.
 */
using Common;
using Common.Enum;
using Common.Struct;
using Entity;
using System.Collections.Generic;
using System.Linq;

namespace BLL
{
    /// <summary>
    /// 抢单秀和成交秀设置BLL
    /// </summary>
    public class BLLShoutAndShowOrderSetting
    {
        public BLLShoutAndShowOrderSetting()
        {
           BLLFactory.ProxyDispatcher.ShoutAndShowDispatcher.OnQueryAllShoutAndShowUser += OnAllShoutAndShowUserListResult;
           BLLFactory.ProxyDispatcher.ShoutAndShowDispatcher.OnQueryOwnRegisterUser += OnOwnShoutAndShowUserListResult;
           BLLFactory.ProxyDispatcher.ShoutAndShowDispatcher.OnSubscribeShoutOrder += OnRegisterShoutOrderUserResult;
           BLLFactory.ProxyDispatcher.ShoutAndShowDispatcher.OnSubscribeShowTrade += OnSubscribeShowTradeUserResult;
        }

        /// <summary>
        /// Maps levels 1 to 5 to that many ☆ characters, so 3 gives ☆☆☆. Any other value, including
        /// 0 or 6, gives --.
        /// </summary>
        public string LevelStar(int level)
        {
            switch (level)
            {
                case 1:
                    return "☆";
                case 2:
                    return "☆☆";
                case 3:
                    return "☆☆☆";
                case 4:
                    return "☆☆☆☆";
                case 5:
                    return "☆☆☆☆☆";
            }

            return "--";
        }

        #region 查询所有抢单秀用户列表
        /// <summary>
        /// 查询所有抢单秀用户列表
        /// </summary>
        public void LoadAllUsers(int type)
        {
            // type is forwarded unchanged; the reply handler's own type argument decides which
            // event is raised.
            BLLFactory.ProxyDispatcher.ShoutAndShowDispatcher.QueryAllShoutAndShowUser(type);
        }

        /// <summary>
        /// 接收所有抢单秀用户数据
        /// </summary>
        public event CustomDelegates.ListDataHandler<ShowOrderUserInfo> OnShowOrderUserInfo;
        /// <summary>
        /// 接收所有成交秀用户数据
        /// </summary>
        public event CustomDelegates.ListDataHandler<ShowOrderUserInfo> OnShowTradeUserInfo;
        /// <summary>
        /// 查询所有抢单秀用户列表回报
        /// </summary>
        private void OnAllShoutAndShowUserListResult(int type, List<ProtoBody_ShoutAndShowUser> List)
        {
            // A null reply becomes an empty list, so the raised events receive a list rather than
            // null.
            List<ShowOrderUserInfo> list = new List<ShowOrderUserInfo>();

            if (List != null)
            {
                // Each server record is copied field by field and given its star string from
                // LevelStar.
                list = List.Select(x => new ShowOrderUserInfo()
                {
                    userID = x.userid,
                    level = x.level,
                    LevelString = LevelStar(x.level),
                    accountName = x.accountName,
                    loginName = x.loginName,
                    traceFlag = x.traceFlag
                }).ToList();
            }
            // Types other than 1 and 2 raise no event, and the converted list is dropped.
            if(type==1)
            {
                if (OnShowOrderUserInfo != null)
                    OnShowOrderUserInfo(list);
            }
            if (type == 2)
            {
                if (OnShowTradeUserInfo != null)
                    OnShowTradeUserInfo(list);
            }
            
        }
        #endregion

        #region 查询选中抢单秀交易员信息列表

        /// <summary>
        /// 查询选中抢单秀交易员信息列表
        /// </summary>
        public void LoadRegisterUser(int type)
        {
            BLLFactory.ProxyDispatcher.ShoutAndShowDispatcher.QueryOwnRegisterUser(type);
        }

        /// <summary>
        /// 查询选中抢单秀交易员信息列表
        /// 接收本人抢单秀或成交秀数据
        /// </summary>
        public event CustomDelegates.ListDataHandler<ShowOrderUserInfo> OnSelectShowOrderUser;
        public event CustomDelegates.ListDataHandler<ShowOrderUserInfo> OnSelectShowTradeUser;
        /// <summary>
        /// 查询选中抢单秀或成交秀交易员信息列表回报
        /// </summary>
        private void OnOwnShoutAndShowUserListResult(int type,List<ProtoBody_ShoutAndShowUser> List)
        {
             // Same conversion as the full-list handler, but routed to the selected-user events.
             List<ShowOrderUserInfo> list = new List<ShowOrderUserInfo>();

            if (List != null)
            {
                list = List.Select(x => new ShowOrderUserInfo()
                {
                    userID = x.userid,
                    level=x.level,
                    LevelString=LevelStar(x.level),
                    accountName = x.accountName,
                    loginName=x.loginName,
                    traceFlag = x.traceFlag
                }).ToList();
            }
            if (type == 1)
            {
                if (OnSelectShowOrderUser != null)
                    OnSelectShowOrderUser(list);
            }
            if(type==2)
            {
                if (OnSelectShowTradeUser != null)
                    OnSelectShowTradeUser(list);
            }
            
        }
        #endregion

        #region 订阅抢单秀用户
        /// <summary>
        /// 订阅抢单秀用户
        /// </summary>
        /// <param name="userIds"></param>
        public void RegisterShoutOrderUser(List<int> userIds)
        {
            // User ids are forwarded as given, and the outcome arrives through
            // OnRegisterShoutOrderUser.
            BLLFactory.ProxyDispatcher.ShoutAndShowDispatcher.SubscribeShoutOrder(userIds);
        }

        /// <summary>
        /// 订阅成交秀交易员
        /// </summary>
        /// <param name="users"></param>
        public void RegisterShowTradeUser(List<ShowOrderUserInfo> users)
        {
            // Each user becomes one request carrying only its userID and traceFlag. An empty input
            // still sends an empty request list.
            var list = new List<ProtoBody_SubscribeShowTradeReq>();
            for (int i = 0; i < users.Count(); i++)
            {
                ProtoBody_SubscribeShowTradeReq model = new ProtoBody_SubscribeShowTradeReq();
                model.userId = users[i].userID;
                model.traceFlag = users[i].traceFlag;
                list.Add(model);
            }
            BLLFactory.ProxyDispatcher.ShoutAndShowDispatcher.SubscribeShowTrade(list);
        }

        /// <summary>
        /// 成功订阅用户的回报
        /// </summary>
        public event CustomDelegates.OnSimpleResultHandler OnRegisterShoutOrderUser;

        /// <summary>
        /// 成功订阅交易员回报
        /// </summary>
        public event CustomDelegates.OnSimpleResultHandler OnRegisterShowTradeUser;

        /// <summary>
        /// 订阅抢单秀交易员用户列表回报
        /// </summary>
        private void OnRegisterShoutOrderUserResult(EnumErrorCode errorCode)
        {
            // Only relays the dispatcher's error code; nothing is stored here.
            if (OnRegisterShoutOrderUser != null)
                OnRegisterShoutOrderUser(errorCode);
        }

        /// <summary>
        /// 订阅成交秀交易员列表回报
        /// </summary>
        /// <param name="errorCode"></param>
        private void OnSubscribeShowTradeUserResult(EnumErrorCode errorCode)
        {
            // Same relay for show-trade subscriptions, surfaced as OnRegisterShowTradeUser.
            if (OnRegisterShowTradeUser != null)
                OnRegisterShowTradeUser(errorCode);
        }

        #endregion
    }
}
