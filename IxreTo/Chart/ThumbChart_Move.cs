/*
 * Handles mouse movement over the chart. While a drawing is unfinished it reshapes the newest
 * shape on CanvasChart according to DrawingMode and updates its text labels. When idle it finds
 * the shape or handle under the cursor and builds drag handles on CircelChart. While a drawing is
 * being moved or a single point is being dragged it rewrites that drawing's PointModel points and
 * redraws through UpdateThumb. The move helpers clamp each drag so the drawing stays inside the
 * plot. They also push the cursor back and keep preX, preY, ClickX and ClickY in step, so the next
 * move event measures from where the drawing actually ended up.
 */
using System;
using System.Linq;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using IxreTo.Core;
using IxreTo.Thumb;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media.Animation;
using Newtonsoft.Json;
using System.Net.Http;
using System.Windows.Shapes;
using Telerik.Windows.Controls;
using Newtonsoft.Json.Linq;
using System.IO;
using System.Windows.Threading;
using Common.Util;
using IxreTo.ViewModel;

namespace IxreTo.Chart
{
    /// <summary>
    /// ThumbChart.xaml 的交互逻辑
    /// </summary>
    public partial class ThumbChart : UserControl
    {

        private void Grid_MouseMove(object sender, MouseEventArgs e)
        {
            var p = e.GetPosition(this);
            var screenPoint = this.PointToScreen(p);

            // preX and preY hold the last screen position, truncated to int. A move event whose
            // screen point still equals them is ignored, which also absorbs the synthetic move
            // caused when the MoveFree helpers reposition the cursor.
            if (preX == screenPoint.X && preY == screenPoint.Y)
            {
                return;
            }

            if (MoveStartFlag)
            {
                // count is incremented inside this interpolated string, so it advances only while
                // MoveStartFlag is set. MoveFree2Point uses count % 5 to throttle its redraws, so
                // removing this log line would change that redraw rate.
                System.Console.WriteLine($"{ ++count} ----- ----- Grid_MouseMove ({preX},{preY}) ----> ({screenPoint.X.ToString("F2")},{screenPoint.Y.ToString("F2")}) NowPoint({p.X.ToString("F2")},{p.Y.ToString("F2")})  Click({ClickX.ToString("F2")},{ClickY.ToString("F2")})");
            }

            preX = (int)screenPoint.X;
            preY = (int)screenPoint.Y;

            // pointModel is the chart-space reading of the cursor: its Date and Value are used by
            // the Flyback, Wave, Ruler, PlaceOrder, Golden and Ratio cases below.
            var pointModel = GetKeyValue(p);

            // While a drawing is still being placed, the last child of CanvasChart is taken as the
            // shape under construction. Nothing happens if that child is not a Shape.
            if (DrawingFinishFlag == false)
            {
                if (CanvasChart.Children.Count > 0 && CanvasChart.Children[CanvasChart.Children.Count - 1] is Shape)
                {
                    Shape shape = CanvasChart.Children[CanvasChart.Children.Count - 1] as Shape;
                    switch (DrawingMode)
                    {
                        case LineMode.None:
                            break;
                        case LineMode.Arc:
                            arc.Move(shape, p);
                            break;
                        case LineMode.GanLine:
                            ganLine.Move(shape, p);
                            break;
                        case LineMode.Resistance:
                            resistance.Move(shape, p);
                            break;
                        case LineMode.Flyback:
                            // Flyback uses two shapes: the one at CurrentCount covers start to
                            // cursor, and a second covers cursor to right edge. On the first move
                            // only the first exists, so Children.Count == CurrentCount + 1 and the
                            // second is created and appended. After that it is the last child.
                            var tmp = CanvasChart.Children[CurrentCount] as Shape;
                            Shape shapeTmp = null;
                            if (CanvasChart.Children.Count == CurrentCount + 1)
                            {
                                shapeTmp = flyback.Create(p, true);
                                CanvasChart.Children.Add(shapeTmp);
                            }
                            else
                            {
                                shapeTmp = shape;
                            }

                            Point a = new Point();
                            Point aaa = new Point();
                            Point b = new Point();
                            Point e2 = new Point();
                            Point d = new Point();
                            Point d0 = new Point();
                            Point d1 = new Point();
                            Point e0 = new Point();
                            Point e1 = new Point();

                            // Getba returns a line y = Item1 * x + Item2 fitted between the two
                            // dates. A null result leaves the shapes unchanged for this event.
                            var ab = Getba(flyback.StartDate, pointModel.Date);
                            if (ab == null)
                            {
                                break;
                            }
                            // aaa is the line at the start bar, a is the line at the cursor's bar,
                            // and b extends it to the control's right edge. All three are taken at
                            // the bar centre (Offset 0.5) with Y recomputed from the fitted line.
                            aaa = GetPointX(new PointModel { Date = flyback.StartDate, Offset = 0.5 });
                            aaa.Y = ab.Item1 * aaa.X + ab.Item2;
                            a = GetPointX(new PointModel { Date = pointModel.Date, Offset = 0.5 });
                            a.Y = ab.Item1 * a.X + ab.Item2;
                            b.X = this.ActualWidth;
                            b.Y = ab.Item1 * b.X + ab.Item2;

                            var vmax = GetMax(flyback.StartDate, pointModel.Date);
                            var maxTmp = GetPoint(new PointModel() { Date = vmax.Date, Offset = 0.5, Value = vmax.High }, null);
                            // c2 is how far the fitted line sits from the highest High between the
                            // two dates, measured in pixels at that bar's X. Subtracting it gives
                            // the parallel d-line through the high. Example: a flat line at Y 100
                            // and a high drawn at Y 40 give c2 = 60, so d.Y = 100 - 60 = 40.
                            var c2 = ab.Item1 * maxTmp.X + ab.Item2 - maxTmp.Y;
                            d = new Point();
                            d.X = aaa.X;
                            d.Y = aaa.Y - c2;
                            d0 = new Point();
                            d0.X = a.X;
                            d0.Y = a.Y - c2;
                            d1.X = this.ActualWidth;
                            d1.Y = b.Y - c2;
                            // The e-line is built the same way from the lowest Low, giving a
                            // parallel through the low. The three lines share the slope, so only
                            // the offset differs.
                            var vmin = GetMin(flyback.StartDate, pointModel.Date);
                            var minTmp = GetPoint(new PointModel() { Date = vmin.Date, Offset = 0.5, Value = vmin.Low }, null);
                            var c3 = ab.Item1 * minTmp.X + ab.Item2 - minTmp.Y;
                            e0 = new Point();
                            e0.X = aaa.X;
                            e0.Y = aaa.Y - c3;
                            e1 = new Point();
                            e1.X = a.X;
                            e1.Y = a.Y - c3;
                            e2.X = this.ActualWidth;
                            e2.Y = b.Y - c3;

                            // The first shape gets the segment from start to cursor, and the
                            // second gets the continuation from cursor to right edge. Each
                            // receives its main, low-parallel and high-parallel endpoints.
                            flyback.Move(tmp, aaa, a, e0, e1, d, d0);
                            flyback.Move(shapeTmp, a, b, e1, e2, d0, d1);
                            DrawingFinishFlag = false;
                            break;
                        case LineMode.Wave:
                            // At DrawStep 2, labels 0 and 1 already hold the two earlier values as
                            // plain numbers, since double.Parse throws on anything else. Each
                            // level is the cursor value plus range times the ratio. Example: 10
                            // and 20 with the cursor at 15 give 38.20% = 10 * 0.382 + 15 =
                            // 18.8200.
                            if (wave.DrawStep == 2)
                            {
                                var lowVal = double.Parse(wave.TextThumbList[0].textMsg.Text);
                                var highVal = double.Parse(wave.TextThumbList[1].textMsg.Text);
                                var nowVal = pointModel.Value;
                                var range = highVal - lowVal;
                                wave.TextThumbList[2].textMsg.Text = "0.00%     " + ((range * 0) + nowVal).ToString("F4");
                                wave.TextThumbList[3].textMsg.Text = "38.20%     " + ((range * 0.382) + nowVal).ToString("F4");
                                wave.TextThumbList[4].textMsg.Text = "61.80%     " + ((range * 0.618) + nowVal).ToString("F4");
                                wave.TextThumbList[5].textMsg.Text = "100.00%     " + ((range * 1.000) + nowVal).ToString("F4");
                                wave.TextThumbList[6].textMsg.Text = "138.20%     " + ((range * 1.382) + nowVal).ToString("F4");
                                wave.TextThumbList[7].textMsg.Text = "161.80%     " + ((range * 1.618) + nowVal).ToString("F4");
                                wave.TextThumbList[8].textMsg.Text = "200.00%     " + ((range * 2.000) + nowVal).ToString("F4");
                            }
                            wave.Move(shape, p);
                            break;
                        case LineMode.UpAngle:
                            upAngle.Move(shape, p);
                            break;
                        case LineMode.DowAngle:
                            dowAngel.Move(shape, p);
                            break;
                        case LineMode.Line:
                            line.Move(shape, p);
                            break;
                        case LineMode.Radial:
                            radial.Move(shape, p);
                            break;
                        case LineMode.Segment:
                            segment.Move(shape, p);
                            break;
                        case LineMode.Semicircle:
                            var tmpCl = CanvasChart.Children[CurrentCount] as Shape;
                            Shape shapeCl = null;
                            if (CanvasChart.Children.Count == CurrentCount + 1)
                            {
                                shapeCl = flyback.Create(p, false);
                                CanvasChart.Children.Add(shapeCl);
                            }
                            else
                            {
                                shapeCl = shape;
                            }
                            semicircle.MoveLine(tmpCl, p);
                            semicircle.Move(shapeCl, p);
                            break;
                        case LineMode.Horizontal:
                            horizontal.Move(shape, p);
                            break;
                        case LineMode.Vertical:
                            vertical.Move(shape, p);
                            break;
                        case LineMode.Polyline:
                            polyline.Move(shape, p);
                            break;
                        case LineMode.Rectangle:
                            rectangle.Move(shape, p);
                            break;
                        case LineMode.Parallel:
                            parallel.Move(shape, p);
                            break;
                        case LineMode.Passage:
                            passage.Move(shape, p);
                            break;
                        case LineMode.Ruler:
                            // The change is taken relative to the start value when the cursor is
                            // right of the ruler's X1. When it is left of X1 the sign flips and
                            // the percentage is relative to the cursor value. Example: from 10 to
                            // 11 gives 1.0000 and 10.00%.
                            var temp = pointModel.Value - ruler.value1;
                            var temp1 = (pointModel.Value - ruler.value1) / ruler.value1 * 100;
                            if (ruler.X1 > p.X)
                            {
                                temp = ruler.value1 - pointModel.Value;
                                temp1 = (ruler.value1 - pointModel.Value) / pointModel.Value * 100;
                            }
                            // The distance counts bars, rounding partial bars up. Example: StartX
                            // 100, cursor X 245 and PartWidth 10 give 14.5, shown as 15.
                            ruler.TextThumbList[0].textMsg.Text = string.Format("距离:{0}", Math.Ceiling(Math.Abs(ruler.StartX - p.X) / PartWidth));
                            ruler.TextThumbList[1].textMsg.Text = "涨跌:" + temp.ToString("F4");
                            ruler.TextThumbList[2].textMsg.Text = "涨幅:" + temp1.ToString("F2") + "%";
                            ruler.Move(shape, p);
                            break;
                        case LineMode.CycleLine:
                            // s is the spacing between cycle lines. Below TCycleLine.MinX the
                            // whole handler returns, so selection and dragging logic is skipped
                            // for this event too.
                            double s = p.X - cycleLine.x1;
                            if (Math.Abs(s) < TCycleLine.MinX)
                            {
                                return;
                            }
                            // On the first move past MinX, cycleLine.Patch records the cursor,
                            // then a second shape is created and appended. shape is reassigned so
                            // this same event moves the new shape.
                            if (CanvasChart.Children.Count == CurrentCount + 1)
                            {
                                cycleLine.Patch(p);
                                shape = cycleLine.Create(p, true);
                                CanvasChart.Children.Add(shape);
                            }
                            // move is how many spacings fit from x1 to the edge the cursor points
                            // toward. Example: width 800, x1 200 and s 100 give 6. With s -50 the
                            // left-edge formula gives (0 - 200) / -50 = 4.
                            double move = (this.ActualWidth - cycleLine.x1) / s;
                            if (s < 0)
                            {
                                move = (0 - cycleLine.x1) / s;
                            }
                            cycleLine.Move(shape, p, s, move);
                            break;
                        case LineMode.PlaceOrder:
                            string aaaaa = "";
                            // The label is picked from UpDown (0 or 1) and IsAction (0 or 1). Any
                            // other combination leaves it empty. The price uses prec decimal
                            // places.
                            if (UpDown == 0)
                            {
                                if (IsAction == 0)
                                {
                                    aaaaa = "买开";
                                }
                                else if (IsAction == 1)
                                {
                                    aaaaa = "买平";
                                }
                            }
                            if (UpDown == 1)
                            {
                                if (IsAction == 0)
                                {
                                    aaaaa = "卖开";
                                }
                                else if (IsAction == 1)
                                {
                                    aaaaa = "卖平";
                                }
                            }
                            placeOrder.TextThumbList[0].textMsg.Content = "画 " + aaaaa + " " + BoardLogCount + "手 " + pointModel.Value.ToString(string.Format("F{0}", prec));
                            placeOrder.Move(shape, p);
                            break;
                        case LineMode.Golden:
                            // a1 is the start value minus the cursor value, and each level adds a
                            // fraction of it to the start value. Example: value1 100, cursor 80
                            // gives a1 20, so the 0.500 level shows 110 and the 0.191 level 103.82
                            // at two decimals.
                            var a1 = this.golden.value1 - pointModel.Value;
                            golden.TextThumbList[0].textMsg.Text = (a1 * 0.191 + golden.value1).ToString(string.Format("F{0}", prec));
                            golden.TextThumbList[1].textMsg.Text = (a1 * 0.382 + golden.value1).ToString(string.Format("F{0}", prec));
                            golden.TextThumbList[2].textMsg.Text = (a1 * 0.500 + golden.value1).ToString(string.Format("F{0}", prec));
                            golden.TextThumbList[3].textMsg.Text = (a1 * 0.618 + golden.value1).ToString(string.Format("F{0}", prec));
                            golden.TextThumbList[4].textMsg.Text = (a1 * 0.809 + golden.value1).ToString(string.Format("F{0}", prec));
                            golden.Move(shape, p);
                            golden.MoveDraw(shape, p);
                            break;
                        case LineMode.Ratio:
                            // Ratio uses the same construction as Golden with quarter steps.
                            // Example: value1 100, cursor 80 gives 105, 110 and 115.
                            var a2 = ratio.value1 - pointModel.Value;
                            ratio.TextThumbList[0].textMsg.Text = (a2 * 0.25 + ratio.value1).ToString(string.Format("F{0}", prec));
                            ratio.TextThumbList[1].textMsg.Text = (a2 * 0.5 + ratio.value1).ToString(string.Format("F{0}", prec));
                            ratio.TextThumbList[2].textMsg.Text = (a2 * 0.75 + ratio.value1).ToString(string.Format("F{0}", prec));
                            ratio.Move(shape, p);
                            ratio.MoveDraw(shape, p);
                            break;
                        default:
                            break;
                    }
                }
            }

            // This block runs only when no drawing is in progress, the left button is held, and
            // neither a whole-drawing move nor a point drag has started.
            if (DrawingFinishFlag && e.LeftButton == MouseButtonState.Pressed && MoveStartFlag == false && ChangeStartFlag == false)
            {
                if (ShowRangeSelect&&isMultiSelecting)
                {
                    var mousePoint = e.GetPosition(drawingSurface);
                    DrawSelectionSquare(selectionSquareTopLeft,mousePoint);
                    // The rubber-band rectangle counts as a selection only once it is wider than
                    // four bars. Example: PartWidth 10 needs more than 40 pixels horizontally.
                    if(Math.Abs(mousePoint.X - selectionSquareTopLeft.X) > PartWidth * 4)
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
                    // Holding the button over nothing while a drawing is still selected just
                    // redraws it with UpdateThumb(false).
                    if (DrawingThumbList.Where(x => x.Name == _selectName).Count() > 0)
                    {

                        UpdateThumb(false);
                    }
                }

                
            }

            if (MoveStartFlag == false && ChangeStartFlag == false)
            {
                // With AppGlobal.LockSelectDraw set, hover detection, handle creation and the move
                // and drag steps below are all skipped.
                if (AppGlobal.LockSelectDraw)
                {
                    return;
                }

                var element = GetElementUnderMouse<Shape>();
                var elementThumb = GetElementUnderMouse<Thumb>();

                // A Shape under the cursor selects its drawing by Tag. A Thumb under the cursor
                // overrides that name with its owner's name, so hovering a handle resolves to the
                // drawing it belongs to.
                if (element != null)
                {
                    SelectedShape = element;
                    AppGlobal.SelectedDrawLine = true;
                    string name = null;
                    if (element != null)
                    {
                        name = element.Tag?.ToString();
                    }
                    if (elementThumb != null)
                    {
                        name =elementThumb.OnwerName?.ToString();
                    }

                    if (name == null)
                    {
                        _selectName = null;
                        return;
                    }
                    // The name must match an entry in DrawingThumbList, since First() throws when
                    // nothing matches.
                    var drawingItemList = DrawingThumbList.Where(m => m.Name == name);
                    var model = drawingItemList.First().Mode;
                    var itemModel = drawingItemList.First();

                    _selectName = drawingItemList.First().Name;

                    if (MoveStartFlag == false)
                    {
                        this.Cursor = Cursors.Hand;
                        // Handles are built only while CircelChart is empty, so repeated hover
                        // events over the same drawing do not stack duplicates. Each handle's Tag
                        // is its point index, which MoveDrag later parses.
                        if (drawingItemList.Count() > 0 && CircelChart.Children.Count == 0)
                        {
                            //只画选中图像端点的按钮
                            int point_thumb_index = 0;
                            foreach (var thumbModel in drawingItemList.First().Points)
                            {
                                Thumb thumb = new Thumb(itemModel.Name) { Tag = point_thumb_index++ };


                                // Golden, Ratio and Horizontal handles sit at the left edge at
                                // their value's height. Vertical, CycleLine and Fibonacci handles
                                // sit at mid-height at their bar's X. Other modes put the handle
                                // on the point itself.
                                if (itemModel.Mode == LineMode.Golden || itemModel.Mode == LineMode.Ratio)
                                {
                                    thumb.DragDelta += MoveDrag;
                                    var point1 = GetPointLeft(thumbModel);
                                    Canvas.SetTop(thumb, point1.Y - thumb.Height / 2);
                                    Canvas.SetLeft(thumb, 0);
                                }
                                else if (itemModel.Mode == LineMode.Horizontal)
                                {
                                    var point2 = GetPointY(thumbModel, null);
                                    thumb.DragDelta += MoveDrag;
                                    Canvas.SetTop(thumb, point2.Y - thumb.Height / 2);
                                    Canvas.SetLeft(thumb, 0);
                                }
                                else if (itemModel.Mode == LineMode.Vertical)
                                {
                                    var point3 = GetPointX(thumbModel);
                                    thumb.DragDelta += MoveDrag;
                                    Canvas.SetTop(thumb, this.ActualHeight / 2);
                                    Canvas.SetLeft(thumb, point3.X - thumb.Width / 2);
                                }
                                else if (itemModel.Mode == LineMode.PlaceOrder)
                                {
                                    // When AppGlobal.ConfirmFlag is set, PlaceOrder gets three
                                    // handles tagged 0, 1 and 2: at PlaceOrderLoft, at mid-width,
                                    // and at PlaceOrderLoft from the right. The first two are
                                    // added here, and the third is added by the common Add after
                                    // the branch chain. All of them use MoveDrag2.
                                    if (AppGlobal.ConfirmFlag)
                                    {

                                        thumb = new Thumb(itemModel.Name) { Tag = 0 };

                                        thumb.DragDelta += MoveDrag2;
                                        var point4 = GetPointY(thumbModel, null);
                                        Canvas.SetTop(thumb, point4.Y - thumb.Height / 2);


                                        Canvas.SetLeft(thumb, PlaceOrderLoft);
                                        CircelChart.Children.Add(thumb);

                                        thumb = new Thumb(itemModel.Name) { Tag = 1 };
                                        thumb.DragDelta += MoveDrag2;
                                        Canvas.SetTop(thumb, point4.Y - thumb.Height / 2);

                                        Canvas.SetLeft(thumb, this.ActualWidth / 2);
                                        CircelChart.Children.Add(thumb);

                                        thumb = new Thumb(itemModel.Name) { Tag = 2 };
                                        thumb.DragDelta += MoveDrag2;
                                        Canvas.SetTop(thumb, point4.Y - thumb.Height / 2);


                                        Canvas.SetLeft(thumb, this.ActualWidth - PlaceOrderLoft);
                                    }
                                }
                                else if (itemModel.Mode == LineMode.CycleLine)
                                {
                                    thumb.DragDelta += MoveDrag;
                                    var point4 = GetPointX(thumbModel);
                                    Canvas.SetTop(thumb, this.ActualHeight / 2);
                                    Canvas.SetLeft(thumb, point4.X - thumb.Width / 2);
                                }
                                else if (itemModel.Mode == LineMode.Flyback)
                                {
                                    thumb.DragDelta += MoveDrag;

                                    // Flyback handles are snapped onto the line fitted between the
                                    // drawing's first two dates, so they sit on the drawn line
                                    // rather than on the raw stored values.
                                    var ab = Getba(itemModel.Points[0].Date, itemModel.Points[1].Date);
                                    var point4 = GetPoint(thumbModel, null);
                                    point4.Y = ab.Item1 * point4.X + ab.Item2;
                                    Canvas.SetTop(thumb, point4.Y - thumb.Height / 2);
                                    Canvas.SetLeft(thumb, point4.X - thumb.Width / 2);
                                }
                                else if (itemModel.Mode == LineMode.Fibonacci)
                                {
                                    thumb.DragDelta += MoveDrag;
                                    var point4 = GetPoint(thumbModel, drawingItemList.First().Points);
                                    Canvas.SetTop(thumb, this.ActualHeight / 2);
                                    Canvas.SetLeft(thumb, point4.X - thumb.Width / 2);
                                }
                                else
                                {
                                    var point5 = GetPoint(thumbModel, drawingItemList.First().Points);
                                    thumb.DragDelta += MoveDrag;
                                    Canvas.SetTop(thumb, point5.Y - thumb.Height / 2);
                                    Canvas.SetLeft(thumb, point5.X - thumb.Width / 2);
                                }
                                CircelChart.Children.Add(thumb);
                            }
                            Console.WriteLine(string.Format("CircelChart.Children.Count={0}", CircelChart.Children.Count));
                        }
                    }
                    else
                    {
                        if (CircelChart.Children.Count > 0)
                        {
                            CircelChart.Children.Clear();
                            UpdateThumb(true);
                        }
                    }
                }
                else
                {
                    // With no shape under the cursor, the selected-line flag is cleared and the
                    // drawings are redrawn with UpdateThumb(true).
                    AppGlobal.SelectedDrawLine = false;
                    this.Cursor = Cursors.Arrow;
                    UpdateThumb(true);
                }
            }


            // MoveStartFlag moves the whole selected drawing by dispatching on its mode.
            // ChangeStartFlag moves only one of its points.
            if (MoveStartFlag)
            {
                if (SelectedThumbModel == null)
                {
                    return;
                }

                MoveFree(p.X, p.Y, SelectedThumbModel.Mode);
            }

            if (ChangeStartFlag)
            {
                if (SelectedThumbModel == null)
                {
                    return;
                }
                this.Cursor = Cursors.SizeAll;
                // PlaceOrder always edits point 0. Other modes edit the point whose index is in
                // SelectedPoint.
                if (SelectedThumbModel.Mode == LineMode.PlaceOrder)
                {
                    ChangeFree(p.X, p.Y, 0);
                }
                else
                {
                    ChangeFree(p.X, p.Y, SelectedPoint);
                }
            }

            // Releasing the button always ends the range selection state.
            if (e.LeftButton == MouseButtonState.Released)
            {
                SelectFlag = false;
            }
        }

