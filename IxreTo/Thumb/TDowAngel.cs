/*
 * Minimal tool whose Create returns a Line anchored at the click, and whose Move does nothing, so
 * the line's end point stays at the Line default of (0,0).
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace IxreTo.Thumb
{
    public class TDowAngel : IThumb
    {
        /// <summary>
        /// Selects a 20-unit transparent stroke for hit testing instead of a thin white one.
        /// </summary>
        public bool IsHitTest;
        public System.Windows.Shapes.Shape Create(Point point,bool dottedFlag = false)
        {
            return new System.Windows.Shapes.Line()
            {
                X1 = point.X,
                Y1 = point.Y,
                StrokeThickness = IsHitTest?20:0.7,
                Stroke=new SolidColorBrush(IsHitTest?Colors.Transparent:Colors.White),
                
            };
        }

        public Size MaxSize { get; set; }

        public void Move(System.Windows.Shapes.Shape shape, Point point)
        {
        }
    }
}
