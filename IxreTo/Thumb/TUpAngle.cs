/*
 * Draws a 45-degree line that runs from the given point up and to the right until it meets the top
 * edge. Create and Move both set it this way, and Move moves both ends each time.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace IxreTo.Thumb
{
    /// <summary>
    /// 上45度线:从点向右上方画到图的顶部
    /// </summary>
    public class TUpAngle : IThumb
    {
        public bool IsHitTest;

        public Shape Create(Point point, bool dottedFlag = false)
        {
            return new Line()
            {
                X1 = point.X,
                Y1 = point.Y,
                X2 = point.X + point.Y,
                Y2 = 0,
                StrokeThickness = IsHitTest ? 20 : 0.7,
                Stroke = new SolidColorBrush(IsHitTest ? Colors.Transparent : Colors.White),
            };
        }

        public void Move(Shape shape, Point point)
        {
            Line line = shape as Line;
            if (line != null)
            {
                line.X1 = point.X;
                line.Y1 = point.Y;
                // Rising Y pixels to reach y = 0 also means moving Y pixels to the right; for
                // example, (100,80) ends at (180,0).
                line.X2 = point.X + point.Y;
                line.Y2 = 0;
            }
        }
    }
}
