/*
 * Holds one instrument's live quote for display: prices, volumes, ten-level depth and the colour
 * strings a view binds to. Update copies a ProtoBody_MarketData tick through the property setters;
 * each setter stores a value only when it differs, switches a colour to a highlight value and
 * notifies the matching Str and Foreground names. RefreshColor later replaces the highlight
 * colours with steady ones chosen by the sign of ChangeAmount or by comparing a price with
 * PreSettlementPrice. Price text is formatted with Precision decimals, so Precision must be set
 * before the strings are read.
 */
using System;
using Common.Util;

namespace Entity
{
    /// <summary>
    /// 报价
    /// </summary>
    public class Quote : PropertyChangedBase
    {
        /// <summary>
        /// In every colour rule below UP_FOREGROUND marks a positive change or a price above the
        /// base, and DOWN_FOREGROUND the reverse.
        /// </summary>
        public const string UP_FOREGROUND = "#FF3C39";
        public const string DOWN_FOREGROUND = "#00E700";
        public const string EQUAL_FOREGROUND = "#FFFFFF";
        public const string EQUAL_FOREGROUND_NEW = "#6e6c74";
        public const string EQUAL_FOREGROUND_NEW_FONT = "#5d5d60";

        /// <summary>
        /// LASTPRICE_FLASH_FOREGROUND also serves as the colour for an unchanged value in several
        /// computed getters below.
        /// </summary>
        public const string LASTPRICE_FLASH_FOREGROUND = "White";
        public const string PRICE_FLASH_FOREGROUND = "SkyBlue";

        public const string PRICE_NORMAL_BACKGROUND = "#00FFFFFF";
        public const string PRICE_FLASH_BACKGROUND = "#4444DD";

        /// <summary>
        /// Volume setters switch to VOLUME_FLASH_FOREGROUND when a count changes, and the Refresh
        /// volume methods put VOLUME_NORMAL_FOREGROUND back.
        /// </summary>
        public const string VOLUME_NORMAL_FOREGROUND = "#FFFF00";
        public const string VOLUME_FLASH_FOREGROUND = "#FF963F";

        //前端标记更新(闪现)
        public string LastPriceForeground { get; set; }
        public string AlsaRixLastPriceForeground { get; set; }//最新行情专用色值
        public string LastPriceBackground { get; set; }
        /// <summary>
        /// These stored colours raise no notification of their own; the setters and Refresh methods
        /// that assign them also notify their names.
        /// </summary>
        public string BidPriceForeground { get; set; }
        public string AskPriceForeground { get; set; }
        public string BidVolumeForeground { get; set; }
        public string AskVolumeForeground { get; set; }
        public string VolumeForeground { get; set; }

        /// <summary>
        /// Computed on every read from the sign of ChangeAmount: -3 gives DOWN_FOREGROUND, 5 gives
        /// UP_FOREGROUND, 0 gives EQUAL_FOREGROUND_NEW. The ChangeAmount setter notifies this name
        /// after storing the new value.
        /// </summary>
        public string ChangeAmountForeground
        {
            get {
                if(ChangeAmount < 0)
                {
                    return DOWN_FOREGROUND;
                }
                else if(ChangeAmount > 0)
                {
                    return UP_FOREGROUND;
                }
                return EQUAL_FOREGROUND_NEW;
            }
        }
        /// <summary>
        /// 涨跌颜色
        /// </summary>
        public string AlsaRixChangeAmountForeground
        {
            // Same sign rule as ChangeAmountForeground but returns LASTPRICE_FLASH_FOREGROUND for
            // zero; both the ChangeAmount and ChangeRange setters notify this name.
            get
            {
                if (ChangeAmount < 0)
                {
                    return DOWN_FOREGROUND;
                }
                else if (ChangeAmount > 0)
                {
                    return UP_FOREGROUND;
                }
                return LASTPRICE_FLASH_FOREGROUND;
            }
        }

        /// <summary>
        /// MaxPriceForeground and MinPriceForeground follow the sign of ChangeAmount, not the high
        /// and low prices, and this class raises no notification for either.
        /// </summary>
        public string MaxPriceForeground
        {
            get
            {
                if (ChangeAmount < 0)
                {
                    return DOWN_FOREGROUND;
                }
                else if (ChangeAmount > 0)
                {
                    return UP_FOREGROUND;
                }
                return LASTPRICE_FLASH_FOREGROUND;
            }
        }

