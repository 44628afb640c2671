/*
 * Declares the callback signatures through which results reach subscribers. Single-value callbacks
 * such as those for market data, trades and system notices deliver one struct. Most query replies
 * instead carry an EnumErrorCode first, so a handler can check the outcome before reading the
 * payload. Paged replies add a nullable ProtoBody_PageInfo ahead of the item list, and generic
 * forms let one signature serve different item types.
 */
using System.Collections.Generic;

using Common.Enum;
using Common.Struct;

namespace CustomDelegates
{
    public delegate void ListDataHandler<TData>(List<TData> dataList);

    public delegate void OnCapitalGatherListResultHandler(EnumErrorCode errorCode, ProtoBody_PageInfo? pageInfo, List<ProtoBody_CapitalSummary> list);

    public delegate void OnCapitalHistoryResultHandler(ProtoBody_CapitalHistory capitalHistory);

    public delegate void OnCapitalResultHandler(ProtoBody_Capital capital);

    public delegate void OnChangeCapitalHistoryListResultHandler(EnumErrorCode errorCode, ProtoBody_PageInfo? pageInfo, List<ProtoBody_CapitalChange> list);

    public delegate void OnCommonResultHandler<T>(EnumErrorCode errorCode, T data);

    public delegate void OnCorderHandler(ProtoBody_ConditionAndLossOrderResult corderInfo);

    public delegate void OnGetOrderChargeNoticeHandler();

    public delegate void OnGetUserOrderByDateandTypeResultHandler<T_DataItem>(EnumErrorCode errorCode, ProtoBody_PageInfo? pageInfo, List<T_DataItem> list);

    public delegate void OnInstrumentInfoResultHandler(ProtoBody_InstrumentInfo instrumentInfo);

    public delegate void OnListResultHandler<T>(EnumErrorCode errorCode, List<T> list);

    public delegate void OnLossOrderHandler<T_DataItem>(EnumErrorCode errorCode, int type, List<T_DataItem> result);

    public delegate void OnMarketDataHandler(ProtoBody_MarketData marketData);

    public delegate void OnOrderHandler(EnumErrorCode errorCode, ProtoBody_Order orderInfo);

    /// <summary>
    /// pageInfo is nullable, so handlers must check HasValue before reading paging details; the
    /// same shape recurs in the capital, change-history, trade-history and order-by-date handlers.
    /// </summary>
    public delegate void OnPagingQueryResultHandler<T_DataItem>(EnumErrorCode errorCode, ProtoBody_PageInfo? pageInfo, List<T_DataItem> list);

    public delegate void OnRegisterQuoteResultHandler(List<ProtoBody_RegisterQuoteResult> result);

    /// <summary>
    /// Carries no arguments, so subscribers learn only that the event occurred.
    /// </summary>
    public delegate void OnResultHandler();

    public delegate void OnShoutAndShowUserHandler<T_DataItem>(int type, List<T_DataItem> result);

    public delegate void OnSimpleResultHandler(EnumErrorCode errorCode);

    public delegate void OnSystemNoticePushHandler(ProtoBody_SystemNotice systemNotice);

    public delegate void OnTradeHandler(ProtoBody_Trade tradeInfo);

    public delegate void OnTradeHistoryListResultHandler(EnumErrorCode errorCode, ProtoBody_PageInfo? pageInfo, List<ProtoBody_Trade> list);

    public delegate void OnUnRegisterQuoteResultHandler(List<ProtoBody_RegisterQuoteResult> result);

    public delegate void SingleDataHandler<T>(T data);
}
