/*
 * Loads the trading catalogue from the EngineAddressShared service over HTTP and turns it into the
 * body objects the rest of the client uses. LoadHttp runs one task for the whole load. That task
 * fetches the goods list and expands each goods item into instrument and base-info rows, one per
 * contract. It publishes these rows to DataList and to the factory's instrument white list, then
 * stores the products and starts another task that fills in up to three trading sessions per
 * product. Afterwards it fetches per-goods minimum deposits into the white list's user data.
 * Exchange rates and product categories load on separate tasks, and categories are only loaded
 * until one load succeeds. Most failures are swallowed without logging, so the events simply do
 * not fire.
 */
using Common.Enum;
using Common.Model;
using Common.Struct;
using Common.Util;
using Core.Dto;
using Core.Model;
using Newtonsoft.Json;
using ServiceProxy;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using ELREVIA;

namespace BLL
{
    /// <summary>
    /// 合约业务类
    /// </summary>
    public class BLLInstrument
    {
        /// <summary>
        /// 合约缓存列表
        /// </summary>
        public List<Entity.Instrument> DataList { get; private set; }

        /// <summary>
        /// 合约行情列表
        /// </summary>
        public List<ProtoBody_MarketData> InstrumentMarketList { get; private set; }

        /// <summary>
        /// 商品分类信息
        /// </summary>
        public List<ProtoBody_ProductCategory> ProductCatList { get; private set; }

        /// <summary>
        /// 商品信息
        /// </summary>
        public List<ProtoBody_Product> ProductList { get; private set; }

        /// <summary>
        /// Replaced as a whole by LoadCurrencyHttp and stays null until a load succeeds.
        /// </summary>
        public List<ExchangeRateDto> CurrencyList { get; private set; }

        /// <summary>
        /// Set once a category load succeeds; after that, ReqProductCatListHttp returns without
        /// making a request.
        /// </summary>
        public bool GoodsSucceed;
        /// <summary>
        /// 构造函数
        /// </summary>
        public BLLInstrument()
        {

        }

        #region HTTP

        /// <summary>
        /// 触发数据列表发生变化通知
        /// </summary>
        public event Action<EnumErrorCode> OnDataListChanged;

        /// <summary>
        /// 触发汇率列表加载完成通知
        /// </summary>
        public event Action<EnumErrorCode> OnCurrencyList;

        /// <summary>
        /// http货币
        /// </summary>
        public void LoadCurrencyHttp()
        {
            // Exchange rates use the EngineAddressShared setting and send the token without the
            // from=pc parameter.
            System.Threading.Tasks.Task task = new System.Threading.Tasks.Task(() =>
            {
                AppGlobal.Logger.Info("H加载汇率列表");

                try
                {
                    string baseUrl = ConfigurationManager.AppSettings["EngineAddressShared"];
                    string body = "userToken=" + DispatcherConverter.Token;

                    string result = HttpWebRequestHelper.HttpGet(baseUrl + "/exchangeRate/getExchangeRateForApp.in", body);

                    Resp<List<ExchangeRateDto>> resp = JsonConvert.DeserializeObject<Resp<List<ExchangeRateDto>>>(result);

                    // A non-zero Code and any exception both end silently, so OnCurrencyList fires
                    // only with ERR_NOERROR.
                    if (resp.Code == 0)
                    {
                        CurrencyList = resp.Data;

                        if (OnCurrencyList != null) OnCurrencyList(EnumErrorCode.ERR_NOERROR);
                    }
                }
                catch
                {
                }
            });
            task.Start();
        }

        /// <summary>
        /// 加载合约
        /// </summary>
        public void LoadHttp()
        {
            System.Threading.Tasks.Task task = new System.Threading.Tasks.Task(() =>
            {
                AppGlobal.Logger.Info("H加载合约列表");

                // The two loads run one after the other on this task, so the white list's
                // UserDataList is set only after DataList and the white list's DataList have been
                // published.
                LoadInstrumentList();
                LoadUserGoodsOrganization();
            });
            task.Start();
        }

