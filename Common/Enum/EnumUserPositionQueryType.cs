/*
 * Selects the key for a position query: instrument, user or account.
 */
namespace Common.Enum
{
    public enum EnumUserPositionQueryType
    {
        ByInstrumentId = 1,
        ByUserId = 2,
        ByAccountName = 3,
    }
}
