/*
 * Holds one trading instrument's settings and converts them to and from the
 * ProtoBody_InstrumentInfo message. The message constructor first runs the default constructor and
 * then overwrites every field from the message. On the way in, byte flags become booleans, time
 * strings go through ParseTime and ParseDateTime, and the three per-session close flags are
 * derived from the message's timeFlag code. ToStruct runs the same mapping in reverse, so a field
 * added to one direction must also be added to the other.
 */
using System;
using Common.Struct;
using Common.Enum;

namespace Entity
{
    /// <summary>
    /// 交易品种信息
    /// </summary>
    public class InstrumentInfo : PropertyChangedBase
    {
        /// <summary>
        /// 品种ID
        /// </summary>
        public Int32 InstrumentId { get; set; }
        /// <summary>
        /// 品种代码
        /// </summary>
        public String InstrumentCode { get; set; }
        /// <summary>
        /// 品种名称
        /// </summary>
        public String InstrumentName { get; set; }
        /// <summary>
        /// 市场ID
        /// </summary>
        public Int32 MarketId { get; set; }
        /// <summary>
        /// 计价单位
        /// </summary>
        public String Unit { get; set; }
        /// <summary>
        /// 交易单位
        /// </summary>
        public Double TradeUnit { get; set; }
        /// <summary>
        /// 交易时间段1启用标志
        /// </summary>
        public Boolean Time1UseFlag { get; set; }
        /// <summary>
        /// 交易时间段1启日盘开盘与上日盘收盘使用同一根K线标志
        /// 例如外盘、大连商品交易所
        /// </summary>
        public Boolean Time1T1Flag { get; set; }
        /// <summary>
        /// 交易时间段1强平状态标志：在交易时间段1，算下一个开盘的时候，订单是否强平
        /// </summary>
        public Boolean CloseFCFlag1 { get; set; }
        /// <summary>
        /// 交易时间段1闭市标志：强平时，订单平仓处理。（不传时，不处理。）
        /// </summary>
        public Boolean CloseFlag1 { get; set; }
        /// <summary>
        /// 交易时间段2启用标志
        /// </summary>
        public Boolean Time2UseFlag { get; set; }
        /// <summary>
        /// 交易时间段2启日盘开盘与上日盘收盘使用同一根K线标志
        /// 例如外盘、大连商品交易所
        /// </summary>
        public Boolean Time2T1Flag { get; set; }
        /// <summary>
        /// 交易时间段2强平状态标志：在交易时间段2，算下一个开盘的时候，订单是否强平
        /// </summary>
        public Boolean CloseFCFlag2 { get; set; }
        /// <summary>
        /// 交易时间段2闭市标志：强平时，订单平仓处理。（不传时，不处理。）
        /// </summary>
        public Boolean CloseFlag2 { get; set; }
        /// <summary>
        /// 交易时间段3启用标志
        /// </summary>
        public Boolean Time3UseFlag { get; set; }
        /// <summary>
        /// 交易时间段3启日盘开盘与上日盘收盘使用同一根K线标志
        /// 例如外盘、大连商品交易所
        /// </summary>
        public Boolean Time3T1Flag { get; set; }
        /// <summary>
        /// 交易时间段3强平状态标志：在交易时间段3，算下一个开盘的时候，订单是否强平
        /// </summary>
        public Boolean CloseFCFlag3 { get; set; }
        /// <summary>
        /// 交易时间段3闭市标志：强平时，订单平仓处理。（不传时，不处理。）
        /// </summary>
        public Boolean CloseFlag3 { get; set; }
        /// <summary>
        /// 交易时间段1：开：9：00 点，闭：15：00 点，强平状态段：14：30～15：00
        /// 盘中1：09：00：00
        /// </summary>
        public DateTime OpenTime1 { get; set; }
        /// <summary>
        /// 闭：15：00 点
        /// </summary>
        public DateTime CloseTime1 { get; set; }
        /// <summary>
        /// 强平状态段：14：30～15：00
        /// </summary>
        public DateTime ForceCloseTime1 { get; set; }
        /// <summary>
        /// 交易时间段2
        /// </summary>
        public DateTime OpenTime2 { get; set; }
        /// <summary>
        /// 交易时间段2
        /// </summary>
        public DateTime CloseTime2 { get; set; }
        /// <summary>
        /// 交易时段2
        /// </summary>
        public DateTime ForceCloseTime2 { get; set; }
        /// <summary>
        /// 交易时间段3
        /// </summary>
        public DateTime OpenTime3 { get; set; }
        /// <summary>
        /// 交易时间段3
        /// </summary>
        public DateTime CloseTime3 { get; set; }
        /// <summary>
        /// 交易时间段3
        /// </summary>
        public DateTime ForceCloseTime3 { get; set; }
        /// <summary>
        /// 强平状态标志
        /// </summary>
        public Boolean NormalTradeFlag { get; set; }
        /// <summary>
        /// 启用标志
        /// </summary>
        public Boolean UseFlag { get; set; }
        /// <summary>
        /// 价格有效期
        /// </summary>
        public Int32 PriceSafeTimeStamp { get; set; }
        /// <summary>
        /// 价格报警点
        /// </summary>
        public Double PriceWarnPoint { get; set; }
        /// <summary>
        /// 佣金
        /// </summary>
        public Double Commission { get; set; }
        /// <summary>
        /// 最后交易日
        /// </summary>
        public DateTime LastOrdertradeDay { get; set; }
        /// <summary>
        /// 保证金比例
        /// </summary>
        public Double DepositRate { get; set; }
        /// <summary>
        /// 跳动点
        /// </summary>
        public Double TickSize { get; set; }
        /// <summary>
        /// 交易所
        /// </summary>
        public String Exchange { get; set; }
        /// <summary>
        /// 合约品种
        /// </summary>
        public String Product { get; set; }
        /// <summary>
        /// 手续费类型：根据EnumFeeType枚举值
        /// </summary>
        public EnumFeeType CommissionType { get; set; }
        /// <summary>
        /// 保证金类型：根据EnumFeeType枚举值
        /// </summary>
        public EnumFeeType DepositType { get; set; }
        /// <summary>
        /// 币种：1：RMB，2：美元，3：港币
        /// </summary>
        public String Currency { get; set; }
        /// <summary>
        /// 设置交易时间段标志
        /// </summary>
        public Int32 TimeFlag { get; set; }
        /// <summary>
        /// 平仓量加保量
        /// </summary>
        public Double ClosePrecostPlus { get; set; }
        /// <summary>
        /// 保证金单位量(白银：1KG，铂金：1g，铜：1T，铝：1T)
        /// </summary>
        public Int32 DepositMulriple { get; set; }
        /// <summary>
        /// 不可撤单开始时间
        /// </summary>
        public DateTime CancelStartTime { get; set; }
        /// <summary>
        /// 不可撤单结束时间
        /// </summary>
        public DateTime CancelEndTime { get; set; }
        /// <summary>
        ///合约委托账户
        /// </summary>
        public String SendAcc { get; set; }
        /// <summary>
        /// Defaults for an instance created without a message: both fee types are FixedValue,
        /// normal trading and use are switched on, and the last trade day is today's date at
        /// midnight. The message constructor chains here first, so the message then replaces each
        /// of these values.
        /// </summary>
        public InstrumentInfo()
        {
            CommissionType = EnumFeeType.FixedValue;
            DepositType = EnumFeeType.FixedValue;
            NormalTradeFlag = true;
            UseFlag = true;
            LastOrdertradeDay = DateTime.Today;
        }

