/*
 * Represents one trading order for display and editing in a WPF UI. It is built from either
 * ProtoBody_OrderSimple or the fuller ProtoBody_Order and is refreshed later through Update.
 * Properties with backing fields call NotifyPropertyChanged when their value changes, and several
 * setters also notify the text or brush properties computed from them, so bound views refresh
 * together. PriceStrChange and TotalVolumeChanged hold edited values separately from Price and
 * TotalVolume and fall back to those values until they are set. Precision is passed at
 * construction and controls how prices are formatted as text.
 */
using System.Windows.Media;
using Common.Constant;
using Common.Enum;
using Common.Struct;
using Common.Util;
using System.Collections.Generic;

namespace Entity
{
    /// <summary>
    /// 订单
    /// </summary>
    public class Order : PropertyChangedBase, System.ICloneable
    {
        /// <summary>
        /// 真正品种，即是当前的品种
        /// </summary>
        public string CurrentDominantContract { get; set; }

        /// <summary>
        /// Takes the formatted average price and replaces its last character with "1". With
        /// TradeAvgPrice 0 and Precision 2, "0.00" becomes "0.01"; with 3.45 the result is "3.41".
        /// </summary>
        public string MinChnaged
        {
            get
            {
                return TradeAvgPriceStr.Substring(0, TradeAvgPriceStr.Length - 1) + "1";
            }
        }
        public int OrderID { get; set; }

        /// <summary>
        /// 影子指令ID
        /// </summary>
        public string ShadowOrderID { get; set; }

        public string OrderRef { get; set; }

        public int UserID { get; set; }

        public string UserName { get; set; }

        public int InstrumentID { get; set; }

        //ContractID 表字段名
        public int ContractID { get; set; }

        public string InstrumentCode { get; set; }

        private double _price;

        /// <summary>
        /// The setter notifies only when the value actually differs, and it also notifies PriceStr
        /// because that text is computed from Price.
        /// </summary>
        public double Price
        {
            get { return _price; }
            set
            {
                if (value != _price)
                {
                    _price = value;
                    NotifyPropertyChanged("Price");
                    NotifyPropertyChanged("PriceStr");
                }
            }
        }

        /// <summary> 价钱字符串 </summary>
        /// <summary> 市价 </summary>
        public string PriceStr
        {
            get
            {
                // Market-price orders show the fixed market-price text whatever Price holds. Every
                // other price type prints Price with default double formatting rather than with
                // Precision digits.
                if (PriceType == EnumPriceType.MarketPrice)
                    return "市价";

                return Price.ToString();
            }
        }

        /// <summary>
        /// 获取改变证的订单信息
        /// </summary>
        public string PriceStrChange
        {
            get
            {
                // The edit text is seeded from Price on the first read and cached afterwards. Once
                // it has been read or set, later changes to Price no longer affect it.
                if (_priceStrChange == null)
                {
                    _priceStrChange = Price.ToString();
                }
                return _priceStrChange;
            }
            set
            {
                double temp;
                // Input that fails to parse leaves temp at 0, so "abc" is stored as "0.00" when
                // Precision is 2. Valid input is rounded to Precision digits, so "3.456" becomes
                // "3.46".
                double.TryParse(value, out temp);
                _priceStrChange = temp.ToString(string.Format("F{0}", Precision));
                NotifyPropertyChanged("PriceStrChange");
            }
        }

        private int _total;

        /// <summary> 总量 </summary>
        public int TotalVolume
        {
            get { return _total; }
            set
            {
                _total = value;
                NotifyPropertyChanged("TotalVolume");
            }
        }
        /// <summary>
        /// -1 marks that no edited total has been entered yet.
        /// </summary>
        private int _totalChanged = -1;

        /// <summary> 改编总量 </summary>
        public int TotalVolumeChanged
        {
            get
            {
                // Any negative value, including the -1 sentinel, falls back to TotalVolume, while
                // 0 or more is returned as the edited total. Setting this property to -1 therefore
                // returns it to showing TotalVolume.
                if (_totalChanged >= 0)
                {
                    return _totalChanged;
                }

                return _total;
            }
            set
            {
                _totalChanged = value;
                NotifyPropertyChanged("TotalVolumeChanged");
            }
        }
        /// <summary> 保证金总额 </summary>
        public double TotalDeposit { get; set; }

        /// <summary> 下单时间字符串 </summary>
        public string InsertTime { get; set; }

        /// <summary> 下单时间戳 </summary>
        public int InsertTimeStamp { get; set; }

        /// <summary> 下单时间戳内毫秒值 </summary>
        public int MillSecond { get; set; }

