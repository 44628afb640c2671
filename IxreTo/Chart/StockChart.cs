/*
 * Draws the price axis of a stock chart and collects the shapes and curve points that the DDChart
 * element renders. A paint pass starts with BeginPaint, BeginPaintFenshi or BeginPaintLightning.
 * Each of these pads the price range, fixes _top and _bottom, and rebuilds the axis labels in
 * PriceChart. The Draw, Fill and path methods then map prices to pixels through Stretch and
 * HalfPartWidth and add rectangles, lines, text or points to DDChart's lists and to this control's
 * point dictionaries. EndPaint hands the range and the points to DDChart and empties what it used.
 * Calls with last set go to the sets ending in Last, which EndPaint handles on every pass; the
 * others only while the static reCalcFlag is true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using IxreTo.Skin;
using Common.Util;
using IxreTo.ViewModel;
using IxreTo.Core;

namespace IxreTo.Chart
{
    public partial class StockChart : UserControl
    {
        /// <summary>
        /// Set by SetChartView, which also passes the value to DDChart; setting the property
        /// directly does not reach DDChart.
        /// </summary>
        public string Identification
        {
            get;
            set;
        }

        //设置绘图的视图模型
        public void SetChartView(string identification)
        {
            Identification = identification;

            DDChart.SetChartView(identification);
        }


        /// <summary>
        /// Same pattern as Identification: SetFirstTime keeps this value and DDChart in step, while
        /// a direct set changes only this property.
        /// </summary>
        public DateTime FirstTime
        {
            get;
            set;
        }


        public void SetFirstTime(DateTime firstTime)
        {
            FirstTime = firstTime;

            DDChart.SetFirstTime(firstTime);
        }


        /// <summary>
        /// When this is VOL, BeginPaint leaves out the 18-pixel padding, rounds the maximum up
        /// along a fixed ladder of steps and sets Prec to 0.
        /// </summary>
        public Common.Enum.EnumPara CurrentQuota
        {
            get;
            set;
        }

        /// <summary>
        /// Number of decimals for every price label; each use builds an "F{n}" format string from
        /// it. The value is stored in DDChart, so both always share it. BeginPaint and
        /// BeginPaintLightning overwrite it for VOL and for very small values in chart type 4.
        /// </summary>
        public int Prec
        {
            get
            {
                return DDChart.prec;
            }
            set
            {
                DDChart.prec = value;
            }
        }


        /// <summary>
        /// Width of the cut-line panel as last laid out; it is 0 before the first layout pass.
        /// </summary>
        public double getSPHCutLineWidth()
        {
            return this.spHCutLine.ActualWidth;
        }

        /// <summary>
        /// Range of the last axis rebuild. All three BeginPaint methods compare their new input
        /// against these fields and return early when nothing changed.
        /// </summary>
        double _min;
        double _max;
        double _mid;

        /// <summary>
        /// Prices at the top and bottom pixel of the chart. Every price-to-pixel conversion here
        /// uses y = ActualHeight - (price - _bottom) / Stretch, so a BeginPaint call must set these
        /// before anything is drawn.
        /// </summary>
        double _top;
        double _bottom;

        /// <summary>
        /// Control size at the last axis rebuild, part of the no-change check, so a resize forces a
        /// rebuild even when the prices are the same.
        /// </summary>
        double _ActualWidth;
        double _ActualHeight;

        /// <summary>
        /// Number of bar slots across the drawing width. HalfPartWidth divides by twice this value,
        /// so 0 makes every x coordinate infinite, and EndPaint does nothing while it is 0.
        /// </summary>
        int _range;

        /// <summary>
        /// Price step that BeginPaintFenshi rounds its label spacing to; it is also part of the
        /// no-change check in every BeginPaint method.
        /// </summary>
        double _size = 1;

        /// <summary>
        /// Set by ShowPrice; while it is false, mouse movement stops showing the Price label again.
        /// </summary>
        bool isShowPrice = true;

        /// <summary>
        /// Hooks the mouse handlers that move the crosshair label and line, and the Loaded handler.
        /// InitializeComponent runs first so the named parts exist before any handler can touch
        /// them.
        /// </summary>
        public StockChart()
        {
            this.InitializeComponent();
            
            this.MouseMove += new MouseEventHandler(StockChart_MouseMove);
            this.MouseLeave += new MouseEventHandler(StockChart_MouseLeave);

            this.Loaded += new RoutedEventHandler(StockChart_Loaded);
        }

        /// <summary>
        /// Copies this control's Name into DDChart once the control has loaded, when a name given
        /// in markup is already assigned.
        /// </summary>
        void StockChart_Loaded(object sender, RoutedEventArgs e)
        {
            this.DDChart.StockCharName = this.Name;
        }
        /// <summary>
        /// Copies the split size of the quote-detail font into this control's resources under the
        /// key SplitHorizonSize, replacing any earlier entry.
        /// </summary>
        public void SetFont()
        {
            this.Resources["SplitHorizonSize"] = FontManager.Instance.QuoteDetailFont.SplitHorizonSize;
        }

        /// <summary>
        /// Millisecond time stamp set from outside through setMoveLeftRightLastTime; mouse moves
        /// within 100 ms after it are ignored.
        /// </summary>
        long move_left_right_last_time = 0;
        /// <summary>
        /// Moves the price label and the vertical time line with the pointer and turns the
        /// pointer's y into a price with the inverse of the chart's mapping.
        /// </summary>
        void StockChart_MouseMove(object sender, MouseEventArgs e)
        {
            DateTime now = DateTime.Now;
            now = now.ToUniversalTime();
            // Turns the UTC tick count into milliseconds (10000 ticks each) counted from a fixed
            // tick offset. Whoever calls setMoveLeftRightLastTime must use the same unit and
            // offset for the 100 ms pause to hold.
            if ((now.Ticks - 621355968000000000) / 10000 - move_left_right_last_time < 100)
            {
                return;
            }
            
            Point pos = e.GetPosition(this);

            // The label copies the time line's visibility, so it stays hidden while ShowYLine or
            // MoveYLine has hidden the line.
            if (isShowPrice)
            {
                Price.Visibility = this.TimeLine.Visibility;
            }

            // Inverse of the price-to-pixel mapping. With _top 110, _bottom 90, ActualHeight 200
            // and the pointer at y 50, the price is 110 - 0.25 * 20 = 105. Before any BeginPaint
            // both bounds are 0 and the label shows 0.
            double pirce = _top - pos.Y / this.ActualHeight * (_top - _bottom);

            this.Price.DataContext = pirce.ToString(string.Format("F{0}",Prec));
            // Raises the label 16 pixels above the pointer's y; only the x ends of the time line
            // are set below, and its y ends stay as they are.
            this.Price.Margin = new Thickness(0, pos.Y - 16, 0, 0);

            this.TimeLine.X1 = pos.X;
            this.TimeLine.X2 = pos.X;
        }

        /// <summary>
        /// Hides only the price label; the time line keeps its last position.
        /// </summary>
        void StockChart_MouseLeave(object sender, MouseEventArgs e)
        {
            this.Price.Visibility = System.Windows.Visibility.Collapsed;


        }

        /// <summary>
        /// Rebuilds the vertical separators for count sections. With spHCutLine 400 wide and count
        /// 3, the spacing is 400 / 4 = 100 and shade becomes 300 wide. Each of the three 1-pixel
        /// grids gets a left margin of 99, so margin plus width fills one spacing. A count of 0 or
        /// less leaves the panel empty and sets shade's width to 0.
        /// </summary>
        public void ShowHCutLine(int count)
        {
            spHCutLine.Children.Clear();
            
            if (count > 0)
            {
                double width = spHCutLine.ActualWidth / (count + 1);
                shade.Width = this.spHCutLine.ActualWidth - width;
                
                for (int i = 0; i < count; i++)
                {
                    Grid g = new Grid();
                    g.Margin = new Thickness(width - 1, 0, 0, 0);
                    g.Width = 1;

                    // A new converter and brush are created for every separator, all with the same
                    // fixed color.
                    BrushConverter brushConverter = new BrushConverter();
                    g.Background = (Brush)brushConverter.ConvertFrom("#840000");

                    spHCutLine.Children.Add(g);
                }
            }
            else
            {
                shade.Width = 0;
            }
        }
        /// <summary>
        /// Removes the separators added by ShowHCutLine or by the AddHCutLine methods and leaves
        /// shade as it is.
        /// </summary>
        public void CleanHCutLine()
        {
            this.spHCutLine.Children.Clear();
        }
        /// <summary>
        /// Adds one 1-pixel vertical line one pixel left of the given x, as tall as the control is
        /// now. With dashFlag the stroke alternates 1 unit on and 1 unit off. Calls add up, so
        /// callers clear with CleanHCutLine before drawing a new set.
        /// </summary>
        public void AddHCutLineLeft(double left,bool dashFlag)
        {
            double thickness = 1.0D;
            Line lines = new Line();
            lines.X1 = left - thickness;
            lines.X2 = left - thickness;
            
            lines.Y1 = 0;
            lines.Y2 = this.ActualHeight;

            if (dashFlag)
            {
                lines.StrokeDashArray = new System.Windows.Media.DoubleCollection() { 1, 1 };
            }

            BrushConverter brushConverter = new BrushConverter();
            lines.Stroke = (Brush)brushConverter.ConvertFrom("#840000");

            lines.StrokeThickness = thickness;

            spHCutLine.Children.Add(lines);
        }

        /// <summary>
        /// Adds a red border 1 wide at the given left margin, with a half-pixel left edge, as tall
        /// as the control is now.
        /// </summary>
        public void AddHCutLineLeft3(double left, bool dashFlag)
        {          
            Border border = new Border();
            border.Width = 1;
            border.Height = this.ActualHeight;
            border.Margin = new Thickness(left, 0, 0, 0);
            border.BorderThickness = new Thickness(0.5,0,0,0);
            SolidColorBrush mySolidColorBrush = new SolidColorBrush();
            mySolidColorBrush.Color = Colors.Red;
                      
            border.BorderBrush = Brushes.Red;

            spHCutLine.Children.Add(border);
        }


        /// <summary>
        /// Sets the crosshair price label and the time line together; MouseMove shows the label
        /// again only while show is true.
        /// </summary>
        public void ShowPrice(bool show)
        {
            isShowPrice = show;
            Price.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
            TimeLine.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
        }
        /// <summary>
        /// Last values passed to ShowBuyPrice and ShowSoldPrice. The parameterless overloads use
        /// them to place the markers again at the same prices after the scale changes.
        /// </summary>
        double _buyPrice = 0;
        double _soldPrice = 0;
        int _buyCount = 0;
        int _soldCount = 0;
        double _buyGain = 0;
        double _soldGain = 0;
        /// <summary>
        /// Redraws the buy marker from the stored values, placing it again with the current _bottom
        /// and Stretch.
        /// </summary>
        public void ShowBuyPrice()
        {
            ShowBuyPrice(_buyPrice, _buyCount, _buyGain);
        }

        /// <summary>
        /// Shows a buy marker at the price's pixel height, 64 pixels in from the left and 23 pixels
        /// above the line. It is hidden when count is 0 or less, or when Stretch is 0 or negative,
        /// which includes the state before any BeginPaint. The text shows the price and the count,
        /// then one of three words chosen by the sign of gain, then gain, all with Prec decimals.
        /// </summary>
        public void ShowBuyPrice(double price, int count, double gain)
        {

            this._buyPrice = price;
            this._buyCount = count;
            this._buyGain = gain;


            if (Stretch > 0 && count>0)
            {
                // With _bottom 90, Stretch 0.1 and ActualHeight 200, a price of 95 maps to 200 - 5
                // / 0.1 = 150.
                float buyPriceLine = Convert.ToSingle(ActualHeight - (price - _bottom) / Stretch);
                this.BuyPrice.Margin = new Thickness(64, buyPriceLine - 23, 0, 0);
                this.BuyPrice.DataContext = string.Format("{0} 买{1}手 {2}{3}", price.ToString(string.Format("F{0}", Prec)), count, gain == 0 ? "平" : gain > 0 ? "盈" : "亏", gain.ToString(string.Format("F{0}", Prec)));
                this.BuyPrice.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.BuyPrice.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Same as ShowBuyPrice for the sell marker, placed 24 pixels above its line instead of 23.
        /// </summary>
        public void ShowSoldPrice(double price, int count, double gain)
        {
            this._soldPrice = price;
            this._soldCount = count;
            this._soldGain = gain;
            
            if (Stretch > 0 && count>0)
            {
                float soldPriceLine = Convert.ToSingle(ActualHeight - (price - _bottom) / Stretch);
                this.SoldPrice.Margin = new Thickness(64, soldPriceLine - 24, 0, 0);
                this.SoldPrice.DataContext = string.Format("{0} 卖{1}手 {2}{3}", price.ToString(string.Format("F{0}", Prec)), count, gain == 0 ? "平" : gain > 0 ? "盈" : "亏", gain.ToString(string.Format("F{0}", Prec)));
                this.SoldPrice.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.SoldPrice.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Redraws the sell marker from the stored values with the current scale.
        /// </summary>
        public void ShowSoldPrice()
        {
            ShowSoldPrice(_soldPrice, _soldCount, _soldGain);
        }

        /// <summary>
        /// Only changes visibility; DrawKLineBlack sets the text and position.
        /// </summary>
        public void ShowMaxPrice(bool show)
        {
            MaxPrice.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Only changes visibility; DrawKLineBlack sets the text and position.
        /// </summary>
        public void ShowMinPrice(bool show)
        {
            MinPrice.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Price extremes of the visible bars before padding, as given to BeginPaint or
        /// BeginPaintLightning. DrawKLineBlack compares each bar's prices with these to decide
        /// which bar carries the max and min labels.
        /// </summary>
        double stockMinPrice = 0;
        double stockMaxPrice = 0;

        /// <summary>
        /// Rebuilds the price axis for a new range and sets _top and _bottom for every later draw
        /// call. The padded values, not the raw ones, are compared with the cache. So a call with
        /// an unchanged range, size and control size returns after updating only stockMinPrice and
        /// stockMaxPrice.
        /// </summary>
        public void BeginPaint(double min, double max, int range, double size, int chart_type, bool autoSetMinMax = true, double priceMin = 0, double priceMax = 0)
        {
            bool show万 = false;

            // autoSetMinMax only decides which prices the max and min labels look for; the axis
            // itself is always built from min and max.
            if (autoSetMinMax)
            {
                stockMinPrice = min;
                stockMaxPrice = max;
            }
            else
            {
                stockMinPrice = priceMin;
                stockMaxPrice = priceMax;
            }
            // Price span covered by 18 pixels at the current height. Min 10, max 20 and height 180
            // give 1, so a non-volume axis runs from 9 to 21.
            double edgeHeight = (max - min) / this.ActualHeight * 18;
            if (CurrentQuota != Common.Enum.EnumPara.VOL)
            {
                min -= edgeHeight;
            }
            // Rounds the volume maximum up to a readable step: 150 becomes 160, 350 becomes
            // ceil(3.5) * 100 = 400, and 4200 becomes 5000. 30000 becomes 40000 with labels in
            // units of ten thousand. A maximum below 10 jumps to 100, which is higher than the 20
            // used for values from 10 up.
            if (this.CurrentQuota == Common.Enum.EnumPara.VOL)
            {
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
                    // Labels in this band are divided by 10000 and get the ten-thousand suffix.
                    show万 = true;
                    max = Math.Ceiling(max / 20000) * 20000;
                }
            }

            if (this.CurrentQuota != Common.Enum.EnumPara.VOL)
            {
                max += edgeHeight;
            }


            // Size and the current width and height are also compared. Clean resets _min and _max
            // to 0 so that the next call usually rebuilds.
            if ((_min == min) && (_max == max) && (_range == range) && (_size == size) && (_ActualWidth == this.ActualWidth) && (_ActualHeight == this.ActualHeight))
            {
                //范围相同，且大小相同，则不需要重画。
                return;
            }
            // Removes the old labels and rows; the cache is updated right after, so the next
            // identical call returns early.
            this.PriceChart.RowDefinitions.Clear();
            this.PriceChart.Children.Clear();


            _min = min;
            _max = max;

            _range = range;
            // DDChart keeps its own copy of the slot count, updated on each rebuild.
            this.DDChart._range = range;
            _size = size;

            _ActualWidth = this.ActualWidth;
            _ActualHeight = this.ActualHeight;

            // One label band per 40 pixels: height 300 gives 7, and height 320 gives 8, which the
            // odd rule below turns into 9. Chart types 1 and 2 use fixed counts instead.
            int split = (int)ActualHeight / 40;

            if (chart_type == 1)
            {//深度图窗口
                split = 7;
            }

            if (chart_type == 2)
            {//分时图窗口
                split = 1;
            }


            //要求分格数必须为奇数，这样最底下的线才能与时间线在一起
            if (split % 2 == 0)
            {
                split++;
            }

            // Type 4 is capped at 3 here and raised to 4 further down, so it always ends with 4
            // bands and 5 equal steps.
            if (chart_type == 4)
            {//分时图窗口
                if (split > 3)
                {
                    split = 3;
                }
            }
            // Each band covers one of split + 1 equal steps. Since _top = _min + step * (split +
            // 1), _top always equals the padded max and _bottom the padded min. With min 9, max 21
            // and split 5, the step is 2.
            double everyprice = (max - min) / (split + 1);

            _top = _min + (everyprice * split) + everyprice;
            _bottom = _min;
            if (chart_type == 1)
            {//深度图窗口
                _bottom = _min;
            }
            else if (chart_type == 4)
            {//分时图窗口,且最少4格

                // split can only be 1 or 3 at this point, so it always becomes 4 and the step
                // becomes a fifth of the span.
                if (split + 1 < 5)
                {
                    split = 4;
                }

                everyprice = (max - min) / (split + 1);

                _top = _min + (everyprice * split) + everyprice;
                _bottom = _min;
            }

            // Type 4 places its labels by pixel instead of by grid row, counting from price 0, so
            // negative values can appear. Small tops get more decimals: below 0.01 four places,
            // and below 0.001 five.
            if (chart_type == 4)
            {
                if (_top < 0.01)
                {
                    Prec = 4;
                }
                if (_top < 0.001)
                {
                    Prec = 5;
                }

                // Stretch is 0 when the padded range is empty or the control has no height; every
                // label y divides by it, so the labels are skipped then.
                if (Stretch > 0)
                {
                    double priceLine = 0;
                    {//0线始终要显示
                        if (priceLine == 0)
                        {
                            DataTemplate t = this.Resources["PriceLayoutKline"] as DataTemplate;
                            if (t != null)
                            {
                                Grid g = t.LoadContent() as Grid;
                                g.VerticalAlignment = VerticalAlignment.Top;
                                // The zero label is drawn unless it falls within 6 pixels of the
                                // top or bottom edge; the template is shifted 16 pixels up from
                                // the zero line's y.
                                float y = Convert.ToSingle(ActualHeight - (priceLine - _bottom) / Stretch);
                                if ((y > 6) && (ActualHeight - y > 6))
                                {
                                    g.Margin = new Thickness(0, y - 16, 0, 0);
                                    g.DataContext = new KeyValuePair<string, string>(0.ToString(string.Format("F{0}", Prec)), 0.ToString(string.Format("F{0}", Prec)));
                                    this.PriceChart.Children.Add(g);
                                }
                            }
                        }
                    }
                    //从下往上，画0上面线
                    for (int i = 1; i < 10; i++)
                    {
                        // Walks upward from 0 in steps of everyprice, at most 9 labels, and stops
                        // at the first one that reaches _top. Labels closer than 32 pixels to
                        // either edge are skipped, but the walk goes on.
                        double hline = everyprice * i;
                        priceLine = hline;
                        if (priceLine >= (_top))
                        {
                            break;
                        }
                        DataTemplate t = this.Resources["PriceLayoutKline"] as DataTemplate;
                        if (t != null)
                        {
                            Grid g = t.LoadContent() as Grid;
                            g.VerticalAlignment = VerticalAlignment.Top;
                            float y = Convert.ToSingle(ActualHeight - (priceLine - _bottom) / Stretch);
                            if ((y > 32) && (ActualHeight - y > 32))
                            {
                                g.Margin = new Thickness(0, y - 16, 0, 0);
                                g.DataContext = new KeyValuePair<string, string>(hline.ToString(string.Format("F{0}", Prec)), hline.ToString(string.Format("F{0}", Prec)));
                                this.PriceChart.Children.Add(g);
                            }
                        }
                    }
                    // Same walk downward through negative multiples, stopping at the first one at
                    // or below _bottom. When _bottom is 0 or higher, the first step already ends
                    // it.
                    for (int i = 1; i < 10; i++)
                    {
                        double hline = -1 * everyprice * i;
                        priceLine = hline;
                        if (priceLine <= (_bottom))
                        {
                            break;
                        }
                        DataTemplate t = this.Resources["PriceLayoutKline"] as DataTemplate;
                        if (t != null)
                        {
                            Grid g = t.LoadContent() as Grid;
                            g.VerticalAlignment = VerticalAlignment.Top;
                            float y = Convert.ToSingle(ActualHeight - (priceLine - _bottom) / Stretch);
                            if ((y > 32) && (ActualHeight - y > 32))
                            {
                                g.Margin = new Thickness(0, y - 16, 0, 0);
                                g.DataContext = new KeyValuePair<string, string>(hline.ToString(string.Format("F{0}", Prec)), hline.ToString(string.Format("F{0}", Prec)));
                                this.PriceChart.Children.Add(g);
                            }
                        }
                    }

                }

            }
            else
            {
                // Volume labels are shown without decimals.
                if (CurrentQuota == Common.Enum.EnumPara.VOL)
                {
                    Prec = 0;
                }
                //计算行
                this.PriceChart.RowDefinitions.Add(new RowDefinition());

                //绘制价格行
                for (int i = 0; i < split; i++)
                {
                    // The grid gets a 1-star row before and after split rows of 2 stars, 2 *
                    // (split + 1) stars in all. So the middle of label row k lies k / (split + 1)
                    // of the height down from the top. Label i goes into row split - i, whose
                    // middle is i + 1 steps above the bottom, the height of min + (i + 1) *
                    // everyprice.
                    this.PriceChart.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(2, GridUnitType.Star) });

                    DataTemplate t = this.Resources["PriceLayoutKline"] as DataTemplate;
                    if (t != null)
                    {
                        Grid g = t.LoadContent() as Grid;

                        Grid.SetRow(g, split - i);
                        // min here is the padded value, equal to _min, so each label matches the
                        // height of its price.
                        if (show万)
                        {
                            g.DataContext = new KeyValuePair<string, string>(
                                ((min + (i + 1) * everyprice) / 10000).ToString(string.Format("F{0}", Prec)) + "万", ((min + (i + 1) * everyprice) / 10000).ToString(string.Format("F{0}", Prec)) + "万");
                        }
                        else
                        {
                            g.DataContext = new KeyValuePair<string, string>(
                                (min + (i + 1) * everyprice).ToString(string.Format("F{0}", Prec)), (min + (i + 1) * everyprice).ToString(string.Format("F{0}", Prec)));
                        }
                        this.PriceChart.Children.Add(g);
                    }
                }
            }
            //计算行
            this.PriceChart.RowDefinitions.Add(new RowDefinition());
        }

        /// <summary>
        /// Rebuilds the axis symmetrically around mid, labelling each line with its price and its
        /// percent change from mid. The larger distance from mid to min or to max sets the scale.
        /// The step is rounded up to a multiple of size, so every line is a whole number of steps
        /// away from mid.
        /// </summary>
        public void BeginPaintFenshi(double min, double max, double mid, int range, double size)
        {
            // mid is part of the no-change check here, unlike in the other BeginPaint methods.
            if ((_min == min) && (_max == max) && (_range == range) && (_size == size) && (_mid == mid) && (_ActualWidth == this.ActualWidth) && (_ActualHeight == this.ActualHeight))
            {
                //范围相同，无明显变化
                return;
            }
            this.PriceChart.RowDefinitions.Clear();
            this.PriceChart.Children.Clear();


            _min = min;
            _max = max;
            _mid = mid;
            _range = range;
            this.DDChart._range = range;
            _size = size;

            _ActualWidth = this.ActualWidth;
            _ActualHeight = this.ActualHeight;
            int split = (int)ActualHeight / 40;
            // Uses one band per 45 pixels: height 450 gives 10, which the odd rule turns into 11,
            // so the middle band sits on mid.
            split = (int)ActualHeight / 45;
            //要求分格数必须为奇数
            if (split % 2 == 0)
            {
                split++;
            }

            double topGap = max - mid;
            double bottomGap = mid - min;

            // Twice the larger gap, so the axis covers that gap on both sides of mid. Min 9.5, max
            // 10.4 and mid 10 give gaps of 0.5 and 0.4 and a span of 1.0.
            double diff = bottomGap > topGap ? 2 * bottomGap : 2 * topGap;


            double everyprice = diff / (split + 1);


            // Rounds the step up to the next multiple of size, and adds a whole size when it
            // already is a multiple. 0.23 with size 0.1 becomes (int)3.3 * 0.1 = 0.3, and 0.2 also
            // becomes 0.3. A zero step stays 0, which makes Stretch 0.
            double everyPriceRange = everyprice == 0 ? 0 : (int)(everyprice / size + 1) * size;

            // With split 11 the axis runs 6 steps above and below mid: mid 10 and step 0.3 give
            // _top 11.8 and _bottom 8.2.
            _top = _mid + (everyPriceRange * ((split / 2) + 1));

            _bottom = _mid - (everyPriceRange * ((split / 2) + 1));


            //计算行
            this.PriceChart.RowDefinitions.Add(new RowDefinition());


            ColorConverter colorConverter = new System.Windows.Media.ColorConverter();

            //绘制价格行
            for (int i = 0; i < split; i++)
            {
                this.PriceChart.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(2, GridUnitType.Star) });

                // Label price counted in steps from mid. With split 11, step 0.3 and mid 10, i = 0
                // gives 10 - 5 * 0.3 = 8.5 in the bottom band.
                double hl = mid - ((split / 2) - i) * everyPriceRange;

                // Change from mid in percent with two decimals, so 8.5 against 10 gives -15.00%. A
                // mid of 0 gives 0.00% instead of dividing by zero.
                String pf = (mid == 0 ? 0 : (hl - mid) / mid * 100).ToString("F2") + "%";

                // The band at split / 2 is mid itself and uses the PriceLayout2 template. The
                // others use PriceLayout, green below mid and red above it.
                if (split / 2 != i)
                {
                    DataTemplate t = this.Resources["PriceLayout"] as DataTemplate;
                    if (t != null)
                    {
                        Grid g = t.LoadContent() as Grid;

                        Grid.SetRow(g, split - i);

                        if (split / 2 > i)
                        {
                            g.SetValue(TextBlock.ForegroundProperty, new SolidColorBrush((System.Windows.Media.Color)ColorConverter.ConvertFromString("#00E700")));
                        }
                        else
                        {
                            if ((split / 2 != i) && (split / 2 != i))
                            {
                                g.SetValue(TextBlock.ForegroundProperty, new SolidColorBrush((System.Windows.Media.Color)ColorConverter.ConvertFromString("#FF3C39")));
                            }
                        }

                        if (split / 2 != i)
                        {
                            g.DataContext = new KeyValuePair<string, string>(hl.ToString(string.Format("F{0}", Prec)), pf);
                            this.PriceChart.Children.Add(g);
                        }
                    }
                }
                else
                {
                    DataTemplate t = this.Resources["PriceLayout2"] as DataTemplate;
                    if (t != null)
                    {
                        Grid g = t.LoadContent() as Grid;

                        Grid.SetRow(g, split - i);
                        g.DataContext = new KeyValuePair<string, string>(hl.ToString(string.Format("F{0}", Prec)), pf);
                        this.PriceChart.Children.Add(g);
                    }
                }
            }

            //计算行
            this.PriceChart.RowDefinitions.Add(new RowDefinition());
        }

        /// <summary>
        /// Empties the axis and the max and min labels. Setting _min and _max to 0 makes the next
        /// BeginPaint call fail the no-change check unless its padded range is also 0 to 0. _top,
        /// _bottom and the drawing lists stay as they are.
        /// </summary>
        public void Clean()
        {
            Console.WriteLine("StockChart Clean");

            this.MinPrice.DataContext = "";
            this.MaxPrice.DataContext = "";


            this.PriceChart.RowDefinitions.Clear();
            this.PriceChart.Children.Clear();

            _min = 0;
            _max = 0;
        }

        /// <summary>
        /// Variant of BeginPaint that pads the range by a thirtieth of its span on each side
        /// instead of by 18 pixels. It has no volume handling, uses 3 bands for chart type 1 and
        /// the PriceLayout template for every label. The raw min and max always become the targets
        /// of the max and min labels.
        /// </summary>
        public void BeginPaintLightning(double min, double max, int range, double size, int chart_type)
        {
            stockMinPrice = min;
            stockMaxPrice = max;

            // Min 10 and max 40 give a span of 30, so the axis runs from 9 to 41.
            double edgeHeight = (max - min);
            min -= edgeHeight / 30;
            max += edgeHeight / 30;

            if ((_min == min) && (_max == max) && (_range == range) && (_size == size) && (_ActualWidth == this.ActualWidth) && (_ActualHeight == this.ActualHeight))
            {
                //范围相同，且大小相同，则不需要重画。
                return;
            }
            this.PriceChart.RowDefinitions.Clear();
            this.PriceChart.Children.Clear();


            _min = min;
            _max = max;

            _range = range;
            this.DDChart._range = range;
            _size = size;

            _ActualWidth = this.ActualWidth;
            _ActualHeight = this.ActualHeight;

            int split = (int)ActualHeight / 40;

            if (chart_type == 1)
            {//深度图窗口
                split = 3;
            }

            if (chart_type == 2)
            {//分时图窗口
                split = 1;
            }


            //要求分格数必须为奇数，这样最底下的线才能与时间线在一起
            if (split % 2 == 0)
            {
                split++;
            }

            if (chart_type == 4)
            {//分时图窗口
                if (split > 3)
                {
                    split = 3;
                }
            }

            double everyprice = (max - min) / (split + 1);

            _top = _min + (everyprice * split) + everyprice;
            _bottom = _min;
            if (chart_type == 1)
            {//深度图窗口
                _bottom = _min;
            }
            else if (chart_type == 4)
            {//分时图窗口,且最少4格

                if (split + 1 < 5)
                {
                    split = 4;
                }

                everyprice = (max - min) / (split + 1);

                _top = _min + (everyprice * split) + everyprice;
                _bottom = _min;
            }

            if (chart_type == 4)
            {
                if (_top < 0.01)
                {
                    Prec = 4;
                }
                if (_top < 0.001)
                {
                    Prec = 5;
                }

                // Same pixel-placed labels around zero as in BeginPaint, with the same 6-pixel and
                // 32-pixel margins from the edges.
                if (Stretch > 0)
                {
                    double priceLine = 0;
                    {//0线始终要显示
                        if (priceLine == 0)
                        {
                            DataTemplate t = this.Resources["PriceLayout"] as DataTemplate;
                            if (t != null)
                            {
                                Grid g = t.LoadContent() as Grid;
                                g.VerticalAlignment = VerticalAlignment.Top;
                                float y = Convert.ToSingle(ActualHeight - (priceLine - _bottom) / Stretch);
                                if ((y > 6) && (ActualHeight - y > 6))
                                {
                                    g.Margin = new Thickness(0, y - 16, 0, 0);
                                    g.DataContext = new KeyValuePair<string, string>(0.ToString(string.Format("F{0}", Prec)), 0.ToString(string.Format("F{0}", Prec)));
                                    this.PriceChart.Children.Add(g);
                                }
                            }
                        }
                    }
                    //从下往上，画0上面线
                    for (int i = 1; i < 10; i++)
                    {
                        double hline = everyprice * i;
                        priceLine = hline;
                        if (priceLine >= (_top))
                        {
                            break;
                        }
                        DataTemplate t = this.Resources["PriceLayout"] as DataTemplate;
                        if (t != null)
                        {
                            Grid g = t.LoadContent() as Grid;
                            g.VerticalAlignment = VerticalAlignment.Top;
                            float y = Convert.ToSingle(ActualHeight - (priceLine - _bottom) / Stretch);
                            if ((y > 32) && (ActualHeight - y > 32))
                            {
                                g.Margin = new Thickness(0, y - 16, 0, 0);
                                g.DataContext = new KeyValuePair<string, string>(hline.ToString(string.Format("F{0}", Prec)), hline.ToString(string.Format("F{0}", Prec)));
                                this.PriceChart.Children.Add(g);
                            }
                        }
                    }
                    for (int i = 1; i < 10; i++)
                    {
                        double hline = -1 * everyprice * i;
                        priceLine = hline;
                        if (priceLine <= (_bottom))
                        {
                            break;
                        }
                        DataTemplate t = this.Resources["PriceLayout"] as DataTemplate;
                        if (t != null)
                        {
                            Grid g = t.LoadContent() as Grid;
                            g.VerticalAlignment = VerticalAlignment.Top;
                            float y = Convert.ToSingle(ActualHeight - (priceLine - _bottom) / Stretch);
                            if ((y > 32) && (ActualHeight - y > 32))
                            {
                                g.Margin = new Thickness(0, y - 16, 0, 0);
                                g.DataContext = new KeyValuePair<string, string>(hline.ToString(string.Format("F{0}", Prec)), hline.ToString(string.Format("F{0}", Prec)));
                                this.PriceChart.Children.Add(g);
                            }
                        }
                    }

                }

            }
            else
            {
                //计算行
                this.PriceChart.RowDefinitions.Add(new RowDefinition());

                //绘制价格行
                for (int i = 0; i < split; i++)
                {
                    // Same row layout as in BeginPaint: 1-star rows at both ends and 2-star label
                    // rows between them, so each label's middle sits at its price.
                    this.PriceChart.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(2, GridUnitType.Star) });

                    DataTemplate t = this.Resources["PriceLayout"] as DataTemplate;
                    if (t != null)
                    {
                        Grid g = t.LoadContent() as Grid;

                        Grid.SetRow(g, split - i);

                        g.DataContext = new KeyValuePair<string, string>(
                          (min + (i + 1) * everyprice).ToString(string.Format("F{0}", Prec)), (min + (i + 1) * everyprice).ToString(string.Format("F{0}", Prec)));
                        this.PriceChart.Children.Add(g);
                    }
                }
            }
            //计算行
            this.PriceChart.RowDefinitions.Add(new RowDefinition());
        }

        /// <summary>
        /// Ends a paint pass by handing _top and _bottom to DDChart and then moving the collected
        /// shapes and points over. It does nothing until a BeginPaint call has set a range above 0
        /// and the control is more than 1 pixel tall. Shapes collected before that stay in the
        /// lists.
        /// </summary>
        public void EndPaint()
        {
            if (_range > 0 && ActualHeight > 1)
            {//绘制宽度为大于0
                Canvas.MaxValue = _top;
                Canvas.MinValue = _bottom;
                // The non-Last shapes and point sets are handled and emptied only while the static
                // reCalcFlag is true, which holds for every StockChart at once; otherwise they are
                // left untouched.
                if (reCalcFlag == true)
                {
                    // DrawTestChart runs before the lists are cleared, and only when both debug
                    // constants are set; with either one off, the lists are cleared without it.
                    if (Common.Constant.DebugConstants.EndPainFLag == true && Common.Constant.DebugConstants.PainKFlag == true)
                    {
                        this.DDChart.HostGrid.Children.Clear();
                        this.DDChart.DrawTestChart();
                    }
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
                    this.DDChart.lineListH1.Clear();
                    this.DDChart.lineListH2.Clear();

                    this.DDChart.textListA.Clear();
                    if (Common.Constant.DebugConstants.EndPainFLag == true)
                    {
                        // The curve points go to DDChart through CopyFirstLayerPoint and
                        // CopySecondLayerPoint before this control clears its own dictionaries
                        // below.
                        DDChart.CopyFirstLayerPoint(PalettesPoint);
                        DDChart.CopySecondLayerPoint(PalettesPointSecondLayer);
                        if (Common.Constant.DebugConstants.PainCurveFlag == true)
                        {
                            this.DDChart.UpdateHostGrid();
                        }
                        if (Common.Constant.DebugConstants.PainCurveTrndFlag == true)
                        {
                            DDChart.UpdateHostGridTrend(TrendPoint);
                        }
                    }
                    PalettesPoint.Clear();
                    TrendPoint.Clear();
                    PalettesPointSecondLayer.Clear();
                }

                // The Last lists go through the same steps on every pass, whatever reCalcFlag is.
                if (Common.Constant.DebugConstants.EndPainFLag == true && Common.Constant.DebugConstants.PainKFlag == true)
                {
                    this.DDChart.HostGridLast.Children.Clear();
                    this.DDChart.DrawTestChartLast();
                }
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
                this.DDChart.lineListH1Last.Clear();
                this.DDChart.lineListH2Last.Clear();

                this.DDChart.textListALast.Clear();
                if (Common.Constant.DebugConstants.EndPainFLag == true)
                {
                    DDChart.FirstLayerPointLast = PalettesPointLast;
                    if (Common.Constant.DebugConstants.PainCurveFlag == true)
                    {
                        this.DDChart.UpdateHostGridLast();
                    }
                    if (Common.Constant.DebugConstants.PainCurveTrndFlag == true)
                    {
                        DDChart.UpdateHostGridTrendLast(TrendPointLast);
                    }
                }

                PalettesPoint.Clear();
                TrendPointLast.Clear();
                PalettesPointLast.Clear();
            }
        }

        /// <summary>
        /// Both ShowPoint overloads forward to DDChart.
        /// </summary>
        public void ShowPoint(bool showFlag)
        {
            this.DDChart.ShowPoint(showFlag);
        }

        public void ShowPoint()
        {
            this.DDChart.ShowPoint();
        }



        /// <summary>
        /// Half the width of one bar slot: 128 pixels are left out of the width and the rest is
        /// split into 2 * _range halves. Width 528 and range 100 give 2, so slot now has its middle
        /// at (2 * now + 1) * 2, which is 2 for the first slot and 14 for the fourth. A _range of 0
        /// gives infinity.
        /// </summary>
        public float HalfPartWidth
        {
            get
            {
                return Convert.ToSingle((ActualWidth - 128) / (_range * 2));
            }
        }

        /// <summary>
        /// Same formula as HalfPartWidth; DrawVLine uses it when diffFlag is set.
        /// </summary>
        public float DiffPartWidth
        {
            get
            {
                return Convert.ToSingle((ActualWidth - 128) / (_range * 2));
            }
        }

        /// <summary>
        /// Price per pixel: _top 110, _bottom 90 and height 200 give 0.1. Every draw method divides
        /// by it. It is 0 before the first BeginPaint, so methods that don't check it produce
        /// infinite or NaN pixels then.
        /// </summary>
        public float Stretch
        {
            get
            {

                return Convert.ToSingle((_top - _bottom) / ActualHeight);
            }
        }

        string ShowStyle { get; set; }

        /// <summary>
        /// The Trend style sets Bker's data context to 64, and any other style sets it to 0.
        /// </summary>
        public void SetShowStyle(string style)
        {
            this.ShowStyle = style;

            if (style == "Trend")
            {

                Bker.DataContext = 64;
            }
            else
            {

                Bker.DataContext = 0;
            }
        }

        /// <summary>
        /// Records a vertical line in the middle of slot now, from the value's pixel height down to
        /// the bottom edge. DrawType starts at 2 and is not changed in this class, so the line goes
        /// to lineListG or lineListGLast. color is only used in the Rectangle branch.
        /// </summary>
        public void DrawVLine(string color, double value, int now, bool last, bool diffFlag = false)
        {
            if (DrawVLineFlag == false)
            {
                return;
            }

            float hline = Convert.ToSingle(ActualHeight - (value - _bottom) / Stretch);

            // Middle of slot now: with a half-slot of 2, slot 3 sits at 7 * 2 = 14.
            float x = (2 * (now + 1) - 1) * HalfPartWidth;
            if (diffFlag == true)
            {
                x = (2 * (now + 1) - 1) * DiffPartWidth;
            }
            if (DrawType == 1)
            {
                Rectangle rect = new Rectangle();
                SolidColorBrush test = new SolidColorBrush
                    ((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(color));
                rect.Fill = test;
                rect.Width = 1f;
                rect.Height = this.ActualHeight - hline;
                System.Windows.Controls.Canvas.SetLeft(rect, x);
                System.Windows.Controls.Canvas.SetTop(rect, hline);
                this.RectShape.Add(rect);
                return;
            }
            if (DrawType == 2)
            {
                XLine line = new XLine();
                line.X1 = x;
                line.Y1 = hline;
                line.X2 = x;
                // Adds the distance to the bottom edge when it is positive, so Y2 is ActualHeight
                // for values inside the range and equals Y1 for values below _bottom.
                line.Y2 = hline + ((ActualHeight - hline) > 0 ? ActualHeight - hline : 0);
                if (last)
                {
                    this.DDChart.lineListGLast.Add(line);
                }
                else
                {
                    this.DDChart.lineListG.Add(line);
                }
                return;
            }
            if (DrawType == 3)
            {

                return;
            }
        }

        /// <summary>
        /// Records a vertical bar between two values in slot now. With DrawType 2 the bar is kept
        /// only when color equals one of the two MACD colors from BrushManager. The positive color
        /// goes to lineListE and the negative to lineListF, or to their Last lists; any other color
        /// draws nothing.
        /// </summary>
        public void DrawMacdLine(string color, double top, double bottom, int now, bool last)
        {
            if (DrawVLineFlag == false)
            {
                return;
            }

            // Unlike DrawVLine, this returns while the scale is not set yet.
            if (Stretch == 0)
            {
                return;
            }

            float hlineTop = Convert.ToSingle(ActualHeight - (top - _bottom) / Stretch);
            float hlineBottom = Convert.ToSingle(ActualHeight - (bottom - _bottom) / Stretch);
            float hlineBottom0 = Convert.ToSingle(ActualHeight - (0 - _bottom) / Stretch);

            float x = (2 * (now + 1) - 1) * HalfPartWidth;
            if (DrawType == 1)
            {
                Rectangle rect = new Rectangle();
                SolidColorBrush test = new SolidColorBrush
                    ((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(color));
                rect.Fill = test;
                rect.Width = 1f;
                rect.Height = Math.Abs(hlineBottom - hlineTop);
                System.Windows.Controls.Canvas.SetLeft(rect, x);
                System.Windows.Controls.Canvas.SetTop(rect, top > 0 ? hlineTop : hlineBottom);
                this.RectShape.Add(rect);
                return;
            }
            if (DrawType == 2)
            {
                if (color == BrushManager.PositiveMACDColor)
                {
                    if (last)
                    {
                        XLine line = new XLine();
                        line.X1 = x;
                        // Starts at top's pixel when top is above 0, else at bottom's pixel, and
                        // runs downward by the pixel distance between the two.
                        line.Y1 = top > 0 ? hlineTop : hlineBottom;
                        line.X2 = x;
                        line.Y2 = (top > 0 ? hlineTop : hlineBottom) + Math.Abs(hlineBottom - hlineTop);

                        this.DDChart.lineListELast.Add(line);
                    }
                    else
                    {
                        XLine line = new XLine();
                        line.X1 = x;
                        line.Y1 = top > 0 ? hlineTop : hlineBottom;
                        line.X2 = x;
                        line.Y2 = (top > 0 ? hlineTop : hlineBottom) + Math.Abs(hlineBottom - hlineTop);

                        this.DDChart.lineListE.Add(line);
                    }
                }
                if (color == BrushManager.NegativeMACDColor)
                {
                    if (last)
                    {
                        XLine line = new XLine();
                        line.X1 = x;
                        line.Y1 = top > 0 ? hlineTop : hlineBottom;
                        line.X2 = x;
                        line.Y2 = (top > 0 ? hlineTop : hlineBottom) + Math.Abs(hlineBottom - hlineTop);
                        this.DDChart.lineListFLast.Add(line);
                    }
                    else
                    {
                        XLine line = new XLine();
                        line.X1 = x;
                        line.Y1 = top > 0 ? hlineTop : hlineBottom;
                        line.X2 = x;
                        line.Y2 = (top > 0 ? hlineTop : hlineBottom) + Math.Abs(hlineBottom - hlineTop);
                        this.DDChart.lineListF.Add(line);
                    }
                }
                return;
            }
            if (DrawType == 3)
            {

                return;
            }
        }

        /// <summary>
        /// Records a bar between two prices in slot now. While the slot count is below MaxClearK it
        /// becomes a rectangle in rectListC. Otherwise it becomes a line at the slot middle in
        /// lineListA, the list DrawKLineBlack uses for rising candles.
        /// </summary>
        public void DrawRect(System.Windows.Media.Brush brush, double top, double bottom, int now, bool last)
        {
            if (DrawRectFlag == false)
            {
                return;
            }
            // Pixel rows are rounded to whole pixels; when the bottom pixel is not below the top
            // pixel, the bar gets height 0.
            double hlineTop = Math.Round(ActualHeight - (top - _bottom) / Stretch, 0);
            double hlineBottom = Math.Round(ActualHeight - (bottom - _bottom) / Stretch, 0);
            // Initial body edges keep Spil of the half-slot on each side of the middle, but one of
            // the three branches below always replaces them.
            double left = Math.Round((2 * (now + 1) - 1 - Spil) * HalfPartWidth, 2);
            double right = Math.Round((2 * (now + 1) - (1 - Spil)) * HalfPartWidth, 2);

            // Body width depends on the half-slot scaled by AppGlobal.M11. At 5.5 or more, the
            // body leaves 20% of a half-slot free on each side. From 3.5 it is 5 / M11 wide and
            // centred. Below that it is 3 / M11 wide, starting 1.5 / M11 left of the middle. With
            // M11 1 and a half-slot of 4, delta is 1.5 and slot 0 gets a body from 1.5 to 6.5.
            if (HalfPartWidth * AppGlobal.M11 >= 5.5)
            {
                left = 2 * now * HalfPartWidth + HalfPartWidth * 0.2;
                right = 2 * (now + 1) * HalfPartWidth - HalfPartWidth * 0.2;
            }
            else if (HalfPartWidth * AppGlobal.M11 >= 3.5)
            {
                double delta = HalfPartWidth - 2.5 / AppGlobal.M11;
                left = 2 * now * HalfPartWidth + delta;
                right = 2 * (now + 1) * HalfPartWidth - delta;
            }
            else
            {
                double delta = HalfPartWidth - 1.5 / AppGlobal.M11;
                left = 2 * now * HalfPartWidth + delta;
                right = left + 3 / AppGlobal.M11;
            }


            // Below MaxClearK slots each bar has room for a body; at or above it each bar is a
            // single line.
            if (_range < MaxClearK)
            {
                //蜡烛图
                if (last)
                {
                    this.DDChart.rectListCLast.Add(new Rect(left, hlineTop, right - left, (hlineBottom - hlineTop > 0) ? hlineBottom - hlineTop : 0));
                }
                else
                {
                    this.DDChart.rectListC.Add(new Rect(left, hlineTop, right - left, (hlineBottom - hlineTop > 0) ? hlineBottom - hlineTop : 0));
                }


            }
            else
            {
                XLine line = new XLine();
                line.X1 = Math.Round((2 * (now + 1) - 1) * HalfPartWidth, 2);
                // The line rises from the bottom edge by the bar's pixel height, so the bar stands
                // on the chart's bottom instead of at its prices.
                line.Y1 = ActualHeight;
                line.X2 = Math.Round((2 * (now + 1) - 1) * HalfPartWidth, 2);
                line.Y2 = ActualHeight - ((hlineBottom - hlineTop > 0) ? hlineBottom - hlineTop : 0);
                if (last)
                {
                    this.DDChart.lineListALast.Add(line);
                }
                else
                {
                    this.DDChart.lineListA.Add(line);
                }
            }
        }

        /// <summary>
        /// Same geometry as DrawRect, but rectangles go to rectListD and lines to lineListB, the
        /// list DrawKLineBlack uses for falling candles.
        /// </summary>
        public void FillRect(System.Windows.Media.Brush brush, double top, double bottom, int now, bool last)
        {

            if (DrawRectFlag == false)
            {
                return;
            }
            double hlineTop = Math.Round(ActualHeight - (top - _bottom) / Stretch, 0);
            double hlineBottom = Math.Round(ActualHeight - (bottom - _bottom) / Stretch, 0);
            double left = Math.Round((2 * (now + 1) - 1 - Spil) * HalfPartWidth, 2);
            double right = Math.Round((2 * (now + 1) - (1 - Spil)) * HalfPartWidth, 2);

            if (HalfPartWidth * AppGlobal.M11 >= 5.5)
            {
                left = 2 * now * HalfPartWidth + HalfPartWidth * 0.2;
                right = 2 * (now + 1) * HalfPartWidth - HalfPartWidth * 0.2;
            }
            else if (HalfPartWidth * AppGlobal.M11 >= 3.5)
            {
                double delta = HalfPartWidth - 2.5 / AppGlobal.M11;
                left = 2 * now * HalfPartWidth + delta;
                right = 2 * (now + 1) * HalfPartWidth - delta;
            }
            else
            {
                double delta = HalfPartWidth - 1.5 / AppGlobal.M11;
                left = 2 * now * HalfPartWidth + delta;
                right = left + 3 / AppGlobal.M11;
            }


            if (_range < MaxClearK)
            {
                //蜡烛图
                if (last)
                {
                    this.DDChart.rectListDLast.Add(new Rect(left, hlineTop, right - left, (hlineBottom - hlineTop > 0) ? hlineBottom - hlineTop : 0));
                }
                else
                {
                    this.DDChart.rectListD.Add(new Rect(left, hlineTop, right - left, (hlineBottom - hlineTop > 0) ? hlineBottom - hlineTop : 0));
                }


            }
            else
            {
                XLine line = new XLine();
                line.X1 = Math.Round((2 * (now + 1) - 1) * HalfPartWidth, 2);
                line.Y1 = ActualHeight;
                line.X2 = Math.Round((2 * (now + 1) - 1) * HalfPartWidth, 2);
                line.Y2 = ActualHeight - ((hlineBottom - hlineTop > 0) ? hlineBottom - hlineTop : 0);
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
        /// Records a line between two prices at the slot middle. BrushManager.BDTH1Color goes to
        /// lineListH1 and every other color to lineListH2. There is no flag check, no Stretch check
        /// and no rounding.
        /// </summary>
        public void DrawVLine(string color, double top, double bottom, int now, bool last)
        {

            float hlineTop = Convert.ToSingle(ActualHeight - (top - _bottom) / Stretch);
            float hlineBottom = Convert.ToSingle(ActualHeight - (bottom - _bottom) / Stretch);

            XLine line = new XLine();
            line.X1 = (2 * (now + 1) - 1) * HalfPartWidth;
            line.Y1 = hlineTop;
            line.X2 = (2 * (now + 1) - 1) * HalfPartWidth;
            line.Y2 = hlineBottom;

            if (last)
            {
                if (color == BrushManager.BDTH1Color)
                {
                    this.DDChart.lineListH1Last.Add(line);
                }
                else
                {
                    this.DDChart.lineListH2Last.Add(line);
                }
            }
            else
            {
                if (color == BrushManager.BDTH1Color)
                {
                    this.DDChart.lineListH1.Add(line);
                }
                else
                {
                    this.DDChart.lineListH2.Add(line);
                }
            }

        }


        /// <summary>
        /// Fraction of the half-slot left after taking off 2 / M11 across the whole slot: a
        /// half-slot of 4 with M11 1 gives (8 - 2) / 8 = 0.75.
        /// </summary>
        public double Spil
        {
            get
            {
                return ((HalfPartWidth * 2) - (2 / AppGlobal.M11)) / (HalfPartWidth * 2);
            }
        }

        /// <summary>
        /// Slot count from which bars become single lines: one slot per 3 pixels after leaving 64
        /// pixels out, so width 964 gives 300.
        /// </summary>
        public double MaxClearK
        {
            get
            {
                return Math.Ceiling((ActualWidth - 64) / 3);
            }
        }

        /// <summary>
        /// 绘制k线黑蜡烛图
        /// </summary>
        public void DrawKLineBlack(Stock stock, int now, bool last)
        {
            // Records one candle for slot now: body, wicks and, when one of its prices hits the
            // range's extreme, the max or min label. Rising bars go to the A lists, flat bars to
            // the B1 lists and falling bars to the B lists, each to its Last list when last is
            // true.
            if (DrawKLineBlackFlag == false)
            {
                return;
            }
            // Open and close are rounded to whole pixels, and high and low to four decimals, after
            // close, high and low pass through float.
            double open = Math.Round(ActualHeight - (stock.Open - _bottom) / Stretch, 0);
            double close = Math.Round(Convert.ToSingle(ActualHeight - (stock.Close - _bottom) / Stretch), 0);
            double high = Math.Round(Convert.ToSingle(ActualHeight - (stock.High - _bottom) / Stretch), 4);
            double low = Math.Round(Convert.ToSingle(ActualHeight - (stock.Low - _bottom) / Stretch), 4);
            double left = Math.Round((2 * (now + 1) - 1 - Spil) * HalfPartWidth, 2);
            double right = Math.Round((2 * (now + 1) - (1 - Spil)) * HalfPartWidth, 2);
            // The wick's x is the middle of the Spil-based edges, which is the slot middle. Only
            // the narrowest band below moves it to 1 / M11 right of the body's left edge.
            double center = (left + right) / 2;

            if (HalfPartWidth * AppGlobal.M11 >= 5.5)
            {
                left = 2 * now * HalfPartWidth + HalfPartWidth * 0.2;
                right = 2 * (now + 1) * HalfPartWidth - HalfPartWidth * 0.2;
            }
            else if (HalfPartWidth * AppGlobal.M11 >= 3.5)
            {
                double delta = HalfPartWidth - 2.5 / AppGlobal.M11;
                left = 2 * now * HalfPartWidth + delta;
                right = 2 * (now + 1) * HalfPartWidth - delta;
            }
            else
            {
                double delta = HalfPartWidth - 1.5 / AppGlobal.M11;
                left = 2 * now * HalfPartWidth + delta;
                right = left + 3 / AppGlobal.M11;
                center = left + 1 / AppGlobal.M11;
            }
            //显示最高或者最低文字
            if (stock.Close == stockMaxPrice || stock.Open == stockMaxPrice || stock.High == stockMaxPrice || stock.Low == stockMaxPrice)
            {
                // A bar touching stockMaxPrice with any of its four prices moves the max label to
                // its highest price.
                float x = (2 * (now + 1) - 1) * HalfPartWidth;

                double max = 0;
                double y = 0;
                if (stock.Close > max)
                {
                    max = stock.Close;
                    y = close;
                }
                if (stock.Open > max)
                {
                    max = stock.Open;
                    y = open;
                }
                if (stock.High > max)
                {
                    max = stock.High;
                    y = high;
                }
                if (stock.Low > max)
                {
                    max = stock.Low;
                    y = low;
                }

                // The label is placed by its right margin, which puts its right edge 64 pixels
                // right of x. Below x 64 it moves 96 pixels further right, aligns left, and its
                // arrow points back to the bar.
                double splitHeadx = this.ActualWidth - x - 64;

                if (x < 64)
                {
                    splitHeadx = this.ActualWidth - x - 64 - 96;
                    textMax.TextAlignment = TextAlignment.Left;
                    this.MaxPrice.DataContext = "←" + max.ToString(string.Format("F{0}", Prec));
                }
                else
                {

                    textMax.TextAlignment = TextAlignment.Right;
                    this.MaxPrice.DataContext = max.ToString(string.Format("F{0}", Prec)) + "→";
                }

                // Sits 20 pixels above the pixel of the highest price.
                this.MaxPrice.Margin = new Thickness(0, y - 20, splitHeadx, 0);
            }

            //显示最高或者最低文字
            if (stock.Close == stockMinPrice || stock.Open == stockMinPrice || stock.High == stockMinPrice || stock.Low == stockMinPrice)
            {
                // The min label is placed the same way, but with a threshold of 128 instead of 64
                // and with its top at the pixel of the lowest price.
                float x = (2 * (now + 1) - 1) * HalfPartWidth;


                // Starts at double.MaxValue so that any price replaces it.
                double min = double.MaxValue;
                double y = 0;
                if (stock.Close < min)
                {
                    min = stock.Close;
                    y = close;
                }
                if (stock.Open < min)
                {
                    min = stock.Open;
                    y = open;
                }
                if (stock.High < min)
                {
                    min = stock.High;
                    y = high;
                }
                if (stock.Low < min)
                {
                    min = stock.Low;
                    y = low;
                }
                double splitHeadx = this.ActualWidth - x - 64;

                if (x < 128)
                {
                    splitHeadx = this.ActualWidth - x - 64 - 96;
                    textMin.TextAlignment = TextAlignment.Left;
                    this.MinPrice.DataContext = "←" + min.ToString(string.Format("F{0}", Prec));
                }
                else
                {
                    textMin.TextAlignment = TextAlignment.Right;

                    this.MinPrice.DataContext = min.ToString(string.Format("F{0}", Prec)) + "→";
                }
                this.MinPrice.Margin = new Thickness(0, y, splitHeadx, 0);
            }

            // A rising bar's close lies above its open, so the close pixel is the smaller y and
            // the body runs from close down to open.
            if (stock.Close > stock.Open)
            {//收盘价大于开盘价


                if (_range < MaxClearK)
                {
                    //蜡烛图

                    if (right - left >= 2.999999 / AppGlobal.M11)
                    {
                        // Bodies narrower than about 3 / M11 are left out and only the wicks are
                        // drawn; the bound 2.999999 lets a width of exactly 3 / M11 pass despite
                        // rounding.
                        Rect rect = new Rect(left, close, right - left, open - close);
                        if (last)
                        {
                            this.DDChart.rectListALast.Add(rect);
                        }
                        else
                        {
                            this.DDChart.rectListA.Add(rect);
                        }
                    }
                    // The upper wick runs from high to the top of the body. If high's pixel lies
                    // below close's, it becomes a zero-length line at high.
                    if (high > close)
                    {
                        close = high;
                    }
                    XLine line = new XLine();
                    line.X1 = center;
                    line.Y1 = high;
                    line.X2 = center;
                    line.Y2 = close;
                    if (last)
                    {

                        this.DDChart.lineListALast.Add(line);
                    }
                    else
                    {
                        this.DDChart.lineListA.Add(line);
                    }


                    // The lower wick runs from open, the bottom of the body, to low.
                    line = new XLine();
                    line.X1 = center;
                    line.Y1 = open;
                    line.X2 = center;
                    line.Y2 = low;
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
                    // In dense mode a single high-to-low line at the slot middle stands for the
                    // bar.
                    XLine line = new XLine();
                    line.X1 = Math.Round((2 * (now + 1) - 1) * HalfPartWidth, 2);
                    line.Y1 = high;
                    line.X2 = Math.Round((2 * (now + 1) - 1) * HalfPartWidth, 2);
                    line.Y2 = low;
                    if (last)
                    {
                        this.DDChart.lineListALast.Add(line);
                    }
                    else
                    {
                        this.DDChart.lineListA.Add(line);
                    }
                }

                return;
            }
            if (stock.Close == stock.Open)
            {//收盘价等于开盘价

                if (_range < MaxClearK)
                {
                    //蜡烛图

                    if (right - left >= 2.999999 / AppGlobal.M11 && DrawType == 2)
                    {
                        // A flat bar gets a body 0.5 pixels tall, and only when DrawType is 2.
                        Rect rect = new Rect(left, close, right - left, 0.5);
                        if (last)
                        {
                            this.DDChart.rectListB1Last.Add(rect);
                        }
                        else
                        {
                            this.DDChart.rectListB1.Add(rect);
                        }
                    }
                    XLine line = new XLine();
                    line.X1 = center;
                    line.Y1 = high;
                    line.X2 = center;
                    line.Y2 = low;
                    if (last)
                    {
                        this.DDChart.lineListB1Last.Add(line);
                    }
                    else
                    {
                        this.DDChart.lineListB1.Add(line);
                    }
                }
                else
                {
                    XLine line = new XLine();
                    line.X1 = center;
                    line.Y1 = high;
                    line.X2 = center;
                    line.Y2 = low;
                    if (last)
                    {
                        this.DDChart.lineListB1Last.Add(line);
                    }
                    else
                    {
                        this.DDChart.lineListB1.Add(line);
                    }
                }
                return;
            }


            // Falling bar: close lies below open, so the body runs from open down to close, and
            // one high-to-low line in the B lists covers both wicks.
            if (_range < MaxClearK)
            {
                //蜡烛图

                if (right - left >= 2.999999 / AppGlobal.M11)
                {
                    Rect rect = new Rect(left, open, right - left, close - open);
                    if (last)
                    {
                        this.DDChart.rectListBLast.Add(rect);
                    }
                    else
                    {
                        this.DDChart.rectListB.Add(rect);
                    }
                }
                XLine line = new XLine();
                line.X1 = center;
                line.Y1 = high;
                line.X2 = center;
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
            else
            {
                XLine line = new XLine();
                line.X1 = center;
                line.Y1 = high;
                line.X2 = center;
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
        /// Variant that picks the candle's list from the stock's HH1 and LL1 index values instead
        /// of from open and close. It also writes a text mark when the Cross index is 1 or -1. Its
        /// body spans from 0.4 to 2.0 half-slots into the slot, 1.6 half-slots wide, with no
        /// handling for narrow slots or dense mode.
        /// </summary>
        public void DrawKLineBlack2(Stock stock, int now, bool last)
        {
            if (DrawKLineBlackFlag == false)
            {
                return;
            }
            float open = Convert.ToSingle(ActualHeight - (stock.Open - _bottom) / Stretch);
            float close = Convert.ToSingle(ActualHeight - (stock.Close - _bottom) / Stretch);
            float high = Convert.ToSingle(ActualHeight - (stock.High - _bottom) / Stretch);
            float low = Convert.ToSingle(ActualHeight - (stock.Low - _bottom) / Stretch);
            float left = Convert.ToSingle((2 * (now + 1) - 1.8) * HalfPartWidth) + HalfPartWidth * 0.2f;
            float right = Convert.ToSingle((2 * (now + 1) - 0.2) * HalfPartWidth) + HalfPartWidth * 0.2f;
            // The mark's height comes from LL when A is 0 or above, and from HH otherwise; each
            // index is read with TryGetIndex and 0 as its second argument.
            double clsType = stock.TryGetIndex("A", 0) >= 0 ? stock.TryGetIndex("LL", 0) : stock.TryGetIndex("HH", 0);
            float hClsType = Convert.ToSingle(ActualHeight - (clsType - _bottom) / Stretch);
            // A value of -1 adds the sell text and 1 adds the buy text, 10 pixels above that
            // height at the body's left edge.
            if (stock.TryGetIndex("Cross", 0) == -1)
            {
                XText text = new XText();
                text.Text = "卖出";
                text.X1 = left;
                text.Y1 = hClsType - 10;
                if (last)
                {
                    this.DDChart.textListALast.Add(text);
                }
                else
                {
                    this.DDChart.textListA.Add(text);
                }
            }
            if (stock.TryGetIndex("Cross", 0) == 1)
            {
                XText text = new XText();
                text.Text = "买入";
                text.X1 = left;
                text.Y1 = hClsType - 10;
                if (last)
                {
                    this.DDChart.textListALast.Add(text);
                }
                else
                {
                    this.DDChart.textListA.Add(text);
                }
            }
            // When HH1 is not above LL1, the bar goes to the A lists with two wicks running
            // outward from the body's edges; otherwise it goes to the B lists with one high-to-low
            // line.
            if (stock.TryGetIndex("HH1", 0) <= stock.TryGetIndex("LL1", 0))
            {
                Rect rect = new Rect(left, open > close ? close : open, right - left, Math.Abs(open - close));
                if (last)
                {
                    this.DDChart.rectListALast.Add(rect);
                }
                else
                {
                    this.DDChart.rectListA.Add(rect);
                }
                XLine line = new XLine();
                line.X1 = (2 * (now + 1) - 1) * HalfPartWidth;
                line.Y1 = Math.Max(open, close);
                line.X2 = (2 * (now + 1) - 1) * HalfPartWidth;
                // Largest y of the four prices, the lowest point on screen, so this wick runs from
                // the body's lower edge downward.
                line.Y2 = Math.Max(Math.Max(open, close), Math.Max(low, high));
                if (last)
                {
                    this.DDChart.lineListALast.Add(line);
                }
                else
                {
                    this.DDChart.lineListA.Add(line);
                }
                XLine line2 = new XLine();
                line2.X1 = (2 * (now + 1) - 1) * HalfPartWidth;
                line2.Y1 = Math.Min(open, close);
                line2.X2 = (2 * (now + 1) - 1) * HalfPartWidth;
                line2.Y2 = Math.Min(Math.Min(open, close), Math.Min(low, high));
                if (last)
                {
                    this.DDChart.lineListALast.Add(line2);
                }
                else
                {
                    this.DDChart.lineListA.Add(line2);
                }
            }
            else
            {
                Rect rect = new Rect(left, open > close ? close : open, right - left, Math.Abs(open - close));
                if (last)
                {
                    this.DDChart.rectListBLast.Add(rect);
                }
                else
                {
                    this.DDChart.rectListB.Add(rect);
                }

                XLine line = new XLine();
                line.X1 = (2 * (now + 1) - 1) * HalfPartWidth;
                line.Y1 = high;
                line.X2 = (2 * (now + 1) - 1) * HalfPartWidth;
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
        /// Moves the price label to the stock's close and returns that close's pixel y. It returns
        /// 0 when stock is null or the scale is not set; 0 is also the y of a close equal to _top.
        /// </summary>
        public double MovePriceLine(Stock stock)
        {
            double d = 0;
            if (stock != null && Stretch != 0)
            {

                double pirce = ActualHeight - (stock.Close - _bottom) / Stretch;
                this.Price.Margin = new Thickness(0, pirce - 16, 0, 0);
                this.Price.DataContext = stock.Close.ToString(string.Format("F{0}", Prec));

                d = pirce;
            }
            return d;
        }

        /// <summary>
        /// Set by ShowYLine; while it is false, MoveYLine keeps the time line hidden.
        /// </summary>
        bool isShowYLine;

        /// <summary>
        /// Always moves the time line to x, but shows it only when isShowYLine is set and x lies
        /// between 62 and the control's width. Outside that range, the line and the price label are
        /// hidden rather than collapsed, so the layout keeps their space.
        /// </summary>
        public void MoveYLine(double x)
        {
            if (isShowYLine == false || x < 62 || x > this.ActualWidth)
            {
                this.TimeLine.Visibility = System.Windows.Visibility.Hidden;
                this.Price.Visibility = System.Windows.Visibility.Hidden;
            }
            else
            {
                this.TimeLine.Visibility = System.Windows.Visibility.Visible;
            }

            this.TimeLine.X1 = x;
            this.TimeLine.X2 = x;


        }

        /// <summary>
        /// Also sets the visibility directly, so the line appears at its last x until the next
        /// MoveYLine.
        /// </summary>
        public void ShowYLine(bool show)
        {
            isShowYLine = show;
            this.TimeLine.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Stores the time stamp from which StockChart_MouseMove measures its 100 ms pause; the
        /// value must use the same millisecond units.
        /// </summary>
        public void setMoveLeftRightLastTime(long move_left_right_last_time)
        {
            this.move_left_right_last_time = move_left_right_last_time;
        }

        /// <summary>
        /// Applies fixed colors to the border, the lines, the price boxes and the max and min
        /// labels; nothing in this class restores the earlier colors.
        /// </summary>
        public void ChangedBlack()
        {
            this.Bker.BorderBrush = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF3C3C"));
            this.HBer.Stroke = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.Colors.White);
            this.TimeLine.Stroke = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.Colors.White);

            this.PriceBox2.Background = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#0061FF"));
            this.PriceBox2.BorderBrush = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFFFFF"));

            this.NowPriceBox.Background = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#0061FF"));
            this.NowPriceBox.BorderBrush = new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FFFFFF"));


            MaxPrice.SetValue(TextBlock.ForegroundProperty, new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF3C39")));
            MinPrice.SetValue(TextBlock.ForegroundProperty, new SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#00E700")));

            
        }

        /// <summary>
        /// Exposes DDChart; EndPaint sets its MaxValue and MinValue through this property. Because
        /// the property is named Canvas, the drawing methods write System.Windows.Controls.Canvas
        /// in full to reach the WPF panel's attached setters.
        /// </summary>
        public ThumbChart Canvas
        {
            get
            {
                return this.DDChart;
            }
        }
        /// <summary>
        /// 绘图显示和取消
        /// </summary>
        /// <param name="visibility"></param>
        public void ShowDraw(Visibility visibility)
        {
            this.Canvas.CanvasChart.Visibility = visibility;
            this.Canvas.CircelChart.Visibility = visibility;
        }
        /// <summary>
        /// Static, so one value covers every StockChart. While it is false, EndPaint leaves the
        /// non-Last shapes and points alone, and DrawCurvePath and DrawTrendPath record nothing for
        /// calls with last false.
        /// </summary>
        public static bool reCalcFlag = true;
        public static int allUpdateCount = 1;

        /// <summary>
        /// All four start as true and are not changed in this class; each one makes one group of
        /// draw methods return at once.
        /// </summary>
        private bool DrawCurvePathFlag = true;
        private bool DrawKLineBlackFlag = true;
        private bool DrawVLineFlag = true;
        private bool DrawRectFlag = true;
        /// <summary>
        /// Filled by DrawVLine and DrawMacdLine only when DrawType is 1.
        /// </summary>
        private List<Shape> RectShape = new List<Shape>(); //偏好用
        /// <summary>
        /// Curve points keyed by color string, one list per color, in the order the draw calls
        /// arrive; layer 1, layer 2 and the Last sets are kept apart.
        /// </summary>
        Dictionary<string, List<System.Windows.Point>> PalettesPoint = new Dictionary<string, List<System.Windows.Point>>();
        Dictionary<string, List<System.Windows.Point>> PalettesPointLast = new Dictionary<string, List<System.Windows.Point>>();
        Dictionary<string, List<System.Windows.Point>> TrendPoint = new Dictionary<string, List<System.Windows.Point>>();
        Dictionary<string, List<System.Windows.Point>> TrendPointLast = new Dictionary<string, List<System.Windows.Point>>();
        Dictionary<string, List<System.Windows.Point>> PalettesPointSecondLayer = new Dictionary<string, List<System.Windows.Point>>();
        Dictionary<string, List<System.Windows.Point>> PalettesPointSecondLayerLast = new Dictionary<string, List<System.Windows.Point>>();

        /// <summary>
        /// Value 2 sends lines to DDChart's lists, 1 builds Rectangle shapes into RectShape, and 3
        /// draws nothing.
        /// </summary>
        int DrawType = 2;


        /// <summary>
        /// Adds one point at the slot middle and the value's pixel y to the list for color. Points
        /// with a NaN or infinite y, as produced while Stretch is 0, are dropped, but the list for
        /// color is still created. A layerIndex other than 1 or 2 records nothing.
        /// </summary>
        public void DrawCurvePath(string color, double value, int now, bool last, int layerIndex=1)
        {

            if (DrawCurvePathFlag == false)
            {
                return;
            }

            float hline = Convert.ToSingle(ActualHeight - (value - _bottom) / Stretch);

            if (last == true)
            {
                if (layerIndex == 1 && PalettesPointLast.ContainsKey(color) == false)
                {
                    PalettesPointLast[color] = new List<System.Windows.Point>();
                }
                if (layerIndex == 2 && PalettesPointSecondLayerLast.ContainsKey(color) == false)
                {
                    PalettesPointSecondLayerLast[color] = new List<System.Windows.Point>();
                }

            }
            else
            {
                // Without reCalcFlag no list is created here, and the same check skips the add
                // below.
                if (reCalcFlag == true)
                {
                    if (layerIndex == 1 && PalettesPoint.ContainsKey(color) == false)
                    {
                        PalettesPoint[color] = new List<System.Windows.Point>();
                    }
                    if (layerIndex == 2 && PalettesPointSecondLayer.ContainsKey(color) == false)
                    {
                        PalettesPointSecondLayer[color] = new List<System.Windows.Point>();
                    }
                }

            }

            float x = (2 * (now + 1) - 1) * HalfPartWidth;
            if (float.IsNaN(hline) || float.IsInfinity(hline) || float.IsNegativeInfinity(hline) || float.IsPositiveInfinity(hline))
            {
            }
            else
            {

                if (last == true)
                {
                    if (layerIndex == 1)
                    {
                        PalettesPointLast[color].Add(new System.Windows.Point(x, hline));
                    }

                    if (layerIndex == 2)
                    {
                        PalettesPointSecondLayerLast[color].Add(new System.Windows.Point(x, hline));
                    }
                }
                else
                {
                    if (reCalcFlag == true)
                    {
                        if (layerIndex == 1)
                        {
                            PalettesPoint[color].Add(new System.Windows.Point(x, hline));
                        }
                        if (layerIndex == 2)
                        {
                            PalettesPointSecondLayer[color].Add(new System.Windows.Point(x, hline));
                        }
                    }
                }



            }
        }

        /// <summary>
        /// Same as DrawCurvePath with a single layer, filling TrendPoint or TrendPointLast, which
        /// EndPaint passes to DDChart's trend updates.
        /// </summary>
        public void DrawTrendPath(string color, double value, int now, bool last, int layerIndex = 1)
        {

            if (DrawCurvePathFlag == false)
            {
                return;
            }

            float hline = Convert.ToSingle(ActualHeight - (value - _bottom) / Stretch);

            if (last == true)
            {
                if (TrendPointLast.ContainsKey(color) == false)
                {
                    TrendPointLast[color] = new List<System.Windows.Point>();
                }

            }
            else if (reCalcFlag == true && TrendPoint.ContainsKey(color) == false)
            {
                TrendPoint[color] = new List<System.Windows.Point>();
            }

            float x = (2 * (now + 1) - 1) * HalfPartWidth;
            if (float.IsNaN(hline) || float.IsInfinity(hline) || float.IsNegativeInfinity(hline) || float.IsPositiveInfinity(hline))
            {
            }
            else
            {
                if (last == true)
                {
                    TrendPointLast[color].Add(new System.Windows.Point(x, hline));
                }
                else if (reCalcFlag == true)
                {
                    TrendPoint[color].Add(new System.Windows.Point(x, hline));
                }
            }
        }

        /// <summary>
        /// Forwards to DDChart; the axis and the points collected in this control are left as they
        /// are.
        /// </summary>
        public void Eraser()
        {
            DDChart.Eraser();
        }
    }
}
