/*
 * Wraps a text display in a user control and reports right-clicks on it through
 * OnMouseRightButtonDown, passing XName so handlers can tell which box was clicked.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxreTo.Chart
{
    /// <summary>
    /// 文字显示框设置
    /// </summary>
    public partial class TextBoxThumb : UserControl
    {
        public string XName { get; set; }

        public TextBoxThumb()
        {
            InitializeComponent();
            // Hooked after InitializeComponent, because textMsg is only created once the XAML has
            // loaded.
            textMsg.MouseRightButtonDown += TextMsg_MouseRightButtonDown;
        }

        public event Action<string> OnMouseRightButtonDown;
        private void TextMsg_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // 右键点击的相应实现
            OnMouseRightButtonDown?.Invoke(XName);
        }
    }
}