        /// <summary>
        /// The order handles drag only vertically: X is pinned to PlaceOrderLoft and point 0 is
        /// updated, whichever of the three handles is dragged.
        /// </summary>
        private void MoveDrag2(object sender, DragDeltaEventArgs e)
        {
            var thumb = (Thumb)sender;
            var point = Mouse.GetPosition(this);
            ChangeFree(this.PlaceOrderLoft, point.Y, 0);
        }

        /// <summary>
        /// The handle's Tag carries the point index assigned when handles were created, so the drag
        /// rewrites exactly that point.
        /// </summary>
        private void MoveDrag(object sender, DragDeltaEventArgs e)
        {
            var thumb = (Thumb)sender;
            var point = Mouse.GetPosition(this);
            ChangeFree(point.X, point.Y, int.Parse(thumb.Tag.ToString()));
        }

        /// <summary>
        /// Moves one point of SelectedThumbModel to (x, y). x is clamped to the centres of the
        /// first and last bars, and y to the control's height, before converting back to a
        /// PointModel. Example: PartWidth 10 with 50 times gives w 500, so x stays within 5 to 495.
        /// </summary>
        private void ChangeFree(double x, double y, int pointIndex)
        {
            double w = PartWidth * Times.Count();
            if (x > w - PartWidth / 2)
            {
                x = w - PartWidth / 2;
            }
            if (x < PartWidth / 2)
            {
                x = PartWidth / 2;
            }

            if (y > this.ActualHeight)
            {
                y = this.ActualHeight;
            }

            if (y < 0)
            {
                y = 0;
            }

            Console.WriteLine($"ChangeFree {x},{y}");
            var tmp = SelectedThumbModel;
            var t = GetKeyValue(new Point(x, y));
            // The converted model replaces the stored point outright, and UpdateThumb(false)
            // redraws with the new position.
            tmp.Points[pointIndex] = t;
            UpdateThumb(false);
        }

