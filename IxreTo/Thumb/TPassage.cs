/*
 * Draws a channel of three parallel lines: a base line, a line through the pointer, and a mirror
 * of that line on the other side of the base, at the same distance. The stages match TParallel.
 * Before Patch, Move draws only the line through the start and the pointer. After Patch, the base
 * through the start and the patched point is fixed, and Move draws all three lines.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Globalization;

namespace IxreTo.Thumb
{
    public class TPassage : IThumb
    {
        public bool IsHitTest;
        double x1, y1, x2, y2;

        public Shape Create(Point point, bool dottedFlag = false)
        {
            x1 = point.X;
            y1 = point.Y;
            x2 = 0;
            y2 = 0;
            return new Path()
            {
                StrokeThickness = IsHitTest ? 20 : 0.7,
                Stroke = new SolidColorBrush(IsHitTest ? Colors.Transparent : Colors.White),
            };
        }

        public void Patch(Point point)
        {
            x2 = point.X;
            y2 = point.Y;
        }


        public Size MaxSize { get; set; }

        public void  Move(Shape shape, Point point)
        {
            Path path = shape as Path;
            if (path != null)
            {
                // A patched second point of exactly (0,0) keeps this single-line stage.
                if (x2 == 0 && y2 == 0)
                {
                    double a = point.Y - y1;
                    double m = x1 - point.X;
                    double n = point.X * y1 - x1 * point.Y;
                    double startY = m == 0 ? 0 : (0 - n) / m;
                    double endX = MaxSize.Width;
                    double endY = m == 0 ? 0 : (0 - n - a * endX) / m;
                    string s = m == 0 ? string.Format(CultureInfo.InvariantCulture, "M {0},0 L {1},{2}", x1, x1, MaxSize.Height) : string.Format(CultureInfo.InvariantCulture, "M 0,{0} L {1},{2}", startY, endX, endY);
                    path.Data = Geometry.Parse(s);
                }
                else
                {
                    double a = y2 - y1;
                    double m = x1 - x2;
                    double n = x2 * y1 - x1 * y2;
                    double lx1 = m == 0 ? 0 : (0 - n) / m;
                    double lx2 = MaxSize.Width;
                    double minMaxY = m == 0 ? 0 : (0 - n - a * lx2) / m;
                    // For a horizontal base, minMaxY equals y1, so the third line sits at 2*y1 -
                    // point.Y; a pointer Y of 130 over a base at 100 puts it at 70.
                    if (a == 0)
                    {
                        path.Data = Geometry.Parse(string.Format(CultureInfo.InvariantCulture, "M 0,{0} L {1},{2} M 0,{3} L {4},{5} M 0,{6} L {7},{8}",
                                                                 lx1, lx2, minMaxY, point.Y, MaxSize.Width, point.Y,
                                                                 2 * minMaxY - point.Y, MaxSize.Width, 2 * minMaxY - point.Y));
                    }
                    else if (m == 0)
                    {
                        // For a vertical base, the mirror line is at 2*x1 - point.X, the same
                        // distance from x1 as the pointer but on the other side.
                        path.Data = Geometry.Parse(string.Format(CultureInfo.InvariantCulture, "M {0},0  L {1},{2} M {3},0 L {4},{5} M {6},0  L {7},{8}",
                                                      x1, x1, MaxSize.Height, point.X, point.X, MaxSize.Height,
                                                      2 * x1 - point.X, 2 * x1 - point.X, MaxSize.Height));
                    }
                    else
                    {
                        // oldK is the base slope, and m is reused as the pointer line's intercept
                        // b. The third line's ends are the second line's ends reflected vertically
                        // through the base: 2*lx1 - b at x 0 and 2*minMaxY - (width*k + b) at the
                        // right edge. Example: base (100,100)-(200,150), width 1000 and pointer
                        // (300,100) put the base at 50 to 550, the second line at -50 to 450 and
                        // the third at 150 to 650.
                        double oldK = -a / m;//原線的k
                        m = point.Y - oldK * point.X;//新線的n
                        path.Data = Geometry.Parse(string.Format(CultureInfo.InvariantCulture, "M 0,{0} L {1},{2} M 0,{3} L {4},{5} M 0,{6} L {7},{8}", lx1, lx2,
                                                                 minMaxY, m, MaxSize.Width, MaxSize.Width * oldK + m,
                                                                 2 * lx1 - m, MaxSize.Width, 2 * minMaxY - (MaxSize.Width * oldK + m)));
                    }
                }
            }
        }
    }
}
