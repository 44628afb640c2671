/*
 * Draws a semicircle tool. Create stores the start point and returns an empty Path, and Move turns
 * that Path into an arc from the start to the pointer. CreateLine and MoveLine build a separate
 * Path for the diameter from the same stored start; because CreateLine goes through Create, it
 * also resets that start to its first point.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace IxreTo.Thumb
{
    /// <summary>
    /// 半圆:以起点到终点的连线为直径的半圆;直径另用 CreateLine/MoveLine 画
    /// </summary>
    public class TSemicircle : IThumb
    {
        double x1, y1, x2, y2;
        public bool IsHitTest;

        public Shape Create(Point point, bool dottedFlag = false)
        {
            x1 = point.X;
            y1 = point.Y;
            var item = new Path()
            {
                StrokeThickness = IsHitTest ? 20 : 0.7,
                Stroke = new SolidColorBrush(IsHitTest ? Colors.Transparent : Colors.White)
            };
            if (dottedFlag)
            {
                item.StrokeDashArray = new DoubleCollection() { 8, 4 };
            }
            return item;
        }

        /// <summary>
        /// 直径
        /// </summary>
        public Shape CreateLine(Point first, Point second, bool dottedFlag = false)
        {
            var item = Create(first, dottedFlag);
            MoveLine(item, second);
            return item;
        }

        public void MoveLine(Shape shape, Point point)
        {
            var item = shape as Path;
            if (item != null)
            {
                item.Data = Geometry.Parse(FormattableString.Invariant($"M {x1},{y1} L {point.X},{point.Y}"));
            }
        }

        public void Move(Shape shape, Point point)
        {
            var item = shape as Path;
            if (item != null)
            {
                x2 = point.X;
                y2 = point.Y;
                // r is half the chord. For example, start (0,0) and pointer (60,80) give a chord
                // of 100 and r = 50, so the arc is exactly half a circle; the flags 0 0 1 pick the
                // small arc drawn clockwise.
                double r = Math.Sqrt((x2 - x1) * (x2 - x1) + (y2 - y1) * (y2 - y1)) / 2;
                if (r == 0)
                    return;
                item.Data = Geometry.Parse(FormattableString.Invariant($"M {x1},{y1} A {r},{r} 0 0 1 {x2},{y2}"));
            }
        }
    }
}