        public string MinPriceForeground
        {
            get
            {
                if (ChangeAmount < 0)
                {
                    return DOWN_FOREGROUND;
                }
                else if (ChangeAmount > 0)
                {
                    return UP_FOREGROUND;
                }
                return LASTPRICE_FLASH_FOREGROUND;
            }
        }
        public string OpenPriceForeground { get; set; }

        /// <summary>
        /// Compares the day's high with PreSettlementPrice: 105 against a base of 100 gives
        /// UP_FOREGROUND, an equal high gives LASTPRICE_FLASH_FOREGROUND. The HighestPrice setter
        /// notifies this name.
        /// </summary>
        public string HighestPriceForeground
        {
            get
            {
                if (HighestPrice < PreSettlementPrice)
                {
                    return DOWN_FOREGROUND;
                }
                else if (HighestPrice > PreSettlementPrice)
                {
                    return UP_FOREGROUND;
                }
                return LASTPRICE_FLASH_FOREGROUND;
            }
        }

        /// <summary>
        /// Same rule for the low: 98 against a base of 100 gives DOWN_FOREGROUND; notified by the
        /// LowestPrice setter.
        /// </summary>
        public string LowestPriceForeground
        {
            get
            {
                if (LowestPrice < PreSettlementPrice)
                {
                    return DOWN_FOREGROUND;
                }
                else if (LowestPrice > PreSettlementPrice)
                {
                    return UP_FOREGROUND;
                }
                return LASTPRICE_FLASH_FOREGROUND;
            }
        }

        /// <summary>
        /// Replaces the highlight colours left by the setters with steady ones: last-price colours
        /// by the sign of ChangeAmount; bid, ask and open colours by comparison with
        /// PreSettlementPrice; the three volume colours back to VOLUME_NORMAL_FOREGROUND. It reads
        /// current fields, so it belongs after the values are in place, and each step notifies its
        /// own names.
        /// </summary>
        public void RefreshColor()
        {
            RefreshLastPriceForegroundAndBackground();
            RefreshAlsaRixLastPriceForegroundAndBackground();
            RefreshBidPriceForeground();
            RefreshAskPriceForeground();
            RefreshBidVolumeForeground();
            RefreshAskVolumeForeground();
            RefreshVolumeForeground();
            RefreshOpenPriceForeground();
        }

        /// <summary>
        /// A zero change gives EQUAL_FOREGROUND here, while the main last-price rule below uses
        /// EQUAL_FOREGROUND_NEW_FONT.
        /// </summary>
        private void RefreshAlsaRixLastPriceForegroundAndBackground()
        {
            if (this.ChangeAmount < 0)
            {
                this.AlsaRixLastPriceForeground = Quote.DOWN_FOREGROUND;
            }
            else if (this.ChangeAmount > 0)
            {
                this.AlsaRixLastPriceForeground = Quote.UP_FOREGROUND;
            }
            else
            {
                this.AlsaRixLastPriceForeground = Quote.EQUAL_FOREGROUND;
            }
            this.NotifyPropertyChanged("AlsaRixLastPriceForeground");
            this.NotifyPropertyChanged("AlsaRixLastPriceBackground");
        }

        private void RefreshLastPriceForegroundAndBackground()
        {
            if (this.ChangeAmount < 0)
            {
                this.LastPriceForeground = Quote.DOWN_FOREGROUND;
            }
            else if (this.ChangeAmount > 0)
            {
                this.LastPriceForeground = Quote.UP_FOREGROUND;
            }
            else
            {
                this.LastPriceForeground = Quote.EQUAL_FOREGROUND_NEW_FONT;
            }
            // The background always returns to PRICE_NORMAL_BACKGROUND, ending the highlight that
            // the LastPrice and ChangeAmount setters apply.
            this.LastPriceBackground = Quote.PRICE_NORMAL_BACKGROUND;
            this.NotifyPropertyChanged("LastPriceForeground");
            this.NotifyPropertyChanged("LastPriceBackground");
        }

