/*
 * Holds one open position for data binding: the message constructor copies a ProtoBody_Position
 * and an optional InstrumentBaseInfo into properties, and most setters raise change notifications
 * for their own name and for the display members derived from that backing field. The display
 * strings, brushes and ratios are recomputed on every read from backing fields, Precision and an
 * exchange rate parsed out of Currency. A derived member therefore refreshes in a view only when a
 * setter that lists its name fires. Clone gives a shallow memberwise copy.
 */
using Common.Constant;
using Common.Enum;
using Common.Struct;
using Common.Util;
using System;
using System.Windows.Media;

namespace Entity
{
    /// <summary>
    /// Clone's memberwise copy also carries private state such as _exchangeRate and _currencyMark,
    /// which has no public setter.
    /// </summary>
    public class Position : PropertyChangedBase, ICloneable
    {
        public string GoodsCode { get; set; }
        public int PositionId { get; set; }
        public int UserId { get; set; }
        public string UserName { get; set; }
        public int InstrumentId { get; set; }
        
        public string InstrumentCode { get; set; }
        public double TradeUnit { get; set; }

        private EnumDirection _direction;
        public EnumDirection Direction
        {
            get { return _direction; }
            set
            {
                // Only a real change notifies; DirectionStr and DirectionBrush read _direction, so
                // their names are raised here too.
                if (_direction != value)
                {
                    _direction = value;
                    NotifyPropertyChanged("Direction");
                    NotifyPropertyChanged("DirectionStr");
                    NotifyPropertyChanged("DirectionBrush");
                }
            }
        }
        public string DirectionStr 
        {
            get { return EnumHelper.GetDescription(Direction); }  
        }
        public SolidColorBrush DirectionBrush
        {
            get
            {
                // Buy gives red and every other direction, Sell included, gives dark green.
                if (_direction == EnumDirection.Buy)
                    return CustomBrushes.RED_BRUSH;
                else
                    return CustomBrushes.DARK_GREEN_BRUSH;
            }
        }
        private double _price;
        public double Price
        {
            get { return _price; }
            set
            {
                // Both formatted strings read _price, so they are raised here; changing Precision
                // raises nothing, so they refresh only on the next price change.
                if (_price != value)
                {
                    _price = value;
                    NotifyPropertyChanged("Price");
                    NotifyPropertyChanged("PriceStr");
                    NotifyPropertyChanged("PriceStr2");
                }
            }
        }
        public string PriceStr
        {
            // Fixed-point with Precision decimals: 3.14159 with Precision 2 gives "3.14".
            get { return _price.ToString(string.Format("F{0}", Precision)); }
        }

