/*
 * Shows the price alerts held in GlobalCache.QuoteAlertList in a grid and lets the user add, edit,
 * delete or clear them. Add and edit open a PriceAlertConfig dialog owned by this window and
 * reload the grid only when it returns true. Delete and clear change the shared dictionary
 * directly and then reload. ReflushDate rebuilds the grid from a snapshot of that dictionary, so
 * each change path ends by calling it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using Telerik.Windows.Controls;
using IxreTo.AlsaRix.Core;
using BLL;
using Entity;
using Common.Enum;

namespace IxreTo.AlsaRix.Dialog
{
    /// <summary>
    /// 预警列表 PriceAlertList.xaml 的交互逻辑
    /// </summary>
    public partial class PriceAlertList : Window
    {
        public PriceAlertList()
        {
            InitializeComponent();
            Loaded += PriceAlertList_Loaded;
            buttonAdd.Click += ButtonAdd_Click;
            buttonDelete.Click += ButtonDelete_Click;
            buttonUpdate.Click += ButtonUpdate_Click;
            buttonDeleteAll.Click += ButtonDeleteAll_Click;
            buttonClose.Click += ButtonClose_Click;
            buttonHis.Click += ButtonHis_Click;
        }

        private void ButtonAdd_Click(object sender, RoutedEventArgs e)
        {
            var priceAlertConfig = new PriceAlertConfig
            {
                Owner = this,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
            };
            var result = priceAlertConfig.ShowDialog();
            if (result.Value)
            {
                ReflushDate();
            }
            


        }

        private void ButtonDelete_Click(object sender, RoutedEventArgs e)
        {
            var quoteAlert = dataGridQuoteAlertList.SelectedItem as QuoteAlert;
            if (quoteAlert != null)
            {
                // The key joins goods code and current dominant contract with a separator, so
                // Remove only finds an entry stored under a key built the same way.
                var key = quoteAlert.GoodsCode + "¤" + quoteAlert.CurrentDominantContract;
                GlobalCache.QuoteAlertList.Remove(key);
                ReflushDate();
            }
            else
            {
                MessageBoxHelper.Warn("提示", "请先选中合约", Application.Current.MainWindow);
            }
            
        }

        private void ButtonUpdate_Click(object sender, RoutedEventArgs e)
        {
            var quoteAlert = dataGridQuoteAlertList.SelectedItem as QuoteAlert;
            if (quoteAlert != null)
            {
                // Same dialog as Add, but it is handed the selected alert through
                // currentQuoteAlert.
                var priceAlertConfig = new PriceAlertConfig
                {
                    Owner = this,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    currentQuoteAlert = quoteAlert
                };
                var result = priceAlertConfig.ShowDialog();
                if (result.Value)
                {
                    ReflushDate();
                }
            }
            else
            {
                MessageBoxHelper.Warn("提示", "请先选中合约", Application.Current.MainWindow);
            }
        }

        private void ButtonDeleteAll_Click(object sender, RoutedEventArgs e)
        {
            // SaveAlert runs only after Clear, so it sees the emptied shared dictionary.
            GlobalCache.QuoteAlertList.Clear();
            PriceAlertConfig.SaveAlert();
            ReflushDate();
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            // Closes this modal window, and its ShowDialog call returns true.
            this.DialogResult = true;
        }

        private void ButtonHis_Click(object sender, RoutedEventArgs e)
        {
            // This window is closed before the history window held by MainWindow is shown.
            Close();
            MainWindow.WindowPriceAlertHisList.Show();
        }

        private void PriceAlertList_Loaded(object sender, RoutedEventArgs e)
        {
            ReflushDate();
        }

        /// <summary>
        /// 重新加载数据
        /// </summary>
        private void ReflushDate()
        {
            // ItemsSource is cleared first so the grid drops its old rows. It is then bound to a
            // new list copied from the dictionary, so later dictionary changes show only after the
            // next reload.
            dataGridQuoteAlertList.ItemsSource = null;
            List<QuoteAlert> alerList = new List<QuoteAlert>();
            foreach (KeyValuePair<String, QuoteAlert> t in GlobalCache.QuoteAlertList)
            {
                alerList.Add(t.Value);
            }

            dataGridQuoteAlertList.ItemsSource = alerList;
        }
    }
}
