/*
 * Keeps the user's untriggered stop-profit and stop-loss orders in DataList. Load, Add, Remove and
 * Update only send trade-dispatcher requests. The three handlers subscribed in the constructor
 * receive the replies, convert them with the instrument precision and tick size from the
 * whitelist, and then replace, add or patch entries by OrderID. Create and cancel results are
 * announced through OnSPLOrder, edits through OnUpdateSPLOrder and list changes through
 * OnDataListChanged. FindSimilarVolume reads DataList to total the pending volume already set on
 * one instrument and direction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Enum;
using Common.Struct;
using Entity;
using ServiceController;
using Common.Util;

namespace BLL
{
    public class BLLStopProfitAndLossOrder
    {
        public List<StopProfitAndLossOrder> DataList { get; private set; }

        public event Action<EnumErrorCode, StopProfitAndLossOrder> OnSPLOrder;

        public event Action<EnumErrorCode, StopProfitAndLossOrder> OnUpdateSPLOrder;

        public event Action<EnumErrorCode> OnDataListChanged;

        public BLLStopProfitAndLossOrder()
        {
            DataList = new List<StopProfitAndLossOrder>();

            BLLFactory.ProxyDispatcher.TradeDispatcher.OnConditionAndLossOrderResult += OnConditionAndLossOrderResult;
            BLLFactory.ProxyDispatcher.TradeDispatcher.OnGetConditionAndLossOrderResult += OnGetConditionAndLossOrderResult;
            BLLFactory.ProxyDispatcher.TradeDispatcher.OnUpdateLossOrderResult += OnUpdateLossOrderResult;
        }

        /// <summary>
        /// 加载止盈止损单
        /// </summary>
        public void Load()
        {
            AppGlobal.Logger.Info("BLLStopProfitAndLossOrder.Load()：加载所有未触发的止盈止损单列表");
            // orderType 2 selects the stop-profit/stop-loss kind; Remove sends the same value.
            ProtoBody_GetUnTriggerConditionAndLossOrder req = new ProtoBody_GetUnTriggerConditionAndLossOrder
            {
                userID = BLLFactory.Instance.Login.LoginUser.UserID,
                orderType = 2//目前只能加载对应合约的止盈止损
            };
            BLLFactory.ProxyDispatcher.TradeDispatcher.GetUnTriggerConditionAndLossOrder(req);
        }

        /// <summary>
        /// 所有未触发的止盈止损单列表查询回报
        /// </summary>
        /// <param name="cOrderList"></param>
        void OnGetConditionAndLossOrderResult(EnumErrorCode errorCode, EnumSPLOrderType type, List<ProtoBody_ConditionAndLossOrder> cOrderList)
        {
            AppGlobal.Logger.Info("BLLStopProfitAndLossOrder.OnGetConditionAndLossOrderResult()：加取所有未触发的止盈止损单列表回报");
            if (cOrderList != null)
            {
                // A null reply leaves DataList as it was; otherwise the list is replaced.
                DataList.Clear();
                var splOrderList = cOrderList.Select(x =>
                {
                    int insPrecision = BLLFactory.Instance.InstrumentWhiteList.GetInstrumentPrecision(x.instrumentName);//获取品种合约精度
                    // Each instrument must be in the whitelist, since its TickSize is read
                    // directly from the returned object.
                    InstrumentBaseInfo InstrumentBaseInfo = BLLFactory.Instance.InstrumentWhiteList.GetInstrumentByCode(x.instrumentName);//获取对应合约信息
                    return new StopProfitAndLossOrder(x, insPrecision, InstrumentBaseInfo.TickSize);//按合约精度转换保留小数位数
                }).ToList();
                DataList.AddRange(splOrderList);
            }
            if (OnDataListChanged != null)
            {
                OnDataListChanged(errorCode);
            }
        }

        /// <summary>
        /// 添加止盈止损单
        /// </summary>
        /// <param name="order"></param>
        public void Add(StopProfitAndLossOrder order)
        {
            AppGlobal.Logger.Info("BLLStopProfitAndLossOrder.Add()：创建止盈止损单");
            // The result arrives in OnConditionAndLossOrderResult.
            BLLFactory.ProxyDispatcher.TradeDispatcher.CreateConditionAndLossOrder(order.ToStruct());
        }

        /// <summary>
        /// 移除止盈止损单
        /// </summary>
        public void Remove(int orderId)
        {
            AppGlobal.Logger.Info("BLLStopProfitAndLossOrder.Remove()：撤销止盈止损单");
            ProtoBody_CancelConditionAndLossOrder req = new ProtoBody_CancelConditionAndLossOrder
            {
                orderID = orderId,
                orderType = 2
            };

            // The cancel result also arrives in OnConditionAndLossOrderResult.
            BLLFactory.ProxyDispatcher.TradeDispatcher.CancelConditionAndLossOrder(req);
        }

        /// <summary>
        /// 修改止盈止损单
        /// </summary>
        public void Update(StopProfitAndLossOrder order)
        {
            AppGlobal.Logger.Info("BLLStopProfitAndLossOrder.Add()：创建止盈止损单");
            BLLFactory.ProxyDispatcher.TradeDispatcher.UpdateStopLossOrder(order.ToStruct());
        }

        /// <summary>
        /// 止盈止损单（下单/撤单）回报
        /// </summary>
        void OnConditionAndLossOrderResult(ProtoBody_ConditionAndLossOrderResult result)
        {
            AppGlobal.Logger.Info("BLLStopProfitAndLossOrder.OnConditionAndLossOrderResult()：止盈止损单（下单/撤单）回报");
            EnumErrorCode errorCode = (EnumErrorCode)result.errCode;
            int insPrecision = BLLFactory.Instance.InstrumentWhiteList.GetInstrumentPrecision(result.cOrder.instrumentName);//获取品种合约精度
            InstrumentBaseInfo InstrumentBaseInfo = BLLFactory.Instance.InstrumentWhiteList.GetInstrumentByCode(result.cOrder.instrumentName);//获取对应合约信息
            StopProfitAndLossOrder order = new StopProfitAndLossOrder(result.cOrder, insPrecision, InstrumentBaseInfo.TickSize);
            // OnSPLOrder is raised for every result, failures included, before DataList changes.
            if (OnSPLOrder != null)
            {
                OnSPLOrder(errorCode, order);
            }
            // Only a successful result touches DataList. A new OrderID is appended and a known one
            // is updated in place; no entry is removed here.
            if (errorCode == EnumErrorCode.SUCCESS)
            {
                StopProfitAndLossOrder existing = DataList.FirstOrDefault(x => x.OrderID == order.OrderID);
                if (existing == null)
                {
                    DataList.Add(order);
                }
                else
                {
                    existing.Update(order);
                }

                if (OnDataListChanged != null)
                {
                    OnDataListChanged(errorCode);
                }
            }
        }
        /// <summary>
        /// 止盈止损单（修改）回报
        /// </summary>
        /// <param name="result"></param>
        public void OnUpdateLossOrderResult(ProtoBody_ConditionAndLossOrderResult result)
        {
            AppGlobal.Logger.Info("BLLStopProfitAndLossOrder.OnUpdateLossOrderResult()：止盈止损单修改回报");
            EnumErrorCode errorCode = (EnumErrorCode)result.errCode;
            int insPrecision = BLLFactory.Instance.InstrumentWhiteList.GetInstrumentPrecision(result.cOrder.instrumentName);//获取品种合约精度
            InstrumentBaseInfo InstrumentBaseInfo = BLLFactory.Instance.InstrumentWhiteList.GetInstrumentByCode(result.cOrder.instrumentName);//获取对应合约信息
            StopProfitAndLossOrder order = new StopProfitAndLossOrder(result.cOrder, insPrecision, InstrumentBaseInfo.TickSize);

            // An edit is applied locally only if the order is already listed and still
            // PreTriggerPending. Otherwise even a server success is reported as
            // CANNOT_MODIFY_ORDER_SPL and DataList is left alone. OnDataListChanged is not raised
            // on this path.
            if (errorCode == EnumErrorCode.SUCCESS)
            {
                StopProfitAndLossOrder existing = DataList.FirstOrDefault(x => x.OrderID == order.OrderID);
                if (existing != null && existing.OrderStatus == EnumSPLOrderStatus.PreTriggerPending)
                {
                    existing.Update(order);
                }
                else
                {
                    errorCode = EnumErrorCode.CANNOT_MODIFY_ORDER_SPL;
                }
            }

            // Listeners receive the newly built order, not the stored entry.
            if (OnUpdateSPLOrder != null)
            {
                OnUpdateSPLOrder(errorCode, order);
            }
        }

        /// <summary>
        /// 单页止盈止损显示列表最大挂单量查找(计算单页界面的止盈止损数量)
        /// </summary>
        /// <param name="order">正在设置的止盈止损单</param>
        /// <param name="StopWinVolume">止盈显示量</param>
        /// <param name="StopLossVolume">止损显示量</param>
        public void FindSimilarVolume(StopProfitAndLossOrder order, out int StopWinVolume, out int StopLossVolume)
        {
            StopWinVolume = 0;
            StopLossVolume = 0;
            // Sums the TotalVolume of pending entries with the same instrument code and direction;
            // an entry with both prices above 0 counts toward both totals. Pending entry A with 3
            // lots and only a win price, plus entry B with 2 lots and both prices, give
            // StopWinVolume 5 and StopLossVolume 2.
            foreach (StopProfitAndLossOrder model in this.DataList)
            {
                if (model.OrderStatus == EnumSPLOrderStatus.PreTriggerPending
                    && order.InstrumentCode == model.InstrumentCode
                    && order.Direction == model.Direction)
                {
                    if (model.StopWinPrice > 0) //止盈
                    {
                        StopWinVolume += model.TotalVolume;
                    }
                    if (model.StopLossPrice > 0)
                    {
                        StopLossVolume += model.TotalVolume;
                    }
                }
            }
        }
    }
}
