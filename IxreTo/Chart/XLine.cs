/*
 * Plain value holders for queued drawing: XLine carries a segment's two end points, and XText
 * carries a string and the point it is placed at. All of these properties are settable with no
 * checks.
 */
namespace IxreTo.Chart
{
    /// <summary>
    /// 待画的一条线段(K线、成交量、MACD柱)
    /// </summary>
    public class XLine
    {
        public double X1 { get; set; }
        public double Y1 { get; set; }
        public double X2 { get; set; }
        public double Y2 { get; set; }
    }

    /// <summary>
    /// 待画的一段文字(买入、卖出标记)
    /// </summary>
    public class XText
    {
        public string Text { get; set; }
        public double X1 { get; set; }
        public double Y1 { get; set; }
    }
}