        /// <summary>
        /// A bid of 99 against a base of 100 gives DOWN_FOREGROUND; an equal bid gives
        /// LASTPRICE_FLASH_FOREGROUND, whereas the ask and open rules below use EQUAL_FOREGROUND
        /// for equality.
        /// </summary>
        private void RefreshBidPriceForeground()
        {
            if (this.BidPrice < this.PreSettlementPrice)
            {
                this.BidPriceForeground = Quote.DOWN_FOREGROUND;
            }
            else if (this.BidPrice > this.PreSettlementPrice)
            {
                this.BidPriceForeground = Quote.UP_FOREGROUND;
            }
            else
            {
                this.BidPriceForeground = Quote.LASTPRICE_FLASH_FOREGROUND;
            }
            this.NotifyPropertyChanged("BidPriceForeground");
        }

        private void RefreshAskPriceForeground()
        {
            if (this.AskPrice < this.PreSettlementPrice)
            {
                this.AskPriceForeground = Quote.DOWN_FOREGROUND;
            }
            else if (this.AskPrice > this.PreSettlementPrice)
            {
                this.AskPriceForeground = Quote.UP_FOREGROUND;
            }
            else
            {
                this.AskPriceForeground = Quote.EQUAL_FOREGROUND;
            }
            this.NotifyPropertyChanged("AskPriceForeground");
        }

        private void RefreshOpenPriceForeground()
        {
            if (this.OpenPrice < this.PreSettlementPrice)
            {
                this.OpenPriceForeground = Quote.DOWN_FOREGROUND;
            }
            else if (this.OpenPrice > this.PreSettlementPrice)
            {
                this.OpenPriceForeground = Quote.UP_FOREGROUND;
            }
            else
            {
                this.OpenPriceForeground = Quote.EQUAL_FOREGROUND;
            }
            this.NotifyPropertyChanged("OpenPriceForeground");
        }

        /// <summary>
        /// Volumes carry no direction, so the three volume refreshes only restore the normal
        /// colour.
        /// </summary>
        private void RefreshBidVolumeForeground()
        {
            this.BidVolumeForeground = Quote.VOLUME_NORMAL_FOREGROUND;
            this.NotifyPropertyChanged("BidVolumeForeground");
        }

        private void RefreshAskVolumeForeground()
        {
            this.AskVolumeForeground = Quote.VOLUME_NORMAL_FOREGROUND;
            this.NotifyPropertyChanged("AskVolumeForeground");
        }

        private void RefreshVolumeForeground()
        {
            this.VolumeForeground = Quote.VOLUME_NORMAL_FOREGROUND;
            this.NotifyPropertyChanged("VolumeForeground");
        }

        public string CurrentDominantContract { get; set; }

        public int GoodsCateId { get; set; }

        public int Index { get; set; }
        /// <summary>
        /// 小数位
        /// </summary>
        public int Precision { get; set; }
        private double _lastPrice;
        private double _bidPrice;
        private int _bidVolume;
        private double _askPrice;
        private int _askVolume;
        private int _volume;
        private double _openPrice;
        private double _preSettlementPrice;
        private double _highestPrice;
        private double _lowestPrice;
        private double _changeAmount;
        private double _changeRange;
        private double _preClosePrice;
        private DateTime _updateTime;
        private int LinearBrushType;
        /// <summary>
        /// 商品交易品种Id
        /// </summary>
        public int InstrumentId { get; set; }
        /// <summary>
        /// StockId is InstrumentId as text; assigning "123" sets 123, while a non-numeric string
        /// makes int.Parse throw FormatException and null throws ArgumentNullException.
        /// </summary>
        public string StockId { get { return InstrumentId.ToString(); } set { InstrumentId = int.Parse(value); } }

        public string InstrumentCode { get; set; }

        public string InstrumentName { get; set; }

