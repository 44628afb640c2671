/*
 * Marks an order as market (1) or limit (2); there is no zero member, so the default value is
 * neither.
 */
using System;

namespace Common.Enum
{
    /// <summary>
    /// 订单类别： 市价 / 限价
    /// </summary>
    public enum EnumPriceType
    {
        [System.ComponentModel.Description("市价")]
        Market = 1,
        [System.ComponentModel.Description("限价")]
        Limit = 2,
    }
}
