/*
 * Currency codes numbered from 1, with None (0) as the unset default.
 */
namespace Common.Model
{
    /// <summary>
    /// 货币种类
    /// </summary>
    public enum MoneyType
    {
        None = 0,
        RMB = 1,
        USD = 2,
        EUR = 3,
        HKD = 4,
    }
}
