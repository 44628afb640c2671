/*
 * Draws a straight segment. Create returns a Line whose two ends both sit at the start point, and
 * Move drags only the second end to the pointer, so the first end stays fixed.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace IxreTo.Thumb
{
    /// <summary>
    /// 线段:两点之间的直线
    /// </summary>
    public class TSegment : IThumb
    {
        public bool IsHitTest;

        public Shape Create(Point point, bool dottedFlag = false)
        {
            var line = new Line()
            {
                X1 = point.X,
                Y1 = point.Y,
                X2 = point.X,
                Y2 = point.Y,
                StrokeThickness = IsHitTest ? 20 : 0.7,
                Stroke = new SolidColorBrush(IsHitTest ? Colors.Transparent : Colors.White),
            };
            // A dash of 8 and a gap of 4, measured in stroke thicknesses, gives the dotted style.
            if (dottedFlag)
            {
                line.StrokeDashArray = new DoubleCollection() { 8, 4 };
            }
            return line;
        }

        public void Move(Shape shape, Point point)
        {
            Line line = shape as Line;
            if (line != null)
            {
                line.X2 = point.X;
                line.Y2 = point.Y;
            }
        }
    }
}
