/*
 * Draws a straight line through the start point and the pointer, running across the whole drawing
 * area given by MaxSize. Create records the start and returns a zero-length line there, and Move
 * recomputes both end points.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace IxreTo.Thumb
{
    public class TLine : IThumb
    {
        public bool IsHitTest;
        double x1, y1;

        public Shape Create(Point point, bool dottedFlag = false)
        {
            x1 = point.X;
            y1 = point.Y;
            return new Line()
            {
                X1 = point.X,
                Y1 = point.Y,
                X2 = point.X,
                Y2 = point.Y,
                StrokeThickness = IsHitTest ? 20 : 0.7,
                Stroke = new SolidColorBrush(IsHitTest ? Colors.Transparent : Colors.White),
            };
        }

        public Size MaxSize { get; set; }

        public void Move(Shape shape, Point point)
        {
            Line line = shape as Line;
            if (line != null)
            {
                // The line through (x1,y1) and the pointer is written as j*x + m*y + n = 0, so y =
                // (-n - j*x)/m. Example: start (100,100), pointer (200,150) and width 1000 give j
                // 50, m -100 and n 5000, with ends at (0,50) and (1000,550). When m is 0 the line
                // is vertical at x1, from 0 to MaxSize.Height.
                double j = point.Y - y1;
                double m = x1 - point.X;
                double n = point.X * y1 - x1 * point.Y;
                line.X1 = m == 0 ? x1 : 0;
                line.Y1 = m == 0 ? 0 : (0 - n) / m;
                line.X2 = m == 0 ? x1 : MaxSize.Width;
                line.Y2 = m == 0 ? MaxSize.Height : (0 - n - j * line.X2) / m;
            }
        }
    }
}