        private EnumOrderStatus _orderstatus;

        /// <summary> 委托单状态 </summary>
        public EnumOrderStatus OrderStatus
        {
            get { return _orderstatus; }
            // A status change also notifies the description text and the brush computed from the
            // status.
            set
            {
                if (value != _orderstatus)
                {
                    _orderstatus = value;
                    NotifyPropertyChanged("OrderStatus");
                    NotifyPropertyChanged("OrderStatusStr");
                    NotifyPropertyChanged("OrderStatusBrush");
                }
            }
        }

        /// <summary> 委托单状态 字符串 </summary>
        public string OrderStatusStr
        {
            get
            {
                return EnumHelper.GetDescription(OrderStatus);
            }
        }

        /// <summary> 委托单状态 颜色画刷 </summary>
        public SolidColorBrush OrderStatusBrush
        {
            get
            {
                // A partial fill shows green, a full fill shows blue, and every other status shows
                // black. The MC variant below follows the same rule but uses white as its
                // fallback.
                if (OrderStatus == EnumOrderStatus.PartialTrade)
                    return CustomBrushes.GREEN_BRUSH;

                if (OrderStatus == EnumOrderStatus.AllTraded)
                    return CustomBrushes.BLUE_BRUSH;

                return Brushes.Black;
            }
        }

        /// <summary> 委托单状态 颜色画刷 </summary>
        public SolidColorBrush OrderStatusBrushMC
        {
            get
            {
                if (OrderStatus == EnumOrderStatus.PartialTrade)
                    return CustomBrushes.GREEN_BRUSH;

                if (OrderStatus == EnumOrderStatus.AllTraded)
                    return CustomBrushes.BLUE_BRUSH;

                return Brushes.White;
            }
        }

        private int _tradevolume;

        /// <summary> 成交量 </summary>
        public int TradeVolume
        {
            get { return _tradevolume; }
            set
            {
                if (value != _tradevolume)
                {
                    _tradevolume = value;
                    NotifyPropertyChanged("TradeVolume");
                }
            }
        }

        private int _untradevolume;

        /// <summary> 未成交量 </summary>
        public int UnTradeVolume
        {
            get { return _untradevolume; }
            set
            {
                if (value != _untradevolume)
                {
                    _untradevolume = value;
                    NotifyPropertyChanged("UnTradeVolume");
                }
            }
        }

        private double _tradeAvgPrice;

        /// <summary> 成交均价 </summary>
        public double TradeAvgPrice
        {
            get { return _tradeAvgPrice; }
            set
            {
                if (value != _tradeAvgPrice)
                {
                    _tradeAvgPrice = value;
                    NotifyPropertyChanged("TradeAvgPrice");
                    NotifyPropertyChanged("TradeAvgPriceStr");
                }
            }
        }

        /// <summary> 成交均价 字符串 </summary>
        public string TradeAvgPriceStr
        {
            // Formats the raw average with Precision decimals, so 3.456 at Precision 2 gives
            // "3.46". MinChnaged builds its result from this text.
            get { return _tradeAvgPrice.ToString(string.Format("F{0}", Precision)); }
        }

        private string _lasttradetime;

        /// <summary> 最后成交时间 </summary>
        public string LastTradeTime
        {
            get { return _lasttradetime; }
            set
            {
                if (value != _lasttradetime)
                {
                    _lasttradetime = value;
                    NotifyPropertyChanged("LastTradeTime");
                }
            }
        }

        private string _CancelTime;

        /// <summary> 撤单时间 </summary>
        public string CancelTime
        {
            get { return _CancelTime; }
            set
            {
                if (value != _CancelTime)
                {
                    _CancelTime = value;
                    NotifyPropertyChanged("CancelTime");
                }
            }
        }

        /// <summary> 交易所报单ID </summary>
        public string OrderExchangeId { get; set; }

        private EnumErrorCode _cancelReasonCode;

        /// <summary> 撤单原因 </summary>
        public EnumErrorCode CancelReasonCode
        {
            get
            {
                return _cancelReasonCode;
            }
            set
            {
                if (value != _cancelReasonCode)
                {
                    _cancelReasonCode = value;
                    NotifyPropertyChanged("CancelReasonCode");
                }
            }
        }

        /// <summary> 发单终端IP </summary>
        public string InsertIP { get; set; }

        /// <summary> 撤单IP </summary>
        public string CancelIP { get; set; }

        /// <summary> 强平人员 </summary>
        public int ForceCloseUserID { get; set; }

        /// <summary> 强平人员用户名称 </summary>
        public string ForceCloseUserName { get; set; }

