/*
 * Four shared WPF brushes, each fully opaque (alpha 0xFF) with fixed RGB values. Readonly fixes
 * only the field references; the brushes are not frozen here, so their Color can still be changed
 * through them.
 */
using System.Windows.Media;

namespace Common.Constant
{
    /// <summary>
    /// 自定义画刷
    /// </summary>
    public static class CustomBrushes
    {
        public static readonly SolidColorBrush RED_BRUSH = new SolidColorBrush(Color.FromArgb(0xFF, 255, 85, 85));

        public static readonly SolidColorBrush GREEN_BRUSH = new SolidColorBrush(Color.FromArgb(0xFF, 85, 255, 85));

        public static readonly SolidColorBrush BLUE_BRUSH = new SolidColorBrush(Color.FromArgb(0xFF, 0, 170, 255));

        public static readonly SolidColorBrush DARK_GREEN_BRUSH = new SolidColorBrush(Color.FromArgb(0xFF, 46, 139, 87));
    }
}
