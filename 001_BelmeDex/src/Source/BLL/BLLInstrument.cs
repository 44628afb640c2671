/*
 * Holds the instrument, market, exchange-rate and product data fetched from the server. Each Load
 * or Req method only sends a request through the instrument dispatcher. The matching handler,
 * subscribed in the constructor, stores the reply and raises an event carrying the error code.
 * Market replies also update the matching entries in the quote module's DataList. Product-list
 * replies trigger one trading-time request per product, and OnResponseTime uses time replies to
 * rewrite a product's open and close times in ProductList. GetExchangeRate and GetOpenTimeRanges
 * answer lookups from the stored lists.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using Common.Enum;
using Common.Struct;
using Common.Util;
using Entity;

namespace BLL
{
    /// <summary>
    /// 合约类的业务处理类
    /// </summary>
    public class BLLInstrument
    {

        /// <summary>
        /// 数据列表发生改变了的事件
        /// </summary>
        public event System.Action<EnumErrorCode> OnDataListChanged;


        /// <summary>
        /// 合约行情列表发生改变事件
        /// </summary>
        public event System.Action<EnumErrorCode> OnInstrumentMarketListChanged;
        /// <summary>
        /// 合约列表
        /// </summary>
        public List<Instrument> DataList { get; private set; }

        /// <summary>
        /// 合约行情列表
        /// </summary>
        public List<ProtoBody_MarketData> InstrumentMarketList
        {
            get; private set;
        }


        /// <summary>
        /// 当前汇率
        /// </summary>
        public List<CurrentExchangeRate> CurrencyList
        {
            get; private set;
        }

        /// <summary>
        /// 商品目录数据
        /// </summary>
        public List<ProtoBody_ProductCategory> ProductCatList
        {
            get;private set;
        }

        /// <summary>
        /// 商品列表信息
        /// </summary>
        public List<ProtoBody_Product> ProductList 
        {
            get;private set;
        }

        /// <summary>
        /// 当前已汇率发送回报
        /// </summary>
        public event  System.Action<EnumErrorCode> OnCurrencyList;

        /// <summary>
        /// 请求商品目录回报
        /// </summary>
        public event System.Action<EnumErrorCode, List<ProtoBody_ProductCategory>> OnProductCatList;

        /// <summary>
        /// 请求商品列表回报
        /// </summary>
        public event System.Action<EnumErrorCode, List<ProtoBody_Product>> OnProductList;

        /// <summary>
        /// CurrencyList is the only list created here. The others stay null until their first reply
        /// arrives.
        /// </summary>
        public BLLInstrument()
        {
            CurrencyList = new List<CurrentExchangeRate>();
            BLLFactory.ProxyDispatcher.IntrumentDispatcher.OnReqInstrumentList += OnInstrumentListResult;
            BLLFactory.ProxyDispatcher.IntrumentDispatcher.OnReqInstrumentMarketList += OnInstrumentMarketListResult;
            BLLFactory.ProxyDispatcher.IntrumentDispatcher.OnReqExchangeRate += OnCurrentExchangeRateResult;
            BLLFactory.ProxyDispatcher.IntrumentDispatcher.OnReqProductCatList += IntrumentDispatcher_OnReqProductCatList;
            BLLFactory.ProxyDispatcher.IntrumentDispatcher.OnReqProductList += IntrumentDispatcher_OnReqProductList;
            BLLFactory.ProxyDispatcher.IntrumentDispatcher.OnResponseTime += IntrumentDispatcher_OnResponseTime;

          
        }

        /// <summary>
        /// 获取时间回报
        /// </summary>
        /// <param name="obj"></param>
        void IntrumentDispatcher_OnResponseTime(Common.Model.ResponseTime obj)
        {
            // Empty replies are ignored. Only the first entry's goodsId selects the product, and
            // entries 0, 1 and 2 fill time slots 1, 2 and 3.
            if (obj.data != null && obj.data.Count() > 0) 
            {
                int id = obj.data[0].goodsId;
                for (int i = 0; i < ProductList.Count; i++) 
                {
                    if (ProductList[i].productId == id) 
                    {
                        // A new object replaces the list entry, with every other field copied
                        // over. For example, a reply with two entries sets slots 1 and 2 and keeps
                        // the product's previous openTime3 and closeTime3.
                        ProtoBody_Product item = new ProtoBody_Product
                        {
                            cat_id =ProductList[i].cat_id,productName = ProductList[i].productName, productCode = ProductList[i].productCode, productId = ProductList[i].productId,
                            tickSize = ProductList[i].tickSize,
                            openTime1 = obj.data[0].openingTime,
                            openTime2 = obj.data.Count() > 1 ? obj.data[1].openingTime : ProductList[i].openTime2,
                            openTime3 = obj.data.Count() > 2 ? obj.data[2].openingTime : ProductList[i].openTime3,
                            closeTime1 = obj.data[0].closingTime,
                            closeTime2 = obj.data.Count() > 1 ? obj.data[1].closingTime : ProductList[i].closeTime2,
                            closeTime3 = obj.data.Count() > 2 ? obj.data[2].closingTime : ProductList[i].closeTime3,
                        };

                        ProductList[i] = item;
                        // Stops at the first product with that id; an id with no match changes
                        // nothing.
                        return;
                    }
                }
            }
        }



        public event System.Action OnTimeLoaded;

        /// <summary>
        /// 获取时间
        /// </summary>
        public void LoadTime(int id) 
        {
            BLLFactory.ProxyDispatcher.ProxyClient.SendProtoBody(1, null, id);
        }


        /// <summary>
        /// 加载数据列表
        /// </summary>
        public void Load()
        {
            AppGlobal.Logger.Info("BLLInstrument.Load()：加载合约列表");

            // The list arrives later in OnInstrumentListResult, which replaces DataList.
            BLLFactory.ProxyDispatcher.IntrumentDispatcher.ReqInstrumentList(0);
        }


        /// <summary>
        /// 加载数据列表结果，路由到此处
        /// </summary>
        /// <param name="errorCode"></param>
        /// <param name="instrumentList"></param>
        private void OnInstrumentListResult(EnumErrorCode errorCode, List<ProtoBody_Instrument> instrumentList)
        {
            AppGlobal.Logger.Info("BLLInstrument.OnInstrumentListResult()：加载合约列表回报");
           

            // On failure or a null list, DataList becomes empty rather than keeping the old data.
            // OnDataListChanged is still raised, with the error code telling the cases apart.
            if (errorCode == EnumErrorCode.Success && instrumentList != null)
            {
                this.DataList = instrumentList.Select(x => new Instrument(x)).ToList();
            }
            else
            {
                this.DataList = new List<Instrument>();
            }

            if (this.OnDataListChanged != null)
            {
                OnDataListChanged(errorCode);
            }
        }


        /// <summary>
        /// 加载合约行情列表
        /// </summary>
        public void LoadInstrumentMarket()
        {
            AppGlobal.Logger.Info("BLLInstrument.Load()：加载合约行情列表");

            BLLFactory.ProxyDispatcher.IntrumentDispatcher.ReqInstrumentMarketList(0);
        }

        /// <summary>
        /// 加载合约行情结果，路由到此处
        /// </summary>
        /// <param name="errorCode"></param>
        /// <param name="instrumentMarketList"></param>
        private void OnInstrumentMarketListResult(EnumErrorCode errorCode, List<ProtoBody_MarketData> instrumentMarketList)
        {
            AppGlobal.Logger.Info("BLLInstrument.OnInstrumentMarketListResult()：加载合约行情列表回报");
            // On failure, InstrumentMarketList keeps its previous value, but the change event is
            // still raised.
            if (errorCode == EnumErrorCode.Success && instrumentMarketList != null)
            {
                InstrumentMarketList = instrumentMarketList;
                for (int i = 0; i < instrumentMarketList.Count; i++)
                {
                    // Each market record is matched to a quote by instrument id with a linear
                    // search. Records without a matching quote are skipped.
                    ProtoBody_MarketData instrumnrtMarket=instrumentMarketList.ElementAt(i);

                    //找到合约列表的对应项
                    Entity.Quote quote = BLLFactory.Instance.Quote.DataList.FirstOrDefault(x => x.InstrumentId == instrumnrtMarket.instrumentId);
                    if (quote != null)
                    {
                        quote.Update(instrumnrtMarket);
                    }
                    
                }
            }

            if (this.OnInstrumentMarketListChanged != null)
            {
                OnInstrumentMarketListChanged(errorCode);
            }
        }

        /// <summary>
        /// 加载汇率
        /// </summary>
        public void LoadCurrency()
        {
            AppGlobal.Logger.Info("BllInstrument.LoadCurrency():加载汇率列表");
            BLLFactory.ProxyDispatcher.IntrumentDispatcher.ReqExchangeRate();
        }

        /// <summary>
        /// 加载汇率结果，路由到此处
        /// </summary>
        /// <param name="errorCode"></param>
        /// <param name="list"></param>
        private void OnCurrentExchangeRateResult(EnumErrorCode errorCode, List<ProtoBody_CurrentExchangeRate> list)
        {
            AppGlobal.Logger.Info("BLLInstrument.OnCurrentExchangeRateResult()：加载汇率列表回报");
          

            // Rates are appended without clearing the list, so a second successful load adds
            // another entry per currency. GetExchangeRate returns the one added first.
            if (errorCode == EnumErrorCode.Success && list != null)
            {
                foreach (var item in list)
                {
                    CurrentExchangeRate model = new CurrentExchangeRate(item);
                    CurrencyList.Add(model);
                }
            }
            if (this.OnCurrencyList != null)
            {
                OnCurrencyList(errorCode);
            }
        }

        /// <summary>
        /// 获取某商品对应的汇率
        /// </summary>
        /// <param name="currency">币种</param>
        /// <returns></returns>
        public double GetExchangeRate(string currency)
        {
            // Linear search by exact currency string. It returns 0 when the currency is unknown,
            // so anything multiplied by that rate becomes 0.
            for (int i = 0; i < CurrencyList.Count; i++)
            {
                if (CurrencyList[i].Currency == currency)
                {
                    return CurrencyList[i].ExchangeRate;
                }
            }
            return 0;
        }

        /// <summary>
        /// 请求商品目录
        /// </summary>
        public void ReqProductCatList()
        {
            BLLFactory.ProxyDispatcher.IntrumentDispatcher.ReqProductCatList();
        }

        /// <summary>
        /// 请求商品列表
        /// </summary>
        public void ReqProductList()
        {
            BLLFactory.ProxyDispatcher.IntrumentDispatcher.ReqProductList();
        }

        /// <summary>
        /// 商品目录回报
        /// </summary>
        /// <param name="errorCode"></param>
        private void IntrumentDispatcher_OnReqProductCatList(EnumErrorCode errorCode,List<ProtoBody_ProductCategory> list) 
        {
            // A failed reply leaves ProductCatList unchanged, yet the received list is still
            // passed to OnProductCatList.
            if (errorCode == EnumErrorCode.Success)
            {
                ProductCatList = list;
            }
            if (this.OnProductCatList != null) 
            {
                OnProductCatList(errorCode, list);
            }
        }


        /// <summary>
        /// 商品列表回报
        /// </summary>
        /// <param name="errorCode"></param>
        private void IntrumentDispatcher_OnReqProductList(EnumErrorCode errorCode, List<ProtoBody_Product> list)
        {
            // A trading-time request is sent for every product in the reply, whatever the error
            // code, before ProductList is assigned below.
            foreach (ProtoBody_Product item in list) 
            {
                LoadTime(item.productId);
            }
      
            // As with the category reply, failure keeps the old ProductList while the event still
            // carries the received list.
            if (errorCode == EnumErrorCode.Success)
            {
                ProductList = list;
            }
            if (this.OnProductList != null)
            {
                OnProductList(errorCode, list);
            }
        }

        /// <summary>
        /// 获取交易时间
        /// </summary>
        /// <param name="productCode"></param>
        /// <returns></returns>
        public List<OpenTimeRange> GetOpenTimeRanges(string productCode) 
        {
            // Returns null when products have not loaded or no product has this code. Otherwise it
            // returns the ranges built by the first matching product's own GetOpenTimeRanges.
            if (ProductList != null) 
            {
                foreach (ProtoBody_Product item in ProductList) 
                {
                   if(item.productCode==productCode)
                   {
                       return item.GetOpenTimeRanges();
                   }

                }
            }
            return null;
        }

      
     
       

       
    }
}
