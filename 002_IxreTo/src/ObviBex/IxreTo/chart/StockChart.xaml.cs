/*
 * Draws a price or indicator panel as a WPF user control. One of the BeginPaint variants first
 * fixes the visible value range (_top and _bottom) and builds the axis labels. The Draw, Fill and
 * curve methods then turn each bar's values into pixel coordinates and queue rectangles, lines,
 * texts and points on DDChart. EndPaint hands those queues to DDChart and redraws. Every vertical
 * position uses the mapping y = ActualHeight - (value - _bottom) / Stretch, and every horizontal
 * one uses two PartWidth slots per bar, so a BeginPaint call must come before the draw calls in
 * each pass. There are two parallel queues, chosen by each draw call's last argument: a main one
 * gated by the static reCalcFlag and a "Last" one that is always rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using IxreTo.Skin;
using Entity;

namespace IxreTo.Chart
{
    /// <summary>
    /// StockChart.xaml 的交互逻辑
    /// </summary>
    public partial class StockChart : UserControl
    {
        /// <summary>
        /// Hooks the two mouse handlers and shows the screen-sized bitmap in KLineChart. The bitmap
        /// field initializer has already run before this body, so the Source it assigns is a real
        /// bitmap.
        /// </summary>
        public StockChart()
        {
            this.InitializeComponent();
            this.MouseMove += new MouseEventHandler(StockChart_MouseMove);
            this.MouseLeave += new MouseEventHandler(StockChart_MouseLeave);
            this.KLineChart.Source = this.WriteableBitmap;
        }

        /// <summary>
        /// Read by BeginPaint. EnumPara.Vol makes it round max up to a volume scale and force Prec
        /// to 0 instead of padding the range like a price.
        /// </summary>
        public Common.Enum.EnumPara CurrentQuota { get; set; }

        /// <summary>
        /// Inputs of the last BeginPaint call that rebuilt the labels. Together with _range, _size,
        /// _mid and the two cached sizes they let a repeat call with equal inputs return early.
        /// </summary>
        private double _min;
        private double _max;
        private double _mid;
        /// <summary>
        /// _top maps to y = 0 and _bottom to y = ActualHeight. Stretch and every Draw method read
        /// them, so a BeginPaint variant must set them before anything is drawn.
        /// </summary>
        private double _top;
        private double _bottom;
        /// <summary>
        /// Control size at the last rebuild. A resize alone makes the cache check fail, so labels
        /// are rebuilt even when the range is unchanged.
        /// </summary>
        double _ActualWidth;
        double _ActualHeight;
        /// <summary>
        /// Number of bar slots. PartWidth splits the usable width into twice this many parts, and
        /// EndPaint hands nothing over while it is 0.
        /// </summary>
        private int _range;

        /// <summary>
        /// Millisecond stamp set through setMoveLeftRightLastTime. The mouse-move handler compares
        /// it with the current time computed the same way.
        /// </summary>
        long move_left_right_last_time = 0;// 左右移动，鼠标下的图会出现x坐标线的问题。

        /// <summary>
        /// The last buy and sell figures are kept so that the parameterless ShowBuyPrice and
        /// ShowSoldPrice can place the lines again after the scale changes.
        /// </summary>
        double _buyPrice;
        double _soldPrice;
        int _buyCount;
        int _soldCount;
        double _buyGain;
        double _soldGain;

        /// <summary>
        /// Read only by MoveYLine to decide whether the time line may be shown.
        /// </summary>
        bool isShowYLine;

        /// <summary>
        /// Static, so it is shared by every StockChart instance. While false, DrawCurvePath stops
        /// collecting main-layer points and EndPaint skips the main layer; the "Last" layer is
        /// still rebuilt.
        /// </summary>
        public static bool reCalcFlag = true;
        public static int allUpdateCount = 1;
        /// <summary>
        /// Number of decimals used in every "F{n}" format here. It is stored on DDChart, so the
        /// panel and that child read one shared value.
        /// </summary>
        public int Prec { get { return this.DDChart.prec; } set { this.DDChart.prec = value; } }

        /// <summary>
        /// Returns the laid-out width of the cut-line container, which is 0 before its first layout
        /// pass.
        /// </summary>
        public double getSPHCutLineWidth()
        {
            return spHCutLine.ActualWidth;
        }

        /// <summary>
        /// A single bitmap with the primary screen's pixel size at 96 DPI and premultiplied BGRA,
        /// so it can cover the control up to that screen size.
        /// </summary>
        private WriteableBitmap WriteableBitmap = new WriteableBitmap((int)SystemParameters.PrimaryScreenWidth, (int)SystemParameters.PrimaryScreenHeight, 96, 96, PixelFormats.Pbgra32, null);

        /// <summary>
        /// Price tick used by BeginPaintFenshi to round its label step. It is also part of the
        /// cache check in every BeginPaint variant.
        /// </summary>
        double _size = 1.0;

        // 是否显示 时间线 和 价格线
        bool isShowPrice = true;
		
		// 在BeginPaint中设置stockMinPrice和stockMaxPrice，画K线的时候用来标出最高价和最低价
        double stockMinPrice;
        /// <summary>
        /// DrawKLineBlack compares prices with these using ==. Only a bar whose open, close, high
        /// or low exactly equals an extreme moves the max or min label.
        /// </summary>
        double stockMaxPrice;

        /// <summary>
        /// Each flag lets its Draw method return at once. All of them start true.
        /// </summary>
        bool DrawCurvePathFlag = true;
        bool DrawKLineBlackFlag = true;
        bool DrawVLineFlag = true;
        bool DrawRectFlag = true;

        /// <summary>
        /// Filled only on the DrawType 1 paths, which create WPF shapes instead of queuing data on
        /// DDChart.
        /// </summary>
        List<Shape> RectShape = new List<Shape>();

        /// <summary>
        /// With the initial value 2, the Draw methods queue plain Rect, XLine and XText values on
        /// DDChart's lists rather than building Shape objects.
        /// </summary>
        int DrawType = 2;// 1:用Shape来画Rectangle or Line  2.Canvas来画

        /// <summary>
        /// Curve points keyed by colour string, one point per bar per colour. EndPaint passes each
        /// dictionary to DDChart and then clears it, so every pass starts without points.
        /// </summary>
        Dictionary<string, List<Point>> PalettesPoint = new Dictionary<string, List<Point>>();
        Dictionary<string, List<Point>> PalettesPointLast = new Dictionary<string, List<Point>>();

        private void StockChart_MouseMove(object sender, MouseEventArgs e)
        {
            DateTime _now = DateTime.Now;
            _now = _now.ToUniversalTime();


            // Subtracts a fixed tick offset from the UTC ticks and divides by 10000, giving
            // milliseconds since ticks are 100 ns each. A move less than 100 ms after the stamp
            // stored by setMoveLeftRightLastTime is ignored, so the tag and time line are not
            // moved right after a left or right shift.
            if ((_now.Ticks - 621355968000000000L) / 10000 - this.move_left_right_last_time < 100)
            {
                return;
            }


            // 获取鼠标位置
            Point p = e.GetPosition(this);

            // 显示价格线
            if (this.isShowPrice)
            {
                // The tag copies the time line's visibility. A line hidden by MoveYLine or
                // ShowYLine therefore keeps the tag hidden too; with isShowPrice off the tag's
                // visibility is not touched.
                this.Price.Visibility = this.TimeLine.Visibility;
            }

            // 价格线
            double price = this._top - p.Y / this.ActualHeight * (this._top - this._bottom);
            // The tag text is the price formatted with Prec decimals.
            this.Price.DataContext = price.ToString(string.Format("F{0}", Prec));
            // The tag is lifted 16 px above the cursor row, the same offset MovePriceLine and the
            // chart_type 4 labels use.
            this.Price.Margin = new Thickness(0, p.Y - 16, 0, 0);

            // Only the time line follows the cursor's X. The tag keeps its horizontal place from
            // the layout.
            this.TimeLine.X1 = p.X;
            this.TimeLine.X2 = p.X;
        }

        private void StockChart_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving hides only the tag. The time line keeps its last position and visibility.
            this.Price.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// 显示水平切割线
        /// </summary>
        public void ShowHCutLine(int count)
        {
            // Rebuilds from empty on every call, so a count of 0 or less just removes all cut
            // lines.
            spHCutLine.Children.Clear();
            if (count > 0)
            {
                // Every line gets the same left margin of width / (count + 1). For example, width
                // 500 and count 4 give 100 px for each of the four 1 px grids.
                double left = spHCutLine.ActualWidth / (count + 1);
                for (int i = 0; i < count; i++)
                {
                    Grid line = new Grid();
                    line.Margin = new Thickness(left, 0, 0, 0);
                    line.Width = 1;
                    // A new converter parses the fixed hex colour for each line; the same colour
                    // is used in AddHCutLineLeft.
                    BrushConverter brushConvert = new BrushConverter();
                    line.Background = (System.Windows.Media.Brush)brushConvert.ConvertFrom("#840000");

                    spHCutLine.Children.Add(line);
                }
            }
        }

        /// <summary>
        /// 清楚水平切割线
        /// </summary>
        public void CleanHCutLine()
        {
            // Removes every child of spHCutLine, whether it was added by ShowHCutLine,
            // AddHCutLineLeft or AddHCutLineLeft3.
            spHCutLine.Children.Clear();
        }

        public void AddHCutLineLeft(double left, bool dashFlag)
        {
            // The line is placed this far left of the requested x, the same amount as its stroke
            // thickness.
            double d_thickness = 0.8;

            Line line = new Line();
           
            line.X1 = left - d_thickness;
            line.X2 = left - d_thickness;
            line.Y1 = 0;
            // Spans the control's height at call time. A later resize does not stretch it, so
            // callers rebuild cut lines after size changes.
            line.Y2 = this.ActualHeight;

            if(dashFlag)
            {
                // StrokeDashArray is measured in stroke thicknesses, so with 0.8 this gives dashes
                // and gaps of 1.6 px.
                line.StrokeDashArray = new DoubleCollection() { 2, 2 };
            }
           

            BrushConverter brushConvert = new BrushConverter();
            line.Stroke = (System.Windows.Media.Brush)brushConvert.ConvertFrom("#840000");
            line.StrokeThickness = d_thickness;
            spHCutLine.Children.Add(line);
        }

        public void AddHCutLineLeft3(double left, bool dashFlag)
        {
            // A Border variant: a 1 px wide box placed by its left margin, showing a 0.5 px red
            // left border at the current height.
            Border bor = new Border();
            bor.Width = 1;
            bor.Height = this.ActualHeight;
            bor.Margin = new Thickness(left, 0, 0, 0);
            bor.BorderThickness = new Thickness(0.5, 0, 0, 0);
            SolidColorBrush scb = new SolidColorBrush(Colors.Red);
            bor.BorderBrush = System.Windows.Media.Brushes.Red;
            spHCutLine.Children.Add(bor);
        }

        /// <summary>
        /// 显示时间线和光标处的价格线
        /// </summary>
        /// <param name="show"></param>
        public void ShowPrice(bool show)
        {
            // isShowPrice is also read by the mouse-move handler. Turning it off hides both
            // elements here, and later moves leave the tag collapsed.
            this.isShowPrice = show;
            this.Price.Visibility = (show ? Visibility.Visible : Visibility.Collapsed);
            this.TimeLine.Visibility = (show ? Visibility.Visible : Visibility.Collapsed);
        }

        /// <summary>
        /// 显示当前价格线
        /// </summary>
        /// <param name="price"></param>
        public void ShowNowPrice(double price)
        {
        }

        /// <summary>
        /// 显示买入价格线
        /// </summary>
        public void ShowBuyPrice()
        {
            // Replays the stored values so the line is positioned against the current _bottom and
            // Stretch after a rescale.
            this.ShowBuyPrice(this._buyPrice, this._buyCount, this._buyGain);
        }
        public void ShowBuyPrice(double price, int count, double gain)
        {
            // The values are stored before the visibility test, so a later replay has them even
            // when this call hid the line.
            this._buyPrice = price;
            this._buyCount = count;
            this._buyGain = gain;

            // Hidden while there is no positive scale yet, or when the count is 0 or negative.
            if (this.Stretch > 0f && count > 0)
            {
                // Same price-to-pixel mapping as the Draw methods. For example, ActualHeight 400,
                // _bottom 10, Stretch 0.025 and price 15 give 400 - 5 / 0.025 = 200.
                float height = Convert.ToSingle(this.ActualHeight - ((price) - this._bottom) / this.Stretch);

                Grid grid = this.BuyPrice;
                // The line is placed 64 px from the left and 23 px above the price's row.
                grid.Margin = new Thickness(64, height - 23, 0, 0);

                // The label shows the price, the count, one of three marker characters picked by
                // the sign of gain (zero, positive or negative), and then the gain, all with Prec
                // decimals.
                grid.DataContext = string.Format("{0} 买{1}手 {2}{3}",
                    price.ToString(string.Format("F{0}", Prec)),
                    count,
                    gain == 0 ? "平" : (gain > 0 ? "盈" : "亏"),
                    gain.ToString(string.Format("F{0}", Prec)));
                grid.Visibility = Visibility.Visible;
            }
            else
            {
                this.BuyPrice.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 显示卖出价格线
        /// </summary>
        /// <param name="price"></param>
        public void ShowSoldPrice(double price, int count, double gain)
        {
            // Same as ShowBuyPrice, but with the SoldPrice element, a 24 px upward offset and a
            // different label word. The values are stored first for the parameterless replay.
            this._soldPrice = price;
            this._soldCount = count;
            this._soldGain = gain;

            if (this.Stretch > 0f && count > 0)
            {
                float height = Convert.ToSingle(this.ActualHeight - ((price) - this._bottom) / this.Stretch);

                Grid grid = this.SoldPrice;
                grid.Margin = new Thickness(64, height - 24, 0, 0);
                grid.DataContext = string.Format("{0} 卖{1}手 {2}{3}",
                    price.ToString(string.Format("F{0}", Prec)),
                    count,
                    gain == 0 ? "平" : (gain > 0 ? "盈" : "亏"),
                    gain.ToString(string.Format("F{0}", Prec)));
                grid.Visibility = Visibility.Visible;
            }
            else
            {
                this.SoldPrice.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 显示卖出价格线
        /// </summary>
        public void ShowSoldPrice()
        {
            // Places the sell line again from stored values against the current scale.
            this.ShowSoldPrice(this._soldPrice, this._soldCount, this._soldGain);
        }

        /// <summary>
        /// 显示最高价格线
        /// </summary>
        /// <param name="show"></param>
        public void ShowMaxPrice(bool show)
        {
            // Only switches visibility. DrawKLineBlack sets this label's position and text.
            this.MaxPrice.Visibility = (show ? Visibility.Visible : Visibility.Collapsed);
        }

        /// <summary>
        /// 显示最低价格线
        /// </summary>
        /// <param name="show"></param>
        public void ShowMinPrice(bool show)
        {
            this.MinPrice.Visibility = (show ? Visibility.Visible : Visibility.Collapsed);
        }

        #region K线

        /// <summary>
        /// 开始绘制
        /// </summary>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <param name="range"></param>
        /// <param name="size"></param>
        public void BeginPaint(double min, double max, int range, double size, int chart_type)
        {
            // Set only for a volume range of 20000 or more. The row-label branch then shows values
            // divided by 10000 with the 万 suffix.
            bool isBigPrice = false;
            // The raw extremes are stored before min and max are widened below. DrawKLineBlack
            // compares bar prices with them exactly.
            stockMinPrice = min;
            stockMaxPrice = max;

            // diff is taken before any padding, so both price paddings are fractions of the raw
            // span.
            double diff = max - min;

            // 价格
            if (this.CurrentQuota != Common.Enum.EnumPara.Vol)
            {
                // 显示最高价、最低价
                min -= diff / 20;
            }
            else
            {
                // Volume keeps the given min and rounds max up. Below 10 it becomes 100. Up to 200
                // it snaps to 20, 40, 80, 100, 160 or 200. Below 1000 it rounds up to hundreds,
                // below 5000 to thousands, below 20000 to five-thousands, and beyond that to
                // twenty-thousands. For example, 37 becomes 40, 350 becomes 400, 1200 becomes 2000
                // and 25000 becomes 40000.
                if (max < 10)
                {
                    max = 100;
                }
                else if (max < 20)
                {
                    max = 20;
                }
                else if (max < 40)
                {
                    max = 40;
                }
                else if (max < 80)
                {
                    max = 80;
                }
                else if (max < 100)
                {
                    max = 100;
                }
                else if (max < 160)
                {
                    max = 160;
                }
                else if (max < 200)
                {
                    max = 200;
                }
                else if (max < 1000)
                {
                    max = Math.Ceiling(max / 100) * 100;
                }
                else if (max < 5000)
                {
                    max = Math.Ceiling(max / 1000) * 1000;
                }
                else if (max < 20000)
                {
                    max = Math.Ceiling(max / 5000) * 5000;
                }
                else
                {
                    isBigPrice = true;
                    max = Math.Ceiling(max / 20000) * 20000;
                }
            }

            // For prices, max gets diff/15 of headroom. When the padded span exceeds 8, max is
            // raised so the span becomes a whole multiple of 10. For example, min 100 and max 130
            // give diff 30, min 98.5, max 132 and span 33.5, which rounds to 40, so max becomes
            // 138.5.
            if (this.CurrentQuota != Common.Enum.EnumPara.Vol)
            {
                // 显示最高价、最低价
                max += diff / 15;
                double d_tmp = max - min;
                if (max - min > 8)
                {
                    double d_tmp2 = Math.Ceiling((max - min) / 10) * 10;
                    max = max + d_tmp2 - d_tmp;
                }
            }


            // The check uses the padded or rounded min and max. Equal raw input from the caller at
            // an unchanged size skips the rebuild and keeps the current _top and _bottom.
            if (this._min == min && this._max == max && this._range == range
                && this._size == size && this._ActualWidth == this.ActualWidth && this._ActualHeight == this.ActualHeight)
            {
                return;
            }

            // Both rows and labels are cleared because each branch below adds fresh ones.
            this.PriceChart.RowDefinitions.Clear();
            this.PriceChart.Children.Clear();

            this._min = min;
            this._max = max;
            this._range = range;
            // The slot count is also copied to DDChart, so the child gets the same number of bars
            // used for PartWidth here.
            this.DDChart._range = range;
            this._size = size;
            this._ActualWidth = this.ActualWidth;
            this._ActualHeight = this.ActualHeight;

            // One label per 40 px of height, for example 330 px gives 8. chart_type 1 and 2
            // override this with 3 and 1.
            int count = (int)this.ActualHeight / 40;

            // 只显示最高价和最低价
            if (chart_type == 1)
            {
                count = 3;
            }

            // 显示最高价和最低价 + 中线
            if (chart_type == 2)
            {
                count = 1;
            }

            // Forced odd, for example 8 becomes 9.
            if (count % 2 == 0)
            {
                count++;
            }
            // chart_type 4 is capped at 3 here. Any count up to 3 then fails the count + 1 < 5
            // test below, so this type always ends with count 4.
            if (chart_type == 4)
            {
                if (count > 3)
                {
                    count = 3;
                }
            }

            // count labels split the span into count + 1 equal steps, so _top works out to min +
            // (count + 1) * step, which is max apart from rounding. For example, span 40 with
            // count 9 gives step 4.
            double step = (max - min) / (count + 1);
            this._top = this._min + step * count + step;
            this._bottom = this._min;

            // 只显示最高价和最低价
            if (chart_type == 1)
            {
                // chart_type 1 keeps the same bottom as the default case.
                this._bottom = this._min;
            }
            else if (chart_type == 4)
            {
                if (count + 1 < 5)
                {
                    count = 4;
                }
                // With count 4, chart_type 4 uses five equal steps; span 40 gives step 8.
                step = (max - min) / (count + 1);
                this._top = this._min + step * count + step;
                this._bottom = this._min;
            }

            #region 框字加背景
            // chart_type 4 places labels by pixel margin at multiples of step around value 0,
            // instead of in grid rows.
            if (chart_type == 4)
            {
                // More decimals for very small ranges. The second test overrides the first when
                // _top is below 0.001.
                if (_top < 0.01)
                {
                    //设置精度
                    this.Prec = 4;
                }

                if (_top < 0.001)
                {
                    //设置精度
                    this.Prec = 5;
                }

                // The pixel mapping needs a positive scale. Without one, no labels are placed for
                // chart_type 4.
                if (this.Stretch > 0)
                {

                    #region 保留1行：为上一个bottom留的2倍空间。

                    // value starts at 0, so this block always tries the zero label. It is added
                    // only when its row is more than 6 px inside both edges.
                    double value = 0;
                    float fPriceBottom = 0;

                    if (value == 0)
                    {
                        DataTemplate dataTemplate = this.Resources["PriceLayoutKline"] as DataTemplate;
                        if (dataTemplate != null)
                        {
                            Grid grid = (Grid)dataTemplate.LoadContent();
                            grid.VerticalAlignment = VerticalAlignment.Top;

                            fPriceBottom = Convert.ToSingle(this.ActualHeight - (value - this._bottom) / this.Stretch);
                            if (fPriceBottom > 6 && this.ActualHeight - fPriceBottom > 6)
                            {
                                // The label is lifted 16 px from the value's row, as in the
                                // mouse-move tag.
                                grid.Margin = new Thickness(0, fPriceBottom - 16, 0, 0);

                                grid.DataContext = new System.Collections.Generic.KeyValuePair<string, string>(
                                    value.ToString(string.Format("F{0}", Prec)),
                                    value.ToString(string.Format("F{0}", Prec)));
                                this.PriceChart.Children.Add(grid);
                            }
                        }
                    }
                    #endregion
                    // Up to nine positive multiples of step, stopping at the first one that
                    // reaches _top. Each needs 32 px of clearance from both edges to be added.
                    for (int i = 1; i < 10; i++)
                    {
                        value = step * i;
                        if (value >= this._top)
                        {
                            break;
                        }
                        DataTemplate dataTemplate = this.Resources["PriceLayoutKline"] as DataTemplate;
                        if (dataTemplate != null)
                        {
                            Grid grid = (Grid)dataTemplate.LoadContent();
                            grid.VerticalAlignment = VerticalAlignment.Top;

                            fPriceBottom = Convert.ToSingle(this.ActualHeight - (value - this._bottom) / this.Stretch);
                            if (fPriceBottom > 32 && this.ActualHeight - fPriceBottom > 32)
                            {
                                grid.Margin = new Thickness(0, fPriceBottom - 16, 0, 0);

                                grid.DataContext = new System.Collections.Generic.KeyValuePair<string, string>(
                                    value.ToString(string.Format("F{0}", Prec)),
                                    value.ToString(string.Format("F{0}", Prec)));
                                this.PriceChart.Children.Add(grid);
                            }
                        }
                    }

                    #region 保留3行:为上一个bottom留的2倍空间。
                    // The same for negative multiples, stopping at the first one at or below
                    // _bottom. With a positive step and _bottom at 0 or above, none are placed.
                    for (int i = 1; i < 10; i++)
                    {
                        value = -step * i;
                        if (value <= this._bottom)
                        {
                            break;
                        }

                        DataTemplate dataTemplate = this.Resources["PriceLayoutKline"] as DataTemplate;
                        if (dataTemplate != null)
                        {
                            Grid grid = (Grid)dataTemplate.LoadContent();
                            grid.VerticalAlignment = VerticalAlignment.Top;

                            fPriceBottom = Convert.ToSingle(this.ActualHeight - (value - this._bottom) / this.Stretch);
                            if (fPriceBottom > 32 && this.ActualHeight - fPriceBottom > 32)
                            {
                                grid.Margin = new Thickness(0, fPriceBottom - 16, 0, 0);

                                grid.DataContext = new System.Collections.Generic.KeyValuePair<string, string>(
                                    value.ToString(string.Format("F{0}", Prec)),
                                    value.ToString(string.Format("F{0}", Prec)));
                                this.PriceChart.Children.Add(grid);
                            }
                        }
                    }
                    #endregion
                }
            }
            #endregion
            else
            {
                // Volume labels use whole numbers.
                if (CurrentQuota == Common.Enum.EnumPara.Vol)
                {
                    this.Prec = 0;
                }
                // Layout: a 1* row on top, count rows of 2* and a final 1* row added after the
                // branch. The centre of row count - i then sits (i + 1) / (count + 1) of the
                // height above the bottom, the same place its value min + (i + 1) * step maps to.
                this.PriceChart.RowDefinitions.Add(new RowDefinition());
                for (int i = 0; i < count; i++)
                {
                    //固定高度
                    this.PriceChart.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(2, GridUnitType.Star) });

                    DataTemplate dataTemplate = this.Resources["PriceLayoutKline"] as DataTemplate;
                    if (dataTemplate != null)
                    {
                        Grid grid = (Grid)dataTemplate.LoadContent();
                        // Higher values get lower row numbers, nearer the top. i = 0 lands in row
                        // count, just above the closing row.
                        Grid.SetRow(grid, count - i);
                        if (isBigPrice)
                        {
                            // Values are shown in units of 10000 with the 万 suffix, at the same
                            // precision.
                            grid.DataContext = new System.Collections.Generic.KeyValuePair<string, string>(
                                ((min + (i + 1) * step) / 10000).ToString(string.Format("F{0}", Prec)) + "万",
                                ((min + (i + 1) * step) / 10000).ToString(string.Format("F{0}", Prec)) + "万");
                        }
                        else
                        {
                            grid.DataContext = new System.Collections.Generic.KeyValuePair<string, string>(
                            (min + (i + 1) * step).ToString(string.Format("F{0}", Prec)),
                            (min + (i + 1) * step).ToString(string.Format("F{0}", Prec)));
                        }
                        this.PriceChart.Children.Add(grid);
                    }
                }
            }
            // The closing 1* row is added in both branches, including chart_type 4, which placed
            // its labels by margin.
            this.PriceChart.RowDefinitions.Add(new RowDefinition());


        }

        /// <summary>
        /// 开始绘制分时K线
        /// </summary>
        /// <param name="min"></param>
        /// <param name="max"></param>
        /// <param name="mid"></param>
        /// <param name="range"></param>
        /// <param name="size"></param>
        public void BeginPaintFenshi(double min, double max, double mid, int range, double size)
        {
            // This cache check also compares _mid, the reference price that the labels are built
            // around.
            if (this._min == min && this._max == max
                && this._range == range && this._size == size && this._mid == mid && this._ActualWidth == this.ActualWidth && this._ActualHeight == this.ActualHeight)
            {
                return;
            }

            this.PriceChart.RowDefinitions.Clear();
            this.PriceChart.Children.Clear();

            this._min = min;
            this._max = max;
            this._mid = mid;
            this._range = range;
            this.DDChart._range = range;
            this._size = size;
            this._ActualWidth = this.ActualWidth;
            this._ActualHeight = this.ActualHeight;

            int count = (int)this.ActualHeight / 40;
            count = (int)this.ActualHeight / 60;
            // One label per 60 px, forced odd so the middle label lands on mid. For example, 420
            // px gives 7.
            if (count % 2 == 0)
            {
                count++;
            }

            // The wider side of mid sets the half-range, so the scale is symmetric about mid.
            double up = max - mid;
            double down = mid - min;
            if (down > up)
            {
                up = down;
            }
            // For example, mid 10, max 10.5, min 9.8 and count 7 give up = 0.5 and dint = 1.0 / 8
            // = 0.125.
            double dint = up * 2 / (count + 1);

            // 数量上下差异化
            double step = dint == 0 ? 0 : (int)(dint / size + 1) * size;
            // step is dint raised to the next multiple of size; an exact multiple still moves up
            // one. Size 0.01 turns 0.125 into 0.13. _top and _bottom then lie count / 2 + 1 steps
            // from mid, here 10.52 and 9.48. A dint of 0 gives step 0 and a zero-height range.
            this._top = this._mid + step * (count / 2 + 1);
            this._bottom = this._mid - step * (count / 2 + 1);

            this.PriceChart.RowDefinitions.Add(new RowDefinition());
            System.Windows.Media.ColorConverter cc = new System.Windows.Media.ColorConverter();
            for (int i = 0; i < count; i++)
            {
                //固定高度
                this.PriceChart.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(2, GridUnitType.Star) });

                // Label i sits (count / 2 - i) steps below mid. With count 7 and step 0.13, i = 0
                // gives 9.61 and i = 3 gives mid itself.
                double dprice = mid - (count / 2 - i) * step;
                // Percent change from mid with two decimals. A mid of 0 shows 0.00% for every row.
                string sper = ((mid == 0) ? 0 : (dprice - mid) / mid * 100).ToString("F2") + "%";

                // The middle row uses the PriceLayout2 template. Every other row uses PriceLayout
                // with a colour chosen by its side of mid.
                if (count / 2 != i)
                {
                    DataTemplate dataTemplate = this.Resources["PriceLayout"] as DataTemplate;
                    if (dataTemplate != null)
                    {
                        Grid grid = (Grid)dataTemplate.LoadContent();
                        Grid.SetRow(grid, count - i);
                        // Rows below mid get #00E700 and rows above get #FF3C39.
                        if (count / 2 > i)
                        {
                            grid.SetValue(Control.ForegroundProperty,
                                new SolidColorBrush(
                                    (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#00E700")));
                        }
                        else if (count / 2 != i && count / 2 != i)
                        {
                            grid.SetValue(Control.ForegroundProperty,
                                new SolidColorBrush(
                                    (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF3C39")));
                        }
                        if (count / 2 != i)
                        {
                            // The label pairs the price with Prec decimals and its percent text.
                            grid.DataContext = new System.Collections.Generic.KeyValuePair<string, string>(dprice.ToString(string.Format("F{0}", Prec)), sper);
                            this.PriceChart.Children.Add(grid);
                        }
                    }
                }
                else
                {
                    DataTemplate dataTemplate = this.Resources["PriceLayout2"] as DataTemplate;
                    if (dataTemplate != null)
                    {
                        Grid grid = (Grid)dataTemplate.LoadContent();
                        Grid.SetRow(grid, count - i);
                        grid.DataContext = new System.Collections.Generic.KeyValuePair<string, string>(dprice.ToString(string.Format("F{0}", Prec)), sper);
                        this.PriceChart.Children.Add(grid);
                    }
                }
            }
            // Closing 1* row, matching the opening one, so row centres line up with the step grid.
            this.PriceChart.RowDefinitions.Add(new RowDefinition());
        }

        public void BeginPaintLightning(double min, double max, int range, double size, int chart_type)
        {
            // The raw extremes are kept for the max and min labels. Both ends are then padded by a
            // thirtieth of the span without rounding, for example 100 and 130 become 99 and 131.
            stockMinPrice = min;
            stockMaxPrice = max;

            double diff = max - min;

            // 最高价下边一点，最低价上边一点
            min -= diff / 30;
            max += diff / 30;

            // Same cache check as BeginPaint, comparing the padded values.
            if (this._min == min && this._max == max && this._range == range
                && this._size == size && this._ActualWidth == this.ActualWidth && this._ActualHeight == this.ActualHeight)
            {
                return;
            }

            this.PriceChart.RowDefinitions.Clear();
            this.PriceChart.Children.Clear();

            this._min = min;
            this._max = max;
            this._range = range;
            this.DDChart._range = range;
            this._size = size;
            this._ActualWidth = this.ActualWidth;
            this._ActualHeight = this.ActualHeight;

            // Label count, step, _top and _bottom work as in BeginPaint. This variant uses the
            // PriceLayout template throughout and has no volume handling.
            int count = (int)this.ActualHeight / 40;

            // 只显示最高价和最低价
            if (chart_type == 1)
            {
                count = 3;
            }

            // 显示最高价和最低价 + 中线
            if (chart_type == 2)
            {
                count = 1;
            }

            if (count % 2 == 0)
            {
                count++;
            }
            if (chart_type == 4)
            {
                if (count > 3)
                {
                    count = 3;
                }
            }

            double step = (max - min) / (count + 1);
            this._top = this._min + step * count + step;
            this._bottom = this._min;

            // 只显示最高价和最低价
            if (chart_type == 1)
            {
                this._bottom = this._min;
            }
            else if (chart_type == 4)
            {
                if (count + 1 < 5)
                {
                    count = 4;
                }
                step = (max - min) / (count + 1);
                this._top = this._min + step * count + step;
                this._bottom = this._min;
            }

            #region 框字加背景
            // chart_type 4 labels are placed by margin as in BeginPaint, with the PriceLayout
            // template.
            if (chart_type == 4)
            {
                if (_top < 0.01)
                {
                    //设置精度
                    this.Prec = 4;
                }

                if (_top < 0.001)
                {
                    //设置精度
                    this.Prec = 5;
                }

                if (this.Stretch > 0)
                {

                    #region 保留1行：为上一个bottom留的2倍空间。

                    double value = 0;
                    float fPriceBottom = 0;

                    if (value == 0)
                    {
                        DataTemplate dataTemplate = this.Resources["PriceLayout"] as DataTemplate;
                        if (dataTemplate != null)
                        {
                            Grid grid = (Grid)dataTemplate.LoadContent();
                            grid.VerticalAlignment = VerticalAlignment.Top;

                            fPriceBottom = Convert.ToSingle(this.ActualHeight - (value - this._bottom) / this.Stretch);
                            if (fPriceBottom > 6 && this.ActualHeight - fPriceBottom > 6)
                            {
                                grid.Margin = new Thickness(0, fPriceBottom - 16, 0, 0);

                                grid.DataContext = new System.Collections.Generic.KeyValuePair<string, string>(
                                    value.ToString(string.Format("F{0}", Prec)),
                                    value.ToString(string.Format("F{0}", Prec)));
                                this.PriceChart.Children.Add(grid);
                            }
                        }
                    }
                    #endregion
                    for (int i = 1; i < 10; i++)
                    {
                        value = step * i;
                        if (value >= this._top)
                        {
                            break;
                        }
                        DataTemplate dataTemplate = this.Resources["PriceLayout"] as DataTemplate;
                        if (dataTemplate != null)
                        {
                            Grid grid = (Grid)dataTemplate.LoadContent();
                            grid.VerticalAlignment = VerticalAlignment.Top;

                            fPriceBottom = Convert.ToSingle(this.ActualHeight - (value - this._bottom) / this.Stretch);
                            if (fPriceBottom > 32 && this.ActualHeight - fPriceBottom > 32)
                            {
                                grid.Margin = new Thickness(0, fPriceBottom - 16, 0, 0);

                                grid.DataContext = new System.Collections.Generic.KeyValuePair<string, string>(
                                    value.ToString(string.Format("F{0}", Prec)),
                                    value.ToString(string.Format("F{0}", Prec)));
                                this.PriceChart.Children.Add(grid);
                            }
                        }
                    }

                    #region 保留3行:为上一个bottom留的2倍空间。
                    for (int i = 1; i < 10; i++)
                    {
                        value = -step * i;
                        if (value <= this._bottom)
                        {
                            break;
                        }
                        DataTemplate dataTemplate = this.Resources["PriceLayout"] as DataTemplate;
                        if (dataTemplate != null)
                        {
                            Grid grid = (Grid)dataTemplate.LoadContent();
                            grid.VerticalAlignment = VerticalAlignment.Top;

                            fPriceBottom = Convert.ToSingle(this.ActualHeight - (value - this._bottom) / this.Stretch);
                            if (fPriceBottom > 32 && this.ActualHeight - fPriceBottom > 32)
                            {
                                grid.Margin = new Thickness(0, fPriceBottom - 16, 0, 0);

                                grid.DataContext = new System.Collections.Generic.KeyValuePair<string, string>(
                                    value.ToString(string.Format("F{0}", Prec)),
                                    value.ToString(string.Format("F{0}", Prec)));
                                this.PriceChart.Children.Add(grid);
                            }
                        }
                    }
                    #endregion
                }
            }
            #endregion 框字加背景
            else
            {
                // Same row layout as BeginPaint. Each label shows the value with Prec decimals in
                // both fields.
                this.PriceChart.RowDefinitions.Add(new RowDefinition());
                for (int i = 0; i < count; i++)
                {
                    //固定高度
                    this.PriceChart.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(2, GridUnitType.Star) });

                    DataTemplate dataTemplate = this.Resources["PriceLayout"] as DataTemplate;
                    if (dataTemplate != null)
                    {
                        Grid grid = (Grid)dataTemplate.LoadContent();
                        Grid.SetRow(grid, count - i);
                        grid.DataContext = new System.Collections.Generic.KeyValuePair<string, string>(
                            (min + (i + 1) * step).ToString(string.Format("F{0}", Prec)),
                            (min + (i + 1) * step).ToString(string.Format("F{0}", Prec)));
                        this.PriceChart.Children.Add(grid);
                    }
                }
            }
            this.PriceChart.RowDefinitions.Add(new RowDefinition());
        }

        /// <summary>
        /// 结束绘制
        /// </summary>
        public void EndPaint()
        {
            // Skipped until a slot count is set and the control is taller than 1 px. The queued
            // data then stays in the lists until a later call gets through.
            if (this._range > 0 && this.ActualHeight > 1)
            {
                // The child receives the visible range that all queued coordinates were computed
                // from.
                Canvas.MaxValue = this._top;
                Canvas.MinValue = this._bottom;

                // The main host grid is cleared and rebuilt only while the shared reCalcFlag is
                // set.
                if (reCalcFlag)
                {
                    this.DDChart.HostGrid.Children.Clear();

                    // DrawTestChart runs after HostGrid is emptied and before the lists filled by
                    // the Draw methods are cleared.
                    this.DDChart.DrawTestChart();

                    // Clearing here means each pass must queue its shapes again before the next
                    // EndPaint.
                    this.DDChart.rectListA.Clear();
                    this.DDChart.rectListB.Clear();
                    this.DDChart.rectListB1.Clear();
                    this.DDChart.rectListC.Clear();
                    this.DDChart.rectListD.Clear();
                    this.DDChart.rectListE.Clear();
                    this.DDChart.rectListF.Clear();
                    this.DDChart.rectListG.Clear();
                    this.DDChart.lineListA.Clear();
                    this.DDChart.lineListB.Clear();
                    this.DDChart.lineListB1.Clear();
                    this.DDChart.lineListE.Clear();
                    this.DDChart.lineListF.Clear();
                    this.DDChart.lineListG.Clear();
                    this.DDChart.textListA.Clear();

                    // Curve points are handed over just before UpdateHostGrid. This control's
                    // dictionary is then cleared so the next pass collects from empty.
                    this.DDChart.PalettesPoint = this.PalettesPoint;
                    this.DDChart.UpdateHostGrid();
                    this.PalettesPoint.Clear();
                }
               
                // The Last layer repeats the same sequence on its own host grid and lists on every
                // call, whatever reCalcFlag is.
                this.DDChart.HostGridLast.Children.Clear();
                this.DDChart.DrawTestChartLast();

                this.DDChart.rectListALast.Clear();
                this.DDChart.rectListBLast.Clear();
                this.DDChart.rectListB1Last.Clear();
                this.DDChart.rectListCLast.Clear();
                this.DDChart.rectListDLast.Clear();
                this.DDChart.rectListELast.Clear();
                this.DDChart.rectListFLast.Clear();
                this.DDChart.rectListGLast.Clear();
                this.DDChart.lineListALast.Clear();
                this.DDChart.lineListBLast.Clear();
                this.DDChart.lineListB1Last.Clear();
                this.DDChart.lineListELast.Clear();
                this.DDChart.lineListFLast.Clear();
                this.DDChart.lineListGLast.Clear();
                this.DDChart.textListALast.Clear();

                this.DDChart.PalettesPointLast = this.PalettesPointLast;
                this.DDChart.UpdateHostGridLast();
                this.PalettesPointLast.Clear();
            }
        }

        public float PartWidth
        {
            get
            {
                // The usable width is ActualWidth minus 128 px, split into two parts per bar. For
                // example, 928 px and range 100 give 4 px, so bar now is centred at (2 * now + 1)
                // * 4. Range 0 divides by zero in double arithmetic and gives infinity or NaN, not
                // an exception.
                return Convert.ToSingle((this.ActualWidth - 128) / (this._range * 2));
            }
        }

        public float DiffPartWidth
        {
            get
            {
                // Same formula as PartWidth. DrawVLine uses it when diffFlag is set.
                return Convert.ToSingle((this.ActualWidth - 128) / (this._range * 2));
            }
        }

        /// <summary>
        /// 价格和高度的比例
        /// </summary>
        public float Stretch
        {
            get
            {
                // Value per pixel. Dividing (value - _bottom) by it gives pixels above the bottom
                // edge; for example, 10 to 20 over 400 px gives 0.025, so 15 maps to y 200. It is
                // 0 until a range is set, which is why several callers test it.
                return Convert.ToSingle((this._top - this._bottom) / this.ActualHeight);
            }
        }

        private string ShowStyle
        {
            get;
            set;
        }

        /// <summary>
        /// 设置显示样式
        /// </summary>
        /// <param name="style"></param>
        public void SetShowStyle(string style)
        {
            // "Trend" sets Bker's DataContext to 64; any other style sets it to 0.
            this.ShowStyle = style;
            if (style == "Trend")
            {
                this.Bker.DataContext = 64;
            }
            else
            {
                this.Bker.DataContext = 0;
            }
        }

        /// <summary>
        /// 绘制竖线
        /// </summary>
        /// <param name="color"></param>
        /// <param name="value"></param>
        /// <param name="now"></param>
        public void DrawVLine(string color, double value, int now, bool last, bool diffFlag = false)
        {
            if (!DrawVLineFlag)
            {
                return;
            }

            // Row of the value. The line runs from here down to the bottom edge.
            float fBottom = Convert.ToSingle(this.ActualHeight - ((value) - this._bottom) / this.Stretch);

            // Bar centre: 2 * (now + 1) - 1 slots from the left, that is (2 * now + 1) *
            // PartWidth.
            float left = (2 * (now + 1) - 1) * this.PartWidth;
            if (diffFlag)
            {
                left = (2 * (now + 1) - 1) * this.DiffPartWidth;
            }

            // DrawType 1 adds a 1 px filled Rectangle to RectShape. DrawType 2 queues an XLine on
            // DDChart.
            if (DrawType == 1)
            {
                Rectangle line = new Rectangle();
                SolidColorBrush brush = new SolidColorBrush(
                                        (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(color));
                line.Fill = brush;
                line.Width = 1;
                line.Height = this.ActualHeight - fBottom;
                System.Windows.Controls.Canvas.SetLeft(line, left);
                System.Windows.Controls.Canvas.SetTop(line, fBottom);
                this.RectShape.Add(line);
            }
            else if (DrawType == 2)
            {
                XLine line = new XLine();
                line.X1 = left;
                line.Y1 = fBottom;
                line.X2 = left;
                // A value below _bottom maps below the control. The length is then clamped to 0
                // rather than drawn upward.
                line.Y2 = fBottom + ((this.ActualHeight - fBottom) > 0 ? (this.ActualHeight - fBottom) : 0);
                if (last)
                {
                    // last picks the Last-layer G list; otherwise the main one.
                    this.DDChart.lineListGLast.Add(line);
                }
                else
                {
                    this.DDChart.lineListG.Add(line);
                }       
            }
        }

        /// <summary>
        /// 绘制竖线
        /// </summary>
        /// <param name="color"></param>
        /// <param name="now"></param>
        public void DrawVLine(string color, double top, double bottom, int now, bool last)
        {
            if (!DrawVLineFlag)
            {
                return;
            }

            // With no scale, the divisions below would not give finite rows, so nothing is drawn.
            if (Stretch == 0)
            {
                return;
            }
            // For top > 0 the segment starts at top's row, otherwise at bottom's, and spans their
            // distance. With bottom 0, top 2 draws from the row of 2 down to the zero row, and top
            // -2 draws from the zero row down to the row of -2.
            float fTop = Convert.ToSingle(this.ActualHeight - ((top) - this._bottom) / this.Stretch);
            float fBottom = Convert.ToSingle(this.ActualHeight - ((bottom) - this._bottom) / this.Stretch);

            float left = (2 * (now + 1) - 1) * this.PartWidth;
            if (DrawType == 1)
            {
                Rectangle line = new Rectangle();
                SolidColorBrush brush = new SolidColorBrush(
                                        (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(color));
                line.Fill = brush;
                line.Width = 1;
                line.Height = Math.Abs(fBottom - fTop);
                System.Windows.Controls.Canvas.SetLeft(line, left);
                System.Windows.Controls.Canvas.SetTop(line, (top > 0) ? fTop : fBottom);
                this.RectShape.Add(line);
            }
            else if (DrawType == 2)
            {
                // In DrawType 2 only the two MACD colour strings draw, into lists E and F. String
                // == compares by value, and any other colour draws nothing.
                if (color == BrushManager.PositiveMACDColor)
                {
                    if (last)
                    {
                        XLine line2 = new XLine();
                        line2.X1 = left;
                        line2.Y1 = (top > 0) ? fTop : fBottom;
                        line2.X2 = left;
                        line2.Y2 = ((top > 0) ? fTop : fBottom) + Math.Abs(fBottom - fTop);
                        this.DDChart.lineListELast.Add(line2);
                    }
                    else
                    {
                        XLine line2 = new XLine();
                        line2.X1 = left;
                        line2.Y1 = (top > 0) ? fTop : fBottom;
                        line2.X2 = left;
                        line2.Y2 = ((top > 0) ? fTop : fBottom) + Math.Abs(fBottom - fTop);
                        this.DDChart.lineListE.Add(line2);
                    }
                }
                if (color == BrushManager.NegativeMACDColor)
                {
                    if (last)
                    {
                        XLine line2 = new XLine();
                        line2.X1 = left;
                        line2.Y1 = (top > 0) ? fTop : fBottom;
                        line2.X2 = left;
                        line2.Y2 = ((top > 0) ? fTop : fBottom) + Math.Abs(fBottom - fTop);
                        this.DDChart.lineListFLast.Add(line2);
                    }
                    else
                    {
                        XLine line2 = new XLine();
                        line2.X1 = left;
                        line2.Y1 = (top > 0) ? fTop : fBottom;
                        line2.X2 = left;
                        line2.Y2 = ((top > 0) ? fTop : fBottom) + Math.Abs(fBottom - fTop);
                        this.DDChart.lineListF.Add(line2);
                    }
                     
                }
            }
        }

        /// <summary>
        /// 绘制矩形
        /// </summary>
        /// <param name="top"></param>
        /// <param name="bottom"></param>
        /// <param name="now"></param>
        public void DrawRect(System.Windows.Media.Brush brush, double top, double bottom, int now, bool last)
        {
            if (!DrawRectFlag)
            {
                return;
            }

            // Both ends use the shared mapping. A higher value gets the smaller y.
            float fTop = Convert.ToSingle(this.ActualHeight - ((top) - this._bottom) / this.Stretch);
            float fBottom = Convert.ToSingle(this.ActualHeight - ((bottom) - this._bottom) / this.Stretch);

            // The outline spans 1.6 slots centred on the bar. With PartWidth 4 and now 0 that is x
            // 0.8 to 7.2.
            float left = Convert.ToSingle((2 * (now + 1) - 1.8) * this.PartWidth);
            float right = Convert.ToSingle((2 * (now + 1) - 0.2) * this.PartWidth);
            if (DrawType == 1)
            {
                Rectangle line = new Rectangle();
                line.Stroke = brush;

                line.Width = right - left;
                // The height is clamped to 0 when bottom maps above top.
                line.Height = (fBottom - fTop) > 0 ? (fBottom - fTop) : 0;
                System.Windows.Controls.Canvas.SetLeft(line, left);
                System.Windows.Controls.Canvas.SetTop(line, fTop);
                this.RectShape.Add(line);
            }
            else if (DrawType == 2)
            {
                if (last)
                {
                    // Outlines go to the C lists; FillRect uses the D lists.
                    this.DDChart.rectListCLast.Add(new Rect(left, fTop, right - left, (fBottom - fTop) > 0 ? (fBottom - fTop) : 0));
                }
                else
                {
                    this.DDChart.rectListC.Add(new Rect(left, fTop, right - left, (fBottom - fTop) > 0 ? (fBottom - fTop) : 0));
                }

            }
        }

        /// <summary>
        /// 填充矩形
        /// </summary>
        /// <param name="top"></param>
        /// <param name="bottom"></param>
        /// <param name="now"></param>
        public void FillRect(System.Windows.Media.Brush brush, double top, double bottom, int now, bool last)
        {
            if (!DrawRectFlag)
            {
                return;
            }

            float fTop = Convert.ToSingle(this.ActualHeight - ((top) - this._bottom) / this.Stretch);
            float fBottom = Convert.ToSingle(this.ActualHeight - ((bottom) - this._bottom) / this.Stretch);

            // The fill is 1.5 slots wide, 0.05 slot narrower than the DrawRect outline on each
            // side. For the same example that is 1.0 to 7.0.
            float left = Convert.ToSingle((2 * (now + 1) - 1.75) * this.PartWidth);
            float right = Convert.ToSingle((2 * (now + 1) - 0.25) * this.PartWidth);

            if (DrawType == 1)
            {
                Rectangle line = new Rectangle();
                line.Fill = brush;

                line.Width = right - left;
                line.Height = (fBottom - fTop) > 0 ? (fBottom - fTop) : 0;
                System.Windows.Controls.Canvas.SetLeft(line, left);
                System.Windows.Controls.Canvas.SetTop(line, fTop);
                this.RectShape.Add(line);
            }
            else if (DrawType == 2)
            {
                // last picks the Last-layer D list; otherwise the main one. Height is clamped at 0
                // as in DrawRect.
                if (last)
                {
                    this.DDChart.rectListDLast.Add(new Rect(left, fTop, right - left, (fBottom - fTop) > 0 ? (fBottom - fTop) : 0));
                }
                else
                {
                    this.DDChart.rectListD.Add(new Rect(left, fTop, right - left, (fBottom - fTop) > 0 ? (fBottom - fTop) : 0));
                }
            }
        }

        /// <summary>
        /// 绘制一个黑边的股票K线
        /// </summary>
        /// <param name="stock"></param>
        public void DrawKLineBlack(Stock stock, int now, bool last)
        {
            if (!DrawKLineBlackFlag)
            {
                return;
            }

            // K线上对应的坐标
            float open = Convert.ToSingle(this.ActualHeight - (stock.Open - this._bottom) / this.Stretch);
            float close = Convert.ToSingle(this.ActualHeight - (stock.Close - this._bottom) / this.Stretch);
            float high = Convert.ToSingle(this.ActualHeight - (stock.High - this._bottom) / this.Stretch);
            float low = Convert.ToSingle(this.ActualHeight - (stock.Low - this._bottom) / this.Stretch);

            // 当前画图位置
            float left = Convert.ToSingle((2 * (now + 1) - 1.8) * this.PartWidth);
            float right = Convert.ToSingle((2 * (now + 1) - 0.2) * this.PartWidth);

            // K线包含区间最高价时显示最高价
            if (stock.Close == stockMaxPrice || stock.Open == stockMaxPrice || stock.High == stockMaxPrice || stock.Low == stockMaxPrice)
            {
                float lineX = (2 * (now + 1) - 1) * this.PartWidth;
                // Starting from 0, the largest positive price of the four wins and sets the label
                // row. If all four are 0 or below, the label row stays 0.
                double tmpMax = 0;
                double top = 0;
                if (stock.Close > tmpMax)
                {
                    tmpMax = stock.Close;
                    top = close;
                }
                if (stock.Open > tmpMax)
                {
                    tmpMax = stock.Open;
                    top = open;
                }
                if (stock.High > tmpMax)
                {
                    tmpMax = stock.High;
                    top = high;
                }
                if (stock.Low > tmpMax)
                {
                    tmpMax = stock.Low;
                    top = low;
                }
                // The label sits 20 px above that row. Its right margin is ActualWidth - lineX -
                // 64, measured from the bar centre.
                this.MaxPrice.Margin = new Thickness(0, top - 20, this.ActualWidth - lineX - 64, 0);
                this.MaxPrice.DataContext = tmpMax.ToString(string.Format("F{0}", Prec));
            }
            // K线包含区间最低价时显示最低价
            if (stock.Close == stockMinPrice || stock.Open == stockMinPrice || stock.High == stockMinPrice || stock.Low == stockMinPrice)
            {
                float lineX = (2 * (now + 1) - 1) * this.PartWidth;
                // Starting at double.MaxValue, the first price always replaces it, so the lowest
                // of the four sets the row. No vertical offset is applied.
                double tmpMin = double.MaxValue;
                double bottom = 0;
                if (stock.Close < tmpMin)
                {
                    tmpMin = stock.Close;
                    bottom = close;
                }
                if (stock.Open < tmpMin)
                {
                    tmpMin = stock.Open;
                    bottom = open;
                }
                if (stock.High < tmpMin)
                {
                    tmpMin = stock.High;
                    bottom = high;
                }
                if (stock.Low < tmpMin)
                {
                    tmpMin = stock.Low;
                    bottom = low;
                }
                this.MinPrice.Margin = new Thickness(0, bottom, this.ActualWidth - lineX - 64, 0);
                this.MinPrice.DataContext = tmpMin.ToString(string.Format("F{0}", Prec));
            }

            // 价格阳线绘制（中间的方框表示开盘价收盘价是红线框，开盘价小于收盘价）
            if (stock.Close > stock.Open)
            {
                // 绘制上框
                if (right - left > 3)
                {
                    // The body is drawn only when the box is wider than 3 px, that is when
                    // PartWidth is above 1.875, since the box is 1.6 slots wide.
                    if (DrawType == 1)
                    {
                        Rectangle rect = new Rectangle();
                        rect.Stroke = new SolidColorBrush(
                                                (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(BrushManager.PositiveLineColor));
                        rect.Width = right - left;
                        rect.Height = open - close;
                        System.Windows.Controls.Canvas.SetLeft(rect, left);
                        System.Windows.Controls.Canvas.SetTop(rect, close);
                        this.RectShape.Add(rect);
                    }
                    else if (DrawType == 2)
                    {
                        // On a rising bar close is above open on screen, so the box starts at
                        // close's row with height open - close.
                        Rect rectSub = new Rect(left, close, right - left, open - close);
                        if (last)
                        {
                            this.DDChart.rectListALast.Add(rectSub);
                        }
                        else
                        {
                            this.DDChart.rectListA.Add(rectSub);
                        }
                    }

                }

                // 竖线的绘制（代表价格上下波动的竖线，开盘价收盘价是红线框，开盘价小于收盘价）
                if (DrawType == 1)
                {
                    // DrawType 1 draws the upper wick as a 1 px rectangle from high to close.
                    Rectangle line = new Rectangle();
                    line.Stroke = BrushManager.PositiveLine;
                    line.Stroke = new SolidColorBrush(
                                            (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(BrushManager.PositiveLineColor));
                    line.Width = 1;
                    line.Height = close - high;
                    System.Windows.Controls.Canvas.SetLeft(line, (2 * (now + 1) - 1) * this.PartWidth);
                    System.Windows.Controls.Canvas.SetTop(line, high);
                    this.RectShape.Add(line);
                }
                else if (DrawType == 2)
                {
                    // 如果最高价比收盘价高，则高位也取为收盘价。避免如165.03手下输入165.035这样，绘图的时候收盘价误认为高位价的报错。
                    if (high > close)
                    {
                        // y grows downward, so high > close here means the high price is below the
                        // close price. The upper wick then collapses to zero length.
                        close = high;
                    }

                    if (last)
                    {

                        XLine line = new XLine();
                        line.X1 = (2 * (now + 1) - 1) * this.PartWidth;
                        line.Y1 = high;
                        line.X2 = (2 * (now + 1) - 1) * this.PartWidth;
                        line.Y2 = close;

                        // Upper wick from high to close, in the A list of the chosen layer.
                        this.DDChart.lineListALast.Add(line);
                    }
                    else
                    {
                        XLine line = new XLine();
                        line.X1 = (2 * (now + 1) - 1) * this.PartWidth;
                        line.Y1 = high;
                        line.X2 = (2 * (now + 1) - 1) * this.PartWidth;
                        line.Y2 = close;

                        this.DDChart.lineListA.Add(line);
                    }
                }

                if (DrawType == 1)
                {
                    Rectangle line = new Rectangle();
                    line.Stroke = new SolidColorBrush(
                                            (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(BrushManager.PositiveLineColor));
                    line.Width = 1;
                    line.Height = low - open;
                    System.Windows.Controls.Canvas.SetLeft(line, (2 * (now + 1) - 1) * this.PartWidth);
                    System.Windows.Controls.Canvas.SetTop(line, open);
                    this.RectShape.Add(line);
                }
                else if (DrawType == 2)
                {
                    if (last)
                    {
                        // Lower wick from the open row down to the low row.
                        XLine line = new XLine();
                        line.X1 = (2 * (now + 1) - 1) * this.PartWidth;
                        line.Y1 = open;
                        line.X2 = (2 * (now + 1) - 1) * this.PartWidth;
                        line.Y2 = low;
                        this.DDChart.lineListALast.Add(line);
                    }
                    else
                    {
                        XLine line = new XLine();
                        line.X1 = (2 * (now + 1) - 1) * this.PartWidth;
                        line.Y1 = open;
                        line.X2 = (2 * (now + 1) - 1) * this.PartWidth;
                        line.Y2 = low;
                        this.DDChart.lineListA.Add(line);
                    }
                }
            }
            else
            {
                // Equal open and close: a 0.5 px tall box at that row and a full high-to-low wick,
                // both in the B1 lists.
                if (stock.Close == stock.Open)
                {
                    if (right - left > 3)
                    {
                        if (DrawType == 2)
                        {
                            Rect rectSub = new Rect(left, close, right - left, 0.5);

                            if (last)
                            {
                                this.DDChart.rectListB1Last.Add(rectSub);
                            }
                            else
                            {
                                this.DDChart.rectListB1.Add(rectSub);
                            }
                        }
                    }

                    if (DrawType == 2)
                    {
                        if (last)
                        {
                            XLine line = new XLine();
                            line.X1 = (2 * (now + 1) - 1) * this.PartWidth;
                            line.Y1 = high;
                            line.X2 = (2 * (now + 1) - 1) * this.PartWidth;
                            line.Y2 = low;
                            this.DDChart.lineListB1Last.Add(line);
                        }
                        else
                        {
                            XLine line = new XLine();
                            line.X1 = (2 * (now + 1) - 1) * this.PartWidth;
                            line.Y1 = high;
                            line.X2 = (2 * (now + 1) - 1) * this.PartWidth;
                            line.Y2 = low;
                            this.DDChart.lineListB1.Add(line);
                        }
                    }
                }
                else
                {
                    // Falling bar: open is above close on screen, so the box starts at open. A
                    // single line covers high to low. This branch queues the same data whatever
                    // DrawType is.
                    if (right - left > 3)
                    {
                        Rect rectSub = new Rect(left, open, right - left, close - open);

                        if (last)
                        {
                            this.DDChart.rectListBLast.Add(rectSub);
                        }
                        else
                        {
                            this.DDChart.rectListB.Add(rectSub);
                        }
                    }

                    if (last)
                    {
                        XLine line = new XLine();
                        line.X1 = (2 * (now + 1) - 1) * this.PartWidth;
                        line.Y1 = high;
                        line.X2 = (2 * (now + 1) - 1) * this.PartWidth;
                        line.Y2 = low;
                        this.DDChart.lineListBLast.Add(line);
                    }
                    else
                    {
                        XLine line = new XLine();
                        line.X1 = (2 * (now + 1) - 1) * this.PartWidth;
                        line.Y1 = high;
                        line.X2 = (2 * (now + 1) - 1) * this.PartWidth;
                        line.Y2 = low;
                        this.DDChart.lineListB.Add(line);
                    }
                }
            }
        }

        public void DrawKLineBlack2(Stock stock, int now, bool last)
        {
            if (!DrawKLineBlackFlag)
            {
                return;
            }

            // K线上对应的坐标
            float open = Convert.ToSingle(this.ActualHeight - (stock.Open - this._bottom) / this.Stretch);
            float close = Convert.ToSingle(this.ActualHeight - (stock.Close - this._bottom) / this.Stretch);
            float high = Convert.ToSingle(this.ActualHeight - (stock.High - this._bottom) / this.Stretch);
            float low = Convert.ToSingle(this.ActualHeight - (stock.Low - this._bottom) / this.Stretch);

            // 当前画图位置
            float left = Convert.ToSingle((2 * (now + 1) - 1.8) * this.PartWidth) + this.PartWidth * 0.2f;
            float right = Convert.ToSingle((2 * (now + 1) - 0.2) * this.PartWidth) + this.PartWidth * 0.2f;

            // The text row comes from the "LL" index when "A" is 0 or more, otherwise from "HH".
            // It is mapped to y like a price.
            double maxminTmp = (stock.TryGetIndex("A") >= 0) ? stock.TryGetIndex("LL") : stock.TryGetIndex("HH");
            float maxminTmpY = Convert.ToSingle(this.ActualHeight - (maxminTmp - this._bottom) / this.Stretch);

            // A "Cross" index of -1 queues the "卖出" text and 1 queues "买入", 10 px above that row.
            // Any other value queues no text.
            if (stock.TryGetIndex("Cross") == -1)
            {
                XText text = new XText();
                text.Text = "卖出";
                text.X1 = left;
                text.Y1 = maxminTmpY - 10;

                if (last)
                {
                    this.DDChart.textListALast.Add(text);
                }
                else
                {
                    this.DDChart.textListA.Add(text);
                }
            }
            if (stock.TryGetIndex("Cross") == 1)
            {
                XText text = new XText();
                text.Text = "买入";
                text.X1 = left;
                text.Y1 = maxminTmpY - 10;

                if (last)
                {
                    this.DDChart.textListALast.Add(text);
                }
                else
                {
                    this.DDChart.textListA.Add(text);
                }
            }

            // Comparing "HH1" with "LL1" picks the A lists (box plus two wick lines) or the B
            // lists (box plus one high-to-low line).
            if (stock.TryGetIndex("HH1") <= stock.TryGetIndex("LL1"))
            {
                // The box starts at the upper of open and close on screen and takes their gap as
                // height, so either direction works.
                Rect rectSub = new Rect(left, ((open > close) ? close : open), right - left, Math.Abs(open - close));

                if (last)
                {
                    this.DDChart.rectListALast.Add(rectSub);
                }
                else
                {
                    this.DDChart.rectListA.Add(rectSub);
                }


                XLine line = new XLine();
                line.X1 = (2 * (now + 1) - 1) * this.PartWidth;
                // Lower wick: from the lower box edge (the larger y) to the largest y among the
                // four prices.
                line.Y1 = Math.Max(open, close);
                line.X2 = (2 * (now + 1) - 1) * this.PartWidth;
                line.Y2 = Math.Max(Math.Max(open, close), Math.Max(low, high));

                if (last)
                {
                    this.DDChart.lineListALast.Add(line);
                }
                else
                {
                    this.DDChart.lineListA.Add(line);
                }

                line = new XLine();
                line.X1 = (2 * (now + 1) - 1) * this.PartWidth;
                // Upper wick: from the upper box edge to the smallest y among the four prices.
                line.Y1 = Math.Min(open, close);
                line.X2 = (2 * (now + 1) - 1) * this.PartWidth;
                line.Y2 = Math.Min(Math.Min(open, close), Math.Min(low, high));

                if (last)
                {
                    this.DDChart.lineListALast.Add(line);
                }
                else
                {
                    this.DDChart.lineListA.Add(line);
                }
            }
            else
            {
                Rect rectSub = new Rect(left, ((open > close) ? close : open), right - left, Math.Abs(open - close));

                if (last)
                {
                    this.DDChart.rectListBLast.Add(rectSub);
                }
                else
                {
                    this.DDChart.rectListB.Add(rectSub);
                }
                
                XLine line = new XLine();
                line.X1 = (2 * (now + 1) - 1) * this.PartWidth;
                line.Y1 = high;
                line.X2 = (2 * (now + 1) - 1) * this.PartWidth;
                line.Y2 = low;
                if (last)
                {
                    this.DDChart.lineListBLast.Add(line);
                }
                else
                {
                    this.DDChart.lineListB.Add(line);
                }
            }
        }

        /// <summary>
        /// 移动价格线
        /// </summary>
        /// <param name="stock"></param>
        public void MovePriceLine(Stock stock)
        {
            // Skipped without a stock or a scale. Otherwise the tag moves to the close's row, 16
            // px up, showing the close with Prec decimals.
            if (stock != null && this.Stretch != 0)
            {
                float height = Convert.ToSingle(this.ActualHeight - (stock.Close - this._bottom) / this.Stretch);

                this.Price.Margin = new Thickness(0, height - 16, 0, 0);
                this.Price.DataContext = stock.Close.ToString(string.Format("F{0}", Prec));
            }
        }

        /// <summary>
        /// 移动y轴线
        /// </summary>
        public void MoveYLine(double x)
        {
            // Hidden when the line is turned off or x is left of 62 px or past the width. Hiding
            // also hides the price tag, but showing does not bring the tag back. X is updated in
            // both cases.
            if (!this.isShowYLine || x < 62 || x > (this.ActualWidth))
            {
                this.TimeLine.Visibility = Visibility.Hidden;
                this.Price.Visibility = Visibility.Hidden;
            }
            else
            {
                this.TimeLine.Visibility = Visibility.Visible;
            }
            this.TimeLine.X1 = x;
            this.TimeLine.X2 = x;
        }

        /// <summary>
        /// 显示时间线
        /// </summary>
        /// <param name="show"></param>
        public void ShowYLine(bool show)
        {
            // The flag gates MoveYLine. Visibility is also set at once, so hiding takes effect
            // without waiting for a move.
            this.isShowYLine = show;
            this.TimeLine.Visibility = (show ? Visibility.Visible : Visibility.Collapsed);
        }

        public void setMoveLeftRightLastTime(long move_left_right_last_time)
        {
            // The value must be in the same milliseconds unit the mouse-move handler computes.
            this.move_left_right_last_time = move_left_right_last_time;
        }

        public void ChangedBlack()
        {
            // Applies a fixed set of colours to the border, the lines, both price boxes and the
            // max and min labels. No method in this class sets them back.
            this.Bker.BorderBrush = new SolidColorBrush(
                                        (Color)ColorConverter.ConvertFromString("#FF3C3C"));
            this.HBer.Stroke = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
            this.TimeLine.Stroke = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));
            this.PriceBox2.Background = new SolidColorBrush(
                                        (Color)ColorConverter.ConvertFromString("#0061FF"));
            this.PriceBox2.BorderBrush = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));

            this.NowPriceBox.Background = new SolidColorBrush(
                                        (Color)ColorConverter.ConvertFromString("#0061FF"));
            this.NowPriceBox.BorderBrush = new SolidColorBrush(Color.FromArgb(255, 255, 255, 255));

            this.MaxPrice.SetValue(Control.ForegroundProperty, new SolidColorBrush(
                                    (Color)ColorConverter.ConvertFromString("#FF3C39")));
            this.MinPrice.SetValue(Control.ForegroundProperty,
                new SolidColorBrush((Color)ColorConverter.ConvertFromString("#00E700")));


        }

        #endregion K线

        /// <summary>
        /// Inside this class this property's name hides the WPF Canvas type, so the static layout
        /// calls spell out System.Windows.Controls.Canvas.
        /// </summary>
        public ThumbChart Canvas { get { return this.DDChart; } }

        public void ShowDraw(Visibility visibility)
        {
            // Shows or hides both child charts together.
            this.Canvas.CanvasChart.Visibility = visibility;
            this.Canvas.CircelChart.Visibility = visibility;
        }

        public void DrawCurvePath(string color, double value, int now, bool last)
        {
            if (!DrawCurvePathFlag)
            {
                return;
            }


            // Row of the value. With Stretch 0 this is not a finite number.
            float fBottom = Convert.ToSingle(this.ActualHeight - ((value) - this._bottom) / this.Stretch);
           
            // A list per colour is created on first use. The main dictionary gets one only while
            // reCalcFlag is set, matching EndPaint, which hands main points over only then.
            if (last)
            {
                if (!this.PalettesPointLast.ContainsKey(color))
                {
                    this.PalettesPointLast[color] = new List<Point>();
                }
            }
            else
            {
                if (reCalcFlag && !this.PalettesPoint.ContainsKey(color))
                {
                    this.PalettesPoint[color] = new List<Point>();
                }
            }

            // x is the bar centre, so the curve passes through the same columns as the bars.
            float left = (2 * (now + 1) - 1) * this.PartWidth;
            // Non-finite rows, for example from Stretch 0 before a range exists, are dropped and
            // no point is queued.
            if (!double.IsNaN(fBottom) && !double.IsInfinity(fBottom) && !double.IsNegativeInfinity(fBottom) && !double.IsPositiveInfinity(fBottom))
            {
                if (last)
                {
                    this.PalettesPointLast[color].Add(new Point(left, fBottom));
                }
                else
                {
                    // Main points are collected only while reCalcFlag is set. Last-layer points
                    // are always collected.
                    if (reCalcFlag)
                    {
                        this.PalettesPoint[color].Add(new Point(left, fBottom));
                    }
                }
            }
        }
    }
}
