/*
 * Draws a horizontal line from the left edge to the pressed X, and Move shifts it vertically while
 * its X extent stays fixed. Line_Loaded attaches a THorizontalAdorner when it runs as a Loaded
 * handler for such a line.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;

namespace IxreTo.Thumb
{
    public class THorizontal : IThumb
    {
        public bool IsHitTest;

        public Shape Create(Point point, bool dottedFlag = false)
        {
            var line = new Line()
            {
                X1 = 0,
                Y1 = point.Y,
                X2 = point.X,
                Y2 = point.Y,
                StrokeThickness = IsHitTest ? 20 : 0.7,
                Stroke = new SolidColorBrush(IsHitTest ? Colors.Transparent : Colors.White),
            };

            return line;
        }

        /// <summary>
        /// The sender is expected to be the Line itself; the adorner layer is looked up from that
        /// line's visual ancestors.
        /// </summary>
        private void Line_Loaded(object sender, RoutedEventArgs e)
        {
            Line line = sender as Line;
            if (line != null)
            {
                AdornerLayer.GetAdornerLayer(line).Add(new THorizontalAdorner(line));
            }
        }

        public void Move(Shape shape, Point point)
        {
            Line line = shape as Line;
            if (line != null)
            {
                // Only Y changes: X1 stays 0 and X2 stays at the X where the line was created.
                line.Y1 = point.Y;
                line.Y2 = point.Y;
            }
        }
    }
}
