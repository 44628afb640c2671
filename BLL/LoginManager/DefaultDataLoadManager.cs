/*
 * Loads trading data after login as a chain of asynchronous steps. Each step subscribes a handler
 * to a BLL event and starts an HTTP request; the handler unsubscribes itself and starts the next
 * step only on success. Product categories lead to the instrument list. Separately, the instrument
 * white-list event leads to quotes, exchange rates, positions, trades, orders and condition
 * orders, after which OnFinish is raised. A failure reports the error text as a progress message
 * and stops that chain, so OnFinish is not raised.
 */
using Common.Enum;
using System.Collections.Generic;
using System.Linq;
using Common.Util;

namespace BLL.LoginManager
{
    /// <summary>
    /// 默认数据加载管理者
    /// </summary>
    public class DefaultDataLoadManager : DataLoadManagerBase
    {
        public DefaultDataLoadManager()
            : base()
        {
            // Matches the progress calls on a full run: product list, instrument list, instrument
            // market, exchange rate, positions, trades, orders, condition orders and the
            // completion message make nine.
            LoadProgressCount = 9;
        }

        public override void LoadDatas()
        {
            LoadProduct();
        }

        /// <summary>
        /// 数据装载：品种分类列表
        /// </summary>
        private void LoadProduct()
        {
            // When the goods are already loaded, the whole chain is skipped without raising
            // OnFinish, so listeners waiting on it get no event.
            if (BLLFactory.Instance.Instrument.GoodsSucceed)
            {
                return;
            }

            // Resets the shared counter so a repeated load counts again from 1.
            _progressIndex = 0;

            IncreaseProgress("加载品种列表");
            BLLFactory.Instance.Instrument.OnProductCatList += Instrument_OnProductCatList;
            // Subscribed before the request so the white-list event is not missed; this branch,
            // not the instrument-list result, drives the rest of the chain.
            BLLFactory.Instance.Instrument.BLLInstrumentWhiteListOnDataListChanged += InstrumentWhiteList_OnDataListChanged;
            BLLFactory.Instance.Instrument.ReqProductCatListHttp();
        }

        private void InstrumentWhiteList_OnDataListChanged(EnumErrorCode obj)
        {
            // Unsubscribed first so that a later white-list change does not restart quotes and the
            // remaining steps. The error code passed in is not checked, so this branch continues
            // even after a failure.
            BLLFactory.Instance.Instrument.BLLInstrumentWhiteListOnDataListChanged -= InstrumentWhiteList_OnDataListChanged;
            var instList = BLLFactory.Instance.InstrumentWhiteList.DataList;
            BLLFactory.Instance.Quote.Load(instList);

            LoadCurrencyList();
        }


        private void Instrument_OnProductCatList(EnumErrorCode errorCode, List<Common.Struct.ProtoBody_ProductCategory> productCatList)
        {
            BLLFactory.Instance.Instrument.OnProductCatList -= Instrument_OnProductCatList;
            // ERR_DB_SELECTNOROW means the query returned no rows; every step treats it as a
            // successful, empty result.
            if (errorCode == EnumErrorCode.ERR_NOERROR || errorCode == EnumErrorCode.ERR_DB_SELECTNOROW)
            {//品种分类esc下载成功
                // Stores the category ids joined by commas on the dispatcher converter. Example:
                // categories with catId 1 and 3 give "1,3".
                ServiceProxy.DispatcherConverter.GoodsItemIdStr = string.Join(",", productCatList.Select(m => m.catId));
                LoadInstrument();
            }
            else
            {
                var msg = string.Format("加载品种分类列表失败：{0}", Common.Util.EnumHelper.GetDescription(errorCode));
                IncreaseProgress(msg);
                return;
            }

        }

        /// <summary>
        /// 数据装载：品种列表
        /// </summary>
        private void Instrument_OnProductList(EnumErrorCode errorCode, List<Common.Struct.ProtoBody_Product> productList)
        {
            if (errorCode == EnumErrorCode.ERR_NOERROR || errorCode == EnumErrorCode.ERR_DB_SELECTNOROW)
            {//品种列表esc下载成功
                var instList = BLLFactory.Instance.Instrument.ProductList;
            }
            else
            {
                var msg = string.Format("加载品种列表失败：{0}", Common.Util.EnumHelper.GetDescription(errorCode));
                IncreaseProgress(msg);
                return;
            }


        }



        /// <summary>
        /// 数据装载：合约列表
        /// </summary>
        private void LoadInstrument()
        {
            // Set to 1 so the next report carries index 2; if the white-list branch has already
            // reported progress, the index drops back here.
            _progressIndex = 1;

            IncreaseProgress("加载合约列表");
            BLLFactory.Instance.Instrument.OnDataListChanged += OnLoadInstrument;
            BLLFactory.Instance.Instrument.LoadHttp();
        }

        private void OnLoadInstrument(EnumErrorCode errorCode)
        {
            // Each handler removes itself before acting, so one request produces one continuation
            // even if the event fires again.
            BLLFactory.Instance.Instrument.OnDataListChanged -= OnLoadInstrument;
            if (errorCode == EnumErrorCode.ERR_NOERROR || errorCode == EnumErrorCode.ERR_DB_SELECTNOROW)
            {
                LoadInstrumentMarket();
            }
            else
            {
                var msg = string.Format("加载合约列表失败：{0}", Common.Util.EnumHelper.GetDescription(errorCode));
                IncreaseProgress(msg);
                return;
            }
        }

