/*
 * A lock panel that asks for the trading password before trading is shown. On load it pre-fills
 * the saved account and, unless AppGlobal.ConfirmFlag is already set, hides the forum entry in the
 * main window's title bar. A matching password sets the flag, shows the forum again, restores
 * dealView's size from AppGlobal and collapses this panel.
 */
using Common.Util;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
namespace IxreTo.AlsaRix.Views
{

    /// <summary>
    /// TradeLoginView.xaml 的交互逻辑
    /// </summary>
    public partial class TradeLoginView : UserControl
    {
        public TradeLoginView()
        {
            InitializeComponent();
            buttonLogin.Click += ButtonLogin_Click;
            buttonCancel.Click += ButtonCancel_Click;
            Loaded += TradeLoginView_Loaded;
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            // MinHeight is zeroed too; otherwise Height 0 would be raised back up to MinHeight and
            // the panel would not collapse.
            this.MinHeight = 0;
            this.Height = 0;
        }

        private void TradeLoginView_Loaded(object sender, RoutedEventArgs e)
        {
            if(!AppGlobal.ConfirmFlag)
            {
                if (Application.Current.MainWindow is MainWindow wnd)
                    wnd.TitleBar.SetForumVisibility(false);
            }

            textBoxAccount.Text = ViewModel.LoginViewModel.SavedUserAccount;
            labelMessage.Content = "交易已锁定，请输入交易密码解锁!";
        }

        private void ButtonLogin_Click(object sender, RoutedEventArgs e)
        {
            // Plain string comparison against the password saved by the login view model.
            if (PasswordBox.Password == ViewModel.LoginViewModel.SavedPassword)
            {
                AppGlobal.ConfirmFlag = true;
                // If the main window is not a MainWindow, the flag is still set but the panel
                // stays open.
                if (Application.Current.MainWindow is MainWindow wnd)
                {
                    wnd.TitleBar.SetForumVisibility(true);
                    wnd.dealView.MinHeight = AppGlobal.DealViewMinHeight;
                    wnd.dealView.Height = AppGlobal.DealViewHeight;
                    this.MinHeight = 0;
                    this.Height = 0;
                }
            }
            else
            {
                labelMessage.Content = "交易密码错误!";
            }
        }
    }
}
