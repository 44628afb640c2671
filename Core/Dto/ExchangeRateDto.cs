/*
 * Pairs a currency with its rate. Currency comes from the enum name, so USD yields "USD", while an
 * undefined value such as 7 yields "7".
 */
namespace Core.Dto
{
    public class ExchangeRateDto
    {
        public enum MoneyType
        {
            None = 0,
            RMB = 1,
            USD = 2,
            EUR = 3,
            HKD = 4,
        }
        public string Currency
        {
            get
            {
                return MoneyResourceId.ToString();
            }
        }
        public MoneyType MoneyResourceId { get; set; }
        public float ExchangeRate { get; set; }
    }
}