        private void LoadInstrumentMarket()
        {
            // This step only reports progress and starts nothing further, so the instrument branch
            // ends here.
            IncreaseProgress("加载合约列表");
        }

        private void OnLoadInstrumentMarket(EnumErrorCode errorCode)
        {
            if (errorCode == EnumErrorCode.ERR_NOERROR || errorCode == EnumErrorCode.ERR_DB_SELECTNOROW)
            {
                //成功
            }
            else
            {
                var msg = string.Format("加载合约列表行情失败：{0}", Common.Util.EnumHelper.GetDescription(errorCode));
            }
        }

        private void OnLoadInstrumentWhiteList(EnumErrorCode errorCode)
        {
            BLLFactory.Instance.Instrument.BLLInstrumentWhiteListOnDataListChanged -= InstrumentWhiteList_OnDataListChanged;
            if (errorCode == EnumErrorCode.ERR_NOERROR || errorCode == EnumErrorCode.ERR_DB_SELECTNOROW)
            {
                LoadCurrencyList();
            }
            else
            {
                var msg = string.Format("加载合约白名单列表失败：{0}", Common.Util.EnumHelper.GetDescription(errorCode));
                IncreaseProgress(msg);
                return;
            }
        }

        /// <summary>
        /// 数据装载：汇率列表
        /// </summary>
        private void LoadCurrencyList()
        {
            IncreaseProgress("加载汇率");
            // Subscribes before requesting, as every step does; OnLoadCurrencyList continues the
            // chain.
            BLLFactory.Instance.Instrument.OnCurrencyList += OnLoadCurrencyList;
            BLLFactory.Instance.Instrument.LoadCurrencyHttp();
        }

        private void OnLoadCurrencyList(EnumErrorCode errorCode)
        {
            BLLFactory.Instance.Instrument.OnCurrencyList -= OnLoadCurrencyList;
            if (errorCode == EnumErrorCode.ERR_NOERROR || errorCode == EnumErrorCode.ERR_DB_SELECTNOROW)
            {
                //成功
                LoadPositionList();
            }
            else
            {
                var msg = string.Format("加载汇率失败：{0}", Common.Util.EnumHelper.GetDescription(errorCode));
                IncreaseProgress(msg);
                return;
            }
        }


        /// <summary>
        /// 数据装载：持仓列表
        /// </summary>
        private void LoadPositionList()
        {
            IncreaseProgress("加载用户持仓列表");
            BLLFactory.Instance.Position.OnDataListChanged += OnLoadPositionList;
            BLLFactory.Instance.Position.LoadHttp();
        }

        private void OnLoadPositionList(EnumErrorCode errorCode)
        {
            BLLFactory.Instance.Position.OnDataListChanged -= OnLoadPositionList;
            if (errorCode == EnumErrorCode.ERR_NOERROR || errorCode == EnumErrorCode.ERR_DB_SELECTNOROW)
            {
                LoadTradeList();
            }
            else
            {
                var msg = string.Format("加载持仓列表失败：{0}", Common.Util.EnumHelper.GetDescription(errorCode));
                IncreaseProgress(msg);
                return;
            }
        }

        /// <summary>
        /// 数据装载：历史成交记录列表
        /// </summary>
        private void LoadTradeList()
        {
            IncreaseProgress("加载用户当天交易记录");
            BLLFactory.Instance.Trade.OnDataListChanged += OnLoadTradeList;
            BLLFactory.Instance.Trade.LoadHttp();
        }

        private void OnLoadTradeList(EnumErrorCode errorCode)
        {
            BLLFactory.Instance.Trade.OnDataListChanged -= OnLoadTradeList;
            if (errorCode == EnumErrorCode.ERR_NOERROR || errorCode == EnumErrorCode.ERR_DB_SELECTNOROW)
            {
                LoadOrderList();
            }
            else
            {
                var msg = string.Format("加载用户当天历史成交记录失败：{0}", Common.Util.EnumHelper.GetDescription(errorCode));
                IncreaseProgress(msg);
                return;
            }
        }

        /// <summary>
        /// 数据装载：委托列表
        /// </summary>
        private void LoadOrderList()
        {
            IncreaseProgress("加载用户委托列表");
            BLLFactory.Instance.Order.OnDataListChanged += OnLoadOrderList;
            BLLFactory.Instance.Order.LoadHttp();
        }

        private void OnLoadOrderList(EnumErrorCode errorCode)
        {
            BLLFactory.Instance.Order.OnDataListChanged -= OnLoadOrderList;
            if (errorCode == EnumErrorCode.ERR_NOERROR || errorCode == EnumErrorCode.ERR_DB_SELECTNOROW)
            {
                LoadConditionOrderList();
            }
            else
            {
                var msg = string.Format("加载用户委托列表失败：{0}", Common.Util.EnumHelper.GetDescription(errorCode));
                IncreaseProgress(msg);
                return;
            }
        }

        /// <summary>
        /// 数据装载：条件单列表
        /// </summary>
        private void LoadConditionOrderList()
        {
            IncreaseProgress("加载条件单列表");
            // The request is started, but no result is awaited. Completion is reported right
            // after, so condition orders may still be loading when OnFinish fires.
            BLLFactory.Instance.ConditionOrder.ListHttp();
            OnLoadConditionOrderList();
        }

        private void OnLoadConditionOrderList()
        {
            IncreaseProgress("加载条件单列表完毕");
            AppGlobal.Logger.Info("终止加载交易数据流程！");
            // This is the only place OnFinish is raised, at the end of the white-list branch.
            FinishLoad();
        }
    }
}
