/*
 * A minimal text-input dialog: the text box gets focus as soon as the window is built. The OK
 * button or releasing Enter sets DialogResult to true, which ends ShowDialog, and the caller then
 * reads InputString.
 */
using System.Windows;
using System.Windows.Input;

namespace IxreTo.AlsaRix.Dialog
{
    /// <summary>
    /// AnyWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AnyWindow : Window
    {
        public AnyWindow()
        {
            this.InitializeComponent();
            this.Input.Focus();
        }

        public string InputString
        {
            get
            {
                return this.Input.Text;
            }
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = new bool?(true);
        }

        private void Input_KeyUp(object sender, KeyEventArgs e)
        {
            // Only the Enter key (Key.Return) confirms; every other key release is ignored.
            if (e.Key != Key.Return)
                return;
            this.DialogResult = new bool?(true);
        }
    }
}
