/*
 * Sends shout orders for the logged-in user and collects shout and show-trade replies from the
 * shout-and-show dispatcher. ShoutOrder only builds and sends the request. OnShoutOrderResult and
 * OnShowTradeResult convert each reply with the instrument precision, append it to the matching
 * list and raise the add event. The lists hold only replies received since construction.
 */
using System;
using System.Collections.Generic;
using Entity;
using ServiceController;
using Common.Struct;
using Common.Util;

namespace BLL
{
    public class BLLShoutAndShowOrder
    {
        /// <summary>
        /// 喊单成功事件
        /// </summary>
        public event Action<ShoutOrder> OnShoutOrderAdd;
        /// <summary>
        /// 晒单成功事件
        /// </summary>
        public event Action<ShoutTradeInfo> OnShowOrderAdd;
        /// <summary>
        /// 喊单，不加载历史数据，只存储当次设置的数据
        /// </summary>
        public List<ShoutOrder> ShoutOrderList { get; private set; }
        /// <summary>
        /// 晒单，不加载历史数据，只存储当次设置的数量
        /// </summary>
        public List<ShoutTradeInfo> ShowOrderList { get; private set; }
        /// <summary>
        /// ShowOrderList is not created here; it stays null until the first show-trade reply
        /// creates it.
        /// </summary>
        public BLLShoutAndShowOrder()
        {
            ShoutOrderList = new List<ShoutOrder>();
            BLLFactory.ProxyDispatcher.ShoutAndShowDispatcher.OnShoutOrder += OnShoutOrderResult;
            BLLFactory.ProxyDispatcher.ShoutAndShowDispatcher.OnShowTrade += OnShowTradeResult;
        }
        /// <summary>
        /// 喊单（completed）
        /// </summary>
        /// <param name="shoutOrder"></param>
        private void OnShoutOrderResult(Common.Enum.EnumErrorCode errCode, ProtoBody_ShoutOrder shoutOrder)
        {
            AppGlobal.Logger.Info("BLLShoutAndShowOrder.OnShoutOrderResult：喊单回报");
            // Recreated if null, so a reply can always be appended.
            if (ShoutOrderList == null)
                ShoutOrderList = new List<ShoutOrder>();
            //获取品种合约精度
            int insPrecision = BLLFactory.Instance.InstrumentWhiteList.GetInstrumentPrecision(shoutOrder.instrumentCode);
            // errCode is not consulted; every reply is appended and announced.
            ShoutOrder order = new ShoutOrder(shoutOrder, insPrecision);

            ShoutOrderList.Add(order);
            // Copying the delegate to a local before the null check means a listener that
            // unsubscribes in between cannot cause a call through null.
            var handler = OnShoutOrderAdd;
            if (handler != null)
                handler(order);
        }
         /// <summary>
        /// 晒单
        /// </summary>
        /// <param name="showOrder"></param>
        private void OnShowTradeResult(Common.Enum.EnumErrorCode errCode, ProtoBody_ShoutTradeInfo showOrder)
        {
            AppGlobal.Logger.Info("BLLShoutAndShowOrder.OnShowTradeResult：晒单回报");
            // Created on the first show-trade reply.
            if (ShowOrderList == null)
                ShowOrderList = new List<ShoutTradeInfo>();
            //获取品种合约精度
            int insPrecision = BLLFactory.Instance.InstrumentWhiteList.GetInstrumentPrecision(showOrder.instrumentName);
            ShoutTradeInfo order = new ShoutTradeInfo(showOrder, insPrecision);

            ShowOrderList.Add(order);
            var showHandler = OnShowOrderAdd;
            if (showHandler != null)
                showHandler(order);
        }

        public void ShoutOrder(ShoutOrder order)
        {
            AppGlobal.Logger.Info("BLLShoutAndShowOrder.ShoutOrder()：喊单");
            // The user id and account name come from the current login, so this must run after
            // login.
            ProtoBody_ShoutOrder ShowOrder = new ProtoBody_ShoutOrder()
            {
                userId = BLLFactory.Instance.Login.LoginUser.UserID,
                accountName = BLLFactory.Instance.Login.LoginUser.AccountName,
                instrumentName = order.InstrumentName,//合约code
                instrumentCode = order.InstrumentCode,//合约code，服务器用这个字段查询
                InstrumentID = order.InstrumentID,//合约id
                flag = order.Flag,//0:多，1:空
                buyPrice = order.BuyPrice,//指定买额
                sellPrice = order.SellPrice//指定卖价
            };
            // The reply comes back through OnShoutOrderResult.
            BLLFactory.ProxyDispatcher.ShoutAndShowDispatcher.ShoutOrder(ShowOrder);
        }
    }
}