        /// <summary>
        /// http请求合约列表
        /// </summary>
        private void LoadInstrumentList()
        {
            try
            {
                List<ProtoBody_Instrument> instrumentList = null;
                List<ProtoBody_InstrumentBaseInfo> instrumentBaseInfoList = null;
                List<ProtoBody_Product> productList = null;

                instrumentList = new List<ProtoBody_Instrument>();
                instrumentBaseInfoList = new List<ProtoBody_InstrumentBaseInfo>();
                productList = new List<ProtoBody_Product>();

                string baseUrl = ConfigurationManager.AppSettings["EngineAddressShared"];
                // One request asks for up to 1000 goods starting at offset 0, with no paging
                // beyond that.
                string body = "from=pc&userToken=" + DispatcherConverter.Token + "&limitStart=0&count=1000&isAvaliable=0";
                string result = HttpWebRequestHelper.HttpGet(baseUrl + "/goods/getGoodsListForApp.htm", body);

                Resp<List<GoodsDto>> resp = JsonConvert.DeserializeObject<Resp<List<GoodsDto>>>(result);

                // A null reply publishes nothing and raises no event. The Code is not checked, so
                // a reply with null Data still publishes three empty lists, which clears DataList
                // and the white list.
                if (resp != null)
                {
                    if (resp.Data != null)
                    {
                        foreach (var item in resp.Data)
                        {
                            // Every goods item becomes one product. currency is the name of the
                            // MoneyType member matching monetaryUnitId, or the bare number when no
                            // member matches.
                            productList.Add(new ProtoBody_Product()
                            {
                                #region item2pro

                                cat_id = item.goodsItemId,
                                productName = item.goodsName,
                                productCode = item.goodsCode,
                                productId = item.goodsId,
                                tickSize = item.unitMinimum,
                                tradeUnit = item.unitValue,
                                currency = ((MoneyType)item.monetaryUnitId).ToString(),
                                exchangeCode = item.exchangeCode
                                #endregion
                            });
                            int mainContract;
                            // A missing or non-numeric dominant contract parses to 0.
                            int.TryParse(item.currentDominantContract, out mainContract);
                            // Only goods whose item id is below 5 get an extra row keyed by the
                            // dominant contract number and flagged as main. For all other goods
                            // the main flag comes only from the contract loop below.
                            if (item.goodsItemId < 5)
                            {
                                instrumentList.Add(new ProtoBody_Instrument
                                {
                                    instrumentCode = item.goodsCode,
                                    instrumentId = mainContract,
                                    instrumentName = item.goodsName
                                });
                                // commission is filled with goodsId and productId with goodsItemId
                                // as text, so later code reading these fields gets those ids.
                                instrumentBaseInfoList.Add(new ProtoBody_InstrumentBaseInfo
                                {
                                    #region item2mainInstrument

                                    instrumentCode = item.goodsCode,
                                    currentDominantContract = item.currentDominantContract,
                                    instrumentId = mainContract,
                                    instrumentName = item.goodsName,
                                    is_main = 1,
                                    tickSize = item.unitMinimum,
                                    tradeUnit = item.unitValue,
                                    productId = item.goodsItemId.ToString(),
                                    productCode = item.goodsCode,
                                    currency = ((MoneyType)item.monetaryUnitId).ToString(),
                                    commission = item.goodsId
                                    #endregion
                                });
                            }

                            // Each listed contract adds one instrument row and one base-info row.
                            if (item.contractList != null)
                            {
                                foreach (var contract in item.contractList)
                                {
                                    int intContract;
                                    int.TryParse(contract, out intContract);
                                    // For example, goods code AB with contract "2409" gives
                                    // AB-2409.
                                    string code = string.Format("{0}-{1}", item.goodsCode, intContract);
                                    string mainCode = item.goodsCode ?? "";
                                    // The main flag comes from a text comparison with the dominant
                                    // contract, e.g. "2409" against "2409" gives 1.
                                    byte ismain = contract == item.currentDominantContract ? (byte)1 : (byte)0;
                                    instrumentList.Add(new ProtoBody_Instrument
                                    {
                                        #region intrument

                                        instrumentCode = intContract == 0 ? mainCode : code,
                                        instrumentId = intContract,
                                        instrumentName = item.goodsName
                                        #endregion
                                    });
                                    // For a contract that parses to 0, the code falls back to the
                                    // bare goods code, the name keeps the raw contract text and
                                    // is_main is forced to 0. Otherwise the name drops the first
                                    // two characters, so contract "2409" yields the goods name, a
                                    // space and "09".
                                    instrumentBaseInfoList.Add(new ProtoBody_InstrumentBaseInfo
                                    {
                                        #region mainInstrument
                                        currentDominantContract = intContract.ToString(),
                                        instrumentCode = intContract == 0 ? mainCode : code,
                                        instrumentId = intContract,
                                        instrumentName = item.goodsName + " " + (intContract == 0 ? contract : contract.Substring(2)),
                                        is_main = intContract == 0 ? (byte)0 : ismain,
                                        tickSize = item.unitMinimum,
                                        tradeUnit = item.unitValue,
                                        productId = item.goodsItemId.ToString(),
                                        productCode = item.goodsCode,
                                        currency = ((MoneyType)item.monetaryUnitId).ToString(),
                                        commission = item.goodsId
                                        #endregion
                                    });
                                }
                            }
                        }
                    }
                    // Published in this order: instruments to DataList with OnDataListChanged,
                    // then base info to the factory white list with its event, then products,
                    // which also starts the trading-time load.
                    OnInstrumentListResultHttp(EnumErrorCode.ERR_NOERROR, instrumentList);
                    OnInstrumentBaseInfoListResultHttp(EnumErrorCode.ERR_NOERROR, instrumentBaseInfoList);//设置主力合约，与主力合约最小变动价
                    IntrumentDispatcher_OnReqProductListHttp(EnumErrorCode.ERR_NOERROR, productList);
                    instrumentList = null;
                    instrumentBaseInfoList = null;
                    productList = null;
                }
            }
            catch
            {

            }


        }

