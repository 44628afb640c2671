/*
 * Represents one order as a bindable object for grid display and editing. It is filled either from
 * a ProtoBody_Order message, with the price precision passed in separately, or by copying from
 * another Order through Update. Most setters compare before storing and then raise change
 * notifications for the property and for the display properties derived from it. Display text and
 * brushes such as PriceStr, OrderStatusStr, DirectionBrush, TradeAvgPriceStr and DetailStatus are
 * computed on each read from the stored fields and Precision. PriceStrChange and
 * TotalVolumeChanged hold user edits apart from the reported price and volume, and Update leaves
 * them untouched.
 */
using System;
using System.Windows.Media;
using Common.Struct;
using Common.Enum;
using Common.Util;
using System.Collections.Generic;

namespace Entity
{
    /// <summary>
    /// 委托(订单)信息，通过DataGrid右键菜单可以看到该类属性
    /// </summary>
    public class Order : PropertyChangedBase, ICloneable
    {
        /// <summary>
        /// Filled only by the message constructor; neither Update nor UpdateStop copies it.
        /// </summary>
        public string CurrentDominantContract { get; set; }

        /// <summary>
        /// 最小变动
        /// </summary>
        public string MinChnaged
        {
            // Gives the smallest price step as text with Precision decimals. For example,
            // Precision 2 gives 10^-2 = 0.01, shown as "0.01", and Precision 0 gives "1".
            get
            {
                return Math.Pow(10, -Precision).ToString(string.Format("F{0}", Precision));
            }
        }
        
        /// <summary>
        /// 委托单ID
        /// </summary>
        public int OrderID { get; set; }
        /// <summary>
        /// 影子订单ID
        /// </summary>
        public string ShadowOrderID { get; set; }
        /// <summary>
        /// 委托单Ref
        /// </summary>
        public string OrderRef { get; set; }
        /// <summary>
        /// 用户Id
        /// </summary>
        public int UserID { get; set; }
        /// <summary>
        /// 用户名
        /// </summary>
        public string UserName { get; set; }
        /// <summary>
        /// 品种Id
        /// </summary>
        public int InstrumentID { get; set; }

        /// <summary>
        /// Filled from the message's contractID and copied by Update, without any change
        /// notification.
        /// </summary>
        public int ContractID { get; set; }
        /// <summary>
        /// 品种代码
        /// </summary>
        public String InstrumentCode { get; set; }

        private double _price = 0;
        /// <summary>
        /// 委托价格: 市价单时为0
        /// </summary>
        public double Price
        {
            get { return _price; }
            set
            {
                // Assigning the same value raises nothing. A real change also notifies PriceStr,
                // because that text is computed from Price.
                if (value != _price)
                {
                    _price = value;
                    NotifyPropertyChanged("Price");
                    NotifyPropertyChanged("PriceStr"); // 市价
                }
            }
        }
        /// <summary>
        /// 价格
        /// </summary>
        public String PriceStr
        {
            get
            {
                // Market orders show fixed text instead of the number, whatever Price holds. Other
                // price types use Price's default ToString, which is not rounded to Precision.
                if (PriceType == EnumPriceType.Market)
                {
                    return "市价";
                }
                return Price.ToString();
            }
        }

        /// <summary>
        /// Edited price text; null means it has not yet been read or set.
        /// </summary>
        private string _priceStrChange;
        /// <summary>
        /// 改价
        /// </summary>
        public String PriceStrChange
        {
            get
            {
                // The first read seeds the edit text from the current Price. After that the cached
                // text is returned, so later Price changes do not show here until a new value is
                // set.
                if (_priceStrChange == null)
                {
                    _priceStrChange = Price.ToString();
                  
                }
                return _priceStrChange;
            }
            set
            {

                // TryParse leaves DPrice at 0 when the text cannot be parsed, so bad input becomes
                // 0 padded to Precision decimals. Valid input is rounded, so "12.3456" with
                // Precision 2 becomes "12.35". Parsing follows the current culture.
                double DPrice;
                double.TryParse(value, out DPrice);
                _priceStrChange = DPrice.ToString(string.Format("F{0}", Precision));
                NotifyPropertyChanged("PriceStrChange");
            }
        }

