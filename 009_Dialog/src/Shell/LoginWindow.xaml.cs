using System.Windows;
using Entity;
using IxreTo.ViewModel;

namespace IxreTo.AlsaRix
{
    /// <summary>
    /// 登录窗口,绑定LoginViewModel(服务器列表、账号、密码、登录命令、提示信息)
    /// </summary>
    public partial class LoginWindow : Window
    {
        public LoginWindow()
        {
            InitializeComponent();
            DataContextChanged += (s, e) =>
            {
                var viewModel = DataContext as LoginViewModel;
                if (viewModel != null && viewModel.User == null)
                {
                    viewModel.User = new LoginUserCache { LoginName = LoginViewModel.SavedUserAccount };
                }
            };
        }

        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            ((LoginViewModel)DataContext).User.LoginPwd = passwordBox.Password;
        }
    }
}
