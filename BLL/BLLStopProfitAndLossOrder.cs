/*
 * Sends a position's stop-profit and stop-loss prices to the engine host, then reloads positions.
 * It also sums the volumes of working stop orders that share an order's instrument and direction.
 */
using Core.Dto;
using System;
using System.Collections.Generic;
using Core.Model;
using Newtonsoft.Json;
using ServiceProxy;
using System.Threading.Tasks;
using Common.Util;
using Entity;
using ELREVIA;
using System.Configuration;

namespace BLL
{
    public class BLLStopProfitAndLossOrder
    {
        public List<Entity.StopProfitAndLossOrder> DataList { get; private set; }

        public BLLStopProfitAndLossOrder()
        {
            DataList = new List<Entity.StopProfitAndLossOrder>();
        }


        public void AddHttp(Entity.StopProfitAndLossOrder order) 
        {

            var t = new Task(() =>
            {
                // Direction 2 is sent as upDown 0; every other direction is sent as 1.
                var upDown =(byte)order.Direction == 2 ? 0: 1;
               
                AppGlobal.Logger.Info("BLLStopProfitAndLossOrder.AddHttp()：创建止盈止损单");
                string engineHost = ConfigurationManager.AppSettings["EngineAddress"];
                var post = string.Format("userToken={0}&goodsId={1}&upDown={2}&stopLoss={3}&stopProfit={4}&contract={5}"
                    ,DispatcherConverter.Token, order.InstrumentID, upDown,order.StopLossPrice,order.StopWinPrice,order.ContractID);
                // The reply is not checked. Positions are reloaded afterwards so PositionList
                // picks up the stop prices the server returns.
                var result = HttpWebRequestHelper.HttpPost(engineHost + "/tradeOrder/updateTradeOrderForMerge.in", post);
                BLLFactory.Instance.Position.LoadHttp();
            });

            t.Start();
        }

        
         public void FindSimilarVolume(Entity.StopProfitAndLossOrder order, out int StopWinVolume, out int StopLossVolume)
        {
            StopWinVolume = 0;
            StopLossVolume = 0;

            // Only Working orders with the same code and direction count. An order with both a
            // stop-win and a stop-loss price adds its volume to both totals, e.g. 3 lots with both
            // set give 3 and 3.
            foreach (var item in DataList)
            {
                //必须是未处理的字段
                if (item.OrderStatus == Common.Enum.EnumSPLOrderStatus.Working)
                {
                    //1.找到相同商品，相同方向
                    if (order.InstrumentCode == item.InstrumentCode && order.Direction == item.Direction)
                    {
                        if (item.StopWinPrice > 0)
                            StopWinVolume += item.TotalVolume;

                        if (item.StopLossPrice > 0)
                            StopLossVolume += item.TotalVolume;
                    }
                }
            }
        }
    }
}
