/*
 * Builds and repaints the layered drawing surfaces of a thumbnail chart. InitializeComponent
 * stacks several DrawingCanvas and Canvas layers in one Grid and routes mouse input through that
 * grid. Each draw method removes its previous DrawingVisual, renders a new one from prepared
 * rectangle, line, text or point lists, and adds it back to its layer. Point dictionaries are
 * copied in through the Copy methods, and the Update and ShowPoint methods redraw from them, so a
 * copy must come before the redraw that should show it. A drag-selection rectangle on the drawing
 * surface leads either to a zoom event or to a modal range analysis dialog.
 */
using Common;
using Common.Constant;
using Common.Model;
using IxreTo.Dialog;
using IxreTo.Skin;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace IxreTo.Chart
{
    /// <summary>
    /// ThumbChart.xaml 的交互逻辑
    /// </summary>
    public partial class ThumbChart : UserControl
    {
        #region Filed
        /// <summary>
        /// These flags and counters are static, so every ThumbChart instance reads and writes the
        /// same values; Current is taken once, when the type is first initialized.
        /// </summary>
        public static bool ShowRangeSelect { get; set; } = false;
        public static DateTime Current = DateTime.Now;
        private static bool MoveStartFlag = false;
        private static bool DrawingFinishFlag = true;
        private static bool ChangeStartFlag = false;
        public static int CurrentCount = 0;
        private static bool isMultiSelecting = false; 
        public static bool ShowFlag = false;


        #endregion

        #region Property
        /// <summary>
        /// Capacity estimate from the width left after a 64-pixel margin, at three pixels per item,
        /// rounded up: an ActualWidth of 365 gives (365 - 64) / 3 = 100.33, so 101.
        /// DrawTestChartLast compares _range with it.
        /// </summary>
        public double MaxClearK { get { return Math.Ceiling((ActualWidth - 64) / 3); } }

        #endregion

        #region Layout
        /// <summary>
        /// Builds the visual tree in code instead of loading markup, and the _contentLoaded check
        /// makes repeated calls do nothing. Children added later are drawn above earlier ones, so
        /// DrawingKLayer lies lowest and CircelChart is topmost.
        /// </summary>
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;

            Grid rootGrid = new Grid();
            rootGrid.PreviewMouseLeftButtonDown += Grid_MouseLeftButtonDown;
            rootGrid.MouseLeftButtonUp += Grid_MouseLeftButtonUp;
            rootGrid.MouseRightButtonUp += Grid_MouseRightButtonUp;
            rootGrid.MouseMove += Grid_MouseMove;

            DrawingKLayer = new DrawingCanvas();
            rootGrid.Children.Add(DrawingKLayer);

            DrawingFirstLayer = new DrawingCanvas();
            rootGrid.Children.Add(DrawingFirstLayer);

            DrawingSecondLayer = new DrawingCanvas();
            rootGrid.Children.Add(DrawingSecondLayer);

            DrawingThirdLayer = new DrawingCanvas();
            rootGrid.Children.Add(DrawingThirdLayer);

            TestChartLast = new DrawingCanvas();
            rootGrid.Children.Add(TestChartLast);

            drawingSurface = new DrawingCanvas();
            rootGrid.Children.Add(drawingSurface);

            HostGrid = new Canvas();
            rootGrid.Children.Add(HostGrid);

            HostGridLast = new Canvas();
            rootGrid.Children.Add(HostGridLast);

            CanvasChart = new Canvas();
            rootGrid.Children.Add(CanvasChart);

            CircelChart = new Canvas();
            rootGrid.Children.Add(CircelChart);

            Content = rootGrid;
        }
        #endregion

        #region DrawTestLast
        /// <summary>
        /// Repaints the TestChartLast layer. The previous visual is removed first so only one copy
        /// is ever on the canvas, then a new DrawingVisual is rendered from the Last rectangle,
        /// line and text lists and added back; empty lists simply draw nothing.
        /// </summary>
        public void DrawTestChartLast()
        {
            #region 清
            TestChartLast.DeleteVisual(this.visualLast);

            visualLast = null;
            this.visualLast = new DrawingVisual();
            if (DebugConstants.PainBitmapCache)
            {
                // Bitmap caching, switched by a debug constant, lets WPF reuse a rasterized copy
                // of the visual instead of re-rendering its drawing.
                this.visualLast.CacheMode = new BitmapCache { SnapsToDevicePixels = true };
            }

            GuidelineSet guidelines = new GuidelineSet();
            double offset = 1.0;
            if (_range <= MaxClearK)
            {

                double halfDrawingPenWidth = offset / 2;

                foreach (Rect item in rectListALast)
                {
                    guidelines.GuidelinesX.Add(item.Left + halfDrawingPenWidth);
                    guidelines.GuidelinesX.Add(item.Right + halfDrawingPenWidth);
                    guidelines.GuidelinesY.Add(item.Top + halfDrawingPenWidth);
                    guidelines.GuidelinesY.Add(item.Bottom + halfDrawingPenWidth);
                }
                foreach (Rect item in rectListBLast)
                {
                    guidelines.GuidelinesX.Add(item.Left + halfDrawingPenWidth);
                    guidelines.GuidelinesX.Add(item.Right + halfDrawingPenWidth);
                    guidelines.GuidelinesY.Add(item.Top + halfDrawingPenWidth);
                    guidelines.GuidelinesY.Add(item.Bottom + halfDrawingPenWidth);
                }
                foreach (Rect item in rectListB1Last)
                {
                    guidelines.GuidelinesX.Add(item.Left + halfDrawingPenWidth);
                    guidelines.GuidelinesX.Add(item.Right + halfDrawingPenWidth);
                    guidelines.GuidelinesY.Add(item.Top + halfDrawingPenWidth);
                    guidelines.GuidelinesY.Add(item.Bottom + halfDrawingPenWidth);
                }
                foreach (Rect item in rectListCLast)
                {
                    guidelines.GuidelinesX.Add(item.Left + halfDrawingPenWidth);
                    guidelines.GuidelinesX.Add(item.Right + halfDrawingPenWidth);
                    guidelines.GuidelinesY.Add(item.Top + halfDrawingPenWidth);
                    guidelines.GuidelinesY.Add(item.Bottom + halfDrawingPenWidth);
                }
                foreach (Rect item in rectListDLast)
                {
                    guidelines.GuidelinesX.Add(item.Left + halfDrawingPenWidth);
                    guidelines.GuidelinesX.Add(item.Right + halfDrawingPenWidth);
                    guidelines.GuidelinesY.Add(item.Top + halfDrawingPenWidth);
                    guidelines.GuidelinesY.Add(item.Bottom + halfDrawingPenWidth);
                }
                foreach (XLine item in lineListALast)
                {
                    guidelines.GuidelinesX.Add(item.X1 + halfDrawingPenWidth);
                }

                foreach (XLine item in lineListBLast)
                {
                    guidelines.GuidelinesX.Add(item.X1 + halfDrawingPenWidth);
                }

                foreach (XLine item in lineListB1Last)
                {
                    guidelines.GuidelinesX.Add(item.X1 + halfDrawingPenWidth);
                }
            }
            #endregion
            // Nothing drawn in this block is committed to visualLast until the using block
            // disposes the context; AddVisual runs only after that.
            using (DrawingContext dc = this.visualLast.RenderOpen())
            {
                #region K
                Brush fillBrush = Brushes.Transparent;
                // Each group below parses its colour string from BrushManager on every call and
                // freezes its pen and brush; frozen resources are read-only and cheaper for WPF to
                // render.
                Pen GreenLinePen = new Pen(new SolidColorBrush((Color)ColorConverter.ConvertFromString(BrushManager.PositiveLineColor)), 1);
                fillBrush.Freeze();
                GreenLinePen.Freeze();

                // Rectangles in this group have a transparent fill, so only their outlines show,
                // as in groups B1 and C; groups B, D, E, F and G fill with their line colour.
                foreach (var item in rectListALast)
                {
                    dc.DrawRectangle(fillBrush, GreenLinePen, item);
                }

                foreach (XLine item in lineListALast)
                {
                    dc.DrawLine(GreenLinePen, new Point(item.X1, item.Y1), new Point(item.X2, item.Y2));
                }
                #endregion


                #region B 
                // Later groups are painted over earlier ones where they overlap, since a
                // DrawingContext draws in call order.
                Brush fillBrush2 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(BrushManager.NegativeLineColor));
                Pen redpen = new Pen(new SolidColorBrush((Color)ColorConverter.ConvertFromString(BrushManager.NegativeLineColor)), 1);
                fillBrush2.Freeze();
                redpen.Freeze();

                foreach (var item in rectListBLast)
                {
                    dc.DrawRectangle(fillBrush2, redpen, item);
                }

                foreach (XLine item in lineListBLast)
                {
                    dc.DrawLine(redpen, new Point(item.X1, item.Y1), new Point(item.X2, item.Y2));
                }
                #endregion


                #region B1 
                Brush fillBrush4 = Brushes.Transparent;
                Pen whitepen = new Pen(new SolidColorBrush((Color)ColorConverter.ConvertFromString(BrushManager.DojiLineColor)), 1);
                fillBrush4.Freeze();
                whitepen.Freeze();

                foreach (var item in rectListB1Last)
                {
                    dc.DrawRectangle(fillBrush4, whitepen, item);
                }

                foreach (XLine item in lineListB1Last)
                {
                    dc.DrawLine(whitepen, new Point(item.X1, item.Y1), new Point(item.X2, item.Y2));
                }
                #endregion


                #region C
                Brush fillBrushC = Brushes.Transparent;
                Pen RedpenC = new Pen(new SolidColorBrush((Color)ColorConverter.ConvertFromString(BrushManager.PositiveVolColor)), 1);
                fillBrushC.Freeze();
                RedpenC.Freeze();
                foreach (var item in rectListCLast)
                {
                    dc.DrawRectangle(fillBrushC, RedpenC, item);
                }


                Brush fillBrushD = new SolidColorBrush((Color)ColorConverter.ConvertFromString(BrushManager.NegativeVolColor));
                Pen redpenD = new Pen(new SolidColorBrush((Color)ColorConverter.ConvertFromString(BrushManager.NegativeVolColor)), 1);
                fillBrushD.Freeze();
                redpenD.Freeze();
                foreach (var item in rectListDLast)
                {
                    dc.DrawRectangle(fillBrushD, redpenD, item);
                }
                #endregion

                #region E
                Brush fillBrushE = new SolidColorBrush((Color)ColorConverter.ConvertFromString(BrushManager.PositiveMACDColor));
                Pen redpenE = new Pen(new SolidColorBrush((Color)ColorConverter.ConvertFromString(BrushManager.PositiveMACDColor)), 1);
                fillBrushE.Freeze();
                redpenE.Freeze();
                foreach (var item in rectListELast)
                {
                    dc.DrawRectangle(fillBrushE, redpenE, item);
                }

                foreach (XLine item in lineListELast)
                {
                    dc.DrawLine(redpenE, new Point(item.X1, item.Y1), new Point(item.X2, item.Y2));
                }
                #endregion

                #region F
                Brush fillBrushF = new SolidColorBrush((Color)ColorConverter.ConvertFromString(BrushManager.NegativeMACDColor));
                Pen redpenF = new Pen(new SolidColorBrush((Color)ColorConverter.ConvertFromString(BrushManager.NegativeMACDColor)), 1);
                fillBrushF.Freeze();
                redpenF.Freeze();
                foreach (var item in rectListFLast)
                {
                    dc.DrawRectangle(fillBrushF, redpenF, item);
                }
                foreach (XLine item in lineListFLast)
                {
                    dc.DrawLine(redpenF, new Point(item.X1, item.Y1), new Point(item.X2, item.Y2));
                }
                #endregion

                #region G
                Brush fillBrushG = new SolidColorBrush((Color)ColorConverter.ConvertFromString(BrushManager.TrendVolColor));
                Pen redpenG = new Pen(new SolidColorBrush((Color)ColorConverter.ConvertFromString(BrushManager.TrendVolColor)), 1);
                fillBrushG.Freeze();
                redpenG.Freeze();
                foreach (var item in rectListGLast)
                {
                    dc.DrawRectangle(fillBrushG, redpenG, item);
                }

                foreach (XLine item in lineListGLast)
                {
                    dc.DrawLine(redpenG, new Point(item.X1, item.Y1), new Point(item.X2, item.Y2));
                }
                #endregion

                #region Text

                // Text is drawn only when the debug flag is set, in 13-unit white Microsoft YaHei
                // with each item's X1, Y1 as the text's top-left corner.
                if (DebugConstants.PainTextFlag)
                {
                    FontFamily MicrosoftYahei = new FontFamily("Microsoft YaHei");
                    foreach (var item in textListALast)
                    {
                        dc.DrawText(new FormattedText(item.Text,
                            System.Globalization.CultureInfo.CurrentCulture,
                                    FlowDirection.LeftToRight,
                                    new Typeface(MicrosoftYahei, FontStyles.Normal, FontWeights.Normal, FontStretches.Normal),
                                    13,
                                    Brushes.White),
                           new Point(item.X1, item.Y1));
                    }


                }
                #endregion

                #region H
                // The two H line sets are drawn last, so they sit above every rectangle and line
                // group.
                Pen PenH1 = new Pen(new SolidColorBrush((Color)ColorConverter.ConvertFromString(BrushManager.BDTH1Color)), 1);
                PenH1.Freeze();
                foreach (XLine item in lineListH1Last)
                {
                    dc.DrawLine(PenH1, new Point(item.X1, item.Y1), new Point(item.X2, item.Y2));
                }
                #endregion

                #region H2
                Pen PenH2 = new Pen(new SolidColorBrush((Color)ColorConverter.ConvertFromString(BrushManager.BDTH2Color)), 1);
                PenH2.Freeze();
                foreach (XLine item in lineListH2Last)
                {
                    dc.DrawLine(PenH2, new Point(item.X1, item.Y1), new Point(item.X2, item.Y2));
                }
                #endregion


            }
            TestChartLast.AddVisual(visualLast);
        }

        #endregion
        /// <summary>
        /// Redraws both point layers from whatever FirstLayerPoint and SecondLayerPoint currently
        /// hold, passing 1 and 2 as the layer argument to DrawPath.
        /// </summary>
        public void UpdateHostGrid()
        {
            DrawPath(FirstLayerPoint, 1);

            DrawPath(SecondLayerPoint, 2);
        }

        /// <summary>
        /// Replaces the contents of FirstLayerPoint with the caller's entries. Source keys are
        /// unique, so Add cannot meet a duplicate after the Clear; each List&lt;Point&gt; is stored
        /// by reference, so later edits to the caller's lists show up here too.
        /// </summary>
        public void CopyFirstLayerPoint(Dictionary<string, List<Point>> dic)
        {

            this.FirstLayerPoint.Clear();

            foreach (var item in dic)
            {
                this.FirstLayerPoint.Add(item.Key, item.Value);
            }
        }

        /// <summary>
        /// Same as CopyFirstLayerPoint, for SecondLayerPoint.
        /// </summary>
        public void CopySecondLayerPoint(Dictionary<string, List<Point>> dic)
        {

            this.SecondLayerPoint.Clear();

            foreach (var item in dic)
            {
                this.SecondLayerPoint.Add(item.Key, item.Value);
            }
        }

        public bool ShowPointFlag { get; set; }

        /// <summary>
        /// When DebugConstants.EndPainFLag is false this does nothing: the flag is not stored and
        /// the first layer is not redrawn.
        /// </summary>
        public void ShowPoint(bool showFlag)
        {
            if (DebugConstants.EndPainFLag)
            {
                this.ShowPointFlag = showFlag;

                DrawPath(FirstLayerPoint, 1);
            }
        }

        /// <summary>
        /// Redraws the first layer without changing ShowPointFlag.
        /// </summary>
        public void ShowPoint()
        {
            DrawPath(FirstLayerPoint, 1);
        }
        public void ss()
        {

        }

        /// <summary>
        /// Redraws only the first Last point layer; there is no second-layer counterpart here.
        /// </summary>
        public void UpdateHostGridLast()
        {
            DrawPathLast(FirstLayerPointLast, 1);
        }

        /// <summary>
        /// Draws from the dictionary passed in, not from a stored field.
        /// </summary>
        public void UpdateHostGridTrend(Dictionary<string, List<Point>> point)
        {
            DrawPathTrend(point);
        }

        public void UpdateHostGridTrendLast(Dictionary<string, List<Point>> point)
        {
            DrawPathTrendLast(point);
        }

        /// <summary>
        /// Each key is a colour string for ColorConverter and each value a polyline: n points give
        /// n - 1 segments, so a list with fewer than two points draws nothing. The old trend visual
        /// is removed before the new one is added to DrawingFirstLayer.
        /// </summary>
        private void DrawPathTrend(Dictionary<string, List<Point>> PalettesPoint)
        {
            DrawingFirstLayer.DeleteVisual(drawingVisualTrend);

            drawingVisualTrend = null;

            drawingVisualTrend = new DrawingVisual();

            #region Cache
            if (DebugConstants.PainBitmapCache)
            {
                this.drawingVisualTrend.CacheMode = new BitmapCache();
            }
            #endregion

            using (DrawingContext ctx = drawingVisualTrend.RenderOpen())
            {
                foreach (KeyValuePair<string, List<Point>> item in PalettesPoint)
                {
                    Pen pen = new Pen(new SolidColorBrush((Color)ColorConverter.ConvertFromString(item.Key)), 1);
                    pen.Freeze();
                    List<Point> pointlist = item.Value;

                    for (int i = 0; i < pointlist.Count - 1; i++)
                    {
                        // X values are rounded to two decimals (10.456 becomes 10.46); the
                        // starting Y is rounded up to a whole number (20.3 becomes 21), while the
                        // ending Y is rounded to two decimals.
                        ctx.DrawLine(pen, new Point(Math.Round(pointlist[i].X, 2), Math.Ceiling(pointlist[i].Y)),
                                                    new Point(Math.Round(pointlist[i + 1].X,2), Math.Round(pointlist[i + 1].Y,2)));
                    }
                }
            }

            DrawingFirstLayer.AddVisual(drawingVisualTrend);
        }
        /// <summary>
        /// Same drawing as DrawPathTrend, but kept in its own field so both trend visuals can sit
        /// on DrawingFirstLayer at once and each replaces only its own earlier copy.
        /// </summary>
        private void DrawPathTrendLast(Dictionary<string, List<Point>> PalettesPoint)
        {
            DrawingFirstLayer.DeleteVisual(drawingVisualTrendLast);

            drawingVisualTrendLast = null;

            drawingVisualTrendLast = new DrawingVisual();

            #region Cache
            if (DebugConstants.PainBitmapCache)
            {
                this.drawingVisualTrendLast.CacheMode = new BitmapCache();
            }
            #endregion

            using (DrawingContext ctx = drawingVisualTrendLast.RenderOpen())
            {
                foreach (KeyValuePair<string, List<Point>> item in PalettesPoint)
                {
                    Pen pen = new Pen(new SolidColorBrush((Color)ColorConverter.ConvertFromString(item.Key)), 1);
                    pen.Freeze();
                    List<Point> pointlist = item.Value;

                    for (int i = 0; i < pointlist.Count - 1; i++)
                    {
                        ctx.DrawLine(pen, new Point(Math.Round(pointlist[i].X, 2), Math.Ceiling(pointlist[i].Y)),
                                                    new Point(Math.Round(pointlist[i + 1].X,2), Math.Round(pointlist[i + 1].Y,2)));
                    }
                }
            }

            DrawingFirstLayer.AddVisual(drawingVisualTrendLast);
        }

        #region 选择矩形
        /// <summary>
        /// Replaces the visual's content with one square of size squareSize, filled with
        /// selectedDrawingBrush when selected and drawingBrush otherwise.
        /// </summary>
        private void DrawSquare(DrawingVisual visual, Point topLeftCorner, bool isSelected)
        {
            // 将正方形绘制到visual中
            using (DrawingContext ctx = visual.RenderOpen())
            {
                Brush brush = this.drawingBrush;

                if (isSelected)
                {
                    brush = this.selectedDrawingBrush;
                }

                ctx.DrawRectangle(brush, this.drawingPen, new Rect(topLeftCorner, this.squareSize));
            }
        }
        /// <summary>
        /// Raised by the Zoom choice with the smaller selected index and the number of Times
        /// entries after the larger one.
        /// </summary>
        public event Action<Tuple<int, int>> OnRangeZoom;
        private void Dialog_OnRangeSelectClick(string obj)
        {

            // With Times.Count 100, startX 30 and endX 10, the zoom pair is (10, 99 - 30) = (10,
            // 69), whichever way the selection was dragged. Any string other than Zoom or Analyse
            // is ignored.
            if (obj == "Zoom")
            {
                //显示区间
                OnRangeZoom?.Invoke(Tuple.Create(Math.Min(startX, endX), Times.Count - 1 - Math.Max(startX, endX)));
                //取消
                isMultiSelecting = false;

                drawingSurface.DeleteVisual(selectionSquare);
            }
            else if (obj == "Analyse")
            {
                //分析
                if (!ShowFlag)
                {
                    // ShowFlag is static and is set here but not cleared in this method, so while
                    // it stays true, further Analyse choices do nothing in any ThumbChart.
                    ShowFlag = true;

                    // GetRange takes the inclusive span between the two indices: startX 30 and
                    // endX 10 give GetRange(10, 21), items 10 through 30. ShowDialog blocks until
                    // the window closes, so the selection is cleared only afterwards.
                    new RangeAnalyse(StockList.GetRange(Math.Min(startX, endX), Math.Abs(endX - startX) + 1))
                    {
                        Prec = prec,
                        Owner = Application.Current.MainWindow,
                        WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    }.ShowDialog();
                    //取消
                    isMultiSelecting = false;

                    drawingSurface.DeleteVisual(selectionSquare);
                }
            }
        }
        /// <summary>
        /// 清除选中画面
        /// </summary>
        private void ClearSelection()
        {
            // 绘制未被选中的正方形
            Point topLeft = new Point(this.selectedVisual.ContentBounds.TopLeft.X + drawingPen.Thickness / 2,
                this.selectedVisual.ContentBounds.TopLeft.Y + drawingPen.Thickness / 2);
            // Requires selectedVisual to be set. ContentBounds includes the outline, which reaches
            // half the pen thickness outside the square, so that half is added back: with
            // thickness 2 and bounds at (9, 9), the square is redrawn at (10, 10).
            DrawSquare(this.selectedVisual, topLeft, false);

            this.selectedVisual = null;
        }
        /// <summary>
        /// 绘制范围选择框
        /// </summary>
        private void drawingSurface_MouseMove(object sender, MouseEventArgs e)
        {
            // Only while a multi-selection is active; the rectangle is redrawn on each move from
            // the fixed anchor selectionSquareTopLeft to the pointer.
            if (isMultiSelecting)
            {
                System.Console.WriteLine("isMultiSelecting");

                Point currentPoint = e.GetPosition(this.drawingSurface);

                DrawSelectionSquare(this.selectionSquareTopLeft, currentPoint);
            }
        }

        /// <summary>
        /// 绘制范围选择框体
        /// </summary>
        /// <param name="point1"></param>
        /// <param name="point2"></param>
        private void DrawSelectionSquare(Point point1, Point point2)
        {
            // The dash style is reset to solid on every call, and nothing is drawn while
            // selectionSquare is null. Rect(point1, point2) orders the corners itself, so dragging
            // up or left still gives a positive-size rectangle, and RenderOpen replaces the
            // previous rectangle instead of adding to it.
            this.selectionSquarePen.DashStyle = DashStyles.Solid;

            if (this.selectionSquare == null)
            {
                return;
            }

            using (DrawingContext ctx = this.selectionSquare.RenderOpen())
            {
                ctx.DrawRectangle(this.selectionSquareBrush, this.selectionSquarePen, new Rect(point1, point2));
            }
        }
        #endregion
    }
}
