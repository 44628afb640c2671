/*
 * Holds one stop-profit/stop-loss order and moves it to and from the
 * ProtoBody_ConditionAndLossOrder message: the constructor reads a message plus the instrument's
 * precision and tick size, ToStruct builds a message back, and Update copies another order's
 * values into this instance in place. Numeric message codes are cast to and from the enum-typed
 * properties. The Str properties format prices with Precision, and no property raises change
 * notifications.
 */
using Common.Constant;
using Common.Enum;
using Common.Struct;
using Common.Util;

namespace Entity
{
    #region 止盈止损单
    public class StopProfitAndLossOrder
    {
        /// <summary>
        /// 止盈止损单ID
        /// </summary>
        public int OrderID { get; set; }
        /// <summary>
        /// 止损止盈单引用
        /// </summary>
        public string OrderRef { get; set; }
        /// <summary>
        /// 止损止盈单插入时间
        /// </summary>
        public string InsertTime { get; set; }
        /// <summary>
        /// 止盈止损单有效时长，如果为0则表示永久有效（除非成交、撤销）
        /// </summary>
        public int ValidHours { get; set; }
        /// <summary>
        /// 止盈止损单状态
        /// </summary>
        public EnumSPLOrderStatus OrderStatus { get; set; }
        /// <summary>
        /// 止盈止损单状态
        /// </summary>
        public string OrderStatusStr
        {
            get
            {
                // Only four statuses have labels; any other value yields an empty string.
                if(OrderStatus == EnumSPLOrderStatus.Working)
                    return "工作中";
                else if (OrderStatus == EnumSPLOrderStatus.UserCancel)
                    return "已撤销";
                else if (OrderStatus == EnumSPLOrderStatus.Triggered)
                    return "已触发";
                else if (OrderStatus == EnumSPLOrderStatus.Failure)
                    return "已失效";
                return "";
            }
        }
        /// <summary>
        /// 下单端IP
        /// </summary>
        public string LocalIP { get; set; }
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
        /// A public field rather than a property, yet the constructor, ToStruct and Update all
        /// carry it.
        /// </summary>
        public int PositionID;
        public int ContractID { get; set; }
        /// <summary>
        /// 品种名称
        /// </summary>
        public string InstrumentCode { get; set; }
        /// <summary>
        /// 交易方向1买；2卖
        /// </summary>
        public EnumDirection Direction { get; set; }
        /// <summary>
        /// 交易方向
        /// </summary>
        public string DirectionStr
        {
            get { return EnumHelper.GetDescription(Direction); }
        }
        /// <summary>
        /// 交易价格类型
        /// </summary>
        public EnumPriceType OrderPriceType { get; set; }
        /// <summary>
        /// 交易价格类型
        /// </summary>
        public string OrderPriceTypeStr
        {
            get { return EnumHelper.GetDescription(OrderPriceType); }
        }
        /// <summary>
        /// 触发价
        /// </summary>
        public double Price { get; set; }
        /// <summary>
        /// 止盈止损有效数量 单位 手
        /// </summary>
        public int TotalVolume { get; set; }
        /// <summary>
        /// 触发类型（触发止盈止损单的方式）
        /// </summary>
        public EnumSPLTriggerType TriggerType { get; set; }
        /// <summary>
        /// 止损价
        /// </summary>
        public double StopLossPrice { get; set; }
        /// <summary>
        /// 止损价
        /// </summary>
        public string StopLossPriceStr
        {
            // Zero or negative prices show "0"; otherwise fixed-point with Precision decimals, so
            // 12.5 at Precision 2 gives "12.50".
            get { return StopLossPrice <= 0 ? "0" : StopLossPrice.ToString(string.Format("F{0}", Precision)); }
        }
        /// <summary>
        /// 止损距离
        /// </summary>
        public double StopLossDelta { get; set; }
        /// <summary>
        /// 止损距离
        /// </summary>
        public string StopLossDeltaStr
        {
            // No non-positive check here, so a delta of -0.5 at Precision 2 shows "-0.50".
            get { return StopLossDelta.ToString(string.Format("F{0}", Precision)); }
        }
        /// <summary>
        /// 止盈价
        /// </summary>
        public double StopWinPrice { get; set; }
        /// <summary>
        /// 止盈价
        /// </summary>
        public string StopWinPriceStr
        {
            // Same rule as StopLossPriceStr: non-positive shows "0".
            get { return StopWinPrice <= 0 ? "0" : StopWinPrice.ToString(string.Format("F{0}", Precision)); }
        }
        /// <summary>
        /// 止盈距离
        /// </summary>
        public double StopWinDelta { get; set; }
        /// <summary>
        /// 止盈距离
        /// </summary>
        public string StopWinDeltaStr
        {
            get { return StopWinDelta.ToString(string.Format("F{0}", Precision)); }
        }
        /// <summary>
        /// 止盈止损单下单方式(0 主动下止损止盈单，非0  被动下止损止盈单)
        /// </summary>
        public EnumSPLOrderInsertWay OrderInsertWay { get; set; }
        /// <summary>
        /// 触发时间
        /// </summary>
        public string TriggerTime { get; set; }