        public string PriceStr2
        {
            get
            {
                string sTemp = null;
                // Builds Precision + 2 '#' digits, so up to two more decimals than PriceStr show
                // and trailing zeros drop: Precision 2 gives "0.####", turning 1.5 into "1.5" and
                // 1.234567 into "1.2346".
                for (int i = 0; i < Precision + 2; i++)
                {
                    sTemp += "#";
                }
                return _price.ToString("0." + sTemp);
            }
        }
        public double CounterPrice { get; set; }        //指的是持仓价的对手方价格
        private int _volume;
        public int Volume
        {
            get { return _volume; }
            set 
            {
                if (_volume != value)
                {
                    _volume = value;
                    NotifyPropertyChanged("Volume");
                }
            }
        }
        private double _deposit;
        public double Deposit
        {
            get { return _deposit; }
            set 
            {
                if (_deposit != value)
                {
                    _deposit = value;
                    NotifyPropertyChanged("Deposit");
                }
            }
        }
        private double _floatMoney;
        public double FloatMoney
        {
            get { return _floatMoney; }
            set
            {
                // The four derived members all read _floatMoney, so each is raised along with
                // FloatMoney.
                if (_floatMoney != value)
                {
                    _floatMoney = value;
                    NotifyPropertyChanged("FloatMoney");
                    NotifyPropertyChanged("FloatMoneyOriginal");
                    NotifyPropertyChanged("FloatMoneyUSD");
                    NotifyPropertyChanged("FloatMoneyOccupyUserDepositMoney");
                    NotifyPropertyChanged("FloatMoneyBrush");
                }
            }
        }
        public SolidColorBrush FloatMoneyBrush
        {
            get
            {
                // Positive is red, negative dark green and exactly zero black; NaN fails both
                // tests and also falls to black.
                if (_floatMoney > 0)
                    return CustomBrushes.RED_BRUSH;
                else if (_floatMoney < 0)
                    return CustomBrushes.DARK_GREEN_BRUSH;
                else
                    return System.Windows.Media.Brushes.Black;
            }
        }
        public string FloatMoneyOriginal
        {
            // Rounds to one decimal with halves away from zero, so 12.25 shows "12.3" and -12.25
            // shows "-12.3".
            get { return Math.Round(_floatMoney, 1, MidpointRounding.AwayFromZero).ToString(); }
        }
        public string FloatMoneyUSD
        {
            // Uses the rate parsed from Currency, not the ExchangeRate property; with no parsed
            // rate it shows "--", otherwise 700 at rate 7 gives "100.00 USD".
            get { return _exchangeRate == 0 ? "--" : string.Format("{0:F2} USD", _floatMoney / _exchangeRate); }
        }
        private double _userDepositMoney;
        public double UserDepositMoney
        {
            get { return _userDepositMoney; }
            set
            {
                if (_userDepositMoney != value)
                {
                    _userDepositMoney = value;
                    NotifyPropertyChanged("UserDepositMoney");
                    // The ratio property divides by this value, so it is raised as well.
                    NotifyPropertyChanged("FloatMoneyOccupyUserDepositMoney");
                }
            }
        }
        public double FloatMoneyOccupyUserDepositMoney
        {
            // Floating money converted by the parsed rate, as a fraction of the deposit: 700 / 7 /
            // 1000 = 0.1; a zero deposit returns 0 before dividing.
            get { return _userDepositMoney == 0 ? 0 : _floatMoney / _exchangeRate / _userDepositMoney; }
        }
        private int _preVolume;
        public int PreVolume
        {
            get { return _preVolume; }
            set 
            {
                if (_preVolume != value)
                {
                    _preVolume = value;
                    NotifyPropertyChanged("PreVolume");
                }
            }
        }
        private double _prePositionDeposit;
        public double PrePositionDeposit
        {
            get { return _prePositionDeposit; }
            set 
            {
                if (_prePositionDeposit != value)
                {
                    _prePositionDeposit = value;
                    NotifyPropertyChanged("PrePositionDeposit");
                }
            }
        }
        public int PreModifyFlag { get; set; }  //隔夜持仓修改标志 0为没有进行隔夜持仓修改，1为进行了隔夜持仓修改

        private string _time;

        public string Time
        {
            get { return _time; }
            set 
            {
                if (_time != value)
                {
                    _time = value;
                    NotifyPropertyChanged("Time");
                }
            }
        }
        private string _currency;

        public string Currency
        {
            get { return _currency; }
            set 
            {
                if (_currency != value)
                {
                    _currency = value;

                    // Expects two parts around ':' with a number second: "X:6.5" sets
                    // _currencyMark to "X" and _exchangeRate to 6.5. Any other part count leaves
                    // both unchanged, and an unparsable number sets the rate to 0 because TryParse
                    // writes 0 on failure.
                    string[] array = _currency.Split(':');
                    if (array.Length == 2)
                    {
                        _currencyMark = array[0];
                        double extendrate;
                        double.TryParse(array[1], out extendrate);
                        _exchangeRate = extendrate;
                    }
                    // Only Currency is raised; the money strings that use the new rate refresh on
                    // the next FloatMoney change.
                    NotifyPropertyChanged("Currency");
                }
            }
        }

        /// <summary>
        /// Independent of _exchangeRate; no code in this class sets or reads it besides its own
        /// accessors.
        /// </summary>
        public double ExchangeRate { get; set; }
        string _currencyMark;
        private double _exchangeRate;
        public string InstrumentNameNC { get; set; }
        public int Precision { get; set; }
        