        /// <summary>
        /// Chooses a whole-drawing move routine by how many anchor points the mode moves together.
        /// Semicircle and Arc fall through to the two-point mover. The listed inactive modes and
        /// any unlisted mode do nothing.
        /// </summary>
        private void MoveFree(double x, double y, LineMode lineMode)
        {
            switch (lineMode)
            {
                case LineMode.Line:
                    MoveFree2Point(x, y);
                    break;
                case LineMode.Radial:
                    MoveFree2Point(x, y);
                    break;
                case LineMode.Segment:
                    MoveFree2Point(x, y);
                    break;
                case LineMode.Horizontal:
                    ChangeFree(x, y, 0);
                    break;
                case LineMode.Vertical:
                    ChangeFree(x, y, 0);
                    break;
                case LineMode.Rectangle:
                    MoveFree2Point(x, y);
                    break;
                case LineMode.Parallel:
                    MoveFree3Point(x, y);
                    break;
                case LineMode.Golden:
                    MoveFree2PointGolden(x, y);
                    break;
                case LineMode.Ratio:
                    MoveFree2PointGolden(x, y);
                    break;
                case LineMode.Ruler:
                    MoveFree2Point(x, y);
                    break;
                case LineMode.Passage:
                    MoveFree3Point(x, y);
                    break;
                case LineMode.CycleLine:
                    MoveFree2Point(x, y);
                    break;
                case LineMode.Fibonacci:
                    MoveFree1Point(x, y);
                    break;
                case LineMode.UpAngle:
                    MoveFree1Point(x, y);
                    break;
                case LineMode.DowAngle:
                    MoveFree1Point(x, y);
                    break;
                case LineMode.Wave:
                    MoveFree3Point(x, y);
                    break;
                case LineMode.Resistance:
                    MoveFree2Point(x, y);
                    break;
                case LineMode.GanLine:
                    MoveFree2Point(x, y);
                    break;
                case LineMode.Cycle:
                    MoveFree2Point(x, y);
                    break;
                case LineMode.Flyback:
                    MoveFree2Point(x, y);
                    break;
                case LineMode.PlaceOrder:
                    MoveFreePlaceOrder(x, y);
                    break;
                case LineMode.Semicircle:
                case LineMode.Arc:
                    MoveFree2Point(x, y);
                    break;
                case LineMode.None:
                case LineMode.Polyline:
                case LineMode.Up:
                case LineMode.Down:
                case LineMode.Eraser:
                case LineMode.Show:
                case LineMode.Hide:
                case LineMode.Delete:
                default:
                    break;
            }
        }

