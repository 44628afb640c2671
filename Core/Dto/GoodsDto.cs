/*
 * Mirrors one goods record with camel-case property names, kept as declared in case the object is
 * serialized or bound by name. It holds codes, contracts, ordering, exchange and unit figures with
 * no logic. nextDominantContractStartTime is kept as a string, not a time type.
 */
namespace Core.Dto
{
    public class GoodsDto
    {
        public int goodsId { get; set; }
        public int monetaryUnitId { get; set; }
        public int goodsItemId { get; set; }
        public string goodsName { get; set; }
        public string goodsCode { get; set; }
        public string currentDominantContract { get; set; }
        public string nextDominantContract { get; set; }
        public string nextDominantContractStartTime { get; set; }
        public int goodsOrder { get; set; }
        public string exchangeCode { get; set; }
        public short tradeType { get; set; }
        public short pauseCloseOut { get; set; }
        public double unitMinimum { get; set; }
        public float unitValue { get; set; }
        public string[] contractList { get; set; }
    }
}
