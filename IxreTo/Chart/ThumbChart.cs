/*
 * Supports a chart control whose user-drawn shapes (thumbs) are kept in DrawingThumbList,
 * including condition-order markers that carry their order data in each model's Dic. The
 * coordinate helpers map a PointModel (value, date slot, offset within a slot) to pixels and back,
 * using MaxValue/MinValue, ActualHeight, Times, FirstTime and PartWidth. Right-click, double-click
 * and drag handlers on order markers build PlaceOrder requests and raise OnPlanceOrderChange.
 * SaveThumb and LoadThumb persist the non-moment thumbs as JSON in one file per hid/part/name key,
 * and LoadThumb saves the old key before switching. The drawing helpers render smoothed curves and
 * candle, volume, MACD and band primitives into DrawingVisual layers, each replacing its previous
 * visual.
 */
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
using Common.Constant;
using Common.Util;
using Core.Setting;
using Entity;
using LogHelper;
// ReSharper disable UnusedMember.Local

namespace IxreTo.Chart
{
    public partial class ThumbChart : UserControl
    {
        /// <summary>
        /// 删除条件单
        /// </summary>
        /// <param name="obj"></param>
        private void Thumb_OnMouseRightButtonDown(string obj)
        {
            // The condition-order id arrives as text and is parsed with int.Parse, so a
            // non-numeric obj throws here. Nothing is sent if the user cancels.
            if (MessageBox.Show("是否删除条件单", "提示", MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK)
            {
                // The deletion request carries only OpType 3, a zero SpecifiedNum and the order
                // id. Its other fields keep their defaults.
                var op = new PlaceOrder();
                op.OpType = 3;
                op.SpecifiedNum = 0;
                op.ConditionOrderId = int.Parse(obj);
                OnPlanceOrderChange?.Invoke(op);
                // The thumbs are redrawn only after the request has been raised, so any handler
                // has already run.
                this.UpdateThumb(false);
            }
            
        }

        /// <summary>
        /// Label大标双击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextMsg_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            PointToScreen(e.GetPosition(this));
            var dlg = new Dialog.PlanceOrderUpdate();
            dlg.Owner = Application.Current.MainWindow;
            dlg.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // The label Tag is expected to hold "name¤price". For example, "17¤3521.5" gives thumb
            // name "17" and price 3521.5. A missing separator makes sp[1] throw.
            string name = (sender as System.Windows.Controls.Label).Tag.ToString(); ;
            string[] sp = name.Split('¤');

            //触发修改烊烊订单数据
            var model = DrawingThumbList.FirstOrDefault(s => s.Name == sp[0]);
            if (model != null)
            {
                // The dialog is prefilled with the marker's BoardLogCount, the price taken from
                // the tag and the display precision prec.
                dlg.Number = int.Parse(model.Dic["BoardLogCount"]);
                dlg.Price = double.Parse(sp[1]);
                dlg.Prec = prec;
                if (dlg.ShowDialog() == true)
                {
                    // Both branches write the edited count and price back to the model and send
                    // the same fields. They differ only in OpType: 3 when DeleteFlag is set, 2
                    // otherwise.
                    if (dlg.DeleteFlag)
                    {
                        model.Dic["BoardLogCount"] = dlg.Number.ToString();
                        // The price is rounded by formatting with prec decimals and parsing back.
                        // For example, prec 2 turns 3521.456 into 3521.46. Formatting and parsing
                        // both use the current culture, so the round trip stays consistent.
                        model.Points[0].Value = double.Parse(dlg.Price.ToString($"F{prec}"));
                        var po = new PlaceOrder();
                        po.OpType = 3;
                        // Dic must hold integer strings under BoardLogCount, UpDown and IsAction.
                        // A missing key or non-numeric text throws.
                        po.BoardLogCount = int.Parse(model.Dic["BoardLogCount"]);
                        po.UpDown = int.Parse(model.Dic["UpDown"]);
                        po.IsAction = int.Parse(model.Dic["IsAction"]);
                        po.SpecifiedNum = double.Parse(dlg.Price.ToString($"F{prec}"));
                        // The thumb's Name doubles as the condition-order id and must parse as an
                        // int.
                        po.ConditionOrderId = int.Parse(model.Name);
                        OnPlanceOrderChange?.Invoke(po);
                        this.UpdateThumb(false);
                    }
                    else
                    {
                        // Same write-back as the delete branch, so the marker shows the edited
                        // values before the request goes out.
                        model.Dic["BoardLogCount"] = dlg.Number.ToString();
                        model.Points[0].Value = double.Parse(dlg.Price.ToString($"F{prec}"));
                        var po = new PlaceOrder();
                        po.OpType = 2;
                        po.BoardLogCount = int.Parse(model.Dic["BoardLogCount"]);
                        po.UpDown = int.Parse(model.Dic["UpDown"]);
                        po.IsAction = int.Parse(model.Dic["IsAction"]);
                        po.SpecifiedNum = double.Parse(dlg.Price.ToString($"F{prec}"));
                        po.ConditionOrderId = int.Parse(model.Name);
                        OnPlanceOrderChange?.Invoke(po);
                        this.UpdateThumb(false);
                    }
                }
            }
            // The event is marked handled even when no thumb matched or the dialog was cancelled,
            // so the double-click never bubbles further.
            e.Handled = true;
        }

