/*
 * Draws a multi-segment line whose last vertex follows the pointer. Create starts with two copies
 * of the pressed point, Move overwrites the last point, and Patch appends a point so that the
 * previous end stays fixed. Example: press A gives [A,A], moving to B gives [A,B], Patch at B
 * gives [A,B,B], and moving to C gives [A,B,C].
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace IxreTo.Thumb
{
    public class TPolyline : IThumb
    {
        public bool IsHitTest;
        public Shape Create(Point point, bool dottedFlag = false)
        {
            return new Polyline()
            {
                StrokeThickness = IsHitTest ? 20 : 0.7,
                Stroke = new SolidColorBrush(IsHitTest ? Colors.Transparent : Colors.White),
                Points = new PointCollection() { point, point },

            };
        }

        public void Patch(Shape shape, Point point)
        {
            Polyline line = shape as Polyline;
            if (line != null)
            {
                line.Points.Add(point);
            }
        }

        public void Move(Shape shape, Point point)
        {
            Polyline line = shape as Polyline;
            // The count check skips an empty point list.
            if (line != null && line.Points.Count > 0)
                line.Points[line.Points.Count - 1] = point;
        }
    }
}
