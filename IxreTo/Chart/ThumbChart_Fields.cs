/*
 * Handles mouse drags of WPF Thumb handles that edit lines and shapes drawn on the chart, and
 * declares the fields the control keeps for selection and drag state. Each drag handler adds the
 * drag delta to the thumb's position and clamps it to the plot area: the width is PartWidth times
 * the number of Times, and the height is ActualHeight. It then finds the ThumbModel whose Name
 * equals _selectName and updates its Points. Endpoint handles turn the thumb's centre back into a
 * point with GetKeyValue, while whole-shape handles shift each point's Offset, Date and Value
 * together. Finally the thumb is moved and UpdateThumb(false) is called. CircelChart.Children[0]
 * and [1] are read as the two endpoint handles, and Children[2] as the middle or third handle.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using Telerik.Windows.Controls;
using wDrawingVisual = System.Windows.Media.DrawingVisual;
using wDrawingGroup = System.Windows.Media.DrawingGroup;
using wDrawing = System.Windows.Media.Drawing;
using Size = System.Windows.Size;
namespace IxreTo.Chart {
public partial class ThumbChart : UserControl {
public ThumbModel SelectedThumbModel;
public int SelectedPoint;
public double ClickX;
public double ClickY;
public int preX;
public int preY;
private Shape SelectedShape;
public bool InMoveFlag=false;
private int count = 0;
private string _hid;//基金id
private string _part;//期间
private string _name;//名称
public Action RightButtonClick;
private System.Windows.Point first;
/// <summary>
/// Name of the selected drawing; every drag handler here writes only to DrawingThumbList entries
/// whose Name equals this value.
/// </summary>
private string _selectName;
private bool SelectFlag = false;
//选择状态
private bool RangeSelectFlag = false;
private double sttt = 0d;

private wDrawingVisual selectedVisual;
private System.Windows.Point selectionSquareTopLeft;
private wDrawingVisual selectionSquare;
/// <summary>
/// Static, so startX and endX are one pair of values shared by every ThumbChart instance rather
/// than one per control.
/// </summary>
private static int startX;
private static int endX;

/// <summary>
/// Endpoint drag with the same steps as Thumb_DragDelta: clamp the position, write the thumb centre
/// into the selected model's point at the Tag index, move the thumb, re-centre the middle handle,
/// then redraw.
/// </summary>
private void Thumb_DragDeltaFlyback(object sender, DragDeltaEventArgs e) {
    Thumb t = (Thumb)sender;
    double top = Canvas.GetTop(t) + e.VerticalChange;
    double left = Canvas.GetLeft(t) + e.HorizontalChange;
    // The Tag holds the index of the point this thumb edits; a missing or non-numeric Tag leaves
    // number at 0, so the thumb edits the first point.
    int.TryParse(t.Tag?.ToString(), out int number);

    // Pixel width of the whole time axis, e.g. PartWidth 10 with 50 Times gives 500.
    double width = PartWidth * Times.Count();
    // Keeps the thumb fully inside the control vertically. Math.Min is applied last, so if the
    // control is shorter than the thumb the upper bound wins.
    top = Math.Min(Math.Max(0, top), this.ActualHeight - t.Height);
        // With PartWidth 10, width 500 and an 8-pixel thumb, left is kept in [2.5, 492]; the left
        // edge never goes before a quarter of the first slot.
        left = Math.Min(Math.Max(PartWidth / 4d, left), width - t.Width);
        try {
        foreach (var item in DrawingThumbList) {
            if (item.Name==_selectName) {
                // The thumb centre, not its top-left corner, is converted to a chart point, so the
                // stored point matches where the handle is drawn.
                item.Points[number] = GetKeyValue(new System.Windows.Point(left + t.Width / 2, top + t.Height / 2));
            }
        }
    } catch { }//clear后出问题
    Canvas.SetTop(t, top);
    Canvas.SetLeft(t, left);
    // When a third handle exists, it is kept at the midpoint of the two endpoint handles so it
    // follows either endpoint as it moves.
    if (CircelChart.Children.Count > 2) {
        Canvas.SetTop(CircelChart.Children[2], (Canvas.GetTop(CircelChart.Children[0]) + Canvas.GetTop(CircelChart.Children[1])) / 2);
        Canvas.SetLeft(CircelChart.Children[2], (Canvas.GetLeft(CircelChart.Children[0]) + Canvas.GetLeft(CircelChart.Children[1])) / 2);
    }
    // Redraws after both the model and the canvas position are updated, so the drawing reflects
    // this drag step.
    UpdateThumb(false);
}
private void Thumb_DragDelta(object sender, DragDeltaEventArgs e) {
    Thumb t = (Thumb)sender;
    double top = Canvas.GetTop(t) + e.VerticalChange;
    double left = Canvas.GetLeft(t) + e.HorizontalChange;
    int.TryParse(t.Tag?.ToString(), out int number);

    double width = PartWidth * Times.Count();

    top = Math.Min(Math.Max(0, top), this.ActualHeight - t.Height);
    left = Math.Min(Math.Max(PartWidth / 4d, left), width - t.Width);
    try {
        foreach (var item in DrawingThumbList) {
            if (item.Name == _selectName) {
                item.Points[number] = GetKeyValue(new System.Windows.Point(left + t.Width / 2, top + t.Height / 2));
            }
        }
    } catch { }//clear后出问题
    Canvas.SetTop(t, top);
    Canvas.SetLeft(t, left);
    if (CircelChart.Children.Count > 2) {
        Canvas.SetTop(CircelChart.Children[2], (Canvas.GetTop(CircelChart.Children[0]) + Canvas.GetTop(CircelChart.Children[1])) / 2);
        Canvas.SetLeft(CircelChart.Children[2], (Canvas.GetLeft(CircelChart.Children[0]) + Canvas.GetLeft(CircelChart.Children[1])) / 2);
    }
    UpdateThumb(false);
}
/// <summary>
/// Endpoint drag for the Fibonacci tool. It works like Thumb_DragDelta but snaps the handle
/// horizontally to the middle of its time slot before storing the point.
/// </summary>
private void Thumb_DragDeltaFibonacci(object sender, DragDeltaEventArgs e) {
    Thumb t = (Thumb)sender;
    double top = Canvas.GetTop(t) + e.VerticalChange;
    double left = Canvas.GetLeft(t) + e.HorizontalChange;
    int.TryParse(t.Tag?.ToString(), out int number);
    double width = PartWidth * Times.Count();
    top = Math.Min(Math.Max(0, top), this.ActualHeight - t.Height);
    left = Math.Min(Math.Max(PartWidth / 4d, left), width - t.Width);
    try {
        foreach (var item in DrawingThumbList) {
            if (item.Name == _selectName) {//0.5的上下有4%的误差
                PointModel p = GetKeyValue(new System.Windows.Point(left + t.Width / 2, top + t.Height / 2));

                // Shifts left so the point lands on Offset 0.5. For example, with PartWidth 20 and
                // Offset 0.3 the shift is +4 pixels, and the point is then recomputed from the
                // snapped centre. The shift is applied after clamping and also moves the thumb on
                // the canvas.
                double distance = (0.5 - p.Offset) * PartWidth;
                left += distance;
                item.Points[number] = GetKeyValue(new System.Windows.Point(left + t.Width / 2, top + t.Height / 2));

            }
        }
    } catch { }//clear后出问题
    Canvas.SetTop(t, top);
    Canvas.SetLeft(t, left);
    if (CircelChart.Children.Count > 2) {
        Canvas.SetTop(CircelChart.Children[2], (Canvas.GetTop(CircelChart.Children[0]) + Canvas.GetTop(CircelChart.Children[1])) / 2);
        Canvas.SetLeft(CircelChart.Children[2], (Canvas.GetLeft(CircelChart.Children[0]) + Canvas.GetLeft(CircelChart.Children[1])) / 2);
    }
    UpdateThumb(false);
}



/// <summary>
/// Drag handler for a placed order marker: same clamping and midpoint update as the endpoint
/// handlers.
/// </summary>
private void Thumb_DragDeltaFreePlaceOrder(object sender, DragDeltaEventArgs e) {
    Thumb t = (Thumb)sender;
    double top = Canvas.GetTop(t) + e.VerticalChange;
    double left = Canvas.GetLeft(t) + e.HorizontalChange;
    int.TryParse(t.Tag?.ToString(), out int number);

    double width = PartWidth * Times.Count();

    top = Math.Min(Math.Max(0, top), this.ActualHeight - t.Height);
    left = Math.Min(Math.Max(PartWidth / 4d, left), width - t.Width);
    try {
        foreach (var item in DrawingThumbList) {
            if (item.Name == _selectName) {
                // Always writes Points[0], whatever the thumb's Tag holds.
                item.Points[0] = GetKeyValue(new System.Windows.Point(left + t.Width / 2, top + t.Height / 2));
            }
        }
    } catch { }//clear后出问题

    Canvas.SetTop(t, top);
    Canvas.SetLeft(t, left);
    if (CircelChart.Children.Count > 2) {
        Canvas.SetTop(CircelChart.Children[2], (Canvas.GetTop(CircelChart.Children[0]) + Canvas.GetTop(CircelChart.Children[1])) / 2);
        Canvas.SetLeft(CircelChart.Children[2], (Canvas.GetLeft(CircelChart.Children[0]) + Canvas.GetLeft(CircelChart.Children[1])) / 2);
    }
    UpdateThumb(false);
}


/// <summary>
/// Moves the whole two-point line when its middle handle is dragged. Both endpoints shift by the
/// same clamped delta, so the line keeps its shape.
/// </summary>
private void Thumb_DragDeltaFree(object sender, DragDeltaEventArgs e) {
    double width = PartWidth * Times.Count();
    ThumbModel tModel = null;
    // No break, so if several drawings share the selected name, the last one in DrawingThumbList
    // is used.
    foreach (ThumbModel item in DrawingThumbList) {
        if (item.Name == _selectName) {
            tModel = item;
        }
    }
    Thumb thumb = ((Thumb)sender);
    // The endpoint handles' positions set the limits for the move; the dragged thumb's own Width
    // and Height are used as the size of every handle.
    double t1 = Canvas.GetTop(CircelChart.Children[0]);
    double l1 = Canvas.GetLeft(CircelChart.Children[0]);
    double t2 = Canvas.GetTop(CircelChart.Children[1]);
    double l2 = Canvas.GetLeft(CircelChart.Children[1]);
    double top = Canvas.GetTop(thumb);
    double left = Canvas.GetLeft(thumb);
    // The middle handle's current position is discarded and recomputed as the midpoint of the
    // endpoints, so it cannot drift away from them.
    top = (t1 + t2) / 2;
    left = (l1 + l2) / 2;
    double maxTop = Math.Max(t1, t2);
    double minTop = Math.Min(t1, t2);
    double maxLeft = Math.Max(l1, l2);
    double minLeft = Math.Min(l1, l2);
    int.TryParse(thumb.Tag?.ToString(), out int number);
    double verticalChange = e.VerticalChange;
    double horizontalChange = e.HorizontalChange;
    // Limits the vertical delta so no endpoint leaves the canvas; for example, with minTop 5 and a
    // drag of -12, only -5 is applied.
    if ((minTop + e.VerticalChange) < 0) {
        verticalChange = -minTop;
    }
    if (maxTop + e.VerticalChange > this.ActualHeight - thumb.Height) {
        verticalChange = (this.ActualHeight - maxTop - thumb.Height);
    }
    // Ratio and Golden lines cannot be moved sideways, so their horizontal delta is zeroed. Other
    // modes are clamped to [0, width - thumb.Width], a lower bound of 0 rather than the
    // PartWidth/4 used by endpoint drags.
    if (tModel.Mode is LineMode.Ratio || tModel.Mode is LineMode.Golden) {
        horizontalChange = 0;
    } else {
        if ((minLeft + e.HorizontalChange) < 0) {
            horizontalChange = -minLeft;
        }
        if (maxLeft + e.HorizontalChange > width - thumb.Width) {
            horizontalChange = (width - maxLeft - thumb.Width);
        }
    }
    top += verticalChange;
    left += horizontalChange;

    try {
        if (tModel.Name == _selectName) {
            // Converts the pixel delta to a value delta: with MaxValue 110, MinValue 90,
            // ActualHeight 400 and a 20-pixel move down, v is 1. The Offset changes are zero for
            // Ratio and Golden because their horizontal delta was already zeroed.
            double v = (MaxValue - MinValue) * (verticalChange / this.ActualHeight);
            //非比例线水平移动整个线；比例线不移动; 
            tModel.Points[0].Offset += horizontalChange / PartWidth;
            tModel.Points[1].Offset += horizontalChange / PartWidth;
            if (tModel.Mode is LineMode.Ratio || tModel.Mode is LineMode.Golden) {
                horizontalChange = 0;
            } else {
                // Carries Offset into Date so Offset returns to [0, 1): Offset 0.8 plus 0.3 gives
                // 1.1, so Date becomes the next entry in Times and Offset becomes 0.1. Only one
                // slot is carried per event.
                if (tModel.Points[0].Offset >= 1 || tModel.Points[0].Offset < 0) {
                    int offset = 0;
                    if (tModel.Points[0].Offset >= 1) {
                        offset += 1;
                    }
                    if (tModel.Points[0].Offset < 0) {
                        offset -= 1;
                    }
                    // Date must be present in Times; an index outside the list throws and is
                    // swallowed by the catch below, leaving the model partly updated.
                    int index = Times.IndexOf(tModel.Points[0].Date);
                    tModel.Points[0].Date = Times[index + offset];
                    tModel.Points[0].Offset -= offset;
                }
                if (tModel.Points[1].Offset >= 1 || tModel.Points[1].Offset < 0) {
                    int offset = 0;
                    if (tModel.Points[1].Offset >= 1) {
                        offset += 1;
                    }
                    if (tModel.Points[1].Offset < 0) {
                        offset -= 1;
                    }
                    int index = Times.IndexOf(tModel.Points[1].Date);
                    tModel.Points[1].Date = Times[index + offset];
                    tModel.Points[1].Offset -= offset;
                }
            }
            // Values are reduced because screen y grows downward: a drag down lowers the value.
            tModel.Points[0].Value -= v;
            tModel.Points[1].Value -= v;

        }
    } catch { }//clear后出问题

    // The canvas position is applied even when the model update threw.
    Canvas.SetTop(thumb, top);
    Canvas.SetLeft(thumb, left);
    UpdateThumb(false);
}

/// <summary>
/// Endpoint drag for a cycle line: only horizontal movement is taken, and the two handles are kept
/// at least TCycleLine.MinX pixels apart.
/// </summary>
private void Thumb_DragDeltaCycleLine(object sender, DragDeltaEventArgs e) {
    double left1 = Canvas.GetLeft(CircelChart.Children[0]);
    double left2 = Canvas.GetLeft(CircelChart.Children[1]);
    Thumb t = (Thumb)sender;
    // Top ignores VerticalChange, so the handle stays on its row and is only clamped.
    double top = Canvas.GetTop(t);
    double left = Canvas.GetLeft(t) + e.HorizontalChange;
    int.TryParse(t.Tag?.ToString(), out int number);
    double width = PartWidth * Times.Count();
    top = Math.Min(Math.Max(0, top), this.ActualHeight - t.Height);
    left = Math.Min(Math.Max(PartWidth / 4d, left), width - t.Width);
    // For example, with MinX 20, left1 100, left2 110 and a drag of +5, the gap would be -5, so
    // handle 0 is placed at 110 - 20 = 90, on its own side of handle 1. This runs after the edge
    // clamp, so when both rules apply the gap rule sets the position.
    if (number == 0 && Math.Abs(left1 - left2 + e.HorizontalChange) < IxreTo.Thumb.TCycleLine.MinX) {
        left = left1 - left2 + e.HorizontalChange > 0 ? left2 + IxreTo.Thumb.TCycleLine.MinX : left2 - IxreTo.Thumb.TCycleLine.MinX;
    }
    if (number == 1 && Math.Abs(left2 - left1 + e.HorizontalChange) < IxreTo.Thumb.TCycleLine.MinX) {
        left = left2 - left1 + e.HorizontalChange > 0 ? left1 + IxreTo.Thumb.TCycleLine.MinX : left1 - IxreTo.Thumb.TCycleLine.MinX;
    }
    try {
        foreach (var item in DrawingThumbList) {
            if (item.Name == _selectName) {
                item.Points[number] = GetKeyValue(new System.Windows.Point(left + t.Width / 2, top + t.Height / 2));
            }
        }
    } catch { }//clear后出问题

    Canvas.SetTop(t, top);
    Canvas.SetLeft(t, left);
    UpdateThumb(false);
}


/// <summary>
/// Moves a whole cycle line with its middle handle, keeping both endpoints within the time axis.
/// Every mode gets the Date carry.
/// </summary>
private void Thumb_DragDeltaFreeCycleLine(object sender, DragDeltaEventArgs e) {
    double width = PartWidth * Times.Count();
    ThumbModel tModel = null;
    foreach (ThumbModel item in DrawingThumbList) {
        if (item.Name == _selectName) {
            tModel = item;
        }
    }
    Thumb thumb = ((Thumb)sender);
    double l1 = Canvas.GetLeft(CircelChart.Children[0]);
    double l2 = Canvas.GetLeft(CircelChart.Children[1]);
    double top = Canvas.GetTop(thumb);
    double left = Canvas.GetLeft(thumb);
    // Only left is recentred between the endpoints; top keeps the thumb's current value.
    left = (l1 + l2) / 2;
    double maxLeft = Math.Max(l1, l2);
    double minLeft = Math.Min(l1, l2);
    int.TryParse(thumb.Tag?.ToString(), out int number);
    double verticalChange = e.VerticalChange;
    double horizontalChange = e.HorizontalChange;
    // Horizontal delta is limited so both endpoints stay within [0, width - thumb.Width].
    if ((minLeft + e.HorizontalChange) < 0) {
        horizontalChange = -minLeft;
    }
    if (maxLeft + e.HorizontalChange > width - thumb.Width) {
        horizontalChange = (width - maxLeft - thumb.Width);
    }
    // The vertical delta is not clamped here; it moves the handle and, through v, shifts both
    // point values.
    top += verticalChange;
    left += horizontalChange;

    try {
        if (tModel.Name == _selectName) {
            double v = (MaxValue - MinValue) * (verticalChange / this.ActualHeight);
            //非比例线水平移动整个线；比例线不移动; 
            tModel.Points[0].Offset += horizontalChange / PartWidth;
            tModel.Points[1].Offset += horizontalChange / PartWidth;
            // Same one-slot carry of Offset into Date as for a free line, applied whatever the
            // line's mode.
            if (tModel.Points[0].Offset >= 1 || tModel.Points[0].Offset < 0) {
                int offset = 0;
                if (tModel.Points[0].Offset >= 1) {
                    offset += 1;
                }
                if (tModel.Points[0].Offset < 0) {
                    offset -= 1;
                }
                int index = Times.IndexOf(tModel.Points[0].Date);
                tModel.Points[0].Date = Times[index + offset];
                tModel.Points[0].Offset -= offset;
            }
            if (tModel.Points[1].Offset >= 1 || tModel.Points[1].Offset < 0) {
                int offset = 0;
                if (tModel.Points[1].Offset >= 1) {
                    offset += 1;
                }
                if (tModel.Points[1].Offset < 0) {
                    offset -= 1;
                }
                int index = Times.IndexOf(tModel.Points[1].Date);
                tModel.Points[1].Date = Times[index + offset];
                tModel.Points[1].Offset -= offset;
            }
            tModel.Points[0].Value -= v;
            tModel.Points[1].Value -= v;

        }
    } catch { }//clear后出问题
    Canvas.SetTop(thumb, top);
    Canvas.SetLeft(thumb, left);
    UpdateThumb(false);
}
/// <summary>
/// Moves a three-point parallel drawing with its middle handle. All three points shift together,
/// with clamping based on all three handles' positions.
/// </summary>
private void Thumb_DragDeltaFreeParallel(object sender, DragDeltaEventArgs e) {
    double width = PartWidth * Times.Count();
    ThumbModel tModel = null;
    foreach (ThumbModel item in DrawingThumbList) {
        if (item.Name == _selectName) {
            tModel = item;
        }
    }
    Thumb thumb = ((Thumb)sender);
    double t1 = Canvas.GetTop(CircelChart.Children[0]);
    double l1 = Canvas.GetLeft(CircelChart.Children[0]);
    double t2 = Canvas.GetTop(CircelChart.Children[1]);
    double l2 = Canvas.GetLeft(CircelChart.Children[1]);
    double t3 = Canvas.GetTop(CircelChart.Children[2]);
    double l3 = Canvas.GetLeft(CircelChart.Children[2]);
    double top = Canvas.GetTop(thumb);
    double left = Canvas.GetLeft(thumb);
    // The middle handle is recentred between handles 0 and 1 only; handle 2 does not affect its
    // position.
    top = (t1 + t2) / 2;
    left = (l1 + l2) / 2;
    // Bounds take all three handles, so the move stops as soon as any one of them would leave the
    // canvas.
    double maxTop = Math.Max(Math.Max(t1, t2), t3);
    double minTop = Math.Min(Math.Min(t1, t2), t3);
    double maxLeft = Math.Max(Math.Max(l1, l2), l3);
    double minLeft = Math.Min(Math.Min(l1, l2), l3);
    int.TryParse(thumb.Tag?.ToString(), out int number);
    double verticalChange = e.VerticalChange;
    double horizontalChange = e.HorizontalChange;
    if ((minTop + e.VerticalChange) < 0) {
        verticalChange = -minTop;
    }
    if (maxTop + e.VerticalChange > this.ActualHeight - thumb.Height) {
        verticalChange = (this.ActualHeight - maxTop - thumb.Height);
    }
    if (tModel.Mode is LineMode.Ratio || tModel.Mode is LineMode.Golden) {
        horizontalChange = 0;
    } else {
        if ((minLeft + e.HorizontalChange) < 0) {
            horizontalChange = -minLeft;
        }
        if (maxLeft + e.HorizontalChange > width - thumb.Width) {
            horizontalChange = (width - maxLeft - thumb.Width);
        }
    }
    top += verticalChange;
    left += horizontalChange;

    try {
        if (tModel.Name == _selectName) {
            double v = (MaxValue - MinValue) * (verticalChange / this.ActualHeight);
            //非比例线水平移动整个线；比例线不移动; 
            tModel.Points[0].Offset += horizontalChange / PartWidth;
            tModel.Points[1].Offset += horizontalChange / PartWidth;
            tModel.Points[2].Offset += horizontalChange / PartWidth;
            // Only Parallel mode carries Offset into Date. In other modes the shifted Offset may
            // leave [0, 1), and for Ratio and Golden the horizontal delta is already 0.
            if (tModel.Mode is LineMode.Parallel) {
                if (tModel.Points[0].Offset >= 1 || tModel.Points[0].Offset < 0) {
                    int offset = 0;
                    if (tModel.Points[0].Offset >= 1) {
                        offset += 1;
                    }
                    if (tModel.Points[0].Offset < 0) {
                        offset -= 1;
                    }
                    int index = Times.IndexOf(tModel.Points[0].Date);
                    tModel.Points[0].Date = Times[index + offset];
                    tModel.Points[0].Offset -= offset;
                }
                if (tModel.Points[1].Offset >= 1 || tModel.Points[1].Offset < 0) {
                    int offset = 0;
                    if (tModel.Points[1].Offset >= 1) {
                        offset += 1;
                    }
                    if (tModel.Points[1].Offset < 0) {
                        offset -= 1;
                    }
                    int index = Times.IndexOf(tModel.Points[1].Date);
                    tModel.Points[1].Date = Times[index + offset];
                    tModel.Points[1].Offset -= offset;
                }
                if (tModel.Points[2].Offset >= 1 || tModel.Points[2].Offset < 0) {
                    int offset = 0;
                    if (tModel.Points[2].Offset >= 1) {
                        offset += 1;
                    }
                    if (tModel.Points[2].Offset < 0) {
                        offset -= 1;
                    }
                    int index = Times.IndexOf(tModel.Points[2].Date);
                    tModel.Points[2].Date = Times[index + offset];
                    tModel.Points[2].Offset -= offset;
                }
            }

            // All three values drop by the same v, so the parallel lines keep their vertical
            // spacing.
            tModel.Points[0].Value -= v;
            tModel.Points[1].Value -= v;
            tModel.Points[2].Value -= v;
        }
    } catch { }//clear后出问题
    Canvas.SetTop(thumb, top);
    Canvas.SetLeft(thumb, left);
    UpdateThumb(false);
}
    }
}
