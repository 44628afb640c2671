/*
 * Confirm, cancel and apply codes, plus an interface that receives them with routed event
 * arguments.
 */
using System.Windows;

namespace PublicClient.UI
{
    public enum EnumCommonUIEvents
    {
        Confirm,
        Cancel,
        Apply
    }

    public interface ICommonUIEvent
    {
        void TriggerEvent(EnumCommonUIEvents eventCode, object sender, RoutedEventArgs e);
    }
}
