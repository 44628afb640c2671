/*
 * Names the kinds of hedge account, valued 1 to 7; each Description gives the label shown for that
 * kind.
 */
using System;

namespace Common.Enum
{
    public enum EnumHedgeAccountType
    {
        [System.ComponentModel.Description("SP")]
        SP = 1,
        [System.ComponentModel.Description("易盛")]
        ESUNNY = 2,
        [System.ComponentModel.Description("SPFIX")]
        SPFIX = 3,
        [System.ComponentModel.Description("柜台")]
        TC = 4,
        [System.ComponentModel.Description("CQG")]
        CQG = 5,
        [System.ComponentModel.Description("CTS")]
        CTS = 6,
        [System.ComponentModel.Description("信管家")]
        CMS = 7,
    }
}
