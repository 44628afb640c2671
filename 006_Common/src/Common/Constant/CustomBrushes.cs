using System.Windows.Media;

namespace Common.Constant
{
    /// <summary>
    /// 画刷
    /// </summary>
    public static class CustomBrushes
    {
        /// <summary>
        /// 红色
        /// </summary>
        public static readonly SolidColorBrush RED_BRUSH = new SolidColorBrush(Color.FromArgb(255, 255, 85, 85));
        /// <summary>
        /// 绿色
        /// </summary>
        public static readonly SolidColorBrush GREEN_BRUSH = new SolidColorBrush(Color.FromArgb(255, 85, 255, 85));
        /// <summary>
        /// 蓝色
        /// </summary>
        public static readonly SolidColorBrush BLUE_BRUSH = new SolidColorBrush(Color.FromArgb(255, 0, 170, 255));
        
        /// <summary>
        ///深绿色
        /// </summary>
        public static readonly SolidColorBrush DARK_GREEN_BRUSH = new SolidColorBrush(Color.FromArgb(255, 46, 139, 87));
    }
}
