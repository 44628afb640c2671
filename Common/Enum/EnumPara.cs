using System.ComponentModel;

namespace Common.Enum
{
    /// <summary>
    /// BlankPara is declared last but has the value 0. Enum.GetValues therefore lists it first, and
    /// an unset field reads as BlankPara. Unlike indicators 1 to 18, its description is empty.
    /// </summary>
    public enum EnumPara
    {
        /// <summary>
        /// DMI指标
        /// </summary>
        [Description("DMI")]
        DMI = 1,

        /// <summary>
        /// VOL指标
        /// </summary>
        [Description("VOL")]
        VOL = 2,

        /// <summary>
        /// MACD指标
        /// </summary>
        [Description("MACD")]
        MACD = 3,

        /// <summary>
        /// RSI指标
        /// </summary>
        [Description("RSI")]
        RSI = 4,

        /// <summary>
        /// DMA指标
        /// </summary>
        [Description("DMA")]
        DMA = 5,

        /// <summary>
        /// BBI指标
        /// </summary>
        [Description("BBI")]
        BBI = 6,

        /// <summary>
        /// KDJ指标
        /// </summary>
        [Description("KDJ")]
        KDJ = 7,

        /// <summary>
        /// KD指标
        /// </summary>
        [Description("KD")]
        KD = 8,

        /// <summary>
        /// BIAS指标
        /// </summary>
        [Description("BIAS")]
        BIAS = 9,

        /// <summary>
        /// WR指标
        /// </summary>
        [Description("WR")]
        WR = 10,

        /// <summary>
        /// ATR指标
        /// </summary>
        [Description("ATR")]
        ATR = 11,

        /// <summary>
        /// BDT指标
        /// </summary>
        [Description("BDT")]
        BDT = 12,

        /// <summary>
        /// CCI指标
        /// </summary>
        [Description("CCI")]
        CCI = 13,

        /// <summary>
        /// CR指标
        /// </summary>
        [Description("CR")]
        CR = 14,

        /// <summary>
        /// PSY指标
        /// </summary>
        [Description("PSY")]
        PSY = 15,

        /// <summary>
        /// OBV指标
        /// </summary>
        [Description("OBV")]
        OBV = 16,

        /// <summary>
        /// Boll指标
        /// </summary>
        [Description("BOLL")]
        BOLL = 17,

        /// <summary>
        /// MA指标
        /// </summary>
        [Description("MA")]
        MA = 18,

        /// <summary>
        /// 未选指标
        /// </summary>
        [Description("")]
        BlankPara = 0,
    }
}
