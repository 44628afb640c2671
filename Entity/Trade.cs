/*
 * Two bindable trade classes. Trade is built from one ProtoBody_Trade message plus a precision
 * argument; it maps numeric codes onto direction and open/offset enums and exposes text labels,
 * brushes and a formatted price. TradeTotal holds an average price, volume and commission for an
 * instrument, and it is filled only through its setters, since nothing here computes the totals.
 * In both classes only the properties with backing fields raise notifications, and each also
 * raises the derived names that read its field.
 */
using Common.Constant;
using Common.Enum;
using Common.Struct;
using System.Windows.Media;

namespace Entity
{
    #region 成交
    /// <summary>
    /// 成交类
    /// </summary>
    public class Trade : PropertyChangedBase
    {
        /// <summary>
        /// 成交ID
        /// </summary>
        public int TradeID { get; set; }
        /// <summary>
        /// 影子成交ID
        /// </summary>
        public string ShadowTradeID { get; set; }
        /// <summary>
        /// 报单ID
        /// </summary>
        public int OrderID { get; set; }
        /// <summary>
        /// 报单影子ID
        /// </summary>
        public string ShadowOrderID { get; set; }
        /// <summary>
        /// 用户ID
        /// </summary>
        public int UserID { get; set; }
        /// <summary>
        /// 用户姓名
        /// </summary>
        public string UserName { get; set; }
        /// <summary>
        /// 品种ID
        /// </summary>
        public int InstrumentID { get; set; }
        /// <summary>
        /// 品种名称
        /// </summary>
        public string InstrumentCode { get; set; }
        /// <summary>
        /// 报单状态
        /// </summary>
        public int OrderStatus { get; set; }
        /// <summary>
        /// 成交时间
        /// </summary>
        public string TradeTime { get; set; }
        /// <summary>
        /// 成交价格
        /// </summary>
        private double _tradePrice;
        public double TradePrice
        {
            get 
            { 
                return _tradePrice;
            }
            set
            {
                // Also raises TradePriceStr because that getter reads _tradePrice; a change to
                // Precision raises nothing.
                if (value != _tradePrice)
                {
                    _tradePrice = value;
                    NotifyPropertyChanged("TradePrice");
                    NotifyPropertyChanged("TradePriceStr");
                }
            }
        }
        /// <summary>
        /// 成交价格
        /// </summary>
        public string TradePriceStr
        {
            // Fixed-point with Precision decimals: 2501.5 shows "2501.5" at Precision 1 and
            // "2501.500" at Precision 3.
            get { return _tradePrice.ToString(string.Format("F{0}", Precision)); }
        }
        /// <summary>
        /// 成交数量
        /// </summary>
        private int _tradeVolume;
        public int TradeVolume
        {
            get
            {
                return _tradeVolume;
            }
            set
            {
                if (value != _tradeVolume)
                {
                    _tradeVolume = value;
                    NotifyPropertyChanged("TradeVolume");
                }
            }
        }
        /// <summary>
        /// 此次成交手续费
        /// </summary>
        public double Commission { get; set; }
        /// <summary>
        /// 隔夜加收手续费
        /// </summary>
        public double OverNightPlusCommission { get; set; }
        /// <summary>
        /// 多空
        /// </summary>
        private EnumDirection _direction;
        public EnumDirection Direction
        {
            get
            {
                return _direction;
            }
            set
            {
                // Raises Direction and DirectionBrush but not DirectionStr, so a bound
                // DirectionStr can keep its old text.
                if (value != _direction)
                {
                    _direction = value;
                    NotifyPropertyChanged("Direction");
                    NotifyPropertyChanged("DirectionBrush");
                }
            }
        }
        public string DirectionStr
        {
            get
            {
                // Buy and Sell get labels; any other value, such as one cast from an unknown
                // message code, returns an empty string.
                if (Direction == EnumDirection.Buy)
                {
                    return "买入";
                }
                else if (Direction == EnumDirection.Sell)
                {
                    return "卖出";
                }
                return "";
            }
        }

        public SolidColorBrush DirectionBrush
        {
            get
            {
                // Buy is red; Sell and any other value fall through to green, unlike Position,
                // which uses dark green.
                if (Direction == EnumDirection.Buy)
                {
                    return CustomBrushes.RED_BRUSH;
                }

                return CustomBrushes.GREEN_BRUSH;
            }
        }
        /// <summary>
        /// 开平标志
        /// </summary>
        public EnumOpenOffsetFlag OpenOffsetFlag { get; set; }
        public string OpenOffsetFlagStr
        {
            get
            {
                // Open, close-today, close-yesterday and plain close get labels; any other flag
                // gives an empty string.
                if (OpenOffsetFlag == EnumOpenOffsetFlag.Open)
                {
                    return "开仓";
                }
                else if (OpenOffsetFlag == EnumOpenOffsetFlag.OffsetToday)
                {
                    return "平今";
                }
                else if (OpenOffsetFlag == EnumOpenOffsetFlag.OffsetYesterday)
                {
                    return "平昨";
                }
                else if (OpenOffsetFlag == EnumOpenOffsetFlag.Offset)
                {
                    return "平仓";
                }
                return "";
            }
        }

