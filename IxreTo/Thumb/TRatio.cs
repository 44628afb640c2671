/*
 * Draws a ratio-line tool. Create records the start height and returns a full-width horizontal
 * Path. Move rebuilds that Path as five horizontal lines running from the start height to the
 * pointer height. MoveDraw then places the labels beside the three middle lines. MoveDraw reads y1
 * and y2 from the instance, so it must come after both Move and CreateTextList.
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
    /// <summary>
    /// 等比线:起点与终点价格之间 0、0.25、0.5、0.75、1 处的水平线
    /// </summary>
    public class TRatio : IThumb
    {
        public double value1;
        double y1, y2;
        public Size MaxSize { get; set; }
        /// <summary>
        /// UpOff lifts each price label above its line, and LeftOff is how far from the right edge
        /// the labels start.
        /// </summary>
        const double UpOff = 15;
        const double LeftOff = 120;
        public bool IsHitTest;

        static readonly double[] Ratios = { 0.25, 0.5, 0.75 };

        public List<TextThumb> TextThumbList { get; set; }

        /// <summary>
        /// 前一半为各线的价格,后一半为比率
        /// </summary>
        public void CreateTextList(int count = 6)
        {
            TextThumbList = new List<TextThumb>();
            for (int i = 0; i < count; i++)
            {
                TextThumb textThumb = new TextThumb();
                textThumb.textMsg.TextAlignment = TextAlignment.Right;
                // With the default count of 6, items 3, 4 and 5 get the texts 0.250, 0.500 and
                // 0.750, while the first three stay empty for prices.
                if (i >= count / 2 && i - count / 2 < Ratios.Length)
                    textThumb.textMsg.Text = Ratios[i - count / 2].ToString("0.000");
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
            path.Data = Geometry.Parse(string.Format(CultureInfo.InvariantCulture, "M {0},{1} L {2},{3}", 0, point.Y, MaxSize.Width, point.Y));
            return path;
        }

        public void Move(Shape shape, Point point)
        {
            Path path = shape as Path;
            if (path != null)
            {
                y2 = point.Y;
                // Each middle line sits at y1 + (y2 - y1) * ratio; for example, y1 = 100 and y2 =
                // 300 give lines at 100, 150, 200, 250 and 300.
                double a = y2 - y1;
                string snum = string.Format(CultureInfo.InvariantCulture, "M {0},{1} L {2},{3}", 0, y1, MaxSize.Width, y1);
                foreach (double ratio in Ratios)
                {
                    double y = y1 + a * ratio;
                    snum += string.Format(CultureInfo.InvariantCulture, "M {0},{1} L {2},{3}", 0, y, MaxSize.Width, y);
                }
                snum += string.Format(CultureInfo.InvariantCulture, "M {0},{1} L {2},{3}", 0, y2, MaxSize.Width, y2);
                path.Data = Geometry.Parse(snum);
            }
        }

        public void MoveDraw(Shape shape, Point point)
        {
            double a = y2 - y1;
            int half = TextThumbList.Count / 2;
            for (int i = 0; i < half && i < Ratios.Length; i++)
            {
                Canvas.SetLeft(TextThumbList[i], MaxSize.Width - LeftOff);
                // Each middle line's price label sits UpOff above the line and its ratio label
                // sits right on it; the lines at 0 and 1 get no labels here.
                Canvas.SetTop(TextThumbList[i], y1 + a * Ratios[i] - UpOff);

                Canvas.SetLeft(TextThumbList[half + i], MaxSize.Width - LeftOff);
                Canvas.SetTop(TextThumbList[half + i], y1 + a * Ratios[i]);
            }
        }
    }
}
