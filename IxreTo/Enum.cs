namespace IxreTo
{
    /// <summary>
    /// Members are numbered by position from 0, so None is the default value; inserting or
    /// reordering members shifts the value of every later one.
    /// </summary>
    public enum LineMode
    {
        None, //普通模式
        Line, //趋势线
        Radial, //射线
        Segment, //线段
        Horizontal, //水平线
        Vertical, //垂直线
        Polyline, //折线
        Rectangle, //矩形
        Parallel, //平行线
        Golden, //黄金分割
        Ratio, //比率线
        Up, //上涨标记
        Down, //下跌标记
        Eraser, //橡皮擦
        Ruler, //标尺
        Show, //显示画图
        Hide, //隐藏画图
        Delete, // 删除画线
        Passage, //通道
        CycleLine, //周期线
        Fibonacci, //斐波那契线
        UpAngle,//上涨三角
        DowAngle,//下跌三角
        Wave,//浪型标记
        Resistance,//支撑阻力线
        GanLine,//江恩画线
        Cycle,//圆圈
        Flyback,//回调线
        PlaceOrder,//下单线
        Arc,//弧线
        Semicircle//半圆
    }
}
