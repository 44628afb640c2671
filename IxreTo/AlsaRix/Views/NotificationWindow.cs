/*
 * Builds a borderless, always-on-top 300×100 popup entirely in code. Its header and body text bind
 * to the Title and Content of whatever object is set as DataContext. On Loaded, the window is
 * placed so its bottom-right corner sits at (LeftFrom, TopFrom), and a 5-second timer starts. It
 * closes when the timer ticks or when × is clicked.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Threading;

namespace IxreTo.AlsaRix.Views
{
    /// <summary>
    /// 右下角的提示窗:显示 DataContext 的 Title 和 Content,几秒后自动关闭。
    /// 窗口的右下角放在 (LeftFrom, TopFrom)。
    /// </summary>
    public class NotificationWindow : Window
    {
        public double TopFrom { get; set; }

        public double LeftFrom { get; set; }

        private readonly DispatcherTimer closeTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(5) };

        public NotificationWindow()
        {
            Width = 300;
            Height = 100;
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            Topmost = true;
            // The popup appears without taking focus from the active window.
            ShowActivated = false;
            Background = new SolidColorBrush(Color.FromRgb(0x25, 0x25, 0x25));
            BorderBrush = Brushes.Gray;
            BorderThickness = new Thickness(1);

            var title = new TextBlock { Foreground = Brushes.White, FontWeight = FontWeights.Bold, Margin = new Thickness(10, 8, 10, 4) };
            // A binding with no Source reads from DataContext, not from the window's own Title
            // property.
            title.SetBinding(TextBlock.TextProperty, new Binding("Title"));
            var closeButton = new Button { Content = "×", Width = 24, Margin = new Thickness(0, 4, 4, 0), VerticalAlignment = VerticalAlignment.Top };
            closeButton.Click += (s, e) => Close();
            var content = new TextBlock { Foreground = Brushes.Gainsboro, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(10, 0, 10, 8) };
            content.SetBinding(TextBlock.TextProperty, new Binding("Content"));

            var panel = new DockPanel();
            var header = new DockPanel();
            DockPanel.SetDock(closeButton, Dock.Right);
            header.Children.Add(closeButton);
            header.Children.Add(title);
            DockPanel.SetDock(header, Dock.Top);
            panel.Children.Add(header);
            panel.Children.Add(content);
            Content = panel;

            closeTimer.Tick += (s, e) => Close();
            Loaded += NotificationWindow_Loaded;
            // Stops the timer so it does not tick again after the window has closed.
            Closed += (s, e) => closeTimer.Stop();
        }

        private void NotificationWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // ActualWidth is known only after layout; for example, with LeftFrom 1920 and width
            // 300, Left becomes 1620.
            Left = LeftFrom - ActualWidth;
            Top = TopFrom - ActualHeight;
            closeTimer.Start();
        }
    }
}
