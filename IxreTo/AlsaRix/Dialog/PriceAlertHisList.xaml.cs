/*
 * Lists alert history from GlobalCache.QuoteAlertHisList and plays a sound when alerts fire. Alert
 * shows the window, rebinds the grid, and plays once, or loops for alert type "2". Closing is
 * cancelled and turned into hiding, so the same instance and player are reused. Every button stops
 * the sound; Set also hides this window and opens the alert list modally.
 */
using System.Windows;
using System.Windows.Controls;
using BLL;
using Entity;
using IxreTo.AlsaRix.Core;
using Telerik.Windows.Controls;
using Newtonsoft.Json;
using System.Media;

namespace IxreTo.AlsaRix.Dialog
{
    /// <summary>
    /// PriceAlertHisList.xaml 的交互逻辑
    /// </summary>
    public partial class PriceAlertHisList : Window
    {
        /// <summary>
        /// The relative file name is resolved against the process's current directory.
        /// </summary>
        SoundPlayer player = new SoundPlayer("blocked.wav");
        public PriceAlertHisList()
        {
            InitializeComponent();
            this.Loaded += PriceAlertList_Loaded;
            buttonStopAlert.Click += ButtonStopAlert_Click;
            buttonSet.Click += ButtonSet_Click;
            buttonClose.Click += ButtonClose_Click;
        }
        public void Alert(bool alert,string alertType)
        {
            this.Show();
            ReflushDate();
            if (alert)
            {
                if (alertType == "2")
                {
                    // A looping sound continues until one of the buttons or the closing handler
                    // calls Stop.
                    player.PlayLooping();
                }
                else
                {
                    player.Play();
                }
            }
        }
        void ButtonSet_Click(object sender, RoutedEventArgs e)
        {
            PriceAlertList pl = new PriceAlertList();
            pl.Owner = Application.Current.MainWindow;
            pl.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            player.Stop();
            this.Hide();
            // Blocks until the alert list closes. This window stays hidden until Alert shows it
            // again.
            pl.ShowDialog();
        }

        void ButtonStopAlert_Click(object sender, RoutedEventArgs e)
        {
            player.Stop();
        }

        void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            player.Stop();
            this.Hide();
        }

        private void PriceAlertList_Loaded(object sender, RoutedEventArgs e)
        {
            this.dataGridQuoteAlertList.ItemsSource = GlobalCache.QuoteAlertHisList;
        }
        private void ReflushDate()
        {
            // Setting null first forces the grid to re-read the collection even when the reference
            // is unchanged.
            dataGridQuoteAlertList.ItemsSource = null;
            dataGridQuoteAlertList.ItemsSource = GlobalCache.QuoteAlertHisList;
        }
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Cancels the close so the window is only hidden and Alert can show it again.
            e.Cancel = true;
            player.Stop();
            this.Hide();
        }
    }
}
