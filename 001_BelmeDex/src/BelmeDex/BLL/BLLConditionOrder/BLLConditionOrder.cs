/*
 * Sends condition-order requests (create, update, delete, list) through the trade dispatcher and
 * keeps the latest listed orders. Each request method returns true once the dispatcher call
 * returns without throwing, and false after logging an exception; the actual results arrive later
 * through the dispatcher events subscribed in the constructor. A list reply replaces
 * ConditionOrderList and raises OnConditionOrderListChanged. A change notification from the
 * dispatcher triggers a fresh List request for the current trading day, so the list is refreshed
 * through the same reply path.
 */
using BLL.BLLFactory;
using Common.Model;
using Common.NewModel;
using Common.Util;
using System;
using System.Collections.Generic;

namespace BLL
{
    public class BLLConditionOrder
    {
        public event Action OnConditionOrderListChanged;

        void TradeDispatcher_OnConditionOrderListResult(List<ConditionOrderEntity> dataList)
        {
            // Clearing first means a null reply leaves the list empty instead of keeping stale
            // orders; a non-null reply replaces the list with the dispatcher's own list object.
            this.ConditionOrderList.Clear();
            if (dataList != null)
            {
                this.ConditionOrderList = dataList;
            }
            if (OnConditionOrderListChanged != null)
                OnConditionOrderListChanged();
        }

        public event Action OnDataListChanged;

        void TradeDispatcher_OnConditionOrderListChangeResult()
        {
            // The window starts at 06:00 today, or at 06:00 yesterday before 6 am, and ends one
            // day after now; for example at 03:00 on the 10th it runs from 06:00 on the 9th to
            // 03:00 on the 11th, asking for at most 100 orders from offset 0.
            RequestConditionOrderListBody request = new RequestConditionOrderListBody()
            {
                count = 100,
                limitStart = 0,
                startTime = DateTime.Now.Hour >= 6 ? DateTime.Now.ToString("yyyy-MM-dd 06:00:00") :
                new DateTime(DateTime.Now.AddDays(-1).Year, DateTime.Now.AddDays(-1).Month, DateTime.Now.AddDays(-1).Day, 6, 0, 0).ToString("yyyy-MM-dd HH:mm:ss"),
                endTime = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd HH:mm:ss"),
            };
            List(request);
        }

        public List<ConditionOrderEntity> ConditionOrderList { get; private set; }

        public BLLConditionOrder()
        {
            this.ConditionOrderList = new List<ConditionOrderEntity>();
            BLLFactory.BLLFactory.ProxyDispatcher.TradeDispatcher.OnConditionOrderListResult += TradeDispatcher_OnConditionOrderListResult;
            BLLFactory.BLLFactory.ProxyDispatcher.TradeDispatcher.OnConditionOrderListChangeResult += TradeDispatcher_OnConditionOrderListChangeResult;
        }

        public void Load()
        {
        }

        /// <summary>
        /// 下单
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public bool Save(RequestConditionOrderBody request)
        {
            try
            {

                AppGlobal.Logger.Info("BLBLLConditionOrder.Save()：创建条件单");
                // True here only means the request was handed to the dispatcher; success or
                // failure of the order itself comes back through the dispatcher's events.
                BLLFactory.BLLFactory.ProxyDispatcher.TradeDispatcher.CreateConditionOrderOrder(request);

                return true;
            }
            catch (Exception ex)
            {
                AppGlobal.Logger.Error("BLLConditionOrder.Save()", ex);
                return false;
            }
        }

        public bool Update(RequestConditionOrderBody request)
        {
            try
            {

                AppGlobal.Logger.Info("BLBLLConditionOrder.Save()：修改条件单");
                BLLFactory.BLLFactory.ProxyDispatcher.TradeDispatcher.UpdateConditionOrderOrder(request);


                return true;
            }
            catch (Exception ex)
            {
                AppGlobal.Logger.Error("BLLConditionOrder.Update()", ex);
                return false;
            }
        }
        public bool Remove(int conditionOrderId)
        {
            try
            {
                BLLFactory.BLLFactory.ProxyDispatcher.TradeDispatcher.DeleteConditionOrder(conditionOrderId);
                return true;
            }
            catch (Exception ex)
            {
                AppGlobal.Logger.Error("BLLConditionOrder.Remove()", ex);
                return false;
            }
        }
        /// <summary>
        /// Called by outside code and by the change handler above; the reply is handled by
        /// TradeDispatcher_OnConditionOrderListResult.
        /// </summary>
        public bool List(RequestConditionOrderListBody request)
        {
            try
            {
                BLLFactory.BLLFactory.ProxyDispatcher.TradeDispatcher.ListConditionOrderOrder(request);
                AppGlobal.Logger.Info("BLBLLConditionOrder.Save()：保存条件单");
                return true;
            }
            catch (Exception ex)
            {
                AppGlobal.Logger.Error("BLLConditionOrder.Save()", ex);
                return false;
            }
        }
    }
}