        /// <summary>
        /// Shifts a one-point drawing by the cursor's travel since ClickX and ClickY. InMoveFlag is
        /// true for the duration.
        /// </summary>
        private void MoveFree1Point(double x, double y)
        {
            InMoveFlag = true;
            double w = PartWidth * Times.Count();

            #region 画的线，下端超出了图层之前的情形
            var itemModel = SelectedThumbModel;
            var point1 = GetPoint(itemModel.Points[0], itemModel.Points);

            var p1y = point1.Y;
            var p1x = point1.X;

            //移动的时候以图层的最下端为参照物 所以调出图层的最下端和最右端
            double baseY1 = p1y;
            double baseY11 = p1y;
            double baseX1 = p1x;
            double baseX11 = p1x;

            double allowHorizontalChange = 0;   //允许水平
            double allowVerticalChange = 0;   //往下拖允许垂直还能变化量
            // changeX and changeY are the cursor's travel since the last accepted position, not
            // since the drag began, because ClickX and ClickY are advanced at the end of each
            // call.
            double changeX = x - ClickX;
            double changeY = y - ClickY;

            AppGlobal.Logger.Error($"--------------------allowVerticalChange:{changeY}  allowHorizontalChange:{changeX}");

            // If the shift would push the point past an edge, changeY or changeX is cut to what
            // fits. The allow values record the overshoot with the opposite sign. Example: point
            // at Y 30, ClickY 100, cursor at 60 gives changeY -40, cut to -30 with
            // allowVerticalChange 10.
            if (baseY11 + changeY < 0)  //图形下端在图层内部
            {
                allowVerticalChange = -(baseY11 + changeY);
                changeY = -baseY11;
            }
            if (baseY1 + changeY > this.ActualHeight) //图形下端方向就在图层里面
            {
                allowVerticalChange = -(baseY1 + changeY - this.ActualHeight);
                changeY = this.ActualHeight - baseY1;
            }
            // Horizontal limits are the centres of the first and last bars, matching ChangeFree.
            if (baseX11 + changeX < PartWidth / 2)
            {
                allowHorizontalChange = -(baseX11 + changeX) + PartWidth / 2;
                changeX = -baseX11 + PartWidth / 2;
            }
            if (baseX1 + changeX > w - PartWidth / 2)
            {
                allowHorizontalChange = -(baseX1 + changeX - (w - PartWidth / 2));
                changeX = w - PartWidth / 2 - baseX1;
            }

            // ClickX and ClickY become the clamped cursor position, so later deltas start from
            // where the drawing actually is. In the example above ClickY becomes 70.
            ClickX = x + allowHorizontalChange;
            ClickY = y + allowVerticalChange;

            System.Console.WriteLine($"{count}----------MoveFreeCommonOnePoint Click({ClickX.ToString("F2")},{ClickY.ToString("F2")})");

            if (allowHorizontalChange != 0 || allowVerticalChange != 0)
            {
                // When clamping occurred, the cursor is warped back to the clamped point, scaled
                // by AppGlobal.M11 and offset by the control's screen margins. preX and preY are
                // set to the same spot so the move event this produces is dropped by the duplicate
                // check in Grid_MouseMove.
                preX = (int)Math.Round(MarginScreenLeft + AppGlobal.M11 * (x + allowHorizontalChange));
                preY = (int)Math.Round(MarginScreenTop + AppGlobal.M11 * (y + allowVerticalChange));
                System.Console.WriteLine($"{count} ----- ----- MoveFree MoveToScreen({preX},{preY}) Click({ClickX.ToString("F2")},{ClickY.ToString("F2")})");
            }
            if (allowHorizontalChange != 0 || allowVerticalChange != 0)
            {
                MouseManager.SetCursor(MarginScreenLeft + AppGlobal.M11 * (x + allowHorizontalChange), MarginScreenTop + AppGlobal.M11 * (y + allowVerticalChange));
            }

            try
            {
                if (itemModel.Name == _selectName)
                {
                    double allowValueChange = (MaxValue - MinValue) * (changeY / this.ActualHeight);  //允许价格y变化量
                    // Offset is the position inside a bar as a fraction of PartWidth. When it
                    // leaves the range 0 to 1, the point's Date steps one bar and the offset is
                    // shifted back by one.
                    itemModel.Points[0].Offset += changeX / PartWidth;
                    if (itemModel.Points[0].Offset >= 1 || itemModel.Points[0].Offset < 0)
                    {
                        var offset = 0;
                        if (itemModel.Points[0].Offset >= 1)
                        {
                            offset++;
                        }
                        if (itemModel.Points[0].Offset < 0)
                        {
                            offset--;
                        }
                        var index = Times.IndexOf(itemModel.Points[0].Date);
                        // An index outside Times throws, and the catch below discards the
                        // exception. The remaining updates in this try for this event are then
                        // skipped.
                        itemModel.Points[0].Date = Times[index + offset];
                        itemModel.Points[0].Offset -= offset;
                    }
                    // Screen Y grows downward, so the value change is subtracted. Example:
                    // MaxValue - MinValue of 50, height 500 and changeY 20 lower the value by 2.
                    itemModel.Points[0].Value -= allowValueChange;
                }
            }
            catch (Exception ex)
            {

            }
            #endregion

            UpdateThumb(false);
            InMoveFlag = false;
        }