        /// <summary>
        /// 取得点要画的线上的点
        /// </summary>
        /// <param name="model"></param>
        /// <param name="pointModels"></param>
        /// <returns></returns>
        public Point GetPoint(PointModel model, List<PointModel> pointModels = null)
        {
            // Y is the value's distance below MaxValue as a fraction of the range, scaled to the
            // height. For example, Max 110, Min 100, height 200 and value 105 give Y = 100.
            try
            {
                var v = (MaxValue - model.Value) / (MaxValue - MinValue) * ActualHeight;
                // X counts slots from FirstTime. For example, FirstTime at index 10, date at index
                // 13, PartWidth 8 and Offset 0.5 give (13-10)*8 + 0.5*8 = 28.
                var f = Times.IndexOf(FirstTime);
                var i = Times.IndexOf(model.Date);
                // When the date is not in Times and sibling points are supplied, the code tries to
                // clip the line at the left edge (X = 0) by interpolating toward another point of
                // the same shape.
                if (i == -1 && pointModels != null)
                {
                    i = -10;
                    PointModel tm = null;
                    // The object casts force a reference comparison, so the first list entry that
                    // is a different instance is taken, even if it has equal values.
                    foreach (var p in pointModels)
                    {
                        if ((object)p != (object)model)
                        {
                            tm = p;
                            break;
                        }
                    }
                    int tn = Times.IndexOf(tm.Date);

                    if (tn >= 0)
                    {
                        var v1 = (MaxValue - tm.Value) / (MaxValue - MinValue) * ActualHeight;
                        // t is the number of slots the point lies before FirstTime: the minute gap
                        // divided by TimeRange.
                        var t =
                            FirstTime.Subtract(model.Date).TotalMinutes / TimeRange;
                        // PartWidth cancels, leaving v - t/(tn+t)*(v-v1). For example, v 100, v1
                        // 40, t 2 and tn 4 give 100 - 2/6*60 = 80.
                        var v2 = v - t * PartWidth / ((tn + t) * PartWidth) * (v - v1);
                        return new Point(0, v2);
                    }
                }
                return new Point((i - f) * PartWidth + model.Offset * PartWidth, v);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 取得点要画的线上的点
        /// </summary>
        /// <param name="model"></param>
        /// <param name="pointModels"></param>
        /// <returns></returns>
        public Point GetPointY(PointModel model, List<PointModel> pointModels = null)
        {
            try
            {
                // Uses the same Y mapping as GetPoint. A date missing from Times pins X to 0
                // instead of interpolating.
                var v = (MaxValue - model.Value) / (MaxValue - MinValue) * ActualHeight;
                var f = Times.IndexOf(FirstTime);
                var i = Times.IndexOf(model.Date);
                if (i == -1)
                {
                    return new Point(0, v);
                }
                return new Point((i - f) * PartWidth + model.Offset * PartWidth, v);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// 取得点X值要画的
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public Point GetPointLeft(PointModel model)
        {
            // Uses only the vertical mapping, with X fixed at 0, for elements anchored to the left
            // edge.
            var v = (MaxValue - model.Value) / (MaxValue - MinValue) * ActualHeight;
            return new Point(0, v);
        }

        /// <summary>
        /// 取得点X值要画的
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public Point GetPointX(PointModel model)
        {
            // Uses only the horizontal mapping. A date missing from Times yields IndexOf -1, so X
            // lands (1+f) slots left of the origin.
            var f = Times.IndexOf(FirstTime);
            return new Point((Times.IndexOf(model.Date) - f) * PartWidth + model.Offset * PartWidth, 0);
        }

        /// <summary>
        /// 取得所画的点的时间和当前值对应
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public PointModel GetKeyValue(Point point)
        {
            //当前值
            var v = MaxValue - point.Y / ActualHeight * (MaxValue - MinValue);
            // This is the inverse of the Y mapping above. With Max 110, Min 100 and height 200, Y
            // 100 gives 105. The slot index is floor(X/PartWidth), counted from index 0 of Times.
            var i = int.Parse(Math.Floor(point.X / PartWidth).ToString());
            // Negative X is clamped to slot 0. An index past the end of Times maps to Current.
            if (i < 0) i = 0;
            // Offset is the fractional part of the slot. For example, X 28 with PartWidth 8 gives
            // slot 3 and offset 0.5. Because % keeps the sign, X -4 gives offset -0.5.
            return new PointModel
            {
                Date = i >= Times.Count() ? Current : Times[i],
                Value = v,
                Offset = point.X % PartWidth / PartWidth
            };
        }

        /// <summary>
        /// 更新鼠标样式
        /// </summary>
        public void UpdateMouseCursor()
        {
            // Arrow is used only for None. Eraser, Up and Down use a cross, and every other mode
            // shows a pen.
            switch (DrawingMode)
            {
                case LineMode.None:
                    Cursor = Cursors.Arrow;
                    break;
                case LineMode.Eraser:
                    Cursor = Cursors.Cross;
                    break;
                case LineMode.Up:
                    Cursor = Cursors.Cross;
                    break;
                case LineMode.Down:
                    Cursor = Cursors.Cross;
                    break;
                default:
                    Cursor = Cursors.Pen;
                    break;
            }
        }

        #region Event functions

        /// <summary>
        /// Persists the thumbs after any drag, so moved shapes survive a reload.
        /// </summary>
        private void Thumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            SaveThumb();
        }

        /// <summary>
        /// Looks up the dragged marker by _selectName. Its first point is rounded in place to prec
        /// decimals before the update request (OpType 2) is built from its Dic. This handler
        /// neither saves nor redraws.
        /// </summary>
        private void Thumb_DragCompletedPlaceOrder(object sender, DragCompletedEventArgs e)
        {
            //触发修改烊烊订单数据
            var model = DrawingThumbList.FirstOrDefault(s => s.Name == _selectName);
            model.Points[0].Value = double.Parse(model.Points[0].Value.ToString($"F{prec}"));
            var po = new PlaceOrder();
            po.OpType = 2;
            po.BoardLogCount = int.Parse(model.Dic["BoardLogCount"]);
            po.UpDown = int.Parse(model.Dic["UpDown"]);
            po.IsAction = int.Parse(model.Dic["IsAction"]);
            po.SpecifiedNum = double.Parse(model.Points[0].Value.ToString($"F{prec}"));
            po.ConditionOrderId = int.Parse(model.Name);
            OnPlanceOrderChange?.Invoke(po);
        }

        public void SaveThumb()
        {
            // The file stores a JSON List<ThumbModel>. The serializer is built before the guard,
            // even when nothing is written.
            var serializer = new DataContractJsonSerializer(typeof (List<ThumbModel>));
            try
            {
                // Writing is skipped when the list is null or any of the three key parts is empty.
                // For example, hid "A", part "1" and name "B" write "A-1-B.dll" under
                // ApplicationThumbPath, and File.Create overwrites the file. Any exception is
                // swallowed.
                if (DrawingThumbList != null && !string.IsNullOrEmpty(_hid) && !string.IsNullOrEmpty(_part) && !string.IsNullOrEmpty(_name))
                {
                    using (var fileStream = File.Create(DataDirSetting.ApplicationThumbPath + "\\" + _hid + "-" + _part + "-" +
                                                        _name + ".dll"))
                    {
                        // Moment thumbs are excluded, so only shapes the user drew are persisted.
                        var draw = DrawingThumbList.Where(s => !s.MomentFlag);
                        serializer.WriteObject(fileStream, draw.ToList());
                    }
                }
            }
            catch
            {
            }
        }

        private void Grid_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A right-click ends a polyline still being drawn. The flag guard makes a second
            // right-click a no-op until a new polyline starts.
            if (DrawingMode == LineMode.Polyline && !DrawingFinishFlag)
            {
                DrawingFinishFlag = true;
                SaveThumb();
                UpdateThumb(false);
                // Marking the event handled before raising RightButtonClick keeps it from bubbling
                // to parents.
                e.Handled = true;
                RightButtonClick?.Invoke();
            }
        }

        /// <summary>
        /// 清除所有画图
        /// </summary>
        public void DeleteAllThumb()
        {
            // Only moment thumbs survive. The following save therefore writes an empty list for
            // the current key.
            DrawingThumbList = DrawingThumbList.Where(s => s.MomentFlag).ToList();
            CircelChart.Children.Clear();
            CanvasChart.Children.Clear();
            SaveThumb();
            UpdateThumb(true);
        }

        /// <summary>
        /// 加载画图的线
        /// </summary>
        /// <param name="hid">HID</param>
        /// <param name="part">part</param>
        /// <param name="name">name</param>
        public void LoadThumb(string hid, string part, string name)
        {
            // Saving first writes the current shapes under the old key before _hid, _part and
            // _name are overwritten.
            SaveThumb();
            _hid = hid;
            _part = part;
            _name = name;


            // The list is emptied first, moment thumbs included. If the file is missing,
            // unreadable or the key is incomplete, the list stays empty because the exceptions are
            // swallowed.
            DrawingThumbList.Clear();
            var serializer = new DataContractJsonSerializer(typeof(List<ThumbModel>));
            try
            {
                if (!string.IsNullOrEmpty(_hid) && !string.IsNullOrEmpty(_part) && !string.IsNullOrEmpty(_name))
                {
                    try
                    {
                        using (var fileStream = File.OpenRead(DataDirSetting.ApplicationThumbPath + "\\" + hid + "-" + part + "-" +
                                                              name + ".dll"))
                        {
                            // A successful read replaces the list instance rather than filling it.
                            // No redraw happens here.
                            DrawingThumbList = (List<ThumbModel>)serializer.ReadObject(fileStream);
                        }
                    }
                    catch
                    {
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 清除突然画上去的线
        /// </summary>
        public void ClearnMomentThumb()
        {
            // Builds a new list without moment thumbs and does not redraw. The caller must call
            // UpdateThumb itself.
            DrawingThumbList = DrawingThumbList.Where(s => !s.MomentFlag).ToList();
        }

        /// <summary>
        ///增加突然画  上去的线
        /// </summary>
        public void AddMomentThumb(ThumbModel thumbModel)
        {
            // Moment thumbs go to the front of the list and are drawn immediately.
            DrawingThumbList.Insert(0, thumbModel);
            UpdateThumb(false);
        }

        /// <summary>
        ///清除圆点 
        /// </summary>
        public void CleanCircelChart()
        {
            // Only the dot canvas is cleared. DrawingThumbList is left untouched.
            CircelChart.Children.Clear();
        }

        #endregion
        #region toolfunction
        public static T GetElementUnderMouse<T>() where T : UIElement
        {
            // If the element under the mouse is not a UIElement, the cast gives null and the
            // method returns null.
            return FindVisualParent<T>(Mouse.DirectlyOver as UIElement);
        }

        /// <summary>
        /// 找到最近的指定TYPE的元素
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="element"></param>
        /// <returns></returns>
        public static T FindVisualParent<T>(UIElement element) where T : UIElement
        {
            // The walk starts at the element itself. It stops at the first parent that is not a
            // UIElement, returning null when no match is found.
            for (var parent = element; parent != null; parent = VisualTreeHelper.GetParent(parent) as UIElement)
            {
                var correctlyTyped = parent as T;
                if (correctlyTyped != null)
                {
                    return correctlyTyped;
                }
            }

            return null;
        }

        /// <summary>
        /// 降曲线画出
        /// </summary>
        /// <param name="PalettesPoint">点</param>
        /// <param name="layerIndex">图层</param>
        private void DrawPath(Dictionary<string, List<Point>> PalettesPoint, int layerIndex = 1)
        {
            //清除旧曲线
            if (layerIndex == 1)
            {
                // Each layer keeps one curve visual. The old one is removed before rebuilding, so
                // repeated calls do not stack curves. A layerIndex other than 1 or 2 builds a
                // visual that is never added.
                DrawingFirstLayer.DeleteVisual(curvePathVisualFirstLayer);
                curvePathVisualFirstLayer = null;
            }
            if (layerIndex == 2)
            {
                DrawingSecondLayer.DeleteVisual(curvePathVisualSecondLayer);
                curvePathVisualSecondLayer = null;
            }

            // The figure is marked unfilled below, so this brush never paints anything. Only the
            // pen is visible.
            var penBrush = Brushes.AliceBlue;
            var downBrush = Brushes.Red;
            penBrush.Freeze();
            DrawingVisual drawingVisual = null;
            drawingVisual = new DrawingVisual();

            // A bitmap cache is attached only when the debug constant enables it.
            if (DebugConstants.PainBitmapCache)
            {
                drawingVisual.CacheMode = new BitmapCache();
            }
            using (var dc = drawingVisual.RenderOpen())
            {
                foreach (var kp in PalettesPoint)
                {
                    // A key has the form "color@tension". ps[0] goes to ColorConverter, and ps[1]
                    // sets CurrentV, which GetBezierSegment reads. A key without '@' uses tension
                    // 0.6.
                    var ps = kp.Key.Split('@');
                    // ReSharper disable once PossibleNullReferenceException
                    if (ps.Length>1)
                    {
                        CurrentV = Convert.ToDouble(ps[1]);
                    }
                    else
                    {
                        CurrentV = 0.6;
                    }
                    List<Point> points = kp.Value;
                    var c = points.Count;
                    // Curves with fewer than 3 points are skipped entirely.
                    if (points.Count >= 3)
                    {
                        // num is the spacing of point markers. For example, 60 points give num 3,
                        // so markers fall at i = 2, 5, 8 and so on. The c >= 20 check keeps num at
                        // least 1, so the modulo never divides by zero.
                        var num = c / 20;
                        var pen = new Pen(new SolidColorBrush((Color)ColorConverter.ConvertFromString(ps[0])), Skin.BrushManager.CurveThinkness);
                        pen.Freeze();
                        var pf = new PathFigure { StartPoint = points[0] };
                        pf.IsFilled = false;
                        for (var i = 0; i < points.Count - 1; i++)
                        {
                            if (ShowPointFlag && c >= 20 && i % num + 1 == num)
                            {
                                dc.DrawEllipse(downBrush, pen, points[i], 2, 2);
                            }
                            // Neighbour indices are clamped at both ends. For 4 points and i = 2,
                            // the indices are p1 = 1, p3 = 3 and p4 = 3, so the last segment
                            // reuses the end point.
                            var p0 = i;
                            var p1 = i - 1;
                            var p3 = i + 1;
                            var p4 = i + 2;
                            if (p1 == -1) p1 = 0;
                            if (p3 == points.Count) p3 = points.Count - 1;
                            if (p4 == points.Count) p4 = points.Count - 1;

                            var bseg = GetBezierSegment(points[p0], points[p1], points[p3], points[p4]);
                            pf.Segments.Add(bseg);
                        }
                        // Each key becomes one figure, and all keys are drawn into the same
                        // visual.
                        PathGeometry pg = new PathGeometry(new PathFigureCollection { pf });
                        dc.DrawGeometry(penBrush, pen, pg);
                    }
                }
            }

            // The new visual is stored in a field so the next call can delete it.
            if (layerIndex == 1)
            {

                curvePathVisualFirstLayer = drawingVisual;
                DrawingFirstLayer.AddVisual(curvePathVisualFirstLayer);
            }
            if (layerIndex == 2)
            {
                curvePathVisualSecondLayer = drawingVisual;
                DrawingSecondLayer.AddVisual(curvePathVisualSecondLayer);
            }

        }

        /// <summary>
        /// 降曲线画出
        /// </summary>
        /// <param name="PalettesPoint">点</param>
        /// <param name="layerIndex">图层</param>
        private void DrawPathLast(Dictionary<string, List<Point>> PalettesPoint, int layerIndex = 1)
        {
            // Uses the same smoothing as DrawPath, but always on TestChartLast, whatever
            // layerIndex is, and without markers. The transparent fill brush leaves only the
            // stroke visible.
            var penBrush = Brushes.Transparent;
            penBrush.Freeze();
            TestChartLast.DeleteVisual(curvePathVisualLast);
            curvePathVisualLast = null;
            curvePathVisualLast = new DrawingVisual();
            if (DebugConstants.PainBitmapCache)
            {
                curvePathVisualLast.CacheMode = new BitmapCache();
            }
            using (var dc = curvePathVisualLast.RenderOpen())
            {
                foreach (var kp in PalettesPoint)
                {
                    List<Point> points = kp.Value;
                    if (points.Count >= 3)
                    {
                        // Here the key is parsed only after the 3-point check. CurrentV is still
                        // set before this key's segments are built.
                        var ps = kp.Key.Split('@');
                        // ReSharper disable once PossibleNullReferenceException
                        if (ps.Length>1)
                        {
                            CurrentV = Convert.ToDouble(ps[1]);
                        }
                        else
                        {
                            CurrentV = 0.6;
                        }
                        var pen = new Pen(new SolidColorBrush((Color)ColorConverter.ConvertFromString(ps[0])), Skin.BrushManager.CurveThinkness);
                        pen.Freeze();
                        var pf = new PathFigure { StartPoint = points[0] };
                        PathGeometry pg;
                        for (var i = 0; i < points.Count - 1; i++)
                        {
                            var p0 = i;
                            var p1 = i - 1;
                            var p3 = i + 1;
                            var p4 = i + 2;
                            if (p1 == -1) p1 = 0;
                            if (p3 == points.Count) p3 = points.Count - 1;
                            if (p4 == points.Count) p4 = points.Count - 1;

                            var bseg = GetBezierSegment(points[p0], points[p1], points[p3], points[p4]);
                            pf.Segments.Add(bseg);
                        }
                        pg = new PathGeometry(new PathFigureCollection { pf });
                        dc.DrawGeometry(penBrush, pen, pg);
                    }
                }
            }
            TestChartLast.AddVisual(curvePathVisualLast);
        }
        /// <summary>
        /// 重敏数学意义计算曲线
        /// </summary>
        /// <param name="currentPt"></param>
        /// <param name="lastPt"></param>
        /// <param name="nextPt1"></param>
        /// <param name="nextPt2"></param>
        /// <returns></returns>
        private BezierSegment GetBezierSegment(Point currentPt, Point lastPt, Point nextPt1, Point nextPt2)
        {
            // All four points are shifted vertically by sttt before the control points are
            // computed.
            currentPt.Y += sttt;
            lastPt.Y += sttt;
            nextPt1.Y += sttt;
            nextPt2.Y += sttt;
            // Midpoints of the previous, current and next chords are taken. The midpoints of those
            // midpoints then give the anchors for the tangent vectors.
            var prePt = GetCenterPoint(lastPt, currentPt);
            var nextPt = GetCenterPoint(currentPt, nextPt1);
            var nPt = GetCenterPoint(nextPt1, nextPt2);
            var preCenterPt = GetCenterPoint(prePt, nextPt);
            var nextCenterPt = GetCenterPoint(nextPt, nPt);
            var preVector = currentPt - preCenterPt;
            var nextVector = nextPt1 - nextCenterPt;
            // Each control point is the current chord's midpoint translated by the vector from its
            // anchor to the nearby end point. This keeps the tangent continuous across segments.
            var controlPt1 = nextPt + preVector;
            var controlPt2 = nextPt + nextVector;
            //拉出曲线外 这样  比较协调
            controlPt1 += CurrentV * (currentPt - controlPt1);
            controlPt2 += CurrentV * (nextPt1 - controlPt2);
            // ReSharper disable once VariableHidesOuterVariable
            var segment = new BezierSegment(controlPt1, controlPt2, nextPt1, true);
            return segment;
        }

        private Point GetCenterPoint(Point pt1, Point pt2)
        {
            return new Point((pt1.X + pt2.X) / 2, (pt1.Y + pt2.Y) / 2);
        }

        #endregion
        #region k绘制
        public void DrawTestChart()
        {
            // The previous K visual is removed and replaced, so only one exists on DrawingKLayer
            // at a time.
            DrawingKLayer.DeleteVisual(visual);
            visual = null;
            //有时图画不出来，看是否绘图命令中是否有 值为nan或无穷的坐标 
            visual = new DrawingVisual();
            // Aliased edge mode turns off anti-aliasing for the rectangles and lines in this
            // visual.
            visual.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
            if (DebugConstants.PainBitmapCache)
            {
                BitmapCache bitmapCache = new BitmapCache();
                bitmapCache.SnapsToDevicePixels = true;
                visual.CacheMode = bitmapCache;
            }

            var guidelineSetX = new GuidelineSet();
            // The pen width is the reciprocal of AppGlobal.M11. For example, M11 1.25 gives 0.8.
            var pw = 1.0 / AppGlobal.M11;

            //锁定线的中间位置，还是有细微模糊问题，不能有效的解决 绘制问题
            if (_range <= MaxClearK)
            {
                // Guidelines are added only when _range is within MaxClearK. Each is offset by
                // half a pen width. Rect lists E, F and G, line list G and the band lines get
                // none.
                var ps2 = pw / 2;
                foreach (var rect in rectListA)
                {
                    guidelineSetX.GuidelinesX.Add(rect.Left + ps2);
                    guidelineSetX.GuidelinesX.Add(rect.Right + ps2);
                    guidelineSetX.GuidelinesY.Add(rect.Top + ps2);
                    guidelineSetX.GuidelinesY.Add(rect.Bottom + ps2);
                }
                foreach (var rect in rectListB)
                {
                    guidelineSetX.GuidelinesX.Add(rect.Left + ps2);
                    guidelineSetX.GuidelinesX.Add(rect.Right + ps2);
                    guidelineSetX.GuidelinesY.Add(rect.Top + ps2);
                    guidelineSetX.GuidelinesY.Add(rect.Bottom + ps2);
                }
                foreach (var rect in rectListB1)
                {
                    guidelineSetX.GuidelinesX.Add(rect.Left + ps2);
                    guidelineSetX.GuidelinesX.Add(rect.Right + ps2);
                    guidelineSetX.GuidelinesY.Add(rect.Top + ps2);
                    guidelineSetX.GuidelinesY.Add(rect.Bottom + ps2);
                }
                foreach (var rect in rectListC)
                {
                    guidelineSetX.GuidelinesX.Add(rect.Left + ps2);
                    guidelineSetX.GuidelinesX.Add(rect.Right + ps2);
                    guidelineSetX.GuidelinesY.Add(rect.Top + ps2);
                    guidelineSetX.GuidelinesY.Add(rect.Bottom + ps2);
                }
                foreach (var rect in rectListD)
                {
                    guidelineSetX.GuidelinesX.Add(rect.Left + ps2);
                    guidelineSetX.GuidelinesX.Add(rect.Right + ps2);
                    guidelineSetX.GuidelinesY.Add(rect.Top + ps2);
                    guidelineSetX.GuidelinesY.Add(rect.Bottom + ps2);
                }
                foreach (var li in lineListA)
                {
                    guidelineSetX.GuidelinesX.Add(li.X1 + ps2);
                }
                foreach (var li in lineListB)
                {
                    guidelineSetX.GuidelinesX.Add(li.X1 + ps2);
                }
                foreach (var li in lineListB1)
                {
                    guidelineSetX.GuidelinesX.Add(li.X1 + ps2);
                }
                foreach (var li in lineListE)
                {
                    guidelineSetX.GuidelinesX.Add(li.X1 + ps2);
                }
                foreach (var li in lineListF)
                {
                    guidelineSetX.GuidelinesX.Add(li.X1 + ps2);
                }
            }
            using (var dc = visual.RenderOpen())
            {
                // The guideline set applies to every drawing call that follows in this context.
                dc.PushGuidelineSet(guidelineSetX);
                var brush0 = Brushes.Transparent;

                // 上涨 蜡烛线的颜色，存在skin中
                var pen0 = new Pen(new SolidColorBrush((Color)ColorConverter.ConvertFromString(Skin.BrushManager.PositiveLineColor)), pw);
                brush0.Freeze();
                pen0.Freeze();
                // Rising candles draw as outlines in the positive colour with a transparent fill,
                // followed by their wick lines.
                foreach (var rect in rectListA)
                {

                    dc.DrawRectangle(brush0, pen0, rect);
                }
                foreach (var li in lineListA)
                {
                    dc.DrawLine(pen0, new Point(li.X1, li.Y1), new Point(li.X2, li.Y2));
                }


                // Falling candles are filled and outlined in the negative colour.
                var brush1 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(Skin.BrushManager.NegativeLineColor));
                var pen1 = new Pen(new SolidColorBrush((Color)ColorConverter.ConvertFromString(Skin.BrushManager.NegativeLineColor)), pw);
                brush1.Freeze();
                pen1.Freeze();
                foreach (var rect in rectListB)
                {
                    dc.DrawRectangle(brush1, pen1, rect);
                }
                foreach (var li in lineListB)
                {
                    dc.DrawLine(pen1, new Point(li.X1, li.Y1), new Point(li.X2, li.Y2));
                }

                // 十字星的颜色，存在skin中
                var brush2 = Brushes.Transparent;
                var pen2 = new Pen(new SolidColorBrush((Color)ColorConverter.ConvertFromString(Skin.BrushManager.DojiLineColor)), pw);
                brush2.Freeze();
                pen2.Freeze();
                // Doji candles are outlined only, in the doji colour.
                foreach (var rect in rectListB1)
                {
                    dc.DrawRectangle(brush2, pen2, rect);
                }
                foreach (var li in lineListB1)
                {
                    dc.DrawLine(pen2, new Point(li.X1, li.Y1), new Point(li.X2, li.Y2));
                }

                var brush3 = Brushes.Transparent;
                var pen3 = new Pen(new SolidColorBrush((Color)ColorConverter.ConvertFromString(Skin.BrushManager.PositiveVolColor)), pw);
                brush3.Freeze();
                pen3.Freeze();
                // Rising volume bars are outlined only. Falling volume bars below are filled.
                foreach (var rect in rectListC)
                {
                    dc.DrawRectangle(brush3, pen3, rect);
                }


                var brush4 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(Skin.BrushManager.NegativeVolColor));
                var pen4 = new Pen(new SolidColorBrush((Color)ColorConverter.ConvertFromString(Skin.BrushManager.NegativeVolColor)), pw);
                brush4.Freeze();
                pen4.Freeze();
                foreach (var rect in rectListD)
                {
                    dc.DrawRectangle(brush4, pen4, rect);
                }

                //添加MACD 图
                var brush5 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(Skin.BrushManager.PositiveMACDColor));
                var pen5 = new Pen(new SolidColorBrush((Color)ColorConverter.ConvertFromString(Skin.BrushManager.PositiveMACDColor)), pw);
                brush5.Freeze();
                pen5.Freeze();

                // Positive and negative MACD bars and lines are drawn filled in their own skin
                // colours.
                foreach (var rect in rectListE)
                {
                    dc.DrawRectangle(brush5, pen5, rect);
                }
                foreach (var li in lineListE)
                {
                    dc.DrawLine(pen5, new Point(li.X1, li.Y1), new Point(li.X2, li.Y2));
                }

                var brush6 = new SolidColorBrush((Color)ColorConverter.ConvertFromString(Skin.BrushManager.NegativeMACDColor));
                var pen6 = new Pen(new SolidColorBrush((Color)ColorConverter.ConvertFromString(Skin.BrushManager.NegativeMACDColor)), pw);
                brush6.Freeze();
                pen6.Freeze();
                foreach (var rect in rectListF)
                {
                    dc.DrawRectangle(brush6, pen6, rect);
                }
                foreach (var li in lineListF)
                {
                    dc.DrawLine(pen6, new Point(li.X1, li.Y1), new Point(li.X2, li.Y2));
                }

                // 增加显示缩小的量图 

                var brushFh = new SolidColorBrush((Color)ColorConverter.ConvertFromString(Skin.BrushManager.TrendVolColor));
                var pen7 = new Pen(new SolidColorBrush((Color)ColorConverter.ConvertFromString(Skin.BrushManager.TrendVolColor)), pw);
                brushFh.Freeze();
                pen7.Freeze();
                // Bars and lines for the reduced volume view use the trend volume colour.
                foreach (var rect in rectListG)
                {
                    dc.DrawRectangle(brushFh, pen7, rect);
                }
                foreach (var li in lineListG)
                {
                    dc.DrawLine(pen7, new Point(li.X1, li.Y1), new Point(li.X2, li.Y2));
                }

                //优化k线图显示
                if (DebugConstants.PainTextFlag)
                {
                    // Text labels are drawn only when the debug flag is on, in 13-point white
                    // Microsoft YaHei at each label's X1, Y1.
                    var fontFamily = new FontFamily("Microsoft YaHei");
                    foreach (var txt in textListA)
                    {
                        dc.DrawText(new FormattedText(txt.Text, System.Globalization.CultureInfo.CurrentCulture,
                                                      FlowDirection.LeftToRight,
                                                      new Typeface(fontFamily, FontStyles.Normal, FontWeights.Normal,
                                                                   FontStretches.Normal),
                                                      13, Brushes.White), new Point(txt.X1, txt.Y1));
                    }
                }

                // 布林通道线
                var penH1 = new Pen(new SolidColorBrush((Color)ColorConverter.ConvertFromString(Skin.BrushManager.BDTH1Color)), pw);
                penH1.Freeze();
                // The two band line lists are drawn last, so they sit above the bars.
                foreach (var lh in lineListH1)
                {
                    dc.DrawLine(penH1, new Point(lh.X1, lh.Y1), new Point(lh.X2, lh.Y2));
                }

                var penH2 = new Pen(new SolidColorBrush((Color)ColorConverter.ConvertFromString(Skin.BrushManager.BDTH2Color)), pw);
                penH2.Freeze();
                foreach (var lh in lineListH2)
                {
                    dc.DrawLine(penH2, new Point(lh.X1, lh.Y1), new Point(lh.X2, lh.Y2));
                }
            }
            // The finished visual is added last and stored in the field, so the next call can
            // remove it.
            DrawingKLayer.AddVisual(visual);
        }
        #endregion



    }
}
