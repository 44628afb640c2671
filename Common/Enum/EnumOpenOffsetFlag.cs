using System.ComponentModel;

namespace Common.Enum
{
    /// <summary>
    /// Only Open adds to a position. OffsetToday and OffsetYesterday choose which day's holdings
    /// close, and Offset names neither.
    /// </summary>
    public enum EnumOpenOffsetFlag
    {
        /// <summary>
        ///开仓
        /// </summary>
        [Description("开仓")]
        Open = 1,

        /// <summary>
        ///平今
        /// </summary>
        [Description("平今")]
        OffsetToday = 2,

        /// <summary>
        ///平昨
        /// </summary>
        [Description("平昨")]
        OffsetYesterday = 3,

        /// <summary>
        ///平仓
        /// </summary>
        [Description("平仓")]
        Offset = 4,
    }
}
