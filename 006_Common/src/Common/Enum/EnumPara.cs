/*
 * Lists the technical indicators offered for K-line charts, numbered 1 to 15. Each Description is
 * the indicator's abbreviation, so display text equals the member name.
 */
using System;
using System.ComponentModel;

namespace Common.Enum
{
    /// <summary>
    /// 指标类型
    /// </summary>
    public enum EnumPara
    {
        // K线参数
        [Description("DMI")]
        DMI = 1,
        [Description("VOL")]
        VOL = 2,
        [Description("MACD")]
        MACD = 3,
        [Description("RSI")]
        RSI = 4,
        [Description("DMA")]
        DMA = 5,
        [Description("BBI")]
        BBI = 6,
        [Description("KDJ")]
        KDJ = 7,
        /// <summary>
        /// KD (8) is its own entry, separate from KDJ (7).
        /// </summary>
        [Description("KD")]
        KD = 8,
        [Description("BIAS")]
        BIAS = 9,
        [Description("WR")]
        WR = 10,
        [Description("ATR")]
        ATR = 11,
        [Description("CCI")]
        CCI = 12,
        [Description("CR")]
        CR = 13,
        [Description("PSY")]
        PSY = 14,
        [Description("OBV")]
        OBV = 15,
    }
}
