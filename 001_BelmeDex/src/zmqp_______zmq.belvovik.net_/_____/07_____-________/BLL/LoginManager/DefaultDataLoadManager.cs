/*
 * Runs the login-time data load as a chain of asynchronous requests through BLLFactory.Instance.
 * Each step subscribes a handler and sends its request; the handler detaches itself and starts the
 * next step on Success or EmptyData. The order is product categories, instruments and instrument
 * market data; then, when the instrument whitelist reports a change, quotes, currency rates,
 * positions, today's trades and orders, ending in FinishLoad. Every step except the market-data
 * one reports one more progress step with the reason on any other error code and stops the chain,
 * so OnFinish is not raised. Progress numbers come from the base class counter.
 */
using Common.Enum;
using Common.Struct;
using Common.Util;
using Entity;
using ServiceProxy;
using System.Collections.Generic;
using System.Linq;

namespace BLL.LoginManager
{
    public class DefaultDataLoadManager : DataLoadManagerBase
    {
        public DefaultDataLoadManager()
        {
            // Number of progress steps callers can expect; the base class only stores it.
            this.LoadProgressCount = 9;
        }
        public override void LoadDatas()
        {
            // There are three cases: a reload that has already finished only reports completion, a
            // first load starts the chain, and a reload still in progress does nothing.
            if (ReloadFlag && ReloadFinishedFlag)
            {
                FinishLoad();
                return;
            }
            if (!ReloadFlag)
            {
                LoadProduct();
            }
        }

        private void LoadProduct()
        {
            // Reset so that this first step reports 1.
            _progressIndex = 0;
            IncreaseProgress("加载品种列表");
            BLLFactory.Instance.Instrument.OnProductCatList += Instrument_OnProductCatList;
            BLLFactory.Instance.Instrument.ReqProductCatList();
            // Unlike the other handlers, this one does not detach itself, so it runs on each
            // whitelist change raised after LoadProduct. It is this handler, not the instrument
            // steps, that carries the chain on to currency rates.
            BLLFactory.Instance.InstrumentWhiteList.OnDataListChanged += InstrumentWhiteList_OnDataListChanged;
        }

        private void InstrumentWhiteList_OnDataListChanged(EnumErrorCode obj)
        {
            var allowIns = BLLFactory.Instance.InstrumentWhiteList.DataList;
            // Quotes are loaded only for the whitelisted instruments, before the currency step
            // begins.
            BLLFactory.Instance.Quote.Load(allowIns);
            LoadCurrencyList();
        }

        private void Instrument_OnProductCatList(EnumErrorCode errorCode, List<ProtoBody_ProductCategory> productCatList)
        {
            BLLFactory.Instance.Instrument.OnProductCatList -= Instrument_OnProductCatList;
            if (errorCode==EnumErrorCode.Success || errorCode==EnumErrorCode.EmptyData)
            {
                // Records the category ids comma-joined, so ids 1, 2 and 5 give "1,2,5"; an empty
                // list gives an empty string.
                ServiceProxy.DispatcherConverter.GoodsItemIdStr = string.Join(",", productCatList.Select(m=>m.catId));
                LoadInstrument();
            }
            else
            {
                string progressMsg = string.Format("加载品种分类列表失败：{0}", EnumHelper.GetDescription(errorCode));
                IncreaseProgress(progressMsg);
            }
        }

        private void Instrument_OnProductList(EnumErrorCode errorCode, List<ProtoBody_Product> productList)
        {
            BLLFactory.Instance.Instrument.OnProductList -= Instrument_OnProductList;
            if (errorCode == EnumErrorCode.Success || errorCode==EnumErrorCode.EmptyData)
            {
                var m = BLLFactory.Instance.Instrument.ProductList;
            }
            else
            {

                string progressMsg = string.Format("加载品种列表失败：{0}", EnumHelper.GetDescription(errorCode));
                IncreaseProgress(progressMsg);
            }
        }

        private void LoadInstrument()
        {
            // Forced to 1 so that this step reports 2, whatever the counter held before.
            _progressIndex = 1;
            IncreaseProgress("加载合约列表");
            BLLFactory.Instance.Instrument.OnDataListChanged += OnLoadInstrument;
            BLLFactory.Instance.Instrument.Load();
        }

        void OnLoadInstrument(EnumErrorCode errorCode)
        {
            // Each handler detaches before acting, so a later raise of the same event does not run
            // this step again.
            BLLFactory.Instance.Instrument.OnDataListChanged -= OnLoadInstrument;
            if (errorCode == EnumErrorCode.Success || errorCode == EnumErrorCode.EmptyData)
            {
                LoadInstrumentMarket();
            }
            else
            {
                string progressMsg = string.Format("加载合约列表失败：{0}", EnumHelper.GetDescription(errorCode));
                IncreaseProgress(progressMsg);
            }
        }

        private void LoadInstrumentMarket()
        {
            IncreaseProgress("加载合约列表");
            BLLFactory.Instance.Instrument.OnInstrumentMarketListChanged += OnLoadInstrumentMarket;
            BLLFactory.Instance.Instrument.LoadInstrumentMarket();
        }

        void OnLoadInstrumentMarket(EnumErrorCode errorCode)
        {
            BLLFactory.Instance.Instrument.OnInstrumentMarketListChanged -= OnLoadInstrumentMarket;
            // Success, EmptyData and errors alike end here, because the market step starts no
            // further step. The chain resumes only through the whitelist handler.
            switch (errorCode)
            {
                case EnumErrorCode.Success:
                case EnumErrorCode.EmptyData:
                    break;
                default:
                    string progressMsg = string.Format("加载合约列表行情失败：{0}", EnumHelper.GetDescription(errorCode));
                    break;
            }
        }

