/*
 * Keeps the user's condition-order list in step with the engine service over HTTP. Each public
 * method runs its request on a newly started task. Save, cancel and update post a form body, parse
 * the reply and then call ListHttp, so the cached list is fetched again. ListHttp replaces
 * ConditionOrderList with the server data and raises OnConditionOrderListChanged, while a write
 * reply with a non-zero Code passes its message to OnHttpMessage. Exceptions are logged and
 * swallowed, so a write that throws also skips the follow-up refresh.
 */
using Common.Model;
using Common.NewModel;
using Common.Util;
using Core.Model;
using Newtonsoft.Json;
using ServiceProxy;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Threading.Tasks;
using ELREVIA;

namespace BLL
{
    /// <summary>
    /// 条件单业务类
    /// </summary>
    public class BLLConditionOrder
    {
        /// <summary>
        /// 条件单列表
        /// </summary>
        public List<ConditionOrderDto> ConditionOrderList { get; private set; }

        /// <summary>
        /// Raised with the server's ErrorMsg when a save, cancel or update reply carries a non-zero
        /// Code.
        /// </summary>
        public event Action<string> OnHttpMessage;


        /// <summary>
        /// 构造函数 
        /// </summary>
        public BLLConditionOrder()
        {
            this.ConditionOrderList = new List<ConditionOrderDto>();
        }


        #region Http

        /// <summary>
        /// http获取条件单列表通知
        /// </summary>
        public event Action OnConditionOrderListChanged;

        /// <summary>
        /// http获取条件单列表
        /// </summary>
        public void ListHttp()
        {
            Task task = new Task(() =>
            {
                // A single page of at most 100 orders, starting at offset 0, is requested and no
                // further pages are fetched, so orders past the first 100 in the window do not
                // appear.
                const int limitCount = 100;

                DateTime dtNow = DateTime.Now;
                int? limitStart = 0;
                // The window starts at the most recent 06:00. For example, at 14:30 on day D it is
                // D 06:00:00, and at 03:00 on day D it is D-1 06:00:00, so the hours before 06:00
                // count with the previous day.
                string startTime = dtNow.Hour >= 6 ? dtNow.ToString("yyyy-MM-dd 06:00:00") : new DateTime(dtNow.AddDays(-1).Year, dtNow.AddDays(-1).Month, dtNow.AddDays(-1).Day, 6, 0, 0).ToString("yyyy-MM-dd HH:mm:ss");
                // The end is one day after the current moment, e.g. 14:30 on day D gives D+1
                // 14:30:00.
                string endTime = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd HH:mm:ss");

                try
                {
                    AppGlobal.Logger.Info("H获取条件单列表");

                    string baseUrl = ConfigurationManager.AppSettings["EngineAddress"];
                    string body = string.Format("from=pc&userToken={0}&startTime={1}&endTime={2}&limitStart={3}&count={4}", DispatcherConverter.Token, startTime, endTime, limitStart, limitCount);

                    string result = HttpWebRequestHelper.HttpGet(baseUrl + "/conditionOrder/getMyConditionOrder.in", body);

                    Resp<List<ConditionOrderDto>> resp = JsonConvert.DeserializeObject<Resp<List<ConditionOrderDto>>>(result);

                    // Only Code 0 touches the list; any other reply keeps the previous list and
                    // raises no event.
                    if (resp != null && resp.Code == 0)
                    {
                        TradeDispatcher_OnConditionOrderListResultHttp(resp.Data);
                    }
                }
                catch (Exception ex)
                {
                    AppGlobal.Logger.Error("H获取条件单列表:", ex);
                }
            });
            task.Start();
        }

        /// <summary>
        /// 获取条件单列表数据回报
        /// </summary>
        /// <param name="dataList"></param>
        private void TradeDispatcher_OnConditionOrderListResultHttp(List<ConditionOrderDto> dataList)
        {
            // The old list object is cleared first, so anyone holding the earlier reference sees
            // it empty. The property then points to the server's list, or stays on the emptied
            // list when Data is null.
            this.ConditionOrderList.Clear();

            if(dataList != null)
            {
                this.ConditionOrderList = dataList;
            }

            // Fires from the worker task's thread, even when the list ended up empty.
            if (OnConditionOrderListChanged != null) OnConditionOrderListChanged();
        }

