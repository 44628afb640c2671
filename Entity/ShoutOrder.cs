/*
 * Wraps one ProtoBody_ShoutOrder message for display: the constructor copies its fields, turns the
 * numeric level into a star string and a rank title, and takes the price precision as a separate
 * argument. All properties are plain auto-properties, so no change notifications are raised
 * despite the PropertyChangedBase base.
 */
using Common.Struct;

namespace Entity
{
    public class ShoutOrder : PropertyChangedBase
    {

        public int UserId { get; set; }
        public string AccountName { get; set; }
        public string Level { get; set; }
        public string LevelName { get; set; }
        public int InstrumentID { get; set; }
        public string InstrumentName { get; set; }
        public string InstrumentCode { get; set; }
        public int Flag { get; set; }
        public double BuyPrice { get; set; }
        /// <summary>
        /// "N" format uses Precision decimals plus group separators: 12345.678 with Precision 2
        /// gives "12,345.68" under a culture that groups with commas.
        /// </summary>
        public string BuyPriceStr { get { return BuyPrice.ToString("N" + Precision); } }
        public double SellPrice { get; set; }
        public string SellPriceStr { get { return SellPrice.ToString("N" + Precision); } }
        public string Time { get; set; }
        public int Precision { get; set; }

        public ShoutOrder()
        {

        }

        public ShoutOrder(ProtoBody_ShoutOrder data, int precision)
        {
            UserId = data.userId;
            AccountName = data.accountName;
            // Levels 1 to 5 give that many stars and a rank title; 0, negatives and values above 5
            // set both to "--".
            switch (data.level)
            { 
                case 1:
                    {
                        Level = "☆";
                        LevelName = "交易员";
                        break;
                    }
                case 2:
                    {
                        Level = "☆☆";
                        LevelName = "研究员";
                        break;
                    }
                case 3:
                    {
                        Level = "☆☆☆";
                        LevelName = "分析师";
                        break;
                    }
                case 4:
                    {
                        Level = "☆☆☆☆";
                        LevelName = "基金经理";
                        break;
                    }
                case 5:
                    {
                        Level = "☆☆☆☆☆";
                        LevelName = "投资总监";
                        break;
                    }
                default:
                    Level = LevelName = "--";
                    break;
            }
            InstrumentID = data.InstrumentID;
            InstrumentName = data.instrumentName;
            InstrumentCode = data.instrumentCode;
            Flag = data.flag;
            BuyPrice = data.buyPrice;
            SellPrice = data.sellPrice;
            Time = data.time;
            // Set last, which is harmless because the Str getters read Precision on each call.
            Precision = precision;
        }
    }
}
