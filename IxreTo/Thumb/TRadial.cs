/*
 * Draws a ray from the start point through the pointer, running to whichever edge lies beyond the
 * pointer. It uses the same line equation as TLine, with bounds from MaxSize.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace IxreTo.Thumb
{
    public class TRadial : IThumb
    {
        public bool IsHitTest;

        double x1, y1;

        public Shape Create(Point point, bool dottedFlag = false)
        {
            x1 = point.X;//自定義 開始座標
            y1 = point.Y;//自定義 開始座標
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
                double j = point.Y - y1;
                double m = x1 - point.X;
                double n = point.X * y1 - x1 * point.Y;

                // With the pointer to the right, the ray starts at the press and ends on the right
                // edge; otherwise it starts on the left edge and ends at the press. Example: start
                // (500,300) and pointer (400,250) give j -50, m 100 and n -5000, so X1,Y1 is
                // (0,50).
                if (x1 < point.X)
                {
                    line.X1 = x1;
                    line.Y1 = y1;
                    line.X2 = MaxSize.Width;
                    line.Y2 = m == 0 ? 0 : (0 - n - j * line.X2) / m;
                }
                else
                {
                    line.X2 = x1;
                    line.Y2 = y1;
                    line.X1 = m == 0 ? x1 : 0;
                    // m is 0 only when the pointer is straight above or below the start. The ray
                    // then runs up to y 0 or down to MaxSize.Height, and a pointer on the start
                    // gives a line of zero length.
                    line.Y1 = m == 0 ? (j < 0 ? 0 : j > 0 ? MaxSize.Height : y1) : (0 - n) / m;
                }
            }
        }
    }
}