        public double LastPrice
        {
            get { return _lastPrice; }
            set
            {
                // On a real change, an unset last-price colour defaults to
                // EQUAL_FOREGROUND_NEW_FONT, and the alternate colour and background take
                // highlight values that stay until RefreshColor runs.
                if (value != _lastPrice)
                {
                    if (LastPriceForeground == null || LastPriceForeground.Length == 0) LastPriceForeground = Quote.EQUAL_FOREGROUND_NEW_FONT;
                    AlsaRixLastPriceForeground = Quote.LASTPRICE_FLASH_FOREGROUND;
                    LastPriceBackground = "#0061ff";
                    if (value > _lastPrice)
                    {
                        LinearBrushType = 1;
                    }
                    else if (value < _lastPrice)
                    {
                        LinearBrushType = 2;
                    }
                    _lastPrice = value;
                    // The setter notifies LastPriceStr rather than LastPrice, so a view bound to
                    // LastPrice itself gets no notification from here.
                    NotifyPropertyChanged("LastPriceStr");
                    NotifyPropertyChanged("LastPriceForeground");                    
                    NotifyPropertyChanged("LastPriceBackground");
                }
            }
        }

        public string LastPriceStr
        {
            get
            {
                // "F" plus Precision fixes the decimals in the current culture: with Precision 2,
                // 1234.567 shows as 1234.57, with Precision 0 as 1235. The other Str getters
                // follow the same rule.
                return _lastPrice.ToString("F" + Precision.ToString());
            }
        }

        public double BidPrice
        {
            get { return _bidPrice; }
            set
            {
                if (value != _bidPrice)
                {
                    _bidPrice = value;
                    // Bid and ask colours get a fixed highlight string on any change;
                    // RefreshBidPriceForeground and RefreshAskPriceForeground later replace it
                    // with the direction colour.
                    BidPriceForeground = "#E080E0";
                    NotifyPropertyChanged("BidPriceStr");
                    NotifyPropertyChanged("BidPriceForeground");
                }
            }
        }

        public string BidPriceStr
        {
            get
            {
                return _bidPrice.ToString("F" + Precision.ToString());
            }
        }
        /// <summary>
        /// 买1量
        /// </summary>
        public int BidVolume
        {
            get { return _bidVolume; }
            set
            {
                if (value != _bidVolume)
                {
                    _bidVolume = value;
                    // Any change in the count, up or down, switches the colour to
                    // VOLUME_FLASH_FOREGROUND.
                    BidVolumeForeground = Quote.VOLUME_FLASH_FOREGROUND;
                    NotifyPropertyChanged("BidVolume");
                    NotifyPropertyChanged("BidVolumeForeground");
                }
            }
        }

        public double AskPrice
        {
            get { return _askPrice; }
            set
            {
                if (value != _askPrice)
                {
                    _askPrice = value;
                    AskPriceForeground = "#E080E0";
                    NotifyPropertyChanged("AskPriceStr");
                    NotifyPropertyChanged("AskPriceForeground");
                }
            }
        }

        public string AskPriceStr
        {
            get
            {
                return _askPrice.ToString("F" + Precision.ToString());
            }
        }
        /// <summary>
        /// 卖1量
        /// </summary>
        public int AskVolume
        {
            get { return _askVolume; }
            set
            {
                if (value != _askVolume)
                {
                    _askVolume = value;
                    AskVolumeForeground = Quote.VOLUME_FLASH_FOREGROUND;
                    NotifyPropertyChanged("AskVolume");
                    NotifyPropertyChanged("AskVolumeForeground");
                }
            }
        }
        /// <summary>
        /// 总成交量
        /// </summary>
        public int Volume
        {
            get { return _volume; }
            set
            {
                if (value != _volume)
                {
                    _volume = value;
                    VolumeForeground = Quote.VOLUME_FLASH_FOREGROUND;
                    NotifyPropertyChanged("Volume");
                    NotifyPropertyChanged("VolumeForeground");
                }
            }
        }
        /// <summary>
        /// 总成交额
        /// </summary>
        public double TurnOver { get; set; }
        /// <summary>
        /// 开盘价
        /// </summary>
        public double OpenPrice
        {
            get { return _openPrice; }
            set
            {
                if (value != _openPrice)
                {
                    _openPrice = value;
                    // OpenPriceForeground is a stored colour, so this notification shows its old
                    // value until RefreshOpenPriceForeground assigns a new one.
                    NotifyPropertyChanged("OpenPriceStr");
                    NotifyPropertyChanged("OpenPriceForeground");
                }
            }
        }
        /// <summary>
        /// 前端使用的开盘价色值
        /// </summary>
        public string AlsaRixOpenPriceForeground
        {
            // Recomputed on every read with the same comparison against PreSettlementPrice as
            // HighestPriceForeground.
            get
            {
                if (OpenPrice < PreSettlementPrice)
                {
                    return DOWN_FOREGROUND;
                }
                else if (OpenPrice > PreSettlementPrice)
                {
                    return UP_FOREGROUND;
                }
                return LASTPRICE_FLASH_FOREGROUND;
            }
        }
        public string OpenPriceStr
        {
            get
            {
                return _openPrice.ToString("F" + Precision.ToString());
                
            }
        }
        /// <summary>
        /// 昨结算价
        /// </summary>
        public double PreSettlementPrice
        {
            get { return _preSettlementPrice; }
            set
            {
                if (value != _preSettlementPrice)
                {
                    // A new base affects the high, low, bid, ask and open colour rules; the stored
                    // bid, ask and open colours take it into account only on the next
                    // RefreshColor.
                    _preSettlementPrice = value;
                    NotifyPropertyChanged("PreSettlementPriceStr");
                    NotifyPropertyChanged("PreSettlementPriceForeground");
                }
            }
        }