        private int _total;
        /// <summary>
        /// 委托量
        /// </summary>
        public int TotalVolume
        {
            get { return _total; }
            // Unlike most setters here, this one raises the notification even when the value is
            // unchanged.
            set { _total = value;
            NotifyPropertyChanged("TotalVolume");
            }
        }

        /// <summary>
        /// A value of -1 marks that no edited volume has been set yet.
        /// </summary>
        private int _totalChanged = -1;
        /// <summary>
        /// 更新修改量
        /// </summary>
        public int TotalVolumeChanged
        {
            get {
                // Any negative stored value means there is no edit, so the getter falls back to
                // TotalVolume; setting a negative number therefore returns it to tracking
                // TotalVolume. For example, with TotalVolume 10 and no edit it reads 10. After
                // setting 4 it reads 4, even if TotalVolume later changes.
                if (_totalChanged < 0)
                {
                    return _total;
                }
                return _totalChanged; 
            }
            set
            {
                _totalChanged = value;
                NotifyPropertyChanged("TotalVolumeChanged");
            }
        }

        /// <summary>
        /// 委托保证金
        /// </summary>
        public double TotalDeposit { get; set; }
        /// <summary>
        /// 插入时间(YYYYMMdd HH:mm:ss)
        /// </summary>
        public String InsertTime { get; set; }
        /// <summary>
        /// 插入的毫秒
        /// </summary>
        public int InsertTimeStamp { get; set; }
        /// <summary>
        /// 插入的毫秒
        /// </summary>
        public int MillSecond { get; set; }

        private EnumOrderStatus _orderstatus;

        /// <summary>
        /// 订单状态
        /// </summary>
        public EnumOrderStatus OrderStatus
        {
            get { return _orderstatus; }
            set
            {
                // A change also notifies the status text and brush, since both are computed from
                // the status.
                if (value != _orderstatus)
                {
                    _orderstatus = value;
                    NotifyPropertyChanged("OrderStatus");
                    NotifyPropertyChanged("OrderStatusStr");
                    NotifyPropertyChanged("OrderStatusBrush");
                }
            }
        }
        /// <summary>
        /// 订单状态
        /// </summary>
        public String OrderStatusStr
        {
            get
            {
                // The status text is the enum member's description as EnumHelper returns it.
                return EnumHelper.GetDescription(OrderStatus);
            }
        }

        public SolidColorBrush OrderStatusBrush
        {
            get
            {
                // Fully traded orders are green and partly traded orders still queueing are blue;
                // every other status falls back to black.
                if (OrderStatus == EnumOrderStatus.AllTraded)
                {
                    return Common.Constant.CustomBrushes.GREEN_BRUSH;
                }
                else if (OrderStatus == EnumOrderStatus.PartTradedQueueing)
                {
                    return Common.Constant.CustomBrushes.BLUE_BRUSH;
                }
                else return System.Windows.Media.Brushes.Black;
            }
        }
        /// <summary>
        /// Uses the same colour rule as OrderStatusBrush, except that other statuses fall back to
        /// white.
        /// </summary>
        public SolidColorBrush OrderStatusBrushMC
        {
            get
            {
                if (OrderStatus == EnumOrderStatus.AllTraded)
                {
                    return Common.Constant.CustomBrushes.GREEN_BRUSH;
                }
                else if (OrderStatus == EnumOrderStatus.PartTradedQueueing)
                {
                    return Common.Constant.CustomBrushes.BLUE_BRUSH;
                }
                else return System.Windows.Media.Brushes.White;
            }
        }