        /// <summary> 撤单人ID </summary>
        public int CancelUserID { get; set; }

        private EnumDirection _direction;

        /// <summary> 买卖方向.  </summary>
        public EnumDirection Direction
        {
            get { return _direction; }
            set
            {
                if (value != _direction)
                {
                    _direction = value;
                    NotifyPropertyChanged("Direction");
                    NotifyPropertyChanged("DirectionBrush");
                }
            }
        }

        /// <summary> 买卖方向.  字符串 </summary>
        public string DirectionStr
        {
            get
            {
                // Only Long and Short have text; any other direction gives an empty string.
                if (Direction == EnumDirection.Long)
                    return "买入";
                if (Direction == EnumDirection.Short)
                    return "卖出";

                return "";
            }
        }

        /// <summary> 买卖方向.  颜色画刷 </summary>
        public SolidColorBrush DirectionBrush
        {
            get
            {
                // Long is shown in red, and every other direction is shown in green, including
                // values that are neither Long nor Short.
                if (Direction == EnumDirection.Long)
                    return CustomBrushes.RED_BRUSH;

                return CustomBrushes.GREEN_BRUSH;
            }
        }

        /// <summary> 价格类型 </summary>
        public EnumPriceType PriceType { get; set; }

        /// <summary> 委托指令插入状态 </summary>
        public EnumOrderInsertStatus InsertStatus { get; set; }

        public string DetailStatus
        {
            get
            {
                // Reason text is added only for Canceled or Error orders. Both checks can apply,
                // in which case the reason-type text replaces the error-code text. For example, a
                // canceled order with a non-OK code and a non-Normal reason type shows the reason
                // type, unless the code is NEW_SERVER_ExpiredLimit, in which case the error-code
                // text is kept. When no reason applies, or the result is null or empty, only the
                // order-way description is returned.
                string str = null;
                //如果是报入失败 和 撤单时 才会判断原因
                if (OrderStatus == EnumOrderStatus.Canceled || OrderStatus == EnumOrderStatus.Error)
                {
                    if (CancelReasonCode != EnumErrorCode.OK)
                    {
                        str = string.Format("{0}，{1}", EnumHelper.GetDescription(OrderWayType), EnumHelper.GetDescription(CancelReasonCode));
                    }
                    if (CancelReasonType != EnumOrderCancelReason.Normal && CancelReasonCode != EnumErrorCode.NEW_SERVER_ExpiredLimit)
                    {
                        str = string.Format("{0}，{1}", EnumHelper.GetDescription(OrderWayType), EnumHelper.GetDescription(CancelReasonType));
                    }
                }
                if (string.IsNullOrEmpty(str))
                {
                    str = EnumHelper.GetDescription(OrderWayType);
                }
                return str;
            }
        }

        /// <summary> 报单系统插入标志 </summary>
        public EnumSystemInsertFlag SystemInsertFlag { get; set; }

        /// <summary> 订单类型 </summary>
        public EnumOrderWayType OrderWayType { get; set; }

        private EnumOrderCancelReason _cancelReasonType;

        /// <summary> 撤单原因类型 </summary>
        public EnumOrderCancelReason CancelReasonType
        {
            get
            {
                return _cancelReasonType;
            }
            set
            {
                if (value != _cancelReasonType)
                {
                    _cancelReasonType = value;
                    NotifyPropertyChanged("CancelReasonType");
                }
            }
        }

        /// <summary> 报单系统开平标志 </summary>
        public EnumOpenOffsetFlag OpenOffsetFlag { get; set; }

        /// <summary> 开平标志 字符串 </summary>
        public string OpenOffsetFlagStr
        {
            get
            {
                // Four flags have fixed labels, and any other value gives an empty string. This
                // includes values read from the wire field showFlag that match none of the four.
                if (OpenOffsetFlag == EnumOpenOffsetFlag.Open)
                    return "开仓";
                if (OpenOffsetFlag == EnumOpenOffsetFlag.CloseToday)
                    return "平今";
                if (OpenOffsetFlag == EnumOpenOffsetFlag.Cover)
                    return "平昨";
                if (OpenOffsetFlag == EnumOpenOffsetFlag.ForceClose)
                    return "平仓";

                return "";
            }
        }

        private int _stopLossTick;

        /// <summary>
        /// 止损tick数量
        /// </summary>
        public int stopLossTick
        {
            get { return _stopLossTick; }
            set
            {
                if (value != _stopLossTick)
                {
                    _stopLossTick = value;
                    NotifyPropertyChanged("stopLossTick");
                }
            }
        }

        private int _stopWinTick;

