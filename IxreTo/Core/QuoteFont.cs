/*
 * Keeps the font size for each column of a quote list and, through Init, pulls any size outside
 * the 10 to 20 range back to a default. The sizes are plain settable values with no checks of
 * their own. Init has to run after they are assigned and before they are used, or out-of-range
 * values reach the display unchanged.
 */
namespace IxreTo.Core
{
    public class QuoteListFont
    {
        /// <summary>
        /// A size below 10 or above 20 is replaced, and so is the 0 of a never-assigned property;
        /// 10 and 20 pass. Defaults are 15, except VolumeSize and LowestPriceSize, which fall back
        /// to 13. For example, a VolumeSize of 25 becomes 13, while an AskVolumeSize of 25 becomes
        /// 15.
        /// </summary>
        public void Init()
        {
            if (IndexSize < 10 || IndexSize > 20)
                IndexSize = 15;
            if (InstrumentNameSize < 10 || InstrumentNameSize > 20)
                InstrumentNameSize = 15;
            if (InstrumentCodeSize < 10 || InstrumentCodeSize > 20)
                InstrumentCodeSize = 15;
            if (LastPriceSize < 10 || LastPriceSize > 20)
                LastPriceSize = 15;
            if (BidPriceSize < 10 || BidPriceSize > 20)
                BidPriceSize = 15;
            if (AskPriceSize < 10 || AskPriceSize > 20)
                AskPriceSize = 15;
            if (ChangeAmountSize < 10 || ChangeAmountSize > 20)
                ChangeAmountSize = 15;
            if (ChangeRangeSize < 10 || ChangeRangeSize > 20)
                ChangeRangeSize = 15;
            if (BidVolumeSize < 10 || BidVolumeSize > 20)
                BidVolumeSize = 15;
            if (AskVolumeSize < 10 || AskVolumeSize > 20)
                AskVolumeSize = 15;
            if (VolumeSize < 10 || VolumeSize > 20)
                VolumeSize = 13;
            if (PreClosePriceSize < 10 || PreClosePriceSize > 20)
                PreClosePriceSize = 15;
            if (OpenPriceSize < 10 || OpenPriceSize > 20)
                OpenPriceSize = 15;
            if (PreSettlementPriceSize < 10 || PreSettlementPriceSize > 20)
                PreSettlementPriceSize = 15;
            if (HighestPriceSize < 10 || HighestPriceSize > 20)
                HighestPriceSize = 15;
            if (LowestPriceSize < 10 || LowestPriceSize > 20)
                LowestPriceSize = 13;
            if (UpdateTimeSize < 10 || UpdateTimeSize > 20)
                UpdateTimeSize = 15;
        }

        public double IndexSize { get; set; }

        public double InstrumentNameSize { get; set; }

        public double InstrumentCodeSize { get; set; }

        public double LastPriceSize { get; set; }

        public double BidPriceSize { get; set; }

        public double AskPriceSize { get; set; }

        public double ChangeAmountSize { get; set; }

        public double ChangeRangeSize { get; set; }

        public double BidVolumeSize { get; set; }

        public double AskVolumeSize { get; set; }

        public double VolumeSize { get; set; }

        public double PreClosePriceSize { get; set; }

        public double OpenPriceSize { get; set; }

        public double PreSettlementPriceSize { get; set; }

        public double HighestPriceSize { get; set; }

        public double LowestPriceSize { get; set; }

        public double UpdateTimeSize { get; set; }
    }
}