        private double _stopLossPrice;
        public double stopLossPrice { 
            get
            {
                return _stopLossPrice;
            }
            set
            {
                if (_stopLossPrice != value) 
                {
                    _stopLossPrice = value;
                    // Raises only the formatted name, not stopLossPrice itself.
                    NotifyPropertyChanged("stopLossPriceStr");
                }
            }
        }
        public string stopLossPriceStr
        {
            get { return stopLossPrice.ToString(string.Format("F{0}", Precision)); }
        }
        
        private double _stopWinPrice;
        public double stopWinPrice { 
            get
            {
                return _stopWinPrice;
            }
            set
            {
                if (_stopWinPrice != value) 
                {
                    _stopWinPrice = value;
                    // Like stopLossPrice, raises only the formatted name.
                    NotifyPropertyChanged("stopWinPriceStr");
                }
            }
        }
        public string stopWinPriceStr
        {
            get { return _stopWinPrice.ToString(string.Format("F{0}", Precision)); }
        }
        #region
        public string CurrentDominantContract;
        #endregion

        public Position()
        {
        }
        /// <summary>
        /// Placeholder text until the message constructor overwrites both with the stop-win and
        /// stop-loss prices.
        /// </summary>
        private string _sub1 = "0/0";
        private string _sub2 = "0/0";
        #region

        private string _instrumentName;

        public string InstrumentName
        {
            get { return _instrumentName; }
            set 
            {
                if (_instrumentName != value)
                {
                    _instrumentName = value;
                    NotifyPropertyChanged("InstrumentName");
                }
            }
        }
        #endregion

        /// <summary>
        /// Null instrument leaves Precision and InstrumentId at 0 and skips Currency and TradeUnit,
        /// so the parsed rate stays 0 and FloatMoneyUSD shows "--".
        /// </summary>
        public Position(ProtoBody_Position obj, InstrumentBaseInfo instrument, bool mix = false,double money = 0) 
        {
            GoodsCode = obj.instrumentCode;
            CurrentDominantContract = obj.currentDominantContract;
            Precision = instrument != null ? instrument.Precision : 0;
            PositionId = obj.positionId;    
            UserId = obj.userId;
            UserName = obj.userName;
            InstrumentId = instrument != null ? instrument.InstrumentId : 0;

            InstrumentCode = obj.instrumentCode;
            
            Direction = (EnumDirection)obj.direction;
            Price = obj.price;
            Volume = obj.totalVolumes;
            Deposit = obj.deposit;
            // The money argument becomes the floating profit and defaults to 0.
            FloatMoney = money;
            PreVolume = obj.prePositionVolume;
            PrePositionDeposit = obj.prePositionDeposit;
            PreModifyFlag = obj.preModifyFlag;
            Time = obj.time;
            // Time is set before this line because the name appends it: code "AB" with time
            // "09:30" gives "AB-09:30" when mix is false, and just "AB" when mix is true.
            InstrumentName = mix ? obj.instrumentCode : obj.instrumentCode + "-" + Time;
            
            // InstrumentCode is overwritten with the built name, while GoodsCode keeps the raw
            // code.
            InstrumentCode = InstrumentName;
            if (instrument != null)
            {
                Currency = instrument.Currency;
                TradeUnit = instrument.TradeUnit;
                Precision = instrument.Precision;
            }
            stopLossPrice = obj.stopLossPrice;
            stopWinPrice = obj.stopWinPrice;


            // Default number format, not Precision, so a price of 1.5 stays "1.5" whatever
            // Precision is.
            SubItem1 = string.Format("{0}", stopWinPrice);
            SubItem2 = string.Format("{0}", stopLossPrice);

        }

        public object Clone()
        {
            return this.MemberwiseClone();
        }

        public string SubItem1
        {
            get { return _sub1; }
            // Notifies on every set, even when the text is unchanged; SubItem2 does the same.
            set
            {
                _sub1 = value;
                NotifyPropertyChanged("SubItem1");
            }
        }
        public string SubItem2
        {
            get { return _sub2; }
            set
            {
                _sub2 = value;
                NotifyPropertyChanged("SubItem2");
            }
        }
    }
}
