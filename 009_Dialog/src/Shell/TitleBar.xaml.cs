using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using IxreTo.AlsaRix.Core;
using IxreTo.AlsaRix.Dialog;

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
            icon.Source = new BitmapImage(new Uri(path.Substring(3), UriKind.Relative));
        }

        public void SetForumVisibility(bool visible)
        {
            forum.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
        }

        private void Forum_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            System.Diagnostics.Process.Start(payurl + "?token=" + ServiceProxy.DispatcherConverter.Token);
        }

        private void TitleBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Window.GetWindow(this)?.DragMove();
        }

        private void Minimize_Click(object sender, RoutedEventArgs e)
        {
            Window.GetWindow(this).WindowState = WindowState.Minimized;
        }

        private void Maximize_Click(object sender, RoutedEventArgs e)
        {
            Window window = Window.GetWindow(this);
            window.WindowState = window.WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            Window.GetWindow(this).Close();
        }
    }
}