        /// <summary>
        /// 合约列表加载
        /// </summary>
        /// <param name="errorCode"></param>
        /// <param name="instrumentList"></param>
        private void OnInstrumentListResultHttp(EnumErrorCode errorCode, List<ProtoBody_Instrument> instrumentList)
        {
            AppGlobal.Logger.Info("H加载合约列表回报");

            // DataList is rebuilt as new Instrument entities, replacing the reference rather than
            // editing the old list.
            if (errorCode == EnumErrorCode.ERR_NOERROR && instrumentList != null)
            {
                this.DataList = instrumentList.Select(x => new Entity.Instrument(x)).ToList();
            }
            else
            {
                this.DataList = new List<Entity.Instrument>();
            }

            if (OnDataListChanged != null) OnDataListChanged(errorCode);
        }

        /// <summary>
        /// 设置主力合约，与主力合约最小变动价
        /// </summary>
        /// <param name="errorCode"></param>
        /// <param name="instrumentBaseInfoList"></param>
        private void OnInstrumentBaseInfoListResultHttp(EnumErrorCode errorCode, List<ProtoBody_InstrumentBaseInfo> instrumentBaseInfoList)
        {
            AppGlobal.Logger.Info("BLLInstrumentWhiteList.OnInstrumentBaseInfoListResult()：请求合约基本信息列表回报");

            // The list is written into the white list object held by BLLFactory.Instance; the
            // error code does not affect this assignment.
            if (instrumentBaseInfoList != null)
            {
                BLLFactory.Instance.InstrumentWhiteList.DataList = instrumentBaseInfoList.Select(x => new Entity.InstrumentBaseInfo(x)).ToList();
            }


            if (BLLInstrumentWhiteListOnDataListChanged != null) BLLInstrumentWhiteListOnDataListChanged(errorCode);
        }

        /// <summary>
        /// 商品列表回报，并加载交易时间
        /// </summary>
        /// <param name="errorCode"></param>
        /// <param name="list"></param>
        private void IntrumentDispatcher_OnReqProductListHttp(EnumErrorCode errorCode, List<ProtoBody_Product> list)
        {
            // ProductList must be set before LoadTimeHttp runs, because that task iterates it.
            if (errorCode == EnumErrorCode.ERR_NOERROR)
            {
                this.ProductList = list;
            }

            // Starts its own task, so this method returns before trading times arrive, and
            // LoadUserGoodsOrganization can run at the same time.
            LoadTimeHttp();
        }

