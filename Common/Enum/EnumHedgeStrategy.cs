/*
 * Chooses which orders are synchronised: market orders (1), limit orders (2), none (5), or all
 * (6).
 */
using System;

namespace Common.Enum
{
    public enum EnumHedgeStrategy
    {
        [System.ComponentModel.Description("同步市价单")]
        SynchronizeMarketOrder = 1,
        [System.ComponentModel.Description("同步限价单")]
        SynchronizeLimitOrder = 2,
        [System.ComponentModel.Description("非同步")]
        SynchronizeNone = 5,
        [System.ComponentModel.Description("都同步")]
        SynchronizeAll = 6,
    }
}
