/*
 * Draws a vertical line from the top edge down to the start point. Move only shifts the line
 * sideways, so its lower end keeps the height that was given to Create.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace IxreTo.Thumb
{
    /// <summary>
    /// 垂直线:从顶部画到点的高度
    /// </summary>
    public class TVertical : IThumb
    {
        public bool IsHitTest;

        public Shape Create(Point point, bool dottedFlag = false)
        {
            var line = new Line()
            {
                X1 = point.X,
                Y1 = 0,
                X2 = point.X,
                Y2 = point.Y,
                StrokeThickness = IsHitTest ? 20 : 0.7,
                Stroke = new SolidColorBrush(IsHitTest ? Colors.Transparent : Colors.White),
            };

            return line;
        }

        public void Move(Shape shape, Point point)
        {
            Line line = shape as Line;
            if (line != null)
            {
                // Y1 and Y2 are left unchanged, so a later Move cannot change the line's length.
                line.X1 = point.X;
                line.X2 = point.X;
            }
        }
    }
}
