/*
 * Defines a fixed-layout quote record that can be marshalled to or from native memory as one
 * packed block, and makes copies of it with the price fields scaled by a factor.
 */
using System.Runtime.InteropServices;

namespace Common.KStruct
{
    /// <summary>
    /// 报价结构
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Ansi)]
    public struct TickData
    {
        /// <summary>
        /// 更新时间
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string UpdateTime;
        /// <summary>
        /// 现价
        /// </summary>
        public float New;
        /// <summary>
        /// With sequential layout and Pack = 1 there is no padding, so the field order fixes every
        /// native offset. UpdateTime takes 20 bytes (at most 19 characters survive the ANSI
        /// terminator), New sits at 20, YClose at 24, and the whole struct is 60 bytes.
        /// </summary>
        public float YClose;
        public int Volume;
        public int TickVolume;
        public float Amount;
        public float TickAmount;
        public float BidPrice;
        public float AskPrice;
        public int BidVolume;
        public int AskVolume;
        /// <summary>
        /// Multiplies New, YClose, BidPrice and AskPrice by multiple and copies volumes, amounts
        /// and UpdateTime unchanged, e.g. New 10.5 with multiple 2 gives 21. The argument is passed
        /// by value, so the caller's struct is not altered.
        /// </summary>
        public static TickData MultipleClone(TickData tickData, float multiple)
        {
            return new TickData()
            {
                UpdateTime = tickData.UpdateTime,
                New = tickData.New * multiple,
                YClose = tickData.YClose * multiple,
                Volume = tickData.Volume,
                TickVolume = tickData.TickVolume,
                Amount = tickData.Amount,
                TickAmount = tickData.TickAmount,
                BidPrice = tickData.BidPrice * multiple,
                AskPrice = tickData.AskPrice * multiple,
                BidVolume = tickData.BidVolume,
                AskVolume = tickData.AskVolume,
            };
        }
    }
}
