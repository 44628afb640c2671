/*
 * Holds one tradable instrument's server-side settings and converts them to and from the
 * ProtoBody_InstrumentInfo wire struct. These settings cover up to three trading periods, fees,
 * deposit, tick size and the cancel window. The struct constructor first runs the parameterless
 * constructor, then overwrites each field from the struct, and ToStruct performs the reverse
 * mapping. Integer flags become booleans by comparing with 1, and booleans go back out as 1 or 0,
 * so a wire value such as 2 reads as false and is written back as 0. Period times are converted
 * through ParseTime and GetTimeString, and the last trading day through ParseDateTime and
 * GetDateTimeString.
 */
using System;
using Common.Enum;
using Common.Struct;

namespace Entity
{
    /// <summary>
    /// 基础信息类(服务端)
    /// </summary>
    public class InstrumentInfo: PropertyChangedBase
    {
        /// <summary>
        /// 品种ID
        /// </summary>
        public int InstrumentId { get; set; }

        /// <summary>
        /// 品种编号
        /// </summary>
        public string InstrumentCode { get; set; }

        /// <summary>
        /// 品种名称
        /// </summary>
        public string InstrumentName { get; set; }

        /// <summary>
        /// 市场ID
        /// </summary>
        public int MarketId { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        public string Unit { get; set; }

        /// <summary>
        /// 交易单位（手）
        /// </summary>
        public double TradeUnit { get; set; }

        /// <summary>
        /// 时段1使用标识
        /// </summary>
        public bool Time1UseFlag { get; set; }

        /// <summary>
        /// 时段1隔天标识
        /// </summary>
        public bool Time1T1Flag { get; set; }

        /// <summary>
        /// 时段1强平标识
        /// </summary>
        public bool CloseFCFlag1 { get; set; }

        /// <summary>
        /// 时段1收盘后第一时间段强平
        /// </summary>
        public bool CloseFlag1 { get; set; }

        /// <summary>
        /// 时段2使用标识
        /// </summary>
        public bool Time2UseFlag { get; set; }

        /// <summary>
        /// 时段2隔天标识
        /// </summary>
        public bool Time2T1Flag { get; set; }

        /// <summary>
        /// 时段2强平标识
        /// </summary>
        public bool CloseFCFlag2 { get; set; }

        /// <summary>
        /// 时段2收盘后第一时间段强平
        /// </summary>
        public bool CloseFlag2 { get; set; }

        /// <summary>
        /// 时段3使用标识
        /// </summary>
        public bool Time3UseFlag { get; set; }

        /// <summary>
        /// 时段3隔天标识
        /// </summary>
        public bool Time3T1Flag { get; set; }

        /// <summary>
        /// 时段3强平标识
        /// </summary>
        public bool CloseFCFlag3 { get; set; }

        /// <summary>
        /// 时段3收盘后第一时间段强平
        /// </summary>
        public bool CloseFlag3 { get; set; }

        /// <summary>
        /// 时段1开始时间
        /// </summary>
        public DateTime OpenTime1 { get; set; }

        /// <summary>
        /// 时段1结束时间
        /// </summary>
        public DateTime CloseTime1 { get; set; }

        /// <summary>
        /// 时段1强平时间
        /// </summary>
        public DateTime ForceCloseTime1 { get; set; }

        /// <summary>
        /// 时段2开始时间
        /// </summary>
        public DateTime OpenTime2 { get; set; }

        /// <summary>
        /// 时段2结束时间
        /// </summary>
        public DateTime CloseTime2 { get; set; }

        /// <summary>
        /// 时段2强平时间
        /// </summary>
        public DateTime ForceCloseTime2 { get; set; }

        /// <summary>
        /// 时段3开始时间
        /// </summary>
        public DateTime OpenTime3 { get; set; }

        /// <summary>
        /// 时段3结束时间
        /// </summary>
        public DateTime CloseTime3 { get; set; }

        /// <summary>
        /// 时段3强平时间
        /// </summary>
        public DateTime ForceCloseTime3 { get; set; }


        /// <summary>
        /// 强平正常交易标识：0：正常交易，1：强平
        /// </summary>
        public bool NormalTradeFlag { get; set; }

        /// <summary>
        /// 品种使用标识
        /// </summary>
        public bool UseFlag { get; set; }

        /// <summary>
        /// 安全系数时间戳
        /// </summary>
        public int PriceSafeTimeStamp { get; set; }

        /// <summary>
        /// 价格警戒点数（点/秒）
        /// </summary>
        public double PriceWarnPoint { get; set; }

        /// <summary>
        /// 手续费费率
        /// </summary>
        public double Commission { get; set; }

        /// <summary>
        /// 最后交易日
        /// </summary>
        public DateTime LastOrdertradeDay { get; set; }

        /// <summary>
        /// 保证金费率
        /// </summary>
        public double DepositRate { get; set; }

        /// <summary>
        /// 报价单位（最小变动）
        /// </summary>
        public double TickSize { get; set; }

        /// <summary>
        /// 交易所
        /// </summary>
        public string Exchange { get; set; }

        /// <summary>
        /// 合约
        /// </summary>
        public string Product { get; set; }

        /// <summary>
        /// 手续费费用类型
        /// </summary>
        public EnumFeeType CommissionType { get; set; }

        /// <summary>
        /// 保证金费用类型
        /// </summary>
        public EnumFeeType DepositType { get; set; }

        /// <summary>
        /// 币种
        /// </summary>
        public string Currency { get; set; }

        /// <summary>
        /// 收盘后标识（0 未知,1 时段1,2 时段2,3 时段3）
        /// </summary>
        public int TimeFlag { get; set; }

        /// <summary>
        /// 收盘后平仓预留点数
        /// </summary>
        public double ClosePrecostPlus { get; set; }

        /// <summary>
        /// 保证金倍数
        /// </summary>
        public int DepositMulriple { get; set; }

        /// <summary>
        /// 撤单开始时间
        /// </summary>
        public DateTime CancelStartTime { get; set; }

        /// <summary>
        /// 撤单结束时间
        /// </summary>
        public DateTime CancelEndTime { get; set; }

        /// <summary>
        /// 发送账户
        /// </summary>
        public string SendAcc { get; set; }

        /// <summary>
        /// 品种类型ID
        /// </summary>
        public EnumProductType ProductType { get; set; }

        /// <summary>
        /// Defaults for an instance built in the client rather than from a struct: fees and deposit
        /// charged per lot, product type Prouduct, normal trading, in use, and today as the last
        /// trading day. The struct constructor chains here, but it replaces every one of these
        /// values.
        /// </summary>
        public InstrumentInfo()
        {
            //默认 按手收
            CommissionType = EnumFeeType.Per;

            //默认 按手收
            DepositType = EnumFeeType.Per;

            ProductType = EnumProductType.Prouduct;

            NormalTradeFlag = true;
            UseFlag = true;

            LastOrdertradeDay = DateTime.Today;
        }

        /// <summary>
        /// Copies a received struct field by field after the parameterless constructor has run. The
        /// only derived values are the booleans, the parsed times and the three CloseFlag values,
        /// which are decoded from timeFlag.
        /// </summary>
        public InstrumentInfo(ProtoBody_InstrumentInfo obj): this()
        {
            this.InstrumentId = obj.instrumentId;
            this.InstrumentCode = obj.instrumentCode;
            this.InstrumentName = obj.instrumentName;
            this.MarketId = obj.marketId;
            this.Unit = obj.unit;
            this.TradeUnit = obj.tradeUnit;
            // Each of these flags is true only when the wire value is exactly 1; 0, 2 or any other
            // number gives false.
            this.Time1UseFlag = obj.time1UseFlag == 1;
            this.Time1T1Flag = obj.time1T1Flag == 1;
            this.CloseFCFlag1 = obj.closefcflag1 == 1;
            this.Time2UseFlag = obj.time2UseFlag == 1;
            this.Time2T1Flag = obj.time2T1Flag == 1;
            this.CloseFCFlag2 = obj.closefcflag2 == 1;
            this.Time3UseFlag = obj.time3UseFlag == 1;
            this.Time3T1Flag = obj.time3T1Flag == 1;
            this.CloseFCFlag3 = obj.closefcflag3 == 1;
            // The nine period times and the two cancel-window times all go through ParseTime,
            // while the last trading day below uses ParseDateTime instead.
            this.OpenTime1 = ParseTime(obj.openTime1);
            this.CloseTime1 = ParseTime(obj.closeTime1);
            this.ForceCloseTime1 = ParseTime(obj.forceCloseTime1);
            this.OpenTime2 = ParseTime(obj.openTime2);
            this.CloseTime2 = ParseTime(obj.closeTime2);
            this.ForceCloseTime2 = ParseTime(obj.forceCloseTime2);
            this.OpenTime3 = ParseTime(obj.openTime3);
            this.CloseTime3 = ParseTime(obj.closeTime3);
            this.ForceCloseTime3 = ParseTime(obj.forceCloseTime3);
            this.CancelStartTime = ParseTime(obj.cancelStartTime);
            this.CancelEndTime = ParseTime(obj.cancelEndTime);
            // The wire carries a force-close flag, so its meaning is inverted here: forceCloseFlag
            // 0 gives NormalTradeFlag true, and any nonzero value, such as 1, gives false.
            this.NormalTradeFlag = obj.forceCloseFlag == 0;
            this.UseFlag = obj.useFlag == 1;
            this.PriceSafeTimeStamp = obj.priceSafeTimeStamp;
            this.PriceWarnPoint = obj.priceWarnPoint;
            this.Commission = obj.commission;
            this.LastOrdertradeDay = ParseDateTime(obj.lastOrdertradeDay);
            this.DepositRate = obj.depositRate;
            this.TickSize = obj.tickSize;
            this.Exchange = obj.exchange;
            this.Product = obj.contract;
            this.CommissionType = (EnumFeeType)obj.commissionType;
            this.DepositType = (EnumFeeType)obj.depositType;
            this.Currency = obj.currency;
            // TimeFlag keeps the raw wire number, and the switch below derives the three CloseFlag
            // values from that same number.
            this.TimeFlag = obj.timeFlag;

            // A two-digit code names the two periods that force-close in the first segment after
            // close: 12 sets periods 1 and 2, 23 sets 2 and 3, and 13 sets 1 and 3. Every other
            // value clears all three flags. This includes 0 and the single values 1, 2 and 3
            // listed in the TimeFlag comment.
            switch(obj.timeFlag)
            {
                case 12:
                    this.CloseFlag1 = true;
                    this.CloseFlag2 = true;
                    this.CloseFlag3 = false;
                    break;
                case 23:
                    this.CloseFlag1 = false;
                    this.CloseFlag2 = true;
                    this.CloseFlag3 = true;
                    break;
                case 13:
                    this.CloseFlag1 = true;
                    this.CloseFlag2 = false;
                    this.CloseFlag3 = true;
                    break;
                default:
                    this.CloseFlag1 = false;
                    this.CloseFlag2 = false;
                    this.CloseFlag3 = false;
                    break;
            }

            this.ClosePrecostPlus = obj.closePrecostPlus;
            this.DepositMulriple = obj.depositMulriple;
            this.SendAcc = obj.sendAcc;
            // instrumentType is cast straight to EnumProductType without a range check, so an
            // undefined number is kept as an unnamed enum value.
            this.ProductType = (EnumProductType)obj.instrumentType;
        }

        /// <summary>
        /// 转换成数据的结构体
        /// </summary>
        /// <returns></returns>
        public ProtoBody_InstrumentInfo ToStruct()
        {
            // Builds a fresh struct from the current property values; the instance itself is not
            // modified.
            var result = new ProtoBody_InstrumentInfo();

            result.instrumentId = this.InstrumentId;
            result.instrumentCode = this.InstrumentCode;
            result.instrumentName = this.InstrumentName;
            // MarketId is narrowed to ushort. In the default unchecked context, a value outside 0
            // to 65535 keeps only its low 16 bits, so 65537 becomes 1.
            result.marketId = (ushort)this.MarketId;
            result.unit = this.Unit;
            result.tradeUnit = this.TradeUnit;
            // Booleans are written as byte 1 or 0, the inverse of the == 1 test in the struct
            // constructor.
            result.time1UseFlag =(byte)( this.Time1UseFlag ? 1 : 0);
            result.time1T1Flag =(byte)( this.Time1T1Flag ? 1 : 0);
            result.closefcflag1 =(byte)( this.CloseFCFlag1 ? 1 : 0);
            result.time2UseFlag =(byte)( this.Time2UseFlag ? 1 : 0);
            result.time2T1Flag = (byte)(this.Time2T1Flag ? 1 : 0);
            result.closefcflag2 = (byte)(this.CloseFCFlag2 ? 1 : 0);
            result.time3UseFlag = (byte)(this.Time3UseFlag ? 1 : 0);
            result.time3T1Flag = (byte)(this.Time3T1Flag ? 1 : 0);
            result.closefcflag3 = (byte)(this.CloseFCFlag3 ? 1 : 0);
            result.openTime1 = GetTimeString(this.OpenTime1);
            result.closeTime1 = GetTimeString(this.CloseTime1);
            result.forceCloseTime1 = GetTimeString(this.ForceCloseTime1);
            result.openTime2 = GetTimeString(this.OpenTime2);
            result.closeTime2 = GetTimeString(this.CloseTime2);
            result.forceCloseTime2 = GetTimeString(this.ForceCloseTime2);
            result.openTime3 = GetTimeString(this.OpenTime3);
            result.closeTime3 = GetTimeString(this.CloseTime3);
            result.forceCloseTime3 = GetTimeString(this.ForceCloseTime3);
            // This is the inverse of the constructor mapping: normal trading writes forceCloseFlag
            // 0, and anything else writes 1.
            result.forceCloseFlag = this.NormalTradeFlag ? 0 : 1;
            result.useFlag = this.UseFlag ? 1 : 0;
            result.priceSafeTimeStamp = this.PriceSafeTimeStamp;
            result.priceWarnPoint = this.PriceWarnPoint;
            result.commission = this.Commission;
            result.lastOrdertradeDay = GetDateTimeString(this.LastOrdertradeDay);
            result.depositRate = this.DepositRate;
            result.tickSize = this.TickSize;
            result.exchange = this.Exchange;
            result.contract = this.Product;
            result.commissionType = (int)this.CommissionType;
            result.depositType = (int)this.DepositType;
            result.currency = this.Currency;
            // This copy of TimeFlag is provisional, because every branch of the CloseFlag checks
            // below overwrites result.timeFlag.
            result.timeFlag = this.TimeFlag;
            result.closePrecostPlus = this.ClosePrecostPlus;
            result.depositMulriple = this.DepositMulriple;
            result.cancelStartTime = GetTimeString(this.CancelStartTime);
            result.cancelEndTime = GetTimeString(this.CancelEndTime);
            result.sendAcc = this.SendAcc;

            // Rebuilds the code from the three CloseFlag values, so the result follows the flags
            // rather than TimeFlag. Only the three two-period patterns map to 12, 23 or 13. Any
            // other combination, such as all false, all true or a single flag, writes 0. For
            // example, a struct read with timeFlag 1 clears all three flags and is written back
            // with timeFlag 0.
            if (CloseFlag1 && CloseFlag2 && !CloseFlag3)
            {
                result.timeFlag = 12;

            }
            else if (!CloseFlag1 && CloseFlag2 && CloseFlag3)
            {
                result.timeFlag = 23;
            }
            else if (CloseFlag1 && !CloseFlag2 && CloseFlag3)
            {
                result.timeFlag = 13;
            }
            else
            {
                result.timeFlag = 0;
            }


            // ProductType is narrowed to byte, and the constructor reads instrumentType back
            // through the same enum cast.
            result.instrumentType = (byte)this.ProductType;
            

            return result;
        }

    }
}
