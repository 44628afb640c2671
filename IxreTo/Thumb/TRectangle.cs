/*
 * Draws a rectangle tool. Create keeps the start corner and returns a Path holding an empty
 * rectangle, and each Move replaces that geometry with the rectangle spanned by the start corner
 * and the pointer.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace IxreTo.Thumb
{
    /// <summary>
    /// 矩形:以起点和终点为对角
    /// </summary>
    public class TRectangle : IThumb
    {
        public bool IsHitTest;
        double x1, y1;

        public Shape Create(Point point, bool dottedFlag = false)
        {
            x1 = point.X;
            y1 = point.Y;
            Path path = new Path()
            {
                StrokeThickness = IsHitTest ? 20 : 0.7,
                Stroke = new SolidColorBrush(IsHitTest ? Colors.Transparent : Colors.White),
                Data = new RectangleGeometry(new Rect(point, point)),
            };
            if (dottedFlag)
            {
                path.StrokeDashArray = new DoubleCollection() { 8, 4 };
            }
            return path;
        }

        public void Move(Shape shape, Point point)
        {
            Path path = shape as Path;
            if (path != null)
            {
                // A Rect built from two points puts them in order itself, so dragging up or to the
                // left still gives a positive width and height.
                path.Data = new RectangleGeometry(new Rect(new Point(x1, y1), point));
            }
        }
    }
}
