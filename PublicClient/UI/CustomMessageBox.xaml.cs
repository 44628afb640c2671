/*
 * A modal message window that shows a title, a text body, an icon chosen by kind and a set of
 * buttons built from a MessageBoxButton value. The constructor fills BtnList and makes the window
 * its own DataContext so the XAML can bind to it. A mouse-up on one of those buttons turns the
 * button's Tag into DialogResult, which also closes the window.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Navigation;
using Telerik.Windows.Controls.TransitionEffects;
using IxreTo.AlsaRix.Controls;

namespace PublicClient.UI
{
    /// <summary>
    /// CustomMessageBox.xaml 的交互逻辑
    /// </summary>
    public partial class CustomMessageBox : Window
    {
        /// <summary>
        /// Each member name becomes an icon file name under ../Resource/Icon/, so a renamed or
        /// added member needs a matching .ico file.
        /// </summary>
        public enum MessageBoxImage
        {
            None = 0,
            Error = 16,
            Question = 32,
            Warn = 48,
            Information = 64,
            Succeed = 80
        }
        public class ButtonType
        {
            public string Content { get; set; }
            public MessageBoxResult Type { get; set; }
        }
        public List<ButtonType> BtnList { get; set; }

        public CustomMessageBox(string title, string content, MessageBoxButton btn, MessageBoxImage img)
        {
            InitializeComponent();

            // 加载标题栏
            icon.Source = new BitmapImage(new Uri(IxreTo.AlsaRix.Controls.TitleBar.path.Substring(3), UriKind.Relative));

            tbkTitle.Text = title;
            tbkContent.Text = content;

            BtnList = new List<ButtonType>();
            // Only the four listed MessageBoxButton values add buttons, and any other value leaves
            // BtnList empty.
            switch (btn)
            {
                case MessageBoxButton.OK:
                    BtnList.Add(new ButtonType(){Content="确定",Type=MessageBoxResult.OK});
                    break;
                case MessageBoxButton.OKCancel:
                    BtnList.Add(new ButtonType() { Content = "确定", Type = MessageBoxResult.OK });
                    BtnList.Add(new ButtonType() { Content = "取消", Type = MessageBoxResult.Cancel });
                    break;
                case MessageBoxButton.YesNoCancel:
                    BtnList.Add(new ButtonType() { Content = "是", Type = MessageBoxResult.Yes });
                    BtnList.Add(new ButtonType() { Content = "否", Type = MessageBoxResult.No });
                    BtnList.Add(new ButtonType() { Content = "取消", Type = MessageBoxResult.Cancel });
                    break;
                case MessageBoxButton.YesNo:
                    BtnList.Add(new ButtonType() { Content = "是", Type = MessageBoxResult.Yes });
                    BtnList.Add(new ButtonType() { Content = "否", Type = MessageBoxResult.No });
                    break;
            }
            // The enum name builds the path, so for example Warn gives ../Resource/Icon/Warn.ico.
            string imgPath = string.Format("../Resource/Icon/{0}.ico", img.ToString());
            imgShow.Source = new BitmapImage(new Uri(imgPath, UriKind.Relative));

            // Setting DataContext to the window itself lets the XAML bindings reach BtnList and
            // the window's other public members.
            DataContext = this;
        }

        private void ItemsControl_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // A click counts only when its original source is exactly a Button, so a click that
            // originates on an element inside a button, or on a subclass of Button, is ignored.
            if (e.OriginalSource.GetType() == typeof(Button))
            {
                var button = e.OriginalSource as FrameworkElement;
                if (button.Tag != null && button.Tag.GetType() == typeof(MessageBoxResult))
                {
                    // OK and Yes give true and any other result, such as Cancel or No, gives
                    // false. Setting DialogResult on a modal window also closes it.
                    this.DialogResult = (MessageBoxResult)button.Tag == MessageBoxResult.Yes || (MessageBoxResult)button.Tag == MessageBoxResult.OK;
                }
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Closing without a DialogResult means ShowDialog does not return true, so the helpers
            // treat this as a negative answer.
            this.Close();
        }

        private void StartDrag_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove throws if the left button is no longer pressed, and that exception is
                // swallowed so that a quick click does nothing.
                DragMove();
            }
            catch
            {

            }
        }
    }
}
