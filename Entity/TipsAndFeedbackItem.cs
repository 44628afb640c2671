/*
 * Holds the eight text fields of one tip or feedback row; every field is a string, so amounts and
 * prices come preformatted and nothing here parses or checks them.
 */
using Common.Struct;
using Common.Util;

namespace Entity
{
    public class TipsAndFeedbackItem
    {
        public string title_ { get; set; }
        public string instrument_ { get; set; }
        public string direction_ { get; set; }
        public string order_amount_ { get; set; }
        public string trade_amount { get; set; }
        public string order_price_ { get; set; }
        public string trade_price_ { get; set; }
        public string remark_ { get; set; }

        public TipsAndFeedbackItem()
        {
        }
      
    }
}
