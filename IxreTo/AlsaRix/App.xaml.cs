/*
 * Starts the app: runs OnStartupInit.Init and shows the login window. When the login view model
 * raises OnFinish, it shows the main window on the UI thread, closes the login window and starts
 * the heartbeat. Closing the login window ends the app unless Application.MainWindow is by then a
 * MainWindow.
 */
using System.Windows;
using BLL;
using IxreTo.AlsaRix.Core;
using IxreTo.ViewModel;

namespace IxreTo.AlsaRix
{
    /// <summary>
    /// 程序入口:初始化,登录窗口,登录与数据加载完成后打开主窗口并启动心跳
    /// </summary>
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            OnStartupInit.Init();

            var viewModel = new LoginViewModel();
            var loginWindow = new LoginWindow { DataContext = viewModel };
            viewModel.OnFinish += () => Dispatcher.Invoke(() =>
            {
                if (MainWindow is AlsaRix.MainWindow)
                {
                    return;   // 数据重新加载(重连后)时主窗口已打开
                }
                var mainWindow = new MainWindow();
                // Set before Show so that from here on closing the main window, rather than the
                // last open window, ends the app.
                ShutdownMode = ShutdownMode.OnMainWindowClose;
                mainWindow.Show();
                loginWindow.Close();
                BLLFactory.Instance.HeartBeat.StartHeartBeat();
            });
            loginWindow.Closed += (s, a) =>
            {
                if (!(MainWindow is AlsaRix.MainWindow))
                {
                    Shutdown();
                }
            };
            loginWindow.Show();
        }
    }
}
