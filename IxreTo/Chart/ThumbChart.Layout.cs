/*
 * Declares the fields through which the partial class ThumbChart reaches its DrawingCanvas layers
 * and its host Canvas panels; these fields stay null until InitializeComponent assigns them.
 */
using System.Windows.Controls;

namespace IxreTo.Chart
{
    /// <summary>
    /// 画图层:由 InitializeComponent 在代码中建立
    /// </summary>
    public partial class ThumbChart
    {
        private bool _contentLoaded;

        internal DrawingCanvas DrawingKLayer;
        internal DrawingCanvas DrawingFirstLayer;
        internal DrawingCanvas DrawingSecondLayer;
        internal DrawingCanvas DrawingThirdLayer;
        internal DrawingCanvas TestChartLast;
        internal DrawingCanvas drawingSurface;
        internal Canvas HostGrid;
        internal Canvas HostGridLast;
        internal Canvas CanvasChart;
        internal Canvas CircelChart;
    }
}