        /// <summary>
        /// Builds an instance from a received message. The this() call runs first, so the defaults
        /// above are only starting values.
        /// </summary>
        public InstrumentInfo(ProtoBody_InstrumentInfo obj): this()
        {
            // Text fields such as code, name, unit, exchange, currency and send account are
            // assigned as given, so a null string in the message stays null.
            InstrumentId = obj.instrumentId;
            InstrumentCode = obj.instrumentCode;
            InstrumentName = obj.instrumentName;
            MarketId = obj.marketId;
            Unit = obj.unit;
            TradeUnit = obj.tradeUnit;
            // A byte flag counts as true only when it equals 1. A value of 0, 2 or any other
            // number gives false.
            Time1UseFlag = obj.time1UseFlag == 1;
            Time1T1Flag = obj.time1T1Flag == 1;
            CloseFCFlag1 = obj.closefcflag1 == 1;
            Time2UseFlag = obj.time2UseFlag == 1;
            Time2T1Flag = obj.time2T1Flag == 1;
            CloseFCFlag2 = obj.closefcflag2 == 1;
            Time3UseFlag = obj.time3UseFlag == 1;
            Time3T1Flag = obj.time3T1Flag == 1;
            CloseFCFlag3 = obj.closefcflag3 == 1;
            // The nine session times and the two no-cancel times go through ParseTime. Only the
            // last trade day uses ParseDateTime, which matches GetTimeString and GetDateTimeString
            // in ToStruct.
            OpenTime1 = ParseTime(obj.openTime1);
            CloseTime1 = ParseTime(obj.closeTime1);
            ForceCloseTime1 = ParseTime(obj.forceCloseTime1);
            OpenTime2 = ParseTime(obj.openTime2);
            CloseTime2 = ParseTime(obj.closeTime2);
            ForceCloseTime2 = ParseTime(obj.forceCloseTime2);
            OpenTime3 = ParseTime(obj.openTime3);
            CloseTime3 = ParseTime(obj.closeTime3);
            ForceCloseTime3 = ParseTime(obj.forceCloseTime3);
            CancelStartTime = ParseTime(obj.cancelStartTime);
            CancelEndTime = ParseTime(obj.cancelEndTime);
            // The message's forceCloseFlag has the opposite sense to this property: 0 gives
            // NormalTradeFlag true and any nonzero value gives false. ToStruct writes it back as 0
            // or 1.
            NormalTradeFlag = obj.forceCloseFlag == 0;
            UseFlag = obj.useFlag == 1;
            PriceSafeTimeStamp = obj.priceSafeTimeStamp;
            PriceWarnPoint = obj.priceWarnPoint;
            Commission = obj.commission;
            LastOrdertradeDay = ParseDateTime(obj.lastOrdertradeDay);
            DepositRate = obj.depositRate;
            TickSize = obj.tickSize;
            Exchange = obj.exchange;
            // Product is filled from the message's contract field, and ToStruct writes it back to
            // that same field.
            Product = obj.contract;
            // The integer casts keep whatever number the message holds, including a number that
            // has no named EnumFeeType member.
            CommissionType = (EnumFeeType)obj.commissionType;
            DepositType = (EnumFeeType)obj.depositType;
            Currency = obj.currency;
            TimeFlag = obj.timeFlag;
            // The close flags are not sent one by one; instead the timeFlag code names the two
            // sessions whose flags are on. A code of 12 sets sessions 1 and 2, 23 sets 2 and 3,
            // and 13 sets 1 and 3. Any other code, such as 0 or 123, leaves all three off. The raw
            // code is still kept in TimeFlag above.
            switch (obj.timeFlag)
            {
                case 12:
                    CloseFlag1 = true;
                    CloseFlag2 = true;
                    CloseFlag3 = false;
                    break;
                case 23:
                    CloseFlag1 = false;
                    CloseFlag2 = true;
                    CloseFlag3 = true;
                    break;
                case 13:
                    CloseFlag1 = true;
                    CloseFlag2 = false;
                    CloseFlag3 = true;
                    break;
                default:
                    CloseFlag1 = false;
                    CloseFlag2 = false;
                    CloseFlag3 = false;
                    break;
            }
            ClosePrecostPlus = obj.closePrecostPlus;
            DepositMulriple = obj.depositMulriple;
            SendAcc = obj.sendAcc;
        }