        /// <summary>
        /// http保存条件单
        /// </summary>
        /// <param name="request"></param>
        public void SaveHttp(RequestConditionOrderBody request)
        {
            Task task = new Task(() =>
            {
                try
                {
                    AppGlobal.Logger.Info("H创建条件单");

                    string baseUrl = ConfigurationManager.AppSettings["EngineAddress"];
                    // goodsId is read through .Value, so a null goodsId throws here; the exception
                    // is caught and logged below, and no request or refresh happens.
                    string body = string.Format("userToken={0}&isAction={1}&contract={2}&goodsId={3}&boardLogCount={4}&upDown={5}&symbol={6}&specifiedNum={7}"
                        , DispatcherConverter.Token, request.isAction, request.contract, request.goodsId.Value, request.boardLogCount, request.upDown, request.symbol
                        , request.specifiedNum);

                    // reservePrice is optional and is appended only when it has a value.
                    if (request.reservePrice != null)
                    {
                        body += string.Format("&reservePrice={0}", request.reservePrice);
                    }

                    string result = HttpWebRequestHelper.HttpPost(baseUrl + "/conditionOrder/addConditionOrder.in", body);

                    Resp<string> resp = JsonConvert.DeserializeObject<Resp<string>>(result);

                    // A non-zero Code forwards the server's ErrorMsg to OnHttpMessage; the list is
                    // refreshed after either outcome.
                    if (resp == null || resp.Code != 0)
                    {
                        if (OnHttpMessage != null) OnHttpMessage(resp.ErrorMsg);
                    }

                    // ListHttp starts a separate task, so this task ends without waiting for the
                    // new list.
                    ListHttp();
                }
                catch (Exception ex)
                {
                    AppGlobal.Logger.Error("H创建条件单", ex);
                }
            });
            task.Start();
        }

        /// <summary>
        /// http删除条件单
        /// </summary>
        /// <param name="conditionOrderId"></param>
        public void RemoveHttp(int conditionOrderId)
        {
            Task task = new Task(() =>
            {
                try
                {
                    AppGlobal.Logger.Info(string.Format("H删除条件单:{0}", conditionOrderId));

                    string baseUrl = ConfigurationManager.AppSettings["EngineAddress"];
                    // The order is identified only by conditionOrderId, sent alongside the session
                    // token.
                    string body = string.Format("from=pc&userToken={0}&conditionOrderId={1}", DispatcherConverter.Token, conditionOrderId);

                    string result =HttpWebRequestHelper.HttpPost(baseUrl + "/conditionOrder/updateConditionOrderForCancel.in", body);

                    Resp<string> resp = JsonConvert.DeserializeObject<Resp<string>>(result);

                    if (resp == null || resp.Code != 0)
                    {
                        if (OnHttpMessage != null) OnHttpMessage(resp.ErrorMsg);
                    }

                    // Refreshes the list even when the cancel reply reported an error.
                    ListHttp();                     
                }
                catch (Exception ex)
                {
                    AppGlobal.Logger.Error(string.Format("H删除条件单:{0}", conditionOrderId), ex);
                }
            });
            task.Start();
        }

        /// <summary>
        /// http更新条件单
        /// </summary>
        /// <param name="request"></param>
        public void UpdateHttp(RequestConditionOrderBody request)
        {
            Task task = new Task(() =>
            {
                try
                {
                    AppGlobal.Logger.Info(string.Format("H修改条件单:{0}",request.conditionOrderId));

                    string baseUrl = ConfigurationManager.AppSettings["EngineAddress"];
                    // Only boardLogCount, symbol and specifiedNum are sent as values to change;
                    // other request fields such as reservePrice are not part of an update.
                    string body = string.Format("from=pc&userToken={0}&conditionOrderId={1}&boardLogCount={2}&symbol={3}&specifiedNum={4}"
                        , DispatcherConverter.Token, request.conditionOrderId, request.boardLogCount, request.symbol, request.specifiedNum);

                    string result = HttpWebRequestHelper.HttpPost(baseUrl + "/conditionOrder/updateConditionOrder.in", body);

                    Resp<string> resp = JsonConvert.DeserializeObject<Resp<string>>(result);

                    if (resp == null || resp.Code != 0)
                    {
                        if (OnHttpMessage != null) OnHttpMessage(resp.ErrorMsg);
                    }

                    // Refreshes the list in the same way as save and cancel, including after an
                    // error reply.
                    ListHttp();
                }
                catch (Exception ex)
                {
                    AppGlobal.Logger.Error(string.Format("H修改条件单:{0}", request.conditionOrderId), ex);
                }
            });
            task.Start();
        }
        #endregion
    }
}
