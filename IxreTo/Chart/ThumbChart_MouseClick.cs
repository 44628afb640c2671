/*
 * Handles left-button clicks on the chart control. A button-down does four things: it marks this
 * chart as globally selected, hit-tests the first drawing layer to set the selection, re-arms
 * range selection, and then either starts, moves or reshapes a drawn figure or adds the next point
 * to the figure in progress, as DrawingMode and DrawingFinishFlag decide. DrawingThumbList holds
 * one ThumbModel per figure, and its last entry receives points while DrawingFinishFlag is false.
 * When a figure completes, it is redrawn with UpdateThumb, persisted with SaveThumb, and
 * RightButtonClick is raised. The button-up handler turns the dragged X range into bar indices and
 * shows the range dialog, and place-order figures are reported through OnPlanceOrderChange as
 * Entity.PlaceOrder models.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Common.Util;
using IxreTo.Thumb;

namespace IxreTo.Chart
{
    /// <summary>
    /// Interaction logic for ThumbChart.xaml
    /// </summary> 
    public partial class ThumbChart : UserControl
    {
        /// <summary>
        /// Runs the selection step first, then the range-selection reset, then the drawing logic. A
        /// double click stops before the drawing logic, so it never creates, moves or extends a
        /// figure.
        /// </summary>
        private void Grid_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // This position is relative to drawingSurface and is used for hit testing and as the
            // range-selection start. The figure logic below uses pos, which is relative to this
            // control.
            System.Windows.Point point = e.GetPosition(this.drawingSurface);

            // Only a single click changes the selected chart and the selection state. A double
            // click skips this block but still hides the dialog and removes the old selection
            // square below.
            if (e.ClickCount == 1)
            {
                AppGlobal.SelectedChart = StockCharName;

                // Hit-tests a 10 by 10 square centred on the click, so a visual within 5 units
                // counts as hit. For example, a click at (100, 40) tests the rectangle from (95,
                // 35) to (105, 45).
                System.Windows.Media.RectangleGeometry sq = new System.Windows.Media.RectangleGeometry(new Rect(new System.Windows.Point(point.X - 5, point.Y - 5), new System.Windows.Point(point.X + 5, point.Y + 5)));
                if (this.DrawingFirstLayer.GetVisuals(sq).Count > 0)
                {
                    AppGlobal.SelectedPara = true;

                    // Listeners receive this chart's name and whether the click landed on a visual
                    // of the first layer, and ShowPoint mirrors the same flag.
                    OnSelectedChanged?.Invoke(StockCharName, true);

                    ShowPoint(true);
                }
                else
                {
                    AppGlobal.SelectedPara = false;

                    OnSelectedChanged?.Invoke(StockCharName, false);

                    ShowPoint(false);
                }
            }

            Console.WriteLine("Grid_MouseLeftButtonDown");

            // Grid_MouseLeftButtonUp opens the range dialog only when SelectFlag is true by then.
            // Clearing it here means a click that does not set it again before the button is
            // released removes the square instead.
            SelectFlag = false;

            #region 区间选择
            // Hides any previous range dialog and removes the previous selection square.
            // Exceptions are swallowed so that a missing square does not stop the rest of the
            // handler.
            try
            {
                dialog.Hide();

                this.drawingSurface.DeleteVisual(selectionSquare);
            }
            catch
            {

            }

            // Saved as the drag start; the button-up handler converts its X into startX.
            this.selectionSquareTopLeft = point;

            Console.WriteLine(string.Format("Grid_MouseLeftButtonDown X = {0}", point.X));

            // For a double click, RangeSelectFlag is left as the last button-up set it (false), so
            // no range is finished on release.
            if (e.ClickCount > 1)
            {
                return;
            }

            this.RangeSelectFlag = true;
            #endregion

            Point pos = e.GetPosition(this);
            // Converts the control position into a chart key value, and several modes read its
            // Date or Value.
            PointModel keyValue = GetKeyValue(pos);
            // True means no figure is in progress, so this click either picks or toggles a figure
            // (None mode) or creates the first point of a new one. False means a figure is open
            // and the click adds a point in the else branch.
            if (DrawingFinishFlag)
            {
                // Records how many children the canvas had before this click adds anything.
                CurrentCount = CanvasChart.Children.Count;
                switch (DrawingMode)
                {
                    case LineMode.None:
                        first = pos;

                        Shape shape = GetElementUnderMouse<Shape>();
                        Thumb thumb = GetElementUnderMouse<Thumb>();

                        if (shape != null)
                        {
                            // When a place-order figure is already being moved or reshaped,
                            // clicking a shape reports its current position through DoPlaceOrder.
                            // The block below then clears both flags if the shape belongs to a
                            // listed figure.
                            if (MoveStartFlag || ChangeStartFlag)
                            {
                                if (SelectedThumbModel.Mode == LineMode.PlaceOrder)
                                {
                                    DoPlaceOrder();
                                }
                            }

                        }

                        if (shape != null)
                        {
                            // A shape's Tag carries the Name of the figure it belongs to, which is
                            // matched against DrawingThumbList.
                            string name = null;

                            if (shape != null)
                            {
                                name = shape.Tag?.ToString();
                            }

                            IEnumerable<ThumbModel> find = DrawingThumbList.Where(m => m.Name == name);
                            if (find.Count() > 0)
                            {
                                // Clicking a figure toggles: the first click selects it and starts
                                // a move, and a click while moving or reshaping ends it. Polylines
                                // are selected but never start a move here.
                                if (!MoveStartFlag && !ChangeStartFlag)
                                {
                                    SelectedThumbModel = find.First();

                                    if (SelectedThumbModel.Mode != LineMode.Polyline)
                                    {
                                        MoveStartFlag = true;
                                        ChangeStartFlag = false;

                                        this.Cursor = Cursors.Cross;

                                        // Anchor for the move; the distance from this point gives
                                        // the offset to apply.
                                        ClickX = pos.X;
                                        ClickY = pos.Y;
                                    }
                                }
                                else
                                {
                                    MoveStartFlag = false;
                                    ChangeStartFlag = false;

                                    this.Cursor = Cursors.Arrow;
                                }
                            }
                        }
                        else
                        {
                            // A click on empty chart area ends any move or reshape. When range
                            // selection is enabled, it also adds a fresh DrawingVisual as the
                            // selection square, and isMultiSelecting lets the button-up handler
                            // know one exists.
                            MoveStartFlag = false;
                            ChangeStartFlag = false;

                            this.Cursor = Cursors.Arrow;

                            #region 区间选择
                            if (ShowRangeSelect)
                            {
                                this.selectionSquare = new DrawingVisual();
                                this.drawingSurface.AddVisual(selectionSquare);
                                isMultiSelecting = true;
                            }
                            #endregion
                        }


                        // A thumb is a handle of a figure: OnwerName links it to the figure Name,
                        // and its Tag holds the index of the point it controls. Int32.Parse throws
                        // unless that Tag is an integer string.
                        if (thumb != null)
                        {
                            IEnumerable<ThumbModel> find = DrawingThumbList.Where(m => m.Name == thumb.OnwerName);
                            if (find.Count() > 0)
                            {
                                // The first click on a handle starts reshaping that point, and a
                                // second click ends it, in the same toggle pattern as the move.
                                if (!ChangeStartFlag)
                                {
                                    SelectedThumbModel = find.First();

                                    this.SelectedPoint = Int32.Parse(thumb.Tag.ToString());

                                    MoveStartFlag = false;
                                    ChangeStartFlag = true;

                                    this.Cursor = Cursors.SizeAll;

                                    ClickX = pos.X;
                                    ClickY = pos.Y;
                                }
                                else
                                {
                                    MoveStartFlag = false;
                                    ChangeStartFlag = false;

                                    this.Cursor = Cursors.Arrow;
                                }
                            }
                        }
                        else if (!MoveStartFlag)
                        {
                            // Reached when no handle is under the mouse. A move started earlier in
                            // this same click is kept, because this block runs only when
                            // MoveStartFlag is false.
                            ChangeStartFlag = false;

                            this.Cursor = Cursors.Arrow;
                        }

                        break;
                    // Creates the figure from the click and clears DrawingFinishFlag, so the next
                    // click goes to the else branch to add the second point.
                    case LineMode.GanLine:
                        CanvasChart.Children.Add(ganLine.Create(pos, false));
                        DrawingFinishFlag = false;
                        break;

                    case LineMode.Resistance:
                        CanvasChart.Children.Add(resistance.Create(pos, false));
                        DrawingFinishFlag = false;
                        break;

                    // The figure is anchored at the High of the bar GetMax returns for the clicked
                    // date, converted back to a position by GetPoint with Offset 0.5, rather than
                    // at the raw click.
                    case LineMode.Flyback:
                        flyback.StartDate = keyValue.Date;

                        Stock stockFlyback = GetMax(keyValue.Date, keyValue.Date);

                        PointModel pFlyback = new PointModel();
                        pFlyback.Date = stockFlyback.Date;
                        pFlyback.Value = stockFlyback.High;
                        pFlyback.Offset = 0.5;

                        Point pFlyback2 = GetPoint(pFlyback, null);

                        CanvasChart.Children.Add(flyback.Create(pFlyback2, false));
                        DrawingFinishFlag = false;
                        break;

                    case LineMode.Wave:
                        // Nine labels are added to the canvas before the shape. Label 0 shows the
                        // clicked value to four decimals, and DrawStep 1 tells the next click to
                        // fill label 1.
                        wave.CreateTextList(9);
                        foreach (TextThumb item in wave.TextThumbList)
                        {
                            CanvasChart.Children.Add(item);
                        }

                        wave.TextThumbList[0].textMsg.Text = keyValue.Value.ToString("F4");
                        wave.DrawStep = 1;
                        CanvasChart.Children.Add(wave.Create(pos, false));
                        DrawingFinishFlag = false;
                        break;
                    // UpAngle and DowAngle leave DrawingFinishFlag true, so they complete in this
                    // one click and are saved below. The same holds for Horizontal, Vertical,
                    // Fibonacci, Up and Down.
                    case LineMode.UpAngle:
                        CanvasChart.Children.Add(upAngle.Create(pos, false));
                        break;
                    case LineMode.DowAngle:
                        CanvasChart.Children.Add(dowAngel.Create(pos, false));
                        break;
                    case LineMode.Line:
                        CanvasChart.Children.Add(line.Create(pos, false));
                        DrawingFinishFlag = false;
                        break;
                    case LineMode.Radial:
                        CanvasChart.Children.Add(radial.Create(pos, false));
                        DrawingFinishFlag = false;
                        break;
                    case LineMode.Segment:
                        CanvasChart.Children.Add(segment.Create(pos, false));
                        DrawingFinishFlag = false;
                        break;
                    case LineMode.Ruler:
                        // The three ruler labels start at "0", and value1 keeps the starting value
                        // that later points are compared against.
                        ruler.CreateTextList();

                        ruler.TextThumbList[0].textMsg.Text = "0";
                        ruler.TextThumbList[1].textMsg.Text = "0";
                        ruler.TextThumbList[2].textMsg.Text = "0";

                        ruler.value1 = keyValue.Value;
                        foreach (TextThumb item in ruler.TextThumbList)
                        {
                            CanvasChart.Children.Add(item);
                        }

                        CanvasChart.Children.Add(ruler.Create(pos, false));

                        DrawingFinishFlag = false;
                        break;
                    case LineMode.Horizontal:
                        // The point passed has its X at the control's right edge and its Y from
                        // the click; the clicked X is not used.
                        CanvasChart.Children.Add(horizontal.Create(new Point(this.ActualWidth, pos.Y), false));
                        break;
                    case LineMode.Vertical:
                        CanvasChart.Children.Add(vertical.Create(pos, false));
                        break;
                    case LineMode.Polyline:
                        CanvasChart.Children.Add(polyline.Create(pos, false));
                        DrawingFinishFlag = false;
                        break;
                    case LineMode.Rectangle:
                        CanvasChart.Children.Add(rectangle.Create(pos, false));
                        DrawingFinishFlag = false;
                        break;
                    case LineMode.Parallel:
                        CanvasChart.Children.Add(parallel.Create(pos, false));
                        DrawingFinishFlag = false;
                        break;
                    case LineMode.Passage:
                        CanvasChart.Children.Add(passage.Create(pos, false));
                        DrawingFinishFlag = false;
                        break;
                    case LineMode.CycleLine:
                        DrawingFinishFlag = false;
                        CurrentCount = CanvasChart.Children.Count;
                        // x2 is reset to 0 before a new cycle line is created.
                        this.cycleLine.x2 = 0;

                        CanvasChart.Children.Add(cycleLine.Create(pos, false));
                        break;
                    case LineMode.Fibonacci:
                        CurrentCount = CanvasChart.Children.Count;
                        // pos is replaced by the position GetPoint returns for the clicked key
                        // value with Offset 0.5. The replaced pos is also what the new ThumbModel
                        // stores below.
                        PointModel p = GetKeyValue(pos);
                        p.Offset = 0.5;

                        pos = GetPoint(p, null);

                        CanvasChart.Children.Add(fibonacci.Create(pos, false));
                        break;
                    case LineMode.Semicircle:
                        DrawingFinishFlag = false;
                        CurrentCount = CanvasChart.Children.Count;

                        // This is the only mode that passes true to Create.
                        CanvasChart.Children.Add(semicircle.Create(pos, true));
                        break;

                    case LineMode.Arc:
                        DrawingFinishFlag = false;
                        CurrentCount = CanvasChart.Children.Count;

                        CanvasChart.Children.Add(arc.Create(pos, false));
                        break;

                    case LineMode.Golden:
                        DrawingFinishFlag = false;

                        golden.value1 = keyValue.Value;
                        // Ten labels are added before CurrentCount is taken, so CurrentCount is
                        // the index of the golden shape. For example, 20 existing children plus 10
                        // labels gives CurrentCount 30, and the shape lands at index 30.
                        golden.CreateTextList(10);

                        foreach (TextThumb item in golden.TextThumbList)
                        {
                            CanvasChart.Children.Add(item);
                        }

                        CurrentCount = CanvasChart.Children.Count;
                        CanvasChart.Children.Add(golden.Create(pos, false));
                        break;

                    case LineMode.Ratio:
                        DrawingFinishFlag = false;

                        ratio.value1 = keyValue.Value;
                        // The same order as Golden, with six labels: CurrentCount ends up pointing
                        // at the ratio shape, not its labels.
                        ratio.CreateTextList(6);

                        foreach (TextThumb item in ratio.TextThumbList)
                        {
                            CanvasChart.Children.Add(item);
                        }

                        DrawingFinishFlag = false;
                        CurrentCount = CanvasChart.Children.Count;
                        CanvasChart.Children.Add(ratio.Create(pos, false));
                        break;
                    case LineMode.Up:
                        // Places a 12 by 12 marker image with its top-left corner at the click.
                        System.Windows.Controls.Image peakB1 = new System.Windows.Controls.Image()
                        {
                            Width = 12,
                            Height = 12,
                            Stretch = System.Windows.Media.Stretch.Fill,
                            Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/Static/DrawImg/3-11.png", UriKind.Relative)),
                        };

                        System.Windows.Controls.Canvas.SetTop(peakB1, pos.Y);
                        System.Windows.Controls.Canvas.SetLeft(peakB1, pos.X);
                        CanvasChart.Children.Add(peakB1);
                        break;
                    case LineMode.Down:
                        System.Windows.Controls.Image peakS1 = new System.Windows.Controls.Image()
                        {
                            Width = 12,
                            Height = 12,
                            Stretch = System.Windows.Media.Stretch.Fill,
                            Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(@"/Static/DrawImg/3-12.png", UriKind.Relative))
                        };

                        System.Windows.Controls.Canvas.SetTop(peakS1, pos.Y);
                        System.Windows.Controls.Canvas.SetLeft(peakS1, pos.X);
                        CanvasChart.Children.Add(peakS1);
                        break;
                    case LineMode.Eraser:
                        // Removes the element directly under the mouse, trying a Shape first and
                        // then an Image. Any figure whose Name equals that element's Tag is also
                        // removed; then CircelChart is cleared and the remaining figures are saved
                        // and redrawn.
                        IInputElement hover = Mouse.DirectlyOver;

                        Shape element = hover as Shape;
                        if (element != null)
                        {
                            CanvasChart.Children.Remove(element);
                            IEnumerable<ThumbModel> find = DrawingThumbList.Where(m => m.Name == Convert.ToString(element.Tag));
                            if (find.Count() > 0)
                            {
                                this.DrawingThumbList.Remove(find.First());
                            }
                        }
                        else
                        {
                            hover = Mouse.DirectlyOver;
                            System.Windows.Controls.Image image = hover as System.Windows.Controls.Image;
                            if (image != null)
                            {
                                CanvasChart.Children.Remove(image);
                                IEnumerable<ThumbModel> find = DrawingThumbList.Where(m => m.Name == Convert.ToString(image.Tag));
                                if (find.Count() > 0)
                                {
                                    this.DrawingThumbList.Remove(find.First());
                                }
                            }
                        }

                        this.CircelChart.Children.Clear();

                        SaveThumb();
                        UpdateThumb(false);
                        break;
                }

                // Every mode except None and Eraser records a new ThumbModel whose first point is
                // the click's key value. Its Name is the current time formatted to the second, and
                // the else branch later appends points to this same last entry.
                if (DrawingMode != LineMode.None && DrawingMode != LineMode.Eraser)
                {
                    DrawingThumbList.Add(new ThumbModel() { Mode = DrawingMode, Name = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"), Points = new List<PointModel>() { GetKeyValue(pos) } });
                }

                // A figure that completed in one click is redrawn, persisted, and reported through
                // RightButtonClick right away.
                if (DrawingFinishFlag == true)
                {
                    UpdateThumb(false);

                    SaveThumb();

                    RightButtonClick?.Invoke();
                }
            }
            else
            {
                // Assumes this click completes the open figure; the multi-point cases below set
                // the flag back to false when more points are needed.
                DrawingFinishFlag = true;
                // A place-order figure keeps exactly one point, so each click overwrites it
                // instead of appending.
                if (DrawingMode == LineMode.PlaceOrder)
                {
                    if (DrawingThumbList.Count > 0)
                    {
                        DrawingThumbList.Last().Points[0] = GetKeyValue(pos);

                    }
                }
                else
                {
                    if (DrawingThumbList.Count > 0)
                    {
                        DrawingThumbList.Last().Points.Add(GetKeyValue(pos));
                    }
                }

                switch (DrawingMode)
                {
                    case LineMode.Wave:
                        {
                            if (CanvasChart.Children.Count > 0)
                            {
                                // On the wave's second click, label 1 receives the clicked value
                                // to four decimals.
                                if (wave.DrawStep == 1)
                                {
                                    wave.TextThumbList[1].textMsg.Text = keyValue.Value.ToString("F4");
                                }

                                // Patch runs only when the canvas's last child is a Shape.
                                if (CanvasChart.Children[CanvasChart.Children.Count - 1] is Shape)
                                {
                                    wave.Patch(pos);
                                }
                            }
                        }
                        // The wave completes at its third point. The first click creates point 1,
                        // click two gives 2 points with the flag false, and click three gives 3
                        // points, so the flag becomes true.
                        DrawingFinishFlag = DrawingThumbList.Last().Points.Count > 2;
                        break;
                    // Modes with an empty case keep DrawingFinishFlag true, so they complete with
                    // two points: the one from creation and the one appended above.
                    case LineMode.UpAngle:
                        break;
                    case LineMode.DowAngle:
                        break;
                    case LineMode.Polyline:
                        if (CanvasChart.Children.Count > 0)
                        {
                            var shape = CanvasChart.Children[CanvasChart.Children.Count - 1] as Shape;
                            if (shape != null)
                            {
                                // Extends the canvas's last shape with the new point.
                                polyline.Patch(shape, pos);
                            }
                        }
                        // This handler never completes a polyline; each click only adds a vertex.
                        DrawingFinishFlag = false;
                        break;
                    case LineMode.Line:
                        break;
                    case LineMode.Radial:
                        break;
                    case LineMode.Parallel:
                        if (CanvasChart.Children.Count > 0)
                        {
                            var shape = CanvasChart.Children[CanvasChart.Children.Count - 1] as Shape;
                            if (shape != null)
                            {
                                parallel.Patch(pos);
                            }
                        }
                        // Like the wave, parallel lines and passages need three clicks, finishing
                        // when the stored point count exceeds 2.
                        DrawingFinishFlag = DrawingThumbList.Last().Points.Count > 2;
                        break;
                    case LineMode.Passage:
                        if (CanvasChart.Children.Count > 0)
                        {
                            var shape = CanvasChart.Children[CanvasChart.Children.Count - 1] as Shape;
                            if (shape != null)
                            {
                                passage.Patch(pos);
                            }
                        }
                        DrawingFinishFlag = DrawingThumbList.Last().Points.Count > 2;
                        break;
                    case LineMode.Segment:
                        break;
                    case LineMode.Horizontal:
                        break;
                    case LineMode.Vertical:
                        break;
                    case LineMode.Rectangle:
                        break;
                    case LineMode.Golden:
                        break;
                    case LineMode.Ratio:
                        break;
                    case LineMode.Up:
                        break;
                    case LineMode.Down:
                        break;
                    case LineMode.Eraser:
                        break;
                    case LineMode.Ruler:
                        break;
                    case LineMode.Show:

                        break;
                    case LineMode.Hide:
                        break;
                    case LineMode.Delete:
                        break;
                    case LineMode.CycleLine:
                        break;
                    case LineMode.Fibonacci:
                        break;
                    case LineMode.Flyback:
                        break;
                }

                // Completing a placement returns the chart to None mode and reports a model with
                // OpType 1, with the price rounded to prec decimals by formatting and parsing
                // back. For example, with prec 2, 12.3456 becomes "12.35" and then 12.35.
                if (DrawingFinishFlag == true && DrawingMode == LineMode.PlaceOrder)
                {
                    DrawingMode = LineMode.None;

                    keyValue.Value = Double.Parse(keyValue.Value.ToString(string.Format("F{0}", prec)));

                    var model = new Entity.PlaceOrder();
                    model.OpType = 1;
                    model.BoardLogCount = BoardLogCount;
                    model.UpDown = UpDown;
                    model.IsAction = IsAction;

                    model.SpecifiedNum = keyValue.Value;

                    OnPlanceOrderChange?.Invoke(model);

                }

                // Completed multi-point figures are redrawn, persisted and reported in the same
                // way as single-click ones.
                if (DrawingFinishFlag == true)
                {
                    UpdateThumb(false);

                    SaveThumb();

                    RightButtonClick?.Invoke();
                }
            }
        }

        /// <summary>
        /// Reports the existing place-order figure named _selectName as a model with OpType 2. It
        /// reads BoardLogCount, UpDown and IsAction from the figure's Dic, so those keys must hold
        /// integer strings. The stored point value is rounded to prec decimals in place before it
        /// is sent.
        /// </summary>
        private void DoPlaceOrder()
        {
            ThumbModel find = DrawingThumbList.FirstOrDefault(s => s.Name == _selectName);
            find.Points[0].Value = Double.Parse(find.Points[0].Value.ToString(string.Format("F{0}", prec)));

            var model = new Entity.PlaceOrder();
            model.OpType = 2;
            model.BoardLogCount = Int32.Parse(find.Dic["BoardLogCount"]);
            model.UpDown = Int32.Parse(find.Dic["UpDown"]);
            model.IsAction = Int32.Parse(find.Dic["IsAction"]);
            model.SpecifiedNum = Double.Parse(find.Points[0].Value.ToString(string.Format("F{0}", prec)));

            // ConditionOrderId comes from the figure's Name when that name is an integer. Names
            // that do not parse, such as the time-formatted ones set at creation, give 0.
            try
            {
                model.ConditionOrderId = Int32.Parse(find.Name);
            }
            catch
            {
                model.ConditionOrderId = 0;
            }

            OnPlanceOrderChange?.Invoke(model);
        }

        /// <summary>
        /// Completes or discards the range selection started on button-down, then always disarms
        /// RangeSelectFlag.
        /// </summary>
        private void Grid_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Console.WriteLine("Grid_MouseLeftButtonUp");

            #region 区间选择

            try
            {
                // Acts only when range selection is enabled, a square was added on button-down,
                // and that button-down was a single click.
                if (ShowRangeSelect && isMultiSelecting && this.RangeSelectFlag)
                {
                    System.Windows.Point position = e.GetPosition(drawingSurface);

                    // The main-window position is used to place the dialog; SetXY takes Y first
                    // and X second.
                    System.Windows.Point thisPosition = e.GetPosition(System.Windows.Application.Current.MainWindow);

                    if (SelectFlag)
                    {
                        // Converts the pixel X into a bar index by dividing by the bar width and
                        // clamping to the last index in Times. For example, with PartWidth 8, X
                        // 100 gives floor(12.5) = 12, and if Times has 10 entries this becomes 9.
                        startX = (int)System.Math.Floor(selectionSquareTopLeft.X / PartWidth);
                        if (startX > Times.Count - 1)
                        {
                            startX = Times.Count - 1;
                        }

                        endX = (int)System.Math.Floor(e.GetPosition(this.drawingSurface).X / PartWidth);
                        if (endX > Times.Count - 1)
                        {
                            endX = Times.Count - 1;
                        }

                        dialog.SetXY(thisPosition.Y, thisPosition.X);
                        dialog.Show();
                    }
                    else
                    {
                        // When no drag set SelectFlag, the square is removed and no dialog is
                        // shown.
                        this.drawingSurface.DeleteVisual(selectionSquare);
                    }
                }
            }
            catch
            {
                // Any failure while finishing the selection removes the square instead of leaving
                // it on screen.
                this.drawingSurface.DeleteVisual(selectionSquare);
            }

            this.RangeSelectFlag = false;
            #endregion
        }

        /// <summary>
        /// Deletes the currently selected shape, clears CircelChart, drops the figure whose Name
        /// matches the shape's Tag, then saves and redraws. It does nothing when no shape is
        /// selected.
        /// </summary>
        public void Eraser()
        {
            if (SelectedShape != null)
            {
                CanvasChart.Children.Remove(SelectedShape);
                CircelChart.Children.Clear();

                IEnumerable<ThumbModel> find = DrawingThumbList.Where(m => m.Name == Convert.ToString(SelectedShape.Tag));
                if (find.Count() > 0)
                {
                    this.DrawingThumbList.Remove(find.First());
                }

                SaveThumb();
                UpdateThumb(false);
            }
        }

        /// <summary>
        /// The screen X of the control's top-left corner. PointToScreen throws while the control is
        /// not connected to a presentation source.
        /// </summary>
        public double MarginScreenLeft
        {
            get
            {
                return PointToScreen(new Point(0, 0)).X;
            }
        }

        /// <summary>
        /// The screen Y of the control's top-left corner, under the same condition as
        /// MarginScreenLeft.
        /// </summary>
        public double MarginScreenTop
        {
            get
            {
                return PointToScreen(new Point(0, 0)).Y;
            }
        }
    }
}
