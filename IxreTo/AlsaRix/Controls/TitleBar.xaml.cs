/*
 * Drives the main window's title bar: it shows the title and icon, opens the recharge page and
 * opens the settings dialogs. All dialogs go through ShowDialog, which makes them modal and
 * centers them on the main window. When the font dialog is confirmed, four views of the main
 * window reapply their fonts. Dragging, minimize, maximize and close act on the window that hosts
 * this control.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using IxreTo.AlsaRix.Core;
using IxreTo.AlsaRix.Dialog;
using PublicClient.UI;

namespace IxreTo.AlsaRix.Controls
{
    /// <summary>
    /// 主窗口标题栏:图标、标题、充值链接(交易解锁时显示)及窗口按钮
    /// </summary>
    public partial class TitleBar : UserControl
    {
        /// <summary>
        /// 程序图标(相对地址,对话框共用)
        /// </summary>
        public static string path = "../Resource/Icon/logo.png";

        /// <summary>
        /// 充值页面
        /// </summary>
        public static string payurl = ParaRemind.payurl;

        public TitleBar()
        {
            InitializeComponent();
            title.Text = GlobalCache.AppTitle;
            // Substring(3) drops the leading "../", so "../Resource/Icon/logo.png" becomes the
            // relative URI "Resource/Icon/logo.png".
            icon.Source = new BitmapImage(new Uri(path.Substring(3), UriKind.Relative));
        }

        public void SetForumVisibility(bool visible)
        {
            forum.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
        }

        private void Forum_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The page opens in the system's default handler, with the session token appended as
            // the token query parameter.
            System.Diagnostics.Process.Start(payurl + "?token=" + ServiceProxy.DispatcherConverter.Token);
        }

        private void Font_Click(object sender, RoutedEventArgs e)
        {
            var main = Application.Current.MainWindow as MainWindow;
            // Only an explicit true dialog result updates the fonts; cancelling or closing the
            // dialog (false or null) leaves every view unchanged.
            if (ShowDialog(new FontWindows()) == true)
            {
                // 字体已保存(UserFont.dll),各个界面的字体进行变更
                main.quotationView.SetFont();
                main.selectView.SetFont();
                main.kLineViewDock.SetFont();
                main.klineView.SetFont();
            }
        }

        private void Tips_Click(object sender, RoutedEventArgs e)
        {
            ShowDialog(new OptionsSettingWindow("提示设置", new TipsAndFeedbackCtrl()));
        }

        private void SelfInstruments_Click(object sender, RoutedEventArgs e)
        {
            ShowDialog(new OptionsSettingWindow("自选合约", new SelfInstrumentsSettingCtrl()));
        }

        private void Contract_Click(object sender, RoutedEventArgs e)
        {
            (Application.Current.MainWindow as MainWindow).SetDisplay("contract", false);
        }

        private void AppDown_Click(object sender, RoutedEventArgs e)
        {
            ShowDialog(new AppDown());
        }

        /// <summary>
        /// Blocks until the dialog closes and returns its DialogResult.
        /// </summary>
        private static bool? ShowDialog(Window dialog)
        {
            dialog.Owner = Application.Current.MainWindow;
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            return dialog.ShowDialog();
        }

        private void TitleBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left button to be held down, which is why it runs from the
            // MouseLeftButtonDown handler.
            Window.GetWindow(this)?.DragMove();
        }

        private void Minimize_Click(object sender, RoutedEventArgs e)
        {
            Window.GetWindow(this).WindowState = WindowState.Minimized;
        }

        private void Maximize_Click(object sender, RoutedEventArgs e)
        {
            Window window = Window.GetWindow(this);
            // Toggles the state: a maximized window returns to Normal, and any other state becomes
            // Maximized.
            window.WindowState = window.WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Window.GetWindow(this).Close();
        }
    }
}