        /*-----------------------------------------------------------------------------------------*/
        //  方法摘要

        /// <summary>
        /// 转换为协议体格式
        /// </summary>
        /// <returns></returns>
        public ProtoBody_InstrumentInfo ToStruct()
        {
            // Builds the outgoing message field by field from the current property values and
            // reads nothing from any earlier message.
            ProtoBody_InstrumentInfo obj = new ProtoBody_InstrumentInfo();

            obj.instrumentId = this.InstrumentId;
            obj.instrumentCode = this.InstrumentCode;
            obj.instrumentName = this.InstrumentName;
            // MarketId is narrowed to UInt16. In C#'s default unchecked context a value outside 0
            // to 65535 wraps, so 65536 is sent as 0.
            obj.marketId = (UInt16)this.MarketId;
            obj.unit = this.Unit;
            obj.tradeUnit = this.TradeUnit;
            // Booleans go back as byte 1 or 0, the inverse of the equality tests in the message
            // constructor.
            obj.time1UseFlag = (Byte)(this.Time1UseFlag ? 1 : 0);
            obj.time1T1Flag = (Byte)(this.Time1T1Flag ? 1 : 0);
            obj.closefcflag1 = (Byte)(CloseFCFlag1 ? 1 : 0);
            obj.time2UseFlag = (Byte)(this.Time2UseFlag ? 1 : 0);
            obj.time2T1Flag = (Byte)(this.Time2T1Flag ? 1 : 0);
            obj.closefcflag2 = (Byte)(CloseFCFlag2 ? 1 : 0);
            obj.time3UseFlag = (Byte)(this.Time3UseFlag ? 1 : 0);
            obj.time3T1Flag = (Byte)(this.Time3T1Flag ? 1 : 0);
            obj.closefcflag3 = (Byte)(CloseFCFlag3 ? 1 : 0);
            obj.openTime1 = GetTimeString(OpenTime1);
            obj.closeTime1 = GetTimeString(CloseTime1);
            obj.forceCloseTime1 = GetTimeString(ForceCloseTime1);
            obj.openTime2 = GetTimeString(OpenTime2);
            obj.closeTime2 = GetTimeString(CloseTime2);
            obj.forceCloseTime2 = GetTimeString(ForceCloseTime2);
            obj.openTime3 = GetTimeString(OpenTime3);
            obj.closeTime3 = GetTimeString(CloseTime3);
            obj.forceCloseTime3 = GetTimeString(ForceCloseTime3);
            // Written inverted, the same way the constructor reads it, so NormalTradeFlag true is
            // sent as 0.
            obj.forceCloseFlag = (NormalTradeFlag ? 0 : 1);
            obj.useFlag = (UseFlag ? 1 : 0);
            obj.priceSafeTimeStamp = this.PriceSafeTimeStamp;
            obj.priceWarnPoint = this.PriceWarnPoint;
            obj.commission = this.Commission;
            obj.lastOrdertradeDay = GetDateTimeString(this.LastOrdertradeDay);
            obj.depositRate = this.DepositRate;
            obj.tickSize = this.TickSize;
            obj.exchange = this.Exchange;
            obj.contract = this.Product;
            obj.commissionType = (int)this.CommissionType;
            obj.depositType = (int)this.DepositType;
            obj.currency = this.Currency;
            obj.timeFlag = this.TimeFlag;
            obj.closePrecostPlus = this.ClosePrecostPlus;
            obj.depositMulriple = this.DepositMulriple;
            obj.cancelStartTime = GetTimeString(CancelStartTime);
            obj.cancelEndTime = GetTimeString(CancelEndTime);
            obj.sendAcc = this.SendAcc;
            // The timeFlag set from TimeFlag above is replaced here by a code rebuilt from the
            // three close flags. Exactly two flags on, in one of the three patterns, gives 12, 23
            // or 13. Every other mix, including all three on or all off, gives 0. For example, a
            // message with timeFlag 5 is read in with all close flags off and goes back out with
            // timeFlag 0.
            if (CloseFlag1 && CloseFlag2 && !CloseFlag3)
            {
                obj.timeFlag = 12;
            }
            else if (!CloseFlag1 && CloseFlag2 && CloseFlag3)
            {
                obj.timeFlag = 23;
            }
            else if (CloseFlag1 && !CloseFlag2 && CloseFlag3)
            {
                obj.timeFlag = 13;
            }
            else
            {
                obj.timeFlag = 0;
            }
           
            return obj;
        }
    }
}
