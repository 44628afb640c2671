/*
 * Draws a horizontal order line with one text box that follows it. The constructor creates the
 * single TextBoxThumb that Move positions. Create draws the line from the left edge to the pressed
 * X, and Move shifts both the line and the text box to the pointer's Y.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using IxreTo.Chart;

namespace IxreTo.Thumb
{
    public class TPlaceOrder : IThumb
    {
        public bool IsHitTest;

        public List<TextBoxThumb> TextThumbList { get; set; }

        public TPlaceOrder()
        {
            TextThumbList = new List<TextBoxThumb>();
            TextBoxThumb textThumb = new TextBoxThumb();
            TextThumbList.Add(textThumb);
        }

        public Shape Create(Point point, bool dottedFlag = false)
        {
            return new Line()
            {
                X1 = 0,
                Y1 = point.Y,
                X2 = point.X,
                Y2 = point.Y,
                StrokeThickness = IsHitTest ? 20 : 1,
                Stroke = new SolidColorBrush(IsHitTest ? Colors.Transparent : Colors.White),
            };
        }

        public void Move(Shape shape, Point point)
        {
            Line line = shape as Line;
            if (line != null)
            {
                line.Y1 = point.Y;
                line.Y2 = point.Y;
            }

            // The text box moves even when the shape is not a Line, and it sits at the left edge,
            // 16 units above the pointer. TextThumbList must keep at least one entry, since index
            // 0 is read.
            Canvas.SetLeft(TextThumbList[0], 0);
            Canvas.SetTop(TextThumbList[0], point.Y - 16);   
        }
    }
}
