/*
 * Moves the system cursor through user32 SetCursorPos, rounding each coordinate with Math.Round,
 * which sends halves to even (10.5 to 10, 11.5 to 12).
 */
using System;
using System.Runtime.InteropServices;

namespace IxreTo.Chart
{
    /// <summary>
    /// 移动鼠标(屏幕坐标,设备像素)
    /// </summary>
    public static class MouseManager
    {
        [DllImport("user32.dll")]
        private static extern bool SetCursorPos(int x, int y);

        public static void SetCursor(double x, double y)
        {
            SetCursorPos((int)Math.Round(x), (int)Math.Round(y));
        }
    }
}
