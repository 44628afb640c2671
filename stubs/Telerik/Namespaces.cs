// Stand-in for Telerik UI for WPF (not available here): namespaces that AlsaRix files only import
// (`using` lines whose names are never used), so that those files compile unchanged. A namespace exists
// only while a type is declared in it; internal placeholders give no public API.
namespace Telerik.Windows.Controls.Input { internal static class NamespacePlaceholder { } }                 // ThumbChart, ChartView (chart)
namespace Telerik.Windows.Controls.Primitives { internal static class NamespacePlaceholder { } }            // DealView
namespace Telerik.Windows.Controls.Navigation { internal static class NamespacePlaceholder { } }            // CustomMessageBox
namespace Telerik.Windows.Controls.TransitionEffects { internal static class NamespacePlaceholder { } }     // CustomMessageBox
namespace Telerik.Windows.Data { internal static class NamespacePlaceholder { } }                           // ChartView (chart)
namespace Telerik.Windows.Media.Imaging { internal static class NamespacePlaceholder { } }                  // ChartView (chart)
namespace Telerik.Windows.Documents.Spreadsheet.Expressions.Functions { internal static class NamespacePlaceholder { } } // ChartView (chart)
namespace Telerik.Windows.Controls.ChartView { internal static class NamespacePlaceholder { } }            // GlobalCache
