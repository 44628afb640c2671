/*
 * Plain holder of trace-order settings: an on flag, direction code, volume and price slippage; no
 * logic.
 */
namespace Entity
{
    public class TraceOrderItem
    {
        public bool IsStartTraceOrder { get; set; }
        public int TraceDirection { get; set; }
        public int Volume { get; set; }
        public int PriceSlippage { get; set; }
        public TraceOrderItem()
        {
        }
    }
}