        /// <summary>
        /// Copied as a char straight from the message; nothing here interprets it.
        /// </summary>
        public char HedgeStrategy { get; set; }

        public int Precision { get; set; }

        public Trade()
        {

        }

        /// <summary>
        /// Goes through the setters, so TradePrice, TradeVolume and Direction raise notifications
        /// during construction; InstrumentCode comes from the message's instrumentName and
        /// OpenOffsetFlag from its showFlag code.
        /// </summary>
        public Trade(ProtoBody_Trade obj, int precision)
        {
            TradeID = obj.tradeID;
            ShadowTradeID = obj.shadowTradeID;
            OrderID = obj.orderID;
            ShadowOrderID = obj.shadowOrderID;
            UserID = obj.userID;
            UserName = obj.userName;
            InstrumentID = obj.instrumentID;
            InstrumentCode = obj.instrumentName;
            OrderStatus = obj.orderStatus;
            TradeTime = obj.tradeTime;
            TradePrice = obj.tradePrice;
            TradeVolume = obj.tradevolumes;
            Commission = obj.tradeCommission;
            OverNightPlusCommission = obj.OverNightPlusCommission;
            Direction = (EnumDirection)obj.direction;
            OpenOffsetFlag = (EnumOpenOffsetFlag)obj.showFlag;
            // Precision is set after TradePrice, which is harmless because TradePriceStr formats
            // on each read.
            Precision = precision;
            HedgeStrategy = obj.hedgeStrategy;
        }
    }
    #endregion

    /// <summary>
    /// Aggregate row with the same direction and open/offset labelling as Trade; the parameterless
    /// constructor leaves every total at zero until the setters fill it.
    /// </summary>
    public class TradeTotal:PropertyChangedBase
    {
        public int InstrumentID { get; set; }
        public string InstrumentCode { get; set; }
        private EnumDirection _direction;
        public EnumDirection Direction
        {
            get 
            { 
                return _direction; 
            }
            set
            {
                // Returns early on an unchanged value, so a repeated assignment raises nothing.
                if (value == _direction)
                {
                    return;
                }
                else
                {
                    _direction = value;
                    NotifyPropertyChanged("Direction");
                    NotifyPropertyChanged("DirectionBrush");
                }
            }
        }
        public string DirectionStr
        {
            get
            {
                if (Direction == EnumDirection.Buy)
                {
                    return "买入";
                }
                else if (Direction == EnumDirection.Sell)
                {
                    return "卖出";
                }
                return "";
            }
        }
        public SolidColorBrush DirectionBrush
        {
            get
            {
                // Same colours as Trade.DirectionBrush: red for Buy, green otherwise.
                if (Direction == EnumDirection.Buy)
                {
                    return CustomBrushes.RED_BRUSH;
                }

                return CustomBrushes.GREEN_BRUSH;
            }
        }
        private double _avgPrice;
        public double AvgPrice
        {
            get
            {
                return _avgPrice;
            }
            set
            {
                // AvgPriceStr reads _avgPrice, so it is raised as well.
                if (_avgPrice != value)
                {
                    _avgPrice = value;
                    NotifyPropertyChanged("AvgPrice");
                    NotifyPropertyChanged("AvgPriceStr");
                }
            }
        }
        public string AvgPriceStr
        {
            // Fixed-point with Precision decimals, as in TradePriceStr.
            get { return _avgPrice.ToString(string.Format("F{0}", Precision)); }
        }
        private int _totalVolume;
        public int TotalVolume
        {
            get { return _totalVolume; }
            set
            {
                if (_totalVolume != value)
                {
                    _totalVolume = value;
                    NotifyPropertyChanged("TotalVolume");
                }
            }
        }
        private double _totalCommission;
        public double TotalCommission
        {
            get { return _totalCommission; }
            set
            {
                if (_totalCommission != value)
                {
                    _totalCommission = value;
                    NotifyPropertyChanged("TotalCommission");
                }
            }
        }
        public string InstrumentNameNC { get; set; }
        public int Precision { get; set; }
        /// <summary>
        /// 开平标志
        /// </summary>
        public EnumOpenOffsetFlag OpenOffsetFlag { get; set; }
        /// <summary>
        /// Same mapping as Trade.OpenOffsetFlagStr; the two must change together if the flags
        /// change.
        /// </summary>
        public string OpenOffsetFlagStr
        {
            get
            {
                if (OpenOffsetFlag == EnumOpenOffsetFlag.Open)
                {
                    return "开仓";
                }
                else if (OpenOffsetFlag == EnumOpenOffsetFlag.OffsetToday)
                {
                    return "平今";
                }
                else if (OpenOffsetFlag == EnumOpenOffsetFlag.OffsetYesterday)
                {
                    return "平昨";
                }
                else if (OpenOffsetFlag == EnumOpenOffsetFlag.Offset)
                {
                    return "平仓";
                }
                return "";
            }
        }
        public TradeTotal()
        { 

        }
    }
}
