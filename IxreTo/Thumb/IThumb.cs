/*
 * Contract for drawing shapes: create one at a point, then move it.
 */
using IxreTo.Chart;
using System.Windows;
using System.Windows.Shapes;

namespace IxreTo.Thumb
{
    public interface IThumb
    {
        // 创建图形
        Shape Create(Point point, bool dottedFlag = false);
        // 移动图形
        void Move(Shape shape, Point point);
    }
}
