/*
 * Keeps the tool list selection and GlobalCache.CurrentLineMode in sync in both directions.
 * Picking a tool writes the mode, and the static mode-changed event moves the selection. The
 * window subscribes in its constructor and unsubscribes on close.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using IxreTo.AlsaRix.Core;

namespace IxreTo.AlsaRix.Dialog
{
    /// <summary>
    /// 画线工具窗口:选中的工具成为当前画线方式(工具栏随之切换图表的画线模式)
    /// </summary>
    public partial class LineDrawing : Window
    {
        public LineDrawing()
        {
            InitializeComponent();
            toolList.ItemsSource = GlobalCache.LineDrawingTool;
            LineModeChanged(GlobalCache.CurrentLineMode);
            GlobalCache.OnLineModeChanged += LineModeChanged;
        }

        /// <summary>
        /// 跟随当前画线方式(画完后图表将其重置为None,同一工具可再次选中)
        /// </summary>
        private void LineModeChanged(LineMode mode)
        {
            // If no tool has that mode, FindIndex returns -1 and the list is left with nothing
            // selected.
            toolList.SelectedIndex = GlobalCache.LineDrawingTool.FindIndex(s => s.Mode == mode);
        }

        private void ToolList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var item = toolList.SelectedItem as LineItem;
            // The comparison stops a selection set by LineModeChanged from writing the same mode
            // back.
            if (item != null && item.Mode != GlobalCache.CurrentLineMode)
            {
                GlobalCache.CurrentLineMode = item.Mode;
            }
        }

        private void LineDrawing_Closed(object sender, EventArgs e)
        {
            GlobalCache.LineDrawingShowFlag = false;
            // The event is static, so without removing the handler a closed window would keep
            // receiving mode changes.
            GlobalCache.OnLineModeChanged -= LineModeChanged;
        }
    }
}
