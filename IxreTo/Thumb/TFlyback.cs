/*
 * Builds a Path shape made of three separate straight segments. Create sets up the stroke and
 * remembers the first point, and Patch stores a second point. Move replaces the Path geometry with
 * three segments whose endpoints come only from its six arguments: m1 to m2, m3 to m4 and m5 to
 * m6.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Globalization;

namespace IxreTo.Thumb
{
    public class TFlyback
    {
        public DateTime StartDate;
        public DateTime EndDate;
        public DateTime MaxDate;
        public DateTime MinDate;

        public bool IsHitTest;

        double x1, y1, x2, y2;
        

        public Shape Create(Point point, bool dottedFlag = false)
        {
            x1 = point.X;
            y1 = point.Y;
            x2 = 0;
            y2 = 0;
            // In hit-test mode the 20-unit transparent stroke gives a wide, invisible target for
            // mouse hits; otherwise a thin white line is drawn.
            Path path = new Path()
            {
                StrokeThickness = IsHitTest ? 20 : 0.7,
                Stroke = new SolidColorBrush(IsHitTest ? Colors.Transparent : Colors.White),
            };
            if (dottedFlag)
            {
                // Dash and gap lengths are multiples of the stroke thickness, so at thickness 0.7
                // the pattern 8,4 gives 5.6 on and 2.8 off.
                path.StrokeDashArray = new DoubleCollection() { 8, 4 };
            }
            return path;
        }

        public void Patch(Point point)
        {
            x2 = point.X;
            y2 = point.Y;
        }
        
        public Size MaxSize { get; set; }

        public void Move(Shape shape, Point m1, Point m2, Point m3, Point m4, Point m5, Point m6)
        {
            // A shape that is not a Path is ignored, and its geometry stays unchanged.
            Path path = shape as Path;
            if (path != null)
            {
                // InvariantCulture keeps "." as the decimal separator, so Geometry.Parse reads the
                // path mini-language on any locale; each "M … L …" pair starts a new, unconnected
                // subpath.
                string s1 = string.Format(CultureInfo.InvariantCulture, "M {0},{1} L {2},{3}", m1.X, m1.Y, m2.X, m2.Y);
                string s2 = string.Format(CultureInfo.InvariantCulture, "M {0},{1} L {2},{3}", m3.X, m3.Y, m4.X, m4.Y);
                string s3 = string.Format(CultureInfo.InvariantCulture, "M {0},{1} L {2},{3}", m5.X, m5.Y, m6.X, m6.Y);
                string s = s1 + " " + s2 + " " + s3;
                path.Data = Geometry.Parse(s);
            }
        }
    }
}
