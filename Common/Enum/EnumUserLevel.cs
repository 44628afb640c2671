/*
 * Ranks users from one star (1) to five stars (5), each level with its own title from trader up to
 * investment director.
 */
using System.ComponentModel;

namespace Common.Enum
{
    public enum EnumUserLevel
    {
        [Description("一星交易员")]
        OneStar = 1,

        [Description("二星研究员")]
        TwoStar = 2,

        [Description("三星分析师")]
        ThreeStar = 3,

        [Description("四星基金经理")]
        FourStar = 4,

        [Description("五星投资总监")]
        FiveStar = 5,
    }
}
