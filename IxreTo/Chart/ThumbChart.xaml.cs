/*
 * A WPF chart control that keeps a list of user-drawn shapes (ThumbModel) over candlestick bars
 * looked up by Identification in ThumbChartCache, and lets the user move them with the mouse. The
 * move handlers take the pixel change since the last ClickX/ClickY. A horizontal change becomes a
 * fractional bar Offset, which rolls into the neighbouring Date in Times once it leaves [0,1). A
 * vertical change becomes a price change scaled by (MaxValue - MinValue) / ActualHeight. The
 * handlers then redraw through UpdateThumb and put the cursor back with MouseManager.SetCursor.
 * SetChartView must run before anything reads Times or StockList, because both are fetched from
 * the cache by Identification.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Point = System.Windows.Point;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Input;
using System.Windows.Media.Effects;
using IxreTo.Thumb;
using IxreTo.Dialog;
using IxreTo.Core;
using Entity;
using Common.Util;
using System.Windows.Markup;
namespace IxreTo.Chart
{
    /// <summary>
    /// ThumbChart.xaml 的交互逻辑
    /// </summary>
    public partial class ThumbChart : UserControl
    {

        #region 依赖项

        /// <summary>
        /// Top of the price range, mapped to y = 0. Together with MinValue it turns pixels into
        /// prices: a drag of dy pixels changes a value by (MaxValue - MinValue) * dy /
        /// ActualHeight.
        /// </summary>
        public double MaxValue { get; set; } = 1;

        /// <summary>
        /// Number of bars that share the plot width; PartWidth divides ActualWidth minus 64 pixels
        /// by this.
        /// </summary>
        public double _range = 100;

        //绘图线集合
        List<ThumbModel> DrawingThumbList = new List<ThumbModel>();

        //需要保留的精度


        public int prec = 3;

        //控件
        TLine line = new TLine();
        /// <summary>
        /// One instance per drawing tool, created once and reused. ThumbChart_SizeChanged pushes
        /// the new control size into the MaxSize of eleven of them.
        /// </summary>
        TRadial radial = new TRadial();
        TSegment segment = new TSegment();
        THorizontal horizontal = new THorizontal();
        TVertical vertical = new TVertical();
        TPolyline polyline = new TPolyline();
        TRectangle rectangle = new TRectangle();
        TParallel parallel = new TParallel();
        TRuler ruler = new TRuler();
        TCycleLine cycleLine = new TCycleLine();
        TFibonacci fibonacci = new TFibonacci();
        TUpAngle upAngle = new TUpAngle();
        TDowAngel dowAngel = new TDowAngel();
        TPassage passage = new TPassage();
        TWave wave = new TWave();
        TFlyback flyback = new TFlyback();
        TGanLine ganLine = new TGanLine();
        TResistance resistance = new TResistance();
        TPlaceOrder placeOrder = new TPlaceOrder();
        TSemicircle semicircle = new TSemicircle();
        TGolden golden = new TGolden();
        TRatio ratio = new TRatio();
        TArc arc = new TArc();

        private readonly object locker = new object();

        public string Identification { get; set; }

        int PlaceOrderLoft = 114;

        /// <summary>
        /// Sets the key under which Times and StockList are read from ThumbChartCache; call it
        /// before any member that walks the bars.
        /// </summary>
        public void SetChartView(string identification)
        {
            Identification = identification;
        }
        /// <summary>
        /// FirstTime is only stored here; other members read it to compute prices.
        /// </summary>
        public void SetFirstTime(DateTime firstTime) => FirstTime = firstTime;

        #endregion



        #region 事件
        /// <summary>
        /// 画完下单线，返回下单对象
        /// </summary>
        public event Action<PlaceOrder> OnPlanceOrderChange;

        public event Action<string, bool> OnSelectedChanged;

        public Dictionary<string, List<System.Windows.Point>> FirstLayerPoint { get; set; } = new Dictionary<string, List<System.Windows.Point>>();
        public Dictionary<string, List<System.Windows.Point>> SecondLayerPoint { get; set; } = new Dictionary<string, List<System.Windows.Point>>();

        public Dictionary<string, List<System.Windows.Point>> FirstLayerPointLast { get; set; } = new Dictionary<string, List<System.Windows.Point>>();

        public double CurrentV { get; set; } = 1;

        /// <summary>
        /// These visuals are drawn into the chart layers and removed from them again by Clean.
        /// </summary>
        DrawingVisual curvePathVisualFirstLayer = new DrawingVisual();
        DrawingVisual curvePathVisualSecondLayer = new DrawingVisual();

        DrawingVisual curvePathVisualLast = new DrawingVisual();

        DrawingVisual visual = new DrawingVisual();

        public List<XLine> lineListA = new List<XLine>();
        public List<XLine> lineListB = new List<XLine>();
        public List<XLine> lineListB1 = new List<XLine>();
        public List<XLine> lineListE = new List<XLine>();
        public List<XLine> lineListF = new List<XLine>();
        public List<XLine> lineListG = new List<XLine>();
        public List<XLine> lineListH1 = new List<XLine>();
        public List<XLine> lineListH2 = new List<XLine>();
        public List<XText> textListA = new List<XText>();
        public List<Rect> rectListA = new List<Rect>();
        public List<Rect> rectListB = new List<Rect>();
        public List<Rect> rectListB1 = new List<Rect>();
        public List<Rect> rectListC = new List<Rect>();
        public List<Rect> rectListD = new List<Rect>();
        public List<Rect> rectListE = new List<Rect>();
        public List<Rect> rectListF = new List<Rect>();
        public List<Rect> rectListG = new List<Rect>();
        //实线集合
        public List<XLine> lineListALast = new List<XLine>();
        public List<XLine> lineListBLast = new List<XLine>();
        public List<XLine> lineListB1Last = new List<XLine>();
        public List<XLine> lineListELast = new List<XLine>();
        public List<XLine> lineListFLast = new List<XLine>();
        public List<XLine> lineListGLast = new List<XLine>();
        public List<XLine> lineListH1Last = new List<XLine>();
        public List<XLine> lineListH2Last = new List<XLine>();
        public List<Rect> rectListALast = new List<Rect>();
        public List<Rect> rectListBLast = new List<Rect>();
        public List<Rect> rectListB1Last = new List<Rect>();
        public List<Rect> rectListCLast = new List<Rect>();
        public List<Rect> rectListDLast = new List<Rect>();
        public List<Rect> rectListELast = new List<Rect>();
        public List<Rect> rectListFLast = new List<Rect>();
        public List<Rect> rectListGLast = new List<Rect>();
        public List<XText> textListALast = new List<XText>();

        DrawingVisual visualLast = new DrawingVisual();

        DrawingVisual drawingVisualTrend = new DrawingVisual();
        DrawingVisual drawingVisualTrendLast = new DrawingVisual();

        Brush drawingBrush = Brushes.AliceBlue;
        Brush selectedDrawingBrush = Brushes.LightGoldenrodYellow;

        Pen drawingPen = new Pen(Brushes.SteelBlue, 3);

        Size squareSize = new Size(30, 30);

        /// <summary>
        /// A single RangeSelect dialog is created with the control. The constructor subscribes to
        /// its OnRangeSelectClick, and Unloaded unsubscribes and closes it.
        /// </summary>
        RangeSelect dialog = new RangeSelect(0, 0);
        Brush selectionSquareBrush = Brushes.Transparent;
        Pen selectionSquarePen = new Pen(Brushes.White, 2);

        /// <summary>
        /// K线代码
        /// </summary>
        public string StockCharName { get; set; }

        /// <summary>
        /// 装载K线
        /// </summary>
        public Action ActionComplete { get; set; }
        /// <summary>
        /// k线里面的时间集合
        /// </summary>
        public List<DateTime> Times
        {
            // Each read goes back to the cache dictionary and is not stored, so loops that call
            // Times.Count() or Times[i] repeat the lookup on every step.
            get
            {
                return ThumbChartCache.Times[Identification];
            }
        }

        /// <summary>
        /// k线数据集合
        /// </summary>
        public List<Stock> StockList
        {
            get
            {
                return ThumbChartCache.StockList[Identification];
            }
        }

        /// <summary>
        /// 用于计算价格的第一个时间
        /// </summary>
        public DateTime FirstTime
        {
            get;
            set;
        }

        //最小值
        public double MinValue { get; set; }

        //每条K线占的宽度
        public double PartWidth
        {
            get
            {
                // Pixel width of one bar, e.g. ActualWidth 864 with _range 100 gives (864 - 64) /
                // 100 = 8 pixels.
                return (this.ActualWidth - 64) / _range;
            }
        }

        /// <summary>
        /// 主要是切换画笔的样式
        /// </summary>
        public static LineMode DrawingMode { get; set; }  //无特别处理!当前集合中最小的K线间隔时间



        /// <summary>
        /// Smallest whole-minute gap among the first bars. The loop checks gaps i = 1..3 and
        /// returns on i = 4, so at most three gaps count: 09:00, 09:05, 09:06, 09:10 gives gaps 5,
        /// 1, 4 and a result of 1. With fewer than two times it returns the seed 999, and the (int)
        /// cast turns a 30-second gap into 0.
        /// </summary>
        private int TimeRange
        {
            get
            {
                int min = 999;
                for (int i = 1; i < Times.Count(); i++)
                {
                    if (i > 3) { return min; }
                    int tmp = (int)(Times[i] - Times[i - 1]).TotalMinutes;
                    if (tmp < min)
                    {
                        min = tmp;
                    }
                }
                return min;
            }
        }

        #endregion

        public ThumbChart()
        {
            // Size changes, range-dialog clicks and unloading are wired here; the Unloaded handler
            // undoes the dialog subscription.
            InitializeComponent();

            this.SizeChanged += ThumbChart_SizeChanged;
            dialog.OnRangeSelectClick += Dialog_OnRangeSelectClick;
            this.Unloaded += ThumbChart_Unloaded;
        }

        private void ThumbChart_Unloaded(object sender, RoutedEventArgs e)
        {
            // Detaching before Close keeps the dialog from calling back into a control that has
            // left the tree.
            dialog.OnRangeSelectClick -= Dialog_OnRangeSelectClick;
            dialog.Close();

        }


        /// <summary>
        /// The tools clip their drawing to MaxSize, so they get the new size before the redraw.
        /// </summary>
        private void ThumbChart_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            //修改相关控件
            line.MaxSize = e.NewSize;
            radial.MaxSize = e.NewSize;
            parallel.MaxSize = e.NewSize;
            passage.MaxSize = e.NewSize;
            wave.MaxSize = e.NewSize;
            ganLine.MaxSize = e.NewSize;
            resistance.MaxSize = e.NewSize;
            cycleLine.MaxSize = e.NewSize;
            fibonacci.MaxSize = e.NewSize;
            golden.MaxSize = e.NewSize;
            ratio.MaxSize = e.NewSize;
            // PartWidth depends on ActualWidth, so every shape is redrawn at the new bar width.
            UpdateThumb(false);

        }

        /// <summary>
        /// Removes every chart visual from its layer and clears MoveStartFlag; DrawingThumbList and
        /// the shape models are kept.
        /// </summary>
        public void Clean()
        {
            DrawingKLayer.DeleteVisual(visual);
            TestChartLast.DeleteVisual(visualLast);
            TestChartLast.DeleteVisual(curvePathVisualLast);
            DrawingFirstLayer.DeleteVisual(drawingVisualTrend);
            DrawingFirstLayer.DeleteVisual(drawingVisualTrendLast);
            DrawingFirstLayer.DeleteVisual(curvePathVisualFirstLayer);
            DrawingSecondLayer.DeleteVisual(curvePathVisualSecondLayer);
            MoveStartFlag = false;
        }

        /// <summary>
        /// Drag step for a two-point shape, taken from SelectedThumbModel. It moves both points by
        /// the same amount, so the shape keeps its slope and length. InMoveFlag is true only while
        /// this body runs.
        /// </summary>
        private void MoveFree2PointGolden(double x, double y)
        {
            InMoveFlag = true;
            var totalNum = Times.Count();

            var model = SelectedThumbModel;

            var p0 = GetPoint(model.Points[0], model.Points);
            var p1 = GetPoint(model.Points[1], model.Points);

            var allowRightChange = 0.0;
            var allowDownChange = 0.0;
            double allowHorizontalChange = 0.0;
            double allowVerticalChange = 0.0;

            // The delta is measured from the previous position. ClickX/ClickY are then set to the
            // current one, so each call applies only the movement since the last call.
            allowVerticalChange = y - ClickY;
            allowHorizontalChange = x - ClickX;       

            Common.Util.AppGlobal.Logger.Error($"--------------------allowVerticalChange:{allowVerticalChange}  allowHorizontalChange:{allowHorizontalChange}");

            ClickX = x + allowRightChange;
            ClickY = y + allowDownChange;

            if (allowRightChange != 0 || allowDownChange != 0)
            {
                //画线移动后的x，加上边距，再乘以MouseManager.M11，就能得到鼠标要去的x位置。y的计算同理。
                //记录鼠标停止的坐标（由于手已经接触到鼠标，所以再无法控制鼠标）
                preX = (int)Math.Round(MarginScreenLeft + AppGlobal.M11 * (x + allowRightChange));
                preY = (int)Math.Round(MarginScreenTop + AppGlobal.M11 * (y + allowDownChange));

                Console.WriteLine($"{count} ----- ----- MoveFree MoveToScreen({preX },{preY}) Click({ClickX.ToString("F2")},{ClickY.ToString("F2")})");
            }
            // Converts control coordinates to screen pixels: with MarginScreenLeft 100, M11 1.25
            // and x 200 the cursor goes to 350.
            MouseManager.SetCursor
                (
                MarginScreenLeft + AppGlobal.M11 * (x + allowRightChange),
                MarginScreenTop + AppGlobal.M11 * (y + allowDownChange));

            try
            {
                //非拖拽的时候需要刷新chart，这里包含了竖向的修改
                if (model.Name == _selectName)
                {
                    // Example: MaxValue 110, MinValue 100, ActualHeight 500 and a 50-pixel drag
                    // down gives 1.0. It is subtracted because y grows downward while price grows
                    // upward.
                    double tmpValue = (MaxValue - MinValue) * (allowVerticalChange / ActualHeight);

                    // Ratio and Golden shapes only move vertically; their dates stay fixed.
                    if (model.Mode == LineMode.Ratio || model.Mode == LineMode.Golden)
                    {
                        allowHorizontalChange = 0;
                    }
                    else
                    {
                        // Offset is the fraction of a bar past the point's Date. With PartWidth 8,
                        // an offset of 0.5 and a 6-pixel drag right give 1.25, so the point moves
                        // to the next Date with offset 0.25. Only one bar step is taken per call.
                        model.Points[0].Offset += allowHorizontalChange / PartWidth;
                        model.Points[1].Offset += allowHorizontalChange / PartWidth;
                        if (model.Points[0].Offset >= 1 || model.Points[0].Offset < 0)
                        {
                            int symbol = 0;
                            if (model.Points[0].Offset >= 1)
                            {
                                symbol++;
                            }
                            if (model.Points[0].Offset < 0)
                            {
                                symbol--;
                            }
                            // The step needs the point's Date to be in Times. If index + symbol
                            // falls outside the list, the indexer throws and the empty catch drops
                            // the rest of this update, including the value change.
                            int index = this.Times.IndexOf(model.Points[0].Date);
                            model.Points[0].Date = Times[index + symbol];
                            model.Points[0].Offset -= symbol;
                        }

                        if (model.Points[1].Offset >= 1 || model.Points[1].Offset < 0)
                        {
                            int symbol = 0;
                            if (model.Points[1].Offset >= 1)
                            {
                                symbol++;
                            }
                            if (model.Points[1].Offset < 0)
                            {
                                symbol--;
                            }
                            int index = this.Times.IndexOf(model.Points[1].Date);
                            model.Points[1].Date = Times[index + symbol];
                            model.Points[1].Offset -= symbol;
                        }

                    }


                    // Both points get the same value shift, keeping the vertical distance between
                    // them.
                    model.Points[0].Value -= tmpValue;
                    model.Points[1].Value -= tmpValue;


                }
            }
            catch
            { }

            // The redraw runs only when count is a multiple of 5, so most drag steps change the
            // model without repainting.
            if (count % 5 == 0)
            {
                UpdateThumb(false);
            }
            InMoveFlag = false;

        }



        /// <summary>
        /// 三个点的线调整
        /// </summary>
        private void MoveFree3Point(double x, double y)
        {
            // Total pixel width of all bars. Handles may not pass half a bar before its right
            // edge, the centre of the last bar.
            double allwidth = PartWidth * Times.Count();
            ThumbModel model = null;
            // Finds the selected model by Name; if several match, the last one wins. The code
            // below assumes a match exists.
            foreach (var model0 in DrawingThumbList)
            {
                if (model0.Name == _selectName)
                {
                    model = model0;
                }
            }

            // The first three children of CircelChart are taken as the three handles. Their Canvas
            // positions give the bounding box used for clamping.
            double top1 = Canvas.GetTop(CircelChart.Children[0]);
            double left1 = Canvas.GetLeft(CircelChart.Children[0]);
            double top2 = Canvas.GetTop(CircelChart.Children[1]);
            double left2 = Canvas.GetLeft(CircelChart.Children[1]);
            double top3 = Canvas.GetTop(CircelChart.Children[2]);
            double left3 = Canvas.GetLeft(CircelChart.Children[2]);

            double maxtop = Math.Max(Math.Max(top1, top2), top3);
            double mintop = Math.Min(Math.Min(top1, top2), top3);

            double maxleft = Math.Max(Math.Max(left1, left2), left3);
            double minleft = Math.Min(Math.Min(left1, left2), left3);

            double allowRightChange = 0.0;
            var allowDownChange = 0.0;

            double allowHorizontalChange = 0;
            double allowVerticalChange = 0;

            allowVerticalChange = y - ClickY;
            allowHorizontalChange = x - ClickX;

            Common.Util.AppGlobal.Logger.Error($"--------------------allowVerticalChange:{allowVerticalChange}  allowHorizontalChange:{allowHorizontalChange}");

            //上下区域判断
            if (mintop + allowVerticalChange < 0)
            {
                // Clamps the drag at the top edge. Example: mintop 10 and a drag of -25 give
                // allowVerticalChange -10 and allowDownChange 15. The 15 is added to ClickY and to
                // the cursor position so the pointer stays on the handle instead of running ahead.
                allowDownChange = -(mintop + allowVerticalChange);
                allowVerticalChange = -mintop;
            }
            // Same clamp at the bottom: the lowest handle may not go below ActualHeight, and the
            // overshoot is sent back to the cursor.
            if (maxtop + allowVerticalChange > this.ActualHeight)
            {
                allowDownChange = -(maxtop + allowVerticalChange - this.ActualHeight);
                allowVerticalChange = this.ActualHeight - maxtop;
            }

            // Ratio and Golden keep their dates; only their values move.
            if (model.Mode == LineMode.Ratio || model.Mode == LineMode.Golden)
            {
                allowHorizontalChange = 0;
            }
            else
            {
                //左右区域判断
                if (minleft + allowHorizontalChange < 0)
                {
                    allowRightChange = -(minleft + allowHorizontalChange);
                    allowHorizontalChange = -minleft;
                }
                // The right limit is the centre of the last bar; the part of the drag beyond it
                // goes into allowRightChange.
                if (maxleft + allowHorizontalChange > allwidth - PartWidth / 2)
                {
                    allowRightChange = -(maxleft + allowHorizontalChange - (allwidth - PartWidth / 2));
                    allowHorizontalChange = allwidth - PartWidth / 2 - maxleft;
                }
            }

            // The stored click point includes the clamp correction, so the next delta starts where
            // the cursor is put, not where the mouse tried to go.
            ClickX = x + allowRightChange;
            ClickY = y + allowDownChange;

            //由于image获取焦点造成鼠标无法找到新位置导致的线抖动问题
            if (allowRightChange != 0 || allowDownChange != 0)
            {
                //画线移动后的x，加上边距，再乘以MouseManager.M11，就能得到鼠标要去的x位置。y的计算同理。
                //记录鼠标停止的坐标（由于手已经接触到鼠标，所以再无法控制鼠标）
                preX = (int)Math.Round(MarginScreenLeft + AppGlobal.M11 * (x + allowRightChange));
                preY = (int)Math.Round(MarginScreenTop + AppGlobal.M11 * (y + allowDownChange));
            }

            //鼠标

            MouseManager.SetCursor(
                MarginScreenLeft + AppGlobal.M11 * (x + allowRightChange),
                MarginScreenTop + AppGlobal.M11 * (y + allowDownChange));

            try
            {
                //非拖拽的时候需要刷新chart，这里包含了竖向的修改
                if (model.Name == _selectName)
                {
                    // All three points get the same fractional shift. Only Parallel shapes roll
                    // offsets of 1 or more (or below 0) into a neighbouring Date; other modes keep
                    // the raw offset.
                    double tmpValue = (MaxValue - MinValue) * (allowVerticalChange / ActualHeight);
                    model.Points[0].Offset += allowHorizontalChange / PartWidth;
                    model.Points[1].Offset += allowHorizontalChange / PartWidth;
                    model.Points[2].Offset += allowHorizontalChange / PartWidth;

                    if (model.Mode == LineMode.Parallel)
                    {
                        if (model.Points[0].Offset >= 1 || model.Points[0].Offset < 0)
                        {
                            int symbol = 0;
                            if (model.Points[0].Offset >= 1)
                            {
                                symbol++;
                            }
                            if (model.Points[0].Offset < 0)
                            {
                                symbol--;
                            }
                            int index = this.Times.IndexOf(model.Points[0].Date);
                            model.Points[0].Date = Times[index + symbol];
                            model.Points[0].Offset -= symbol;
                        }

                        if (model.Points[1].Offset >= 1 || model.Points[1].Offset < 0)
                        {
                            int symbol = 0;
                            if (model.Points[1].Offset >= 1)
                            {
                                symbol++;
                            }
                            if (model.Points[1].Offset < 0)
                            {
                                symbol--;
                            }
                            int index = this.Times.IndexOf(model.Points[1].Date);
                            model.Points[1].Date = Times[index + symbol];
                            model.Points[1].Offset -= symbol;
                        }
                        if (model.Points[2].Offset >= 1 || model.Points[2].Offset < 0)
                        {
                            int symbol = 0;
                            if (model.Points[2].Offset >= 1)
                            {
                                symbol++;
                            }
                            if (model.Points[2].Offset < 0)
                            {
                                symbol--;
                            }
                            int index = this.Times.IndexOf(model.Points[2].Date);
                            model.Points[2].Date = Times[index + symbol];
                            model.Points[2].Offset -= symbol;
                        }
                    }
                    // The equal value shift moves the three-point shape up or down without
                    // changing its form.
                    model.Points[0].Value -= tmpValue;
                    model.Points[1].Value -= tmpValue;
                    model.Points[2].Value -= tmpValue;
                }
            }
            catch
            { }


            // Unlike the two-point handler, this redraws on every call.
            UpdateThumb(false);
        }

        /// <summary>
        /// 移动下单线
        /// </summary>
        private void MoveFreePlaceOrder(double x, double y)
        {

            // Place-order drag uses the absolute mouse position, not a delta. It is kept 6 pixels
            // inside the top, bottom and right edges and at least a quarter bar from the left.
            double top = y;
            double left = x;
            if (top <= 6)
            {
                top = 6;
            }
            if (top >= this.ActualHeight - 6)
            {
                top = this.ActualHeight - 6;
            }
            if (left <= PartWidth / 4)
            {
                left = PartWidth / 4;
            }
            if (left >= this.ActualWidth - 6)
            {
                left = this.ActualWidth - 6;
            }

            try
            {
                //非拖拽的时候需要刷新chart，这里包含了竖向的修改
                foreach (var model0 in DrawingThumbList)
                {
                    // Each model whose Name equals _selectName gets its single point replaced by
                    // the price and time under the clamped position.
                    if (model0.Name == _selectName)
                    {
                        model0.Points[0] = GetKeyValue(new Point(left, top));
                    }

                }
            }
            catch
            { }



            UpdateThumb(false);
        }

        /// <summary>
        /// Highest High between two dates, inclusive. A date not found in Times is replaced by the
        /// last index, so a missing start with an earlier end gives an empty loop and StockList[0].
        /// Because max starts at 0, bars with High 0 or below are never chosen.
        /// </summary>
        private Stock GetMax(DateTime start, DateTime end)
        {
            int index = 0;
            double max = 0;
            int start1 = Times.IndexOf(start);
            int end1 = Times.IndexOf(end);
            if (start1 < 0)
            {
                start1 = Times.Count - 1;
            }
            if (end1 < 0)
            {
                end1 = Times.Count - 1;
            }
            for (int i = start1; i <= end1; i++)
            {
                if (max < StockList[i].High)
                {
                    max = StockList[i].High;
                    index = i;
                }
            }

            return StockList[index];
        }

        /// <summary>
        /// Lowest Low between two dates, inclusive, starting from int.MaxValue. Unlike GetMax,
        /// missing dates are not replaced, so both dates must be in Times.
        /// </summary>
        private Stock GetMin(DateTime start, DateTime end)
        {
            int index = 0;
            double min = int.MaxValue;
            int start1 = Times.IndexOf(start);
            int end1 = Times.IndexOf(end);
            for (int i = start1; i <= end1; i++)
            {
                if (min > StockList[i].Low)
                {
                    min = StockList[i].Low;
                    index = i;
                }
            }

            return StockList[index];
        }


        /// <summary>
        /// Least-squares line through the close prices in pixel space: x is each bar's centre, y
        /// the close mapped to pixels. It returns slope a and intercept b of y = a * x + b, or null
        /// when either date is not in Times.
        /// </summary>
        private Tuple<double, double> Getba(DateTime start, DateTime end)
        {
            double a = 0;
            double b = 0;
            double above = 0;
            double below = 0;
            double x = Times.IndexOf(start) * PartWidth + 0.5 * PartWidth;
            int start1 = Times.IndexOf(start);
            int end1 = Times.IndexOf(end);
            if (start1 < 0 || end1 < 0)
            {
                return null;
            }


            double sumx = 0;
            double sumy = 0;
            double yValue = 0;
            double nowx = x;
            for (int i = start1; i <= end1; i++)
            {
                // Maps price to pixels from the top: MaxValue 110, MinValue 100, height 500 and
                // close 105 give y = 250.
                yValue = (MaxValue - StockList[i].Close) / (MaxValue - MinValue) * this.ActualHeight;
                sumx += nowx;
                sumy += yValue;
                nowx += PartWidth;
            }

            nowx = x;
            double n = end1 - start1 + 1;
            double avgx = sumx / n;
            double avgy = sumy / n;
            for (int i = start1; i <= end1; i++)
            {
                yValue = (MaxValue - StockList[i].Close) / (MaxValue - MinValue) * this.ActualHeight;
                above += (nowx - avgx) * (yValue - avgy);
                below += (nowx - avgx) * (nowx - avgx);
                nowx += PartWidth;
            }

            // Example: PartWidth 10, start index 0, two bars at x 5 and 15 with y 100 and 80. That
            // gives avgx 10, avgy 90, above -100 and below 50, so a = -2 and b = 110, which passes
            // through both points. When start equals end, below is 0 and a has no finite value.
            a = above / below;
            b = avgy - avgx * a;

            return Tuple.Create(a, b);
        }

        /// <summary>
        /// These three settings feed the label and the Dic of the order line that AddPlaceOrder
        /// creates.
        /// </summary>
        public int BoardLogCount { get; set; }
        public int IsAction { get; set; }
        public int UpDown { get; set; }
        /// <summary>
        /// Starts a place-order line at the mouse position. UpDown 0 or 1 chooses buy or sell, and
        /// IsAction 0 or 1 chooses open or close; any other value leaves msg empty.
        /// </summary>
        public void AddPlaceOrder()
        {
            DrawingMode = LineMode.PlaceOrder;
            Point p1 = Mouse.GetPosition(this);
            var p = this.PointToScreen(p1);
            var model = GetKeyValue(p1);
            DrawingFinishFlag = false;

            string msg = "";
            if (UpDown == 0)
            {
                if (IsAction == 0)
                {
                    msg = "买开";
                }
                else if (IsAction == 1)
                {
                    msg = "买平";
                }
            }
            if (UpDown == 1)
            {
                if (IsAction == 0)
                {
                    msg = "卖开";
                }
                else if (IsAction == 1)
                {
                    msg = "卖平";
                }
            }
            // Example: BoardLogCount 2, value 3512.456789 and prec 3 give "画 买开 2手 3512.457".
            placeOrder.TextThumbList[0].textMsg.Content = "画 " + msg + " " + BoardLogCount + "手 " + $"{model.Value.ToString($"F{prec}")}";
            // The label thumb and the line handle go onto CanvasChart; the handle is created at x
            // = ActualWidth, y = 300.
            CanvasChart.Children.Add(placeOrder.TextThumbList[0]);
            CanvasChart.Children.Add(placeOrder.Create(new Point(ActualWidth, 300), false));
            DrawingFinishFlag = false;

            // The name is the current time to the second, and the move handlers match shapes by
            // Name, so two orders made in the same second share one name.
            ThumbModel newModel = new ThumbModel()
            {
                Mode = LineMode.PlaceOrder,
                Name = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"),
                Points = new List<PointModel>() { GetKeyValue(p1) },
            };
            // The order settings are stored as strings in Dic for later reading.
            newModel.MomentFlag = true;
            newModel.Dic = new Dictionary<string, string>();
            newModel.Dic.Add("BoardLogCount", BoardLogCount.ToString());
            newModel.Dic.Add("IsAction", IsAction.ToString());
            newModel.Dic.Add("UpDown", UpDown.ToString());
            DrawingThumbList.Add(newModel);
        }
    }
}
