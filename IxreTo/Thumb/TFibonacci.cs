/*
 * Draws full-height vertical lines at Fibonacci multiples of a unit width, measured from a start
 * x. The two-argument Create and Patch record the first and base points in the same way as the
 * cycle tool. The three-argument Create builds the whole Fibonacci path in one call, using F2 for
 * terms 1 through 17. The Move overloads only redraw evenly spaced lines or shift a Line's x, so
 * Fibonacci spacing comes only from the perwidth Create.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace IxreTo.Thumb
{
    public class TFibonacci : IThumb
    {
        public static int MinX { get; } = 20;
        public double x1;//第一条竖线的X值
        public double x2;//基础线的X值
        public double y1;
        public double y2;
        public double x3;
        public double y3;
        public bool IsHitTest;

        public double StartX { get; private set; } = -1;

        /// <summary>
        /// 绘图中最大尺寸 
        /// 提供是为了画上下竖线
        /// </summary>
        public Size MaxSize { get; set; }

        public System.Windows.Shapes.Shape Create(Point point, bool dottedFlag = false)
        {
            // x1 is taken only before Patch has set x2; a base x of exactly 0 lets it be replaced
            // again.
            if (x2 == 0)
            {
                x1 = point.X;
            }
            var item = new Path()
            {
                StrokeThickness = IsHitTest ? 20 : 0.7,
                Stroke = new SolidColorBrush(IsHitTest ? Colors.Transparent : Colors.White)
            };
            if (dottedFlag)
            {
                item.StrokeDashArray = new DoubleCollection() { 8, 4 };
            }

            item.Data = Geometry.Parse(System.FormattableString.Invariant($"M {point.X},{0} L {point.X},{MaxSize.Height}"));
            return item;
        }

        /// <summary>
        /// Unlike the other Create, this overload leaves x1 untouched and draws no line at point.X
        /// itself.
        /// </summary>
        public System.Windows.Shapes.Shape Create(Point point, double perwidth, bool dottedFlag = false)
        {
            var item = new Path()
            {
                StrokeThickness = IsHitTest ? 20 : 0.7,
                Stroke = new SolidColorBrush(IsHitTest ? Colors.Transparent : Colors.White)
            };
            if (dottedFlag)
            {
                item.StrokeDashArray = new DoubleCollection() { 8, 4 };
            }
            if (item != null)
            {
                var shpath = item;

                string str = $"";
                int feinum = 0;
                // Indices 1 to 17 give 1, 1, 2, 3, 5, … 1597. Because the first two terms are
                // equal, the first two lines overlap. With point.X 50 and perwidth 10, lines fall
                // at 60, 60, 70, 80, 100, and so on, out to 16020.
                for (int i = 1; i < 18; i++)
                {
                    feinum = F2(i);
                    str += System.FormattableString.Invariant($"M {point.X + feinum * perwidth } , {0} L {point.X + feinum * perwidth } , {MaxSize.Height} ");
                }

                shpath.Data = Geometry.Parse(str);
            }

            return item;

        }

        public void Patch(Point point)
        {
            x2 = point.X;
            y2 = point.Y;
        }

        public void Move(System.Windows.Shapes.Shape shape, Point point, double offset, double count)
        {
            var item = shape as Path;
            if (item != null)
            {
                string str = $"";
                // Even spacing only: count lines offset apart from the pointer x, with fractional
                // counts rounding up.
                for (int i = 0; i < count; i++)
                {
                    str += System.FormattableString.Invariant($"M {point.X + offset * i } , {0} L {point.X + offset * i } , {MaxSize.Height} ");
                }

                item.Data = Geometry.Parse(str);
            }
        }

        public void Move(System.Windows.Shapes.Shape shape, Point point)
        {
            // A Path fails this cast and is ignored; only a Line has its x moved.
            var item = shape as System.Windows.Shapes.Line;
            if (item != null)
            {
                item.X1 = point.X;
                item.X2 = point.X;
            }
        }

        /// <summary>
        /// Iterative Fibonacci: one holds the latest term and two the term before it. For number 5
        /// the loop runs for i = 3 to 5 and produces 2, 3, 5. Any number below 3, including 0 or a
        /// negative, returns 1. Past the 46th term the value would overflow int, but callers here
        /// go up to 17 only.
        /// </summary>
        private int F2(int number)
        {
            int one = 1;
            int two = 1;
            if (number == 1 || number == 2)
            {
                return 1;
            }
            else
            {
                for (int i = 3; i <= number; i++)
                {

                    int num = one + two;
                    two = one;
                    one = num;
                }
            }
            return one;
        }

    }
}
