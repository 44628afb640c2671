/*
 * Draws a ruler tool. Create stores the start point and returns an empty Path. Each Move draws the
 * straight line from that start to the pointer and moves the label boxes beside the pointer.
 * CreateTextList must have been called for any labels to follow, and their texts are not set here.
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
    /// 测距尺:起点到终点的连线,终点旁显示距离(K线数)、涨跌和涨幅
    /// </summary>
    public class TRuler : IThumb
    {
        public double value1, X1;
        double Y1;
        /// <summary>
        /// StartX is -1 until Create records the start point's x.
        /// </summary>
        public double StartX { get; private set; } = -1;
        const double UpOff = 15;
        public bool IsHitTest;

        public List<TextThumb> TextThumbList { get; set; }

        public void CreateTextList(int count = 3)
        {
            TextThumbList = new List<TextThumb>();
            for (int i = 0; i < count; i++)
            {
                TextThumbList.Add(new TextThumb());
            }
        }

        public Shape Create(Point point, bool dottedFlag = false)
        {
            X1 = point.X;
            Y1 = point.Y;
            StartX = point.X;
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

        public void Move(Shape shape, Point point)
        {
            Path path = shape as Path;
            if (path != null)
            {
                path.Data = Geometry.Parse(string.Format(CultureInfo.InvariantCulture, "M {0},{1} L {2},{3}", X1, Y1, point.X, point.Y));
            }
            if (TextThumbList != null)
            {
                for (int i = 0; i < TextThumbList.Count; i++)
                {
                    Canvas.SetLeft(TextThumbList[i], point.X + 5);
                    // Labels stack upward and end UpOff above the pointer: with three labels, the
                    // offsets are -45, -30 and -15, each placed 5 to the right of the pointer.
                    Canvas.SetTop(TextThumbList[i], point.Y + UpOff * (i - TextThumbList.Count));
                }
            }
        }
    }
}
