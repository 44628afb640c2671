namespace IxreTo.Chart
{
    public partial class StockChart
    {
        /// <summary>
        /// 图的用途:MainChart、TechChartGroupA/B/C
        /// </summary>
        public string ChartMode { get; set; }

        /// <summary>
        /// 拟合方式
        /// </summary>
        public int FittingType { get; set; }
    }
}
