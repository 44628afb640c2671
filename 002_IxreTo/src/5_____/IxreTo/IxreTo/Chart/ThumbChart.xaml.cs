/*
 * Lets the user draw, select, drag, erase and save annotation tools on a price chart, and paints
 * candle, indicator and curve layers into DrawingVisual hosts. Each tool is a ThumbModel in
 * DrawingThumbList whose points hold a bar time, a fraction within that bar and a price; GetPoint
 * and its siblings turn these into pixels, and GetKeyValue turns pixels back. Mouse down starts or
 * extends a tool, and mouse move stretches the newest shapes while the static DrawingFinishFlag is
 * false. UpdateThumb then clears CanvasChart and redraws every model, drag handlers on the
 * CircelChart handles rewrite the selected model, and SaveThumb and LoadThumb keep the list in a
 * JSON file. Bar times, stock rows, the tool mode and the drawing flag are static, so all
 * instances share them.
 */
using Common.Util;
using IxreTo.Dialog;
using IxreTo.Skin;
using IxreTo.Thumb;
using Entity;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;



namespace IxreTo.Chart
{
    public partial class ThumbChart : UserControl
    {
        /// <summary>
        /// Together with _part and _name this keys the save file. LoadThumb sets all three, and
        /// SaveThumb writes nothing while any of them is null or empty, so no file is written
        /// before the first LoadThumb.
        /// </summary>
        private string _hid;
        private string _part;
        private string _name;
        /// <summary>
        /// Invoked after a tool is finished, either by the left click that completes it or by the
        /// right button ending a polyline, after the list has been redrawn and saved.
        /// </summary>
        public Action RightButtonClick;
        private bool is_controled;
        private Point first;
        private double good_y;
        /// <summary>
        /// Name of the model picked by a click in None mode. The drag handlers, the move-all
        /// handles and UpdateThumb's handle placement all look the model up by this name; it is
        /// reset to null at the start of every None-mode click, so a click on empty space clears
        /// the selection.
        /// </summary>
        private string _selectName;
        public Action ActionComplete { get; set; }
        /// <summary>
        /// Shared switch for the rubber-band range selection. A None-mode click on empty space
        /// starts a selection square only when it is true, and mouse move and mouse up act on the
        /// square only then.
        /// </summary>
        public static bool ShowRangeSelect { get; set; } = false;
        /// <summary>
        /// MaxValue and MinValue are the prices at the top and bottom edges. Every price-to-pixel
        /// map in this class is y = (MaxValue - value) / (MaxValue - MinValue) * ActualHeight, so
        /// the two must differ or every y becomes infinite or NaN.
        /// </summary>
        public double MaxValue { get; set; } = 1;
        /// <summary>
        /// Number of bars that share the width. PartWidth divides by it, and the candle layers add
        /// pixel-snapping guidelines only while it is 350 or less.
        /// </summary>
        public double _range = 100;
        public double MinValue { get; set; }
        /// <summary>
        /// Time of the leftmost drawn bar. Pixel x positions are measured from its index in Times,
        /// so a point whose bar lies left of it gets a negative x.
        /// </summary>
        public static DateTime FirstTime { get; set; }
        /// <summary>
        /// Pixel width of one bar, with 64 pixels of the width left outside the bar area.
        /// ActualWidth 864 and _range 100 give (864 - 64) / 100 = 8.
        /// </summary>
        public double PartWidth { get { return (ActualWidth - 64) / _range; } }
        /// <summary>
        /// Tool chosen for the next click. It is static, so switching it affects every instance of
        /// the chart.
        /// </summary>
        public static LineMode DrawingMode { get; set; }
        /// <summary>
        /// Date GetKeyValue gives to a point whose x lies past the last bar in Times, so a click
        /// beyond the data still yields a model with a date.
        /// </summary>
        public static DateTime Current = DateTime.Now;
        /// <summary>
        /// Bar times, index-aligned with StockList: index i here is row i there. IndexOf on this
        /// list turns a stored date back into a bar index, so dates stored in models must match
        /// entries exactly to be found.
        /// </summary>
        public static List<DateTime> Times { get; }=new List<DateTime>();
        public static List<Stock> StockList { get; } = new List<Stock>();
        /// <summary>
        /// Minutes between bars, which GetPoint uses to turn a time gap into a bar count. Each pass
        /// of the loop measures the first two entries, so the result is that gap when it is below
        /// 999, 999 otherwise, and 999 when Times holds fewer than two entries. Five-minute bars
        /// give 5.
        /// </summary>
        private int TimeRange 
        { 
            get 
            { 
                int min = 999;
                for (int i = 1; i < Times.Count(); i++)
                {
                    if (i > 3)
                    {
                        return min;
                    }
                    var span = (int)(Times[1] - Times[0]).TotalMinutes;
                    if (span < min)
                    {
                        min = span;
                    }
                }
                return min;
            } 
        }
        /// <summary>
        /// Every drawn tool in draw order. The tool being drawn is the last entry, since mouse down
        /// appends a new model and later clicks add points to Last(). Names are timestamps to the
        /// second, and all lookups by name take the first match.
        /// </summary>
        private List<ThumbModel> DrawingThumbList = new List<ThumbModel>();
        /// <summary>
        /// Number of decimal places used for prices in labels and in the string rounding applied
        /// before order events are raised.
        /// </summary>
        public int prec = 3;

        /// <summary>
        /// One helper per tool, created once and reused for every shape of that kind. Whatever
        /// state a helper keeps between its Create, Patch and Move calls therefore carries over
        /// from the live preview into UpdateThumb's rebuild and from one model to the next.
        /// </summary>
        private TLine line = new TLine();
        private TRadial radial = new TRadial();
        private TSegment segment = new TSegment();
        private THorizontal horizontal = new THorizontal();
        private TVertical vertical = new TVertical();
        private TPolyline polyline = new TPolyline();
        private TRectangle rectangle = new TRectangle();
        private TParallel parallel = new TParallel();
        private TRuler ruler = new TRuler();
        private TCycleLine cycleLine = new TCycleLine();
        private TFibonacci fibonacci = new TFibonacci();
        private TUpAngle upAngle = new TUpAngle();
        private TDowAngel dowAngel = new TDowAngel();
        private TPassage passage = new TPassage();
        private TWave wave = new TWave();
        private TFlyback flyback = new TFlyback();
        private TGanLine ganLine = new TGanLine();
        private TResistance resistance = new TResistance();
        private TPlaceOrder placeOrder=new TPlaceOrder();
        private TSemicircle semicircle = new TSemicircle();
        private TArc arc=new TArc();
        /// <summary>
        /// False while a tool is between its first and its last click. It is static, so all
        /// instances share it. Mouse move stretches shapes only while it is false, and UpdateThumb
        /// returns without redrawing until it is true again, which keeps the live shapes from being
        /// wiped mid-draw.
        /// </summary>
        private static bool DrawingFinishFlag = true;
        /// <summary>
        /// Child index in CanvasChart where the current tool's first shape was added. Flyback,
        /// Semicircle and CycleLine read their first shape from this index and test Count ==
        /// CurrentCount + 1 so their second shape is added only once.
        /// </summary>
        public static int CurrentCount = 0;

        /// <summary>
        /// Raised with a PlaceOrder describing an order line: OpType 1 when a new line is placed, 2
        /// when one is dragged or edited, and 3 from the delete paths.
        /// </summary>
        public event Action<PlaceOrder> OnPlanceOrderChange;

        /// <summary>
        /// Serializes UpdateThumb's clear-and-rebuild of CanvasChart, so two rebuilds cannot
        /// interleave their child additions.
        /// </summary>
        private readonly object locker = new object();
        /// <summary>
        /// Distance in pixels from each side at which UpdateThumb places the first and last handle
        /// of a selected order line.
        /// </summary>
        private int PlaceOrderLoft = 114;
        //粒子
        public Dictionary<string, List<Point>> PalettesPoint { get; set; }
        /// <summary>
        /// PalettesPoint and this dictionary map a colour string to the points of one curve.
        /// DrawPath and DrawPathLast parse each key as a colour and skip curves with fewer than
        /// three points.
        /// </summary>
        public Dictionary<string, List<Point>> PalettesPointLast { get; set; }
        #region 线
        /// <summary>
        /// Candle and indicator segments filled by callers and painted by DrawTestChart. The A and
        /// B lists take the positive and negative line colours, B1 the doji colour, E and F the two
        /// MACD colours and G the trend volume colour.
        /// </summary>
        public List<XLine> lineListA = new List<XLine>();
        public List<XLine> lineListB = new List<XLine>();
        public List<XLine> lineListB1 = new List<XLine>();
        public List<XLine> lineListE = new List<XLine>();
        public List<XLine> lineListF = new List<XLine>();
        public List<XLine> lineListG = new List<XLine>();
        #endregion

        #region 文字
        /// <summary>
        /// Labels painted by DrawTestChart in white at each item's X1, Y1.
        /// </summary>
        public List<XText> textListA = new List<XText>();
        #endregion

        #region 矩形
        /// <summary>
        /// Rectangles for DrawTestChart: A is hollow in the positive line colour, B filled in the
        /// negative line colour, B1 hollow in the doji colour, C hollow in the positive volume
        /// colour, D filled in the negative volume colour, E and F filled in the MACD colours, and
        /// G filled in the trend volume colour.
        /// </summary>
        public List<Rect> rectListA = new List<Rect>();
        public List<Rect> rectListB = new List<Rect>();
        public List<Rect> rectListB1 = new List<Rect>();
        public List<Rect> rectListC = new List<Rect>();
        public List<Rect> rectListD = new List<Rect>();
        public List<Rect> rectListE = new List<Rect>();
        public List<Rect> rectListF = new List<Rect>();
        public List<Rect> rectListG = new List<Rect>();
        #endregion

        #region
        /// <summary>
        /// Same layout and colours as the lists above, painted by DrawTestChartLast into
        /// TestChartLast instead of TestChart.
        /// </summary>
        public List<XLine> lineListALast = new List<XLine>();
        public List<XLine> lineListBLast = new List<XLine>();
        public List<XLine> lineListB1Last = new List<XLine>();
        public List<XLine> lineListELast = new List<XLine>();
        public List<XLine> lineListFLast = new List<XLine>();
        public List<XLine> lineListGLast = new List<XLine>();
        public List<Rect> rectListALast = new List<Rect>();
        public List<Rect> rectListBLast = new List<Rect>();
        public List<Rect> rectListB1Last = new List<Rect>();
        public List<Rect> rectListCLast = new List<Rect>();
        public List<Rect> rectListDLast = new List<Rect>();
        public List<Rect> rectListELast = new List<Rect>();
        public List<Rect> rectListFLast = new List<Rect>();
        public List<Rect> rectListGLast = new List<Rect>();
        public List<XText> textListALast = new List<XText>();
        #endregion

        /// <summary>
        /// Visuals currently hosted in TestChart and TestChartLast. Each redraw removes the old
        /// visual from its host and adds a new one, so these fields must keep pointing at what the
        /// host holds.
        /// </summary>
        DrawingVisual curvePathVisual = new DrawingVisual();
        DrawingVisual curvePathVisualLast = new DrawingVisual();
        DrawingVisual visual = new DrawingVisual();
        DrawingVisual visualLast = new DrawingVisual();
        private Brush drawingBrush = Brushes.AliceBlue;

        private Brush selectedDrawingBrush = Brushes.LightGoldenrodYellow;

        private Pen drawingPen = new Pen(Brushes.SteelBlue, 3);

        // the square size
        private Size squareSize = new Size(30, 30);

        /// <summary>
        /// Range dialog shown after a wide enough selection. Its button click arrives in
        /// Dialog_OnRangeSelectClick as "Zoom" or "Analyse".
        /// </summary>
        RangeSelect dialog = new RangeSelect(0, 0);
        private Brush selectionSquareBrush = Brushes.Transparent;
        /// <summary>
        /// Pen and transparent fill of the rubber-band square drawn by DrawSelectionSquare.
        /// </summary>
        private Pen selectionSquarePen = new Pen(Brushes.White, 2);
        /// <summary>
        /// Subscribes to resizes and to the range dialog once; both handlers live as long as the
        /// control.
        /// </summary>
        public ThumbChart()
        {
            InitializeComponent();
            this.SizeChanged += ThumbChart_SizeChanged;
            dialog.OnRangeSelectClick += Dialog_OnRangeSelectClick;
        }

        /// <summary>
        /// Raised for a zoom on the selected range with the number of bars left of it and right of
        /// it. With 200 times and a selection from bar 50 to bar 80 it carries (50, 119).
        /// </summary>
        public event Action<Tuple<int, int>> OnRangeZoom;
        /// <summary>
        /// Passes the new size to the helpers listed here, then rebuilds all shapes so their pixel
        /// positions follow the new PartWidth and height.
        /// </summary>
        private void ThumbChart_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            line.MaxSize = e.NewSize;
            radial.MaxSize = e.NewSize;
            parallel.MaxSize = e.NewSize;
            passage.MaxSize = e.NewSize;
            wave.MaxSize = e.NewSize;
            ganLine.MaxSize = e.NewSize;
            resistance.MaxSize = e.NewSize;
            cycleLine.MaxSize = e.NewSize;
            fibonacci.MaxSize = e.NewSize;

            UpdateThumb();
        }
        /// <summary>
        /// Works in two modes. While a tool is unfinished it stretches the newest shapes to the
        /// cursor and updates their live labels. Otherwise, with the left button held, it either
        /// grows the range-selection square or redraws a selected tool whose handle is being
        /// dragged.
        /// </summary>
        private void Grid_MouseMove(object sender, MouseEventArgs e)
        {

            Console.WriteLine("Grid_MouseMove");
            // Position relative to the control, the same frame used by GetKeyValue and by the
            // helpers' shapes.
            Point p = e.GetPosition(this);
            // Cursor as bar time, offset within the bar and price, used by the live labels below.
            PointModel model = GetKeyValue(p);

            if (!DrawingFinishFlag)
            {
                // The shape being drawn is expected as the last child, which is why mouse down
                // adds a tool's labels before its shape.
                if (CanvasChart.Children.Count > 0)
                {

                    var last = CanvasChart.Children[CanvasChart.Children.Count - 1] as Shape;

                    if (last != null)
                    {
                        switch (DrawingMode)
                        {
                            case LineMode.None:
                            break;
                            // Single-shape tools only need Move, which stretches the shape created
                            // on mouse down from its anchor to the cursor.
                            case LineMode.Arc:
                                arc.Move(last, p);
                                break;
                            case LineMode.GanLine:
                                ganLine.Move(last, p);
                                break;
                            case LineMode.Resistance:

                                resistance.Move(last, p);
                                break;
                            // Builds two shapes. The first, added on mouse down at CurrentCount,
                            // covers the span from the start bar to the cursor bar. The second,
                            // created on the first move, runs from the cursor bar to the right
                            // edge.
                            case LineMode.Flyback:
                                var lastAB = CanvasChart.Children[CurrentCount] as Shape;
                                Shape lastBC = null;
                                // Count == CurrentCount + 1 means only the first shape exists so
                                // far, so the continuation shape is created once and then reused
                                // on later moves.
                                if (CanvasChart.Children.Count == CurrentCount + 1)
                                {
                                    lastBC = flyback.Create(p, true);
                                    CanvasChart.Children.Add(lastBC);
                                }
                                else
                                {
                                    lastBC = last;
                                }



                                Point top = new Point();
                                Point bottom = new Point();
                                Point minp = new Point();
                                Point mindown = new Point();
                                Point maxp = new Point();
                                Point maxdown = new Point();
                                Point maxup = new Point();

                                Point cur = new Point();
                                Point curUP = new Point();
                                // Least-squares line through the closes from the start bar to the
                                // cursor bar, returned as pixel slope and intercept. It is null
                                // when either date is missing from Times, and the break then
                                // leaves both shapes as they were.
                                var itemba = Getba(flyback.StartDate, model.Date);
                                if (itemba == null)
                                {
                                    break;
                                }
                                // Offset 0.5 puts the end at the middle of its bar, and its y is
                                // then read off the fitted line rather than from a price.
                                PointModel modelstart = new PointModel() { Date = flyback.StartDate, Offset = 0.5 };
                                bottom = GetPointX(modelstart);
                                bottom.Y = itemba.Item1 * bottom.X + itemba.Item2;

                                PointModel modelcurr = new PointModel() { Date = model.Date, Offset = 0.5 };
                                top = GetPointX(modelcurr);
                                top.Y = itemba.Item1 * top.X + itemba.Item2;

                                // The same fitted line, extended to the right edge of the control.
                                cur.X = ActualWidth;
                                cur.Y = itemba.Item1 * cur.X + itemba.Item2;

                                //获取最高值
                                var maxitem = GetMax(flyback.StartDate, model.Date);
                                // Highest high between the two bars. mtop is how far above the
                                // fitted line that high sits in pixels, so subtracting it from the
                                // line's y lifts the bottom, top and right-edge points into a
                                // parallel line through the high. With the line at y 200 under the
                                // high and the high at y 150, mtop is 50.
                                PointModel modelhigh = new PointModel() { Date = maxitem.Date, Offset = 0.5 };
                                modelhigh.Value = maxitem.High;

                                Point midp = GetPoint(modelhigh);
                                var mtop = itemba.Item1 * midp.X + itemba.Item2 - midp.Y;
                                maxdown = new Point();
                                maxdown.X = bottom.X;
                                maxdown.Y = bottom.Y - mtop;

                                maxup = new Point();
                                maxup.X = top.X;
                                maxup.Y = top.Y - mtop;

                                maxp.X = ActualWidth;
                                maxp.Y = cur.Y - mtop;


                                // Same construction with the lowest low. mtopLow is negative when
                                // the low sits below the line, so subtracting it moves these
                                // points down.
                                var minitem = GetMin(flyback.StartDate, model.Date);
                                PointModel modelow = new PointModel();
                                modelow.Date = minitem.Date; modelow.Offset = 0.5; modelow.Value = minitem.Low;
                                Point midLo = GetPoint(modelow);
                                var mtopLow = itemba.Item1 * midLo.X + itemba.Item2 - midLo.Y;

                                minp = new Point();
                                minp.X = bottom.X;
                                minp.Y = bottom.Y - mtopLow;

                                mindown = new Point();
                                mindown.X = top.X;
                                mindown.Y = top.Y - mtopLow;

                                curUP.X = ActualWidth;
                                curUP.Y = cur.Y - mtopLow;


                                // The first shape gets the span up to the cursor and the second
                                // the span to the right edge, each with points for the fitted
                                // line, the low line and the high line.
                                flyback.Move(lastAB, bottom, top, minp, mindown, maxdown, maxup);
                                flyback.Move(lastBC, top, cur, mindown, curUP, maxup, maxp);
                                // Keeps the flyback in progress; the next click adds its second
                                // point and ends it.
                                DrawingFinishFlag = false;
                                break;

                            case LineMode.Wave:
                                // After the second click, the seven projection labels follow the
                                // cursor. Each level is (second price - first price) * ratio +
                                // cursor price; with 10 and 12 in the first two labels and the
                                // cursor at 11, the 38.20% label reads 11.7640.
                                if (wave.DrawStep == 2)
                                {
                                    // The first two prices are read back from label text written
                                    // with F4, so parsing depends on the same current culture that
                                    // formatted it.
                                    var preInit = double.Parse((wave.TextThumbList[0]).textMsg.Text);
                                    var preCurrent = double.Parse((wave.TextThumbList[1]).textMsg.Text);
                                    var end = model.Value;

                                    var span = preCurrent - preInit;
                                    wave.TextThumbList[2].textMsg.Text = "0.00%     " + (span * 0.0000 + end).ToString("F4");
                                    wave.TextThumbList[3].textMsg.Text = "38.20%     " + (span * 0.3820 + end).ToString("F4");
                                    wave.TextThumbList[4].textMsg.Text = "61.80%     " + (span * 0.6180 + end).ToString("F4");
                                    wave.TextThumbList[5].textMsg.Text = "100.00%     " + (span * 1.0000 + end).ToString("F4");
                                    wave.TextThumbList[6].textMsg.Text = "138.20%     " + (span * 1.3820 + end).ToString("F4");
                                    wave.TextThumbList[7].textMsg.Text = "161.80%     " + (span * 1.6180 + end).ToString("F4");
                                    wave.TextThumbList[8].textMsg.Text = "200.00%     " + (span * 2.0000 + end).ToString("F4");
                                }

                                wave.Move(last, p);
                                break;
                            case LineMode.UpAngle:
                                upAngle.Move(last, p);
                                break;
                            case LineMode.DowAngle:
                                dowAngel.Move(last, p);
                                break;
                            case LineMode.Line:
                                line.Move(last, p);
                                break;
                            case LineMode.Radial:
                                radial.Move(last, p);
                                break;
                            case LineMode.Segment:
                                segment.Move(last, p);
                                break;
                            case LineMode.Semicircle:
                                // The first semicircle shape sits at CurrentCount and gets
                                // MoveLine. A second shape is made through the flyback helper on
                                // the first move, and both follow the cursor after that.
                                var width = CanvasChart.Children[CurrentCount] as Shape;
                                Shape HW = null;
                                if (CanvasChart.Children.Count == CurrentCount + 1)
                                {
                                    HW = flyback.Create(p, false);
                                    CanvasChart.Children.Add(HW);
                                }
                                else
                                {
                                    HW = last;
                                }
                                // The first shape and the second shape get separate updates:
                                // MoveLine for the one at CurrentCount, Move for the added one.
                                semicircle.MoveLine(width, p);
                                semicircle.Move(HW,p);
                                break;
                            case LineMode.Horizontal:
                                horizontal.Move(last, p);
                                break;
                            case LineMode.Vertical:
                                vertical.Move(last, p);
                                break;
                            case LineMode.Polyline:
                                polyline.Move(last, p);
                                break;
                            case LineMode.Rectangle:
                                rectangle.Move(last, p);
                                break;
                            case LineMode.Parallel:
                                parallel.Move(last, p);
                                break;
                            case LineMode.Passage:
                                passage.Move(last, p);
                                break;
                            case LineMode.Ruler:
                                // Distance is the horizontal gap in bars, rounded up. Change and
                                // percent are measured from the left end: a start of 100 with the
                                // cursor to the right at 105 gives 5 and 5.00%. With the cursor
                                // left of ruler.X1 at 95, it gives 5 and 5.26%, because the
                                // percent is then taken against the cursor's 95.
                                double val = model.Value - ruler.value1;
                                double val1 = (model.Value - ruler.value1) / ruler.value1 * 100;
                                if (ruler.X1 > p.X)
                                {
                                    val = ruler.value1 - model.Value;
                                    val1 = (ruler.value1 - model.Value) / model.Value * 100;
                                }
                                (ruler.TextThumbList[0]).textMsg.Text = string.Format("距离:{0}", Math.Ceiling(Math.Abs(ruler.StartX - p.X) / PartWidth));
                                (ruler.TextThumbList[1]).textMsg.Text = "涨跌:" + val.ToString("F4");
                                (ruler.TextThumbList[2]).textMsg.Text = "涨幅:" + val1.ToString("F2") + "%";


                                ruler.Move(last, p);
                                break;
                            case LineMode.CycleLine:
                                // Moves closer than TCycleLine.MinX to the first line are ignored.
                                // The return also skips the SelectFlag reset at the end of this
                                // handler.
                                var locat = p.X - cycleLine.x1;
                                if (Math.Abs(locat) < TCycleLine.MinX)
                                {
                                    return;
                                }
                                // The second line is created on the first move that is far enough
                                // away, then reused on later moves.
                                if (CanvasChart.Children.Count == CurrentCount + 1)
                                {
                                    cycleLine.Patch(p);
                                    last = cycleLine.Create(p, true);
                                    CanvasChart.Children.Add(last);

                                }
                                // How many times the gap fits toward the edge it points at. A
                                // first line at 100, the cursor at 150 and width 600 give 450 / 50
                                // = 9... measured from x1 as (600 - 100) / 50 = 10 to the right; a
                                // cursor at 50 gives -100 / -50 = 2 toward the left edge.
                                double value = (ActualWidth - cycleLine.x1) / locat;
                                if (locat < 0)
                                {
                                    value = -cycleLine.x1 / locat;
                                }
                                cycleLine.Move(last, p, locat, value);
                                break;
                            case LineMode.PlaceOrder:
                                // Label text built from UpDown and IsAction, followed by the lot
                                // count and the cursor price at prec decimals. Combinations other
                                // than 0 and 1 leave the type blank.
                                string placeType = "";

                                if (UpDown == 0)
                                {
                                    if (IsAction == 0)
                                    {
                                        placeType = "买开";
                                    }
                                    else if (IsAction == 1)
                                    {
                                        placeType = "买平";
                                    }
                                }
                                if (UpDown == 1)
                                {
                                    if (IsAction == 0)
                                    {
                                        placeType = "卖开";
                                    }
                                    else if (IsAction == 1)
                                    {
                                        placeType = "卖平";
                                    }
                                }
                                (placeOrder.TextThumbList[0]).textMsg.Content = "画 " + placeType + " " + BoardLogCount + "手 " + model.Value.ToString($"F{prec}");
                                // Moves the order line, the last child, to the cursor height.
                                placeOrder.Move(last, p);
                                break;
                            default:
                                break;
                        }
                    }

                    // A GoodThumb or EPThumb band keeps its top at the first click and takes the
                    // absolute distance to the cursor as its height, so dragging above the start
                    // still gives a positive height.
                    var lastEP = CanvasChart.Children[CanvasChart.Children.Count - 1] as GoodThumb;

                    if (lastEP != null)
                    {
                        if (DrawingMode == LineMode.Golden)
                        {
                            var value_one = Canvas.GetTop(lastEP);
                            if (p.Y - value_one > 0)
                            {
                                lastEP.Height = p.Y - value_one;
                            }
                            else
                            {
                                lastEP.Height = (p.Y - value_one) * -1;
                            }

                            // Price at the band's top and price at the cursor. Each label sits a
                            // fixed fraction of the way from the cursor price toward the top
                            // price. With MaxValue 110, MinValue 90, height 200, top 50 and cursor
                            // 150, the prices are 105 and 95, and at prec 3 the first label reads
                            // 96.910.
                            var value_two = (MaxValue) - (value_one / this.ActualHeight) * (MaxValue - MinValue);
                            var value_three = (MaxValue) - (p.Y / this.ActualHeight) * (MaxValue - MinValue);

                            lastEP.Block1.Text = (value_three + (value_two - value_three) * (0.191)).ToString($"F{prec}");
                            lastEP.Block2.Text = (value_three + (value_two - value_three) * (0.382)).ToString($"F{prec}");
                            lastEP.Block3.Text = (value_three + (value_two - value_three) * (0.500)).ToString($"F{prec}");
                            lastEP.Block4.Text = (value_three + (value_two - value_three) * (0.618)).ToString($"F{prec}");
                            lastEP.Block5.Text = (value_three + (value_two - value_three) * (0.809)).ToString($"F{prec}");
                        }
                    }
                    else
                    {
                        // Tried only when the last child is not a GoodThumb. It uses the same band
                        // logic at the quarter, half and three-quarter fractions.
                        var lastRatio = CanvasChart.Children[CanvasChart.Children.Count - 1] as EPThumb;
                        if (lastRatio != null && DrawingMode == LineMode.Ratio)
                        {
                            var value_one = Canvas.GetTop(lastRatio);
                            if (p.Y - value_one > 0)
                            {
                                lastRatio.Height = p.Y - value_one;
                            }
                            else
                            {
                                lastRatio.Height = (p.Y - value_one) * -1;
                            }

                            var value_two = (MaxValue) - (value_one / this.ActualHeight) * (MaxValue - MinValue);
                            var value_three = (MaxValue) - (p.Y / this.ActualHeight) * (MaxValue - MinValue);

                            lastRatio.Block1.Text = (value_three + (value_two - value_three) * (0.25)).ToString($"F{prec}");
                            lastRatio.Block2.Text = (value_three + (value_two - value_three) * (0.50)).ToString($"F{prec}");
                            lastRatio.Block3.Text = (value_three + (value_two - value_three) * (0.75)).ToString($"F{prec}");
                        }
                    }


                }
            }
            else
            {
                // With no tool in progress, a held left button either grows the range square or,
                // when a tool is selected, redraws so its shapes follow a handle drag.
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    if (ShowRangeSelect && isMultiSelecting)
                    {

                        Point currentPoint = e.GetPosition(drawingSurface);
                        Console.WriteLine($"Grid_MouseMove X = {currentPoint.X}");

                        DrawSelectionSquare(selectionSquareTopLeft, currentPoint);

                        // The selection counts only once it is wider than four bars, which is 32
                        // pixels at PartWidth 8. Mouse up opens the range dialog only while this
                        // flag is set.
                        if (Math.Abs(currentPoint.X - selectionSquareTopLeft.X) > PartWidth * 4)
                        {
                            SelectFlag = true;
                        }
                        else
                        {
                            SelectFlag = false;
                        }
                    }
                    else
                    {
                        // Redraws while a selected tool exists, so shapes keep up with its handles
                        // as they move.
                        if (DrawingThumbList.Where(m => m.Name == _selectName).Count() > 0)
                        {
                            UpdateThumb();
                        }
                    }

                }
            }