        private void LoadTimeHttp()
        {
            System.Threading.Tasks.Task task = new System.Threading.Tasks.Task(() =>
            {
                try
                {
                    string baseUrl = ConfigurationManager.AppSettings["EngineAddressShared"];
                    // Up to 1000 trading-time rows for all products come back in one request.
                    string body = "from=pc&userToken=" + DispatcherConverter.Token + "&limitStart=0&count=1000";

                    string result = HttpWebRequestHelper.HttpGet(baseUrl + "/tradeTime/getTradeTime.in", body);

                    Resp<List<TradeTimeDto>> resp = JsonConvert.DeserializeObject<Resp<List<TradeTimeDto>>>(result);
                    // The Code is not checked. A reply with null Data ends in an exception
                    // swallowed by the empty catch, and the products then have no times.
                    IntrumentDispatcher_OnResponseTimeHttp(resp.Data);
                }
                catch
                {
                }
            });
            task.Start();
        }
        private void IntrumentDispatcher_OnResponseTimeHttp(List<TradeTimeDto> list)
        {
            // The list is modified in place, with each slot replaced by a new copy that carries
            // its sessions.
            for (int i = 0; i < ProductList.Count; i++)
            {
                int id = ProductList[i].productId;
                // Sessions are matched on productId, which holds the goodsId, and ordered by
                // TradeSessionName. That order decides which session fills slot 1, 2 or 3;
                // sessions beyond the third are ignored.
                var timelist = list.Where(s => s.GoodsId == id).OrderBy(s => s.TradeSessionName).ToList();
                // For example, two sessions set time1UseFlag and time2UseFlag to 1 and
                // time3UseFlag to 0, fill open and close times 1 and 2 from the sessions, and keep
                // the product's existing openTime3 and closeTime3.
                ProtoBody_Product v_product = new ProtoBody_Product
                {
                    cat_id = ProductList[i].cat_id,
                    productName = ProductList[i].productName,
                    productCode = ProductList[i].productCode,
                    productId = ProductList[i].productId,
                    tickSize = ProductList[i].tickSize,
                    tradeUnit = ProductList[i].tradeUnit,
                    currency = ProductList[i].currency,
                    exchangeCode = ProductList[i].exchangeCode,
                    time1UseFlag = timelist.Count > 0 ? 1 : 0,
                    time2UseFlag = timelist.Count > 1 ? 1 : 0,
                    time3UseFlag = timelist.Count > 2 ? 1 : 0,
                    openTime1 = timelist.Count > 0 ? timelist[0].OpeningTime : ProductList[i].openTime1,
                    openTime2 = timelist.Count > 1 ? timelist[1].OpeningTime : ProductList[i].openTime2,
                    openTime3 = timelist.Count > 2 ? timelist[2].OpeningTime : ProductList[i].openTime3,
                    closeTime1 = timelist.Count > 0 ? timelist[0].ClosingTime : ProductList[i].closeTime1,
                    closeTime2 = timelist.Count > 1 ? timelist[1].ClosingTime : ProductList[i].closeTime2,
                    closeTime3 = timelist.Count > 2 ? timelist[2].ClosingTime : ProductList[i].closeTime3
                };
                ProductList[i] = v_product;
            }
        }

