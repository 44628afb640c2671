/*
 * Declares two attached properties for K-line charts, with the static Get/Set pairs XAML needs to
 * set them. CanMove defaults to false and ChartGroup defaults to null, so a chart with nothing set
 * cannot move and has no group.
 */
using System.Windows;

namespace IxreTo.AlsaRix.Core
{
    /// <summary>
    /// K线图的输入设置:图能否拖动,图属于哪一组
    /// </summary>
    public static class BindingToInputBehavior
    {
        public static readonly DependencyProperty CanMoveProperty =
            DependencyProperty.RegisterAttached("CanMove", typeof(bool), typeof(BindingToInputBehavior), new PropertyMetadata(false));

        public static bool GetCanMove(DependencyObject obj)
        {
            return (bool)obj.GetValue(CanMoveProperty);
        }

        public static void SetCanMove(DependencyObject obj, bool value)
        {
            obj.SetValue(CanMoveProperty, value);
        }

        public static readonly DependencyProperty ChartGroupProperty =
            DependencyProperty.RegisterAttached("ChartGroup", typeof(string), typeof(BindingToInputBehavior), new PropertyMetadata(null));

        public static string GetChartGroup(DependencyObject obj)
        {
            return (string)obj.GetValue(ChartGroupProperty);
        }

        public static void SetChartGroup(DependencyObject obj, string value)
        {
            obj.SetValue(ChartGroupProperty, value);
        }
    }
}
