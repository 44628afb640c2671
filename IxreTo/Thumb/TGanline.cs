/*
 * Draws a fan of rays from a fixed start point, based on the slope from that start to the pointer.
 * Create remembers the start and returns an empty styled Path. Each Move rebuilds the whole
 * geometry: five rays to the right edge, with the drag slope scaled by 1, 1/8, 1/4, 1/3 and 1/2,
 * and four rays to the top or bottom edge. MaxSize must be set before Move, since every ray ends
 * on its edges.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace IxreTo.Thumb
{
    public class TGanLine : IThumb
    {
        public bool IsHitTest;
        double x1, y1, x2, y2;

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
        

        public Size MaxSize { get; set; }


        public void Move(Shape shape, Point X2)
        {
            x2 = X2.X; //A
            y2 = X2.Y; //B
            Path path = shape as Path;
            if (path != null)
            {
                // Nothing is redrawn when the pointer is level with the start, directly above or
                // below it, or to its left; the previous geometry stays, and both divisions below
                // avoid zero.
                if (x1 == x2 || y1 == y2 || x2 < x1)
                    return;
                double a = y1 - y2; //AA
                double fx_1_8 = (y1 - y2) / 8;
                double fx_1_4 = (y1 - y2) / 4;
                double fx_1_3 = (y1 - y2) / 3;
                double fx_1_2 = (y1 - y2) / 2;
                double i_1_8 = (x2 - x1) / 8;
                double i_1_4 = (x2 - x1) / 4;
                double i_1_3 = (x2 - x1) / 3;
                double i_1_2 = (x2 - x1) / 2;
                // This is the Y where the line through the start and the pointer meets the right
                // edge x = MaxSize.Width; the startY1_n values repeat it with the rise divided by
                // n. Example: start (100,200), pointer (200,100), width 1000 gives a = 100,
                // startY0 = 200 - 9*100 = -700 and startY1_2 = 200 - 9*50 = -250.
                double startY0 = y1 - (MaxSize.Width - x1) / (x2 - x1) * a;
                double startY1_8 = y1 - (MaxSize.Width - x1) / (x2 - x1) * fx_1_8;
                double startY1_4 = y1 - (MaxSize.Width - x1) / (x2 - x1) * fx_1_4;
                double startY1_3 = y1 - (MaxSize.Width - x1) / (x2 - x1) * fx_1_3;
                double startY1_2 = y1 - (MaxSize.Width - x1) / (x2 - x1) * fx_1_2;
                // This is the X where a steeper ray reaches the top edge (pointer above the start)
                // or the bottom edge (pointer below it): the distance to that edge, divided by the
                // rise, times the run over n. With the example above, lastX_1_2 = 100 + 200/100*50
                // = 200, which gives a ray from (100,200) to (200,0) twice as steep as the drag.
                double lastX_1_8 = x1 + (y2 < y1 ? y1 : MaxSize.Height - y1) / Math.Abs(y1 - y2) * i_1_8;
                double lastX_1_4 = x1 + (y2 < y1 ? y1 : MaxSize.Height - y1) / Math.Abs(y1 - y2) * i_1_4;
                double lastX_1_3 = x1 + (y2 < y1 ? y1 : MaxSize.Height - y1) / Math.Abs(y1 - y2) * i_1_3;
                double lastX_1_2 = x1 + (y2 < y1 ? y1 : MaxSize.Height - y1) / Math.Abs(y1 - y2) * i_1_2;
                string s0 = string.Format(CultureInfo.InvariantCulture, "M {0},{1} L {2},{3}", x1, y1, MaxSize.Width, startY0);
                string s1_8 = string.Format(CultureInfo.InvariantCulture, "M {0},{1} L {2},{3}", x1, y1, MaxSize.Width, startY1_8);
                string s1_4 = string.Format(CultureInfo.InvariantCulture, "M {0},{1} L {2},{3}", x1, y1, MaxSize.Width, startY1_4);
                string s1_3 = string.Format(CultureInfo.InvariantCulture, "M {0},{1} L {2},{3}", x1, y1, MaxSize.Width, startY1_3);
                string s1_2 = string.Format(CultureInfo.InvariantCulture, "M {0},{1} L {2},{3}", x1, y1, MaxSize.Width, startY1_2);
                // The top edge is used when dragging upward and the bottom edge otherwise,
                // matching the edge used in the lastX values.
                double maxMinY = y2 < y1 ? 0 : MaxSize.Height;
                // The four edge rays use lastX_1_8 through lastX_1_2 in order, giving slopes 8, 4,
                // 3 and 2 times the drag slope.
                string sB0 = string.Format(CultureInfo.InvariantCulture, "M {0},{1} L {2},{3}", x1, y1, lastX_1_8, maxMinY);
                string sB1_8 = string.Format(CultureInfo.InvariantCulture, "M {0},{1} L {2},{3}", x1, y1, lastX_1_4, maxMinY);
                string sB1_4 = string.Format(CultureInfo.InvariantCulture, "M {0},{1} L {2},{3}", x1, y1, lastX_1_3, maxMinY);
                string sB1_3 = string.Format(CultureInfo.InvariantCulture, "M {0},{1} L {2},{3}", x1, y1, lastX_1_2, maxMinY);

                // The nine subpaths are joined into one geometry so that a single Path shows the
                // whole fan.
                string s = s0 + " " + s1_8 + " " + s1_4 + " " + s1_3 + " " + s1_2 + " " + sB0 + " " + sB1_8 + " " + sB1_4 + " " + sB1_3;
                path.Data = Geometry.Parse(s);
            }
        }
    }
}
