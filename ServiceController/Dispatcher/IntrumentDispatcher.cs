/*
 * Sends instrument, market, product and exchange-rate requests to a proxy client and turns the
 * replies back into typed events. Each public request method encodes its arguments and sends them
 * under one command code. The reply comes back through Dispatch, which picks a private result
 * handler by that same code. Some replies are JSON read with DataContractJsonSerializer; others
 * are fixed-size binary structs in network byte order; list replies for markets, products, market
 * snapshots and base info pass through ListDataReceiveHelper instances. The instrument list is
 * fetched in pages: fields shared across calls, and the static DispatcherConverter.GoodsItemIndex,
 * gather the pages until a short page ends the run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text;
using Common.Struct;
using ServiceController.Helper;
using CustomDelegates;
using Common.Enum;
using Common.Model;
using Common.Util;
using ServiceProxy;
using DataConverter = Common.DataConverter;

namespace ServiceController.Dispatcher
{
    /// <summary>
    /// Every outgoing request goes through the ProxyDispatcher passed to the constructor. Replies
    /// arrive only through Dispatch, so no return value or callback ties a reply to the call that
    /// caused it; callers must subscribe to the matching event before sending.
    /// </summary>
    public class IntrumentDispatcher: IDispatcher
    {
        #region 查询相关
        public event OnListResultHandler<ProtoBody_Market> OnReqMarketList;
        /// <summary>
        /// Reads the reply body as JSON into ResponseTime and raises OnResponseTime. If the object
        /// is null or no one has subscribed, the reply is dropped without a log entry.
        /// </summary>
        private void GetTimeOfOpenClose(byte [] data)
        {
            MemoryStream ms = new MemoryStream(data);
            ResponseTime rootobject = (ResponseTime)new DataContractJsonSerializer(typeof(ResponseTime)).ReadObject(ms);
            if (rootobject != null && OnResponseTime != null)
            {
                OnResponseTime(rootobject);
            }
        }
        public event OnListResultHandler<ProtoBody_ProductCategory> OnReqProductCatList;
        /// <summary>
        /// Raised from two places: by _productHelper for a CommandCode_ReqProductList reply, and
        /// again at the end of a paged instrument-list run with the products gathered from its
        /// pages.
        /// </summary>
        public event OnListResultHandler<ProtoBody_Product> OnReqProductList;
        public event OnInstrumentInfoResultHandler OnReqInstrumentInfo;
        public event Action<ProtoBody_Instrument_cts_info> OnInstrumentCtsInfoResult;
        public event OnListResultHandler<ProtoBody_Instrument> OnReqInstrumentList;
        public event OnListResultHandler<ProtoBody_MarketData> OnReqInstrumentMarketList;
        /// <summary>
        /// Raised from two places as well: by the base-info helper for
        /// CommandCode_ReqInstrumentBaseInfoList, and with the whitelist built from paged
        /// instrument-list replies.
        /// </summary>
        public event OnListResultHandler<ProtoBody_InstrumentBaseInfo> OnInstrumentBaseInfoListResult;
        public event OnListResultHandler<ProtoBody_CurrentExchangeRate> OnReqExchangeRate;

        /// <summary>
        /// Each of these three events gets an error code and an instrument id, both read from an
        /// 8-byte binary reply.
        /// </summary>
        public event Action<EnumErrorCode, int> OnAddInstrument;
        public event Action<EnumErrorCode, int> OnUpdateInstrumentInfo;
        public event Action<EnumErrorCode, int> OnUpdateInstrumentCtsInfo;
        /// <summary>
        /// The int is the type value that the server echoes back, taken from bytes 4 to 7 of the
        /// reply.
        /// </summary>
        public event Action<EnumErrorCode, int, ProtoBody_CurrentExchangeRate> OnAddOrUpdateExchangeRate;
        public event Action<ResponseTime> OnResponseTime;
        /// <summary>
        /// All of these helpers start as null. Each is created and subscribed the first time its
        /// reply arrives, so its OnResult handler is attached only once.
        /// </summary>
        private ListDataReceiveHelper<ProtoBody_Market> _marketHelper;
        private ListDataReceiveHelper<ProtoBody_ProductCategory> _productCatHelper;
        private ListDataReceiveHelper<ProtoBody_Product> _productHelper;
        private ListDataReceiveHelper<ProtoBody_Instrument> _instrumentHelper;
        private ListDataReceiveHelper<ProtoBody_MarketData> _instrumentMarketHelper;
        private ListDataReceiveHelper<ProtoBody_InstrumentBaseInfo> _instrumentBaseInfoHelper;
        #endregion

        private ProxyDispatcher _proxyDispatcher;

        public IntrumentDispatcher(ProxyDispatcher proxyDispatcher)
        {
            _proxyDispatcher = proxyDispatcher;
        }

        #region IDispatcher 成员

        /// <summary>
        /// Reads the command code from the package and sends the body to the matching result
        /// handler. A code with no case here falls through the switch with no log and no event.
        /// </summary>
        public void Dispatch(Common.Struct.Package package)
        {
            byte[] data = package.Body;
            // The int code is cast to EnumCommandCode without a range check; an undefined value
            // just matches no case.
            EnumCommandCode cmdCode = (EnumCommandCode)package.CommandCode;
            switch (cmdCode)
            {
                case EnumCommandCode.CommandCode_ReqMarketList:  //查询市场列表
                    ReqMarketListResult(data);
                    break;
                case EnumCommandCode.CommandCode_ReqProductListCat:
                    ReqProductListCatResult(data);
                    break;
                case EnumCommandCode.CommandCode_ReqProductList:
                    ReqProductListResult(data);
                    break;
                case EnumCommandCode.CommandCode_ReqInstrumentInfo: //按合约ID查询单个期货合约基本信息
                    ReqInstrumentInfoResult(data);
                    break;
                case EnumCommandCode.CommandCode_ReqInstrumentList:  //按交易所ID查询期货合约列表
                    ReqInstrumentListResult(data);
                    break;
                case EnumCommandCode.CommandCode_ReqInstrumentCts: //按期货合约ID查询期货合约拓展字段
                    ReqInstrumentCtsResult(data);
                    break;
                case EnumCommandCode.CommandCode_AddInstrument:  //新增期货合约基本信息
                    AddInstrumentResult(data);
                    break;
                case EnumCommandCode.CommandCode_UpdateInstrumentInfo:  //1.3 修改期货合约基本信息
                    UpdateInstrumentInfoResult(data);
                    break;
                case EnumCommandCode.CommandCode_UpdateInstrumentCts:   //1.4 修改期货合约拓展字段
                    UpdateInstrumentCtsResult(data);
                    break;
                case EnumCommandCode.CommandCode_ReqInstrumentBaseInfoList:   //1.5 查询期货合约搜索白名单
                    ReqInstrumentBaseInfoListResult(data);
                    break;
                case EnumCommandCode.CommandCode_ReqExchangeRate:   //1.6 查询当前货币汇率
                    ReqExchangeRateResult(data);
                    break;
                case EnumCommandCode.CommandCode_UpdateCurrencyExchangeRate:  //1.7 修改人民币汇率
                    UpdateCurrencyExchangeRateResult(data);
                    break;
                case EnumCommandCode.CommandCode_ReqInstrumentMarketList:     //查询期货行情快照
                    ReqInstrumentMarketListResult(data);//获取行情快照
                    break;
                case EnumCommandCode.CommandCode_TimeOfOpenClose:
                    GetTimeOfOpenClose(data);//获取开收盘时间
                    break;
            }
        }
        #endregion

        #region 市场接口

        public void ReqMarketList()
        {
            // The market list request has no parameters, so it is sent with an empty body.
            byte[] data = new byte[0];
            _proxyDispatcher.ProxyClient.SendProtoBody((int)EnumCommandCode.CommandCode_ReqMarketList, data);
        }

        private void ReqMarketListResult(byte[] protoBody)
        {
            // The helper is created on the first reply and kept for the next ones, so any state it
            // holds between packets lasts across replies.
            if(_marketHelper == null)
            {
                _marketHelper = new ListDataReceiveHelper<ProtoBody_Market>();
                _marketHelper.OnResult += _marketHelper_OnResult;
            }
            // The raw body goes to the helper, which raises OnResult with the decoded list;
            // _marketHelper_OnResult then forwards that to OnReqMarketList.
            _marketHelper.ReceiveWithSendFlag1(protoBody);
        }

        private void _marketHelper_OnResult(EnumErrorCode errorCode, List<ProtoBody_Market> list)
        {
            if (OnReqMarketList != null)
            {
                OnReqMarketList(errorCode, list);
            }
        }
        #endregion 

        #region 商品 分类接口

        public void ReqProductCatList()
        {
            // Both product requests send an empty body; their replies take different paths in
            // Dispatch.
            _proxyDispatcher.ProxyClient.SendProtoBody((int)EnumCommandCode.CommandCode_ReqProductListCat, new byte[0]);
        }

        public void ReqProductList()
        {
            _proxyDispatcher.ProxyClient.SendProtoBody((int)EnumCommandCode.CommandCode_ReqProductList, new byte[0]);
        }

        /// <summary>
        /// Unlike the product list, categories come back as JSON, and each goods item is mapped to
        /// a category using its item id and name.
        /// </summary>
        private void ReqProductListCatResult(byte[] protoBody)
        {
            MemoryStream ms = new MemoryStream(protoBody);
            ResponseGoodsItem model = (ResponseGoodsItem)new DataContractJsonSerializer(typeof(ResponseGoodsItem)).ReadObject(ms);

            List<ProtoBody_ProductCategory> list = new List<ProtoBody_ProductCategory>();
            if (model != null && model.data != null)
            {
                foreach (var item in model.data)
                {
                    list.Add(new ProtoBody_ProductCategory() { catId = item.goodsItemId, catName = item.goodsItemName });
                }
                // A reply whose data array is present but empty still reports ERR_NOERROR, with an
                // empty list.
                _productCatHelper_OnResult(EnumErrorCode.ERR_NOERROR, list);
            }
            else
            {
                // A null object or a missing data array is reported as ERR_COMMONERR, still with
                // an empty, non-null list.
                _productCatHelper_OnResult(EnumErrorCode.ERR_COMMONERR, list);
            }
        }

        private void ReqProductListResult(byte[] protoBody)
        {
            if(_productHelper == null)
            {
                _productHelper = new ListDataReceiveHelper<ProtoBody_Product>();
                _productHelper.OnResult += _productHelper_OnResult;
            }
            _productHelper.ReceiveWithSendFlag1(protoBody);
        }

        private void _productCatHelper_OnResult(EnumErrorCode errorCode, List<ProtoBody_ProductCategory> list)
        {
            if (OnReqProductCatList != null)
            {
                OnReqProductCatList(errorCode, list);
            }
        }

        private void _productHelper_OnResult(EnumErrorCode errorCode, List<ProtoBody_Product> list)
        {
            if (OnReqProductList != null)
            {
                OnReqProductList(errorCode, list);
            }
        }

        #endregion

        #region 3.1 按合约ID查询单个期货合约基本信息

        /// <summary>
        /// The instrument id is sent as a 4-byte integer in network byte order.
        /// </summary>
        public void ReqInstrumentInfo(int intrumentId)
        {
            byte[] data = DataConverter.ProxyDataConverter.HostInt32ToNetBytes(intrumentId);
            _proxyDispatcher.ProxyClient.SendProtoBody((int)EnumCommandCode.CommandCode_ReqInstrumentInfo, data);
        }

        private void ReqInstrumentInfoResult(byte[] protoBody)
        {
            // The reply must be exactly the marshalled size of ProtoBody_InstrumentInfo; any other
            // length is logged and no event is raised.
            int len = System.Runtime.InteropServices.Marshal.SizeOf(typeof(ProtoBody_InstrumentInfo));

            if (protoBody.Length == len)
            {
                ProtoBody_InstrumentInfo info = DataConverter.ProxyDataConverter.NetBytesToHostT<ProtoBody_InstrumentInfo>(protoBody);

                if (OnReqInstrumentInfo != null)
                {
                    OnReqInstrumentInfo(info);
                }
            }
            else
            {
                AppGlobal.Logger.Error("InstrumentDispatcher.ReqInstrumentInfoResult()", new Exception("包体长度不对"));
            }
        }

        #endregion

        #region 3.2 按交易所查询期货合约列表

        /// <summary>
        /// These three accumulators belong to one paged instrument-list run. ReqInstrumentList
        /// creates them, each reply page appends to them, and the final page hands them to the
        /// events and then sets them back to null.
        /// </summary>
        private List<ProtoBody_Instrument> list;
        private List<ProtoBody_InstrumentBaseInfo> whitelist;
        private List<ProtoBody_Product> product;
        /// <summary>
        /// Only the first page of a run is requested here. Later pages are requested from
        /// ReqInstrumentListResult, and this method does nothing while GoodsItemIndex is nonzero.
        /// </summary>
        public void ReqInstrumentList(ushort marketId)
        {
            // GoodsItemIndex is static state shared through DispatcherConverter. This class only
            // increments it; each full page adds one.
            if (DispatcherConverter.GoodsItemIndex == 0)
            {
                list = new List<ProtoBody_Instrument>();
                whitelist = new List<ProtoBody_InstrumentBaseInfo>();
                product = new List<ProtoBody_Product>();
                byte[] data = DataConverter.ProxyDataConverter.HostUInt16ToNetBytes(marketId);
                _proxyDispatcher.ProxyClient.SendProtoBody((int)EnumCommandCode.CommandCode_ReqInstrumentList, data);
            }
        }
        /// <summary>
        /// Reads the string as milliseconds since 1970-01-01, with that epoch converted to local
        /// time. Returns 0 if that moment is earlier than DateTime.Now and 1 otherwise. For
        /// example, "0" gives a 1970 date and so returns 0. double.Parse throws on text that is not
        /// a number.
        /// </summary>
        public byte GetUnixTime(string time)
        {
            DateTime timeStamp = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));//1970年1月1日凌晨0:0:0
            DateTime dataTime = timeStamp.AddMilliseconds(double.Parse(time));//通过将unixTime转化为日期
            if ((DateTime.Now - dataTime).TotalSeconds > 0)
            {
                return 0;
            }
            return 1;
        }
        private void ReqInstrumentListResult(byte[] protoBody)
        {
            string test = Encoding.UTF8.GetString(protoBody);
            MemoryStream ms = new MemoryStream(protoBody);
            // Each page is JSON in the form of ResponseGoodsList. If it is null, nothing is
            // appended, no further page is requested and no event is raised.
            ResponseGoodsList model = (ResponseGoodsList)new DataContractJsonSerializer(typeof(ResponseGoodsList)).ReadObject(ms);

            if (model != null)
            {
                if (model.data != null)
                {
                    foreach (var item in model.data)
                    {
                        // Every goods item becomes one product, whatever its category. The
                        // currency is the name of the MoneyType value cast from monetaryUnitId.
                        product.Add(new ProtoBody_Product() { cat_id = item.goodsItemId,productName=item.goodsName,productCode=item.goodsCode,productId = item.goodsId,tickSize = item.unitMinimum, currency = ((MoneyType)item.monetaryUnitId).ToString(), exchangeCode=item.exchangeCode});
                        // Only items whose goodsItemId is below 5 also get their own instrument
                        // and whitelist entry, built from currentDominantContract; is_main is
                        // always 1 for these.
                        if (item.goodsItemId < 5)  //5=其他
                        {
                            int dominantContractId;
                            // If currentDominantContract is not a valid integer, TryParse leaves
                            // the id at 0, so the entry is added with instrumentId 0.
                            int.TryParse(item.currentDominantContract, out dominantContractId);
                            list.Add(new ProtoBody_Instrument() { instrumentCode = item.goodsCode, instrumentId = dominantContractId, instrumentName = item.goodsName});
                            whitelist.Add(new ProtoBody_InstrumentBaseInfo() { 
                                    instrumentCode = item.goodsCode,
                                    currentDominantContract = item.currentDominantContract,
                                    instrumentId = dominantContractId,
                                    instrumentName = item.goodsName,
                                    is_main = 1,
                                    tickSize = item.unitMinimum,
                                    tradeUnit = item.unitValue,
                                    productId = item.goodsItemId.ToString(),
                                    productCode = item.goodsCode,
                                    currency = ((MoneyType)item.monetaryUnitId).ToString(),
                                    commission = item.goodsId
                            });
                        }
                        // Each contract code in contractList adds one more instrument and one more
                        // whitelist entry, so a goods item with three codes adds three of each
                        // besides any main entry.
                        if (item.contractList != null)
                        {
                            foreach (var code in item.contractList)
                            {
                                int CurrentDominantContract;
                                int.TryParse(code, out CurrentDominantContract);
                                // For a goods code "AB" and the contract "2409", this gives
                                // "AB-2409". When parsing gives 0, the plain goods code is used,
                                // or "" if it is null.
                                var _instrumentCode = string.Format("{0}-{1}", item.goodsCode, CurrentDominantContract);
                                var localcode = item.goodsCode ?? "";
                                // A contract counts as main only when its text matches
                                // currentDominantContract exactly and it parses to a nonzero id.
                                var _ismain = code == item.currentDominantContract ? (byte)1 : (byte)0;
                                list.Add(new ProtoBody_Instrument()
                                {
                                    instrumentCode = CurrentDominantContract == 0 ? localcode : _instrumentCode,
                                    instrumentId = CurrentDominantContract,
                                    instrumentName = item.goodsName,
                                });
                                whitelist.Add(new ProtoBody_InstrumentBaseInfo()
                                {
                                    currentDominantContract = CurrentDominantContract.ToString(),
                                    instrumentCode = CurrentDominantContract == 0 ? localcode : _instrumentCode,
                                    instrumentId = CurrentDominantContract,
                                    instrumentName = item.goodsName + " " + (CurrentDominantContract == 0 ? code : code.Substring(2)),
                                    is_main = CurrentDominantContract == 0 ? (byte)0 : _ismain,
                                    tickSize = item.unitMinimum,
                                    tradeUnit = item.unitValue,
                                    productId = item.goodsItemId.ToString(),
                                    productCode = item.goodsCode,
                                    currency = ((MoneyType)item.monetaryUnitId).ToString(),
                                    commission = item.goodsId
                                });
                            }
                        }
                    }
                }

            
                // Exactly 10 items means a full page, so another page is requested; any other
                // count, including 0, ends the run. For example, pages of 10, 10 and 4 items make
                // three requests and raise the events once, with 24 products.
                if (model.data != null && model.data.Length == 10)
                {
                    DispatcherConverter.GoodsItemIndex++;
                    // The follow-up request sends a null body; the page to fetch is carried by the
                    // incremented GoodsItemIndex, not by marketId.
                    _proxyDispatcher.ProxyClient.SendProtoBody((int)EnumCommandCode.CommandCode_ReqInstrumentList, null);
                }
                else
                {
                    if (OnReqInstrumentList != null)
                    {
                        OnReqInstrumentList(EnumErrorCode.ERR_NOERROR, list);
                    }
                    if (OnInstrumentBaseInfoListResult != null)
                    {
                        OnInstrumentBaseInfoListResult(EnumErrorCode.ERR_NOERROR, whitelist);
                    }
                    if (OnReqProductList != null)
                    {
                        OnReqProductList(EnumErrorCode.ERR_NOERROR, product);
                    }
                    // The lists handed to subscribers are not cleared, only dropped from these
                    // fields, so subscribers can keep the references they were given.
                    list = null;
                    whitelist = null;
                    product = null;
                }
            }
        }

        private void _instrumentHelper_OnResult(EnumErrorCode errorCode, List<ProtoBody_Instrument> list)
        {
            if (OnReqInstrumentList != null)
            {
                OnReqInstrumentList(errorCode, list);
            }
        }

        #endregion

        #region 3.4 查询合约搜索行情快照

        /// <summary>
        /// The market id is sent as 2 bytes in network byte order, as in ReqInstrumentList.
        /// </summary>
        public void ReqInstrumentMarketList(ushort marketId)
        {
            byte[] data = DataConverter.ProxyDataConverter.HostUInt16ToNetBytes(marketId);
            _proxyDispatcher.ProxyClient.SendProtoBody((int)EnumCommandCode.CommandCode_ReqInstrumentMarketList, data);
        }

        // 查询期货行情快照
        private void ReqInstrumentMarketListResult(byte[] protoBody)
        {
            if (_instrumentMarketHelper == null)
            {
                _instrumentMarketHelper = new ListDataReceiveHelper<ProtoBody_MarketData>();
                _instrumentMarketHelper.OnResult += _instrumentMarketHelper_OnResult;
            }
            // This helper uses ReceiveWithSendFlag2, while the other list helpers use
            // ReceiveWithSendFlag1.
            _instrumentMarketHelper.ReceiveWithSendFlag2(protoBody);
        }

        private void _instrumentMarketHelper_OnResult(EnumErrorCode errorCode, List<ProtoBody_MarketData> list)
        {
            if (OnReqInstrumentMarketList != null)
            {
                // Subscribers get the list first. The cache update below runs only when someone
                // has subscribed to OnReqInstrumentMarketList.
                OnReqInstrumentMarketList(errorCode, list);
                try
                {
                    // Each snapshot is stored in DispatcherCache under its instrumentId, so a
                    // later snapshot for the same id replaces the earlier one. Any exception
                    // partway through is swallowed, and the entries written before it stay in the
                    // cache.
                    if(list != null)
                    for (int i = 0; i < list.Count; i++)
                    {
                        ProtoBody_MarketData data = list.ElementAt(i);
                        DispatcherCache.setMarketData(data.instrumentId, data);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        #endregion

        #region 3.1 按期货合约ID查询期货合约拓展字段

        public void ReqInstrumentCts(int intrumentId)
        {
            byte[] data = DataConverter.ProxyDataConverter.HostInt32ToNetBytes(intrumentId);
            _proxyDispatcher.ProxyClient.SendProtoBody((int)EnumCommandCode.CommandCode_ReqInstrumentCts, data);
        }

        private void ReqInstrumentCtsResult(byte[] protoBody)
        {
            // The reply must be exactly one marshalled ProtoBody_Instrument_cts_info; any other
            // length is logged instead of raising OnInstrumentCtsInfoResult.
            int len = System.Runtime.InteropServices.Marshal.SizeOf(typeof(ProtoBody_Instrument_cts_info));

            if (protoBody.Length == len)
            {
                ProtoBody_Instrument_cts_info info = DataConverter.ProxyDataConverter.NetBytesToHostT<ProtoBody_Instrument_cts_info>(protoBody);

                if (OnInstrumentCtsInfoResult != null)
                {
                    OnInstrumentCtsInfoResult(info);
                }
            }
            else
            {
                AppGlobal.Logger.Error("InstrumentDispatcher.ReqInstrumentCtsResult()", new Exception("包体长度不对"));
            }
        }

        #endregion

        #region 3.4 新增期货合约基本信息

        public void AddInstrumentInfo(ProtoBody_InstrumentInfo info)
        {
            // The whole struct is marshalled into network-order bytes and sent as the body.
            byte[] data = DataConverter.ProxyDataConverter.HostTToNetBytes<ProtoBody_InstrumentInfo>(info);
            _proxyDispatcher.ProxyClient.SendProtoBody((int)EnumCommandCode.CommandCode_AddInstrument, data);
        }

        private void AddInstrumentResult(byte[] protoBody)
        {
            // The reply is two 4-byte network-order integers: bytes 0 to 3 hold the error code and
            // bytes 4 to 7 the instrument id. Any other length is logged and the event is not
            // raised.
            if (protoBody.Length == 8)
            {
                byte[] errBuf = new byte[4];
                byte[] instrumentIdBuf = new byte[4];

                Array.Copy(protoBody, errBuf, 4);
                Array.Copy(protoBody, 4, instrumentIdBuf, 0, 4);

                // The error code is cast from the int without checking that the value is defined
                // in EnumErrorCode.
                EnumErrorCode errorCode = (EnumErrorCode)DataConverter.ProxyDataConverter.NetBytesToHostInt32(errBuf);
                int instrumentId = DataConverter.ProxyDataConverter.NetBytesToHostInt32(instrumentIdBuf);

                if (OnAddInstrument != null)
                {
                    OnAddInstrument(errorCode, instrumentId);
                }
            }
            else
            {
                AppGlobal.Logger.Error("InstrumentDispatcher.AddInstrumentInfoResult()", new Exception("包体长度不对"));
            }
        }

        #endregion

        #region 3.3 修改期货合约基本信息

        public void UpdateInstrumentInfo(ProtoBody_InstrumentInfo info)
        {
            // Uses the same struct and encoding as AddInstrumentInfo, but a different command
            // code.
            byte[] data = DataConverter.ProxyDataConverter.HostTToNetBytes<ProtoBody_InstrumentInfo>(info);
            _proxyDispatcher.ProxyClient.SendProtoBody((int)EnumCommandCode.CommandCode_UpdateInstrumentInfo, data);
        }

        private void UpdateInstrumentInfoResult(byte[] protoBody)
        {
            // Same 8-byte layout as the add reply: error code, then instrument id.
            if (protoBody.Length == 8)
            {
                byte[] errBuf = new byte[4];
                byte[] instrumentIdBuf = new byte[4];

                Array.Copy(protoBody, errBuf, 4);
                Array.Copy(protoBody, 4, instrumentIdBuf, 0, 4);

                EnumErrorCode errorCode = (EnumErrorCode)DataConverter.ProxyDataConverter.NetBytesToHostInt32(errBuf);
                int instrumentId = DataConverter.ProxyDataConverter.NetBytesToHostInt32(instrumentIdBuf);

                if (OnUpdateInstrumentInfo != null)
                {
                    OnUpdateInstrumentInfo(errorCode, instrumentId);
                }
            }
            else
            {
                AppGlobal.Logger.Error("InstrumentDispatcher.UpdateInstrumentInfoResult()", new Exception("包体长度不对"));
            }
        }

        #endregion

        #region 3.4 修改期货合约拓展字段

        public void UpdateInstrumentCts(ProtoBody_Instrument_cts_info info)
        {
            // The extension-field struct is marshalled the same way as the instrument info struct.
            byte[] data = DataConverter.ProxyDataConverter.HostTToNetBytes<ProtoBody_Instrument_cts_info>(info);
            _proxyDispatcher.ProxyClient.SendProtoBody((int)EnumCommandCode.CommandCode_UpdateInstrumentCts, data);
        }

        private void UpdateInstrumentCtsResult(byte[] protoBody)
        {
            // Same 8-byte error-code and instrument-id layout as the other two update replies.
            if (protoBody.Length == 8)
            {
                byte[] errBuf = new byte[4];
                byte[] instrumentIdBuf = new byte[4];

                Array.Copy(protoBody, errBuf, 4);
                Array.Copy(protoBody, 4, instrumentIdBuf, 0, 4);

                EnumErrorCode errorCode = (EnumErrorCode)DataConverter.ProxyDataConverter.NetBytesToHostInt32(errBuf);
                int instrumentId = DataConverter.ProxyDataConverter.NetBytesToHostInt32(instrumentIdBuf);

                if (OnUpdateInstrumentCtsInfo != null)
                {
                    OnUpdateInstrumentCtsInfo(errorCode, instrumentId);
                }
            }
            else
            {
                AppGlobal.Logger.Error("InstrumentDispatcher.UpdateInstrumentCtsResult()", new Exception("包体长度不对"));
            }
        }

        #endregion

        #region 1.5 查询期货合约搜索白名单

        /// <summary>
        /// 功能说明：请求合约简报信息列表
        /// </summary>
        /// <param name="instrumentIds"></param>
        public void ReqInstrumentBaseInfoList(List<int> instrumentIds)
        {
            // The id list is turned into network-order bytes by HostListInt32ToNetBytes; the reply
            // is decoded by _instrumentBaseInfoHelper.
            byte[] data = DataConverter.ProxyDataConverter.HostListInt32ToNetBytes(instrumentIds);
            _proxyDispatcher.ProxyClient.SendProtoBody((int)EnumCommandCode.CommandCode_ReqInstrumentBaseInfoList, data);
        }

        private void ReqInstrumentBaseInfoListResult(byte[] protoBody)
        {
            if (_instrumentBaseInfoHelper == null)
            {
                _instrumentBaseInfoHelper = new ListDataReceiveHelper<ProtoBody_InstrumentBaseInfo>();
                _instrumentBaseInfoHelper.OnResult += _instrumentBaseInfoHelper_OnResult;
            }
            _instrumentBaseInfoHelper.ReceiveWithSendFlag1(protoBody);
        }

        private void _instrumentBaseInfoHelper_OnResult(EnumErrorCode errorCode, List<ProtoBody_InstrumentBaseInfo> list)
        {
            if (OnInstrumentBaseInfoListResult != null)
            {
                OnInstrumentBaseInfoListResult(errorCode, list);
            }
        }

        #endregion

        #region 1.6查询当前货币汇率

        public void ReqExchangeRate()
        {
            byte[] data = new byte[0];
            _proxyDispatcher.ProxyClient.SendProtoBody((int)EnumCommandCode.CommandCode_ReqExchangeRate, data);
        }

        private void ReqExchangeRateResult(byte[] protoBody)
        {
            MemoryStream ms = new MemoryStream(protoBody);
            // The rates come back as JSON in the form of ResponseExchangeRate, not as a binary
            // struct.
            ResponseExchangeRate model = (ResponseExchangeRate)new DataContractJsonSerializer(typeof(ResponseExchangeRate)).ReadObject(ms);

            // A null object raises no event. If the object is present but its data is null, the
            // event gets ERR_NOERROR and an empty list.
            if (model != null)
            {
                List<ProtoBody_CurrentExchangeRate> list = new List<ProtoBody_CurrentExchangeRate>();

                if (model.data != null)
                {
                    for (int i = 0; i < model.data.Length; i++)
                    {
                        list.Add(new ProtoBody_CurrentExchangeRate()
                        {
                            currency = model.data[i].moneyResourceId.ToString(),
                            exchangeRate = model.data[i].exchangeRate
                        });
                    }
                }

                if (OnReqExchangeRate != null)
                {
                    OnReqExchangeRate(EnumErrorCode.ERR_NOERROR, list);
                }
            }
        }

        #endregion

        #region 1.7 添加或更新当前货币汇率

        /// <summary>
        /// The body is the 4-byte network-order type followed by the marshalled rate struct. For
        /// example, a 28-byte struct gives a 32-byte body.
        /// </summary>
        public void UpdateCurrencyExchangeRate(int type, ProtoBody_CurrentExchangeRate info)
        {
            int len = System.Runtime.InteropServices.Marshal.SizeOf(typeof(ProtoBody_CurrentExchangeRate));

            byte[] data = new byte[4 + len];

            byte[] typeBuf = DataConverter.ProxyDataConverter.HostInt32ToNetBytes(type);

            byte[] infoBuf = DataConverter.ProxyDataConverter.HostTToNetBytes<ProtoBody_CurrentExchangeRate>(info);

            Array.Copy(typeBuf, 0, data, 0, 4);

            // Copies exactly len bytes, the marshalled size of the struct, into the buffer after
            // the type.
            Array.Copy(infoBuf, 0, data, 4, len);

            _proxyDispatcher.ProxyClient.SendProtoBody((int)EnumCommandCode.CommandCode_UpdateCurrencyExchangeRate, data);
        }

        private void UpdateCurrencyExchangeRateResult(byte[] protoBody)
        {
            // The reply must be exactly 36 bytes: 4 for the error code, 4 for the echoed type and
            // 28 for the struct read from offset 8. Any other length is logged.
            if (protoBody.Length == 36)
            {
                byte[] errBuf = new byte[4];
                byte[] typeBuf = new byte[4];
                Array.Copy(protoBody, errBuf, 4);
                Array.Copy(protoBody, 4, typeBuf, 0, 4);

                int typeByteLen = System.Runtime.InteropServices.Marshal.SizeOf(typeof(ProtoBody_CurrentExchangeRate));

                byte[] infoBuf = new byte[typeByteLen];

                // Reads typeByteLen bytes starting at offset 8, so the copy fits within the
                // 36-byte reply only when the struct is at most 28 bytes.
                Array.Copy(protoBody, 8, infoBuf, 0, infoBuf.Length);

                EnumErrorCode errorCode = (EnumErrorCode)DataConverter.ProxyDataConverter.NetBytesToHostInt32(errBuf);

                int type = DataConverter.ProxyDataConverter.NetBytesToHostInt32(typeBuf);

                ProtoBody_CurrentExchangeRate info = DataConverter.ProxyDataConverter.NetBytesToHostT<ProtoBody_CurrentExchangeRate>(infoBuf);

                if (OnAddOrUpdateExchangeRate != null)
                {
                    OnAddOrUpdateExchangeRate(errorCode, type, info);
                }
            }
            else
            {
                AppGlobal.Logger.Error("InstrumentDispatcher.UpdateCurrencyExchangeRateResult()", new Exception("包体长度不对"));
            }
        }

        #endregion
    }
}
