/*
 * Callback signatures: a generic single-value handler, a no-argument one, error code only, error
 * code with a typed payload, and market-data and system-notice pushes that take body structs by
 * value.
 */
using Common.Enum;
using Common.Struct;

namespace CustomDelegates
{
    public delegate void SingleDataHandler<T>(T data);
    public delegate void OnResultHandler();
    public delegate void OnSimpleResultHandler(EnumErrorCode errorCode);
    public delegate void OnCommonResultHandler<T>(EnumErrorCode errorCode, T data);
    public delegate void OnMarketDataHandler(ProtoBody_MarketData marketData);
    public delegate void OnSystemNoticePushHandler(ProtoBody_SystemNotice systemNotice);
}
