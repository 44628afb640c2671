/*
 * Marks a product as a future (1) or a stock (2).
 */
using System;

namespace Common.Enum
{
    public enum EnumProductType
    {
        [System.ComponentModel.Description("期货")]
        Future = 1,
        [System.ComponentModel.Description("股票")]
        Stock = 2,
    }
}
