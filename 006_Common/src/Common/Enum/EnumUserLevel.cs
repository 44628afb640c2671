/*
 * Ranks users from one to five stars. Each Description pairs the star count with a title, from
 * trader up to investment director; there is no zero level.
 */
using System;

namespace Common.Enum
{
    public enum EnumUserLevel
    {
        [System.ComponentModel.Description("一星交易员")]
        OneStar         = 1,
        [System.ComponentModel.Description("二星研究员")]
        TwoStar         = 2,
        [System.ComponentModel.Description("三星分析师")]
        ThreeStar       = 3,
        [System.ComponentModel.Description("四星基金经理")]
        FourStar        = 4,
        [System.ComponentModel.Description("五星投资总监")]
        FiveStar        = 5,
    }
}
