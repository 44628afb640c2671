/*
 * Shows the BLL's condition-order list in a DataGrid, filtered by four radio buttons, and lets the
 * user cancel an order or jump to its quote. The grid is bound once to the Items collection, and
 * every refresh clears and refills that collection rather than replacing the source. On Loaded the
 * control requests the list from BLLFactory's ConditionOrder service. Each list-changed event
 * re-applies the checked filter on the UI thread. Selecting a row pushes the matching quote to the
 * main window, and mouse-up on a row sends a cancel request after throttling and state checks.
 */
using BLL;
using Common.NewModel;
using Entity;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IxreTo.AlsaRix.Controls
{
    /// <summary>
    /// DetailView4.xaml 的交互逻辑
    /// </summary>
    public partial class DetailView4 : UserControl
    {
        /// <summary>
        /// Time of the last accepted cancel click, in ticks. It starts at construction time, so
        /// clicks in the first second after creation are ignored.
        /// </summary>
        private long lastTickDate = DateTime.Now.Ticks;
        /// <summary>
        /// Ten million ticks of 100 ns each, i.e. one second between accepted cancel clicks.
        /// </summary>
        private long interval = 10000 * 1000;//1000毫秒;

        private readonly ObservableCollection<ConditionOrderDto> Items = new ObservableCollection<ConditionOrderDto>();

        public DetailView4()
        {
            InitializeComponent();
            this.dgQuotation.LoadingRow += DgQuotation_LoadingRow;
            this.dgQuotation.ItemsSource = Items;
            this.Loaded += DetailView4_Loaded;

            // Subscribed for the lifetime of the control; the handler marshals to the UI thread
            // itself.
            BLL.BLLFactory.Instance.ConditionOrder.OnConditionOrderListChanged += ConditionOrder_OnConditionOrderListChanged;
        }

        private void DgQuotation_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // GetIndex is zero-based, so the first row is numbered 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        void DetailView4_Loaded(object sender, RoutedEventArgs e)
        {
            // The filter below uses the list cached at this moment; later changes reach the grid
            // only through the list-changed handler.
            BLL.BLLFactory.Instance.ConditionOrder.ListHttp();

            if (this.radioButton1.IsChecked.Value)
            {
                radioButton1_Click(null, null);
            }

            else if (this.radioButton2.IsChecked.Value)
            {
                radioButton2_Click(null, null);
            }

            else if (this.radioButton3.IsChecked.Value)
            {
                radioButton3_Click(null, null);
            }

            else if (this.radioButton4.IsChecked.Value)
            {
                radioButton4_Click(null, null);
            }
        }


        private void radioButton1_Click(object sender, RoutedEventArgs e)
        {
            var list = BLL.BLLFactory.Instance.ConditionOrder.ConditionOrderList;
            this.Items.Clear();
            // Filter 1 keeps all orders, sorted newest CreateTime first like every other filter.
            foreach (var item in list.OrderByDescending(x => x.CreateTime).ToList())
            {
                this.Items.Add(item);
            }
        }

        private void radioButton2_Click(object sender, RoutedEventArgs e)
        {
            var list = BLL.BLLFactory.Instance.ConditionOrder.ConditionOrderList;
            this.Items.Clear();
            // Filter 2 keeps orders with IsAvaliable 0 and IsOver 0, which the cancel handler
            // treats as untriggered. Filter 3 keeps IsAvaliable 0 with IsOver 1, and filter 4
            // keeps IsAvaliable 1, which the cancel handler treats as already cancelled.
            foreach (var item in list.Where(x => x.IsAvaliable == 0 && x.IsOver == 0).ToList().OrderByDescending(x => x.CreateTime).ToList())
            {
                this.Items.Add(item);
            }
        }

        private void radioButton3_Click(object sender, RoutedEventArgs e)
        {
            var list = BLL.BLLFactory.Instance.ConditionOrder.ConditionOrderList;
            this.Items.Clear();
            foreach (var item in list.Where(x => x.IsAvaliable == 0 && x.IsOver == 1).ToList().OrderByDescending(x => x.CreateTime).ToList())
            {
                this.Items.Add(item);
            }
        }

        private void radioButton4_Click(object sender, RoutedEventArgs e)
        {
            var list = BLL.BLLFactory.Instance.ConditionOrder.ConditionOrderList;
            this.Items.Clear();
            foreach (var item in list.Where(x => x.IsAvaliable == 1).ToList().OrderByDescending(x => x.CreateTime).ToList())
            {
                this.Items.Add(item);
            }
        }

        private void ListViewItem_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Example: a second click 0.4 s after an accepted one gives a difference of 4,000,000
            // ticks, below 10,000,000, so it is dropped without updating lastTickDate.
            if ((DateTime.Now.Ticks - lastTickDate) < interval)
            {
                return;
            }
            // The timestamp is taken before validation, so even a rejected selection starts a new
            // one-second window.
            lastTickDate = DateTime.Now.Ticks;

            ConditionOrderDto item = this.dgQuotation.SelectedItem as ConditionOrderDto;
            if (item == null)
            {
                MessageBoxHelper.Info("提示", "请选择要撤销的条件单！", Application.Current.MainWindow);
                return;
            }

            if (item.IsAvaliable == 1)
            {
                MessageBoxHelper.Info("提示", "已撤销条件单，无需重复撤销！", Application.Current.MainWindow);
                return;
            }

            if (item.IsOver == 1)
            {
                MessageBoxHelper.Info("提示", "只能撤销\"未触发\"的条件单！", Application.Current.MainWindow);
                return;
            }

            // Only untriggered, not-yet-cancelled orders reach here; the grid itself is not
            // changed by this call.
            BLL.BLLFactory.Instance.ConditionOrder.RemoveHttp(item.ConditionOrderId);
        }
        
        private void dgQuotation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var selected = dgQuotation.SelectedItem;

            var order = selected as ConditionOrderDto;

            if (order != null)
            {
                // Matches on both goods code and dominant contract; when several quotes match, the
                // first is used.
                var quoteModel = BLL.BLLFactory.Instance.Quote.DataList.Where(m => m.GoodsNo == order.GoodsCode && m.CurrentDominantContract == order.CurrentDominantContract);

                if (quoteModel.Count() > 0)
                {
                    var mainWindow = Application.Current.MainWindow as MainWindow;

                    if (mainWindow != null)
                    {
                        mainWindow.SetDealCurrent(quoteModel.First());
                        // Keeps the K-line view's currently selected period type when switching
                        // instruments.
                        mainWindow.SetStockCurrent(quoteModel.First(), mainWindow.klineView.KLineType.SelectedIndex);
                    }
                }
            }
        }

        private void ConditionOrder_OnConditionOrderListChanged()
        {
            // Invoke runs the refill on the dispatcher thread, which owns the bound Items
            // collection, and blocks the caller until it finishes.
            this.Dispatcher.Invoke(() =>
            {
                var list = BLL.BLLFactory.Instance.ConditionOrder.ConditionOrderList;
                this.Items.Clear();
                foreach (var item in list.OrderBy(s => s.IsAvaliable).ThenByDescending(x => x.CreateTime).ToList())
                {
                    this.Items.Add(item);
                }

                // When a radio button is checked, its handler clears Items and refills it,
                // replacing the IsAvaliable-then-newest ordering above. That ordering remains only
                // if no button is checked.
                if (this.radioButton1.IsChecked == true)
                {
                    radioButton1_Click(null, null);
                }

                if (this.radioButton2.IsChecked == true)
                {
                    radioButton2_Click(null, null);
                }

                if (this.radioButton3.IsChecked == true)
                {
                    radioButton3_Click(null, null);
                }

                if (this.radioButton4.IsChecked == true)
                {
                    radioButton4_Click(null, null);
                }
            });
        }
    }
}
