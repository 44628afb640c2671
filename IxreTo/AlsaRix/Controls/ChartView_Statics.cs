/*
 * Declares static members of the partial ChartView class: integer counters starting at zero, a
 * flag and a lock object, each shared by every instance rather than held per control.
 */
using IxreTo.Chart;
using IxreTo.AlsaRix.Dialog;
using Telerik.Windows.Controls.Input;
using System.Windows;
using CheckBox = System.Windows.Controls.CheckBox;
using System.Windows.Controls;
using Popup = System.Windows.Controls.Primitives.Popup;
using MessageBox = System.Windows.MessageBox;

namespace IxreTo.AlsaRix.Controls
{
    /// <summary>
    /// ChartView.xaml 的交互逻辑
    /// </summary>
    public partial class ChartView : UserControl
    {
        public static int DebugQuoteCount = 0;
        public static int DebugAllQuoteCount = 0;
        public static int CreateCount = 0;
        public static int DisposeCount = 0;
        public static int UnloadCount = 0;
        private static int Count;

        public static int a = 0;
        static bool X888Flag = false;
        /// <summary>
        /// One object for all instances, suited to serve as the monitor in lock statements.
        /// </summary>
        private static object myLock = new object();

    }
}
