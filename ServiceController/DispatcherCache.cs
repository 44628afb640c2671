/*
 * Keeps the latest market data for each instrument id in one process-wide static dictionary.
 * setMarketData replaces any earlier entry for the same id. getMarketData never returns null: for
 * an unknown id it returns a new object with only instrumentId set, and that object is not stored.
 */
using Common.Struct;
using System.Collections.Generic;

namespace ServiceController
{
    class DispatcherCache
    {
        private static Dictionary<int, ProtoBody_MarketData> dicCacheMarketData = new Dictionary<int, ProtoBody_MarketData>();

        public static void setMarketData(int instrumentId, ProtoBody_MarketData pMarket)
        {
            if (dicCacheMarketData.ContainsKey(instrumentId))
            {
                dicCacheMarketData[instrumentId] = pMarket;
            }
            else
            {
                dicCacheMarketData.Add(instrumentId, pMarket);
            }
        }

        public static ProtoBody_MarketData getMarketData(int instrumentId)
        {
            if (dicCacheMarketData.ContainsKey(instrumentId))
            {
                return dicCacheMarketData[instrumentId];
            }

            return new ProtoBody_MarketData() {instrumentId = instrumentId};

        }
    }
}