        /// <summary>
        /// 止盈tick数量
        /// </summary>
        public int stopWinTick
        {
            get { return _stopWinTick; }
            set
            {
                if (value != _stopWinTick)
                {
                    _stopWinTick = value;
                    NotifyPropertyChanged("stopWinTick");
                }
            }
        }

        public string InstrumentNameNC { get; set; }

        /// <summary>
        /// 价格小数点
        /// </summary>
        public int Precision { get; set; }

        /// <summary>
        /// 订单的状态错误状态
        /// </summary>
        public EnumErrorCode Remark
        {
            // Writes into _errorCode without raising a change notification; remarkStr reads the
            // same field.
            get { return _errorCode; }
            set
            {
                if (value != _errorCode)
                {
                    _errorCode = value;
                }
            }
        }
        public string remarkStr{
             get
            {
                string str = null;
                // When there is no error, the order-way description is shown; otherwise the error
                // code's description is shown.
                if (_errorCode == EnumErrorCode.OK )
                {
                    str = EnumHelper.GetDescription(OrderWayType);
                }
                else
                {
                    str = EnumHelper.GetDescription(_errorCode);
                }
                return str;
            }
        }
        EnumErrorCode _errorCode;

        /// <summary>
        /// 成交集合，已成（部分成交）和已撤（部分成交）时活动
        /// </summary>
        public List<Trade> TradeList { get; private set; }

        string _priceStrChange = null;

        public Order()
        {
            
        }

        /// <summary>
        /// Builds the order from the simple struct, which leaves CurrentDominantContract,
        /// ContractID, both stop tick counts and InstrumentNameNC at their defaults.
        /// </summary>
        public Order(ProtoBody_OrderSimple obj, int precision, EnumErrorCode code = EnumErrorCode.OK)
        {
            // Marks that no edited total exists, so TotalVolumeChanged follows TotalVolume.
            _totalChanged = -1;
            OrderID = obj.orderID;
            ShadowOrderID = obj.shadowOrderID;
            OrderRef = obj.orderRef;
            UserID = obj.userID;
            UserName = obj.userName;
            InstrumentID = obj.instrumentID;
            // The wire field instrumentName fills InstrumentCode.
            InstrumentCode = obj.instrumentName;
            // Values are assigned through the property setters, so change notifications can fire
            // while the object is still being built.
            Price = obj.price;
            TotalVolume = obj.totalVolume;
            TotalDeposit = obj.totalDeposit;
            InsertTime = obj.insertTime;
            InsertTimeStamp = obj.insertTimeStamp;
            MillSecond = obj.millSecond;
            OrderStatus = (EnumOrderStatus)obj.orderStatus;
            TradeVolume = obj.tradeVolume;
            LastTradeTime = obj.lastTradeTime;
            CancelTime = obj.cancelTime;
            OrderExchangeId = obj.orderExchangeId;
            InsertIP = obj.insertIP;
            CancelIP = obj.cancelIP;
            ForceCloseUserID = obj.forceCloseUserID;
            ForceCloseUserName = obj.forceCloseUserName;
            CancelUserID = obj.cancelUserID;
            Direction = (EnumDirection)obj.direction;
            PriceType = (EnumPriceType)obj.priceType;
            InsertStatus = (EnumOrderInsertStatus)obj.insertStatus;
            SystemInsertFlag = (EnumSystemInsertFlag)obj.systemInsertFlag;
            OrderWayType = (EnumOrderWayType)obj.orderWayType;
            CancelReasonType = (EnumOrderCancelReason)obj.cancelReasonType;
            CancelReasonCode = (EnumErrorCode)obj.cancelReasonCode;
            // The open/close flag is taken from the wire field showFlag.
            OpenOffsetFlag = (EnumOpenOffsetFlag)obj.showFlag;
            // Untraded volume is derived after both totals have been set, so 10 total and 3 traded
            // give 7. A traded volume larger than the total gives a negative result.
            UnTradeVolume = TotalVolume - TradeVolume;

            // No setter above uses Precision; it affects only the text built on later reads.
            Precision = precision;
            Remark = code;
        }