        public string PreSettlementPriceStr
        {
            get
            {
                return _preSettlementPrice.ToString("F" + Precision.ToString());
            }
        }
        /// <summary>
        /// 最高价
        /// </summary>
        public double HighestPrice
        {
            get { return _highestPrice; }
            set
            {
                if (value != _highestPrice)
                {
                    _highestPrice = value;
                    NotifyPropertyChanged("HighestPriceStr");
                    NotifyPropertyChanged("HighestPriceForeground");
                }
            }
        }

        public string HighestPriceStr
        {
            get
            {
                return _highestPrice.ToString("F" + Precision.ToString());
            }
        }
        /// <summary>
        /// 最低价
        /// </summary>
        public double LowestPrice
        {
            get { return _lowestPrice; }
            set
            {
                if (value != _lowestPrice)
                {
                    _lowestPrice = value;
                    NotifyPropertyChanged("LowestPriceStr");
                    NotifyPropertyChanged("LowestPriceForeground");
                }
            }
        }

        public string LowestPriceStr
        {
            get
            {
                return _lowestPrice.ToString("F" + Precision.ToString());
            }
        }
        /// <summary>
        /// 涨跌
        /// </summary>
        public double ChangeAmount
        {
            get { return _changeAmount; }
            set
            {
                if (value != _changeAmount)
                {
                    // The last-price colour follows the sign of the incoming value: -2 gives
                    // DOWN_FOREGROUND, 3 gives UP_FOREGROUND, 0 gives EQUAL_FOREGROUND_NEW_FONT.
                    if(value < 0)
                    {
                        LastPriceForeground = Quote.DOWN_FOREGROUND;
                        AlsaRixLastPriceForeground = Quote.DOWN_FOREGROUND;
                    }
                    else if(value > 0)
                    {
                        LastPriceForeground = Quote.UP_FOREGROUND;
                        AlsaRixLastPriceForeground = Quote.UP_FOREGROUND;
                    }
                    else
                    {
                        LastPriceForeground = Quote.EQUAL_FOREGROUND_NEW_FONT;
                        AlsaRixLastPriceForeground = Quote.EQUAL_FOREGROUND;
                    }                    

                    // Whatever the sign, the alternate last-price colour ends as
                    // LASTPRICE_FLASH_FOREGROUND with the highlight background, as after a
                    // LastPrice change, until RefreshColor.
                    AlsaRixLastPriceForeground = Quote.LASTPRICE_FLASH_FOREGROUND;
                    LastPriceBackground = "#0061ff";                    
                    NotifyPropertyChanged("LastPriceStr");                    
                    NotifyPropertyChanged("LastPriceForeground");                    
                    NotifyPropertyChanged("LastPriceBackground");
                    NotifyPropertyChanged("AlsaRixChangeAmountForeground");

                    // The field is assigned before ChangeAmountStr and ChangeAmountForeground are
                    // notified, so handlers reading those computed properties see the new value.
                    _changeAmount = value;
                    NotifyPropertyChanged("ChangeAmountStr");
                    NotifyPropertyChanged("ChangeAmountForeground");
                }
            }
        }