            // Clears the flag whenever the button is up, so mouse up only sees a width measured
            // during the current press.
            if (e.LeftButton == MouseButtonState.Released)
            {
                SelectFlag = false;
            }
        }

        /// <summary>
        /// Returns the row with the highest High from start to end inclusive. Dates missing from
        /// Times map to the last index. When end comes before start, or no High exceeds 0, row 0 is
        /// returned.
        /// </summary>
        private Stock GetMax(DateTime start, DateTime end)
        {
            int n = 0;
            double tmp = 0d;
            int startIndex = Times.IndexOf(start);
            int endIndex = Times.IndexOf(end);
            if (startIndex < 0)
            {
                startIndex = Times.Count - 1;
            }
            if (endIndex < 0)
            {
                endIndex = Times.Count - 1;
            }
            for (int i = startIndex; i <= endIndex; i++)
            {
                if (tmp < StockList[i].High)
                {
                    tmp = StockList[i].High;
                    n = i;
                }
            }
            return StockList[n];
        }

        /// <summary>
        /// Returns the row with the lowest Low from start to end inclusive. Dates are not remapped
        /// here, so both must be in Times. The callers in this class reach it only after Getba
        /// returned non-null for the same two dates.
        /// </summary>
        private Stock GetMin(DateTime start, DateTime end)
        {
            int n = 0;
            double tmp = int.MaxValue;
            int startIndex = Times.IndexOf(start);
            int endIndex = Times.IndexOf(end);
            for (int i = startIndex; i <= endIndex; i++)
            {
                if (tmp > StockList[i].Low)
                {
                    tmp = StockList[i].Low;
                    n = i;
                }
            }
            return StockList[n];
        }
        /// <summary>
        /// Fits a straight line through the close prices from start to end, drawn as screen points
        /// at each bar's centre, and returns (slope, intercept) in pixels so that y = slope * x +
        /// intercept. Returns null when either date is missing. Closes drawn at y 10, 20, 30 with x
        /// 4, 12, 20 give means 12 and 20, sums 160 and 128, slope 1.25 and intercept 5.
        /// </summary>
        private Tuple<double, double> Getba(DateTime start, DateTime end)
        {
            double a = 0d;
            double b = 0d;
            double sum1 = 0d;
            double sum2 = 0d;
            // x starts at the centre of the start bar, counted from index 0 of Times.
            double x = Times.IndexOf(start) * PartWidth + 0.5 * PartWidth;
            int startIndex = Times.IndexOf(start);
            int endIndex = Times.IndexOf(end); ;
            if (startIndex < 0 || endIndex < 0)
            {
                return null;
            }
            double X = 0;
            double Y = 0;
            double y = 0;
            double xx = x;
            // First pass: accumulates x and y so the means can be taken below.
            for (int i = startIndex; i <= endIndex; i++)
            {
                // Close price to pixel y, with the same scale that GetPoint uses.
                y = (MaxValue - StockList[i].Close) / (MaxValue - MinValue) * ActualHeight;
                X += xx;
                Y += y;
                xx += PartWidth;
            }
            xx = x;
            X = X / (endIndex - startIndex + 1);
            Y = Y / (endIndex - startIndex + 1);
            // Second pass: covariance and variance sums about those means, giving slope = sum1 /
            // sum2.
            for (int i = startIndex; i <= endIndex; i++)
            {
                y = (MaxValue - StockList[i].Close) / (MaxValue - MinValue) * ActualHeight;
                sum1 += (xx - X) * (y - Y);
                sum2 += (xx - X) * (xx - X);
                xx += PartWidth;
            }
            a = sum1 / sum2;
            b = Y - X * a;

            return Tuple.Create(a, b);
        }
        /// <summary>
        /// Lot count, open/close flag and direction for new order lines. UpDown 0 or 1 together
        /// with IsAction 0 or 1 choose the label text, and all three are copied into the model's
        /// Dic and into the order event.
        /// </summary>
        public int BoardLogCount { get; set; }

        public int IsAction { get; set; }

        public int UpDown { get; set; }

        /// <summary>
        /// Starts placing an order line without a first click. It switches to PlaceOrder mode, adds
        /// the label and a line, and leaves DrawingFinishFlag false, so mouse moves drag the line
        /// and the next left click fixes its price.
        /// </summary>
        public void AddPlaceOrder()
        {
            DrawingMode = LineMode.PlaceOrder;

            Point p = Mouse.GetPosition(this);
            this.PointToScreen(p);
            var model=GetKeyValue(p);


            DrawingFinishFlag = false;


            string placeType = "";

            if (UpDown == 0)
            {
                if (IsAction == 0)
                {
                    placeType = "买开";
                }
                else if (IsAction == 1)
                {
                    placeType = "买平";
                }
            }
            if (UpDown == 1)
            {
                if (IsAction == 0)
                {
                    placeType = "卖开";
                }
                else if (IsAction == 1)
                {
                    placeType = "卖平";
                }
            }

            // The label is added before the line shape, so the line is the last child that
            // Grid_MouseMove moves.
            placeOrder.TextThumbList[0].textMsg.Content = "画 " + placeType + " " + BoardLogCount + "手 " + model.Value.ToString($"F{prec}");
            CanvasChart.Children.Add(placeOrder.TextThumbList[0]);
            // The line starts at y 300; the first mouse move puts it under the cursor.
            CanvasChart.Children.Add(placeOrder.Create(new System.Windows.Point(ActualWidth, 300), false));

            
            DrawingFinishFlag = false;

            // MomentFlag keeps this model out of SaveThumb's file and lets it survive
            // DeleteAllThumb. Dic keeps the settings as strings, which the edit and drag-complete
            // paths parse back with int.Parse.
            var placeModel = new ThumbModel { Mode = LineMode.PlaceOrder, Name = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"), Points = new List<PointModel> { GetKeyValue(p) } };
            placeModel.MomentFlag = true;
            placeModel.Dic = new Dictionary<string, string>();
            placeModel.Dic.Add("BoardLogCount",BoardLogCount.ToString());
            placeModel.Dic.Add("IsAction", IsAction.ToString());
            placeModel.Dic.Add("UpDown", UpDown.ToString());
            DrawingThumbList.Add(placeModel);

        }

        /// <summary>
        /// The first click of a tool creates its model and first shape. While DrawingFinishFlag is
        /// false, later clicks add points until the tool's point count is reached. In None mode a
        /// click either selects a tool under the mouse and builds its handles, or starts a range
        /// selection.
        /// </summary>
        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Console.WriteLine("Grid_MouseLeftButtonDown");
         
            SelectFlag = false;
            // Hides any open range dialog and removes the previous selection square. Failures
            // here, such as no square existing yet, are ignored.
            try
            {
                dialog.Hide();
                drawingSurface.DeleteVisual(selectionSquare);

            }
            catch
            {

            }
            Point start = e.GetPosition(drawingSurface);
            this.selectionSquareTopLeft = start;
            Console.WriteLine($"Grid_MouseLeftButtonDown X = {start.X}");

            // The second press of a double click returns early, so it neither adds a point nor
            // starts a tool.
            if (e.ClickCount > 1)
            {   //double click
                return;
            }
            RangeSelectFlag = true;
            is_controled = true;

            Point point = e.GetPosition(this);
            PointModel model = GetKeyValue(point);

            if (DrawingFinishFlag)
            {
                // Index the new tool's first shape will take in CanvasChart.
                CurrentCount = CanvasChart.Children.Count;
                switch (DrawingMode)
                {
                    case LineMode.None:
                        // A None-mode click clears the current selection and its handles before
                        // looking for a new one.
                        this.first = point;
                        this._selectName = null;
                        CircelChart.Children.Clear();
                        // Hit test by walking up from the element under the mouse. When several
                        // types match, EPThumb wins over GoodThumb, which wins over a plain shape,
                        // because each later check overwrites name.
                        var shape = GetElementUnderMouse<Shape>();
                        var goodthumb = GetElementUnderMouse<GoodThumb>();
                        var resachtumb = GetElementUnderMouse<EPThumb>();
                        if (shape != null || goodthumb != null || resachtumb != null)
                        {
                            string name = null;
                            if (shape != null)
                            {
                                name = shape.Tag?.ToString();
                            }
                            if (goodthumb != null)
                            {
                                name = goodthumb.Tag?.ToString();
                            }

                            if (resachtumb != null)
                            {
                                name = resachtumb.Tag?.ToString();
                            }

                            // Shapes carry their model's name in Tag, so this finds the model;
                            // when names repeat, the first match wins.
                            var selected = DrawingThumbList.Where(m => m.Name == name);
                            if (selected.Count() > 0)
                            {
                                var mode = selected.First().Mode;
                                var itemSelect = selected.First();
                                _selectName = selected.First().Name;

                                int count = 0;
                                List<Point> SelectPoints = new List<Point>();
                                // Adds one handle per stored point. Each handle's Tag holds its
                                // point index, which the drag handlers write back to.
                                foreach (var item in selected.First().Points)
                                {
                                    var temp = new Thumb(itemSelect.Name) { Tag = count++ };
                                    // Golden and Ratio handles sit on the left edge at the point's
                                    // price, since those bands span the full width.
                                    if (itemSelect.Mode == LineMode.Golden || itemSelect.Mode == LineMode.Ratio)
                                    {
                                        temp.DragDelta += Thumb_DragDelta;
                                        temp.DragCompleted += Thumb_DragCompleted;
                                        var p = GetPointLeft(item);
                                        // Handle positions are gathered here for the extra move
                                        // handle added after the loop.
                                        SelectPoints.Add(new Point(p.X, p.Y));
                                        Canvas.SetTop(temp, p.Y - temp.Height / 2);
                                        Canvas.SetLeft(temp, p.X);
                                        CircelChart.Children.Add(temp);
                                        continue;
                                    }
                                    else if (itemSelect.Mode == LineMode.Horizontal)
                                    {
                                        // Horizontal handles use GetPointY, which puts a point
                                        // whose date left Times at x 0 instead of throwing.
                                        temp.DragDelta += Thumb_DragDelta;
                                        temp.DragCompleted += Thumb_DragCompleted;
                                        var p = GetPointY(item);
                                        SelectPoints.Add(new Point(p.X,p.Y));
                                        Canvas.SetTop(temp, p.Y - temp.Height / 2);
                                        Canvas.SetLeft(temp, p.X);
                                        CircelChart.Children.Add(temp);
                                        continue;
                                    }
                                    else if (itemSelect.Mode == LineMode.PlaceOrder)
                                    {
                                        // Order handles are wired and positioned only when
                                        // AppGlobal.ConfirmFlag is set. Otherwise the handle is
                                        // added unwired at its default position.
                                        if (AppGlobal.ConfirmFlag)
                                        {
                                            temp.DragDelta += Thumb_DragDelta;
                                            temp.DragCompleted += Thumb_DragCompletedPlaceOrder;
                                            var p = GetPointY(item);
                                            SelectPoints.Add(new Point(p.X, p.Y));
                                            Canvas.SetTop(temp, p.Y - temp.Height / 2);
                                            Canvas.SetLeft(temp, 100);
                                        }
                                        CircelChart.Children.Add(temp);
                                       
                                        continue;
                                    }
                                    else if (itemSelect.Mode == LineMode.CycleLine)
                                    {
                                        // Cycle line handles sit at mid height, and only their x
                                        // follows the point.
                                        temp.DragDelta += Thumb_DragDeltaCycleLine;
                                        temp.DragCompleted += Thumb_DragCompleted;
                                        var p = GetPointX(item);
                                        SelectPoints.Add(new Point(p.X, p.Y));
                                        Canvas.SetTop(temp, ActualHeight / 2);
                                        Canvas.SetLeft(temp, p.X - temp.Width / 2);
                                        CircelChart.Children.Add(temp);
                                        continue;
                                    }
                                    else if (itemSelect.Mode == LineMode.Flyback)
                                    {

                                        // Flyback handles sit on the fitted close line at the
                                        // point's x. They are not added to SelectPoints, and no
                                        // move handle is added for flyback below.
                                        temp.DragDelta += Thumb_DragDelta;
                                        temp.DragCompleted += Thumb_DragCompleted;
                                        var itemba = Getba(itemSelect.Points[0].Date, itemSelect.Points[1].Date);
                                        var p = GetPoint(item);
                                        p.Y = itemba.Item1 * p.X + itemba.Item2;

                                        Canvas.SetTop(temp, p.Y - temp.Height / 2);
                                        Canvas.SetLeft(temp, p.X - temp.Width / 2);
                                        CircelChart.Children.Add(temp);
                                        continue;
                                    }
                                    else if(itemSelect.Mode == LineMode.Fibonacci)
                                    {
                                        // Fibonacci handles use the snapping drag handler, which
                                        // keeps them on bar centres.
                                        temp.DragDelta += Thumb_DragDeltaFibonacci;
                                        temp.DragCompleted += Thumb_DragCompleted;
                                        var p = GetPoint(item,selected.First().Points);
                                        SelectPoints.Add(new Point(p.X, p.Y));
                                        Canvas.SetTop(temp, p.Y - temp.Height / 2);
                                        Canvas.SetLeft(temp, p.X - temp.Width / 2);
                                        CircelChart.Children.Add(temp);
                                        continue;
                                    }
                                    // Other tools get a handle centred on the point. The sibling
                                    // list lets GetPoint place a point whose date has left Times.
                                    temp.DragDelta += Thumb_DragDelta;
                                    temp.DragCompleted += Thumb_DragCompleted;
                                    var p1 = GetPoint(item,selected.First().Points);
                                    SelectPoints.Add(new Point(p1.X,p1.Y));
                                    Canvas.SetTop(temp, p1.Y - temp.Height / 2);
                                    Canvas.SetLeft(temp, p1.X - temp.Width / 2);
                                    CircelChart.Children.Add(temp);
                                }
                                
                                // Two-point tools get one more handle at the midpoint of the first
                                // two, with Tag 2. Dragging it moves the whole tool through
                                // Thumb_DragDeltaFree.
                                if (itemSelect.Mode == LineMode.Line || itemSelect.Mode == LineMode.Radial
                                || itemSelect.Mode == LineMode.Segment || itemSelect.Mode == LineMode.Rectangle
                                || itemSelect.Mode == LineMode.Golden || itemSelect.Mode == LineMode.Ratio
                                || itemSelect.Mode == LineMode.Ruler)
                                {
                                    var ggModel = new PointModel();
                                    ggModel.Offset = (itemSelect.Points[0].Offset + itemSelect.Points[1].Offset) / 2;
                                    ggModel.Value = (itemSelect.Points[0].Value + itemSelect.Points[1].Value) / 2;
                                    ggModel.Date = itemSelect.Points[0].Date.AddTicks((itemSelect.Points[1].Date.Ticks - itemSelect.Points[0].Date.Ticks) / 2);
                                    var temp = new Thumb(itemSelect.Name) { Tag = count++ };
                                    temp.DragDelta += Thumb_DragDeltaFree;
                                    temp.DragCompleted += Thumb_DragCompleted;
                                    
                                    Canvas.SetTop(temp, (SelectPoints[0].Y + SelectPoints[1].Y) / 2 - temp.Height / 2);
                                    Canvas.SetLeft(temp, (SelectPoints[0].X + SelectPoints[1].X) / 2 - temp.Width / 2);
                                    CircelChart.Children.Add(temp);
                                }
                                else if(itemSelect.Mode == LineMode.Parallel || itemSelect.Mode == LineMode.Passage || itemSelect.Mode == LineMode.Passage)
                                {
                                    // Parallel and Passage get a handle at the centroid of their
                                    // three handles, with Tag 3, wired to the three-point move
                                    // handler.
                                    var temp = new Thumb(itemSelect.Name) { Tag = count++ };
                                    temp.DragDelta += Thumb_DragDeltaFreeParallel;
                                    temp.DragCompleted += Thumb_DragCompleted;
                                    Canvas.SetTop(temp, (SelectPoints[0].Y + SelectPoints[1].Y + SelectPoints[2].Y) / 3 - temp.Height / 2);
                                    Canvas.SetLeft(temp, (SelectPoints[0].X + SelectPoints[1].X + SelectPoints[2].X) / 3 - temp.Width / 2);
                                    CircelChart.Children.Add(temp);
                                } else if(itemSelect.Mode == LineMode.CycleLine)
                                {
                                    // A cycle line gets a move handle at mid height between its
                                    // two lines.
                                    var temp = new Thumb(itemSelect.Name) { Tag = count++ };
                                    temp.DragDelta += Thumb_DragDeltaFreeCycleLine;
                                    temp.DragCompleted += Thumb_DragCompleted;
                                    Canvas.SetTop(temp, ActualHeight / 2);
                                    Canvas.SetLeft(temp, (SelectPoints[0].X + SelectPoints[1].X) / 2 - temp.Width / 2);
                                    CircelChart.Children.Add(temp);
                                }else if(itemSelect.Mode == LineMode.PlaceOrder)
                                {
                                    // Order lines get two more handles at the same price, so the
                                    // line can be grabbed near its right end or its middle. All of
                                    // these handles move point 0.
                                    var temp = new Thumb(itemSelect.Name) { Tag = count++ };
                                    temp.DragDelta += Thumb_DragDeltaFreePlaceOrder;
                                    temp.DragCompleted += Thumb_DragCompletedPlaceOrder;
                                    var p = GetPointY(itemSelect.Points[0]);
                                    SelectPoints.Add(new Point(p.X, p.Y));
                                    Canvas.SetTop(temp, p.Y - temp.Height / 2);
                                    Canvas.SetLeft(temp, ActualWidth - 100);
                                    CircelChart.Children.Add(temp);


                                    temp = new Thumb(itemSelect.Name) { Tag = count++ };
                                    temp.DragDelta += Thumb_DragDeltaFreePlaceOrder;
                                    temp.DragCompleted += Thumb_DragCompletedPlaceOrder;
                                    p = GetPointY(itemSelect.Points[0]);
                                    SelectPoints.Add(new Point(p.X, p.Y));
                                    Canvas.SetTop(temp, p.Y - temp.Height / 2);
                                    Canvas.SetLeft(temp, ActualWidth / 2);
                                    CircelChart.Children.Add(temp);
                                   
                                }
                            }
                        }
                        else
                        {

                            // A click on empty space starts a range-selection square when range
                            // selection is on.
                            if (ShowRangeSelect)
                            {
                                selectionSquare = new DrawingVisual();

                                drawingSurface.AddVisual(selectionSquare);
                                isMultiSelecting = true;
                            }

                        }

                        break;
                    // Tools that set DrawingFinishFlag to false wait for more clicks. The rest are
                    // finished by this same click further down.
                    case LineMode.GanLine:
                        CanvasChart.Children.Add(ganLine.Create(point, false));
                        DrawingFinishFlag = false;
                        break;
                    case LineMode.Resistance:
                        CanvasChart.Children.Add(resistance.Create(point, false));
                        DrawingFinishFlag = false;
                        break;
                    case LineMode.Flyback:
                        // StartDate fixes the first bar of the fitted line, and the first shape
                        // starts at that bar's high.
                        flyback.StartDate = model.Date;

                        var maxitem = GetMax(model.Date, model.Date);
                        PointModel modelow = new PointModel();
                        modelow.Date = maxitem.Date; modelow.Value = maxitem.High; modelow.Offset = 0.5;
                        Point midp = GetPoint(modelow);
                        CanvasChart.Children.Add(flyback.Create(midp, false));
                        DrawingFinishFlag = false;
                        break;
                    case LineMode.Wave:
                      
                        // The nine labels go in before the shape so the shape stays the last
                        // child. Label 0 holds the first click's price.
                        wave.CreateTextList(9);
                        foreach (var item1 in wave.TextThumbList)
                        {
                            CanvasChart.Children.Add(item1);
                        }
                        wave.TextThumbList[0].textMsg.Text = model.Value.ToString("F4");
                        wave.DrawStep = 1;
                        CanvasChart.Children.Add(wave.Create(point, false));
                        DrawingFinishFlag = false;
                        break;
                    
                    // UpAngle, DowAngle, Horizontal, Vertical, Fibonacci, Up and Down leave
                    // DrawingFinishFlag true, so this one click finishes them.
                    case LineMode.UpAngle:
                        CanvasChart.Children.Add(upAngle.Create(point, false));
                        break;
                    case LineMode.DowAngle:
                        CanvasChart.Children.Add(dowAngel.Create(point, false));
                        break;
                    case LineMode.Line:
                        CanvasChart.Children.Add(line.Create(point, false));
                        DrawingFinishFlag = false;
                        break;
                    case LineMode.Radial:
                        CanvasChart.Children.Add(radial.Create(point, false));
                        DrawingFinishFlag = false;
                        break;
                    case LineMode.Segment:
                        CanvasChart.Children.Add(segment.Create(point, false));
                        DrawingFinishFlag = false;
                        break;

                    case LineMode.Ruler:
                        
                        // The three labels go in before the ruler shape so the shape stays the
                        // last child. value1 is the start price that the live labels measure from.
                        ruler.CreateTextList();
                        (ruler.TextThumbList[0]).textMsg.Text = "0";
                        (ruler.TextThumbList[1]).textMsg.Text = "0";
                        (ruler.TextThumbList[2]).textMsg.Text = "0";
                        ruler.value1 = model.Value;
                        foreach (var item2 in ruler.TextThumbList)
                        {
                            CanvasChart.Children.Add(item2);
                        }
                        CanvasChart.Children.Add(ruler.Create(point, false));
                        DrawingFinishFlag = false;
                        break;
                    case LineMode.Horizontal:
                        // A horizontal line starts at the right edge at the click's height.
                        CanvasChart.Children.Add(horizontal.Create(new Point(ActualWidth, point.Y), false));
                        break;
                    case LineMode.Vertical:
                        CanvasChart.Children.Add(vertical.Create(point, false));
                        break;
                    case LineMode.Polyline:
                        CanvasChart.Children.Add(polyline.Create(point, false));
                        DrawingFinishFlag = false;
                        break;
                    case LineMode.Rectangle:
                        CanvasChart.Children.Add(rectangle.Create(point, false));

                        DrawingFinishFlag = false;
                        break;
                    case LineMode.Parallel:
                        CanvasChart.Children.Add(parallel.Create(point, false));

                        DrawingFinishFlag = false;
                        break;
                    case LineMode.Passage:
                        CanvasChart.Children.Add(passage.Create(point, false));

                        DrawingFinishFlag = false;
                        break;
                    case LineMode.CycleLine:
                        DrawingFinishFlag = false;
                        CurrentCount = CanvasChart.Children.Count;
                        // Clears the helper's second line position before a new cycle line starts.
                        cycleLine.x2 = 0;
                        CanvasChart.Children.Add(cycleLine.Create(point, false));
                        break;
                    // Snaps the anchor to the middle of the clicked bar before the shape is
                    // created.
                    case LineMode.Fibonacci:
                        CurrentCount = CanvasChart.Children.Count;
                        var model1 = GetKeyValue(point);
                        model1.Offset = 0.5;
                        point = GetPoint(model1);
                        CanvasChart.Children.Add(fibonacci.Create(point, false));
                        break;
                    case LineMode.Semicircle:
                       
                        DrawingFinishFlag = false;
                        CurrentCount = CanvasChart.Children.Count;
                        CanvasChart.Children.Add(semicircle.Create(point, true));
                        break;
                    case LineMode.Arc:
                        DrawingFinishFlag = false;
                        CurrentCount = CanvasChart.Children.Count;
                        CanvasChart.Children.Add(arc.Create(point, false));
                        break;
                    case LineMode.Golden:
                        // A full-width band starting at the click, 5 pixels high until the cursor
                        // moves. good_y remembers the start height.
                        GoodThumb lastEP = new GoodThumb() { Width = ActualWidth, Height = 5 };
                        Canvas.SetLeft(lastEP, 6);
                        Canvas.SetTop(lastEP, point.Y);

                        good_y = point.Y;
                        CanvasChart.Children.Add(lastEP);
                        DrawingFinishFlag = false;
                        break;
                    case LineMode.Ratio:
                        EPThumb lastR = new EPThumb() { Width = ActualWidth, Height = 5 };
                        Canvas.SetLeft(lastR, 6);
                        Canvas.SetTop(lastR, point.Y);
                        good_y = point.Y;
                        CanvasChart.Children.Add(lastR);
                        DrawingFinishFlag = false;
                        break;
                    // Arrow images are added here without a Tag. The model appended below is what
                    // UpdateThumb redraws them from, with the Tag set.
                    case LineMode.Up:
                        Image up = new Image()
                        {
                            Width = 12,
                            Height = 12,
                            Stretch = Stretch.Fill,
                            Source = new BitmapImage(new Uri("/Arrow/3-11.png", UriKind.Relative)),
                        };
                        Canvas.SetTop(up, point.Y);
                        Canvas.SetLeft(up, point.X);
                        CanvasChart.Children.Add(up);
                        break;
                    case LineMode.Down:
                        Image dt = new Image()
                        {
                            Width = 12,
                            Height = 12,
                            Stretch = Stretch.Fill,
                            Source = new BitmapImage(new Uri("/Arrow/3-12.png", UriKind.Relative)),
                        };
                        Canvas.SetTop(dt, point.Y);
                        Canvas.SetLeft(dt, point.X);
                        CanvasChart.Children.Add(dt);
                        break;
                    // Removes the first match under the mouse in this order: a shape directly
                    // under it, an image, an EPThumb, a GoodThumb. The first model with the same
                    // name is dropped, then the list is saved and the canvas is rebuilt from it.
                    case LineMode.Eraser:
                        {
                            var resachtumb1 = GetElementUnderMouse<EPThumb>();
                            var goodthumb1 = GetElementUnderMouse<GoodThumb>();

                            // Mouse.DirectlyOver gives the innermost element, unlike the tree
                            // walks above, so a shape wins only when it is hit directly.
                            var resachtumHitb2 = Mouse.DirectlyOver as Shape;
                            if (resachtumHitb2 != null)
                            {
                                CanvasChart.Children.Remove(resachtumHitb2);
                                var selectedItems = DrawingThumbList.Where(m => m.Name == resachtumHitb2.Tag?.ToString());
                                if (selectedItems.Count() > 0)
                                {
                                    DrawingThumbList.Remove(selectedItems.First());
                                }
                            }
                            else
                            {
                                var resachtumHitb3 = Mouse.DirectlyOver as Image;
                                if (resachtumHitb3 != null)
                                {
                                    CanvasChart.Children.Remove(resachtumHitb3);
                                    var selectedItems = DrawingThumbList.Where(m => m.Name == resachtumHitb3.Tag?.ToString());
                                    if (selectedItems.Count() > 0)
                                    {
                                        DrawingThumbList.Remove(selectedItems.First());
                                    }
                                }
                                else if (resachtumb1 != null)
                                {
                                    CanvasChart.Children.Remove(resachtumb1);
                                    var selectedItems = DrawingThumbList.Where(m => m.Name == resachtumb1.Tag?.ToString());
                                    if (selectedItems.Count() > 0)
                                    {
                                        DrawingThumbList.Remove(selectedItems.First());
                                    }
                                }
                                else if (goodthumb1 != null)
                                {
                                    CanvasChart.Children.Remove(goodthumb1);


                                    var selectedItems = DrawingThumbList.Where(m => m.Name == goodthumb1.Tag?.ToString());
                                    if (selectedItems.Count() > 0)
                                    {
                                        DrawingThumbList.Remove(selectedItems.First());
                                    }
                                }


                            }
                            // Handles belong to the selection, which erasing clears.
                            CircelChart.Children.Clear();
                            SaveThumb();
                            UpdateThumb();
                        }

                        break;
                }

                // Every mode except None appends a model with the click as its first point, named
                // by the time to the second. This includes Eraser, whose model UpdateThumb's
                // switch skips.
                if (DrawingMode != LineMode.None)
                {
                    DrawingThumbList.Add(new ThumbModel
                    {
                        Mode = DrawingMode,
                        Name = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"),
                        Points = new List<PointModel> { GetKeyValue(point) }
                    });

                }

                // Single-click tools end here: the canvas is redrawn, the file saved and the
                // listener notified.
                if (DrawingFinishFlag)
                {
                    UpdateThumb();
                    SaveThumb();
                    RightButtonClick?.Invoke();
                }
            }
            else
            {
                // Assumes the tool is done. The switch below sets the flag back to false for tools
                // that still need points.
                DrawingFinishFlag = true;

                // An order line keeps one point, so the click replaces it instead of adding one.
                if (DrawingMode == LineMode.PlaceOrder)
                {
                    if(DrawingThumbList.Count>0)
                    {
                        DrawingThumbList.Last().Points[0] = GetKeyValue(point);
                    }
                  
                }
                else if (DrawingThumbList.Count > 0)
                {
                    // The click becomes the next point of the tool being drawn, which is the last
                    // model.
                    DrawingThumbList.Last().Points.Add(GetKeyValue(point));
                }

                switch (DrawingMode)
                {
                    // A wave ends on its third point. The second click also stores its price in
                    // label 1, which the live projection parses.
                    case LineMode.Wave:
                        
                         if (CanvasChart.Children.Count > 0)
                        {

                            if (wave.DrawStep == 1)
                            {
                                wave.TextThumbList[1].textMsg.Text = model.Value.ToString("F4");
                            }
                            var last = CanvasChart.Children[CanvasChart.Children.Count - 1] as Shape;

                            if (last != null)
                            {
                                wave.Patch(point);
                            }
                        }
                        DrawingFinishFlag = DrawingThumbList.Last().Points.Count > 2;
                        break;
                    // A polyline never ends on a left click; the right button ends it in
                    // Grid_MouseRightButtonUp.
                    case LineMode.Polyline:
                        if (CanvasChart.Children.Count > 0)
                        {
                            var last = CanvasChart.Children[CanvasChart.Children.Count - 1] as Shape;
                            if (last != null)
                            {
                                polyline.Patch(last, point);
                            }
                        }

                        DrawingFinishFlag = false;
                        break;
                    // Parallel ends on its third point, as do Passage below and Wave above.
                    case LineMode.Parallel:
                        if (CanvasChart.Children.Count > 0)
                        {
                            var last = CanvasChart.Children[CanvasChart.Children.Count - 1] as Shape;
                            if (last != null)
                            {
                                parallel.Patch(point);
                            }
                        }

                        DrawingFinishFlag = DrawingThumbList.Last().Points.Count > 2;
                        break;
                    case LineMode.Passage:
                        if (CanvasChart.Children.Count > 0)
                        {
                            var last = CanvasChart.Children[CanvasChart.Children.Count - 1] as Shape;
                            if (last != null)
                            {
                                passage.Patch(point);
                            }
                        }

                        DrawingFinishFlag = DrawingThumbList.Last().Points.Count > 2;
                        break;
                    default:
                        break;
                }

                // A placed order line rounds its price to prec decimals through a string, so
                // 12.34567 at prec 3 becomes 12.346. It then raises OpType 1 and returns the mode
                // to None.
                if (DrawingFinishFlag && DrawingMode == LineMode.PlaceOrder)
                {
                    DrawingMode = LineMode.None;

                    model.Value = double.Parse(model.Value.ToString($"F{prec}"));
                    var setting = new PlaceOrder();
                    setting.OpType = 1;
                    setting.BoardLogCount = BoardLogCount;
                    setting.UpDown = UpDown;
                    setting.IsAction = IsAction;
                    setting.SpecifiedNum = model.Value;
                    OnPlanceOrderChange?.Invoke(setting);
                }



                if (DrawingFinishFlag)
                {
                    UpdateThumb();
                    SaveThumb();
                    RightButtonClick?.Invoke();
                }
            }
        }

        /// <summary>
        /// Ends a range selection. When it was wide enough, both x positions become bar indices and
        /// the range dialog opens at the mouse; otherwise the square is discarded.
        /// </summary>
        private void Grid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

            Console.WriteLine("Grid_MouseLeftButtonUp");
            isDragging = false;
            try
            {

                if (ShowRangeSelect && isMultiSelecting && RangeSelectFlag)
                {
                    var currentPoint = e.GetPosition(drawingSurface);
                    // Mouse position in the main window's frame, used to place the dialog.
                    var currentMainPoint = e.GetPosition(Application.Current.MainWindow);
                    if (SelectFlag)
                    {

                        // Bar index under each end, capped at the last index. At PartWidth 8, an x
                        // of 100 gives bar 12 and an x of 260 gives bar 32.
                        startX = (int)Math.Floor(selectionSquareTopLeft.X / PartWidth);

                        if (startX > (Times.Count - 1))
                        {
                            startX = (Times.Count - 1);
                        }
                        endX = (int)Math.Floor(e.GetPosition(drawingSurface).X / PartWidth);
                        if (endX > (Times.Count - 1))
                        {
                            endX = (Times.Count - 1);
                        }
                        // The dialog position is passed as y first, then x.
                        dialog.SetXY(currentMainPoint.Y, currentMainPoint.X);
                        dialog.Show();
                    }
                    else
                    {
                        drawingSurface.DeleteVisual(selectionSquare);
                    }
                }

            }
            catch (Exception)
            {
                // On any failure the square is removed so none is left on screen.
                drawingSurface.DeleteVisual(selectionSquare);
            }

            // Cleared on every release, so only a press followed by this release can open the
            // dialog.
            RangeSelectFlag = false;

        }
        /// <summary>
        /// True from the press that starts a selection square until the dialog acts on it.
        /// </summary>
        private static bool isMultiSelecting = false;
        /// <summary>
        /// Set when the analysis window opens and not reset in this class, so it blocks further
        /// analysis windows while it stays true.
        /// </summary>
        public static bool ShowFlag = false;
        /// <summary>
        /// Bar indices of the selection's two ends, which may be in either order.
        /// </summary>
        private static int startX;
        private static int endX;
        /// <summary>
        /// "Zoom" raises OnRangeZoom with the bar counts left and right of the selection. "Analyse"
        /// opens a modal window over the selected StockList rows. Both clear the selection; ends at
        /// bars 80 and 50 give GetRange(50, 31).
        /// </summary>
        private void Dialog_OnRangeSelectClick(string obj)
        {
            if (obj == "Zoom")
            {
                OnRangeZoom?.Invoke(Tuple.Create(Math.Min(startX, endX), Times.Count - 1 - Math.Max(startX, endX)));
                isMultiSelecting = false;
                drawingSurface.DeleteVisual(selectionSquare);
            }
            else
            {
                if (obj == "Analyse" && !ShowFlag)
                {
                    // Set before the modal window opens; ShowDialog blocks until it closes.
                    ShowFlag = true;

                    new RangeAnalyse(StockList.GetRange(Math.Min(startX, endX), Math.Abs(endX - startX) + 1)) { Prec = prec, Owner = Application.Current.MainWindow, WindowStartupLocation = WindowStartupLocation.CenterOwner }.ShowDialog();
                    isMultiSelecting = false;
                    drawingSurface.DeleteVisual(selectionSquare);
                }
               
            }
        }

        /// <summary>
        /// Rebuilds CanvasChart from DrawingThumbList. It clears the canvas, creates each model's
        /// shapes from its stored points through the pixel maps, then moves the selected model's
        /// handles onto their new positions. It does nothing while a tool is being drawn, and
        /// removeFlag also drops all handles.
        /// </summary>
        public void UpdateThumb(bool removeFlag = false)
        {
            lock (locker)
            {
                if (!DrawingFinishFlag)
                {
                    return;
                }

                // Every shape is recreated from the models, so anything added to CanvasChart
                // outside the models disappears here.
                CanvasChart.Children.Clear();


                if (removeFlag)
                {
                    CircelChart.Children.Clear();
                }
                Shape add = null;

                // A single exception ends the rebuild. Models after the failing one are not drawn
                // in that pass, and the message goes to the console.
                try
                {
                    if (DrawingThumbList != null)
                    {
                        foreach (var thumb in DrawingThumbList)
                        {
                            var mode = thumb.Mode;
                            switch (mode)
                            {
                                // Most tools below are created twice, first with IsHitTest true
                                // and then false. The shapes tagged with the model name are the
                                // ones selection and the eraser can trace back to the model.
                                case LineMode.Arc:
                                    if (thumb.Points.Count > 0)
                                    {
                                        Point start = GetPoint(thumb.Points[0], thumb.Points);
                                        Point end = GetPoint(thumb.Points[1], thumb.Points);
                                        arc.IsHitTest = true;
                                        add = arc.Create(start, false);
                                        add.Tag = thumb.Name;
                                        if (thumb.Points.Count > 1)
                                        {
                                            arc.Move(add, end);
                                        }
                                        CanvasChart.Children.Add(add);
                                        arc.IsHitTest = false;
                                        add = arc.Create(start, false);
                                        add.Tag = thumb.Name;
                                        if (thumb.Points.Count > 1)
                                        {
                                            arc.Move(add, end);
                                        }
                                        CanvasChart.Children.Add(add);
                                    }
                                    break;
                                case LineMode.Resistance:
                                    if (thumb.Points.Count > 0)
                                    {
                                        Point start = GetPoint(thumb.Points[0], thumb.Points);
                                        Point end = GetPoint(thumb.Points[1], thumb.Points);

                                        // An x of 0 comes from GetPoint for a point whose date has
                                        // left Times, and the tool is skipped then. A point
                                        // exactly at the left edge with offset 0 also has x 0.
                                        if (start.X != 0 && end.X != 0)
                                        {
                                            resistance.IsHitTest = true;
                                            add = resistance.Create(start, false);
                                            add.Tag = thumb.Name;
                                            if (thumb.Points.Count > 1)
                                            {
                                                resistance.Move(add, end);
                                            }
                                            CanvasChart.Children.Add(add);
                                            resistance.IsHitTest = false;
                                            add = resistance.Create(start, false);
                                            add.Tag = thumb.Name;
                                            if (thumb.Points.Count > 1)
                                            {
                                                resistance.Move(add, end);
                                            }
                                            CanvasChart.Children.Add(add);
                                        }
                                    }
                                    break;
                                case LineMode.GanLine:
                                    if (thumb.Points.Count > 0)
                                    {

                                        Point start = GetPoint(thumb.Points[0], thumb.Points);
                                        Point end = GetPoint(thumb.Points[1], thumb.Points);

                                        if (start.X != 0 && end.X != 0)
                                        {
                                            ganLine.IsHitTest = true;
                                            add = ganLine.Create(start, false);
                                            add.Tag = thumb.Name;
                                            if (thumb.Points.Count > 1)
                                            {
                                                ganLine.Move(add, end);
                                            }
                                            CanvasChart.Children.Add(add);
                                            ganLine.IsHitTest = false;
                                            add = ganLine.Create(start, false);
                                            add.Tag = thumb.Name;
                                            if (thumb.Points.Count > 1)
                                            {
                                                ganLine.Move(add, end);
                                            }
                                            CanvasChart.Children.Add(add);
                                        }
                                    }
                                    break;
                                case LineMode.Flyback:
                                    // Same construction as the live flyback preview, but from the
                                    // two stored points with their own offsets. The shape pair is
                                    // drawn twice, and only the first shape carries the model
                                    // name.
                                    if (thumb.Points.Count > 0)
                                    {
                                        Point top = new Point();
                                        Point bottom = new Point();
                                        Point minp = new Point();
                                        Point mindown = new Point();
                                        Point maxp = new Point();
                                        Point maxdown = new Point();
                                        Point maxup = new Point();

                                        // The fitted line is null when either stored date has left
                                        // Times, and the flyback is then skipped.
                                        var itemba = Getba(thumb.Points[0].Date, thumb.Points[1].Date);
                                        if(itemba==null)
                                        {
                                            break;
                                        }
                                        bottom = GetPointX(thumb.Points[0]);
                                        bottom.Y = itemba.Item1 * bottom.X + itemba.Item2;

                                        top = GetPointX(thumb.Points[1]);
                                        top.Y = itemba.Item1 * top.X + itemba.Item2;

                                        Point cur = new Point();
                                        cur.X = ActualWidth;
                                        cur.Y = itemba.Item1 * cur.X + itemba.Item2;

                                        //获取最高值
                                        var maxitem = GetMax(thumb.Points[0].Date,thumb.Points[1].Date);
                                        PointModel modelhigh = new PointModel(){ Date=maxitem.Date,Offset=0.5};
                                        modelhigh.Value = maxitem.High;

                                        Point midp = GetPoint(modelhigh);
                                        var mtop = itemba.Item1 * midp.X + itemba.Item2 - midp.Y;
                                        maxdown = new Point();
                                        maxdown.X = bottom.X;
                                        maxdown.Y = bottom.Y - mtop;

                                        maxup = new Point();
                                        maxup.X = top.X;
                                        maxup.Y = top.Y - mtop;

                                        Point curUP = new Point();
                                        maxp.X = ActualWidth;
                                        maxp.Y = cur.Y - mtop;


                                        var minitem = GetMin(thumb.Points[0].Date, thumb.Points[1].Date);
                                        PointModel modelow = new PointModel();
                                        modelow.Date = minitem.Date; modelow.Offset = 0.5; modelow.Value = minitem.Low;
                                        Point midLo = GetPoint(modelow);
                                        var mtopLow = itemba.Item1 * midLo.X + itemba.Item2 - midLo.Y;

                                        minp = new Point();
                                        minp.X = bottom.X;
                                        minp.Y = bottom.Y - mtopLow;

                                        mindown = new Point();
                                        mindown.X = top.X;
                                        mindown.Y = top.Y - mtopLow;

                                     
                                        curUP.X = ActualWidth;
                                        curUP.Y = cur.Y - mtopLow;

                                        flyback.IsHitTest = true;

                                        add = flyback.Create(new Point(), false);
                                        add.Tag = thumb.Name;
                                        CanvasChart.Children.Add(add);
                                        flyback.Move(add, bottom, top, minp, mindown, maxdown, maxup);


                                        Shape w = null;
                                        w = flyback.Create(new Point(), true);
                                        CanvasChart.Children.Add(w);
                                        flyback.Move(w, top, cur, mindown, curUP, maxup, maxp);

                                        flyback.IsHitTest = false;
                                        add = flyback.Create(new Point(), false);
                                        CanvasChart.Children.Add(add);
                                        flyback.Move(add, bottom, top, minp, mindown, maxdown, maxup);

                                        w = null;
                                        w = flyback.Create(new Point(), true);
                                        CanvasChart.Children.Add(w);
                                        flyback.Move(w, top, cur, mindown, curUP, maxup, maxp);
                                    }
                                    break;
                                case LineMode.Wave:
                                    // Needs three points. Labels are rebuilt as plain text: the
                                    // first two prices 15 pixels above their points, and the seven
                                    // levels at the third point's x with y taken from each level's
                                    // price. At MaxValue 110, MinValue 90 and height 200, a level
                                    // of 100 sits at y 85.
                                    if (thumb.Points.Count > 0)
                                    {
                                        double addHeight = 15.0;
                                        Point p1 = GetPointY(thumb.Points[0], null);
                                        Point p2 = GetPointY(thumb.Points[1], null);
                                        Point p3 = GetPointY(thumb.Points[2], null);

                                        if (p1.X != 0 && p2.X != 0 && p3.X != 0)
                                        {
                                            wave.IsHitTest = true;

                                            wave.CreateTextList(9);
                                            add = wave.Create(p1, false);
                                            add.Tag = thumb.Name;
                                            wave.Patch(p2);
                                            wave.Patch(p3);
                                            wave.Move(add, p3);
                                            CanvasChart.Children.Add(add);
                                            wave.IsHitTest = false;
                                            wave.CreateTextList(9);
                                            add = wave.Create(p1, false);
                                            add.Tag = thumb.Name;
                                            wave.Patch(p2);
                                            wave.Patch(p3);
                                            wave.Move(add, p3);
                                            CanvasChart.Children.Add(add);
                                            var textThumb = new TextThumb();
                                            textThumb = new TextThumb();
                                            textThumb.textMsg.Text = thumb.Points[0].Value.ToString("F4");
                                            Canvas.SetLeft(textThumb, p1.X);
                                            Canvas.SetTop(textThumb, p1.Y - addHeight);
                                            CanvasChart.Children.Add(textThumb);

                                            textThumb = new TextThumb();
                                            textThumb.textMsg.Text = thumb.Points[1].Value.ToString("F4");
                                            Canvas.SetLeft(textThumb, p2.X);
                                            Canvas.SetTop(textThumb, p2.Y - addHeight);
                                            CanvasChart.Children.Add(textThumb);

                                            // Same level rule as the live wave: (second price -
                                            // first price) * ratio + third price.
                                            var span = thumb.Points[1].Value - thumb.Points[0].Value;
                                            var end = thumb.Points[2].Value;
                                            var up38 = span * 0.0000 + end;
                                            var up50 = span * 0.3820 + end;
                                            var up62 = span * 0.6180 + end;
                                            var up100 = span * 1.0000 + end;
                                            var up138 = span * 1.3820 + end;
                                            var up162 = span * 1.6180 + end;
                                            var up200 = span * 2.0000 + end;

                                            var up38Top = (MaxValue - up38) / (MaxValue - MinValue) * ActualHeight - addHeight;
                                            var up50Top = (MaxValue - up50) / (MaxValue - MinValue) * ActualHeight - addHeight;
                                            var up62Top = (MaxValue - up62) / (MaxValue - MinValue) * ActualHeight - addHeight;
                                            var up100Top = (MaxValue - up100) / (MaxValue - MinValue) * ActualHeight - addHeight;
                                            var up138Top = (MaxValue - up138) / (MaxValue - MinValue) * ActualHeight - addHeight;
                                            var up162Top = (MaxValue - up162) / (MaxValue - MinValue) * ActualHeight - addHeight;
                                            var up200Top = (MaxValue - up200) / (MaxValue - MinValue) * ActualHeight - addHeight;

                                            textThumb = new TextThumb();
                                            textThumb.textMsg.Text = "0.00%    " + up38.ToString("F4");
                                            Canvas.SetLeft(textThumb, p3.X);
                                            Canvas.SetTop(textThumb, up38Top);
                                            CanvasChart.Children.Add(textThumb);

                                            textThumb = new TextThumb();
                                            textThumb.textMsg.Text = "38.20%    " + up50.ToString("F4");
                                            Canvas.SetLeft(textThumb, p3.X);
                                            Canvas.SetTop(textThumb, up50Top);
                                            CanvasChart.Children.Add(textThumb);

                                            textThumb = new TextThumb();
                                            textThumb.textMsg.Text = "61.80%    " + up62.ToString("F4");
                                            Canvas.SetLeft(textThumb, p3.X);
                                            Canvas.SetTop(textThumb, up62Top);
                                            CanvasChart.Children.Add(textThumb);

                                            textThumb = new TextThumb();
                                            textThumb.textMsg.Text = "100.00%    " + up100.ToString("F4");
                                            Canvas.SetLeft(textThumb, p3.X);
                                            Canvas.SetTop(textThumb, up100Top);
                                            CanvasChart.Children.Add(textThumb);

                                            textThumb = new TextThumb();
                                            textThumb.textMsg.Text = "138.20%    " + up138.ToString("F4");
                                            Canvas.SetLeft(textThumb, p3.X);
                                            Canvas.SetTop(textThumb, up138Top);
                                            CanvasChart.Children.Add(textThumb);

                                            textThumb = new TextThumb();
                                            textThumb.textMsg.Text = "161.80%    " + up162.ToString("F4");
                                            Canvas.SetLeft(textThumb, p3.X);
                                            Canvas.SetTop(textThumb, up162Top);
                                            CanvasChart.Children.Add(textThumb);

                                            textThumb = new TextThumb();
                                            textThumb.textMsg.Text = "200.00%    " + up200.ToString("F4");
                                            Canvas.SetLeft(textThumb, p3.X);
                                            Canvas.SetTop(textThumb, up200Top);
                                            CanvasChart.Children.Add(textThumb);
                                        }
                                    }
                                    break;
                                case LineMode.UpAngle:
                                    if (thumb.Points.Count > 0)
                                    {
                                        // Uses only the first point. If its date maps to x of 0 or
                                        // less, the tool's handles are removed instead of drawing
                                        // it.
                                        Point start = GetPointY(thumb.Points[0], null);
                                        if (start.X <= 0)
                                        {
                                            List<UIElement> elements = new List<UIElement>();
                                            foreach (var item in CircelChart.Children)
                                            {
                                                var temp = item as Thumb;
                                                if (temp != null)
                                                {
                                                    if (temp.OnwerName == thumb.Name)
                                                    {
                                                        elements.Add(temp);
                                                    }
                                                }
                                            }
                                            if (elements.Count > 0)
                                            {
                                                foreach (var item in elements)
                                                {
                                                    CircelChart.Children.Remove(item);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            upAngle.IsHitTest = true;
                                            add = upAngle.Create(start, false);
                                            add.Tag = thumb.Name;
                                            if (thumb.Points.Count > 1)
                                            {
                                                upAngle.Move(add, start);
                                            }
                                            CanvasChart.Children.Add(add);
                                            upAngle.IsHitTest = false;
                                            add = upAngle.Create(start, false);
                                            add.Tag = thumb.Name;
                                            if (thumb.Points.Count > 1)
                                            {
                                                upAngle.Move(add, start);
                                            }
                                            CanvasChart.Children.Add(add);
                                        }
                                    }
                                    break;
                                case LineMode.DowAngle:
                                    if (thumb.Points.Count > 0)
                                    {
                                        Point start = GetPointY(thumb.Points[0], null);
                                        if (start.X <= 0)
                                        {
                                            List<UIElement> elements = new List<UIElement>();
                                            foreach (var item in CircelChart.Children)
                                            {
                                                var temp = item as Thumb;
                                                if (temp != null)
                                                {
                                                    if (temp.OnwerName == thumb.Name)
                                                    {
                                                        elements.Add(temp);
                                                    }
                                                }
                                            }
                                            if (elements.Count > 0)
                                            {
                                                foreach (var item in elements)
                                                {
                                                    CircelChart.Children.Remove(item);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            dowAngel.IsHitTest = true;
                                            add = dowAngel.Create(start, false);
                                            add.Tag = thumb.Name;
                                            CanvasChart.Children.Add(add);
                                            dowAngel.IsHitTest = false;
                                            add = dowAngel.Create(start, false);
                                            add.Tag = thumb.Name;
                                            CanvasChart.Children.Add(add);
                                        }
                                    }
                                    break;
                                case LineMode.Line:
                                    if (thumb.Points.Count > 0)
                                    {
                                        line.IsHitTest = true;
                                        Point start = GetPoint(thumb.Points[0], thumb.Points);
                                        Point end = GetPoint(thumb.Points[1], thumb.Points);

                                        // When an end has left Times (x 0), the two dates differ
                                        // and the ends are within two bars of each other, the
                                        // tool's handles are removed. If any handles were found,
                                        // drawing is skipped; otherwise the line is still drawn.
                                        if ((start.X == 0 || end.X == 0))
                                        {

                                            if (thumb.Points[0].Date != thumb.Points[1].Date && Math.Abs(start.X - end.X) < 2 * PartWidth)
                                            {
                                                List<UIElement> elements = new List<UIElement>();
                                                foreach (var item in CircelChart.Children)
                                                {
                                                    var temp = item as Thumb;
                                                    if (temp != null)
                                                    {
                                                        if (temp.OnwerName == thumb.Name)
                                                        {
                                                            elements.Add(temp);
                                                        }
                                                    }
                                                }
                                                if (elements.Count > 0)
                                                {
                                                    foreach (var item in elements)
                                                    {
                                                        CircelChart.Children.Remove(item);
                                                    }
                                                    break;
                                                }
                                            }

                                        }
                                        add = line.Create(start, false);
                                        add.Tag = thumb.Name;
                                        if (thumb.Points.Count > 1)
                                        {
                                            line.Move(add, end);
                                        }
                                        CanvasChart.Children.Add(add);
                                        line.IsHitTest = false;
                                        add = line.Create(start, false);
                                        add.Tag = thumb.Name;
                                        if (thumb.Points.Count > 1)
                                        {
                                            line.Move(add, end);
                                        }
                                        CanvasChart.Children.Add(add);
                                    }
                                    break;
                                case LineMode.Radial:
                                    if (thumb.Points.Count > 0)
                                    {
                                        Point start = GetPoint(thumb.Points[0], thumb.Points);
                                        Point end = GetPoint(thumb.Points[1], thumb.Points);
                                        if ((start.X == 0 || end.X == 0))
                                        {

                                            if (thumb.Points[0].Date != thumb.Points[1].Date && Math.Abs(start.X - end.X) < 2 * PartWidth)
                                            {
                                                List<UIElement> elements = new List<UIElement>();
                                                foreach (var item in CircelChart.Children)
                                                {
                                                    var temp = item as Thumb;
                                                    if (temp != null)
                                                    {
                                                        if (temp.OnwerName == thumb.Name)
                                                        {
                                                            elements.Add(temp);
                                                        }
                                                    }
                                                }
                                                if (elements.Count > 0)
                                                {
                                                    foreach (var item in elements)
                                                    {
                                                        CircelChart.Children.Remove(item);
                                                    }
                                                    break;
                                                }
                                            }

                                        }
                                        radial.IsHitTest = true;
                                        add = radial.Create(start, false);
                                        add.Tag = thumb.Name;
                                        if (thumb.Points.Count > 1)
                                        {
                                            radial.Move(add, end);
                                        }
                                        CanvasChart.Children.Add(add);
                                        radial.IsHitTest = false;
                                        add = radial.Create(start, false);
                                        add.Tag = thumb.Name;
                                        if (thumb.Points.Count > 1)
                                        {
                                            radial.Move(add, end);
                                        }
                                        CanvasChart.Children.Add(add);
                                    }
                                    break;
                                case LineMode.Segment:
                                    if (thumb.Points.Count > 0)
                                    {
                                        Point start = GetPoint(thumb.Points[0], thumb.Points);
                                        Point end = GetPoint(thumb.Points[1], thumb.Points);
                                        if ((start.X == 0 || end.X == 0))
                                        {

                                            if (thumb.Points[0].Date != thumb.Points[1].Date && Math.Abs(start.X - end.X) < 2 * PartWidth)
                                            {
                                                List<UIElement> elements = new List<UIElement>();
                                                foreach (var item in CircelChart.Children)
                                                {
                                                    var temp = item as Thumb;
                                                    if (temp != null)
                                                    {
                                                        if (temp.OnwerName == thumb.Name)
                                                        {
                                                            elements.Add(temp);
                                                        }
                                                    }
                                                }
                                                if (elements.Count > 0)
                                                {
                                                    foreach (var item in elements)
                                                    {
                                                        CircelChart.Children.Remove(item);
                                                    }
                                                    break;
                                                }
                                            }

                                        }
                                        segment.IsHitTest = true;
                                        add = segment.Create(start, false);
                                        add.Tag = thumb.Name;
                                        if (thumb.Points.Count > 1)
                                        {
                                            segment.Move(add, end);
                                        }
                                        CanvasChart.Children.Add(add);
                                        segment.IsHitTest = false;
                                        add = segment.Create(start, false);
                                        add.Tag = thumb.Name;
                                        if (thumb.Points.Count > 1)
                                        {
                                            segment.Move(add, end);
                                        }
                                        CanvasChart.Children.Add(add);

                                    }
                                    break;
                                case LineMode.Ruler:
                                    if (thumb.Points.Count > 0)
                                    {
                                        // Labels are rebuilt with the same rules as the live
                                        // ruler: distance in bars rounded up, change and percent
                                        // measured from the left end.
                                        Point start = GetPoint(thumb.Points[0], thumb.Points);
                                        Point end = GetPoint(thumb.Points[1], thumb.Points);
                                        if (start.X != 0 && end.X != 0)
                                        {

                                            var val = thumb.Points[1].Value - thumb.Points[0].Value;
                                            var val1 = (thumb.Points[1].Value - thumb.Points[0].Value) / thumb.Points[0].Value * 100;
                                            if (start.X > end.X)
                                            {
                                                val = thumb.Points[0].Value - thumb.Points[1].Value;
                                                val1 = (thumb.Points[0].Value - thumb.Points[1].Value) / thumb.Points[1].Value * 100;
                                            }

                                            // Fresh labels each rebuild, added before the shapes
                                            // as in the live ruler.
                                            ruler.CreateTextList();
                                            (ruler.TextThumbList[0]).textMsg.Text = string.Format("距离:{0}", Math.Ceiling(Math.Abs(start.X - end.X) / PartWidth));
                                            (ruler.TextThumbList[1]).textMsg.Text = "涨跌:" + val.ToString("F4");
                                            (ruler.TextThumbList[2]).textMsg.Text = "涨幅:" + val1.ToString("F2") + "%";

                                            CanvasChart.Children.Add(ruler.TextThumbList[0]);
                                            CanvasChart.Children.Add(ruler.TextThumbList[1]);
                                            CanvasChart.Children.Add(ruler.TextThumbList[2]);
                                            ruler.IsHitTest = true;
                                            add = ruler.Create(start, false);
                                            add.Tag = thumb.Name;
                                            if (thumb.Points.Count > 1)
                                            {
                                                ruler.Move(add, end);
                                            }
                                            CanvasChart.Children.Add(add);
                                            ruler.IsHitTest = false;
                                            add = ruler.Create(start, false);
                                            add.Tag = thumb.Name;
                                            if (thumb.Points.Count > 1)
                                            {
                                                ruler.Move(add, end);
                                            }
                                            CanvasChart.Children.Add(add);
                                        }

                                    }
                                    break;
                                case LineMode.Horizontal:
                                    if (thumb.Points.Count > 0)
                                    {
                                        // A horizontal line runs in from the right edge at the
                                        // stored price.
                                        horizontal.IsHitTest = true;
                                        Point start = GetPointY(thumb.Points[0], null);
                                        add = horizontal.Create(new Point(ActualWidth, start.Y), false);
                                        add.Tag = thumb.Name;
                                        CanvasChart.Children.Add(add);
                                        horizontal.IsHitTest = false;
                                        add = horizontal.Create(new Point(ActualWidth, start.Y), false);
                                        add.Tag = thumb.Name;
                                        CanvasChart.Children.Add(add);
                                    }
                                    break;
                                case LineMode.Vertical:
                                    if (thumb.Points.Count > 0)
                                    {
                                        // A vertical line is drawn only while its date still maps
                                        // to an x above 0.
                                        vertical.IsHitTest = true;
                                        Point start = GetPointY(thumb.Points[0], null);
                                        if (start.X > 0)
                                        {
                                            add = vertical.Create(new Point(start.X, ActualHeight), false);
                                            add.Tag = thumb.Name;
                                            CanvasChart.Children.Add(add);
                                            vertical.IsHitTest = false;
                                            add = vertical.Create(new Point(start.X, ActualHeight), false);
                                            add.Tag = thumb.Name;
                                            CanvasChart.Children.Add(add);
                                        }


                                    }
                                    break;
                                case LineMode.CycleLine:
                                    // Needs two points at least MinX apart. value is the repeat
                                    // count toward the edge, as in the live preview, and x2 is
                                    // reset before each pair of shapes.
                                    if (thumb.Points.Count > 1)
                                    {
                                        Point start = GetPointX(thumb.Points[0]);
                                        Point end = GetPointX(thumb.Points[1]);
                                        if (Math.Abs(start.X - end.X) < TCycleLine.MinX)
                                        {
                                            break;
                                        }
                                        var locat = end.X - start.X;
                                        // Line at 100 and end at 150 on width 600 give (600 - 150)
                                        // / 50 = 9 to the right; an end left of the start uses the
                                        // distance to the left edge instead.
                                        double value = (ActualWidth - end.X) / locat;
                                        if (locat < 0)
                                        {
                                            value = -(end.X) / locat;
                                        }
                                        cycleLine.IsHitTest = true;
                                        cycleLine.x2 = 0;
                                        add = cycleLine.Create(new Point(start.X, ActualHeight), false);
                                        add.Tag = thumb.Name;
                                        CanvasChart.Children.Add(add);

                                        cycleLine.Patch(end);
                                        add = cycleLine.Create(new Point(end.X, ActualHeight), true);
                                        add.Tag = thumb.Name;
                                        cycleLine.Move(add, end, locat, value);

                                        CanvasChart.Children.Add(add);
                                        cycleLine.IsHitTest = false;
                                        cycleLine.x2 = 0;
                                        add = cycleLine.Create(new Point(start.X, ActualHeight), false);
                                        add.Tag = thumb.Name;
                                        CanvasChart.Children.Add(add);

                                        cycleLine.Patch(end);
                                        add = cycleLine.Create(new Point(end.X, ActualHeight), true);
                                        add.Tag = thumb.Name;
                                        cycleLine.Move(add, end, locat, value);

                                        CanvasChart.Children.Add(add);
                                    }
                                    break;
                                case LineMode.Fibonacci:
                                    // Uses only its first point and draws four shapes, two of them
                                    // through the overload that takes PartWidth.
                                    if (thumb.Points.Count > 0)
                                    {
                                        var start = GetPointX(thumb.Points[0]);
                                        fibonacci.IsHitTest = true;
                                        add = fibonacci.Create(new Point(start.X, ActualHeight), PartWidth, true);
                                        add.Tag = thumb.Name;
                                        CanvasChart.Children.Add(add);
                                        add = fibonacci.Create(new Point(start.X, ActualHeight), false);
                                        add.Tag = thumb.Name;
                                        CanvasChart.Children.Add(add);
                                        fibonacci.IsHitTest = false;

                                        add = fibonacci.Create(new Point(start.X, ActualHeight), PartWidth, true);
                                        add.Tag = thumb.Name;
                                        CanvasChart.Children.Add(add);
                                        add = fibonacci.Create(new Point(start.X, ActualHeight), false);
                                        add.Tag = thumb.Name;
                                        CanvasChart.Children.Add(add);

                                    }
                                    break;
                                case LineMode.Polyline:
                                    // Every point is patched in, the first one again after Create.
                                    // While this polyline is still being drawn, the last point is
                                    // patched once more. Any failure clears the handles.
                                    try
                                    {
                                        if (thumb.Points.Count > 0)
                                        {
                                            polyline.IsHitTest = true;
                                            add = polyline.Create(GetPoint(thumb.Points[0]), false);
                                            add.Tag = thumb.Name;
                                            if (thumb.Points.Count > 1)
                                            {
                                                for (int i = 0; i < thumb.Points.Count; i++)
                                                {
                                                    polyline.Patch(add, GetPoint(thumb.Points[i]));
                                                }
                                            }
                                            if (!DrawingFinishFlag && DrawingMode == LineMode.Polyline)
                                            {
                                                polyline.Patch(add, GetPoint(thumb.Points.Last()));
                                            }
                                            CanvasChart.Children.Add(add);
                                            polyline.IsHitTest = false;
                                            add = polyline.Create(GetPoint(thumb.Points[0]), false);
                                            add.Tag = thumb.Name;
                                            if (thumb.Points.Count > 1)
                                            {
                                                for (int i = 0; i < thumb.Points.Count; i++)
                                                {
                                                    polyline.Patch(add, GetPoint(thumb.Points[i]));
                                                }
                                            }
                                            if (!DrawingFinishFlag && DrawingMode == LineMode.Polyline)
                                            {
                                                polyline.Patch(add, GetPoint(thumb.Points.Last()));
                                            }
                                            CanvasChart.Children.Add(add);
                                        }
                                    }
                                    catch
                                    {
                                        CircelChart.Children.Clear();
                                    }

                                    break;
                                case LineMode.Rectangle:
                                    if (thumb.Points.Count > 0)
                                    {
                                        rectangle.IsHitTest = true;
                                        // A rectangle uses GetPointY for both corners, so corners
                                        // whose dates left Times fall to x 0.
                                        add = rectangle.Create(GetPointY(thumb.Points[0]), false);
                                        add.Tag = thumb.Name;
                                        if (thumb.Points.Count > 1)
                                        {
                                            rectangle.Move(add, GetPointY(thumb.Points[1]));
                                        }
                                        CanvasChart.Children.Add(add);
                                        rectangle.IsHitTest = false;
                                        add = rectangle.Create(GetPointY(thumb.Points[0]), false);
                                        add.Tag = thumb.Name;
                                        if (thumb.Points.Count > 1)
                                        {
                                            rectangle.Move(add, GetPointY(thumb.Points[1]));
                                        }
                                        CanvasChart.Children.Add(add);
                                    }
                                    break;
                                case LineMode.Parallel:
                                    // Point 0 creates the shape, point 1 patches it and point 2
                                    // moves it, in that order; fewer points give a partial shape.
                                    if (thumb.Points.Count > 0)
                                    {
                                        parallel.IsHitTest = true;
                                        add = parallel.Create(GetPointY(thumb.Points[0], thumb.Points), false);
                                        add.Tag = thumb.Name;
                                        if (thumb.Points.Count > 1)
                                        {
                                            parallel.Patch(GetPointY(thumb.Points[1], thumb.Points));
                                        }
                                        if (thumb.Points.Count > 2)
                                        {
                                            parallel.Move(add, GetPointY(thumb.Points[2]));
                                        }
                                        CanvasChart.Children.Add(add);
                                        parallel.IsHitTest = false;
                                        add = parallel.Create(GetPointY(thumb.Points[0], thumb.Points), false);
                                        add.Tag = thumb.Name;
                                        if (thumb.Points.Count > 1)
                                        {
                                            parallel.Patch(GetPointY(thumb.Points[1], thumb.Points));
                                        }
                                        if (thumb.Points.Count > 2)
                                        {
                                            parallel.Move(add, GetPointY(thumb.Points[2]));
                                        }
                                        CanvasChart.Children.Add(add);
                                    }
                                    break;

                                case LineMode.Passage:
                                    if (thumb.Points.Count > 0)
                                    {
                                        passage.IsHitTest = true;
                                        add = passage.Create(GetPointY(thumb.Points[0], thumb.Points), false);
                                        add.Tag = thumb.Name;
                                        if (thumb.Points.Count > 1)
                                        {
                                            passage.Patch(GetPointY(thumb.Points[1], thumb.Points));
                                        }
                                        if (thumb.Points.Count > 2)
                                        {
                                            passage.Move(add, GetPointY(thumb.Points[2]));
                                        }
                                        CanvasChart.Children.Add(add);
                                        passage.IsHitTest = false;
                                        add = passage.Create(GetPointY(thumb.Points[0], thumb.Points), false);
                                        add.Tag = thumb.Name;
                                        if (thumb.Points.Count > 1)
                                        {
                                            passage.Patch(GetPointY(thumb.Points[1], thumb.Points));
                                        }
                                        if (thumb.Points.Count > 2)
                                        {
                                            passage.Move(add, GetPointY(thumb.Points[2]));
                                        }
                                        CanvasChart.Children.Add(add);
                                    }
                                    break;
                                case LineMode.Golden:
                                    // A band from point 0, with height down to point 1. Labels use
                                    // prices recovered from those y values at the same fractions
                                    // as the live band, measured from point 1's price toward point
                                    // 0's.
                                    if (thumb.Points.Count > 0)
                                    {

                                        var start = GetPointY(thumb.Points[0]);
                                        GoodThumb lastEP = new GoodThumb() { Width = ActualWidth, Tag = thumb.Name };
                                        Canvas.SetLeft(lastEP, 0);
                                        Canvas.SetTop(lastEP, start.Y);
                                        CanvasChart.Children.Add(lastEP);

                                        if (thumb.Points.Count > 1)
                                        {
                                            var end = GetPointY(thumb.Points[1]);
                                            lastEP.Height = end.Y - start.Y;

                                            var value_one = (MaxValue - start.Y / ActualHeight * (MaxValue - MinValue));
                                            var value_two = (MaxValue - end.Y / ActualHeight * (MaxValue - MinValue));
                                            lastEP.Block1.Text = (value_two + (value_one - value_two) * (0.191)).ToString($"F{prec}");
                                            lastEP.Block2.Text = (value_two + (value_one - value_two) * (0.382)).ToString($"F{prec}");
                                            lastEP.Block3.Text = (value_two + (value_one - value_two) * (0.500)).ToString($"F{prec}");
                                            lastEP.Block4.Text = (value_two + (value_one - value_two) * (0.618)).ToString($"F{prec}");
                                            lastEP.Block5.Text = (value_two + (value_one - value_two) * (0.809)).ToString($"F{prec}");
                                        }
                                    }
                                    break;
                                case LineMode.Ratio:
                                    // Ratio bands start at x 0 from GetPointLeft and so span the
                                    // full width.
                                    if (thumb.Points.Count > 0)
                                    {

                                        var start = GetPointLeft(thumb.Points[0]);
                                        EPThumb lastR = new EPThumb() { Width = ActualWidth-start.X,Tag=thumb.Name };
                                        Canvas.SetLeft(lastR, start.X);
                                        Canvas.SetTop(lastR, start.Y);
                                        CanvasChart.Children.Add(lastR);
                                        if (thumb.Points.Count > 1)
                                        {
                                            var end = GetPointLeft(thumb.Points[1]);
                                            lastR.Height = end.Y - start.Y;
                                            var value_one = (MaxValue - start.Y / ActualHeight * (MaxValue - MinValue));
                                            var value_two = (MaxValue - end.Y / ActualHeight * (MaxValue - MinValue));
                                            lastR.Block1.Text = (value_two + (value_one - value_two) * (0.25)).ToString($"F{prec}");
                                            lastR.Block2.Text = (value_two + (value_one - value_two) * (0.50)).ToString($"F{prec}");
                                            lastR.Block3.Text = (value_two + (value_one - value_two) * (0.75)).ToString($"F{prec}");
                                        }

                                    }
                                    break;
                                case LineMode.Semicircle:
                                    if (thumb.Points.Count > 0)
                                    {
                                        var start = GetPoint(thumb.Points[0], thumb.Points);
                                        var end = GetPoint(thumb.Points[1], thumb.Points);
                                        semicircle.IsHitTest = true;

                                        add = semicircle.Create(start, false);
                                        add.Tag = thumb.Name;
                                        if (thumb.Points.Count > 1)
                                        {
                                            semicircle.Move(add, end);
                                        }
                                        CanvasChart.Children.Add(add);

                                        semicircle.IsHitTest = false;
                                        add = semicircle.Create(start, false);
                                        add.Tag = thumb.Name;
                                        if (thumb.Points.Count > 1)
                                        {
                                            semicircle.Move(add, end);
                                        }
                                        CanvasChart.Children.Add(add);
                                    }
                                    break;
                                case LineMode.Up:
                                    // Arrows are drawn at the stored point with their model name
                                    // in Tag, so the eraser can find them.
                                    if (thumb.Points.Count > 0)
                                    {
                                        var start = GetPoint(thumb.Points[0], null);
                                        Image up = new Image()
                                        {
                                            Width = 12,
                                            Height = 12,
                                            Stretch = Stretch.Fill,
                                            Source = new BitmapImage(new Uri("/Arrow/3-11.png", UriKind.Relative)),
                                            Tag = thumb.Name
                                        };
                                        Canvas.SetTop(up, start.Y);
                                        Canvas.SetLeft(up, start.X);

                                        CanvasChart.Children.Add(up);
                                    }
                                    break;
                                case LineMode.Down:
                                    if (thumb.Points.Count > 0)
                                    {
                                        var start = GetPoint(thumb.Points[0], null);
                                        Image dt = new Image()
                                        {
                                            Width = 12,
                                            Height = 12,
                                            Stretch = Stretch.Fill,
                                            Source = new BitmapImage(new Uri("/Arrow/3-12.png", UriKind.Relative)),
                                            Tag = thumb.Name
                                        };
                                        Canvas.SetTop(dt, start.Y);
                                        Canvas.SetLeft(dt, start.X);
                                        CanvasChart.Children.Add(dt);
                                    }
                                    break;
                                case LineMode.PlaceOrder:
                                    // Each order line gets a clickable label 20 pixels above it.
                                    // Its Tag packs name, price and prec separated by '¤', which
                                    // the double-click handler splits; the order settings come
                                    // from the model's Dic.
                                    if (thumb.Points.Count > 0)
                                    {
                                        placeOrder.IsHitTest = true;
                                        var model = GetPointY(thumb.Points[0]);
                                        add = placeOrder.Create(new Point(ActualWidth, model.Y), false);
                                        add.Tag = thumb.Name;
                                        CanvasChart.Children.Add(add);
                                        placeOrder.IsHitTest = false;
                                        add = placeOrder.Create(new Point(ActualWidth, model.Y), false);
                                        add.Tag = thumb.Name;
                                        CanvasChart.Children.Add(add);
                                        var txt = new TextBoxThumb();
                                        txt.Name = thumb.Name;
                                        txt.OnMouseRightButtonDown += Thumb_OnMouseRightButtonDown;
                                        // These locals shadow the properties, so the label shows
                                        // the settings stored with this order, not the current
                                        // ones.
                                        int UpDown = int.Parse(thumb.Dic["UpDown"]);
                                        int IsAction = int.Parse(thumb.Dic["IsAction"]);

                                        string placeType = "";
                                        if (UpDown == 0)
                                        {
                                            if (IsAction == 0)
                                            {
                                                placeType = "买开";
                                            }
                                            else if (IsAction == 1)
                                            {
                                                placeType = "买平";
                                            }
                                        }
                                        if (UpDown == 1)
                                        {
                                            if (IsAction == 0)
                                            {
                                                placeType = "卖开";
                                            }
                                            else if (IsAction == 1)
                                            {
                                                placeType = "卖平";
                                            }
                                        }
                                        txt.textMsg.Tag= thumb.Name+"¤"+ thumb.Points[0].Value+ "¤" + prec;
                                        txt.textMsg.Content = "画 " + placeType + " " + thumb.Dic["BoardLogCount"] + "手 " + thumb.Points[0].Value.ToString($"F{prec}");
                                        txt.textMsg.MouseDoubleClick += TextMsg_MouseDoubleClick;
                                        Canvas.SetLeft(txt, 0);
                                        Canvas.SetTop(txt, model.Y - 20);
                                        CanvasChart.Children.Add(txt);
                                    }
                                    break;
                                default:
                                    break;
                            }
                        }

                    }
                    // Moves the selected model's existing handles onto the new pixel positions,
                    // picking the stored point from each handle's Tag.
                    var selecteds = DrawingThumbList.Where(m => m.Name == _selectName);
                    if (selecteds.Count() > 0)
                    {
                        var select = selecteds.First();
                        if (select.Mode == LineMode.Ratio || select.Mode == LineMode.Golden)
                        {
                            // Golden and Ratio handles stay at x 0; Tag 2 is the move handle
                            // between the two points.
                            foreach (var item in CircelChart.Children)
                            {
                                var temp = item as Thumb;
                                if (temp != null)
                                {
                                    // A Tag that fails to parse gives 0, which maps the handle to
                                    // the first point.
                                    int.TryParse(temp.Tag?.ToString(), out int count);
                                    if (count < 2)
                                    {
                                        var point1 = GetPoint(selecteds.First().Points[count], selecteds.First().Points);
                                        Canvas.SetTop(temp, point1.Y - temp.Height / 2);
                                        Canvas.SetLeft(temp, 0);
                                    }
                                    if (count == 2)
                                    {
                                        var point1 = GetPoint(selecteds.First().Points[0], selecteds.First().Points);
                                        var point2 = GetPoint(selecteds.First().Points[1], selecteds.First().Points);
                                        Canvas.SetTop(temp, (point1.Y + point2.Y) / 2 - temp.Height / 2);
                                        Canvas.SetLeft(temp, 0);
                                    }

                                }
                            }
                        }
                        else if (select.Mode == LineMode.Horizontal || select.Mode == LineMode.Vertical)
                        {
                            // Horizontal and Vertical handles follow their points; Tag 2 is placed
                            // at the midpoint.
                            foreach (var item in CircelChart.Children)
                            {
                                var temp = item as Thumb;
                                if (temp != null)
                                {
                                    int.TryParse(temp.Tag?.ToString(), out int count);
                                    if (count < 2)
                                    {
                                        var point1 = GetPoint(selecteds.First().Points[count], selecteds.First().Points);
                                        Canvas.SetTop(temp, point1.Y - temp.Height / 2);
                                        Canvas.SetLeft(temp, point1.X - temp.Width / 2);
                                    }
                                    if (count == 2)
                                    {
                                        var point1 = GetPoint(selecteds.First().Points[0], selecteds.First().Points);
                                        var point2 = GetPoint(selecteds.First().Points[1], selecteds.First().Points);
                                        Canvas.SetTop(temp, (point1.Y + point2.Y) / 2 - temp.Height / 2);
                                        Canvas.SetLeft(temp, (point1.X + point2.X) / 2 - temp.Width / 2);
                                    }
                                }
                            }
                        }
                        else if (select.Mode == LineMode.Parallel || select.Mode == LineMode.Passage || select.Mode == LineMode.Wave)
                        {
                            // Three-point tools: Tags 0 to 2 follow their points, and Tag 3 goes
                            // to the centroid.
                            foreach (var item in CircelChart.Children)
                            {
                                var temp = item as Thumb;
                                if (temp != null)
                                {
                                    int.TryParse(temp.Tag?.ToString(), out int count);
                                    if (count < 3)
                                    {
                                        var point1 = GetPoint(selecteds.First().Points[count], selecteds.First().Points);
                                        Canvas.SetTop(temp, point1.Y - temp.Height / 2);
                                        Canvas.SetLeft(temp, point1.X - temp.Width / 2);
                                    }
                                    if (count == 3)
                                    {
                                        var point1 = GetPoint(selecteds.First().Points[0], selecteds.First().Points);
                                        var point2 = GetPoint(selecteds.First().Points[1], selecteds.First().Points);
                                        var point3 = GetPoint(selecteds.First().Points[2], selecteds.First().Points);
                                        Canvas.SetTop(temp, (point1.Y + point2.Y + point3.Y) / 3 - temp.Height / 2);
                                        Canvas.SetLeft(temp, (point1.X + point2.X + point3.X) / 3 - temp.Width / 2);
                                    }
                                }
                            }
                        }
                       else if (select.Mode == LineMode.Polyline)
                        {
                            // Every polyline handle maps straight to its point.
                            foreach (var item in CircelChart.Children)
                            {
                                var temp = item as Thumb;
                                if (temp != null)
                                {
                                    int.TryParse(temp.Tag?.ToString(), out int count);
                                    var point1 = GetPoint(selecteds.First().Points[count], selecteds.First().Points);
                                    Canvas.SetTop(temp, point1.Y - temp.Height / 2);
                                    Canvas.SetLeft(temp, point1.X - temp.Width / 2);
                            
                                }
                            }
                        }
                        else if (select.Mode == LineMode.CycleLine)
                        {
                            // Cycle line handles stay at mid height; Tag 2 goes to the midpoint of
                            // the two lines.
                            foreach (var item in CircelChart.Children)
                            {
                                var temp = item as Thumb;
                                if (temp != null)
                                {
                                    int.TryParse(temp.Tag?.ToString(), out int count);
                                    if (count < 2)
                                    {
                                        var point1 = GetPoint(selecteds.First().Points[count], selecteds.First().Points);
                                        Canvas.SetTop(temp, ActualHeight / 2);
                                        Canvas.SetLeft(temp, point1.X - temp.Width / 2);
                                    }
                                    if (count == 2)
                                    {
                                        var point1 = GetPoint(selecteds.First().Points[0], selecteds.First().Points);
                                        var point2 = GetPoint(selecteds.First().Points[1], selecteds.First().Points);
                                        Canvas.SetTop(temp, ActualHeight / 2);
                                        Canvas.SetLeft(temp, (point1.X + point2.X) / 2 - temp.Width / 2);
                                    }
                                }
                            }
                        }
                        else if (select.Mode == LineMode.Flyback)
                        {
                            // Flyback handles are put back on the fitted close line at their
                            // points' x.
                            Tuple<double, double> itemba = Getba(select.Points[0].Date, select.Points[1].Date);
                            foreach (var item in CircelChart.Children)
                            {
                                var temp = item as Thumb;
                                if (temp != null)
                                {
                                    int.TryParse(temp.Tag?.ToString(), out int count);
                                    if (count < 2)
                                    {
                                        var point1 = GetPoint(selecteds.First().Points[count], null);
                                        point1.Y = itemba.Item1 * point1.X + itemba.Item2;
                                        Canvas.SetTop(temp, point1.Y - temp.Height / 2);
                                        Canvas.SetLeft(temp, point1.X - temp.Width / 2);
                                    }
                                }
                            }
                        }
                        else if (select.Mode == LineMode.Fibonacci)
                        {
                            // Fibonacci handles stay at mid height and follow their point's x.
                            foreach (var item in CircelChart.Children)
                            {
                                var temp = item as Thumb;
                                if (temp != null)
                                {
                                    int.TryParse(temp.Tag?.ToString(), out int count);
                                    var point1 = GetPoint(selecteds.First().Points[count], selecteds.First().Points);
                                    Canvas.SetTop(temp, ActualHeight / 2);
                                    Canvas.SetLeft(temp, point1.X - temp.Width / 2);
                                }
                            }
                        } else if (select.Mode == LineMode.PlaceOrder)
                        {
                            // Order handles keep the line's price and sit at fixed x:
                            // PlaceOrderLoft, the centre, and PlaceOrderLoft in from the right.
                            var point0= GetPointY(selecteds.First().Points[0], selecteds.First().Points);
                            foreach (var item in CircelChart.Children)
                            {
                                var temp = item as Thumb;
                                if (temp != null)
                                {
                                    int.TryParse(temp.Tag?.ToString(), out int count);
                                    if (count == 0)
                                    {

                                        Canvas.SetTop(temp, point0.Y - temp.Height / 2);
                                        Canvas.SetLeft(temp, PlaceOrderLoft);
                                    }
                                    else if (count == 1)
                                    {

                                        Canvas.SetTop(temp, point0.Y - temp.Height / 2);
                                        Canvas.SetLeft(temp, ActualWidth/2);
                                    }
                                    else if (count == 2)
                                    {

                                        Canvas.SetTop(temp, point0.Y - temp.Height / 2);
                                        Canvas.SetLeft(temp, ActualWidth- PlaceOrderLoft);
                                    }

                                }
                            }
                        } else
                        {
                            // Other tools: Tags 0 and 1 follow the points, and Tag 2 goes to their
                            // midpoint.
                            foreach (var item in CircelChart.Children)
                            {
                                var temp = item as Thumb;
                                if (temp != null)
                                {
                                    int.TryParse(temp.Tag?.ToString(), out int count);
                                    if (count < 2)
                                    {
                                        var point1 = GetPoint(selecteds.First().Points[count], selecteds.First().Points);
                                        Canvas.SetTop(temp, point1.Y - temp.Height / 2);
                                        Canvas.SetLeft(temp, point1.X - temp.Width / 2);
                                    }
                                    if (count == 2)
                                    {
                                        var point1 = GetPoint(selecteds.First().Points[0], selecteds.First().Points);
                                        var point2 = GetPoint(selecteds.First().Points[1], selecteds.First().Points);
                                        Canvas.SetTop(temp, (point1.Y + point2.Y) / 2 - temp.Height / 2);
                                        Canvas.SetLeft(temp, ((point1.X + point2.X) / 2 - temp.Width / 2));
                                    }
                                }
                            }
                        }

                    }


                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }
        }

        /// <summary>
        /// Asks for confirmation, then raises OpType 3 with the id parsed from obj and redraws. obj
        /// must hold an integer, or int.Parse throws.
        /// </summary>
        private void Thumb_OnMouseRightButtonDown(string obj)
        {
            if (MessageBox.Show("是否删除条件单", "提示", MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK)
            {
                var setting = new PlaceOrder();
                setting.OpType = 3;
                setting.SpecifiedNum = 0;
                setting.ConditionOrderId = int.Parse(obj);
                OnPlanceOrderChange?.Invoke(setting);
                UpdateThumb();
            }
        }

        /// <summary>
        /// Opens the edit dialog for an order line, filled from the label's Tag and the model's
        /// Dic. On OK, the model takes the new count and rounded price, and OpType 3 is raised when
        /// DeleteFlag is set, else OpType 2. The model's Name must parse as an integer id. A Tag of
        /// name¤12.5¤3 splits into the name, 12.5 and 3.
        /// </summary>
        private void TextMsg_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            Point p = e.GetPosition(this);
            var point1 = this.PointToScreen(p);
            var deleteOrder=new PlanceOrderUpdate();
            deleteOrder.Owner = Application.Current.MainWindow;
            deleteOrder.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            string TagStr = ((Label)sender).Tag.ToString();
           var array= TagStr.Split(new char[] { '¤' });
            // The order is found by the name packed into the label's Tag; nothing happens if it is
            // gone.
            var select = DrawingThumbList.FirstOrDefault(s => s.Name == array[0]);
            if(select!=null)
            { 



            deleteOrder.Number = int.Parse(select.Dic["BoardLogCount"]);
            deleteOrder.Price = double.Parse(array[1]);
            deleteOrder.Prec = prec;

            if (deleteOrder.ShowDialog()==true)
            {
                    if(deleteOrder.DeleteFlag)
                    {
                        select.Dic["BoardLogCount"] = deleteOrder.Number.ToString();
                        select.Points[0].Value = double.Parse(deleteOrder.Price.ToString($"F{prec}"));
                        var setting = new PlaceOrder();
                        setting.OpType = 3;
                        setting.BoardLogCount =int.Parse(select.Dic["BoardLogCount"]);
                        setting.UpDown = int.Parse(select.Dic["UpDown"]);
                        setting.IsAction =int.Parse(select.Dic["IsAction"]);
                        setting.SpecifiedNum = double.Parse(deleteOrder.Price.ToString($"F{prec}"));
                        setting.ConditionOrderId = int.Parse(select.Name);
                        OnPlanceOrderChange?.Invoke(setting);
                        UpdateThumb();
                    }
                    else
                    {
                        select.Dic["BoardLogCount"] = deleteOrder.Number.ToString();
                        select.Points[0].Value = double.Parse(deleteOrder.Price.ToString($"F{prec}"));
                        var setting = new PlaceOrder();
                        setting.OpType = 2;
                        setting.BoardLogCount = int.Parse(select.Dic["BoardLogCount"]);
                        setting.UpDown = int.Parse(select.Dic["UpDown"]);
                        setting.IsAction = int.Parse(select.Dic["IsAction"]);
                        setting.SpecifiedNum = double.Parse(deleteOrder.Price.ToString($"F{prec}"));
                        setting.ConditionOrderId = int.Parse(select.Name);
                        OnPlanceOrderChange?.Invoke(setting);
                        UpdateThumb();
                    }
              
                
                }

            }

            // Marks the double click handled so it does not bubble further.
            e.Handled = true;
        }

        /// <summary>
        /// Uses the same clamping and write-back as Thumb_DragDelta.
        /// </summary>
        private void Thumb_DragDeltaFlyback(object sender, DragDeltaEventArgs e)
        {
            Thumb thumb = (Thumb)sender;
            double nTop = Canvas.GetTop(thumb) + e.VerticalChange;
            double nLeft = Canvas.GetLeft(thumb) + e.HorizontalChange;
            int.TryParse(thumb.Tag?.ToString(), out var current);

            var max = PartWidth * Times.Count();

            if (nTop <= 0)
            {
                nTop = 0;
            }
            if (nTop >= ActualHeight - thumb.Height)
            {
                nTop = ActualHeight - thumb.Height;
            }
            if (nLeft <= PartWidth / 4)
            {
                nLeft = PartWidth / 4;
            }
            if (nLeft >= max - thumb.Width)
            {
                nLeft = max - thumb.Width;
            }

            try
            {
                foreach (var item in DrawingThumbList)
                {
                    if (item.Name == this._selectName)
                    {
                        item.Points[current] = GetKeyValue(new Point(nLeft + thumb.Width / 2, nTop + thumb.Height / 2));
                    }
                }
            }
            catch
            { }

            Canvas.SetTop(thumb, nTop);
            Canvas.SetLeft(thumb, nLeft);



            if (CircelChart.Children.Count > 2)
            {
                Canvas.SetTop(CircelChart.Children[2], (Canvas.GetTop(CircelChart.Children[0]) + Canvas.GetTop(CircelChart.Children[1])) / 2);
                Canvas.SetLeft(CircelChart.Children[2], (Canvas.GetLeft(CircelChart.Children[0]) + Canvas.GetLeft(CircelChart.Children[1])) / 2);
            }
            UpdateThumb(false);
        }

        /// <summary>
        /// Moves one handle and the point its Tag names. The new position is clamped: top between 0
        /// and ActualHeight minus the handle height, left between a quarter bar and the end of the
        /// last bar minus the handle width. PartWidth 8, 100 times and a 10-pixel handle give a
        /// left range of 2 to 790.
        /// </summary>
        private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {


            Thumb thumb = (Thumb)sender;
            double nTop = Canvas.GetTop(thumb) + e.VerticalChange;
            double nLeft = Canvas.GetLeft(thumb) + e.HorizontalChange;
            int.TryParse(thumb.Tag?.ToString(), out var current);

            var max = PartWidth * Times.Count();

            if (nTop <= 0)
            {
                nTop = 0;
            }
            if (nTop >= ActualHeight - thumb.Height)
            {
                nTop = ActualHeight - thumb.Height;
            }
            if (nLeft <= PartWidth / 4)
            {
                nLeft = PartWidth / 4;
            }
            if (nLeft >= max - thumb.Width)
            {
                nLeft = max - thumb.Width;
            }

            Console.WriteLine($"Thumb_DragDelta: nLeft:{nLeft} nTop:{nTop}");

            // The handle's centre becomes the new point. Errors, such as a Tag beyond the point
            // list, are ignored.
            try
            {
                foreach (var item in DrawingThumbList)
                {
                    if (item.Name == this._selectName)
                    {
                        item.Points[current] = GetKeyValue(new Point(nLeft + thumb.Width / 2, nTop + thumb.Height / 2));
                    }
                }
            }
            catch
            { }

            Canvas.SetTop(thumb, nTop);
            Canvas.SetLeft(thumb, nLeft);



            // The third handle, the midpoint handle of two-point tools, is kept halfway between
            // the first two.
            if (CircelChart.Children.Count > 2)
            {
                    Canvas.SetTop(CircelChart.Children[2], (Canvas.GetTop(CircelChart.Children[0]) + Canvas.GetTop(CircelChart.Children[1])) / 2);
                Canvas.SetLeft(CircelChart.Children[2], (Canvas.GetLeft(CircelChart.Children[0]) + Canvas.GetLeft(CircelChart.Children[1])) / 2);
            }
            // false keeps the handles while the shapes are rebuilt around them.
            UpdateThumb(false);
        }
        /// <summary>
        /// Like Thumb_DragDelta, but it snaps the handle so its centre lands on the middle of its
        /// bar. An offset of 0.2 at PartWidth 10 shifts the handle right by 3 pixels.
        /// </summary>
        private void Thumb_DragDeltaFibonacci(object sender, DragDeltaEventArgs e)
        {

            Thumb thumb = (Thumb)sender;
            double nTop = Canvas.GetTop(thumb) + e.VerticalChange;
            double nLeft = Canvas.GetLeft(thumb) + e.HorizontalChange;
            int.TryParse(thumb.Tag?.ToString(), out var current);

            var max = PartWidth * Times.Count();

            if (nTop <= 0)
            {
                nTop = 0;
            }
            if (nTop >= ActualHeight - thumb.Height)
            {
                nTop = ActualHeight - thumb.Height;
            }
            if (nLeft <= PartWidth / 4)
            {
                nLeft = PartWidth / 4;
            }
            if (nLeft >= max - thumb.Width)
            {
                nLeft = max - thumb.Width;
            }

            try
            {
                foreach (var item in DrawingThumbList)
                {
                    if (item.Name == this._selectName)
                    {
                        var model1= GetKeyValue(new Point(nLeft + thumb.Width / 2, nTop + thumb.Height / 2));
                        var shift = (0.5 - model1.Offset) * PartWidth;
                        nLeft = nLeft + shift;
                        item.Points[current] = GetKeyValue(new Point(nLeft + thumb.Width / 2, nTop + thumb.Height / 2));
                    }
                }
            }
            catch
            { }

            Canvas.SetTop(thumb, nTop);
            Canvas.SetLeft(thumb, nLeft);



            if (CircelChart.Children.Count > 2)
            {
                Canvas.SetTop(CircelChart.Children[2], (Canvas.GetTop(CircelChart.Children[0]) + Canvas.GetTop(CircelChart.Children[1])) / 2);
                Canvas.SetLeft(CircelChart.Children[2], (Canvas.GetLeft(CircelChart.Children[0]) + Canvas.GetLeft(CircelChart.Children[1])) / 2);
            }
            UpdateThumb(false);
        }
   


        /// <summary>
        /// Any order-line handle moves point 0, so the line's price follows whichever of its
        /// handles is dragged.
        /// </summary>
        private void Thumb_DragDeltaFreePlaceOrder(object sender, DragDeltaEventArgs e)
        {


            Thumb thumb = (Thumb)sender;
            double nTop = Canvas.GetTop(thumb) + e.VerticalChange;
            double nLeft = Canvas.GetLeft(thumb) + e.HorizontalChange;
            int.TryParse(thumb.Tag?.ToString(), out var current);

            var max = PartWidth * Times.Count();

            if (nTop <= 0)
            {
                nTop = 0;
            }
            if (nTop >= ActualHeight - thumb.Height)
            {
                nTop = ActualHeight - thumb.Height;
            }
            if (nLeft <= PartWidth / 4)
            {
                nLeft = PartWidth / 4;
            }
            if (nLeft >= max - thumb.Width)
            {
                nLeft = max - thumb.Width;
            }

            try
            {
                foreach (var item in DrawingThumbList)
                {
                    if (item.Name == this._selectName)
                    {
                        item.Points[0] = GetKeyValue(new Point(nLeft + thumb.Width / 2, nTop + thumb.Height / 2));
                    }
                }
            }
            catch
            { }

            Canvas.SetTop(thumb, nTop);
            Canvas.SetLeft(thumb, nLeft);



            if (CircelChart.Children.Count > 2)
            {
                Canvas.SetTop(CircelChart.Children[2], (Canvas.GetTop(CircelChart.Children[0]) + Canvas.GetTop(CircelChart.Children[1])) / 2);
                Canvas.SetLeft(CircelChart.Children[2], (Canvas.GetLeft(CircelChart.Children[0]) + Canvas.GetLeft(CircelChart.Children[1])) / 2);
            }
            UpdateThumb(false);

        }
        /// <summary>
        /// Drags the middle handle to move both points together. The step is clamped so both end
        /// handles stay inside the chart; Golden and Ratio move only vertically.
        /// </summary>
        private void Thumb_DragDeltaFree(object sender, DragDeltaEventArgs e)
        {
            double max = PartWidth * Times.Count();
            ThumbModel loader = null;
            foreach (var item in DrawingThumbList)
            {
                if (item.Name == this._selectName)
                {
                    loader = item;
                }
            }


            Thumb thumb = (Thumb)sender;
            // The first two children of CircelChart are taken to be the end handles of the
            // selected tool.
            var y1 = Canvas.GetTop(CircelChart.Children[0]);
            var x1 = Canvas.GetLeft(CircelChart.Children[0]);
            var y2 = Canvas.GetTop(CircelChart.Children[1]);
            var x2 = Canvas.GetLeft(CircelChart.Children[1]);
            // Here x holds a top and y a left. Both start at the midpoint of the two end handles,
            // then take the clamped step.
            var x = Canvas.GetTop(thumb);
            var y = Canvas.GetLeft(thumb);
            x = (y1 + y2) / 2;
            y = (x1 + x2) / 2;

            var maxy = Math.Max(y1, y2);
            var miny = Math.Min(y1, y2);
            var maxx = Math.Max(x1, x2);
            var minx = Math.Min(x1, x2);

            int.TryParse(thumb.Tag?.ToString(), out var current);

            double verticalC = e.VerticalChange;
            double horizontalC = e.HorizontalChange;

            
            // The vertical step is cut so the higher handle stops at 0 and the lower one stops at
            // the bottom edge.
            if(miny+e.VerticalChange<0)
            {
                verticalC = -miny;
            }
            if(maxy+e.VerticalChange>ActualHeight-thumb.Height)
            {
                verticalC = ActualHeight - maxy - thumb.Height;
            }
            if (loader.Mode == LineMode.Ratio || loader.Mode == LineMode.Golden)
            {
                    horizontalC = 0;
            }
            else
            {
                if (minx + e.HorizontalChange < 0)
                {
                    horizontalC = -minx;
                }
                if (maxx + e.HorizontalChange > max - thumb.Width)
                {
                    horizontalC = max - maxx - thumb.Width;
                }
            }






            x += verticalC;
            y += horizontalC;



            try
            {
                if (loader.Name == this._selectName)
                {
                    // Converts pixels to price: with a range of 20 over 200 pixels, a 10-pixel
                    // move down lowers both values by 1.
                    double priceDelta = ((MaxValue - MinValue) * (verticalC) / ActualHeight);
                    // Offsets move by the fraction of a bar dragged. When one leaves [0, 1), the
                    // point steps to the neighbouring bar in Times, one bar per event. An offset
                    // of 0.9 plus 3 pixels at PartWidth 10 gives 1.2, so the date moves on one bar
                    // and the offset becomes 0.2.
                    loader.Points[0].Offset = loader.Points[0].Offset + (horizontalC) / PartWidth;
                    loader.Points[1].Offset = loader.Points[1].Offset + (horizontalC) / PartWidth;
                    if (loader.Mode == LineMode.Ratio || loader.Mode == LineMode.Golden)
                    {
                        horizontalC = 0;
                    }
                    else
                    {
                        if (loader.Points[0].Offset >= 1 || loader.Points[0].Offset < 0)
                        {
                            int offCount = 0;
                            if (loader.Points[0].Offset >= 1)
                            {
                                offCount++;
                            }
                            if (loader.Points[0].Offset < 0)
                            {
                                offCount--;
                            }
                            int date = Times.IndexOf(loader.Points[0].Date);
                            loader.Points[0].Date = Times[date + (int)offCount];
                            loader.Points[0].Offset = loader.Points[0].Offset - offCount;
                        }

                        if (loader.Points[1].Offset >= 1 || loader.Points[1].Offset < 0)
                        {
                            int offCount = 0;
                            if (loader.Points[1].Offset >= 1)
                            {
                                offCount++;
                            }
                            if (loader.Points[1].Offset < 0)
                            {
                                offCount--;
                            }
                            int date = Times.IndexOf(loader.Points[1].Date);
                            loader.Points[1].Date = Times[date + (int)offCount];
                            loader.Points[1].Offset = loader.Points[1].Offset - offCount;
                        }
                    }


                    loader.Points[0].Value = loader.Points[0].Value - priceDelta;
                    loader.Points[1].Value = loader.Points[1].Value - priceDelta;
                }
            }
            catch (Exception)
            { }

            // Only the dragged handle is moved here; the end handles are repositioned by
            // UpdateThumb's handle pass.
            Canvas.SetTop(thumb, x);
            Canvas.SetLeft(thumb, y);

            UpdateThumb(false);
        }
        /// <summary>
        /// Drags one cycle line end horizontally while keeping the two ends at least
        /// TCycleLine.MinX apart. With MinX 20, this end at 150 dragged 40 left toward the other
        /// end at 100 stops at 120.
        /// </summary>
        private void Thumb_DragDeltaCycleLine(object sender, DragDeltaEventArgs e)
        {
            double x1 = Canvas.GetLeft(CircelChart.Children[0]);
            double x2 = Canvas.GetLeft(CircelChart.Children[1]);
            Thumb thumb = (Thumb)sender;
            var top = Canvas.GetTop(thumb);
            var left = Canvas.GetLeft(thumb) + e.HorizontalChange;
            int.TryParse(thumb.Tag?.ToString(), out var current);

            var max = PartWidth * Times.Count();

            if (top <= 0)
            {
                top = 0;
            }
            if (top >= ActualHeight - thumb.Height)
            {
                top = ActualHeight - thumb.Height;
            }
            if (left <= PartWidth / 4)
            {
                left = PartWidth / 4;
            }
            if (left >= max - thumb.Width)
            {
                left = max - thumb.Width;
            }

            if (current == 0 && Math.Abs(x1 - x2 + e.HorizontalChange) < TCycleLine.MinX)
            {
                left = x1 - x2 + e.HorizontalChange > 0 ? x2 + TCycleLine.MinX : x2 - TCycleLine.MinX;
            }
            if (current == 1 && Math.Abs(x2 - x1 + e.HorizontalChange) < TCycleLine.MinX)
            {
                left = x2 - x1 + e.HorizontalChange > 0 ? x1 + TCycleLine.MinX : x1 - TCycleLine.MinX;
            }
            try
            {
                foreach (var item in DrawingThumbList)
                {
                    if (item.Name == this._selectName)
                    {
                        // The handle's centre, at mid height, becomes the new point, so its stored
                        // price follows that height.
                        item.Points[current] = GetKeyValue(new Point(left + thumb.Width / 2, top + thumb.Height / 2));
                    }
                }
            }
            catch
            { }

            Canvas.SetTop(thumb, top);
            Canvas.SetLeft(thumb, left);

            UpdateThumb(false);
        }
        /// <summary>
        /// Drags the middle handle of a cycle line. The step is clamped so both end handles stay
        /// inside horizontally, and both points shift by it, stepping bars as in
        /// Thumb_DragDeltaFree. The vertical change still shifts the stored values.
        /// </summary>
        private void Thumb_DragDeltaFreeCycleLine(object sender, DragDeltaEventArgs e)
        {
            double max = PartWidth * Times.Count();
            ThumbModel loader = null;
            foreach (var item in DrawingThumbList)
            {
                if (item.Name == this._selectName)
                {
                    loader = item;
                }
            }


            Thumb thumb = (Thumb)sender;
            var y1 = Canvas.GetLeft(CircelChart.Children[0]);
            var y2 = Canvas.GetLeft(CircelChart.Children[1]);
            var x = Canvas.GetTop(thumb);
            var y = Canvas.GetLeft(thumb);


            y = (y1 + y2) / 2;

            var maxy = Math.Max(y1, y2);
            var miny = Math.Min(y1, y2);

            int.TryParse(thumb.Tag?.ToString(), out var current);

            double verticalC = e.VerticalChange;
            double horizontalC = e.HorizontalChange;

            if (miny + e.HorizontalChange < 0)
            {
                horizontalC = -miny;
            }
            if (maxy + e.HorizontalChange > max - thumb.Width)
            {
                horizontalC = max - maxy - thumb.Width;
            }
            x += verticalC;
            y += horizontalC;



            try
            {
                if (loader.Name == this._selectName)
                {
                    double priceDelta = ((MaxValue - MinValue) * (verticalC) / ActualHeight);
                    loader.Points[0].Offset = loader.Points[0].Offset + (horizontalC) / PartWidth;
                    loader.Points[1].Offset = loader.Points[1].Offset + (horizontalC) / PartWidth;
                 
                    if (loader.Points[0].Offset >= 1 || loader.Points[0].Offset < 0)
                        {
                            int offCount = 0;
                            if (loader.Points[0].Offset >= 1)
                            {
                                offCount++;
                            }
                            if (loader.Points[0].Offset < 0)
                            {
                                offCount--;
                            }
                            int date = Times.IndexOf(loader.Points[0].Date);
                            loader.Points[0].Date = Times[date + (int)offCount];
                            loader.Points[0].Offset = loader.Points[0].Offset - offCount;
                        }

                        if (loader.Points[1].Offset >= 1 || loader.Points[1].Offset < 0)
                        {
                            int offCount = 0;
                            if (loader.Points[1].Offset >= 1)
                            {
                                offCount++;
                            }
                            if (loader.Points[1].Offset < 0)
                            {
                                offCount--;
                            }
                            int date = Times.IndexOf(loader.Points[1].Date);
                            loader.Points[1].Date = Times[date + (int)offCount];
                            loader.Points[1].Offset = loader.Points[1].Offset - offCount;
                        }
                    

                    loader.Points[0].Value = loader.Points[0].Value - priceDelta;
                    loader.Points[1].Value = loader.Points[1].Value - priceDelta;
                }
            }
            catch (Exception)
            { }

            Canvas.SetTop(thumb, x);
            Canvas.SetLeft(thumb, y);

            UpdateThumb(false);
        }
        /// <summary>
        /// Drags the centroid handle of a three-point tool. All three points shift together,
        /// clamped so every end handle stays inside. Stepping offsets to neighbouring bars happens
        /// for Parallel only; for other modes the offsets are left as summed.
        /// </summary>
        private void Thumb_DragDeltaFreeParallel(object sender, DragDeltaEventArgs e)
        {
            double max = PartWidth * Times.Count();
            ThumbModel loader = null;
            foreach (var item in DrawingThumbList)
            {
                if (item.Name == this._selectName)
                {
                    loader = item;
                }
            }


            Thumb thumb = (Thumb)sender;
            var y1 = Canvas.GetTop(CircelChart.Children[0]);
            var x1 = Canvas.GetLeft(CircelChart.Children[0]);
            var y2 = Canvas.GetTop(CircelChart.Children[1]);
            var x2 = Canvas.GetLeft(CircelChart.Children[1]);
            var y3 = Canvas.GetTop(CircelChart.Children[2]);
            var x3 = Canvas.GetLeft(CircelChart.Children[2]);
            var x = Canvas.GetTop(thumb);
            var y = Canvas.GetLeft(thumb);


            x = (y1 + y2) / 2;
            y = (x1 + x2) / 2;

            var maxy = Math.Max(Math.Max(y1, y2), y3);
            var miny = Math.Min(Math.Min(y1, y2), y3);
            var maxx = Math.Max(Math.Max(x1, x2), x3);
            var minx = Math.Min(Math.Min(x1, x2), x3);

            int.TryParse(thumb.Tag?.ToString(), out var current);

            double verticalC = e.VerticalChange;
            double horizontalC = e.HorizontalChange;


            if (miny + e.VerticalChange < 0)
            {
                verticalC = -miny;
            }
            if (maxy + e.VerticalChange > ActualHeight - thumb.Height)
            {
                verticalC = ActualHeight -maxy - thumb.Height;
            }

            if (loader.Mode == LineMode.Ratio || loader.Mode == LineMode.Golden)
            {
                horizontalC = 0;
            }
            else
            {
                if (minx + e.HorizontalChange < 0)
                {
                    horizontalC = -minx;
                }
                if (maxx + e.HorizontalChange > max - thumb.Width)
                {
                    horizontalC = max - maxx - thumb.Width;
                }
            }
            x += verticalC;
            y += horizontalC;



            try
            {
                if (loader.Name == this._selectName)
                {
                    // Same pixel-to-price conversion as Thumb_DragDeltaFree, applied to all three
                    // points below.
                    double priceDelta = ((MaxValue - MinValue) * (verticalC) / ActualHeight);
                    loader.Points[0].Offset = loader.Points[0].Offset + (horizontalC) / PartWidth;
                    loader.Points[1].Offset = loader.Points[1].Offset + (horizontalC) / PartWidth;
                    loader.Points[2].Offset = loader.Points[2].Offset + (horizontalC) / PartWidth;

                    if(loader.Mode==LineMode.Parallel)
                    {
                        if (loader.Points[0].Offset >= 1 || loader.Points[0].Offset < 0)
                        {
                            int offCount = 0;
                            if (loader.Points[0].Offset >= 1)
                            {
                                offCount++;
                            }
                            if (loader.Points[0].Offset < 0)
                            {
                                offCount--;
                            }
                            int date = Times.IndexOf(loader.Points[0].Date);
                            loader.Points[0].Date = Times[date + (int)offCount];
                            loader.Points[0].Offset = loader.Points[0].Offset - offCount;
                        }

                        if (loader.Points[1].Offset >= 1 || loader.Points[1].Offset < 0)
                        {
                            int offCount = 0;
                            if (loader.Points[1].Offset >= 1)
                            {
                                offCount++;
                            }
                            if (loader.Points[1].Offset < 0)
                            {
                                offCount--;
                            }
                            int date = Times.IndexOf(loader.Points[1].Date);
                            loader.Points[1].Date = Times[date + (int)offCount];
                            loader.Points[1].Offset = loader.Points[1].Offset - offCount;
                        }
                        if (loader.Points[2].Offset >= 1 || loader.Points[2].Offset < 0)
                        {
                            int offCount = 0;
                            if (loader.Points[2].Offset >= 1)
                            {
                                offCount++;
                            }
                            if (loader.Points[2].Offset < 0)
                            {
                                offCount--;
                            }
                            int date = Times.IndexOf(loader.Points[2].Date);
                            loader.Points[2].Date = Times[date + (int)offCount];
                            loader.Points[2].Offset = loader.Points[2].Offset - offCount;
                        }
                    
                }
                    

                    loader.Points[0].Value = loader.Points[0].Value - priceDelta;
                    loader.Points[1].Value = loader.Points[1].Value - priceDelta;
                    loader.Points[2].Value = loader.Points[2].Value - priceDelta;
                }
            }
            catch (Exception)
            { }

            Canvas.SetTop(thumb, x);
            Canvas.SetLeft(thumb, y);

            UpdateThumb(false);
        }

        /// <summary>
        /// Maps a model to pixels: y = (MaxValue - value) / (MaxValue - MinValue) * ActualHeight
        /// and x = (bar index - FirstTime's index + Offset) * PartWidth. MaxValue 110, MinValue 90,
        /// height 200 and value 100 give y 100; index 30, first index 20, PartWidth 8 and offset
        /// 0.5 give x 84.
        /// </summary>
        public Point GetPoint(PointModel model, List<PointModel> pointModels=null)
        {
            try
            {
                double value = (MaxValue - model.Value) / (MaxValue - MinValue) * ActualHeight;

                int firstIndex = Times.IndexOf(FirstTime);
                int currentIndex = Times.IndexOf(model.Date);
                // When the date is not in Times but another point of the same tool is, the result
                // sits at x 0 with y moved toward that point by rate / (otherIndex + rate) of the
                // y gap; rate is the minutes to FirstTime divided by TimeRange. y 50 and 150, rate
                // 10 and otherIndex 30 give 75.
                if (currentIndex == -1 && pointModels!=null)
                {
                    currentIndex = -10;
                    PointModel otherModel = null;
                    foreach (var item in pointModels)
                    {
                        if (item != model)
                        {
                            otherModel = item;
                            break;
                        }
                    }
                    var otherModelIndex = Times.IndexOf(otherModel.Date);
                    if(otherModelIndex>=0)
                    {
                        double otherValue = (MaxValue - otherModel.Value) / (MaxValue - MinValue) * ActualHeight;
                        double rate = FirstTime.Subtract(model.Date).TotalMinutes/ TimeRange;
                        var result=value - rate*PartWidth / ((otherModelIndex + rate) * PartWidth) *(value-otherValue);
                        return new Point(0, result);
                    }
                    
                }
                // If the other point is also missing, currentIndex stays -10 and x lands left of
                // the chart.
                return new Point((currentIndex - firstIndex) * PartWidth + (model.Offset * PartWidth), value);

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Same mapping as GetPoint, but a date missing from Times gives x 0 at the price's y.
        /// </summary>
        public Point GetPointY(PointModel model, List<PointModel> pointModels = null)
        {
            try
            {
                double value = (MaxValue - model.Value) / (MaxValue - MinValue) * ActualHeight;
                int firstIndex = Times.IndexOf(FirstTime);
                int currentIndex = Times.IndexOf(model.Date);
                if(currentIndex==-1)
                {
                    return new Point(0, value);
                }
                return new Point((currentIndex - firstIndex) * PartWidth + (model.Offset * PartWidth), value);

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public Point GetPointLeft(PointModel model)
        {
            // Point on the left edge at the price's y.
            double value = (MaxValue - model.Value) / (MaxValue - MinValue) * ActualHeight;
            return new Point(0,value);
        }
        public Point GetPointX(PointModel model)
        {
            // Gives x only, with y 0. A missing date gives index -1, one bar left of Times[0]
            // before FirstTime is subtracted.
            int firstIndex = Times.IndexOf(FirstTime);
            var index=  Times.IndexOf(model.Date);
            return new Point((index-firstIndex) * PartWidth + (model.Offset * PartWidth), 0);
        }
        /// <summary>
        /// Maps pixels back to a model: price from y, bar from floor(x / PartWidth), and Offset as
        /// the fraction within that bar. At PartWidth 8, an x of 84 gives bar 10 and offset 0.5.
        /// The bar index counts from Times[0], and past the last bar the date is Current. A
        /// negative x makes the index negative, and Times[n] then throws.
        /// </summary>
        public PointModel GetKeyValue(Point point)
        {
            double value = (MaxValue) - (point.Y / this.ActualHeight) * (MaxValue - MinValue);
            int n = int.Parse(Math.Floor(point.X / PartWidth).ToString());
            return new PointModel() { Date = (n >= Times.Count() ? Current : Times[n]), Value = value, Offset = ((point.X) % PartWidth) / PartWidth };
        }


        public void UpdateMouseCursor()
        {
            // Arrow for no tool, cross for the eraser and the arrow stamps, pen for the drawing
            // tools.
            switch (DrawingMode)
            {
                case LineMode.None:
                    this.Cursor = Cursors.Arrow;
                    break;
                case LineMode.Eraser:
                    this.Cursor = Cursors.Cross;
                    break;
                case LineMode.Up:
                    this.Cursor = Cursors.Cross;
                    break;
                case LineMode.Down:
                    this.Cursor = Cursors.Cross;
                    break;
                default:
                    this.Cursor = Cursors.Pen;
                    break;
            }
        }

        /// <summary>
        /// Saves after any handle drag so the file follows the edited points.
        /// </summary>
        private void Thumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            SaveThumb();
        }

        /// <summary>
        /// Rounds the dragged order price to prec decimals and raises OpType 2 with the model's
        /// Name parsed as the order id. Dic must hold all three settings.
        /// </summary>
        private void Thumb_DragCompletedPlaceOrder(object sender, DragCompletedEventArgs e)
        {
            var select = DrawingThumbList.FirstOrDefault(s => s.Name == this._selectName);
            select.Points[0].Value = double.Parse(select.Points[0].Value.ToString($"F{prec}"));
            var setting = new PlaceOrder();
            setting.OpType = 2;
            setting.BoardLogCount = int.Parse(select.Dic["BoardLogCount"]);
            setting.UpDown = int.Parse(select.Dic["UpDown"]);
            setting.IsAction = int.Parse(select.Dic["IsAction"]);
            setting.SpecifiedNum = double.Parse(select.Points[0].Value.ToString($"F{prec}"));
            setting.ConditionOrderId = int.Parse(select.Name);
            OnPlanceOrderChange?.Invoke(setting);
        }

        /// <summary>
        /// Writes the non-moment models as JSON to the Thumb folder under
        /// AppGlobal.ApplicationDataPath, in a file named hid-part-name with a .dll extension.
        /// File.Create replaces any earlier file.
        /// </summary>
        public void SaveThumb()
        {
            var dataSerialize = new DataContractJsonSerializer(typeof(List<ThumbModel>));
            if (DrawingThumbList != null && !string.IsNullOrEmpty(_hid) && !string.IsNullOrEmpty(_part) && !string.IsNullOrEmpty(_name))
            {
                Directory.CreateDirectory(AppGlobal.ApplicationDataPath + "\\Thumb");
                using (FileStream f1 = File.Create(AppGlobal.ApplicationDataPath + "\\Thumb\\" + _hid + "-" + _part + "-" + _name + ".dll"))
                {
                    var nomoment = DrawingThumbList.Where(s => s.MomentFlag == false).ToList();
                    dataSerialize.WriteObject(f1, nomoment);
                }
            }
        }
        /// <summary>
        /// Releasing the right button ends a polyline in progress, then saves, redraws and
        /// notifies.
        /// </summary>
        private void Grid_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {

            if (DrawingMode == LineMode.Polyline)
            {
                if (!DrawingFinishFlag)
                {
                    DrawingFinishFlag = true;
                    SaveThumb();
                    UpdateThumb();
                    e.Handled = true;
                    RightButtonClick?.Invoke();
                }
            }
        }
        /// <summary>
        /// Removes all saved models and keeps only moment ones, clears both layers, writes the now
        /// empty set and redraws.
        /// </summary>
        public void DeleteAllThumb()
        {
            DrawingThumbList = DrawingThumbList.Where(s => s.MomentFlag == true).ToList();
            CircelChart.Children.Clear();
            CanvasChart.Children.Clear();
            SaveThumb();
            UpdateThumb(true);
        }
        /// <summary>
        /// 加载
        /// </summary>
        public void LoadThumb(string hid, string part, string name)
        {
            // Saves the current models under the old key before switching, then reads the new
            // key's file. When the file is missing or unreadable the list stays empty. This does
            // not redraw; UpdateThumb must run to show the loaded set.
            this.SaveThumb();
            this._hid = hid;
            this._part = part;
            this._name = name;
            //読取
            DrawingThumbList.Clear();
            var dataSerialize = new DataContractJsonSerializer(typeof(List<ThumbModel>));
            Directory.CreateDirectory(AppGlobal.ApplicationDataPath + "\\Thumb");
            if (!string.IsNullOrEmpty(this._hid) && !string.IsNullOrEmpty(this._part) && !string.IsNullOrEmpty(this._name))
            {
                try
                {
                    using (FileStream f1 = File.OpenRead(AppGlobal.ApplicationDataPath + "Thumb\\" + hid + "-" + part + "-" + name + ".dll"))
                    {
                        DrawingThumbList = (List<ThumbModel>)dataSerialize.ReadObject(f1);
                    }
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// Drops moment models without redrawing.
        /// </summary>
        public void ClearnMomentThumb()
        {
            DrawingThumbList = DrawingThumbList.Where(s => s.MomentFlag == false).ToList();
        }
        /// <summary>
        /// Inserts at the front, so the tool being drawn stays at Last() and moment models are
        /// drawn beneath the rest.
        /// </summary>
        public void AddMomentThumb(ThumbModel thumbModel)
        {
            DrawingThumbList.Insert(0,thumbModel);
            UpdateThumb();
        }
        public void CleanCircelChart()
        {
            CircelChart.Children.Clear();
        }
        /// <summary>
        /// Returns the nearest element of type T at or above the element directly under the mouse,
        /// or null when there is none.
        /// </summary>
        public static T GetElementUnderMouse<T>() where T : UIElement
        {
            return FindVisualParent<T>(Mouse.DirectlyOver as UIElement);
        }

        /// <summary>
        /// Walks up the visual tree. The walk also stops, returning null, at a parent that is not a
        /// UIElement.
        /// </summary>
        public static T FindVisualParent<T>(UIElement element) where T : UIElement
        {
            UIElement parent = element;
            while (parent != null)
            {
                T correctlyTyped = parent as T;
                if (correctlyTyped != null)
                {
                    return correctlyTyped;
                }

                parent = VisualTreeHelper.GetParent(parent) as UIElement;
            }

            return null;
        }

      

        /// <summary>
        /// Replaces the curve visual with one cubic Bezier path per colour key. Each segment runs
        /// from point i to point i+1 and is shaped by the points before and after it, with indices
        /// clamped at both ends.
        /// </summary>
        private void DrawPath(Dictionary<string, List<Point>> PalettesPoint)
        {
            SolidColorBrush cccc = Brushes.Transparent;
            cccc.Freeze();
            TestChart.DeleteVisual(curvePathVisual);
            curvePathVisual = null;
            curvePathVisual = new DrawingVisual();
            curvePathVisual.CacheMode = new BitmapCache();
            using (var dc = curvePathVisual.RenderOpen())
            {
                foreach (KeyValuePair<string, List<Point>> kv in PalettesPoint)
                {
                    var pts = kv.Value;
                    // Curves with fewer than three points are skipped, and the key must parse as a
                    // colour.
                    if (pts.Count >= 3)
                    {
                        SolidColorBrush TrendVol = new SolidColorBrush((Color)ColorConverter.ConvertFromString(kv.Key));
                        //PathFigure 定义一个pathgeometry线段
                        PathFigure myPathFigure = new PathFigure { StartPoint = pts[0] };
                        Pen ppp = new Pen(TrendVol, 1.0);
                        ppp.Freeze();
                        //beizer曲线
                        for (int i = 0; i < pts.Count - 1; i++)
                        {
                            var currentPt = i;
                            var lastPt = i - 1;
                            var next1Pt = i + 1;
                            var next2Pt = i + 2;
                            //处理首尾
                            if (lastPt == -1)
                            {
                                lastPt = 0;
                            }
                            if (next1Pt == pts.Count)
                            {
                                next1Pt = pts.Count - 1;
                            }
                            if (next2Pt == pts.Count)
                            {
                                next2Pt = pts.Count - 1;
                            }
                            BezierSegment myBezierSegment = GetBezierSegment(pts[currentPt], pts[lastPt], pts[next1Pt], pts[next2Pt]);
                            myPathFigure.Segments.Add(myBezierSegment);
                        }
                        // 创建PathGeometry来包含PathFigure
                        var myPathGeo = new PathGeometry(new PathFigureCollection { myPathFigure });
                        dc.DrawGeometry(cccc, ppp, myPathGeo);

                    }
                }
            }
            TestChart.AddVisual(curvePathVisual);
        }

        /// <summary>
        /// Same as DrawPath, but for the second host and its visual.
        /// </summary>
        private void DrawPathLast(Dictionary<string, List<Point>> PalettesPoint)
        {
            SolidColorBrush cccc = Brushes.Transparent;
            cccc.Freeze();
            TestChartLast.DeleteVisual(curvePathVisualLast);
            curvePathVisualLast = null;
            curvePathVisualLast = new DrawingVisual();
            curvePathVisualLast.CacheMode = new BitmapCache();
            using (var dc = curvePathVisualLast.RenderOpen())
            {
                foreach (KeyValuePair<string, List<Point>> kv in PalettesPoint)
                {
                    var pts = kv.Value;
                    if (pts.Count >= 3)
                    {
                        SolidColorBrush TrendVol = new SolidColorBrush((Color)ColorConverter.ConvertFromString(kv.Key));
                        //PathFigure 定义一个pathgeometry线段
                        PathFigure myPathFigure = new PathFigure { StartPoint = pts[0] };
                        Pen ppp = new Pen(TrendVol, 1.0);
                        ppp.Freeze();
                        //beizer曲线
                        for (int i = 0; i < pts.Count - 1; i++)
                        {
                            var currentPt = i;
                            var lastPt = i - 1;
                            var next1Pt = i + 1;
                            var next2Pt = i + 2;
                            //处理首尾
                            if (lastPt == -1)
                            {
                                lastPt = 0;
                            }
                            if (next1Pt == pts.Count)
                            {
                                next1Pt = pts.Count - 1;
                            }
                            if (next2Pt == pts.Count)
                            {
                                next2Pt = pts.Count - 1;
                            }
                            BezierSegment myBezierSegment = GetBezierSegment(pts[currentPt], pts[lastPt], pts[next1Pt], pts[next2Pt]);
                            myPathFigure.Segments.Add(myBezierSegment);
                        }
                        // 创建PathGeometry来包含PathFigure
                        var myPathGeo = new PathGeometry(new PathFigureCollection { myPathFigure });
                        dc.DrawGeometry(cccc, ppp, myPathGeo);

                    }
                }
            }
            TestChartLast.AddVisual(curvePathVisualLast);
        }

        //计算BezierSegment (BezierSegment是由点构成的)
        private BezierSegment GetBezierSegment(Point currentPt, Point lastPt, Point nextPt1, Point nextPt2)

        {
            // Adds sttt to each y, then builds control points from the midpoints of neighbouring
            // points.
            currentPt.Y = currentPt.Y + sttt;
            lastPt.Y = lastPt.Y + sttt;
            nextPt1.Y = nextPt1.Y + sttt;
            nextPt2.Y = nextPt2.Y + sttt;
            Point lastMidPt = GetCenterPoint(lastPt, currentPt);
            Point currentMidPt = GetCenterPoint(currentPt, nextPt1);
            Point nextMidPt = GetCenterPoint(nextPt1, nextPt2);
            Point lastExMidPt = GetCenterPoint(lastMidPt, currentMidPt);

            Point currentExMidPt = GetCenterPoint(currentMidPt, nextMidPt);
            Vector offsetCurrent = currentPt - lastExMidPt;
            Vector offsetNext = nextPt1 - currentExMidPt;
            Point controlPt1 = currentMidPt + offsetCurrent;
            Point controlPt2 = currentMidPt + offsetNext;
            // With bLen 1, these blends move controlPt1 all the way to currentPt and controlPt2 to
            // nextPt1, so the segment's control points sit on its ends. The midpoint offsets above
            // only matter for a bLen below 1.
            double bLen = 1 * 1.0;
            controlPt1 = controlPt1 + bLen * (currentPt - controlPt1);
            controlPt2 = controlPt2 + bLen * (nextPt1 - controlPt2);
            BezierSegment myBezierSegment = new BezierSegment(controlPt1, controlPt2, nextPt1, true);
            return myBezierSegment;

        }
        private Point GetCenterPoint(Point pt1, Point pt2)

        {
            return new Point((pt1.X + pt2.X) / 2, (pt1.Y + pt2.Y) / 2);
        }
        /// <summary>
        /// Rebuilds the candle layer from the A to G lists and textListA into a new visual with
        /// aliased edges. While _range is 350 or less, guidelines at half-pixel offsets snap
        /// rectangle edges and line x positions to device pixels for the 1-pixel pens.
        /// </summary>
        public void DrawTestChart()
        {

            TestChart.DeleteVisual(visual);
            visual = null;
            visual = new DrawingVisual();
            visual.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
            BitmapCache cache = new BitmapCache();
            visual.CacheMode = cache;
            var aa = new GuidelineSet();
            double thickness = 1;

            if (_range <= 350)
            {
                double offset = thickness / 2;

                foreach (var item in rectListA)
                {
                    aa.GuidelinesX.Add(item.Left + offset);
                    aa.GuidelinesX.Add(item.Right + offset);
                    aa.GuidelinesY.Add(item.Top + offset);
                    aa.GuidelinesY.Add(item.Bottom + offset);
                }
                foreach (var item in rectListB)
                {
                    aa.GuidelinesX.Add(item.Left + offset);
                    aa.GuidelinesX.Add(item.Right + offset);
                    aa.GuidelinesY.Add(item.Top + offset);
                    aa.GuidelinesY.Add(item.Bottom + offset);
                }

                foreach (var item in rectListB1)
                {
                    aa.GuidelinesX.Add(item.Left + offset);
                    aa.GuidelinesX.Add(item.Right + offset);
                    aa.GuidelinesY.Add(item.Top + offset);
                    aa.GuidelinesY.Add(item.Bottom + offset);
                }
                foreach (var item in rectListC)
                {
                    aa.GuidelinesX.Add(item.Left + offset);
                    aa.GuidelinesX.Add(item.Right + offset);
                    aa.GuidelinesY.Add(item.Top + offset);
                    aa.GuidelinesY.Add(item.Bottom + offset);
                }
                foreach (var item in lineListA)
                {
                    aa.GuidelinesX.Add(item.X1 + offset);
                }

                foreach (var item in lineListB)
                {
                    aa.GuidelinesX.Add(item.X1 + offset);
                }

                foreach (var item in lineListB1)
                {
                    aa.GuidelinesX.Add(item.X1 + offset);
                }
                foreach (var item in lineListE)
                {
                    aa.GuidelinesX.Add(item.X1 + offset);
                }
                foreach (var item in lineListF)
                {
                    aa.GuidelinesX.Add(item.X1 + offset);
                }
            }

            using (var dc = visual.RenderOpen())
            {
                // Guidelines apply to everything drawn after the push.
                dc.PushGuidelineSet(aa);
                SolidColorBrush pltO = Brushes.Transparent;
                var PositiveLineColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString(BrushManager.PositiveLineColor));
                Pen pO = new Pen(PositiveLineColor, 1);
                pltO.Freeze(); pO.Freeze();
                foreach (var item in rectListA)
                {
                    dc.DrawRectangle(pltO, pO, item);
                }
                foreach (var item in lineListA)
                {
                    dc.DrawLine(pO, new Point(item.X1, item.Y1), new Point(item.X2, item.Y2));
                }

                var NegativeLineColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString(BrushManager.NegativeLineColor));
                Pen p11 = new Pen(new SolidColorBrush((Color)ColorConverter.ConvertFromString(BrushManager.NegativeLineColor)), 1);
                NegativeLineColor.Freeze(); p11.Freeze();
                foreach (var item in rectListB)
                {
                    dc.DrawRectangle(NegativeLineColor, p11, item);
                }
                foreach (var item in lineListB)
                {
                    dc.DrawLine(p11, new Point(item.X1, item.Y1), new Point(item.X2, item.Y2));
                }

                SolidColorBrush pltB1 = Brushes.Transparent;
                Pen p1B1 = new Pen(new SolidColorBrush((Color)ColorConverter.ConvertFromString(BrushManager.DojiLineColor)), 1);
                pltB1.Freeze(); p1B1.Freeze();
                foreach (var item in rectListB1)
                {
                    dc.DrawRectangle(pltB1, p1B1, item);
                }
                foreach (var item in lineListB1)
                {
                    dc.DrawLine(p1B1, new Point(item.X1, item.Y1), new Point(item.X2, item.Y2));
                }

                SolidColorBrush pltC = Brushes.Transparent;
                Pen p1C = new Pen(new SolidColorBrush((Color)ColorConverter.ConvertFromString(BrushManager.PositiveVolColor)), thickness);
                pltC.Freeze(); p1C.Freeze();
                foreach (var item in rectListC)
                {
                    dc.DrawRectangle(pltC, p1C, item);
                }

                var pltD = new SolidColorBrush((Color)ColorConverter.ConvertFromString(BrushManager.NegativeVolColor));
                Pen p1D = new Pen(new SolidColorBrush((Color)ColorConverter.ConvertFromString(BrushManager.NegativeVolColor)), 1);
                pltD.Freeze(); p1D.Freeze();
                foreach (var item in rectListD)
                {
                    dc.DrawRectangle(pltD, p1D, item);
                }

                var pltE = new SolidColorBrush((Color)ColorConverter.ConvertFromString(BrushManager.PositiveMACDColor));
                Pen p1E = new Pen(new SolidColorBrush((Color)ColorConverter.ConvertFromString(BrushManager.PositiveMACDColor)), 1);
                pltE.Freeze(); p1E.Freeze();
                foreach (var item in rectListE)
                {
                    dc.DrawRectangle(pltE, p1E, item);
                }
                foreach (var item in lineListE)
                {
                    dc.DrawLine(p1E, new Point(item.X1, item.Y1), new Point(item.X2, item.Y2));
                }

                var pltF = new SolidColorBrush((Color)ColorConverter.ConvertFromString(BrushManager.NegativeMACDColor));
                Pen p1F = new Pen(new SolidColorBrush((Color)ColorConverter.ConvertFromString(BrushManager.NegativeMACDColor)), 1);
                pltF.Freeze(); p1F.Freeze();
                foreach (var item in rectListF)
                {
                    dc.DrawRectangle(pltF, p1F, item);
                }
                foreach (var item in lineListF)
                {
                    dc.DrawLine(p1F, new Point(item.X1, item.Y1), new Point(item.X2, item.Y2));
                }

                var pltG = new SolidColorBrush((Color)ColorConverter.ConvertFromString(BrushManager.TrendVolColor));
                Pen p1G = new Pen(new SolidColorBrush((Color)ColorConverter.ConvertFromString(BrushManager.TrendVolColor)), 1);
                pltG.Freeze(); p1G.Freeze();
                foreach (var item in rectListG)
                {
                    dc.DrawRectangle(pltG, p1G, item);
                }
                foreach (var item in lineListG)
                {
                    dc.DrawLine(p1G, new Point(item.X1, item.Y1), new Point(item.X2, item.Y2));
                }

                // Labels are drawn in white at size 13, formatted with the current culture.
                var fff = new FontFamily("Microsoft YaHei");
                foreach (var item in textListA)
                {
                    dc.DrawText(new FormattedText(item.Text, System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                 new Typeface(fff, FontStyles.Normal, FontWeights.Normal, FontStretches.Normal), 13, Brushes.White), new Point(item.X1, item.Y1));
                }
            }
            TestChart.AddVisual(visual);
        }
        double sttt = 0;
        /// <summary>
        /// Rebuilds the second layer from the Last lists with the same colours as DrawTestChart,
        /// into TestChartLast.
        /// </summary>
        public void DrawTestChartLast()
        {
            TestChartLast.DeleteVisual(visualLast);
            visualLast = null;
            visualLast = new DrawingVisual();
            BitmapCache cache = new BitmapCache();
            visualLast.CacheMode = cache;
            var aa = new GuidelineSet();
            double thickness =  1;

            if (_range <=350)
            {
                double offset = thickness / 2;

                foreach (var item in rectListALast)
                {
                    aa.GuidelinesX.Add(item.Left + offset);
                    aa.GuidelinesX.Add(item.Right + offset);
                    aa.GuidelinesY.Add(item.Top + offset);
                    aa.GuidelinesY.Add(item.Bottom + offset);
                }
                foreach (var item in rectListBLast)
                {
                    aa.GuidelinesX.Add(item.Left + offset);
                    aa.GuidelinesX.Add(item.Right + offset);
                    aa.GuidelinesY.Add(item.Top + offset);
                    aa.GuidelinesY.Add(item.Bottom + offset);
                }

                foreach (var item in rectListB1Last)
                {
                    aa.GuidelinesX.Add(item.Left + offset);
                    aa.GuidelinesX.Add(item.Right + offset);
                    aa.GuidelinesY.Add(item.Top + offset);
                    aa.GuidelinesY.Add(item.Bottom + offset);
                }
                foreach (var item in rectListCLast)
                {
                    aa.GuidelinesX.Add(item.Left + offset);
                    aa.GuidelinesX.Add(item.Right + offset);
                    aa.GuidelinesY.Add(item.Top + offset);
                    aa.GuidelinesY.Add(item.Bottom + offset);
                }


                foreach (var item in lineListALast)
                {
                    aa.GuidelinesX.Add(item.X1 + offset);
                }

                foreach (var item in lineListBLast)
                {
                    aa.GuidelinesX.Add(item.X1 + offset);
                }

                foreach (var item in lineListB1Last)
                {
                    aa.GuidelinesX.Add(item.X1 + offset);
                }
            }

            using (var dc = visualLast.RenderOpen())
            {
                SolidColorBrush pltOLast = Brushes.Transparent;
                var PositiveLineColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString(BrushManager.PositiveLineColor));
                Pen pOLast = new Pen(PositiveLineColor, 1);
                pltOLast.Freeze(); pOLast.Freeze();
                if (true)
                {
                    foreach (var item in rectListALast)
                    {
                        dc.DrawRectangle(pltOLast, pOLast, item);
                    }
                    foreach (var item in lineListALast)
                    {
                        dc.DrawLine(pOLast, new Point(item.X1, item.Y1), new Point(item.X2, item.Y2));
                    }
                }
                var NegativeLineColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString(BrushManager.NegativeLineColor));
                Pen p11 = new Pen(NegativeLineColor, 1);
                NegativeLineColor.Freeze();
                p11.Freeze();
                if (true)
                {
                    foreach (var item in rectListBLast)
                    {
                        dc.DrawRectangle(NegativeLineColor, p11, item);
                    }
                    foreach (var item in lineListBLast)
                    {
                        dc.DrawLine(p11, new Point(item.X1, item.Y1), new Point(item.X2, item.Y2));
                    }
                }
                SolidColorBrush pltB1 = Brushes.Transparent;
                var DojiLineColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString(BrushManager.DojiLineColor));
                Pen p1B1 = new Pen(DojiLineColor, 1);

                pltB1.Freeze(); p1B1.Freeze();
                if (true)
                {
                    foreach (var item in rectListB1Last)
                    {
                        dc.DrawRectangle(pltB1, p1B1, item);
                    }
                    foreach (var item in lineListB1Last)
                    {
                        dc.DrawLine(p1B1, new Point(item.X1, item.Y1), new Point(item.X2, item.Y2));
                    }
                }
                SolidColorBrush pltC = pltOLast;
                var PositiveVolColor = new SolidColorBrush((Color)ColorConverter.ConvertFromString(BrushManager.PositiveVolColor));
                Pen p1C = new Pen(PositiveVolColor, 1);
                pltC.Freeze(); p1C.Freeze();
                if (true)
                {
                    foreach (var item in rectListCLast)
                    {
                        dc.DrawRectangle(pltC, p1C, item);
                    }
                }
                var pltD = new SolidColorBrush((Color)ColorConverter.ConvertFromString(BrushManager.NegativeVolColor));
                Pen p1D = new Pen(pltD, 1);

                pltD.Freeze(); p1D.Freeze();
                if (true)
                {
                    foreach (var item in rectListDLast)
                    {
                        dc.DrawRectangle(pltD, p1D, item);
                    }
                }
                var pltE = new SolidColorBrush((Color)ColorConverter.ConvertFromString(BrushManager.PositiveMACDColor));
                Pen p1E = new Pen(pltE, 1);

                pltE.Freeze(); p1E.Freeze();
                if (true)
                {
                    foreach (var item in rectListELast)
                    {
                        dc.DrawRectangle(pltE, p1E, item);
                    }
                    foreach (var item in lineListELast)
                    {
                        dc.DrawLine(p1E, new Point(item.X1, item.Y1), new Point(item.X2, item.Y2));
                    }
                }
                var pltF = new SolidColorBrush((Color)ColorConverter.ConvertFromString(BrushManager.NegativeMACDColor));
                Pen p1F = new Pen(pltF, 1);
                pltF.Freeze(); p1F.Freeze();
                if (true)
                {
                    foreach (var item in rectListFLast)
                    {
                        dc.DrawRectangle(pltF, p1F, item);
                    }
                    foreach (var item in lineListFLast)
                    {
                        dc.DrawLine(p1F, new Point(item.X1, item.Y1), new Point(item.X2, item.Y2));
                    }
                }
                var pltG = new SolidColorBrush((Color)ColorConverter.ConvertFromString(BrushManager.TrendVolColor));
                Pen p1G = new Pen(pltG, 1);
                pltG.Freeze(); p1G.Freeze();
                if (true)
                {
                    foreach (var item in rectListGLast)
                    {
                        dc.DrawRectangle(pltG, p1G, item);
                    }
                    foreach (var item in lineListGLast)
                    {
                        dc.DrawLine(p1G, new Point(item.X1, item.Y1), new Point(item.X2, item.Y2));
                    }
                }
                var fff = new FontFamily("Microsoft YaHei");

                if (true)
                {
                    foreach (var item in textListALast)
                    {
                        dc.DrawText(new FormattedText(item.Text, System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                     new Typeface(fff, FontStyles.Normal, FontWeights.Normal, FontStretches.Normal), 13, Brushes.White), new Point(item.X1, item.Y1));
                    }
                }
            }
            TestChartLast.AddVisual(visualLast);
        }
        public void UpdateHostGrid()
        {
            // Redraws the curves from PalettesPoint, which must be set first.
            DrawPath(PalettesPoint);
        }
        public void UpdateHostGridLast()
        {
            // Redraws the second layer's curves from PalettesPointLast, which must be set first.
            DrawPathLast(PalettesPointLast);
        }

        #region 矩形裁剪框
        /// <summary>
        /// True while the current selection square is wider than four bars.
        /// </summary>
        private bool SelectFlag = false;
        /// <summary>
        /// Set by a grid press and cleared by the release, so the dialog only follows a square
        /// drawn during that press.
        /// </summary>
        private bool RangeSelectFlag = false;
      
        

        /// <summary>
        /// A press on the drawing surface itself starts a selection square without checking
        /// ShowRangeSelect.
        /// </summary>
        private void drawingSurface_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Point currentPoint = e.GetPosition(drawingSurface);
            selectionSquare = new DrawingVisual();

            drawingSurface.AddVisual(selectionSquare);
            this.selectionSquareTopLeft = currentPoint;
            isMultiSelecting = true;
        }

        private void DrawSquare(DrawingVisual visual, Point topLeftCorner, bool isSelected)
        {
            // Fills a square of squareSize at topLeftCorner, in the selected brush when isSelected
            // is true.
            using (var dc = visual.RenderOpen())
            {
                var brush = this.drawingBrush;
                if (isSelected) brush = this.selectedDrawingBrush;

                dc.DrawRectangle(brush, drawingPen, new Rect(topLeftCorner, squareSize));
            }


        }
        private void ClearSelection()
        {
            // Redraws selectedVisual unselected at its bounds' top-left moved in by half the pen
            // thickness, 1.5 pixels for the 3-pixel pen, since the bounds include the outer half
            // of the stroke. It then forgets the visual.
            var singleClickPoint = new Point(selectedVisual.ContentBounds.TopLeft.X + (0.5 * drawingPen.Thickness), selectedVisual.ContentBounds.TopLeft.Y + (0.5 * drawingPen.Thickness));
            this.DrawSquare(selectedVisual, singleClickPoint, false);

            this.selectedVisual = null;
        }

        private void drawingSurface_MouseMove(object sender, MouseEventArgs e)
        {
            // Grows the square while a selection is active.
            if (isMultiSelecting)
            {
                Console.WriteLine("isMultiSelecting");
                var currentPoint = e.GetPosition(drawingSurface);
                this.DrawSelectionSquare(selectionSquareTopLeft, currentPoint);

            }
        }
        
        private void DrawSelectionSquare(Point point1, Point point2)
        {
            // A Rect built from the two corners works for any drag direction. selectionSquare must
            // already have been created and added to the surface.
            this.selectionSquarePen.DashStyle = DashStyles.Solid;
            using (var dc = selectionSquare.RenderOpen())
            {
                dc.DrawRectangle(this.selectionSquareBrush, this.selectionSquarePen, new Rect(point1, point2));
            }
        }
        private bool isDragging;
        private Vector clickOffset;
        private DrawingVisual selectedVisual;
        /// <summary>
        /// Press position that anchors the selection square; its x gives the selection's first bar.
        /// </summary>
        private Point selectionSquareTopLeft;
        /// <summary>
        /// Visual of the selection square, replaced on each new selection.
        /// </summary>
        private DrawingVisual selectionSquare;
        #endregion
    }
}