        private void OnLoadInstrumentWhiteList(EnumErrorCode errorCode)
        {
            BLLFactory.Instance.InstrumentWhiteList.OnDataListChanged -= OnLoadInstrumentWhiteList;
            if (errorCode == EnumErrorCode.Success || errorCode == EnumErrorCode.EmptyData)
            {
                LoadCurrencyList();
            }
            else
            {
                string progressMsg = string.Format("加载合约白名单列表失败：{0}",
                                    EnumHelper.GetDescription(errorCode));
                IncreaseProgress(progressMsg);
            }
        }

        private void LoadCurrencyList()
        {
            // First step reached from the whitelist handler; its progress number follows whatever
            // the counter holds at that moment.
            IncreaseProgress("加载汇率");
            BLLFactory.Instance.Instrument.OnCurrencyList += OnLoadCurrencyList;
            BLLFactory.Instance.Instrument.LoadCurrency();
        }

        private void OnLoadCurrencyList(EnumErrorCode errorCode)
        {
            BLLFactory.Instance.Instrument.OnCurrencyList -= OnLoadCurrencyList;
            // From here each successful step starts the next: positions, then trades, then orders.
            if (errorCode == EnumErrorCode.Success || errorCode == EnumErrorCode.EmptyData)
            {
                LoadPositionList();
            }
            else
            {
                string progressMsg = string.Format("加载汇率失败：{0}",
                                    EnumHelper.GetDescription(errorCode));
                IncreaseProgress(progressMsg);
            }
        }

        private void LoadPositionList()
        {
            IncreaseProgress("加载用户持仓列表");
            BLLFactory.Instance.Position.OnDataListChanged += OnLoadPositionList;
            BLLFactory.Instance.Position.Load();
        }

        private void OnLoadPositionList(EnumErrorCode errorCode)
        {
            BLLFactory.Instance.Position.OnDataListChanged -= OnLoadPositionList;
            if (errorCode == EnumErrorCode.Success || errorCode == EnumErrorCode.EmptyData)
            {
                LoadTradeList();
            }
            else
            {
                string progressMsg = string.Format("加载持仓列表失败：{0}",
                                    EnumHelper.GetDescription(errorCode));
                IncreaseProgress(progressMsg);
            }
        }

        private void LoadTradeList()
        {
            IncreaseProgress("加载用户当天交易记录");
            BLLFactory.Instance.Trade.OnDataListChanged += OnLoadTradeList;
            BLLFactory.Instance.Trade.Load();
        }

        private void OnLoadTradeList(EnumErrorCode errorCode)
        {
            BLLFactory.Instance.Trade.OnDataListChanged -= OnLoadTradeList;
            if (errorCode == EnumErrorCode.Success || errorCode == EnumErrorCode.EmptyData)
            {
                LoadOrderList();
            }
            else
            {
                string progressMsg = string.Format("加载用户当天历史成交记录失败：{0}",
                                    EnumHelper.GetDescription(errorCode));
                IncreaseProgress(progressMsg);
            }
        }

        private void LoadOrderList()
        {
            IncreaseProgress("加载用户委托列表");
            BLLFactory.Instance.Order.OnDataListChanged += OnLoadOrderList;
            BLLFactory.Instance.Order.Load();
        }

        private void OnLoadOrderList(EnumErrorCode errorCode)
        {
            BLLFactory.Instance.Order.OnDataListChanged -= OnLoadOrderList;
            // After orders the chain goes straight to the completion step, which reports the last
            // progress message and calls FinishLoad.
            if (errorCode == EnumErrorCode.Success || errorCode == EnumErrorCode.EmptyData)
            {
                OnLoadConditionOrderList();
            }
            else
            {
                string progressMsg = string.Format("加载用户委托列表失败：{0}",
                                    EnumHelper.GetDescription(errorCode));
                IncreaseProgress(progressMsg);
            }
        }

        private void LoadSPLOrderList()
        {
            IncreaseProgress("加载止盈止损单列表");
            BLLFactory.Instance.SPLOrder.OnDataListChanged += OnLoadSPLOrderList;
            BLLFactory.Instance.SPLOrder.Load();
        }

        private void OnLoadSPLOrderList(EnumErrorCode errorCode)
        {
            BLLFactory.Instance.SPLOrder.OnDataListChanged -= OnLoadSPLOrderList;
            if (errorCode == EnumErrorCode.Success || errorCode == EnumErrorCode.EmptyData)
            {
                LoadConditionOrderList();
            }
            else
            {
                string progressMsg = string.Format("加载止盈止损单列表失败：{0}",
                EnumHelper.GetDescription(errorCode));
                IncreaseProgress(progressMsg);
            }
        }

        private void LoadConditionOrderList()
        {
            IncreaseProgress("加载条件单列表");
            BLLFactory.Instance.ConditionOrder.OnDataListChanged += OnLoadConditionOrderList;
            BLLFactory.Instance.ConditionOrder.Load();
            OnLoadConditionOrderList();
        }

        private void OnLoadConditionOrderList()
        {
            IncreaseProgress("加载条件单列表完毕");
            AppGlobal.Logger.Info("终止加载交易数据流程！");
            // FinishLoad applies the base class's reload flags, so OnFinish is raised on a first
            // load or on a finished reload.
            FinishLoad();
        }
    }



}
