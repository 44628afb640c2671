/*
 * Describes one trading session of a goods by GoodsId, with opening, closing and overnight alarm
 * and close-out times kept as strings.
 */
namespace Core.Dto
{
    public class TradeTimeDto
    {
        public int TradeTimeId { get; set; }
        public int GoodsId { get; set; }
        public string TradeSessionName { get; set; }
        public string OpeningTime { get; set; }
        public string ClosingTime { get; set; }
        public string OverNightAlarmTime { get; set; }
        public string OverNightCloseOutTime { get; set; }
    }
}
