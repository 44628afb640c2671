/*
 * A WPF user control with two grids: one for open positions and one for working orders (status
 * Test or PartTradedQueueing). Change events from BLLFactory.Instance keep both grids current, and
 * two background threads also call the HTTP reload methods on a timer. A reload only requests
 * data; each grid is rebuilt inside its list-changed callback, which runs on the UI thread and
 * then restores the previous selection. Menu actions turn the selected position, or all positions,
 * into market orders (close, reverse, lock), open a stop-profit/loss dialog, or cancel orders, and
 * the user's remind setting decides whether a confirmation window comes first. Editing a working
 * order's price or volume cell cancels that order and places a replacement through PlaceOrder and
 * SendOrder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Collections.ObjectModel;
using IxreTo.AlsaRix.Core;
using BLL;
using BLL.LocalCache;
using Entity;
using Common.Enum;
using Common.Util;
using Common.Struct;
using PublicClient.UI;

namespace IxreTo.AlsaRix.Controls
{
    /// <summary>
    ///  详情容器1：未成交委托，持仓
    /// </summary>
    public partial class DetailView1 : UserControl
    {
        /// <summary>
        /// Bound to the position grid. It is cleared and refilled in full on each position list
        /// change, not updated item by item.
        /// </summary>
        private ObservableCollection<Entity.Position> DataSourceQuotation = new ObservableCollection<Entity.Position>();
        /// <summary>
        /// Bound to the working-order grid. It holds only orders whose status is Test or
        /// PartTradedQueueing, both on load and on every refresh.
        /// </summary>
        private ObservableCollection<Entity.Order> DataSourceLimitOrder = new ObservableCollection<Entity.Order>();

        /// <summary>
        /// Time of the last accepted menu action, in DateTime ticks. The position menu, the
        /// limit-order menu and the single-close menu item all share it, so one throttle window
        /// covers all three.
        /// </summary>
        private long lastTickDate = DateTime.Now.Ticks;
        /// <summary>
        /// 10,000,000 ticks of 100 ns each make one second. An action that arrives sooner than this
        /// after the last accepted one is dropped.
        /// </summary>
        private long interval = 10000000; // 1s

        /// <summary>
        /// Counts quotes passed on to the position cache. DebugAllQuoteCount counts every quote
        /// received, including the ones that are skipped.
        /// </summary>
        public static int DebugQuoteCount = 0;
        public static int DebugAllQuoteCount = 0;


        /// <summary>
        /// The last position selected in the grid. After each refresh, the new row with the same
        /// InstrumentCode and Direction is selected again, because the refreshed list holds new
        /// objects.
        /// </summary>
        public Position indexOfQuotation;

        /// <summary>
        /// Set from the selected position's InstrumentCode and DirectionStr when its quote
        /// subscription is sent.
        /// </summary>
        private string selectId;
        private string direct;

        public int OrderID { get; set; }

        /// <summary>
        /// Subscribes to the position, quote and order events and binds both grids, then starts two
        /// background polling threads. IsBackground lets the process exit without waiting for those
        /// threads.
        /// </summary>
        public DetailView1()
        {
            InitializeComponent();
            // The list handlers marshal onto the Dispatcher before they touch the bound
            // collections, so these events may be raised from any thread.
            BLLFactory.Instance.Position.OnDataListChanged += Position_OnDataListChanged;
            BLLFactory.Instance.Quote.OnQuoteChanged += Quote_OnQuoteChanged;
            BLLFactory.Instance.Order.OnDataListChanged += Order_OnDataListChanged;

            DataGirdQuotation.ItemsSource = DataSourceQuotation;
            DataGridLimitOrder.ItemsSource = DataSourceLimitOrder;

            // Polls working orders every GlobalCache.GetMyTrustOrderInterval milliseconds.
            System.Threading.Thread threadOrderReload = new System.Threading.Thread(Timer_Tick)
            {
                IsBackground = true,
                Name = "[TH-002]-委托列表定时更新"
            };
            threadOrderReload.Start();

            // Polls positions every GlobalCache.GetMyTradeOrderForMergeInterval milliseconds.
            System.Threading.Thread threadPosReload = new System.Threading.Thread(Timer_Tick2)
            {
                IsBackground = true,
                Name = "[TH-010]-持仓列表定时更新"
            };
            threadPosReload.Start();

            this.Loaded += DetailView1_Loaded;
        }

        /// <summary>
        /// Fills the order grid once when the control loads. It sends a reload request, then copies
        /// the cached OrderList through the same status filter that Order_OnDataListChanged
        /// applies.
        /// </summary>
        void DetailView1_Loaded(object sender, RoutedEventArgs e)
        {
            //委托列表http查询
            DataSourceLimitOrder.Clear();
            BLLFactory.Instance.Order.LoadHttp();

            foreach (Order item in from x in BLLFactory.Instance.Order.OrderList
                                   where x.OrderStatus == EnumOrderStatus.Test || x.OrderStatus == EnumOrderStatus.PartTradedQueueing
                                   select x)
            {
                DataSourceLimitOrder.Add(item);
            }
        }

        /// <summary>
        /// 数据定时刷新
        /// </summary>
        private void Timer_Tick()
        {
            // Runs until AppGlobal.CloseConnectFlag is set. Each pass sleeps for the configured
            // interval and then requests an order reload; both steps are skipped while the main
            // window is closing.
            while (!AppGlobal.CloseConnectFlag)
            {
                // Any exception is swallowed, so one failed request does not end the polling
                // thread.
                try
                {
                    if (!MainWindow.is_closing)
                    {
                        System.Threading.Thread.Sleep(GlobalCache.GetMyTrustOrderInterval);
                        OrderRelaodHttp();
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// 数据定时刷新
        /// </summary>
        private void Timer_Tick2()
        {
            // The same loop as Timer_Tick, but for positions and with its own interval.
            while (!AppGlobal.CloseConnectFlag)
            {
                try
                {
                    if (!MainWindow.is_closing)
                    {
                        System.Threading.Thread.Sleep(GlobalCache.GetMyTradeOrderForMergeInterval);
                        PositionReload();
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// 持仓列表菜单事件分发
        /// </summary>
        private void ListViewItem_MouseLeftButtonUp_1(object sender, MouseButtonEventArgs e)
        {
            // Throttle example: if the last accepted action was 0.4 s ago, the difference is
            // 4,000,000 ticks, which is below 10,000,000. The click is ignored and lastTickDate
            // stays unchanged, so the window is still measured from the earlier accepted click.
            if (DateTime.Now.Ticks - this.lastTickDate < this.interval)
            {
                return;
            }
            this.lastTickDate = DateTime.Now.Ticks;

            // Menu indices: 0 closes all positions, 1 closes the selected one, 2 locks, 3 opens
            // stop-profit/loss, and 4 reloads both positions and orders.
            int selectedIndex = this.Menu.SelectedIndex;
            switch (selectedIndex)
            {
                case 0:
                    this.PositionCloseAll();
                    break;
                case 1:
                    this.PositonCloseSingle();
                    break;
                case 2:
                    this.PositionLocked();
                    break;
                case 3:
                    this.PositionSetStopLoss();
                    break;
                case 4:
                    this.PositionReload();
                    this.OrderRelaodHttp();
                    break;
            }
        }

        /// <summary>
        /// 持仓列表菜单-批量平仓
        /// </summary>
        private void PositionCloseAll()
        {
            System.Console.WriteLine("PositionCloseAll Start-A = " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            // Holds AppGlobal.PositionLock for the whole loop, so other code that takes this lock
            // waits until every close order has been sent.
            lock (AppGlobal.PositionLock)
            {
                System.Console.WriteLine("PositionCloseAll Start-B = " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));


                List<Position> positions = BLLFactory.Instance.Position.PositionList;// 仓位列表

                // An empty position list returns at once, before any confirmation is shown.
                if (positions.Count == 0)

                {
                    return;
                }
                bool flag = true;

                // Confirmation is asked only when the order_and_revoke_remind_ setting is on. If
                // the user declines, no order is sent.
                if (UserSettingLocalCache.GetRemindItem().order_and_revoke_remind_ && !MessageBoxHelper.YesOrNo("平仓确认", "确认平全部持仓?", System.Windows.Application.Current.MainWindow))
                {
                    flag = false;
                }
                if (flag)
                {
                        // Loops over an array copy, so changes to PositionList during the HTTP
                        // calls do not disturb the loop. Each position becomes a market order at
                        // price 0, in the opposite direction, for its full volume.
                        foreach (Position position in positions.ToArray())
                        {
                            Entity.InstrumentBaseInfo item2 = BLLFactory.Instance.InstrumentWhiteList.GetInstrumentByInstrumentCode(position.InstrumentCode);
                           
                            int commission = 0;

                            if (item2 != null)
                            {
                                commission = (int)item2.Commission;//手续费率
                            }
                            //合约号
                            int contractID = 0;
                            // The contract id starts as CurrentDominantContract parsed as an
                            // integer (0 if the text is not numeric). Whenever the whitelist knows
                            // the instrument, its InstrumentId replaces that value.
                            int.TryParse(position.CurrentDominantContract, out contractID);

                            if (item2 != null)
                            {
                                contractID = item2.InstrumentId;
                            }
                            // A Buy position gets a Sell order and a Sell position gets a Buy
                            // order. No OpenOffsetFlag is set here, unlike in the reverse and lock
                            // actions.
                            Order order = new Order
                            {
                                InstrumentCode = position.InstrumentCode,

                                InstrumentNameNC = position.InstrumentNameNC,

                                InstrumentID = commission,
                                Direction = ((position.Direction == EnumDirection.Buy) ? EnumDirection.Sell : EnumDirection.Buy),

                                PriceType = EnumPriceType.Market,
                                Price = 0.0,
                                TotalVolume = position.Volume,
                                OrderWayType = EnumOrderWayType.ClientStandard,
                                ContractID = contractID
                            };
                            order.ContractID = contractID;

                            BLLFactory.Instance.Order.CreateOrderHttp(order);
                        }
                }
            }
        }

        /// <summary>
        /// 持仓列表菜单-平仓
        /// </summary>
        private void MenuItem_PositonCloseSingle_Click(object sender, RoutedEventArgs e)
        {
            // This menu item shares the one-second throttle with both menu dispatchers.
            if (DateTime.Now.Ticks - this.lastTickDate < this.interval)
            {
                return;
            }
            this.lastTickDate = DateTime.Now.Ticks;
            PositonCloseSingle();
        }

        /// <summary>
        /// Sends one market order that closes the selected position, built the same way as in
        /// PositionCloseAll but without the lock or the confirmation. If nothing is selected, it
        /// shows a warning instead.
        /// </summary>
        private void PositonCloseSingle()
        {
                if (new List<Entity.Position>(BLLFactory.Instance.Position.PositionList) != null)
                {
                    Entity.Position position = this.DataGirdQuotation.SelectedItem as Entity.Position;
                    if (position != null)
                    {
                        Entity.InstrumentBaseInfo item2 = BLLFactory.Instance.InstrumentWhiteList.GetInstrumentByInstrumentCode(position.InstrumentCode);
                        int commission = 0;

                        if (item2 != null)
                        {
                            commission = (int)item2.Commission;//手续费率
                        }
                        //合约号
                        int contractID = 0;
                        int.TryParse(position.CurrentDominantContract, out contractID);

                        if (item2 != null)
                        {
                            contractID = item2.InstrumentId;

                        }

                        Order order = new Order
                        {
                            InstrumentCode = position.InstrumentCode,
                            InstrumentNameNC = position.InstrumentNameNC,
                            InstrumentID = commission,
                            Direction = ((position.Direction == EnumDirection.Buy) ? EnumDirection.Sell : EnumDirection.Buy),
                            PriceType = EnumPriceType.Market,
                            Price = 0.0,
                            TotalVolume = position.Volume,
                            OrderWayType = EnumOrderWayType.ClientStandard,
                            ContractID = contractID
                        };

                        BLLFactory.Instance.Order.CreateOrderHttp(order);
                    }
                    else
                    {
                        MessageBoxHelper.Warn("提示", "请先选中持仓合约", System.Windows.Application.Current.MainWindow);
                    }
                }

        }

        /// <summary>
        /// 持仓列表菜单-平仓反手
        /// </summary>
        private void MenuItem_PositionBackHand_Click(object sender, RoutedEventArgs e)
        {
            PositionBackHand();
        }
        /// <summary>
        /// Reverses the selected position. Both orders go in the opposite direction for the full
        /// volume: the first is flagged Offset to close the position, the second Open to build an
        /// equal position the other way.
        /// </summary>
        private void PositionBackHand()
        {
                if (new List<Entity.Position>(BLLFactory.Instance.Position.PositionList) != null)
                {
                    Position position = this.DataGirdQuotation.SelectedItem as Position;
                    if (position != null)
                    {
                        Entity.InstrumentBaseInfo item2 =BLLFactory.Instance.InstrumentWhiteList.GetInstrumentByInstrumentCode(position.InstrumentCode);
                        int commission = 0;
                        int contractID = 0;
                        int.TryParse(position.CurrentDominantContract, out contractID);
                        if (item2 != null)
                        {
                            commission = (int)item2.Commission;
                            contractID = item2.InstrumentId;
                        }
                        Order orderUp = new Order
                        {
                            InstrumentCode = position.InstrumentCode,
                            InstrumentNameNC = position.InstrumentNameNC,
                            InstrumentID =commission,

                            Direction = ((position.Direction == EnumDirection.Buy) ? EnumDirection.Sell : EnumDirection.Buy),
                            OpenOffsetFlag = EnumOpenOffsetFlag.Offset,
                            PriceType = EnumPriceType.Market,
                            Price = 0.0,
                            TotalVolume = position.Volume,
                            OrderWayType = EnumOrderWayType.ClientStandard,
                            ContractID = contractID

                        };
                        orderUp.ContractID = contractID;

                        Order orderDown = new Order
                        {
                            InstrumentCode = position.InstrumentCode,
                            InstrumentNameNC = position.InstrumentNameNC,
                            InstrumentID = commission,
                            Direction = ((position.Direction == EnumDirection.Buy) ? EnumDirection.Sell : EnumDirection.Buy),

                            OpenOffsetFlag = EnumOpenOffsetFlag.Open,
                            PriceType = EnumPriceType.Market,
                            Price = 0.0,
                            TotalVolume = position.Volume,
                            OrderWayType = EnumOrderWayType.ClientStandard,
                            ContractID = contractID
                        };
                        orderDown.ContractID = contractID;


                        // The Offset order is sent before the Open order.
                        BLLFactory.Instance.Order.CreateOrderHttp(orderUp); BLLFactory.Instance.Order.CreateOrderHttp(orderDown);


                    }
                    else
                    {
                        MessageBoxHelper.Warn("提示", "请先选中持仓合约", System.Windows.Application.Current.MainWindow);
                    }

            
            }
        }

        /// <summary>
        /// 持仓列表菜单-锁仓
        /// </summary>
        private void MenuItem_PositionLocked_Click(object sender, RoutedEventArgs e)
        {
            PositionLocked();
        }
        /// <summary>
        /// Locks the selected position by opening an equal volume in the opposite direction, which
        /// leaves the original position in place.
        /// </summary>
        private void PositionLocked()
        {
                if (new List<Entity.Position>(BLLFactory.Instance.Position.PositionList) != null)
                {
                    Position position = this.DataGirdQuotation.SelectedItem as Position;
                    if (position != null)
                    {
                        Entity.InstrumentBaseInfo item2 = BLLFactory.Instance.InstrumentWhiteList.GetInstrumentByInstrumentCode(position.InstrumentCode);
                        int commission = 0;
                        int contractID = 0;
                        int.TryParse(position.CurrentDominantContract, out contractID);
                        if (item2 != null)
                        {
                            commission = (int)item2.Commission;
                            contractID = item2.InstrumentId;
                        }

                        Order order = new Order
                        {
                            InstrumentCode = position.InstrumentCode,
                            InstrumentNameNC = position.InstrumentNameNC,
                            InstrumentID =commission,

                            Direction = ((position.Direction == EnumDirection.Buy) ? EnumDirection.Sell : EnumDirection.Buy),
                            OpenOffsetFlag = EnumOpenOffsetFlag.Open,
                            PriceType = EnumPriceType.Market,
                            Price = 0.0,
                            TotalVolume = position.Volume,
                            OrderWayType = EnumOrderWayType.ClientStandard,
                            ContractID = contractID

                        };
                        order.ContractID = contractID;

                        BLLFactory.Instance.Order.CreateOrderHttp(order);
                    }
                    else
                    {
                        MessageBoxHelper.Warn("提示", "请先选中持仓合约", System.Windows.Application.Current.MainWindow);
                    }
                }
        }

        /// <summary>
        /// 持仓列表菜单-止盈止损
        /// </summary>
        private void MenuItem_PositionSetStopLoss_Click(object sender, RoutedEventArgs e)
        {
            this.PositionSetStopLoss();
        }
        /// <summary>
        /// Opens the stop-profit/loss dialog for the selected position, unless working stop orders
        /// already cover its whole volume.
        /// </summary>
        private void PositionSetStopLoss()
        {
                if (new List<Entity.Position>(BLLFactory.Instance.Position.PositionList) != null)
                {
                    Position position = this.DataGirdQuotation.SelectedItem as Position;
                    if (position != null)
                    {
                        // 判断止损数量
                        IEnumerable<Entity.StopProfitAndLossOrder> enumerable = from m in BLLFactory.Instance.SPLOrder.DataList
                                                                                where m.InstrumentCode == position.InstrumentCode && m.Direction != position.Direction && m.OrderStatus == EnumSPLOrderStatus.Working
                                                                                select m;

                        Entity.InstrumentBaseInfo item2 = BLLFactory.Instance.InstrumentWhiteList.GetInstrumentByInstrumentCode(position.InstrumentCode);
                        
                        int num = 0;
                        if (enumerable.Count() > 0)
                        {
                            // Example: a 5-lot position with working stop orders of 2 and 3 lots
                            // sums to 5. That equals Volume, so the warning is shown and the
                            // dialog does not open.
                            num = enumerable.Sum(m => m.TotalVolume);
                        }
                        if (num == position.Volume)
                        {
                            MessageBoxHelper.Warn("提示", "持仓数不够！！", System.Windows.Application.Current.MainWindow);
                        }
                        else
                        {
                            AddStopProfitAndLossOrderWindow addStopProfitAndLossOrderWindow = new AddStopProfitAndLossOrderWindow(position)
                            {
                                Owner = System.Windows.Application.Current.MainWindow,
                                WindowStartupLocation = WindowStartupLocation.CenterOwner
                            };
                            bool? dialogResult = addStopProfitAndLossOrderWindow.ShowDialog();
                            if (dialogResult == true)
                            {
                                // Before the dialog's order is submitted, it takes the whitelist
                                // instrument id as its contract id.
                                addStopProfitAndLossOrderWindow.Order.ContractID = item2.InstrumentId;
                                BLLFactory.Instance.SPLOrder.AddHttp(addStopProfitAndLossOrderWindow.Order);
                            }

                            // Positions are reloaded whether the dialog was confirmed or
                            // cancelled.
                            BLLFactory.Instance.Position.LoadHttp();
                        }
                    }
                    else
                    {
                        MessageBoxHelper.Warn("提示", "请先选中持仓合约", System.Windows.Application.Current.MainWindow);
                    }
                }
        }



        /// <summary>
        /// 持仓列表菜单-手动刷新
        /// </summary>
        private void MenuItem_PositionReload_Click(object sender, RoutedEventArgs e)
        {
            PositionReload();
        }

        /// <summary>
        /// 持仓刷新
        /// </summary>
        public void PositionReload()
        {
            // Only sends the request; the grid changes later, inside Position_OnDataListChanged.
            BLLFactory.Instance.Position.LoadHttp();

        }
        /// <summary>
        /// 委托刷新
        /// </summary>
        public void OrderRelaodHttp()
        {
            // Only sends the request; the order grid refreshes inside Order_OnDataListChanged.
            BLLFactory.Instance.Order.LoadHttp();
        }

        #region 限价单菜单

        /// <summary>
        /// 限价单菜单事件分发
        /// </summary>
        private void ListViewItem_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (DateTime.Now.Ticks - this.lastTickDate < this.interval)
            {
                return;
            }
            this.lastTickDate = DateTime.Now.Ticks;

            // Index 0 cancels the selected order and index 1 cancels all orders. The same
            // one-second throttle as the position menu applies.
            int selectedIndex = this.Menu2.SelectedIndex;
            switch (selectedIndex)
            {
                case 0:
                    this.LimitOrderCancelSingle();
                    break;
                case 1:
                    this.LimitOrderCancelAll();
                    break;
            }
        }

        /// <summary>
        /// 限价单菜单-撤单
        /// </summary>
        private void MenuItem_LimitOrderCancelSingle_Click(object sender, RoutedEventArgs e)
        {
            LimitOrderCancelSingle();
        }

        /// <summary>
        /// Cancels the selected working order. When reminders are on, the reminder window opens
        /// first in mode 2; with no selected order, nothing happens.
        /// </summary>
        private void LimitOrderCancelSingle()
        {
            Entity.Order order = this.DataGridLimitOrder.SelectedItem as Entity.Order;

            if (order == null)
            {
                return;
            }

            if (UserSettingLocalCache.GetRemindItem().order_and_revoke_remind_)
            {
                InsertAndCancelOrderRemindWindow remindWindow = new InsertAndCancelOrderRemindWindow(order, 2)
                {
                    Owner = System.Windows.Application.Current.MainWindow,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                };
                bool? dialogResult = remindWindow.ShowDialog();
                if (dialogResult == true)
                {
                    BLLFactory.Instance.Order.CancelOrderHttp(order.OrderID, order.InstrumentID, true);
                }
            }
            else
            {
                BLLFactory.Instance.Order.CancelOrderHttp(order.OrderID, order.InstrumentID, true);
            }
        }
        /// <summary>
        /// 限价单菜单-批量撤单
        /// </summary>
        private void MenuItem_LimitOrderCancelAll_Click(object sender, RoutedEventArgs e)
        {
            LimitOrderCancelAll();
        }
        private void LimitOrderCancelAll()
        {
            // With reminders on, CancelAll switches the reminder window to cancel-all mode before
            // it is shown. If the user closes the dialog without confirming, no cancel request is
            // sent.
            if (UserSettingLocalCache.GetRemindItem().order_and_revoke_remind_)
            {
                InsertAndCancelOrderRemindWindow remindWindow = new InsertAndCancelOrderRemindWindow()
                {
                    Owner = System.Windows.Application.Current.MainWindow,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                };
                remindWindow.CancelAll();
                bool? dialogResult = remindWindow.ShowDialog();
                if (dialogResult == true)
                {
                    BLLFactory.Instance.Order.CancelAllOrderHttp();
                }
            }
            else
            {
                BLLFactory.Instance.Order.CancelAllOrderHttp();
            }
        }


        #endregion



        #region 回调

        /// <summary>
        /// 行情列表数据变更回调
        /// </summary>
        private void Quote_OnQuoteChanged(Entity.Quote quote)
        {
            // Every quote is counted. Quotes whose CurrentDominantContract is "0" are dropped
            // before they reach the position cache.
            DebugAllQuoteCount++;
            if (quote.CurrentDominantContract == "0") { return; }
            BLLFactory.Instance.Position.UpdateQuote(quote);
            DebugQuoteCount++;
        }

        /// <summary>
        /// 持仓列表数据变更回调
        /// </summary>
        private void Position_OnDataListChanged(EnumErrorCode obj)
        {
            // Ignored while the main window is closing, so the Dispatcher is not called during
            // shutdown.
            if (MainWindow.is_closing == true)
            {
                return;
            }

            // Dispatcher.Invoke blocks the calling thread until the grid has been rebuilt on the
            // UI thread.
            this.Dispatcher.Invoke(
                new Action(() =>
                {
                        // Copies PositionList first, so the loop works on a snapshot.
                        var AA = new List<Entity.Position>(BLLFactory.Instance.Position.PositionList);
                        this.DataSourceQuotation.Clear();
                        object oo = null;
                        foreach (Entity.Position position in AA)
                        {
                            this.DataSourceQuotation.Add(position);
                            if (indexOfQuotation != null)
                            {
                                // The last position that matches the remembered instrument and
                                // direction becomes the selection. If none matches, the selection
                                // is cleared with null.
                                if (indexOfQuotation.InstrumentCode == position.InstrumentCode
                                    && indexOfQuotation.Direction == position.Direction)
                                {
                                    oo = position;
                                }
                            }
                        }
                        this.DataGirdQuotation.SelectedItem = oo;
                }));
        }

        /// <summary>
        /// 委托列表数据变更回调
        /// </summary>
        private void Order_OnDataListChanged(EnumErrorCode obj)
        {
            if (MainWindow.is_closing == true)
            {
                return;
            }
            this.Dispatcher.Invoke(
                new Action(() =>
                {
                    // Takes a snapshot, clears the grid and refills it with only Test and
                    // PartTradedQueueing orders, then restores the remembered row index.
                    List<Order> AA = new List<Order>(BLLFactory.Instance.Order.OrderList);
                    DataSourceLimitOrder.Clear();
                    
                        foreach (Order order in AA)
                        {
                            if (order.OrderStatus == EnumOrderStatus.Test || order.OrderStatus == EnumOrderStatus.PartTradedQueueing)
                            {
                                DataSourceLimitOrder.Add(order);
                            }
                        }

                    // selectedRow is the last non-negative index seen, so the row at the same
                    // position is selected again even though the objects are new.
                    this.DataGridLimitOrder.SelectedIndex = this.selectedRow;
                }));
        }


        #endregion

        #region 下单
        /// <summary>
        /// 统一下单方法
        /// </summary>
        private void PlaceOrder(Order newOrder)
        {
            // Looks the instrument up by code in the whitelist. If it is unknown, the user is told
            // and nothing is sent; otherwise the order's code and ContractID are taken from the
            // whitelist entry.
            Entity.InstrumentBaseInfo instrument = BLLFactory.Instance.InstrumentWhiteList.GetInstrumentByCode(newOrder.InstrumentCode);
            if (instrument == null)
            {
                MessageBoxHelper.Info("下单失败", "请检查合约信息！", Application.Current.MainWindow);
                return;
            }
            newOrder.InstrumentCode = instrument.InstrumentCode;
            newOrder.ContractID = instrument.InstrumentId;
            SendOrder(newOrder);
        }

        /// <summary>
        /// 下单:开启下单提示时先确认(10 开仓、20 平仓)
        /// </summary>
        public static void SendOrder(Order newOrder)
        {
            // The reminder window gets mode 10 for an Open order and mode 20 for any other
            // OpenOffsetFlag, and the order goes out only if the user confirms. With reminders
            // off, the order is sent directly.
            if (UserSettingLocalCache.GetRemindItem().order_and_revoke_remind_)
            {
                InsertAndCancelOrderRemindWindow remindWindow = new InsertAndCancelOrderRemindWindow(newOrder, ((newOrder.OpenOffsetFlag == EnumOpenOffsetFlag.Open) ? 10 : 20))
                {
                    Owner = Application.Current.MainWindow,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                };
                bool? dialogResult = remindWindow.ShowDialog();
                if (dialogResult == true)
                {
                        BLLFactory.Instance.Order.CreateOrderHttp(newOrder);
                }
            }
            else
            {
                BLLFactory.Instance.Order.CreateOrderHttp(newOrder);
            }
        }


        #endregion

        #region 声音

        /// <summary>
        ///  根据设置判断是否需要声音提醒.
        /// </summary>
        private bool NeedSound(Order order)
        {
            // Returns whether a sound setting applies to the order's status.
            bool need_sound = false;

            // Cancelfail and CanceledByUser return false here, before any setting is read.
            if (order.OrderStatus == EnumOrderStatus.Cancelfail || order.OrderStatus == EnumOrderStatus.CanceledByUser)
            {
                return need_sound;
            }

            RemindItem rItem = UserSettingLocalCache.GetRemindItem();

            // Sended uses the insert-success sound setting; AllTraded and PartTradedQueueing use
            // the trade sound setting; ReqCanceled and ReqDeleted use the revoke sound setting.
            // Any other status gives false.
            switch (order.OrderStatus)
            {
                case EnumOrderStatus.Sended:// 挂单成功

                    if (rItem.order_insert_succeed_sound_)
                    {
                        need_sound = true;
                    }

                    break;
                case EnumOrderStatus.AllTraded:// 全部成交

                    if (rItem.order_trade_sound_)
                    {
                        need_sound = true;
                    }
                    break;
                case EnumOrderStatus.PartTradedQueueing:// 部分成交

                    if (rItem.order_trade_sound_)
                    {
                        need_sound = true;
                    }

                    break;
                case EnumOrderStatus.CanceledByUser:// 已撤单

                    if (rItem.revoke_succeed_sound_)
                    {
                        need_sound = true;
                    }

                    break;

                case EnumOrderStatus.ReqCanceled:// 撤单申请成功
                case EnumOrderStatus.Cancelfail:// 撤单失败
                case EnumOrderStatus.ReqDeleted:// 删单申请成功
                    if (rItem.revoke_succeed_sound_)
                    {
                        need_sound = true;
                    }

                    break;
            }
            return need_sound;
        }

        #endregion

        #region 弹窗

        /// <summary>
        /// Uses the same status mapping and early return as NeedSound, but reads the popup remind
        /// settings instead of the sound settings.
        /// </summary>
        private bool NeedRemind(Order order)
        {
            bool need_remind = false;
            
            if (order.OrderStatus == EnumOrderStatus.Cancelfail || order.OrderStatus == EnumOrderStatus.CanceledByUser)
            {
                return need_remind;
            }

            RemindItem rItem = UserSettingLocalCache.GetRemindItem();

            switch (order.OrderStatus)
            {
                case EnumOrderStatus.Sended:// 挂单成功

                    if (rItem.order_insert_succeed_remind_)
                    {
                        need_remind = true;
                    }

                    break;
                case EnumOrderStatus.AllTraded:// 全部成交

                    if (rItem.order_trade_remind_)
                    {
                        need_remind = true;
                    }
                    break;
                case EnumOrderStatus.PartTradedQueueing:// 部分成交

                    if (rItem.order_trade_remind_)
                    {
                        need_remind = true;
                    }
                    break;
                case EnumOrderStatus.CanceledByUser:// 已撤单

                    if (rItem.revoke_succeed_remind_)
                    {
                        need_remind = true;
                    }
                    break;

                case EnumOrderStatus.ReqCanceled:// 撤单申请成功
                case EnumOrderStatus.Cancelfail:// 撤单失败
                case EnumOrderStatus.ReqDeleted:// 删单申请成功

                    if (rItem.revoke_succeed_remind_)
                    {
                        need_remind = true;
                    }
                    break;

            }

            return need_remind;
        }
        #endregion

        /// <summary>
        ///  列表值变化通用方法：买入及正数标红，卖出及负数标绿.
        /// </summary>
        private void TextBlock_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Colours a cell by its text: "买入" and positive numbers turn red, "卖出" and negative
            // numbers turn green, and zero turns black. Any other non-numeric text keeps its
            // current colour.
            var blk = sender as TextBlock;
             
            if (blk != null)
            {
                double v;

                switch (blk.Text)
                {
                    case "买入":
                        blk.Foreground = new SolidColorBrush(Colors.Red);
                        return;
                    case "卖出":
                        blk.Foreground = new SolidColorBrush(Colors.Green);
                        return;
                    default:
                        // Example: "12.5" turns red here, "-3" falls through to the green branch
                        // below, and "0" ends up black.
                        if (!double.TryParse(blk.Text, out v))
                        {
                            return;
                        }
                        if (v > 0)
                        {
                            blk.Foreground = new SolidColorBrush(Colors.Red);
                            return;
                        }
                        break;
                }
                // v is always assigned at this point, because the only path out of the switch goes
                // through a successful TryParse.
                if (v < 0)
                {
                    blk.Foreground = new SolidColorBrush(Colors.Green);
                    return;
                }
                blk.Foreground = new SolidColorBrush(Colors.Black);
            }
        }


        private void Controller_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Arms the drag that resizes the bottom list.
            isControl = true;
        }

        /// <summary>
        /// Starts as true, so a drag over the grid resizes the list even before the handle has been
        /// pressed.
        /// </summary>
        bool isControl = true;
        private void Grid_MouseMove(object sender, MouseEventArgs e)
        {

            // Resizes the bottom list while the left button is held. Moving with the button
            // released disarms the drag and resets the cursor.
            if (isControl)
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    var p = e.GetPosition(this);

                    // The height is the distance from the pointer to the bottom edge minus 36,
                    // capped at 80% of the control and floored at 0. Example: with ActualHeight
                    // 500 and Y 50 this gives 414, which is capped to 400.
                    double height = this.ActualHeight - p.Y - 36;

                    if (height > this.ActualHeight * 0.8)
                    {
                        height = this.ActualHeight * 0.8;
                    }
                    this.BottomList.Height = new GridLength((height > 0) ? height : 0);

                }
                else
                {

                    isControl = false;
                    this.Cursor = Cursors.Arrow;
                    return;
                }
            }
        }


        /// <summary>
        /// 选中合约移动大盘
        /// </summary>
        private void dgQuotation_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
          
            // Selecting a position that has a cached quote subscribes to that quote. Clearing the
            // selection gives the main window the current position matching the last selection, or
            // null if there is none.
            MainWindow Mwind = Application.Current.MainWindow as MainWindow;

            if (Mwind != null)
            {
                var itemx = this.DataGirdQuotation.SelectedItem;
                var position = itemx as Entity.Position;

                if (position != null)
                {
                    // Remembered so that Position_OnDataListChanged can select the row again after
                    // a refresh.
                    indexOfQuotation = position;

                        IEnumerable<Entity.Quote> quotes = from m in BLLFactory.Instance.Quote.DataList
                                                           where m.InstrumentCode == position.InstrumentCode
                                                           select m;

                        if (quotes.Count() > 0)
                        {
                            // The subscription uses the first matching quote's GoodsNo and
                            // ContractNo1, with goodsItemId -1 and type 1.
                            ProtoBody_QuoteSub t = new ProtoBody_QuoteSub()
                            {
                                goodsItemId = -1,
                                goodsNo = quotes.FirstOrDefault().GoodsNo.ToString(),
                                conractNo = quotes.FirstOrDefault().ContractNo1,
                                type = 1,
                            };
                            BLLFactory.Instance.Quote.TestSubQry(t);

                            this.selectId = position.InstrumentCode;
                            this.direct = position.DirectionStr;

                           
                        }
                }
                else
                {
                    if (indexOfQuotation != null)
                    {
                        // Looks the remembered position up in the current list, so the main window
                        // gets the current object, or null if no match is left.
                        Position positionIndex = BLLFactory.Instance.Position.PositionList.FirstOrDefault(m => m.InstrumentCode == indexOfQuotation.InstrumentCode && m.Direction == indexOfQuotation.Direction);
                        if (positionIndex != null)
                        {
                            Mwind.SetDealOrder(positionIndex);
                        }
                        else
                        {
                            Mwind.SetDealOrder(null);
                        }
                    }
                    else
                    {
                        Mwind.SetDealOrder(null);
                    }

                }
            }

        }

        /// <summary>
        /// 编辑后更新限价单前暂存
        /// </summary>
        int index = 0;
        /// <summary>
        /// The last non-negative row index of the order grid, restored after each order refresh.
        /// </summary>
        int selectedRow = 0;
        private void DgQuotation_2_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            // Remembers which column is being edited. The edit-ending handler reads display index
            // 4 as price and 5 as volume.
            index = e.Column.DisplayIndex;
        }

        /// <summary>
        /// Turns an edit of a working order's price or volume into a cancel and a new order, once
        /// the user confirms. If the user declines, the edited fields are reset to the original
        /// values.
        /// </summary>
        private void DgQuotation_2_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            var drg = this.DataGridLimitOrder.SelectedItem as Entity.Order;
            if (drg != null)
            {
                var tt = "";
                var yy = "";
                if (index == 4)
                {
                    tt = "挂单价格";
                    yy = drg.PriceStrChange;
                }
                else if (index == 5)
                {
                    tt = "委托手数";
                    yy = drg.TotalVolumeChanged.ToString();
                }

                if (MessageBox.Show("将委托单的" + tt + "改为" + yy + "，将撤销原委托重新挂单，请确认", "改单提示", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    double newPrice;
                    // If a price edit cannot be parsed, both edit fields are restored and the
                    // method returns before anything is cancelled.
                    if (!double.TryParse(drg.PriceStrChange, out newPrice) && index == 4)
                    {
                        drg.TotalVolumeChanged = drg.TotalVolume;
                        drg.PriceStrChange = drg.PriceStr;
                        return;
                    }

                        // The cancel request is sent before the replacement is built. The new
                        // order copies direction, price type and offset flag, and takes either the
                        // new price with the old volume or the old price with the new volume.
                        BLLFactory.Instance.Order.CancelOrderHttp(drg.OrderID, drg.InstrumentID, true);

                    Entity.Order order = new Entity.Order
                    { 
                        Direction = drg.Direction,
                        PriceType = drg.PriceType,
                        OpenOffsetFlag = drg.OpenOffsetFlag,
                        OrderWayType = EnumOrderWayType.ClientStandard,
                        InstrumentCode = drg.InstrumentCode
                    };
                    if (index == 4)
                    {
                        order.Price = newPrice;
                        order.TotalVolume = drg.TotalVolume;
                    }
                    else if (index == 5)
                    {
                        order.Price = drg.Price;
                        order.TotalVolume = drg.TotalVolumeChanged;
                    }
                    // PlaceOrder fills in the contract id from the whitelist and may show the
                    // order reminder before sending.
                    PlaceOrder(order);
                }
                else
                {
                    drg.TotalVolumeChanged = drg.TotalVolume;
                    drg.PriceStrChange = drg.PriceStr;
                }
            }
        }

        private void Menu2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        private void DgQuotation_2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Keeps the previous index when the selection becomes -1, as happens when the grid is
            // cleared during a refresh.
            selectedRow = this.DataGridLimitOrder.SelectedIndex >= 0 ? this.DataGridLimitOrder.SelectedIndex : selectedRow;
        }

        private void DataGirdQuotation_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// 选中持仓合约移动大盘
        /// </summary>
        private void Item_GotFocus(object sender, RoutedEventArgs e)
        {
            // Subscribes to the quote just as dgQuotation_SelectionChanged does. It also sets the
            // main window's current quote and deal position and points its K-line at the quote.
            MainWindow Mwind = Application.Current.MainWindow as MainWindow;
            if (Mwind != null)
            {
                // The sender is a DataGridRow, and its Item is the bound position.
                var itemx = (sender as DataGridRow).Item;
                var position = itemx as Entity.Position;
                if (position != null)
                {
                    indexOfQuotation = position;

                        IEnumerable<Entity.Quote> quotes = from m in BLLFactory.Instance.Quote.DataList
                                                           where m.InstrumentCode == position.InstrumentCode
                                                           select m;

                        if (quotes.Count() > 0)
                        {
                            ProtoBody_QuoteSub t = new ProtoBody_QuoteSub()
                            {
                                goodsItemId = -1,
                                goodsNo = quotes.FirstOrDefault().GoodsNo.ToString(),
                                conractNo = quotes.FirstOrDefault().ContractNo1,
                                type = 1,
                            };
                            BLLFactory.Instance.Quote.TestSubQry(t);

                            this.selectId = position.InstrumentCode;
                            this.direct = position.DirectionStr;

                            Mwind.SetDealCurrent(quotes.First());

                            Mwind.SetDealOrder(position);

                            // If a K-line view exists, its current K-line type index is kept.
                            // Otherwise SetChange is called and type index 1 is used.
                            if (Mwind.klineView != null)
                            {
                                Mwind.SetStockCurrent(quotes.First(), Mwind.klineView.KLineType.SelectedIndex);
                            }
                            else
                            {
                                Mwind.SetChange();
                                Mwind.SetStockCurrent(quotes.First(), 1);
                            }
                        }
                }
                else
                {
                    // A focused row that holds no position clears the main window's deal order.
                    Mwind.SetDealOrder(null);
                }
            }
        }


    }
}
