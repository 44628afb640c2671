/*
 * A dialog shell that hosts a settings UserControl and passes its Confirm and Apply buttons on to
 * that control when it implements ICommonUIEvent. Confirm passes the event on and then closes with
 * a true result, and Apply only passes it on. Cancel and Close end the dialog without telling the
 * control.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using IxreTo.AlsaRix.Controls;

namespace PublicClient.UI
{
    /// <summary>
    /// OptionsSettingWindow.xaml 的交互逻辑
    /// </summary>
    public partial class OptionsSettingWindow : Window
    {
        private readonly ICommonUIEvent _commonUi;

        public OptionsSettingWindow(string windowTitle, UserControl mainCtrl)
        {
            InitializeComponent();

            this.Title = windowTitle;

            ccMain.Content = mainCtrl;
            // This stays null when the hosted control does not implement ICommonUIEvent, and the
            // buttons then only set the dialog result.
            _commonUi = mainCtrl as ICommonUIEvent;

            // 加载标题栏
            icon.Source = new BitmapImage(new Uri(TitleBar.path, UriKind.Relative));
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            if (_commonUi != null)
                _commonUi.TriggerEvent(EnumCommonUIEvents.Confirm, sender, e);
            // The result is set after the event so that the control saves its state before the
            // dialog closes.
            this.DialogResult = true;
        }

        private void btnApply_Click(object sender, RoutedEventArgs e)
        {
            if (_commonUi != null)
                _commonUi.TriggerEvent(EnumCommonUIEvents.Apply, sender, e);
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void StartDrag_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                DragMove();
            }
            catch
            {

            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
