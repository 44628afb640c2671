/*
 * Draws horizontal retracement levels between two vertical positions and places text labels beside
 * them. Create stores the first Y and draws one full-width line there. Move(shape, point) takes
 * the pointer Y as the second Y and draws seven full-width lines at fractions 0, 0.191, 0.382,
 * 0.5, 0.618, 0.809 and 1 of the span. MoveDraw places labels from the y1 and y2 left by the last
 * Move, so it must follow Move, and CreateTextList must have built the labels first.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using IxreTo.Chart;

namespace IxreTo.Thumb
{
    public class TGolden : IThumb
    {
        public double value1, x1, y1, x2, y2, x3, y3;
        public double StartX { get; private set; } = -1;
        public Size MaxSize { get; set; }
        public static readonly double UpOff = 15;
        public static readonly double LeftOff = 120;
        public bool IsHitTest;

        public List<TextThumb> TextThumbList { get; set; }

        public static int MinX { get; } = 20;

        /// <summary>
        /// Only entries 5 to 9 get ratio text; entries 0 to 4 keep the text a new TextThumb starts
        /// with. MoveDraw reads indices 0 to 9, so count must be at least ten.
        /// </summary>
        public void  CreateTextList(int count=10)
        {
            // Each call replaces the list, so labels built by an earlier call are no longer
            // reachable through this property.
            TextThumbList = new List<TextThumb>();
            for (int i = 0; i < count; i++)
            {
                TextThumb textThumb = new TextThumb();
                textThumb.textMsg.TextAlignment = TextAlignment.Right;
                if (i == 5)
                    textThumb.textMsg.Text = "0.191";
                if (i == 6)
                    textThumb.textMsg.Text = "0.382";
                if (i == 7)
                    textThumb.textMsg.Text = "0.500";
                if (i == 8)
                    textThumb.textMsg.Text = "0.618";
                if (i == 9)
                    textThumb.textMsg.Text = "0.809";
                TextThumbList.Add(textThumb);
            }
        }


        public Shape Create(Point point, bool dottedFlag = false)
        {
            y1 = point.Y;
            Path path = new Path()
            {
                StrokeThickness = IsHitTest ? 20 : 0.7,
                Stroke = new SolidColorBrush(IsHitTest ? Colors.Transparent : Colors.White),
            };
            if (dottedFlag)
            {
                path.StrokeDashArray = new DoubleCollection() { 8, 4 };
            }
            // The initial line covers the full width at the pressed Y, from x 0 to MaxSize.Width.
            path.Data = Geometry.Parse(string.Format(CultureInfo.InvariantCulture, "M {0},{1} L {2},{3}", 0, point.Y, MaxSize.Width, point.Y));
            return path;
        }

        /// <summary>
        /// Builds, for each i from 0 while i &lt; count, a full-width horizontal line at point.Y
        /// and a full-height vertical line at point.X + offset * i. Example: point.X 100, offset 50
        /// and count 3 give verticals at 100, 150 and 200, and the same horizontal line is emitted
        /// on every pass. A count of 0 or less leaves the geometry string empty.
        /// </summary>
        public void Move(Shape shape, Point point, double offset, double count)
        {
            Path path = shape as Path;
            if (path != null)
            {
                string num = "";
                for (int i = 0; i < count; i++)
                {
                    num += string.Format(CultureInfo.InvariantCulture, "M {0},{1} L {2},{3}", 0, point.Y, MaxSize.Width, point.Y);
                    num += string.Format(CultureInfo.InvariantCulture, "M {0} , {1} L {2} , {3} ", point.X + offset * i, 0, point.X + offset * i, MaxSize.Height);
                }

                path.Data = Geometry.Parse(num);
            }
        }

        public void Move(Shape shape, Point point)
        {
            Path path = shape as Path;
            if (path != null)
            {
                // y2 is kept because MoveDraw reuses it to place the labels.
                y2 = point.Y;
                // The span is signed, so dragging upward makes a negative and the levels run up
                // from y1. Example: y1 100 and pointer Y 300 give a = 200, with lines at 100,
                // 138.2, 176.4, 200, 223.6, 261.8 and 300.
                double a = y2 - y1;
                string snum = "";
                double x;
                // 0.0f, 0.5f and 1.0f are floats but hold those values exactly, so the result
                // matches a double factor.
                x = y1 + a * 0.0f;
                snum += string.Format(CultureInfo.InvariantCulture, "M {0},{1} L {2},{3}", 0, x, MaxSize.Width, x);
                x = y1 + a * 0.191;
                snum += string.Format(CultureInfo.InvariantCulture, "M {0},{1} L {2},{3}", 0, x, MaxSize.Width, x);
               
                x = y1 + a * 0.382;
                snum += string.Format(CultureInfo.InvariantCulture, "M {0},{1} L {2},{3}", 0, x, MaxSize.Width, x);
                x = y1 + a * 0.5f;
                snum += string.Format(CultureInfo.InvariantCulture, "M {0},{1} L {2},{3}", 0, x, MaxSize.Width, x);
               
                x = y1 + a * 0.618;
                snum += string.Format(CultureInfo.InvariantCulture, "M {0},{1} L {2},{3}", 0, x, MaxSize.Width, x);
              
                x = y1 + a * 0.809;
                snum += string.Format(CultureInfo.InvariantCulture, "M {0},{1} L {2},{3}", 0, x, MaxSize.Width, x);
                x = y1 + a * 1.0f;
                snum += string.Format(CultureInfo.InvariantCulture, "M {0},{1} L {2},{3}", 0, x, MaxSize.Width, x);
                path.Data = Geometry.Parse(snum);
            }
        }

        public void  MoveDraw(Shape shape, Point point)
        {
            double a = y2 - y1;
            // Labels sit LeftOff (120) to the left of the right edge, and entries 0 to 4 are
            // raised UpOff (15) above their levels.
            Canvas.SetLeft(TextThumbList[0], MaxSize.Width - LeftOff);
            Canvas.SetTop(TextThumbList[0], y1 + a * 0.191 - UpOff);

            Canvas.SetLeft(TextThumbList[1], MaxSize.Width - LeftOff);
            Canvas.SetTop(TextThumbList[1], y1 + a * 0.382 - UpOff);

            Canvas.SetLeft(TextThumbList[2], MaxSize.Width - LeftOff);
            Canvas.SetTop(TextThumbList[2], y1 + a * 0.5f - UpOff);

            Canvas.SetLeft(TextThumbList[3], MaxSize.Width - LeftOff);
            Canvas.SetTop(TextThumbList[3], y1 + a * 0.618 - UpOff);

            Canvas.SetLeft(TextThumbList[4], MaxSize.Width - LeftOff);
            Canvas.SetTop(TextThumbList[4], y1 + a * 0.809 - UpOff);

            // Entries 5 to 9 sit exactly on the levels and carry the ratio text set in
            // CreateTextList; the 0 and 1 levels get no label.
            Canvas.SetLeft(TextThumbList[5], MaxSize.Width - LeftOff);
            Canvas.SetTop(TextThumbList[5], y1 + a * 0.191);

            Canvas.SetLeft(TextThumbList[6], MaxSize.Width - LeftOff);
            Canvas.SetTop(TextThumbList[6], y1 + a * 0.382);

            Canvas.SetLeft(TextThumbList[7], MaxSize.Width - LeftOff);
            Canvas.SetTop(TextThumbList[7], y1 + a * 0.5f);

            Canvas.SetLeft(TextThumbList[8], MaxSize.Width - LeftOff);
            Canvas.SetTop(TextThumbList[8], y1 + a * 0.618);

            Canvas.SetLeft(TextThumbList[9], MaxSize.Width - LeftOff);
            Canvas.SetTop(TextThumbList[9], y1 + a * 0.809);
        }
    }
}
