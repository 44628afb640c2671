/*
 * Builds one contract's trading parameters from a ProtoBody_InstrumentBaseInfo message. The
 * constructor copies each field, turns the message's integer flags into booleans, parses the
 * expiry date text and works out the price precision from the tick size.
 */
using System;
using Common.Util;
using Common.Enum;
using Common.Struct;
using Common.Model;
using System.Windows;
using System.Windows.Controls;
using Core.Dto;

namespace Entity
{
    /// <summary>
    /// 合约基础信息
    /// </summary>
    public class InstrumentBaseInfo : PropertyChangedBase
    {
        /// <summary>
        /// 品种ID
        /// </summary>
        public int InstrumentId { get; set; }

        /// <summary>
        /// 品种编码
        /// </summary>   
        public string ProductCode { get; set; }

        /// <summary>
        /// 品种ID
        /// </summary>
        public string ProductId { get; set; }

        /// <summary>
        /// Parses ProductId again on every read and returns 0 when it is null or not an integer, so
        /// "12" gives 12 while "abc" gives 0.
        /// </summary>
        public int ProductNumId
        {
            get
            {
                int result;
                int.TryParse(ProductId, out result);
                return result;
            }
        }



        /// <summary>
        /// 行情合约代码
        /// </summary>
        public string InstrumentCode { get; set; }

        /// <summary>
        /// 行情合约名称
        /// </summary>
        public string InstrumentName { get; set; }

        /// <summary>
        /// 每手数
        /// </summary>
        public double TradeUnit { get; set; }

        /// <summary>
        /// 最小变动价位
        /// </summary>
        public double TickSize { get; set; }

        /// <summary>
        /// 到期日期
        /// </summary>
        public DateTime LastOrdertradeDay { get; set; }

        /// <summary>
        /// 保证金
        /// </summary>
        public double Deposit { get; set; }

        /// <summary>
        /// 保证金类型
        /// </summary>
        public EnumFeeType DepositType { get; set; }

        /// <summary>
        /// 手续费
        /// </summary>
        public double Commission { get; set; }

        /// <summary>
        /// 日数据是否使用结算日
        /// </summary>
        public bool DayDataUseCloseDate { get; set; }

        /// <summary>
        /// 币种
        /// </summary>
        public string Currency { get; set; }

        /// <summary>
        /// 交易开市时间
        /// </summary>
        public string ExchangeOpenTime { get; set; }

        /// <summary>
        /// 交易收市时间
        /// </summary>
        public string ExchangeCloseTime { get; set; }

        /// <summary>
        /// 精度
        /// </summary>
        public int Precision { get; set; }

        //当前主力合约
        public string CurrentDominantContract;

        /// <summary>
        /// 是否选择
        /// </summary>
        public bool isChecked { get; set; }

        /// <summary>
        /// IsMain, IsRecommend and IsSubscribe have private setters and are assigned only in the
        /// constructor below.
        /// </summary>
        public bool IsMain { get; private set; }

        public bool IsRecommend { get; private set; }

        public bool IsSubscribe { get; private set; }

        /// <summary>
        /// obj must not be null, because its fields are read directly.
        /// </summary>
        public InstrumentBaseInfo(ProtoBody_InstrumentBaseInfo obj)
        {
            this.CurrentDominantContract = obj.currentDominantContract;
            this.InstrumentId = obj.instrumentId;
            this.ProductId = obj.productId;
            this.ProductCode = obj.productCode;
            this.InstrumentCode = obj.instrumentCode;
            this.InstrumentName = obj.instrumentName;
            // Element 3 of decimal.GetBits holds the decimal scale in bits 16 to 23, and the shift
            // and mask extract it as the number of decimal places. For example, a tick size of
            // 0.25 gives 2, 0.5 gives 1 and 1 gives 0.
            this.Precision = (decimal.GetBits((decimal)obj.tickSize)[3] >> 16) & 0xFF; // 最小变动价位的小数位数
            this.TradeUnit = obj.tradeUnit;
            this.TickSize = obj.tickSize;

            DateTime lastOrdertradeDay;
            // If the text does not parse, lastOrdertradeDay is left as DateTime.MinValue and no
            // error is raised.
            DateTime.TryParse(obj.lastOrdertradeDay, out lastOrdertradeDay);
            this.LastOrdertradeDay = lastOrdertradeDay;
            this.Deposit = obj.deposit;
            this.Commission = obj.commission;
            // Only an exact 1 counts as true, so 0, 2 or any other value gives false.
            this.DayDataUseCloseDate = obj.dayDataUseCloseDate == 1;
            // The cast does not check the number, so a value that EnumFeeType does not define is
            // kept as its raw number.
            this.DepositType = (EnumFeeType)obj.depositType;
            this.Currency = obj.currency;
            this.ExchangeOpenTime = obj.exchangeOpenTime;
            this.ExchangeCloseTime = obj.exchangeCloseTime;
            this.IsMain = obj.is_main == 1;
            this.IsRecommend = obj.is_recommend == 1;
            this.IsSubscribe = obj.is_subscribe == 1;
        }
    }
}
