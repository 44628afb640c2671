/*
 * Static wrappers that show CustomMessageBox as a modal dialog centred on a parent window, with
 * one method per kind of message. Warn, Error, Info and Succeed show a single OK button and return
 * nothing. OKOrCancel and YesOrNo show a Question icon with two buttons and return true only when
 * ShowDialog returns true, which CustomMessageBox sets for OK or Yes.
 */
using System.Windows;
using PublicClient.UI;

public static class MessageBoxHelper
{
    public static void Warn(string title, string content, Window parent)
    {
        // Owner is set in the initializer, before ShowDialog, so that CenterOwner can place the
        // box over parent and keep it above that window.
        var ctrl = new CustomMessageBox(title, content, MessageBoxButton.OK, CustomMessageBox.MessageBoxImage.Warn)
        {
            Owner = parent,
            WindowStartupLocation = WindowStartupLocation.CenterOwner
        };

        ctrl.ShowDialog();
    }

    public static void Error(string title, string content, Window parent)
    {
        var ctrl = new CustomMessageBox(title, content, MessageBoxButton.OK, CustomMessageBox.MessageBoxImage.Error)
        {
            Owner = parent,
            WindowStartupLocation = WindowStartupLocation.CenterOwner
        };

        ctrl.ShowDialog();
    }

    public static void Info(string title, string content, Window parent)
    {
        var ctrl = new CustomMessageBox(title, content, MessageBoxButton.OK, CustomMessageBox.MessageBoxImage.Information)
        {
            Owner = parent,
            WindowStartupLocation = WindowStartupLocation.CenterOwner
        };

        ctrl.ShowDialog();
    }

    public static void Succeed(string title, string content, Window parent)
    {
        var ctrl = new CustomMessageBox(title, content, MessageBoxButton.OK, CustomMessageBox.MessageBoxImage.Succeed)
        {
            Owner = parent,
            WindowStartupLocation = WindowStartupLocation.CenterOwner
        };

        ctrl.ShowDialog();
    }

    public static bool OKOrCancel(string title, string content, Window parent)
    {
        var ctrl = new CustomMessageBox(title, content, MessageBoxButton.OKCancel, CustomMessageBox.MessageBoxImage.Question)
        {
            Owner = parent,
            WindowStartupLocation = WindowStartupLocation.CenterOwner
        };

        // ShowDialog returns a nullable bool, and comparing it with true turns Cancel, a close
        // through the title button and a null result all into false.
        return ctrl.ShowDialog() == true;
    }

    public static bool YesOrNo(string title, string content, Window parent)
    {
        var ctrl = new CustomMessageBox(title, content, MessageBoxButton.YesNo, CustomMessageBox.MessageBoxImage.Question)
        {
            Owner = parent,
            WindowStartupLocation = WindowStartupLocation.CenterOwner
        };

        return ctrl.ShowDialog() == true;
    }
}
