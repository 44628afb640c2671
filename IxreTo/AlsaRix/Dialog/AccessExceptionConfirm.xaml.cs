/*
 * Shows an error message handed in through ExceptionMes and gives the user two actions: start a
 * fresh copy of the application, or open the application data folder in Explorer. ExceptionMes is
 * copied into textMes only when the window's Loaded event fires, so it must be set before the
 * window is shown.
 */
using System;
using System.Diagnostics;
using System.Windows;
using Core.Setting;

namespace IxreTo.AlsaRix.Dialog
{
    /// <summary>
    /// AccessExceptioConfirmn.xaml 的交互逻辑
    /// </summary>
    public partial class AccessExceptioConfirmn : Window
    {

        /// <summary>
        /// 传递异常信息
        /// </summary>
        public string ExceptionMes { get; set; }
        public AccessExceptioConfirmn()
        {
            InitializeComponent();
            Loaded += AccessExceptioConfirmn_Loaded;
            buttonRestart.Click += ButtonRestart_Click;
        }

        /// <summary>
        /// 传递APP的重启
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonRestart_Click(object sender, RoutedEventArgs e)
        {
            // The path of the running executable, so the relaunch starts the same program.
            string fullName = Process.GetCurrentProcess().MainModule.FileName;
            Process process = new Process();
            // The working directory is set to the application base directory so the new instance
            // resolves relative paths the same way this one does.
            process.StartInfo = new ProcessStartInfo
            {
                FileName = fullName,
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory
            };
            // This starts a second process; the handler itself does not close this window or the
            // current process.
            process.Start();
        }

        private void AccessExceptioConfirmn_Loaded(object sender, RoutedEventArgs e)
        {
            textMes.Text = ExceptionMes;
        }

        private void buttonOpen_Click(object sender, RoutedEventArgs e)
        {
            Process.Start("Explorer.exe", DataDirSetting.ApplicationDataPath);
        }
    }
}