        /// <summary>
        /// 未用代码
        /// </summary>
        public int NoAvalibleCode { get; set; }
      
        #region

        public int Precision { get; set; }                       //监控商品小数位
        public double TickSize { get; set; }                     //监控商品跳动价位

       
        public string InstrumentNameNC { get; set; }             //商品昵称, Instrument Name Nickname
               
        #endregion
       
        /// <summary>
        /// 创建止损止盈单类
        /// </summary>
        public StopProfitAndLossOrder()
        {

        }
        /// <summary>
        /// 创建止损止盈单类(ProtoBody_ConditionAndLossOrder)
        /// </summary>
        /// <param name="obj"></param>
        public StopProfitAndLossOrder(ProtoBody_ConditionAndLossOrder obj, int precision, double tickSize)
        {
            // Precision and TickSize come from the parameters, not the message; codes are cast
            // straight to the enums, so an undefined code becomes an unnamed enum value rather
            // than an error.
            OrderID = obj.cOrderID;
            OrderRef = obj.cOrderRef;
             InsertTime = obj.cInsertTime;
            ValidHours = obj.validTime;
            OrderStatus = (EnumSPLOrderStatus)obj.cOrderStatus;
            LocalIP = obj.localIP;
            UserID = obj.userID;
            UserName = obj.userName;
            InstrumentID = obj.instrumentID;
            // The message's instrument name field fills InstrumentCode, which ToStruct writes back
            // to the same field.
            InstrumentCode = obj.instrumentName;
            Direction = (EnumDirection)obj.orderDirection;
            OrderPriceType = (EnumPriceType)obj.orderPricetype;
            Price = obj.price;
            TotalVolume = obj.totalVolumes;
            TriggerType = (EnumSPLTriggerType)obj.triggerType;
            StopLossPrice = obj.stopLossPrice;
            StopLossDelta = obj.stopLossDelta;
            StopWinPrice = obj.stopWinPrice;
            StopWinDelta = obj.stopWinDelta;
            OrderInsertWay = (EnumSPLOrderInsertWay)obj.orderInsertWay;
            TriggerTime = obj.triggerTime;
            Precision = precision;
            TickSize =tickSize;
            InstrumentNameNC = obj.InstrumentNameNc;
            PositionID = obj.PositionID;
            ContractID = obj.contractID;
        }

        /// <summary>
        /// cOrderType is fixed at 2, and triggerWay and triggerPrice at 0; enums are narrowed to
        /// byte except OrderStatus, which goes as int. Precision, TickSize, InstrumentNameNC and
        /// NoAvalibleCode are not written, so a round trip through the constructor loses the
        /// nickname and needs precision and tick size passed again.
        /// </summary>
        public ProtoBody_ConditionAndLossOrder ToStruct()
        {
            return new ProtoBody_ConditionAndLossOrder
            {
                cOrderID = this.OrderID,
                cOrderRef = this.OrderRef,
                cInsertTime =this.InsertTime,
                cOrderType = 2,
                validTime = this.ValidHours,
                cOrderStatus = (int)this.OrderStatus,
                localIP = this.LocalIP,
                userID = this.UserID,
                userName = this.UserName,
                instrumentID = this.InstrumentID,
                instrumentName = this.InstrumentCode,
                orderDirection = (byte)this.Direction,
                orderPricetype = (byte)this.OrderPriceType,
                price = this.Price,
                totalVolumes = this.TotalVolume,
                 triggerWay = 0,
                 triggerPrice =0,
                triggerType = (byte)this.TriggerType,
                stopLossPrice = this.StopLossPrice,
                stopLossDelta = this.StopLossDelta,
                stopWinPrice = this.StopWinPrice,
                stopWinDelta = this.StopWinDelta,
                orderInsertWay = (byte)this.OrderInsertWay,
                triggerTime = this.TriggerTime,
                PositionID = this.PositionID,
                contractID = this.ContractID
            };
        }

        /// <summary>
        /// Overwrites this instance in place, so existing references to it see the new data;
        /// ContractID, Precision, TickSize and NoAvalibleCode keep their current values. other must
        /// not be null.
        /// </summary>
        public void Update(StopProfitAndLossOrder other)
        {
            OrderID = other.OrderID;
            OrderRef=other.OrderRef;
            InsertTime=other.InsertTime;
            ValidHours=other.ValidHours;
            OrderStatus=other.OrderStatus;
            LocalIP=other.LocalIP;
            UserID=other.UserID;
            UserName=other.UserName;
            InstrumentID=other.InstrumentID;
            InstrumentCode=other.InstrumentCode;
            Direction=other.Direction;
            OrderPriceType=other.OrderPriceType;
            Price=other.Price;
            TotalVolume=other.TotalVolume;
            TriggerType=other.TriggerType;
            StopLossPrice=other.StopLossPrice;
            StopLossDelta=other.StopLossDelta;
            StopWinPrice=other.StopWinPrice;
            StopWinDelta=other.StopWinDelta;
            OrderInsertWay=other.OrderInsertWay;
            TriggerTime = other.TriggerTime;
            InstrumentNameNC =other.InstrumentNameNC;
            PositionID = other.PositionID;
        }
    }

    #endregion
}
