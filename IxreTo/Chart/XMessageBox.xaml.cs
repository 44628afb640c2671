/*
 * Shows a message window whose text and button set come from properties bound through DataContext
 * = this. Show creates the window owned by the main window and kept on top, makes the buttons for
 * the requested combination visible, and opens it modelessly, so it returns at once and does not
 * hand Result back. Each button handler records its choice in Result and then closes the window.
 */
using IxreTo.Skin;
using System;
using System.Windows;
using System.Windows.Controls;
namespace IxreTo.Chart
{
    /// <summary>
    /// XMessageBox.xaml 的交互逻辑
    /// </summary>
    public partial class XMessageBox : Window
    {
        /// <summary>
        /// 对话框显示的文本
        /// </summary>
        public string MessageBoxText { get; set; }
        public string ImagePath { get; set; }
        /// <summary>
        /// 确定按钮可见性
        /// </summary>
        public Visibility OkButtonVisibility { get; set; }
        /// <summary>
        /// 取消按钮可见性
        /// </summary>
        public Visibility CancelButtonVisibility { get; set; }
        /// <summary>
        /// 是按钮可见性
        /// </summary>
        public Visibility YesButtonVisibility { get; set; }
        /// <summary>
        /// 否按钮可见性
        /// </summary>
        public Visibility NoButtonVisibility { get; set; }
        /// <summary>
        /// 对话框返回结果
        /// </summary>
        public CustomMessageBoxResult Result { get; set; }
        /// <summary>
        /// Every button starts collapsed and Result starts as None, so closing without pressing a
        /// button leaves None, and Show only has to reveal the buttons it wants.
        /// </summary>
        public XMessageBox()
        {
            InitializeComponent();
            // With the window as its own DataContext, bindings resolve against these properties.
            DataContext = this;
            OkButtonVisibility = Visibility.Collapsed;
            CancelButtonVisibility = Visibility.Collapsed;
            YesButtonVisibility = Visibility.Collapsed;
            NoButtonVisibility = Visibility.Collapsed;
            Result = CustomMessageBoxResult.None;
        }
        /// <summary>
        /// 确定按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // Each button handler stores its result before calling Close, so Result is already set
            // when the Closed event runs.
            Result = CustomMessageBoxResult.OK;
            Close();
        }
        /// <summary>
        /// 是按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void YesButton_Click(object sender, RoutedEventArgs e)
        {
            Result = CustomMessageBoxResult.Yes;
            Close();
        }
        /// <summary>
        /// 否按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NoButton_Click(object sender, RoutedEventArgs e)
        {
            Result = CustomMessageBoxResult.No;
            Close();
        }
        /// <summary>
        /// 取消按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Result = CustomMessageBoxResult.Cancel;
            Close();
        }
        /// <summary>
        /// 对话框显示的方法
        /// </summary>
        /// <param name="messageBoxText">文本</param>
        /// <param name="messageBoxButton">按钮组合</param>
        /// <param name="messageBoxImage">提示框类型</param>
        public static void Show(string messageBoxText, CustomMessageBoxButton messageBoxButton, CustomMessageBoxIcon messageBoxImage)
        {
            // Being owned by the main window keeps the box above that window, and Topmost keeps it
            // above other windows as well.
            XMessageBox messageBox = new XMessageBox()
            {
                Owner = Application.Current.MainWindow,
                Topmost =true,
            };
            messageBox.MessageBoxText = messageBoxText;
            // Values outside the four listed combinations fall back to an OK button alone, so at
            // least one button is visible.
            switch (messageBoxButton)
            {
                case CustomMessageBoxButton.OK:
                    messageBox.OkButtonVisibility = Visibility.Visible;
                    break;
                case CustomMessageBoxButton.OKCancel:
                    messageBox.OkButtonVisibility = Visibility.Visible;
                    messageBox.CancelButtonVisibility = Visibility.Visible;
                    break;
                case CustomMessageBoxButton.YesNo:
                    messageBox.YesButtonVisibility = Visibility.Visible;
                    messageBox.NoButtonVisibility = Visibility.Visible;
                    break;
                case CustomMessageBoxButton.YesNoCancel:
                    messageBox.YesButtonVisibility = Visibility.Visible;
                    messageBox.NoButtonVisibility = Visibility.Visible;
                    messageBox.CancelButtonVisibility = Visibility.Visible;
                    break;
                default:
                    messageBox.OkButtonVisibility = Visibility.Visible;
                    break;
            }
            // Show is modeless and returns immediately, so the caller cannot wait for Result
            // through this method.
            messageBox.Show();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            Close();
        }
    }
}
