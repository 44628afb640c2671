/*
 * Draws an arc tool in two phases. Create stores the first click as (x1, y1) and returns a
 * vertical guide line that spans the full drawing height. Move, called with the pointer position,
 * then replaces that path with an elliptical arc that starts at the click. Patch only records the
 * end point and does not redraw.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace IxreTo.Thumb
{
    public class TArc : IThumb
    {
        public static int MinX { get; } = 20;
        public double x1;//起始点x
        public double y1;//起始点y
        public double x2;//终点x
        public double y2;//终点y
        /// <summary>
        /// When set, shapes get a 20-unit transparent stroke instead of a thin white one, giving a
        /// wide invisible target for pointer hits.
        /// </summary>
        public bool IsHitTest;

        public double StartX { get; private set; } = -1;

        /// <summary>
        /// 绘图中最大尺寸 
        /// 提供是为了画上下竖线
        /// </summary>
        public Size MaxSize { get; set; }

        public System.Windows.Shapes.Shape Create(Point point,bool dottedFlag = false)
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
                // A dash of 8 followed by a gap of 4, measured in multiples of the stroke
                // thickness.
                item.StrokeDashArray = new DoubleCollection() { 8, 4 };
            }

            // The guide runs from y 0 to MaxSize.Height at the click's x; the clicked y is kept
            // only in y1. Invariant formatting keeps '.' as the decimal separator, so
            // Geometry.Parse reads the numbers under any culture.
            item.Data = Geometry.Parse(FormattableString.Invariant($"M {point.X},{0} L {point.X},{MaxSize.Height}"));
            return item;
        }

        public void Patch(Point point)
        {
            x2 = point.X;
            y2 = point.Y;
        }

        public void Move(System.Windows.Shapes.Shape shape, Point point)
        {
            var item = shape as Path;
            if (item != null)
            {
                x2 = point.X;
                y2 = point.Y;
                int dir;
                // The sweep flag is 0 when the pointer is below the start and 1 otherwise, and it
                // is inverted when the pointer is left of the start.
                dir = y2 > y1 ? 0 : 1;
                if(x2<x1)
                {
                    dir = dir == 0 ? 1 : 0;
                }

                string str = "";
                str += FormattableString.Invariant($"M {x1},{y1}");
                // The radii are the distances to the pointer, and the end point mirrors the start
                // across the pointer's x. For start (100,100) and pointer (150,140), dir is 0 and
                // the path is "M 100,100 A 50,40 0 0 0 200,100".
                str += FormattableString.Invariant($" A {Math.Abs(x2 - x1)},{Math.Abs(y2 - y1)} 0 0 {dir} { x1+2*(x2-x1)},{y1}");
                item.Data = Geometry.Parse(str);
            }
        }
    }
}
