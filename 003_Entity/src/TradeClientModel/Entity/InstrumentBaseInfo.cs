/*
 * Holds one instrument's reference data, built only from a ProtoBody_InstrumentBaseInfo message.
 * The constructor copies the message fields, turns 1-valued integer flags into bools, casts
 * integer codes to enums, parses the last trading day text and derives the price precision from
 * the tick size. The main, recommended and subscribed flags can be set only there, while the other
 * properties stay writable afterwards.
 */
using System;
using Common.Enum;
using Common.Struct;

namespace Entity
{
    /// <summary>
    /// 品种合约 基础信息类
    /// </summary>
    public class InstrumentBaseInfo: PropertyChangedBase
    {
        /// <summary>
        /// 品种ID
        /// </summary>
        public int InstrumentId { get; set; }

        /// <summary>
        /// 品种ID
        /// </summary>
        public string ProductCode { get; set; }
        /// <summary>
        /// 品种ID
        /// </summary>
        public string ProductId { get; set; }

        /// <summary>
        /// 品种数字ID
        /// </summary>
        public int ProductNumId
        {
            get
            {
                // Falls back to 0 when ProductId is null, empty or not a whole number, because
                // TryParse leaves the out value at 0 on failure.
                int result = 0;
                int.TryParse(ProductId, out result);

                return result;
            }
            
        }

        /// <summary>
        /// 品种编号
        /// </summary>
        public string InstrumentCode { get; set; }

        /// <summary>
        /// 品种名称
        /// </summary>
        public string InstrumentName { get; set; }

        /// <summary>
        /// 交易单位（手）
        /// </summary>
        public double TradeUnit { get; set; }

        /// <summary>
        /// 报价单位（最小变动）
        /// </summary>
        public double TickSize { get; set; }

        /// <summary>
        /// 最后交易日
        /// </summary>
        public DateTime LastOrdertradeDay { get; set; }

        /// <summary>
        /// 保证金费率
        /// </summary>
        public double Deposit { get; set; }

        /// <summary>
        /// 保证金费用类型
        /// </summary>
        public EnumFeeType DepositType { get; set; }

        /// <summary>
        /// 手续费费率
        /// </summary>
        public double Commission { get; set; }

        /// <summary>
        /// 盘后数据时间计算方式
        /// </summary>
        public bool DayDataUseCloseDate { get; set; }

        /// <summary>
        /// 币种
        /// </summary>
        public string Currency { get; set; }

        /// <summary>
        /// A public field, unlike the properties around it, filled from the message's current
        /// dominant contract.
        /// </summary>
        public string CurrentDominantContract;
        /// <summary>
        /// 交易所
        /// </summary>
        public EnumExchange Exchange { get; set; }

        /// <summary>
        /// 品种类型ID
        /// </summary>
        public EnumProductType ProductType { get; set; }

        /// <summary>
        /// 交易所开市时间
        /// </summary>
        public string ExchangeOpenTime { get; set; }

        /// <summary>
        /// 交易所闭市时间
        /// </summary>
        public string ExchangeCloseTime { get; set; }

        /// <summary>
        /// 价格小数点
        /// </summary>
        public int Precision { get; set; }
        /// <summary>
        /// Not set by the constructor, so it starts false for every instance.
        /// </summary>
        public bool isChecked { get; set; }
        /// <summary>
        /// 是否主力合约
        /// </summary>
        public bool IsMain { get; private set; }

        /// <summary>
        /// 是否推荐合约
        /// </summary>
        public bool IsRecommend { get; private set; }

        /// <summary>
        /// 是否自选合约
        /// </summary>
        public bool IsSubscribe { get; private set; }

        public InstrumentBaseInfo(ProtoBody_InstrumentBaseInfo obj)
        {
            this.CurrentDominantContract = obj.currentDominantContract;
            this.InstrumentId = obj.instrumentId;
            this.ProductId = obj.productId; ;
            this.ProductCode = obj.productCode;
            this.InstrumentCode = obj.instrumentCode;
            this.InstrumentName = obj.instrumentName;
            // Bits 16 to 23 of the fourth element from GetBits hold the decimal's scale. For
            // example, a tick size of 0.01 gives scale 2 and Precision 2, and a tick size of 5
            // gives 0.
            this.Precision = (decimal.GetBits((decimal)obj.tickSize)[3] >> 16) & 0xFF; // 最小变动价位的小数位数
            TradeUnit = obj.tradeUnit;
            TickSize = obj.tickSize;
            DateTime temp;
            // If the text cannot be parsed, temp stays DateTime.MinValue, and that value is stored
            // instead of an error being raised.
            DateTime.TryParse(obj.lastOrdertradeDay, out temp);
            LastOrdertradeDay = temp;
            Deposit = obj.deposit;
            Commission = obj.commission;
            // Only exactly 1 counts as true; 0, 2 or any other value gives false. The three flags
            // at the end follow the same rule.
            DayDataUseCloseDate = obj.dayDataUseCloseDate == 1;
            // These casts do not check the value, so an unknown code is kept as an enum value with
            // no name.
            DepositType = (EnumFeeType)obj.depositType;
            Currency = obj.currency;
            Exchange = (EnumExchange)obj.exchange;
            ProductType = (EnumProductType)obj.productType;
            ExchangeOpenTime = obj.exchangeOpenTime;
            ExchangeCloseTime = obj.exchangeCloseTime;
            this.IsMain = obj.is_main == 1;
            this.IsRecommend = obj.is_recommend == 1;
            this.IsSubscribe = obj.is_subscribe == 1;
        }
    }
}
