/*
 * Draws an interactive three-point wave tool on a canvas. Create fixes the first point and returns
 * an empty path, and Move redraws that path as the pointer moves. Each Patch call fixes another
 * point: the first call stores the second point and later calls store the third. Once two points
 * are fixed, Move draws both legs plus short marks at fixed multiples of the first leg's vertical
 * span, measured from the third point, and moves the matching labels in TextThumbList. A second
 * point of exactly (0,0) is treated as not yet set.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using System.Windows.Shapes;

namespace IxreTo.Thumb
{
    // 波段
    public class TWave : IThumb
    {

        /// <summary>
        /// The three defining points, kept between calls; x2 and y2 both at zero mean the second
        /// point has not been fixed.
        /// </summary>
        private double x1;
        private double y1;
        private double x2;
        private double y2;
        private double x3;
        private double y3;
        /// <summary>
        /// Offsets for the labels: each label sits UpOff above its point, and the first label also
        /// sits LeftOff to the right of its point.
        /// </summary>
        public static readonly double UpOff = 15;
        public static readonly double LeftOff = 10;
        public System.Windows.Size MaxSize //图表区域面积
        {
            get; set;
        }
        /// <summary>
        /// When true, the path becomes a 20-wide transparent stroke that acts as an invisible hit
        /// area, instead of a thin visible line.
        /// </summary>
        public bool IsHitTest; //Shape 是否可以接收击中测试
        /// <summary>
        /// Leaves the label list empty. CreateTextList must run before Create, which reads index 0,
        /// and the general case of Move reads indexes up to 8, so a count below 9 makes it throw.
        /// </summary>
        public TWave()
        {
            TextThumbList = new List<Chart.TextThumb>();
        }
        public void CreateTextList(int count = 9)
        {
            TextThumbList = new List<Chart.TextThumb>();
            for (int i = 0; i < count; i++)
            {
                var text = new Chart.TextThumb();
                TextThumbList.Add(text);
            }
        }
        public List<Chart.TextThumb> TextThumbList { get; set; }

        public int DrawStep { get; set; }
        /// <summary>
        /// Resets every point so a reused instance starts over. Setting x2 and y2 to zero sends
        /// later Move calls down the one-line preview until Patch records a second point.
        /// </summary>
        public Shape Create(Point point, bool dottedFlag = false)
        {
            x1 = y1 = x2 = y2 = x3 = y3 = 0;
            x1 = point.X;
            y1 = point.Y;
            x2 = 0;
            y2 = 0;
            Canvas.SetTop(TextThumbList[0], y1 - UpOff);
            Canvas.SetLeft(TextThumbList[0], x1 + LeftOff);
            return new Path()
            {
                StrokeThickness = IsHitTest ? 20 : 0.7,
                Stroke = new SolidColorBrush(IsHitTest ? Colors.Transparent : Colors.White)
            };
        }

        /// <summary>
        /// The first call after Create stores the second point and moves its label. Every later
        /// call overwrites the third point, which Move also updates, and sets DrawStep to 3.
        /// </summary>
        public void Patch(Point point)
        {
            if (x2 == 0 && y2 == 0)
            {
                DrawStep = 2;
                Canvas.SetLeft(TextThumbList[1], point.X);
                Canvas.SetTop(TextThumbList[1], point.Y - UpOff);
                x2 = point.X;
                y2 = point.Y;
                return;
            }
            DrawStep = 3;
            x3 = point.X;
            y3 = point.Y;
        }

        public void Move(Shape shape, Point point)
        {
            Path path = shape as Path;
            if (path != null)
            {
                // Only the first point is fixed, so Move previews a straight line from that point
                // to the pointer.
                if (x2 == 0 && y2 == 0)
                {
                    //描绘
                    string data = string.Format(CultureInfo.InvariantCulture, "M {0},{1} L {2},{3}", new object[]
                    {
                        x1,
                        y1,
                        point.X,
                        point.Y
                    });
                    path.Data = Geometry.Parse(data);
                    return;
                }
                else
                {
                    x3 = point.X;
                    y3 = point.Y;
                    //算出当前所在线点坐标
                    double m = y2 - y1;
                    double k = x1 - x2;
                    //线延伸出去的点
                    double n = x2 * y1 - x1 * y2;
                    double f = k == 0 ? 0 : (0 - n) / k; //形如y = a x +b中的b  即y轴截距 
                    double t = k == 0 ? 0 : (0 - n - m * MaxSize.Width) / k;
                    // Horizontal first leg: draws the leg across the full width, a horizontal line
                    // at the pointer, and that line's mirror about the leg. With y1 = y2 = 100 and
                    // a pointer y of 130, the lines sit at 100, 130 and 70. If both points
                    // coincide, this branch runs with f and t at 0. The labels are not moved here.
                    if (m == 0)
                    {
                        path.Data = Geometry.Parse(string.Format(CultureInfo.InvariantCulture, "M 0,{0} L {1},{2} M 0,{3} L {4},{5} M 0,{6} L {7},{8}", new object[]
                        {
                             f,MaxSize.Width,t,
                             point.Y,MaxSize.Width,point.Y,
                             2*t-point.Y,MaxSize.Width,2*t-point.Y
                        }));
                        return;
                    }
                    else if (k == 0)
                    {
                        path.Data = Geometry.Parse(string.Format(CultureInfo.InvariantCulture, "M {0},0  L {1},{2} M {3},0 L {4},{5} M {6},0  L {7},{8}", new object[]
                        {
                            x1,x1,MaxSize.Height,
                            point.X,point.X,MaxSize.Height,
                            2*x1-point.X,2*x1-point.X,MaxSize.Height
                        }));
                        return;
                    }
                    else
                    {
                        // Each level is y3 + m·ratio for the ratios 0, 0.382, 0.618, 1, 1.382,
                        // 1.618 and 2. Each is drawn as a 20-wide tick centred on x3, with the
                        // label at index 2 to 8 placed UpOff above it. With y1 = 200, y2 = 100 (m
                        // = −100) and y3 = 150, the levels are 150, 111.8, 88.2, 50, 11.8, −11.8
                        // and −50.
                        double extend_line = m * 0 + y3;
                        var line1Cord = string.Format(CultureInfo.InvariantCulture, "M {0} {1} L {2} {3}", new object[]
                        {
                                x3 - 10,m*0.0 + y3,
                                x3 + 10,m*0+ y3
                        });
                        Canvas.SetLeft(TextThumbList[2], x3);
                        Canvas.SetTop(TextThumbList[2], extend_line - UpOff);

                        var extend_line0_382 = m * 0.382 + y3;
                        var line382Cord = string.Format(CultureInfo.InvariantCulture, "M {0} {1} L {2} {3}", new object[]
                        {
                                x3 - 10,m*0.382 + y3,
                                x3 + 10,m*0.382+ y3
                        });
                        Canvas.SetLeft(TextThumbList[3], x3);
                        Canvas.SetTop(TextThumbList[3], extend_line0_382 - UpOff);

                        var extend_line0_618 = m * 0.618 + y3;
                        var line618Cord = string.Format(CultureInfo.InvariantCulture, "M {0} {1} L {2} {3}", new object[]
                        {
                                x3 - 10,m*0.618 + y3,
                                x3 + 10,m*0.618+ y3
                        });
                        Canvas.SetLeft(TextThumbList[4], x3);
                        Canvas.SetTop(TextThumbList[4], extend_line0_618 - UpOff);

                        var extend_line1 = m * 1 + y3;
                        var line1Cord1 = string.Format(CultureInfo.InvariantCulture, "M {0} {1} L {2} {3}", new object[]
                        {
                                x3 - 10,m*1 + y3,
                                x3 + 10,m*1+ y3
                        });
                        Canvas.SetLeft(TextThumbList[5], x3);
                        Canvas.SetTop(TextThumbList[5], extend_line1 - UpOff);

                        var extend_line1_382 = m * 1.382 + y3;
                        var startY_1382 = string.Format(CultureInfo.InvariantCulture, "M {0} {1} L {2} {3}", new object[]
                        {
                            x3-10,m*1.382 + y3,
                            x3+10,m*1.382+ y3
                        });
                        Canvas.SetLeft(TextThumbList[6], x3);
                        Canvas.SetTop(TextThumbList[6], extend_line1_382 - UpOff);

                        var extend_line1_618 = m * 1.618 + y3;
                        var startY_1618 = string.Format(CultureInfo.InvariantCulture, "M {0} {1} L {2} {3}", new object[]
                        {
                                x3-10,m*1.618 + y3,
                                x3+10,m*1.618+ y3
                        });
                        Canvas.SetLeft(TextThumbList[7], x3);
                        Canvas.SetTop(TextThumbList[7], extend_line1_618 - UpOff);

                        var extend_line2 = m * 2 + y3;
                        var startY_2 = string.Format(CultureInfo.InvariantCulture, "M {0} {1} L {2} {3}", new object[]
                        {
                                x3-10,m*2 + y3,
                                x3+10,m*2+ y3
                        });
                        Canvas.SetLeft(TextThumbList[8], x3);
                        Canvas.SetTop(TextThumbList[8], extend_line2 - UpOff);

                        // Combines both legs, a vertical line from the pointer down or up to the
                        // ratio-2 level, and the seven ticks into a single geometry.
                        var data1 = string.Format(CultureInfo.InvariantCulture, "M {0},{1} L {2},{3} M {4},{5} L {6},{7}  M  {8},{9}L {10},{11} {12} {13} {14} {15} {16} {17} {18}", new object[]
                        {
                            x1,
                            y1,
                            x2,
                            y2,
                            x2,
                            y2,
                            point.X,
                            point.Y,
                            point.X,
                            point.Y,
                            point.X,
                            extend_line2,
                            line1Cord ,
                            line382Cord ,
                            line618Cord ,
                            line1Cord1 ,
                            startY_1382 ,
                            startY_1618 ,
                            startY_2
                        });
                        path.Data = Geometry.Parse(data1);

                    }
                }
            }
        }
    }
}