        public string ChangeAmountStr
        {
            get
            {
                return _changeAmount.ToString("F"+Precision.ToString());
            }
        }
        /// <summary>
        /// 涨跌幅
        /// </summary>
        public double ChangeRange
        {
            get{return _changeRange;}
            set
            {
                if(value != _changeRange)
                {
                    _changeRange = value;
                    NotifyPropertyChanged("ChangeRangeStr");
                    //涨跌幅色值
                    NotifyPropertyChanged("AlsaRixChangeAmountForeground");
                }
            }
        }

        public string ChangeRangeStr
        {
            get
            {
                // ChangeRange is held as a fraction: "P2" multiplies by 100 and keeps two
                // decimals, so 0.0123 shows as 1.23% in the current culture's percent format.
                return _changeRange.ToString("P2");
            }
        }
        /// <summary>
        /// 昨收
        /// </summary>
        public double PreClosePrice
        {
            get { return _preClosePrice; }
            set
            {
                if (value != _preClosePrice)
                {
                    _preClosePrice = value;
                    NotifyPropertyChanged("PreClosePriceStr");
                }
            }
        }

        public string PreClosePriceStr
        {
            get
            {
                // The cast drops the fraction toward zero before formatting, so 3456.9 shows as
                // "3456" and -0.5 as "0".
                return ((int)_preClosePrice).ToString("0");
            }
        }
        /// <summary>
        /// 最新时间(K线数据推送才有)
        /// </summary>
        public DateTime UpdateTime
        {
            get { return _updateTime; }
            set
            {
                if (value != _updateTime)
                {
                    _updateTime = value;
                    NotifyPropertyChanged("UpdateTime");
                    NotifyPropertyChanged("TimeStr");
                }
            }
        }

        public DateTime kLineTime { get; set; }
        /// <summary>
        /// 均价
        /// </summary>
        public double AvgPrice { get; set; }
        public string TimeStr
        {
            get
            {
                // Time of day only, in the current culture's long time pattern; the date part is
                // not shown.
                return _updateTime.ToLongTimeString().ToString();
            }
        }
        /// <summary>
        /// 成交量增量
        /// </summary>
        public int DeltaVolume { get; set; }
        /// <summary>
        /// 总成交金增量
        /// </summary>
        public double DeltaTurnOver { get; set; }
        public string GoodsNo { get; set; }
        public string ContractNo1 { get; set; }

       
        public Quote()
        {
            
        }

        /// <summary>
        /// Seeds identity, precision, dominant contract and GoodsNo (from ProductCode) before any
        /// tick arrives, so the price strings use the instrument's decimals from the start.
        /// </summary>
        public Quote(InstrumentBaseInfo instrument)
        {
            InstrumentId = instrument.InstrumentId;
            InstrumentCode = instrument.InstrumentCode;
            InstrumentName = instrument.InstrumentName;
            Precision = instrument.Precision;
            CurrentDominantContract = instrument.CurrentDominantContract;

            GoodsNo = instrument.ProductCode;

        }

        /// <summary>
        /// This overload leaves Precision at 0, so prices format without decimals until Update sets
        /// Precision from a tick.
        /// </summary>
        public Quote(Instrument instrument)
        {
            InstrumentId = instrument.InstrumentId;
            InstrumentCode = instrument.InstrumentCode;
            InstrumentName = instrument.InstrumentName;
        }

        /// <summary>
        /// Depth arrays of ten levels, index 0 being level 1; Update builds new arrays on each
        /// accepted tick, so a reference a caller kept still shows the earlier book.
        /// </summary>
        public double[] BidPrices { get; set; }
        public double[] BidVolumes { get; set; }
        public double[] AskPrices { get; set; }
        public double[] AskVolumes { get; set; }

