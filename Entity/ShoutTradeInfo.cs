/*
 * Turns a ProtoBody_ShoutTradeInfo trade broadcast into display values: raw fields are copied, the
 * numeric level becomes a star string and a title, and the price is formatted with a precision the
 * caller supplies, since the struct carries none. Both time fields are copied as given, whichever
 * of them is filled.
 */
using Common.Enum;
using Common.Struct;
namespace Entity
{
    public class ShoutTradeInfo
    {
        /// <summary>
        /// 用户Id
        /// </summary>
        public int UserId { get; set; }

        /// <summary>
        /// 用户帐号
        /// </summary>
        public string AccountName { get; set; }

        /// <summary>
        /// 商品交易品种Id
        /// </summary>
        public int InstrumentID { set; get; }

        /// <summary>
        /// 市场交易品种简称
        /// </summary>
        public string InstrumentName { set; get; }

        /// <summary>
        /// 多空方向
        /// </summary>
        public EnumDirection Direction { set; get; }

        /// <summary>
        /// 价格
        /// </summary>
        public double Price { set; get; }

        public string PriceStr
        {
            // "N" with Precision also groups thousands in the current culture: Precision 2 turns
            // 12345.678 into 12,345.68 under en-US, Precision 0 into 12,346.
            get { return Price.ToString(string.Format("N{0}",Precision)); }
        }
        /// <summary>
        /// 交易时间（优惠平台才有）
        /// </summary>
        public string TradeTime { get; set; }

        /// <summary>
        /// 交易时间(极速平台才有)
        /// </summary>
        public string ShowTime { get; set; }

        /// <summary>
        /// 牛人等级 ☆
        /// </summary>
        public string Level { get; set; }

        /// <summary>
        /// 牛人等级 ☆
        /// </summary>
        public string LevelName { get; set; }

        /// <summary>
        /// 手数
        /// </summary>
        public int Volume { set; get; }
        /// <summary>
        /// 小数点位数
        /// </summary>
        public int Precision { set; get; }

        public ShoutTradeInfo(ProtoBody_ShoutTradeInfo data, int precision)
        {
            UserId = data.userid;
            AccountName = data.accountName;
            InstrumentID = data.InstrumentID;
            InstrumentName = data.instrumentName;
            // The cast accepts any number the struct sends; one with no EnumDirection member is
            // kept as that raw value.
            Direction = (EnumDirection)data.direction;
            Price = data.Price;
            TradeTime = data.tradeTime;
            ShowTime = data.showTime;
            // Levels 1 to 5 map to one to five stars, each with its own title; 0, negatives and
            // anything above 5 set both strings to "--".
            switch (data.level)
            {
                case 1:
                    Level = "☆";
                    LevelName = "交易员";
                    break;
                case 2:
                    Level = "☆☆";
                    LevelName = "研究员";
                    break;
                case 3:
                    Level = "☆☆☆";
                    LevelName = "分析师";
                    break;
                case 4:
                    Level = "☆☆☆☆";
                    LevelName = "基金经理";
                    break;
                case 5:
                    Level = "☆☆☆☆☆";
                    LevelName = "投资总监";
                    break;
                default:
                    Level = "--";
                    LevelName = "--";
                    break;
                   
            }
            Volume = data.volume;
            Precision = precision;
        }
    }
}