        /// <summary>
        /// Same clamped move as MoveFree1Point, applied to both points of a two-point drawing. The
        /// limits are checked against the bounding box of both points, so the whole shape stays
        /// inside the plot.
        /// </summary>
        private void MoveFree2Point(double x, double y)
        {
            InMoveFlag = true;
            double w = PartWidth * Times.Count();

            #region 画的线，下端超出了图层之前的情形
            var itemModel = SelectedThumbModel;
            var point1 = GetPoint(itemModel.Points[0], itemModel.Points);
            var point2 = GetPoint(itemModel.Points[1], itemModel.Points);

            var p1y = point1.Y;
            var p1x = point1.X;
            var p2y = point2.Y;
            var p2x = point2.X;

            //移动的时候以图层的最下端为参照物 所以调出图层的最下端和最右端
            double maxY = Math.Max(p1y, p2y);
            double minY = Math.Min(p1y, p2y);
            double maxX = Math.Max(p1x, p2x);
            double minX = Math.Min(p1x, p2x);

            double allowHorizontalChange = 0;   //允许水平
            double allowVerticalChange = 0;   //往下拖允许垂直还能变化量
            double changeX = x - ClickX;
            double changeY = y - ClickY;

            AppGlobal.Logger.Error($"--------------------allowVerticalChange:{changeY}  allowHorizontalChange:{changeX}");

            if (minY + changeY < 0)  //图形下端在图层内部
            {
                allowVerticalChange = -(minY + changeY);
                changeY = -minY;
            }
            if (maxY + changeY > this.ActualHeight) //图形下端方向就在图层里面
            {
                allowVerticalChange = -(maxY + changeY - this.ActualHeight);
                changeY = this.ActualHeight - maxY;
            }
            if (minX + changeX < PartWidth / 2)
            {
                allowHorizontalChange = -(minX + changeX) + PartWidth / 2;
                changeX = -minX + PartWidth / 2;
            }
            if (maxX + changeX > w - PartWidth / 2)
            {
                allowHorizontalChange = -(maxX + changeX - (w - PartWidth / 2));
                changeX = w - PartWidth / 2 - maxX;
            }

            ClickX = x + allowHorizontalChange;
            ClickY = y + allowVerticalChange;

            if (allowHorizontalChange != 0 || allowVerticalChange != 0)
            {
                preX = (int)Math.Round(MarginScreenLeft + AppGlobal.M11 * (x + allowHorizontalChange));
                preY = (int)Math.Round(MarginScreenTop + AppGlobal.M11 * (y + allowVerticalChange));
                System.Console.WriteLine($"{count} ----- ----- MoveFree MoveToScreen({preX},{preY}) Click({ClickX.ToString("F2")},{ClickY.ToString("F2")})");
            }
            // Unlike the one-point version, the cursor is repositioned on every call, even when no
            // clamping happened.
            MouseManager.SetCursor(MarginScreenLeft + AppGlobal.M11 * (x + allowHorizontalChange), MarginScreenTop + AppGlobal.M11 * (y + allowVerticalChange));
            try
            {
                if (itemModel.Name == _selectName)
                {
                    double allowValueChange = (MaxValue - MinValue) * (changeY / this.ActualHeight);  //允许价格y变化量
                    itemModel.Points[0].Offset += changeX / PartWidth;
                    itemModel.Points[1].Offset += changeX / PartWidth;
                    // For Ratio and Golden the offsets still change, but no date rollover is
                    // applied to either point.
                    if (itemModel.Mode == LineMode.Ratio || itemModel.Mode == LineMode.Golden)
                    {
                        changeX = 0;

                    }
                    else
                    {
                        if (itemModel.Points[0].Offset >= 1 || itemModel.Points[0].Offset < 0)
                        {
                            var offset = 0;
                            if (itemModel.Points[0].Offset >= 1)
                            {
                                offset++;
                            }
                            if (itemModel.Points[0].Offset < 0)
                            {
                                offset--;
                            }
                            var index = Times.IndexOf(itemModel.Points[0].Date);
                            itemModel.Points[0].Date = Times[index + offset];
                            itemModel.Points[0].Offset -= offset;
                        }
                        if (itemModel.Points[1].Offset >= 1 || itemModel.Points[1].Offset < 0)
                        {
                            var offset = 0;
                            if (itemModel.Points[1].Offset >= 1)
                            {
                                offset++;
                            }
                            if (itemModel.Points[1].Offset < 0)
                            {
                                offset--;
                            }
                            var index = Times.IndexOf(itemModel.Points[1].Date);
                            itemModel.Points[1].Date = Times[index + offset];
                            itemModel.Points[1].Offset -= offset;
                        }
                    }
                    // Both points shift by the same value, so the drawing keeps its shape and
                    // slope while it moves.
                    itemModel.Points[0].Value -= allowValueChange;
                    itemModel.Points[1].Value -= allowValueChange;
                }
            }
            catch (Exception ex)
            {

            }
            #endregion
            // The redraw runs only on every fifth value of count. count advances in
            // Grid_MouseMove's logging line while MoveStartFlag is set, so the points update every
            // event but the screen catches up periodically.
            if ((count % 5 == 0))
            {
                UpdateThumb(false);
            }
            InMoveFlag = false;

        }
    }
}