        private int _tradevolume;
        /// <summary>
        /// 已成交量
        /// </summary>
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
        /// <summary>
        /// 未成交量
        /// </summary>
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
        /// <summary>
        /// 成交均价
        /// </summary>
        public Double TradeAvgPrice
        {
            get
            {
                return _tradeAvgPrice;
            }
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
        /// <summary>
        /// 成交均价
        /// </summary>
        public String TradeAvgPriceStr
        {
            get
            {
                // Shown with Precision decimals, so 3.14159 with Precision 2 reads "3.14".
                return _tradeAvgPrice.ToString(string.Format("F{0}", Precision));
            }
        }

        private string _lasttradetime;


        /// <summary>
        /// 最后成交时间
        /// </summary>
        public String LastTradeTime
        {
            get { return _lasttradetime; }
            set
            {
                // LastTradeTime and CancelTime are kept as the text given, and they notify only on
                // a real change.
                if (value != _lasttradetime)
                {
                    _lasttradetime = value;
                    NotifyPropertyChanged("LastTradeTime");
                }
            }
        }
        private string _CancelTime;
        /// <summary>
        /// 最后取消时间
        /// </summary>
        public String CancelTime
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
        /// <summary>
        /// 委托交易所ID
        /// </summary>
        public String OrderExchangeId { get; set; }


        private EnumErrorCode _cancelReasonCode;
        /// <summary>
        /// 撤单原因描述
        /// </summary>
        public EnumErrorCode CancelReasonCode
        {
            get { return _cancelReasonCode; }
            set
            {
                if (value != _cancelReasonCode)
                {
                    _cancelReasonCode = value;
                    NotifyPropertyChanged("CancelReasonCode");
                }
            }
        }
        /// <summary>
        /// 委托所的IP地址
        /// </summary>
        public String InsertIP { get; set; }
        /// <summary>
        /// 撤单所的IP地址
        /// </summary>
        public String CancelIP { get; set; }
        /// <summary>
        /// 强平操作人（后台操作人）ID
        /// </summary>
        public int ForceCloseUserID { get; set; }
        /// <summary>
        /// 强平操作人（后台操作人）名称
        /// </summary>
        public String ForceCloseUserName { get; set; }
        /// <summary>
        /// 撤销操作人Id：资金流水明细表：remark写入操作人Id
        /// </summary>
        public int CancelUserID { get; set; }


        private EnumDirection _direction;
        /// <summary>
        /// 委托方向：入市买或卖
        /// </summary>
        public EnumDirection Direction
        {
            get { return _direction; }
            set
            {
                // A change also notifies DirectionBrush, which is computed from Direction.
                if (value != _direction)
                {
                    _direction = value;
                    NotifyPropertyChanged("Direction");
                    NotifyPropertyChanged("DirectionBrush");
                }
            }
        }
        /// <summary>
        /// 委托方向
        /// </summary>
        public String DirectionStr
        {
            get
            {
                // Only Buy and Sell have text; any other value gives an empty string.
                if (Direction == EnumDirection.Buy)
                {
                    return "买入";
                }
                else if (Direction == EnumDirection.Sell)
                {
                    return "卖出";
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public SolidColorBrush DirectionBrush
        {
            get
            {
                // Buy is red, and every other direction, Sell included, is green.
                if (Direction == EnumDirection.Buy)
                {
                    return Common.Constant.CustomBrushes.RED_BRUSH;
                }
                else
                {
                    return Common.Constant.CustomBrushes.GREEN_BRUSH;
                }
            }
        }
        /// <summary>
        /// 价格类型
        /// </summary>
        public EnumPriceType PriceType { get; set; }
        /// <summary>
        /// 插入状态：已插入，已报出
        /// </summary>
        public EnumOrderInsertStatus InsertStatus { get; set; }

        /// <summary>
        /// 委托详情状态
        /// </summary>
        public String DetailStatus
        {
            get
            {
                String Status = null;

                // A cancel reason is added only for orders the system cancelled, either wholly or
                // after part fills. Every other status shows the order-way description alone.
                if (OrderStatus == EnumOrderStatus.PartTradedNotQueueingBySys 
                    || OrderStatus == EnumOrderStatus.CanceledBySys)
                {
                    // An error code other than no-error gives the order-way text and the code's
                    // description, joined by a full-width comma.
                    if (CancelReasonCode != EnumErrorCode.ERR_NOERROR)
                    {
                        Status = string.Format("{0}，{1}", EnumHelper.GetDescription(this.OrderWayType), EnumHelper.GetDescription(this.CancelReasonCode));
                    }
                    // A cancel reason type other than None replaces that text, unless the code is
                    // the force-cancel code. So the reason type wins over an ordinary error code,
                    // while a force-cancel code keeps its own description. For example, an
                    // ordinary code with reason Y shows the way text and Y's description. The
                    // force-cancel code with reason Y shows the way text and the force-cancel
                    // description.
                    if (CancelReasonType != EnumOrderCancelReason.None && CancelReasonCode != EnumErrorCode.ERR_CANCEL_FORCECANCEL)
                    {
                        Status = string.Format("{0}，{1}", EnumHelper.GetDescription(this.OrderWayType), EnumHelper.GetDescription(this.CancelReasonType));
                    }
                }
                // Status stays null when neither branch above ran, so the order-way description is
                // used instead.
                if (string.IsNullOrEmpty(Status))
                {
                    Status = EnumHelper.GetDescription(this.OrderWayType);
                }

                return Status;
            }
        }
        /// <summary>
        /// 系统委托标志
        /// </summary>
        public EnumSystemInsertFlag SystemInsertFlag { get; set; }
        /// <summary>
        /// 委托方式(可以找到相关的说明信息)
        /// </summary>
        public EnumOrderWayType OrderWayType { get; set; }


        private EnumOrderCancelReason _cancelReasonType;
        /// <summary>
        /// 撤销原因
        /// </summary>
        public EnumOrderCancelReason CancelReasonType
        {
            get { return _cancelReasonType; }
            set
            {
                if (value != _cancelReasonType)
                {
                    _cancelReasonType = value;
                    NotifyPropertyChanged("CancelReasonType");
                }
            }
        }
        /// <summary>
        /// 开平标志
        /// </summary>
        public EnumOpenOffsetFlag OpenOffsetFlag { get; set; }


        #region 止损止盈

        private int _stopLossTick;
        /// <summary>
        /// 止损点差
        /// </summary>
        public int stopLossTick
        {
            get { return _stopLossTick; }
            set
            {
                // The stop-loss and take-profit tick gaps notify under their lower-case property
                // names, which bindings must match exactly.
                if (value != _stopLossTick)
                {
                    _stopLossTick = value;
                    NotifyPropertyChanged("stopLossTick");
                }
            }
        }
        /// <summary>
        /// 止盈点差
        /// </summary>
        private int _stopWinTick;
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
        #endregion

        #region 为需求展现
        /// <summary>
        /// 开平标志
        /// </summary>
        public String OpenOffsetFlagStr
        {
            get
            {
                if (this.OpenOffsetFlag == EnumOpenOffsetFlag.Open)
                {
                    return "开仓";
                }
                else if (this.OpenOffsetFlag == EnumOpenOffsetFlag.OffsetToday)
                {
                    return "平今";
                }
                else  if (this.OpenOffsetFlag == EnumOpenOffsetFlag.OffsetYesterday)
	            {
                    return "平昨";
	            }
                else if (this.OpenOffsetFlag == EnumOpenOffsetFlag.Offset)
                {
                    return "平仓";
                }
                else return string.Empty;
            }
        }
        /// <summary>
        /// 订单合约名称
        /// </summary>
        public string InstrumentNameNC
        {
            get;
            set;
        }
        /// <summary>
        /// 精度
        /// </summary>
        public int Precision
        {
            get;
            set;
        }

        private EnumErrorCode _errorCode = EnumErrorCode.ERR_NOERROR;
        /// <summary>
        /// 错误原因
        /// </summary>
        public EnumErrorCode Remark
        {
            get { return _errorCode; }
            set
            {
                // The error code is stored without raising a change notification, so a bound
                // remarkStr does not refresh on its own.
                if (value != _errorCode)
                {
                    _errorCode = value;
                }
            }
        }
        /// <summary>
        /// 错误原因
        /// </summary>
        public String remarkStr
        {
            get {

                string Status = null;
                // No error shows the order-way description; any other code shows that code's
                // description instead.
                if (_errorCode == EnumErrorCode.ERR_NOERROR)
                {
                    Status = EnumHelper.GetDescription(this.OrderWayType);
                }
                else
                {
                    Status = EnumHelper.GetDescription(this._errorCode);
                }
                return Status;
            }
        }

        #endregion

        public List<Trade> TradeList
        {
            get;
            private set;
        }

        /// <summary>
        /// Only the field initializers apply here: Precision 0, the edited-volume marker -1 and
        /// Remark set to no error.
        /// </summary>
        public Order()
        {
        }

        public Order(ProtoBody_Order obj, int precision, EnumErrorCode code = EnumErrorCode.ERR_NOERROR)

        {
            // Fields come straight from the message. Integer codes are cast to their enums without
            // checking, so an undefined number is kept as it is.
            CurrentDominantContract = obj.currentDominantContract;
            this.OrderID = obj.orderID;
            this.ShadowOrderID = obj.shadowOrderID;
            this.OrderRef = obj.orderRef;
            this.UserID = obj.userID;
            this.UserName = obj.userName;
            this.InstrumentID = obj.instrumentID;
            // InstrumentCode takes the message's instrumentName field, while InstrumentNameNC
            // below takes the message's InstrumentNameNC.
            this.InstrumentCode = obj.instrumentName;
            this.Price = obj.price;
            this.TotalVolume = obj.totalVolume;
            this.TotalDeposit = obj.totalDeposit;
            this.InsertTime = obj.insertTime;
            this.InsertTimeStamp = obj.insertTimeStamp;
            this.MillSecond = obj.millSecond;
            this.OrderStatus = (EnumOrderStatus)obj.orderStatus;
            this.TradeVolume = obj.tradeVolume;
            this.LastTradeTime = obj.lastTradeTime;
            this.CancelTime = obj.cancelTime;
            this.OrderExchangeId = obj.orderExchangeId;
            this.InsertIP = obj.insertIP;
            this.CancelIP = obj.cancelIP;
            this.ForceCloseUserID = obj.forceCloseUserID;
            this.ForceCloseUserName = obj.forceCloseUserName;
            this.CancelUserID = obj.cancelUserID;
            this.Direction = (EnumDirection)obj.direction;
            this.PriceType = (EnumPriceType)obj.priceType;
            this.InsertStatus = (EnumOrderInsertStatus)obj.insertStatus;
            this.SystemInsertFlag = (EnumSystemInsertFlag)obj.systemInsertFlag;
            this.OrderWayType = (EnumOrderWayType)obj.orderWayType;
            this.CancelReasonType = (EnumOrderCancelReason)obj.cancelReasonType;
            this.CancelReasonCode = (EnumErrorCode)obj.cancelReasonCode;
            this.OpenOffsetFlag = (EnumOpenOffsetFlag)obj.showFlag;
            // The untraded volume is derived here, after both TotalVolume and TradeVolume are set.
            // For example, 10 ordered and 3 traded gives 7.
            this.UnTradeVolume = this.TotalVolume - this.TradeVolume;
            // Precision set here drives the formats of TradeAvgPriceStr, MinChnaged and the edited
            // price text.
            this.Precision = precision;
            this.stopLossTick = obj.stopLossTick;
            this.stopWinTick = obj.stopWinTick;
            this.InstrumentNameNC = obj.InstrumentNameNC;
            // The error code comes from the caller rather than the message, and it defaults to no
            // error.
            this.Remark = code;
            this.ContractID = obj.contractID;
        }

        /// <summary>
        /// 更新委托
        /// </summary>
        /// <param name="other"></param>
        /// <param name="code"></param>
        public void Update(Order other, EnumErrorCode code = EnumErrorCode.ERR_NOERROR)
        {
            
            // Copies another order's fields through the setters, so the notifying properties raise
            // events only for values that differ. Precision, CurrentDominantContract, the edited
            // price text and the edited volume are not copied, so pending user edits and the
            // display precision survive an update. UnTradeVolume is copied rather than recomputed.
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
            // Remark takes the code argument, not other.Remark, so a call without a code resets it
            // to no error.
            Remark = code;
            ContractID = other.ContractID;
        }


        /// <summary>
        /// 更新止损止盈
        /// </summary>
        /// <param name="other"></param>
        public void UpdateStop(Order other)
        {
            // Only the stop-loss and take-profit tick gaps are refreshed; everything else stays as
            // it is.
            stopLossTick = other.stopLossTick;
            stopWinTick = other.stopWinTick;
        }


        public object Clone()
        {
            // MemberwiseClone makes a shallow copy. Value fields, the cached edit text and the
            // edited volume are copied, while reference members such as TradeList point to the
            // same objects as the original.
            return this.MemberwiseClone();
        }
    }
}
