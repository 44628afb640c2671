/*
 * A diagnostics window for inspecting and stress-testing the running client. It lists the
 * process's threads, and it can start a background loop that rebuilds two chart views every two
 * seconds until MainWindow.is_closing is set. It also clears global subscriptions, re-runs the
 * login with saved credentials, and shows static counters kept by several view classes. The loop
 * thread does all UI work through Dispatcher.Invoke, and the static Count is shared by that loop
 * and the refresh button.
 */
using BLL;
using IxreTo.Core;
using IxreTo.AlsaRix;
using IxreTo.AlsaRix.Controls;
using IxreTo.AlsaRix.Core;
using IxreTo.AlsaRix.Views;
using Entity;
using LogHelper;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace IxreTo.AlsaRix.Dialog
{
    /// <summary>
    /// DebugInfo.xaml 的交互逻辑
    /// </summary>
    public partial class DebugInfo : Window
    {
        /// <summary>
        /// Static, so it is shared by every DebugInfo window and keeps its value after a window
        /// closes. The loop adds two to it on each pass, one for each view it creates.
        /// </summary>
        public static int Count = 0;
        /// <summary>
        /// Holds only the most recently started loop thread, and this is the only thread
        /// buttonClean aborts.
        /// </summary>
        Thread thread1;

        public DebugInfo()
        {
            InitializeComponent();
        }
        private void button2_Click(object sender, EventArgs e)
        {
            
        }
        private void buttonListTheard_Click(object sender, RoutedEventArgs e)
        {
            ProcessThreadCollection collection = Process.GetCurrentProcess().Threads;
            int i1 = collection.Count;
            // Sorted by user processor time, highest first, so a thread with 5s of user time is
            // listed above one with 2s.
            List<ProcessThread> ts = collection.Cast<ProcessThread>().ToList().OrderByDescending(s => s.UserProcessorTime).ToList();
            dataGirdThread.ItemsSource = ts;

            textTheadInfo.Text = "当前线程总数:" + i1.ToString();
        }
        private void buttonCreateKLine_Click(object sender, RoutedEventArgs e)
        {
            // Each click starts another loop thread and replaces the field's previous value.
            thread1 = new Thread(this.Timer_Tick);
            thread1.Name = "Test";
            thread1.Start();
        }
        private void Timer_Tick()
        {
            // The loop ends only when MainWindow.is_closing becomes true or the thread is aborted.
            while (!MainWindow.is_closing)
            {
                try
                {
                    // Invoke blocks this worker until the UI thread has run the delegate, because
                    // the grid and the views are UI elements.
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        Count++;
                        // Clearing first means the grid holds at most the two views created in
                        // this pass.
                        gridKline.Children.Clear();
                        KLineView viewCL = new KLineView();
                        viewCL.CustonViewFlag = true;
                        viewCL.CustomSelected = true;
                        gridKline.Children.Add(viewCL);
                        // FirstOrDefault yields null when no quote matches, and that null is
                        // passed to LoadStockOnFenshi unchanged.
                        Quote quoteCL = BLL.BLLFactory.Instance.Quote.DataList.FirstOrDefault(s => s.GoodsNo == "CL" && s.CurrentDominantContract == "2008");
                        viewCL.LoadStockOnFenshi(quoteCL);

                        Count++;
                        viewCL = new KLineView();
                        viewCL.CustonViewFlag = true;
                        viewCL.CustomSelected = true;
                        gridKline.Children.Add(viewCL);
                        Quote gggcggCL = BLL.BLLFactory.Instance.Quote.DataList.FirstOrDefault(s => s.GoodsNo == "GC" && s.CurrentDominantContract == "2008");
                        viewCL.LoadStockOnFenshi(gggcggCL);

                        buttonMes.Content = string.Format("Count:{0} CreateCount:{1} DisposeCount:{2} UnloadCount:{3})",
                    Count, ChartView.CreateCount, ChartView.DisposeCount, ChartView.UnloadCount);
                    }));
                    // Sleeping outside the Invoke leaves the UI thread free between rebuilds.
                    Thread.Sleep(2000);
                }
                catch { }
            }
        }
        private void buttonClean_Click(object sender, RoutedEventArgs e)
        {
            // The empty catch ignores the NullReferenceException raised when no loop thread has
            // ever been started.
            try { thread1.Abort(); }
            catch { }
            GlobalCache.ClearAllSub();
        }

        private void buttonReflush_Click(object sender, RoutedEventArgs e)
        {
            // Reads the same counters as the loop, plus the two KLineView quote counters, but only
            // when clicked.
            buttonMes.Content = string.Format("QuoteCount:{0}-{1} Count:{2} CreateCount:{3} DisposeCount:{4} UnloadCount:{5})",
                KLineView.DebugAllQuoteCount,KLineView.DebugQuoteCount,
                Count, ChartView.CreateCount, ChartView.DisposeCount, ChartView.UnloadCount);
        }

        private void buttonLogin_Click(object sender, RoutedEventArgs e)
        {
            // Server information is fetched first, and then the login uses the saved account, the
            // saved password and the MAC address from TradeConnectManager.
            BLLFactory.Instance.Login.GetAllServerInfos();
            BLLFactory.Instance.Login.Login(ViewModel.LoginViewModel.SavedUserAccount, ViewModel.LoginViewModel.SavedPassword, BLL.TradeConnectManager.GetMacByNetworkInterface());
        }

        private void buttonQuote_Click(object sender, RoutedEventArgs e)
        {
            // Builds a single line holding both quote counters for each of five view classes.
            string s = string.Format("KLineView-QuoteCount:{0}-{1}    ",
                KLineView.DebugAllQuoteCount, KLineView.DebugQuoteCount);
            s += string.Format("ChartView-QuoteCount:{0}-{1}    ",
                ChartView.DebugAllQuoteCount, ChartView.DebugQuoteCount);
            s += string.Format("DealBar-QuoteCount:{0}-{1}   ",
                DealBar.DebugAllQuoteCount, DealBar.DebugQuoteCount);
            s += string.Format("DetailView1-QuoteCount:{0}-{1}   ",
                AlsaRix.Controls.DetailView1.DebugAllQuoteCount, AlsaRix.Controls.DetailView1.DebugQuoteCount);
            s += string.Format("Csheet-QuoteCount:{0}-{1}   ",
                Csheet.DebugAllQuoteCount, Csheet.DebugQuoteCount);
            textQuoteInfo.Text = s;
        }
    }
}
