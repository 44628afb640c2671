/*
 * Holds font sizes for each field of a quote detail view and reports the largest of them. Callers
 * assign the sizes, then call Init so that any size outside 10 to 20 falls back to a default
 * before the values are read. MaxRightSize then returns the largest of every size except
 * SplitHorizonSize.
 */
using System.Collections.Generic;
using System.Linq;

namespace IxreTo.Core
{
    public class QuoteDetailFont
    {
        /// <summary>
        /// Replaces any size below 10 or above 20 with a default: 13 for SplitHorizonSize and 15
        /// for every other size. An unassigned property is 0, so a fresh instance ends up with
        /// exactly those defaults, while 10 and 20 themselves are kept. A NaN value fails both
        /// comparisons and is left unchanged.
        /// </summary>
        public void Init()
        {
            if (SplitHorizonSize < 10 || SplitHorizonSize > 20)
                SplitHorizonSize = 13;
            if (SellPrice1Size < 10 || SellPrice1Size > 20)
                SellPrice1Size = 15;
            if (SellPrice2to10Size < 10 || SellPrice2to10Size > 20)
                SellPrice2to10Size = 15;
            if (BuyPrice1Size < 10 || BuyPrice1Size > 20)
                BuyPrice1Size = 15;
            if (BuyPrice2to10Size < 10 || BuyPrice2to10Size > 20)
                BuyPrice2to10Size = 15;
            if (LastPriceSize < 10 || LastPriceSize > 20)
                LastPriceSize = 15;
            if (ChangeAmountSize < 10 || ChangeAmountSize > 20)
                ChangeAmountSize = 15;
            if (ChangeRangeSize < 10 || ChangeRangeSize > 20)
                ChangeRangeSize = 15;
            if (VolumeSize < 10 || VolumeSize > 20)
                VolumeSize = 15;
            if (DeltaVolumeSize < 10 || DeltaVolumeSize > 20)
                DeltaVolumeSize = 15;
            if (PreSettlementPriceSize < 10 || PreSettlementPriceSize > 20)
                PreSettlementPriceSize = 15;
            if (PreClosePriceSize < 10 || PreClosePriceSize > 20)
                PreClosePriceSize = 15;
            if (OpenPriceSize < 10 || OpenPriceSize > 20)
                OpenPriceSize = 15;
            if (HighestPriceSize < 10 || HighestPriceSize > 20)
                HighestPriceSize = 15;
            if (LowestPriceSize < 10 || LowestPriceSize > 20)
                LowestPriceSize = 15;
            if (RollQuoteSize < 10 || RollQuoteSize > 20)
                RollQuoteSize = 15;
        }

        /// <summary>
        /// Largest of the fifteen sizes listed below; SplitHorizonSize is not among them, so it
        /// never affects the result. For example, with every size at 15 except VolumeSize at 18,
        /// the result is 18. The list is rebuilt on each read and is never empty, so Max cannot
        /// throw.
        /// </summary>
        public double MaxRightSize
        {
            get
            {
                List<double> size = new List<double>()
                {
                    SellPrice1Size,
                    SellPrice2to10Size,
                    BuyPrice1Size,
                    BuyPrice2to10Size,
                    LastPriceSize,
                    ChangeAmountSize,
                    ChangeRangeSize,
                    VolumeSize,
                    DeltaVolumeSize,
                    PreSettlementPriceSize,
                    PreClosePriceSize,
                    OpenPriceSize,
                    HighestPriceSize,
                    LowestPriceSize,
                    RollQuoteSize
                };
                var max = size.Max();
                return max;
            }
        }

        /// <summary>
        /// Checked by Init like the others but left out of MaxRightSize; its fallback is 13 rather
        /// than 15.
        /// </summary>
        public double SplitHorizonSize { get; set; }

        public double BuyPrice1Size { get; set; }

        public double BuyPrice2to10Size { get; set; }

        public double SellPrice1Size { get; set; }

        public double SellPrice2to10Size { get; set; }

        public double LastPriceSize { get; set; }

        public double ChangeAmountSize { get; set; }

        public double ChangeRangeSize { get; set; }

        public double VolumeSize { get; set; }

        public double DeltaVolumeSize { get; set; }

        public double PreSettlementPriceSize { get; set; }

        public double PreClosePriceSize { get; set; }

        public double OpenPriceSize { get; set; }

        public double HighestPriceSize { get; set; }

        public double LowestPriceSize { get; set; }

        public double RollQuoteSize { get; set; }
    }
}