        /// <summary>
        /// Applies one market-data tick. Order matters: Precision is set before the price setters
        /// notify their Str names, and PreSettlementPrice before HighestPrice and LowestPrice so
        /// those notifications read the new base.
        /// </summary>
        public void Update(Common.Struct.ProtoBody_MarketData marketData)
        {
            GoodsCateId = marketData.GoodsCateId;
            // GoodsCateId is taken from every tick, but a tick whose lastPrice is zero or negative
            // stops here and leaves all other fields, depth arrays included, as they were.
            if (marketData.lastPrice <= 0) return;
            GoodsNo = marketData.GoodsNo;
            // InstrumentName must already be set, or IndexOf throws NullReferenceException; names
            // containing "主连" clear ContractNo1, all others take it from the tick.
            if (InstrumentName.IndexOf("主连") == -1)
            {
                ContractNo1 = marketData.ContractNo1;
            }
            else
            {
                ContractNo1 = null;
            }
            
            Precision = marketData.digitsCount;
            // The struct's ten numbered fields per side are packed into the arrays in order from 1
            // to 10.
            BidVolumes = new double[] { marketData.bidVolume1, marketData.bidVolume2, marketData.bidVolume3, marketData.bidVolume4, marketData.bidVolume5, marketData.bidVolume6, marketData.bidVolume7, marketData.bidVolume8, marketData.bidVolume9, marketData.bidVolume10 };
            AskVolumes = new double[] { marketData.askVolume1, marketData.askVolume2, marketData.askVolume3, marketData.askVolume4, marketData.askVolume5, marketData.askVolume6, marketData.askVolume7, marketData.askVolume8, marketData.askVolume9, marketData.askVolume10 };
            BidPrices = new double[] { marketData.bidPrice1, marketData.bidPrice2, marketData.bidPrice3, marketData.bidPrice4, marketData.bidPrice5, marketData.bidPrice6, marketData.bidPrice7, marketData.bidPrice8, marketData.bidPrice9, marketData.bidPrice10 };
            AskPrices = new double[] { marketData.askPrice1, marketData.askPrice2, marketData.askPrice3, marketData.askPrice4, marketData.askPrice5, marketData.askPrice6, marketData.askPrice7, marketData.askPrice8, marketData.askPrice9, marketData.askPrice10 };
            InstrumentId = marketData.instrumentId;
            LastPrice = marketData.lastPrice;
            // Level-1 values also feed the single-value properties, so after an update BidPrice
            // equals BidPrices[0].
            BidPrice = marketData.bidPrice1;
            BidVolume = marketData.bidVolume1;
            AskPrice = marketData.askPrice1;
            AskVolume = marketData.askVolume1;
            OpenPrice = marketData.openPrice;
            PreSettlementPrice = marketData.preSettlementPrice;
            HighestPrice = marketData.highestPrice;
            LowestPrice = marketData.lowestPrice;
                        

            if(marketData.lastPrice == 0)
            {
                ChangeAmount = 0;
            }
            else
            {
                ChangeAmount = marketData.lastPrice - marketData.preClosePrice;
            }                          
            // The value left in ChangeAmount is the feed's upDownValue, the last one assigned.
            ChangeAmount = marketData.upDownValue;
            if(marketData.preClosePrice > 0.00001)
            {
                ChangeRange = ChangeAmount / marketData.preClosePrice;
            }
            else
            {
                ChangeRange = 0;
            }            
            ChangeRange = marketData.upRange / 100;
            
            if (marketData.curVolume <= 0)
            {
              DeltaVolume = marketData.curVolume;
            }
            else
            {
              DeltaVolume = marketData.curVolume;
            }
           
            Volume = marketData.volume;
            
            // A delta is computed only when a previous turnover exists: 5000 then 5300 gives 300,
            // a drop to 4000 gives 0. It must run before TurnOver is overwritten; on the first
            // tick DeltaTurnOver keeps its previous value.
            if (TurnOver > 0)
            {
                DeltaTurnOver = marketData.turnOver - TurnOver;
                if (DeltaTurnOver < 0)
                {
                    DeltaTurnOver = 0;
                }
            }
            TurnOver = marketData.turnOver;
            PreClosePrice = marketData.preOpenInterest;

            //为兼容极速版价格推送，区分极速版和优惠版价格推送的时间
            DateTime UT;
            // Time strings are parsed in the current culture; an unparseable string leaves
            // UpdateTime or kLineTime unchanged.
            if (DateTime.TryParse(marketData.updateTime, out UT)) UpdateTime = UT;
            DateTime K;
            if (DateTime.TryParse(marketData.kLineTime, out K)) kLineTime = K;
            try
            {
                AvgPrice = marketData.avgPrice;
            }
            catch (Exception ex)
            {
                AppGlobal.Logger.Error("行情Error" + ex.StackTrace);

            }
        }
    }
}
