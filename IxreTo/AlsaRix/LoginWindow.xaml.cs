/*
 * Fills the account list from the locally saved logins. When a LoginViewModel without a user is
 * assigned, it creates one with the saved account name. Picking a saved account fills the remember
 * box and password. Because PasswordBox does not bind its Password, each change is copied into the
 * view model's user by hand.
 */
using System.Windows;
using System.Windows.Controls;
using BLL.LocalCache;
using Entity;
using IxreTo.ViewModel;

namespace IxreTo.AlsaRix
{
    /// <summary>
    /// 登录窗口,绑定LoginViewModel(服务器列表、账号、密码、记住密码、登录命令、提示信息);账号可从保存过的账号中选择
    /// </summary>
    public partial class LoginWindow : Window
    {
        public LoginWindow()
        {
            InitializeComponent();
            accountBox.ItemsSource = LoginUserLocalCache.GetAllCaches();
            // Runs on every DataContext change but only fills User when it is null, so an existing
            // user is kept.
            DataContextChanged += (s, e) =>
            {
                var viewModel = DataContext as LoginViewModel;
                if (viewModel != null && viewModel.User == null)
                {
                    viewModel.User = new LoginUserCache { LoginName = LoginViewModel.SavedUserAccount };
                }
            };
        }

        /// <summary>
        /// 选中保存过的账号:记住了密码的账号填入密码
        /// </summary>
        private void AccountBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var cache = accountBox.SelectedItem as LoginUserCache;
            if (cache != null)
            {
                rememberBox.IsChecked = cache.IsSavePwd;
                // An account without a saved password clears the box, which in turn clears the
                // model's password through PasswordChanged.
                passwordBox.Password = cache.IsSavePwd ? cache.LoginPwd : "";
            }
        }

        /// <summary>
        /// Requires DataContext to be a LoginViewModel with a non-null User; otherwise the cast or
        /// the property access throws.
        /// </summary>
        private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            ((LoginViewModel)DataContext).User.LoginPwd = passwordBox.Password;
        }
    }
}