        /// <summary>
        /// Builds the order from the full struct using the same mapping as the simple one, plus the
        /// dominant contract, stop ticks, InstrumentNameNC and ContractID.
        /// </summary>
        public Order(ProtoBody_Order obj, int precision, EnumErrorCode code = EnumErrorCode.OK)
        {
            _totalChanged = -1;
            this.CurrentDominantContract = obj.currentDominantContract;
            OrderID = obj.orderID;
            ShadowOrderID = obj.shadowOrderID;
            OrderRef = obj.orderRef;
            UserID = obj.userID;
            UserName = obj.userName;
            InstrumentID = obj.instrumentID;
            InstrumentCode = obj.instrumentName;
            Price = obj.price;
            TotalVolume = obj.totalVolume;
            TotalDeposit = obj.totalDeposit;
            InsertTime = obj.insertTime;
            InsertTimeStamp = obj.insertTimeStamp;
            MillSecond = obj.millSecond;
            OrderStatus = (EnumOrderStatus)obj.orderStatus;
            TradeVolume = obj.tradeVolume;
            LastTradeTime = obj.lastTradeTime;
            CancelTime = obj.cancelTime;
            OrderExchangeId = obj.orderExchangeId;
            InsertIP = obj.insertIP;
            CancelIP = obj.cancelIP;
            ForceCloseUserID = obj.forceCloseUserID;
            ForceCloseUserName = obj.forceCloseUserName;
            CancelUserID = obj.cancelUserID;
            Direction = (EnumDirection)obj.direction;
            PriceType = (EnumPriceType)obj.priceType;
            InsertStatus = (EnumOrderInsertStatus)obj.insertStatus;
            SystemInsertFlag = (EnumSystemInsertFlag)obj.systemInsertFlag;
            OrderWayType = (EnumOrderWayType)obj.orderWayType;
            CancelReasonType = (EnumOrderCancelReason)obj.cancelReasonType;
            CancelReasonCode = (EnumErrorCode)obj.cancelReasonCode;
            OpenOffsetFlag = (EnumOpenOffsetFlag)obj.showFlag;
            UnTradeVolume = TotalVolume - TradeVolume;

            Precision = precision;
            stopLossTick = obj.stopLossTick;
            stopWinTick = obj.stopWinTick;
            InstrumentNameNC = obj.InstrumentNameNC;
            Remark = code;
            this.ContractID = obj.contractID;
        }
        /// <summary>
        /// 更新订单
        /// </summary>
        /// <param name="other"></param>
        /// <param name="code"></param>
        public void Update(Order other, EnumErrorCode code = EnumErrorCode.OK)
        {
            // Copies order state from another instance through the setters, so only properties
            // whose values change raise notifications. Precision, CurrentDominantContract and the
            // edit buffers for price and total are left untouched. UnTradeVolume is copied rather
            // than recomputed. Remark comes from the code argument instead of from other, so
            // calling without that argument resets Remark to OK.
            OrderID = other.OrderID;
            ShadowOrderID = other.ShadowOrderID;

            OrderRef = other.OrderRef;
            UserID = other.UserID;
            UserName = other.UserName;
            InstrumentID = other.InstrumentID;
            InstrumentCode = other.InstrumentCode;
            Price = other.Price;
            TotalVolume = other.TotalVolume;
            TotalDeposit = other.TotalDeposit;
            InsertTime = other.InsertTime;
            InsertTimeStamp = other.InsertTimeStamp;
            MillSecond = other.MillSecond;
            OrderStatus = other.OrderStatus;
            TradeVolume = other.TradeVolume;
            LastTradeTime = other.LastTradeTime;
            CancelTime = other.CancelTime;
            OrderExchangeId = other.OrderExchangeId;
            InsertIP = other.InsertIP;
            CancelIP = other.CancelIP;
            ForceCloseUserID = other.ForceCloseUserID;
            ForceCloseUserName = other.ForceCloseUserName;
            CancelUserID = other.CancelUserID;
            Direction = other.Direction;
            PriceType = other.PriceType;
            InsertStatus = other.InsertStatus;
            SystemInsertFlag = other.SystemInsertFlag;
            OrderWayType = other.OrderWayType;
            CancelReasonType = other.CancelReasonType;
            CancelReasonCode = other.CancelReasonCode;
            OpenOffsetFlag = other.OpenOffsetFlag;
            UnTradeVolume = other.UnTradeVolume;
            stopLossTick = other.stopLossTick;
            stopWinTick = other.stopWinTick;
            InstrumentNameNC = other.InstrumentNameNC;
            Remark = code;
            this.ContractID = other.ContractID;
        }

        public void UpdateStop(Order other)
        {
            // Refreshes only the stop-loss and take-profit tick counts, and each notifies only
            // when its value changes.
            stopLossTick = other.stopLossTick;
            stopWinTick = other.stopWinTick;
        }

        public object Clone()
        {
            // MemberwiseClone makes a shallow copy: value fields are duplicated, while reference
            // members such as TradeList point to the same objects as in the original.
            return this.MemberwiseClone();
        }
    }
}