        /// <summary>
        /// 合约白名单获取http
        /// </summary>
        private void LoadUserGoodsOrganization()
        {
            try
            {
                string baseUrl = ConfigurationManager.AppSettings["EngineAddressShared"];
                string body = "from=pc&userToken=" + DispatcherConverter.Token + "&limitStart=0&count=1000&";
                string result = HttpWebRequestHelper.HttpGet(baseUrl + "/goodsOrganization/getGoodsOrganizationExtForApp.in", body);
                Resp<List<Core.Model.GoodsOrganizationDto>> resp = JsonConvert.DeserializeObject<Resp<List<Core.Model.GoodsOrganizationDto>>>(result);
                List<ProtoBody_InstrumentBaseInfo> v_instrumentBaseInfoList = new List<ProtoBody_InstrumentBaseInfo>();

                // Rows are built before the Code is checked. A reply with null Data throws here
                // and is swallowed, and a non-zero Code discards the built list.
                foreach (Core.Model.GoodsOrganizationDto dto in resp.Data)
                {
                    ProtoBody_InstrumentBaseInfo v_info = new ProtoBody_InstrumentBaseInfo();
                    // A missing minimum deposit is stored as double.MaxValue rather than 0. Only
                    // deposit and productCode are filled; the other base-info fields keep their
                    // defaults.
                    v_info.deposit = null == dto.MinimumDeposit ? double.MaxValue : (double)dto.MinimumDeposit;
                    v_info.productCode = dto.GoodsCode;
                    v_instrumentBaseInfoList.Add(v_info);
                }

                if (resp.Code == 0)
                {
                    IntrumentDispatcher_OnInstrumentUserBaseInfoListResultHttp(EnumErrorCode.ERR_NOERROR, v_instrumentBaseInfoList);
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// 白名单获取
        /// </summary>
        /// <param name="errorCode"></param>
        /// <param name="list"></param>
        private void IntrumentDispatcher_OnInstrumentUserBaseInfoListResultHttp(EnumErrorCode errorCode, List<ProtoBody_InstrumentBaseInfo> list)
        {
            // Replaces the white list's UserDataList as a whole; the error code is not consulted
            // and no event is raised.
            BLLFactory.Instance.InstrumentWhiteList.UserDataList = list.Select(x => new Entity.InstrumentBaseInfo(x)).ToList();
        }

        /// <summary>
        /// http商品分类
        /// </summary>
        public void ReqProductCatListHttp()
        {
            System.Threading.Tasks.Task task = new System.Threading.Tasks.Task(() =>
            {
                // Once a load has succeeded, later calls start a task that returns at once.
                if (GoodsSucceed)
                {
                    return;
                }
                AppGlobal.Logger.Info("H获取商品分类信息");

                try
                {
                    string baseUrl = ConfigurationManager.AppSettings["EngineAddressShared"];

                    // Categories are fetched with no token and no query parameters.
                    string result = HttpWebRequestHelper.HttpGet(baseUrl + "/goodsItem/getGoodsItemListForApp.htm", string.Empty);

                    Resp<List<GoodsItemDto>> resp = JsonConvert.DeserializeObject<Resp<List<GoodsItemDto>>>(result);

                    List<ProtoBody_ProductCategory> list = new List<ProtoBody_ProductCategory>();

                    // Null Data gives an empty list, which is still published when the Code is 0.
                    if (resp != null && resp.Data != null)
                    {
                        foreach (var item in resp.Data)
                        {
                            list.Add(new ProtoBody_ProductCategory { catId = item.GoodsItemId, catName = item.GoodsItemName });
                        }
                    }

                    // A null reply throws at this check and ends silently in the catch; only Code
                    // 0 publishes.
                    if (resp.Code == 0)
                    {
                        IntrumentDispatcher_OnReqProductCatListHttp(EnumErrorCode.ERR_NOERROR, list);
                    }
                }
                catch (Exception)
                {
                }
            });
            task.Start();
        }

        /// <summary>
        /// http商品分类回报
        /// </summary>
        /// <param name="errorCode"></param>
        /// <param name="list"></param>
        private void IntrumentDispatcher_OnReqProductCatListHttp(EnumErrorCode errorCode, List<ProtoBody_ProductCategory> list)
        {
            if (errorCode == EnumErrorCode.ERR_NOERROR)
            {
                // Set before the event fires, so a subscriber that calls ReqProductCatListHttp
                // again gets no second request.
                GoodsSucceed = true;
                this.ProductCatList = list;
            }

            // The list is passed along, so subscribers need not read ProductCatList.
            if (OnProductCatList != null) OnProductCatList(errorCode, list);
        }


        /// <summary>
        /// 商品分类信息
        /// </summary>
        public event Action<EnumErrorCode, List<ProtoBody_ProductCategory>> OnProductCatList;

        /// <summary>
        /// 触发合约白名单发生变化通知
        /// </summary>
        public event Action<EnumErrorCode> BLLInstrumentWhiteListOnDataListChanged;
        #endregion
    }
}
