/*
 * Draws a speed-resistance tool. Create stores the start point and returns an empty Path. Each
 * Move draws the segment from the start to the pointer, plus three rays from the start through 1,
 * 2/3 and 1/3 of the drag's height, each extended to the left or right edge.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Globalization;

namespace IxreTo.Thumb
{
    /// <summary>
    /// 速阻线:从起点经过终点高度的 1、2/3、1/3 处的三条线,延伸到图的边上
    /// </summary>
    public class TResistance : IThumb
    {
        public bool IsHitTest;
        double x1, y1, x2, y2;

        public Size MaxSize { get; set; }

        public Shape Create(Point point, bool dottedFlag = false)
        {
            x1 = point.X;
            y1 = point.Y;
            x2 = 0;
            y2 = 0;
            Path path = new Path()
            {
                StrokeThickness = IsHitTest ? 20 : 0.7,
                Stroke = new SolidColorBrush(IsHitTest ? Colors.Transparent : Colors.White),
            };
            if (dottedFlag)
            {
                path.StrokeDashArray = new DoubleCollection() { 8, 4 };
            }
            return path;
        }

        public void Move(Shape shape, Point point)
        {
            x2 = point.X;
            y2 = point.Y;
            Path path = shape as Path;
            if (path != null)
            {
                // Equal x values would divide by zero below, so in that case the Path keeps its
                // last geometry.
                if (x1 == x2)
                    return;
                double endX = x2 > x1 ? MaxSize.Width : 0;
                string s = string.Format(CultureInfo.InvariantCulture, "M {0},{1} L {2},{3}", x1, y1, x2, y2);
                foreach (double k in new[] { 1.0, 2.0 / 3, 1.0 / 3 })
                {
                    double y = y1 + (y2 - y1) * k;
                    // For example, with start (100,200), pointer (200,100) and width 500, endX is
                    // 500 and the rays end at y = -200, about -66.7 and about 66.7, so they can
                    // run past the canvas.
                    double endY = y1 + (endX - x1) / (x2 - x1) * (y - y1);
                    s += string.Format(CultureInfo.InvariantCulture, " M {0},{1} L {2},{3}", x1, y1, endX, endY);
                }
                path.Data = Geometry.Parse(s);
            }
        }
    }
}
