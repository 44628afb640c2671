// Stand-in for Telerik UI for WPF (not available here): only the types and members AlsaRix uses.
// RadRoutedEventArgs: the argument of RadTreeView.Checked and RadTreeViewItem.Click (ParaEdit).
using System.Windows;

namespace Telerik.Windows
{
    public class RadRoutedEventArgs : RoutedEventArgs
    {
        public RadRoutedEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source) { }
    }
}
