/*
 * Defines condition-order request payloads: a generic wrapper that adds a data body to
 * RequestBase, and bodies for creating or editing, deleting and listing condition orders.
 */
namespace Common.Model
{
    /// <summary>
    /// T is left unconstrained, so any of the body types below can be carried as data.
    /// </summary>
    public class RequestConditionOrder<T> : RequestBase
    {
        public T data { get; set; }
    }
    public class RequestConditionOrderBody
    {
        public int? conditionOrderId { get; set; }
        public int? isAction { get; set; }

        public int? goodsId { get; set; }
        public int? upDown { get; set; }
        public int? boardLogCount { get; set; }
        public decimal? reservePrice { get; set; }
        /// <summary>
        /// Unlike the nullable fields above, contract, symbol and specifiedNum are plain value
        /// types, so they always hold a value, zero when never assigned.
        /// </summary>
        public int contract { get; set; }
        public int symbol { get; set; }
        public decimal specifiedNum { get; set; }
    }

    public class RequestConditionOrderDeleteBody
    {
        public int conditionOrderId { get; set; }
    }
    public class RequestConditionOrderListBody
    {
        public int? isAction { get; set; }
        public int? isAvaliable { get; set; }
        public int? limitStart { get; set; }
        public int? count { get; set; }
        public int? isOver { get; set; }
        public string startTime { get; set; }
        public string endTime { get; set; }
    }

}
