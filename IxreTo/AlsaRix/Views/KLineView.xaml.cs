/*
 * Shows one instrument as a trend or K-line chart, with a bid/ask depth panel and a scrolling list
 * of ticks beside it. Loading a quote (LoadStock and its variants) clears the chart, draws
 * open-position lines, fills the depth panel and then runs the period selection.
 * DoKLineTypeSelection sets the chart mode, works out the trading-session bounds and sends a
 * K-data request. Its answer comes back through Quote_OnKData or Quote_OnKDataHttp and is merged
 * into StockChart's Trend or DicStocks dictionaries. Live quotes reach the chart only after that
 * first answer sets is_quote_init. Handlers on the shared BLLFactory services are added once,
 * guarded by RegisterFlag, and removed on Unloaded.
 */
using BLL;
using Common.Struct;
using Common.Util;
using IxreTo.AlsaRix.Controls;
using IxreTo.AlsaRix.Core;
using Entity.Struct;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Entity;
using BLL.LocalCache;
using Common.NewModel;
using Common.Model;
using IxreTo.AlsaRix.Dialog;
using IxreTo.Core;
using Core.Setting;
using ServiceProxy;
using Core.Dto;

namespace IxreTo.AlsaRix.Views
{
    /// <summary>
    /// KLineView.xaml 的交互逻辑
    /// </summary>
    public partial class KLineView : UserControl
    {
        /// <summary>
        /// The finalizer only writes a console line. Removing the subscriptions to the shared
        /// services is done in KLineView_Unloaded, not here.
        /// </summary>
        ~KLineView() { Console.WriteLine("~KLineView()析构函数"); }
        /// <summary>
        /// Code of the instrument on display. Incoming quotes and K-data answers are applied only
        /// when their InstrumentCode equals it, and LoadStockOnNotSame compares against it to skip
        /// a reload.
        /// </summary>
        private string CurrentInstrumentCode { get; set; }

        /// <summary>
        /// The period selector is not owned by this view: it is the main window's toolbar list
        /// MenuList2. It returns null when Application.Current.MainWindow is not a MainWindow.
        /// </summary>
        public ListView KLineType { get => (System.Windows.Application.Current.MainWindow as MainWindow)?.ToolBar.MenuList2; }
        /// <summary>
        /// Copied from CurrentKLineType by DoKLineTypeSelection and GoBack, so it only changes when
        /// one of those runs.
        /// </summary>
        public Common.Enum.EnumKType CurrentType { get; set; }

        /// <summary>
        /// Paging cursor for history requests. DoKLineTypeSelection resets it to -1, and each
        /// K-data answer overwrites it with its own index. RequestK asks for older data only while
        /// it is positive, so no paging happens before the first answer arrives.
        /// </summary>
        int currentIndex = 0;
        /// <summary>
        /// Maps the selected period to the type number sent in T_KDataReq. Minute periods send
        /// their minute count (M15 sends 15). Trend, MN and M1 send 1, and D1, W1, MM1 and MD all
        /// send 24. Any type not listed, such as Tick, yields 0, and DoKLineTypeSelection sends no
        /// request in that case.
        /// </summary>
        int ReqPeriod
        {
            get
            {
                int period = 0;
                switch (enumKType)
                {
                    case Common.Enum.EnumKType.Trend:
                        period = 1;
                        break;
                    case Common.Enum.EnumKType.MN:
                        period = 1;
                        break;
                    case Common.Enum.EnumKType.D1:
                        period = 24;
                        break;
                    case Common.Enum.EnumKType.W1:
                        period = 24;
                        break;
                    case Common.Enum.EnumKType.MM1:
                        period = 24;
                        break;
                    case Common.Enum.EnumKType.MD:
                        period = 24;
                        break;
                    case Common.Enum.EnumKType.M1:
                        period = 1;
                        break;
                    case Common.Enum.EnumKType.M3:
                        period = 3;
                        break;
                    case Common.Enum.EnumKType.M5:
                        period = 5;
                        break;
                    case Common.Enum.EnumKType.M10:
                        period = 10;
                        break;
                    case Common.Enum.EnumKType.M15:
                        period = 15;
                        break;
                    case Common.Enum.EnumKType.M30:
                        period = 30;
                        break;
                    case Common.Enum.EnumKType.M60:
                        period = 60;
                        break;
                    case Common.Enum.EnumKType.M120:
                        period = 120;
                        break;
                    case Common.Enum.EnumKType.M240:
                        period = 240;
                        break;
                }
                return period;
            }
        }

        /// <summary>
        /// Read live from the toolbar's selected item, so it can differ from CurrentKLineType until
        /// DoKLineTypeSelection copies the selection. It needs a ToolBarItem to be selected: with
        /// no selection, the as-cast gives null and the member access throws
        /// NullReferenceException.
        /// </summary>
        Common.Enum.EnumKType enumKType
        {
            get => (KLineType.SelectedItem as IxreTo.AlsaRix.Core.ToolBarItem).enumKType;
        }

        /// <summary>
        /// Toolbar index captured by LoadStock and LoadStockOnFenshi. Key_Click acts only while it
        /// is 0, the first toolbar entry.
        /// </summary>
        int cur_klinetype_index = -1;
        /// <summary>
        /// Key format for StockChart.Trend. It has minute resolution, so bars with the same date,
        /// hour and minute land on one key and the later one replaces the earlier.
        /// </summary>
        public const string TrendKey = "yyyy-MM-dd HH:mm";

        /// <summary>
        /// Key format for StockChart.DicStocks. It has day resolution, so each calendar day holds
        /// one entry.
        /// </summary>
        public const string StockKey = "yyyy-MM-dd";

        /// <summary>
        /// Makes RegisterEvent subscribe only once, although it is called from the constructor and
        /// again on every Loaded. KLineView_Unloaded clears it so the next Loaded subscribes again.
        /// </summary>
        bool RegisterFlag = false;
        /// <summary>
        /// One-shot flags: the mouse-wheel settings tip appears at most once per loaded instrument
        /// for trend and once for K-line. Each load method sets them back to true, and the wheel
        /// handler clears them when it shows the tip.
        /// </summary>
        bool kLianMouseTip = false, trendMouseTip = false;
        /// <summary>
        /// Static counters shared by every KLineView. The one below counts every quote received,
        /// this one only quotes for the current instrument that are less than 10 minutes old.
        /// </summary>
        public static int DebugQuoteCount = 0;
        public static int DebugAllQuoteCount = 0;
        /// <summary>
        /// False from LoadStock until a K-data answer has been processed. While false,
        /// Quote_OnQuoteChanged stores lastQuote but skips the depth panel, tick list and chart, so
        /// ticks are never applied to a chart that has no bars yet.
        /// </summary>
        bool is_quote_init = false;
        /// <summary>
        /// True while no wheel tip from this view is open. ShowMouseWheelMessage sets it false and
        /// Dialog_Closed sets it back, so one view shows at most one tip at a time.
        /// </summary>
        private bool closeFlag = true;
        /// <summary>
        /// Static list of open notification windows, shared by all instances. GetTopFrom reads it
        /// to stack new windows above existing ones, and Dialog_Closed removes each window when it
        /// closes.
        /// </summary>
        public static System.Collections.Generic.List<NotificationWindow> _dialogs = new System.Collections.Generic.List<NotificationWindow>();

        /// <summary>
        /// 动态显示的界面
        /// </summary>
        public bool CustonViewFlag;
        /// <summary>
        /// History of toolbar indexes visited, used by GoBack. LoadStock resets it to just the
        /// current index. KLineType_SelectionChanged appends an index only when it differs from the
        /// last entry, so choosing the same period again adds nothing.
        /// </summary>
        System.Collections.Generic.List<int> listPath = new System.Collections.Generic.List<int>();

        /// <summary>
        /// Cumulative volume of the last quote that produced a tick row. A quote carrying the same
        /// Volume adds no row and no chart update.
        /// </summary>
        private int last_today_volume;
        /// <summary>
        /// Most recent quote for the current instrument, stored even before is_quote_init is set.
        /// Canvas_OnPlanceOrderChange compares an order's price with its LastPrice.
        /// </summary>
        private Quote lastQuote;
        /// <summary>
        /// The quote last loaded, and the source of ContractNo1, GoodsNo and dominant contract for
        /// requests. It stays null until the first load, which makes KLineType_SelectionChanged and
        /// AddPlaceOrderLine return early.
        /// </summary>
        public Quote curQuote;
        /// <summary>
        /// Bound to TickList as its ItemsSource. Quote_OnQuoteChanged appends to it and trims it on
        /// the UI thread.
        /// </summary>
        private ObservableCollection<Quote> Ticks = new ObservableCollection<Quote>();

        /// <summary>
        /// Subscribes to the shared services at once, binds the tick list and wires load, unload
        /// and wheel handling. Right-clicks on all four chart canvases go to MenuClick, and
        /// selection changes on all four go to the handler that keeps point display on a single
        /// chart.
        /// </summary>
        public KLineView()
        {
            InitializeComponent();
            // RegisterEvent subscribes to KLineType.SelectionChanged, so the main window and its
            // toolbar must already exist when this view is built.
            RegisterEvent();
            this.TickList.ItemsSource = Ticks;
            this.Loaded += KLineView_Loaded;
            this.Unloaded += KLineView_Unloaded;
            this.MouseWheel += KLineView_MouseWheel;

            // Assigned with "=", not "+=", so these replace any right-click callback already on
            // the canvases.
            StockChart.MainChart.Canvas.RightButtonClick = MenuClick;
            StockChart.ChartGroupA.Canvas.RightButtonClick = MenuClick;
            StockChart.ChartGroupC.Canvas.RightButtonClick = MenuClick;
            StockChart.ChartGroupB.Canvas.RightButtonClick = MenuClick;

            // Only the main chart canvas reports place-order line changes (create, update,
            // delete), which become condition-order requests in Canvas_OnPlanceOrderChange.
            StockChart.MainChart.Canvas.OnPlanceOrderChange += Canvas_OnPlanceOrderChange;
            StockChart.MainChart.Canvas.OnSelectedChanged += Canvas_OnSelectedChanged;

            StockChart.ChartGroupA.Canvas.OnSelectedChanged += Canvas_OnSelectedChanged;
            StockChart.ChartGroupB.Canvas.OnSelectedChanged += Canvas_OnSelectedChanged;
            StockChart.ChartGroupC.Canvas.OnSelectedChanged += Canvas_OnSelectedChanged;

            this.MouseRightButtonUp += KLineView_MouseRightButtonUp;

            this.buttonSwitch.Click += this.ButtonSwitch_Click;
        }

        /// <summary>
        /// The flag is set before the handlers are attached. It covers quotes, both K-data
        /// channels, capital, the depth-count setting, condition-order changes and the toolbar
        /// period selection.
        /// </summary>
        private void RegisterEvent()
        {
            if (!RegisterFlag)
            {
                RegisterFlag = true;
                BLLFactory.Instance.Quote.OnQuoteChanged += Quote_OnQuoteChanged;
                BLLFactory.Instance.Quote.OnKData += Quote_OnKData;
                BLLFactory.Instance.Quote.OnKDataHttp += Quote_OnKDataHttp;
                BLLFactory.Instance.Capital.OnCapital += Capital_OnCapital;
                UserSettingLocalCache.QuoteIndexChanged += UserSettingLocalCache_QuoteIndexChanged;
                BLLFactory.Instance.ConditionOrder.OnConditionOrderListChanged += ConditionOrder_OnConditionOrderListChanged;
                KLineType.SelectionChanged += KLineType_SelectionChanged;
            }
        }

        /// <summary>
        /// Raised by buttonSwitch with this view as the argument. What the switch does is left to
        /// the subscribers.
        /// </summary>
        public event Action<KLineView> OnSwitch;

        private void ButtonSwitch_Click(object sender, RoutedEventArgs e)
        {
            OnSwitch?.Invoke(this);
        }

        /// <summary>
        /// Detaches every handler RegisterEvent attached and clears the flag so the next Loaded
        /// attaches them again. Without this, the shared services would keep references to this
        /// view and keep calling its handlers after it leaves the tree.
        /// </summary>
        private void KLineView_Unloaded(object sender, RoutedEventArgs e)
        {
            RegisterFlag = false;
            BLLFactory.Instance.Quote.OnQuoteChanged -= Quote_OnQuoteChanged;
            BLLFactory.Instance.Quote.OnKData -= Quote_OnKData;
            BLLFactory.Instance.Quote.OnKDataHttp -= Quote_OnKDataHttp;
            BLLFactory.Instance.Capital.OnCapital -= Capital_OnCapital;
            BLL.LocalCache.UserSettingLocalCache.QuoteIndexChanged -= UserSettingLocalCache_QuoteIndexChanged;
            BLLFactory.Instance.ConditionOrder.OnConditionOrderListChanged -= ConditionOrder_OnConditionOrderListChanged;
            KLineType.SelectionChanged -= KLineType_SelectionChanged;
        }

        /// <summary>
        /// First hides points on all four charts, then shows them on the chart named by arg1 when
        /// arg2 is true. The result is that at most one chart shows points, and arg2 false leaves
        /// all of them hidden.
        /// </summary>
        private void Canvas_OnSelectedChanged(string arg1, bool arg2)
        {
            StockChart.MainChart.ShowPoint(false);
            StockChart.ChartGroupA.ShowPoint(false);
            StockChart.ChartGroupB.ShowPoint(false);
            StockChart.ChartGroupC.ShowPoint(false);

            if (arg1 == "MainChart" & arg2)
            {
                StockChart.MainChart.ShowPoint(true);
            }
            if (arg1 == "ChartGroupA" & arg2)
            {
                StockChart.ChartGroupA.ShowPoint(true);
            }
            if (arg1 == "ChartGroupB" & arg2)
            {
                StockChart.ChartGroupB.ShowPoint(true);
            }
            if (arg1 == "ChartGroupC" & arg2)
            {
                StockChart.ChartGroupC.ShowPoint(true);
            }
        }

        private void Canvas_OnSelectedChanged()
        {
        }

        /// <summary>
        /// Filters the chart's context menu by each item's Tag. With a drawn line selected, only
        /// items tagged "DrawLine" stay visible. With an indicator selected, only "Para" items stay
        /// visible. Otherwise only untagged items stay visible. Entries that are not MenuItems,
        /// such as separators, are skipped and keep their visibility.
        /// </summary>
        private void KLineView_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            foreach (object obj in StockChart.ContextMenu.Items)
            {
                MenuItem item = obj as MenuItem;
                if (item == null)
                {
                    continue;
                }
                if (AppGlobal.SelectedDrawLine)
                {
                    // Locks drawing selection while this menu is open. ContextMenu_Unloaded
                    // releases the lock.
                    AppGlobal.LockSelectDraw = true;
                    if (item.Tag != null && item.Tag.ToString() == "DrawLine")
                    {
                        item.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        item.Visibility = Visibility.Collapsed;
                    }
                }
                else if (AppGlobal.SelectedPara)
                {
                    if (item.Tag != null && item.Tag.ToString() == "Para")
                    {
                        item.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        item.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    if (item.Tag == null)
                    {
                        item.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        item.Visibility = Visibility.Collapsed;
                    }
                }
            }
        }

        /// <summary>
        /// Forces the first toolbar entry and day offset 0, then does a full load. curQuote and
        /// CurrentInstrumentCode are set before the index changes, so a SelectionChanged raised by
        /// that assignment already loads the new instrument (unless the custom-view guard stops
        /// it). LoadStock then repeats the load.
        /// </summary>
        public void LoadStockOnFenshi(Quote quote)
        {
            kLianMouseTip = trendMouseTip = true;
            curQuote = quote;
            CurrentInstrumentCode = quote.InstrumentCode;

            StockChart.Day = 0;
            cur_klinetype_index = 0;
            KLineType.SelectedIndex = cur_klinetype_index;

            LoadStock(quote);
        }

        /// <summary>
        /// Always refreshes curQuote and the tip flags, but reloads only when the instrument code
        /// differs from the one on display. The selected period is kept as it is.
        /// </summary>
        public void LoadStockOnNotSame(Quote quote)
        {
            kLianMouseTip = trendMouseTip = true;
            curQuote = quote;

            if (quote.InstrumentCode == CurrentInstrumentCode)
            {
                return;
            }
            CurrentInstrumentCode = quote.InstrumentCode;

            LoadStock(quote);
        }

        /// <summary>
        /// Picks the toolbar item whose enum name matches kType. First throws
        /// InvalidOperationException when no item matches, and the cast requires ItemsSource to be
        /// a List&lt;ToolBarItem&gt;. Assigning SelectedItem can raise SelectionChanged before
        /// LoadStock runs the full load.
        /// </summary>
        public void LoadStock(Quote quote, Common.Enum.EnumKType kType)
        {
            curQuote = quote;

            var item = (this.KLineType.ItemsSource as List<ToolBarItem>).First(s => s.enumKType.ToString() == kType.ToString());
            KLineType.SelectedItem = item;
            CurrentKLineType = KLineType.SelectedItem as ToolBarItem;
            LoadStock(quote);


        }

        /// <summary>
        /// Full reload. Chart data is cleared, the navigation path, the init flag and the tick list
        /// are reset, and the quote is handed to the chart. Position lines, the title and the depth
        /// panel are drawn, and then the period selection runs, which sends the K-data request.
        /// </summary>
        public void LoadStock(Quote quote)
        {
            Clean();
            kLianMouseTip = trendMouseTip = true;
            curQuote = quote;
            listPath.Clear();
            listPath.Add(KLineType.SelectedIndex);
            is_quote_init = false;
            cur_klinetype_index = KLineType.SelectedIndex;
            Ticks.Clear();
            StockChart?.SetQuote(quote);
            CurrentInstrumentCode = quote.InstrumentCode;
            // SetQuote formats depth prices with this precision, so it must be set before
            // UpdateRightLayout below.
            prec = quote.Precision;
            // For each open position on this instrument, a buy position draws a buy line and a
            // sell position draws a sold line. Each is drawn synchronously on the UI thread and
            // skipped once the main window is closing.
            var query = BLLFactory.Instance.Position.PositionList.Where(m => m.InstrumentCode == CurrentInstrumentCode);

            if (query.Count() > 0)
            {
                foreach (var pos in query)
                {
                    if (MainWindow.is_closing) { continue; }
                    this.Dispatcher.Invoke(() =>
                    {
                        if (pos.Direction == Common.Enum.EnumDirection.Buy)
                        {
                            StockChart.MainChart.ShowBuyPrice(pos.Price, pos.Volume, pos.FloatMoney);
                        }
                        if (pos.Direction == Common.Enum.EnumDirection.Sell)
                        {
                            StockChart.MainChart.ShowSoldPrice(pos.Price, pos.Volume, pos.FloatMoney);
                        }
                    });
                }
            }

            // 图区上方的合约名称和买卖价
            StockChart.StockName.Text = curQuote.InstrumentName + getModeName();
            // Detail header in the form name(code).
            StockDetail.Text = curQuote.InstrumentName + "(" + curQuote.InstrumentCode + ")";
            // Besides filling the panel, this sets StockChart.Yesterday and Prec. The K-data
            // handlers need Yesterday > 0 before they calculate.
            UpdateRightLayout(quote);
            //行情和历史切换
            if (KLineType.SelectedIndex == -1)
            {
                KLineType.SelectedIndex = 0;
            }
            else
            {
                // Calls the handler directly when an index is already selected, because assigning
                // the same index would raise no SelectionChanged. The handler ignores both null
                // arguments.
                KLineType_SelectionChanged(null, null);
            }
            RequestTickData();
        }

        /// <summary>
        /// Decides between zooming and switching instrument. The relevant setting (trend or K-line)
        /// equal to 2 means switch, and any other value means zoom. Holding Ctrl inverts the
        /// choice: KLineMouseOperation 2 with Ctrl held gives false, flipped to true, so the wheel
        /// zooms.
        /// </summary>
        private void KLineView_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            //ctrl加滚轮
            var modekeys = Keyboard.Modifiers;
            bool ctrlPress = false;
            if ((modekeys & ModifierKeys.Control) == ModifierKeys.Control)
            {
                ctrlPress = true;
            }

            bool zoomFlag = true;//放大缩小

            // The trend tip appears only when the trend operation is still 0, never-remind is 0
            // and this instrument has not shown it yet.
            if (CurrentKLineType.enumKType == Common.Enum.EnumKType.Trend && UserSettingLocalCache.TrendMouseOperation == 0
                && UserSettingLocalCache.TrendMouseNeverRemind == 0
                && trendMouseTip)
            {
                trendMouseTip = false;
                ShowMouseWheelMessage("系统设置提醒", "分时鼠标滚轮可设置缩放或切换合约!");
            }
            // Same tip for K-line periods. Tick mode is excluded from it.
            if (CurrentKLineType.enumKType != Common.Enum.EnumKType.Trend && CurrentKLineType.enumKType != Common.Enum.EnumKType.Tick
                    && UserSettingLocalCache.KLineMouseOperation == 0
                    && UserSettingLocalCache.KLineMouseNeverRemind == 0
                    && kLianMouseTip)
            {
                kLianMouseTip = false;
                ShowMouseWheelMessage("系统设置提醒", "K线鼠标滚轮可设置缩放或切换合约!");
            }

            if (CurrentKLineType.enumKType == Common.Enum.EnumKType.Trend)
            {
                if (UserSettingLocalCache.TrendMouseOperation == 2)//切换合约
                {
                    zoomFlag = false;
                }
                else//分时图默认的放大缩小
                {
                    zoomFlag = true;
                }
                if (ctrlPress)
                {
                    zoomFlag = !zoomFlag;
                }
            }
            else if (CurrentKLineType.enumKType != Common.Enum.EnumKType.Trend)
            {
                if (UserSettingLocalCache.KLineMouseOperation == 2)
                {
                    zoomFlag = false;
                }
                else
                {
                    zoomFlag = true;
                }
                if (ctrlPress)
                {
                    zoomFlag = !zoomFlag;
                }
            }

            // A standard wheel notch is 120, so delta is ±1 per notch. Integer division turns a
            // smaller delta such as 60 into 0, which the instrument-switch branch treats as
            // scrolling down.
            int delta = e.Delta / 120;

            if (!zoomFlag)
            {
                // Scrolling up moves to the previous instrument (-1) and down to the next (+1).
                // The list used is selectView when HomeView is "cfd", otherwise quotationView.
                if (System.Windows.Application.Current.MainWindow is MainWindow mainWindow)
                {
                    //上滑 跳到上一个合约
                    if (delta > 0)
                    {
                        if (mainWindow.HomeView == "cfd")
                            mainWindow.selectView.MoveQuote(curQuote, -1);
                        else mainWindow.quotationView.MoveQuote(curQuote, -1);
                    }
                    //下滑 跳到下一个合约
                    else
                    {
                        if (mainWindow.HomeView == "cfd")
                            mainWindow.selectView.MoveQuote(curQuote, 1);
                        else mainWindow.quotationView.MoveQuote(curQuote, 1);
                    }
                }
            }
            else
            {
                // Trend zooms one step per event. K-line moves four steps per notch: Delta 240
                // gives delta 2, count 8 and Key.Up, while Delta -120 gives count 4 and Key.Down.
                if (CurrentKLineType.enumKType == Common.Enum.EnumKType.Trend)
                {
                    KeyPress(1, e.Delta > 0 ? Key.Up : Key.Down);
                }
                else
                {
                    KeyPress(delta < 0 ? delta * -4 : delta * 4, delta > 0 ? Key.Up : Key.Down);
                }
            }
        }

        /// <summary>
        /// Shows at most one tip per view at a time. The window is added to _dialogs before it is
        /// shown, so the next GetTopFrom call sees its position and stacks above it.
        /// </summary>
        private void ShowMouseWheelMessage(string title, string message)
        {
            if (!closeFlag) { return; }
            closeFlag = false;
            NotifyData data = new NotifyData();
            data.Title = title;
            data.Content = message;
            NotificationWindow dialog = new NotificationWindow();
            dialog.Closed += Dialog_Closed;

            dialog.TopFrom = GetTopFrom();
            dialog.LeftFrom = GetLeftFrom();
            _dialogs.Add(dialog);
            dialog.DataContext = data;
            dialog.Show();
        }

        /// <summary>
        /// Frees the one-tip slot and drops the window from the shared list so its position can be
        /// reused.
        /// </summary>
        private void Dialog_Closed(object sender, EventArgs e)
        {
            closeFlag = true;
            NotificationWindow notifyWin = sender as NotificationWindow;
            _dialogs.Remove(notifyWin);
        }

        /// <summary>
        /// The starting height is the work-area bottom minus 10, or the main window's bottom edge
        /// minus 10 when that window is a MainWindow (ActualHeight - 10 when maximized). It then
        /// moves up 110 while another open tip has exactly that TopFrom. For Top 100 and
        /// ActualHeight 800 with one tip at 890, the result is 780. A result of 0 or below restarts
        /// at the work-area bottom.
        /// </summary>
        private double GetTopFrom()
        {
            double topFrom = SystemParameters.WorkArea.Bottom - 10;
            if (System.Windows.Application.Current.MainWindow is MainWindow mainWindow)
            {
                if (mainWindow.WindowState == WindowState.Maximized)
                {
                    topFrom = System.Windows.Application.Current.MainWindow.ActualHeight - 10;
                }
                else
                {
                    topFrom = System.Windows.Application.Current.MainWindow.Top + System.Windows.Application.Current.MainWindow.ActualHeight - 10;
                }
            }
            bool exists = _dialogs.Any(o => o.TopFrom == topFrom);
            while (exists)
            {
                topFrom = topFrom - 110;
                exists = _dialogs.Any(o => o.TopFrom == topFrom);
            }
            if (topFrom <= 0)
            {
                topFrom = SystemParameters.WorkArea.Bottom - 10;
            }
            return topFrom;
        }

        /// <summary>
        /// For a MainWindow, the horizontal start is its right edge minus 10, which is ActualWidth
        /// - 10 when maximized and Left + ActualWidth - 10 otherwise.
        /// </summary>
        private double GetLeftFrom()
        {
            double leftFrom = SystemParameters.WorkArea.Bottom - 10;
            if (System.Windows.Application.Current.MainWindow is MainWindow mainWindow)
            {
                if (mainWindow.WindowState == WindowState.Maximized)
                {
                    leftFrom = mainWindow.ActualWidth - 10;
                }
                else
                {
                    leftFrom = mainWindow.Left + mainWindow.ActualWidth - 10;
                }
            }
            _dialogs.Any(o => o.TopFrom == leftFrom);
            return leftFrom;
        }

        /// <summary>
        /// Key.Down first asks RequestK whether older history should be fetched, then hands the
        /// step count to the chart and refreshes its drawings. The wheel handler and other callers
        /// use this same path.
        /// </summary>
        public void KeyPress(int count, Key key)
        {
            if (key == Key.Down)
            {
                RequestK();
            }
            StockChart.UpdateKey(count, key);
            StockChart.UpdateThumb();
        }

        /// <summary>
        /// Toggles the depth panel between Visible and Collapsed.
        /// </summary>
        public void ShowRightLayout()
        {
            if (RightLayout.Visibility == Visibility.Visible)
            {
                RightLayout.Visibility = Visibility.Collapsed;
            }
            else
            {
                RightLayout.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Fetches an older history page only when currentIndex is positive and the view is near
        /// the start of the loaded data. Trend requests while integer Trend.Count / 1440 is below
        /// 10, so a count of 14399 gives 9 and requests. D1, W1 and MM1 request when fewer than 100
        /// entries lie beyond Range.
        /// </summary>
        private void RequestK()
        {
            bool flag = false;
            if (currentIndex <= 0)
            {
                //当没有上一条数据时，不请求历史数据
                return;
            }
            if (CurrentKLineType.enumKType == Common.Enum.EnumKType.Trend)
            {
                if (StockChart.Trend.Count / 1440 < 10)
                {
                    flag = true;
                }
            }
            else if (CurrentKLineType.enumKType == Common.Enum.EnumKType.D1 || CurrentKLineType.enumKType == Common.Enum.EnumKType.W1 || CurrentKLineType.enumKType == Common.Enum.EnumKType.MM1)
            {
                if (StockChart.DicStocks.Count - StockChart.Range < 100)
                {
                    flag = true;
                }
            }
            //任意分钟K线mod
            else if (CurrentKLineType.enumKType == Common.Enum.EnumKType.MN)
            {
                // For MN the Trend count is divided by AnyMoment before comparing. With AnyMoment
                // 15, Range 50 and 2000 entries: 2000/15 = 133, and 133 - 50 = 83, which is not
                // below 1440/15 = 96, so a request is sent.
                if (StockChart.Trend.Count / StockChart.AnyMoment - StockChart.Range < 1440 / StockChart.AnyMoment)
                {
                    flag = true;
                }
            }
            else if (StockChart.Trend.Count - StockChart.Range <= (StockChart.Range - StockChart.LeftCount - StockChart.RightCount) * 1.5)
            {
                flag = true;
            }

            if (flag)
            {
                T_KDataReq reqA = new T_KDataReq();
                reqA.ContractNo = curQuote.ContractNo1;
                reqA.GoodsNo = curQuote.GoodsNo;
                reqA.type = ReqPeriod;
                // Unlike DoKLineTypeSelection, which sends no index, this passes the cursor from
                // the last answer so the service returns the next older page.
                reqA.index = currentIndex;
                // An empty or missing KlineHttp setting selects RequestKDataNewHttp, and any value
                // selects RequestKDataNew. Both answer events below apply the same conversion.
                if (string.IsNullOrEmpty(ConfigurationManager.AppSettings["KlineHttp"]))
                {
                    BLLFactory.Instance.Quote.RequestKDataNewHttp(reqA);
                }
                else
                {
                    BLLFactory.Instance.Quote.RequestKDataNew(reqA);
                }
            }
        }

        /// <summary>
        /// A right-click on any chart canvas resets the main window's MenuList3 to its first entry.
        /// </summary>
        public void MenuClick()
        {
            if (System.Windows.Application.Current.MainWindow is MainWindow mainWindow)
            {
                mainWindow.ToolBar.MenuList3.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Re-attaches the service handlers (a view can be loaded again after Unloaded), applies
        /// the saved depth count and then the font sizes.
        /// </summary>
        private void KLineView_Loaded(object sender, RoutedEventArgs e)
        {
            RegisterEvent();
            UserSettingLocalCache_QuoteIndexChanged(UserSettingLocalCache.GetQuoteIndex());

            string instrumentCode = null;
            if (string.IsNullOrEmpty(CurrentInstrumentCode))
            {
                try
                {
                    using (FileStream fs = new FileStream(DataDirSetting.ApplicationSystemPath + "\\CurrentInstrument.dll", FileMode.OpenOrCreate))
                    {
                        byte[] buf = new byte[10];
                        var readSize = fs.Read(buf, 0, 10);
                        instrumentCode = Encoding.UTF8.GetString(buf, 0, readSize);
                    }
                }
                catch { }
            }

            var selfList = new ObservableCollection<Quote>();
            var mainList = new ObservableCollection<Quote>();

            var instrumentListSelfChooes = BLLFactory.Instance.InstrumentSelfChoose.DataList;
            var instrumentListMainChooes = BLLFactory.Instance.InstrumentWhiteList.DataList;
            Quote mainQuote = null;
            foreach (var item in BLLFactory.Instance.Quote.DataList)
            {
                if (instrumentListSelfChooes.Any(x => x.InstrumentCode == item.InstrumentCode))
                {
                    selfList.Add(item);
                }
                if (instrumentListMainChooes.Any(x => x.InstrumentCode == item.InstrumentCode && x.IsMain))
                {
                    mainList.Add(item);
                    if (!string.IsNullOrEmpty(instrumentCode))
                    {
                        if (item.InstrumentCode == instrumentCode)
                        {
                            mainQuote = item;
                        }
                    }
                    else if (mainQuote == null)
                    {
                        mainQuote = item;
                    }
                }
            }

            SetFont();
        }

        /// <summary>
        /// Steps the depth panel width with the largest right-side font size. A size of 18 or more
        /// gives 280, 16 or more gives 260, 14 or more gives 240, 12 or more gives 220, and
        /// anything smaller gives 200, so a size of 15 gives 240. The detail header is set 2 units
        /// larger.
        /// </summary>
        public void SetFont()
        {
            if (FontManager.Instance.QuoteDetailFont.MaxRightSize >= 18)
            {
                RightLayout.Width = 280;
            }
            else if (FontManager.Instance.QuoteDetailFont.MaxRightSize >= 16)
            {
                RightLayout.Width = 260;
            }
            else if (FontManager.Instance.QuoteDetailFont.MaxRightSize >= 14)
            {
                RightLayout.Width = 240;
            }
            else if (FontManager.Instance.QuoteDetailFont.MaxRightSize >= 12)
            {
                RightLayout.Width = 220;
            }
            else
            {
                RightLayout.Width = 200;
            }

            StockDetail.FontSize = FontManager.Instance.QuoteDetailFont.MaxRightSize + 2;
            // Each font size is stored in this control's Resources under a fixed key, replacing
            // any earlier value for that key.
            Resources["SellPrice1Size"] = FontManager.Instance.QuoteDetailFont.SellPrice1Size;
            Resources["SellPrice2to10Size"] = FontManager.Instance.QuoteDetailFont.SellPrice2to10Size;
            Resources["BuyPrice1Size"] = FontManager.Instance.QuoteDetailFont.BuyPrice1Size;
            Resources["BuyPrice2to10Size"] = FontManager.Instance.QuoteDetailFont.BuyPrice2to10Size;
            Resources["LastPriceSize"] = FontManager.Instance.QuoteDetailFont.LastPriceSize;

            Resources["ChangeAmountSize"] = FontManager.Instance.QuoteDetailFont.ChangeAmountSize;
            Resources["ChangeRangeSize"] = FontManager.Instance.QuoteDetailFont.ChangeRangeSize;
            Resources["VolumeSize"] = FontManager.Instance.QuoteDetailFont.VolumeSize;
            Resources["DeltaVolumeSize"] = FontManager.Instance.QuoteDetailFont.DeltaVolumeSize;
            Resources["PreSettlementPriceSize"] = FontManager.Instance.QuoteDetailFont.PreSettlementPriceSize;

            Resources["PreClosePriceSize"] = FontManager.Instance.QuoteDetailFont.PreClosePriceSize;
            Resources["OpenPriceSize"] = FontManager.Instance.QuoteDetailFont.OpenPriceSize;
            Resources["HighestPriceSize"] = FontManager.Instance.QuoteDetailFont.HighestPriceSize;
            Resources["LowestPriceSize"] = FontManager.Instance.QuoteDetailFont.LowestPriceSize;
            Resources["RollQuoteSize"] = FontManager.Instance.QuoteDetailFont.RollQuoteSize;
        }

        /// <summary>
        /// Opens or closes the depth-count popup.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            this.popupQuote.IsOpen = !popupQuote.IsOpen;
        }

        /// <summary>
        /// In a custom view (CustonViewFlag), toolbar period changes are ignored unless this is
        /// true.
        /// </summary>
        public bool CustomSelected { get; set; }

        /// <summary>
        /// The checked radio button maps to 0 for one level, 1 for five and 2 for ten. A custom
        /// view applies the choice to itself only. Otherwise the choice is saved, and this view
        /// changes only through the QuoteIndexChanged event it subscribes to.
        /// </summary>
        private void Quote_Click(object sender, RoutedEventArgs e)
        {
            if (OneQuote.IsChecked.Value)
            {
                if (CustonViewFlag)
                {
                    UserSettingLocalCache_QuoteIndexChanged(0);
                }
                else
                {
                    UserSettingLocalCache.SaveQuoteIndex(0);
                }
            }
            if (FiveQuote.IsChecked.Value)
            {
                if (CustonViewFlag)
                {
                    UserSettingLocalCache_QuoteIndexChanged(1);
                }
                else
                {
                    UserSettingLocalCache.SaveQuoteIndex(1);
                }
            }
            if (TenQuote.IsChecked.Value)
            {
                if (CustonViewFlag)
                {
                    UserSettingLocalCache_QuoteIndexChanged(2);
                }
                else
                {
                    UserSettingLocalCache.SaveQuoteIndex(2);
                }
            }
        }

        /// <summary>
        /// Writes the current instrument code as UTF-8. OpenOrCreate keeps an existing file's
        /// bytes, so SetLength cuts off any tail left by a longer earlier code. I/O errors are
        /// swallowed.
        /// </summary>
        private void Current_Exit(object sender, ExitEventArgs e)
        {
            if (!string.IsNullOrEmpty(CurrentInstrumentCode))
            {
                try
                {
                    using (FileStream fs = new FileStream(DataDirSetting.ApplicationSystemPath + "\\CurrentInstrument.dll", FileMode.OpenOrCreate))
                    {
                        byte[] buf = Encoding.UTF8.GetBytes(CurrentInstrumentCode);
                        fs.SetLength(buf.Length);
                        fs.Write(buf, 0, buf.Length);
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Clears both position lines by drawing zeros, then redraws them from the current
        /// positions. Every chart call is marshalled synchronously to the UI thread and skipped
        /// once the main window is closing.
        /// </summary>
        private void Capital_OnCapital()
        {
            var query = BLLFactory.Instance.Position.PositionList.Where(m => m.InstrumentCode == CurrentInstrumentCode);

            if (!MainWindow.is_closing)
            {
                this.Dispatcher.Invoke(() =>
                {
                    StockChart.MainChart.ShowBuyPrice(0, 0, 0);
                    StockChart.MainChart.ShowSoldPrice(0, 0, 0);
                });
            }

            if (query.Count() > 0)
            {
                foreach (var pos in query)
                {
                    if (MainWindow.is_closing) { continue; }
                    this.Dispatcher.Invoke(() =>
                    {
                        if (pos.Direction == Common.Enum.EnumDirection.Buy)
                        {
                            StockChart.MainChart.ShowBuyPrice(pos.Price, pos.Volume, pos.FloatMoney);
                        }
                        if (pos.Direction == Common.Enum.EnumDirection.Sell)
                        {
                            StockChart.MainChart.ShowSoldPrice(pos.Price, pos.Volume, pos.FloatMoney);
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Pops the current index. If one remains it is reselected and 1 is returned: [0,3,5]
        /// becomes [0,3] with index 3 selected. When none remain and the parent is a Border, the
        /// subscription cache for the Border's Tag is cleared and 0 is returned so the caller can
        /// close the view.
        /// </summary>
        public int GoBack()
        {
            if (listPath != null && listPath.Count > 0)
            {
                listPath.RemoveAt(listPath.Count - 1);
            }
            if (listPath != null && listPath.Count > 0)
            {
                var index = listPath.ElementAt(listPath.Count - 1);
                // The selection handler does not add this index again, because it now equals the
                // path's last entry.
                KLineType.SelectedIndex = index;
                CurrentType = CurrentKLineType.enumKType;
                return 1;
            }
            else//最后一个k线需要关闭界面
            {
                if (Parent is Border border)
                {
                    GlobalCache.ClearKLineSub(border.Tag.ToString());
                }
                return 0;
            }
        }

        /// <summary>
        /// 设置报价显示情况
        /// </summary>
        private void UserSettingLocalCache_QuoteIndexChanged(int obj)
        {
            // 0 shows only level 1 of bids and asks, 1 shows levels 1 to 5, and 2 shows all ten.
            // Any other value changes nothing. Each case also checks the matching radio button, so
            // the popup stays in step with the setting.
            switch (obj)
            {
                // One level: rows 2 to 10 are collapsed on both sides.
                case 0:
                    {
                        buy2.Visibility = Visibility.Collapsed;
                        buy3.Visibility = Visibility.Collapsed;
                        buy4.Visibility = Visibility.Collapsed;
                        buy5.Visibility = Visibility.Collapsed;
                        buy6.Visibility = Visibility.Collapsed;
                        buy7.Visibility = Visibility.Collapsed;
                        buy8.Visibility = Visibility.Collapsed;
                        buy9.Visibility = Visibility.Collapsed;
                        buy10.Visibility = Visibility.Collapsed;
                        tbBuy2.Visibility = Visibility.Collapsed;
                        tbBuy3.Visibility = Visibility.Collapsed;
                        tbBuy4.Visibility = Visibility.Collapsed;
                        tbBuy5.Visibility = Visibility.Collapsed;
                        tbBuy6.Visibility = Visibility.Collapsed;
                        tbBuy7.Visibility = Visibility.Collapsed;
                        tbBuy8.Visibility = Visibility.Collapsed;
                        tbBuy9.Visibility = Visibility.Collapsed;
                        tbBuy10.Visibility = Visibility.Collapsed;
                        tbBuyValue2.Visibility = Visibility.Collapsed;
                        tbBuyValue3.Visibility = Visibility.Collapsed;
                        tbBuyValue4.Visibility = Visibility.Collapsed;
                        tbBuyValue5.Visibility = Visibility.Collapsed;
                        tbBuyValue6.Visibility = Visibility.Collapsed;
                        tbBuyValue7.Visibility = Visibility.Collapsed;
                        tbBuyValue8.Visibility = Visibility.Collapsed;
                        tbBuyValue9.Visibility = Visibility.Collapsed;
                        tbBuyValue10.Visibility = Visibility.Collapsed;
                        sold2.Visibility = Visibility.Collapsed;
                        sold3.Visibility = Visibility.Collapsed;
                        sold4.Visibility = Visibility.Collapsed;
                        sold5.Visibility = Visibility.Collapsed;
                        sold6.Visibility = Visibility.Collapsed;
                        sold7.Visibility = Visibility.Collapsed;
                        sold8.Visibility = Visibility.Collapsed;
                        sold9.Visibility = Visibility.Collapsed;
                        sold10.Visibility = Visibility.Collapsed;
                        tbSold2.Visibility = Visibility.Collapsed;
                        tbSold3.Visibility = Visibility.Collapsed;
                        tbSold4.Visibility = Visibility.Collapsed;
                        tbSold5.Visibility = Visibility.Collapsed;
                        tbSold6.Visibility = Visibility.Collapsed;
                        tbSold8.Visibility = Visibility.Collapsed;
                        tbSold9.Visibility = Visibility.Collapsed;
                        tbSold7.Visibility = Visibility.Collapsed;
                        tbSold10.Visibility = Visibility.Collapsed;
                        tbSoldValue2.Visibility = Visibility.Collapsed;
                        tbSoldValue3.Visibility = Visibility.Collapsed;
                        tbSoldValue4.Visibility = Visibility.Collapsed;
                        tbSoldValue5.Visibility = Visibility.Collapsed;
                        tbSoldValue6.Visibility = Visibility.Collapsed;
                        tbSoldValue7.Visibility = Visibility.Collapsed;
                        tbSoldValue8.Visibility = Visibility.Collapsed;
                        tbSoldValue9.Visibility = Visibility.Collapsed;
                        tbSoldValue10.Visibility = Visibility.Collapsed;

                        OneQuote.IsChecked = true;
                    }
                    break;
                // Five levels: rows 2 to 5 are visible and rows 6 to 10 are collapsed.
                case 1:
                    {
                        buy2.Visibility = Visibility.Visible;
                        buy3.Visibility = Visibility.Visible;
                        buy4.Visibility = Visibility.Visible;
                        buy5.Visibility = Visibility.Visible;
                        buy6.Visibility = Visibility.Collapsed;
                        buy7.Visibility = Visibility.Collapsed;
                        buy8.Visibility = Visibility.Collapsed;
                        buy9.Visibility = Visibility.Collapsed;
                        buy10.Visibility = Visibility.Collapsed;
                        tbBuy2.Visibility = Visibility.Visible;
                        tbBuy3.Visibility = Visibility.Visible;
                        tbBuy4.Visibility = Visibility.Visible;
                        tbBuy5.Visibility = Visibility.Visible;
                        tbBuy6.Visibility = Visibility.Collapsed;
                        tbBuy7.Visibility = Visibility.Collapsed;
                        tbBuy8.Visibility = Visibility.Collapsed;
                        tbBuy9.Visibility = Visibility.Collapsed;
                        tbBuy10.Visibility = Visibility.Collapsed;
                        tbBuyValue2.Visibility = Visibility.Visible;
                        tbBuyValue3.Visibility = Visibility.Visible;
                        tbBuyValue4.Visibility = Visibility.Visible;
                        tbBuyValue5.Visibility = Visibility.Visible;
                        tbBuyValue6.Visibility = Visibility.Collapsed;
                        tbBuyValue7.Visibility = Visibility.Collapsed;
                        tbBuyValue8.Visibility = Visibility.Collapsed;
                        tbBuyValue9.Visibility = Visibility.Collapsed;
                        tbBuyValue10.Visibility = Visibility.Collapsed;
                        sold2.Visibility = Visibility.Visible;
                        sold3.Visibility = Visibility.Visible;
                        sold4.Visibility = Visibility.Visible;
                        sold5.Visibility = Visibility.Visible;
                        sold6.Visibility = Visibility.Collapsed;
                        sold7.Visibility = Visibility.Collapsed;
                        sold8.Visibility = Visibility.Collapsed;
                        sold9.Visibility = Visibility.Collapsed;
                        sold10.Visibility = Visibility.Collapsed;
                        tbSold2.Visibility = Visibility.Visible;
                        tbSold3.Visibility = Visibility.Visible;
                        tbSold4.Visibility = Visibility.Visible;
                        tbSold5.Visibility = Visibility.Visible;
                        tbSold6.Visibility = Visibility.Collapsed;
                        tbSold8.Visibility = Visibility.Collapsed;
                        tbSold9.Visibility = Visibility.Collapsed;
                        tbSold7.Visibility = Visibility.Collapsed;
                        tbSold10.Visibility = Visibility.Collapsed;
                        tbSoldValue2.Visibility = Visibility.Visible;
                        tbSoldValue3.Visibility = Visibility.Visible;
                        tbSoldValue4.Visibility = Visibility.Visible;
                        tbSoldValue5.Visibility = Visibility.Visible;
                        tbSoldValue6.Visibility = Visibility.Collapsed;
                        tbSoldValue7.Visibility = Visibility.Collapsed;
                        tbSoldValue8.Visibility = Visibility.Collapsed;
                        tbSoldValue9.Visibility = Visibility.Collapsed;
                        tbSoldValue10.Visibility = Visibility.Collapsed;

                        FiveQuote.IsChecked = true;
                    }
                    break;
                // Ten levels: every row is visible.
                case 2:
                    {
                        buy2.Visibility = Visibility.Visible;
                        buy3.Visibility = Visibility.Visible;
                        buy4.Visibility = Visibility.Visible;
                        buy5.Visibility = Visibility.Visible;
                        buy6.Visibility = Visibility.Visible;
                        buy7.Visibility = Visibility.Visible;
                        buy8.Visibility = Visibility.Visible;
                        buy9.Visibility = Visibility.Visible;
                        buy10.Visibility = Visibility.Visible;
                        tbBuy2.Visibility = Visibility.Visible;
                        tbBuy3.Visibility = Visibility.Visible;
                        tbBuy4.Visibility = Visibility.Visible;
                        tbBuy5.Visibility = Visibility.Visible;
                        tbBuy6.Visibility = Visibility.Visible;
                        tbBuy7.Visibility = Visibility.Visible;
                        tbBuy8.Visibility = Visibility.Visible;
                        tbBuy9.Visibility = Visibility.Visible;
                        tbBuy10.Visibility = Visibility.Visible;
                        tbBuyValue2.Visibility = Visibility.Visible;
                        tbBuyValue3.Visibility = Visibility.Visible;
                        tbBuyValue4.Visibility = Visibility.Visible;
                        tbBuyValue5.Visibility = Visibility.Visible;
                        tbBuyValue6.Visibility = Visibility.Visible;
                        tbBuyValue7.Visibility = Visibility.Visible;
                        tbBuyValue8.Visibility = Visibility.Visible;
                        tbBuyValue9.Visibility = Visibility.Visible;
                        tbBuyValue10.Visibility = Visibility.Visible;
                        sold2.Visibility = Visibility.Visible;
                        sold3.Visibility = Visibility.Visible;
                        sold4.Visibility = Visibility.Visible;
                        sold5.Visibility = Visibility.Visible;
                        sold6.Visibility = Visibility.Visible;
                        sold7.Visibility = Visibility.Visible;
                        sold8.Visibility = Visibility.Visible;
                        sold9.Visibility = Visibility.Visible;
                        sold10.Visibility = Visibility.Visible;
                        tbSold2.Visibility = Visibility.Visible;
                        tbSold3.Visibility = Visibility.Visible;
                        tbSold4.Visibility = Visibility.Visible;
                        tbSold5.Visibility = Visibility.Visible;
                        tbSold6.Visibility = Visibility.Visible;
                        tbSold8.Visibility = Visibility.Visible;
                        tbSold9.Visibility = Visibility.Visible;
                        tbSold7.Visibility = Visibility.Visible;
                        tbSold10.Visibility = Visibility.Visible;
                        tbSoldValue2.Visibility = Visibility.Visible;
                        tbSoldValue3.Visibility = Visibility.Visible;
                        tbSoldValue4.Visibility = Visibility.Visible;
                        tbSoldValue5.Visibility = Visibility.Visible;
                        tbSoldValue6.Visibility = Visibility.Visible;
                        tbSoldValue7.Visibility = Visibility.Visible;
                        tbSoldValue8.Visibility = Visibility.Visible;
                        tbSoldValue9.Visibility = Visibility.Visible;
                        tbSoldValue10.Visibility = Visibility.Visible;

                        TenQuote.IsChecked = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// DateTime ticks (100 ns units) of the last refresh. Quote_OnQuoteChanged updates it once
        /// more than 2,000,000 ticks (0.2 s) have passed.
        /// </summary>
        public long lastRightLayoutTickDate { get; set; }

        /// <summary>
        /// Color string given to a tick row whose price lies strictly between the best bid and the
        /// best ask.
        /// </summary>
        public string lastBidVolumeForeground { get; set; }

        public void RequestTickData()
        {
            KDataRequest reqT = new KDataRequest();
            reqT.InstrumentCode = CurrentInstrumentCode;
        }

        /// <summary>
        /// Returns early for a custom view that is not CustomSelected, before any quote is loaded,
        /// or with no selection. Otherwise it resets the day offset and custom minutes, prompts for
        /// MN or MD values, records the path and requests fresh data. It then reloads each chart's
        /// saved drawings for this instrument and period, and redraws condition-order lines.
        /// </summary>
        private void KLineType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (CustonViewFlag)
            {
                if (!CustomSelected)
                {
                    return;
                }
            }
            if (curQuote == null)
            {
                return;
            }
            if (KLineType.SelectedIndex < 0)
            {
                return;
            }

            StockChart.Day = 0;
            StockChart.AnyMoment = 0;
            // MN and MD open an input dialog. A valid entry sets the custom span and runs
            // DoKLineTypeSelection itself.
            if (enumKType == Common.Enum.EnumKType.MN)
            {
                ListViewItem_MouseLeftButtonUp();
            }
            if (enumKType == Common.Enum.EnumKType.MD)
            {
                ListViewItem_MouseLeftButtonUpMD();
            }
            if (KLineType.SelectedIndex > -1)
            {
                if (curQuote == null)
                {
                    var firstMain = BLLFactory.Instance.InstrumentWhiteList.DataList.Where(m => m.IsMain == true).First();
                    if (firstMain != null)
                    {
                        var mw = BLLFactory.Instance.Quote.GetQuoteByInstrumentID(firstMain.InstrumentId);
                        if (mw != null)
                        {
                            LoadStockOnNotSame(mw);
                            return;
                        }
                    }
                }
                var curIndex = -1;
                // Adds the index only when it differs from the last entry of the navigation path,
                // which GoBack walks.
                if (listPath != null && listPath.Count > 0)
                {
                    curIndex = listPath.ElementAt(listPath.Count - 1);//获取最后一个索引
                }
                if (curIndex != KLineType.SelectedIndex)
                {
                    listPath.Add(KLineType.SelectedIndex);
                }

                // Old bars are dropped before the new request, so answers for the new period are
                // not merged with bars of the previous one.
                StockChart.Trend.Clear();
                StockChart.DicStocks.Clear();
                DoKLineTypeSelection();
            }
            // Drawings are loaded per instrument code, toolbar index and chart name, so each
            // period keeps its own set.
            StockChart.MainChart.Canvas.LoadThumb(CurrentInstrumentCode, KLineType.SelectedIndex.ToString(), "MainChart");
            StockChart.ChartGroupA.Canvas.LoadThumb(CurrentInstrumentCode, KLineType.SelectedIndex.ToString(), "VolChart");
            StockChart.ChartGroupB.Canvas.LoadThumb(CurrentInstrumentCode, KLineType.SelectedIndex.ToString(), "RSIChart");
            StockChart.ChartGroupC.Canvas.LoadThumb(CurrentInstrumentCode, KLineType.SelectedIndex.ToString(), "MACDChart");

            // Passes false because the drawings were just reloaded above, so a separate refresh is
            // not needed.
            AddPlaceOrderLine(false);
        }

        /// <summary>
        /// Asks for a custom minute period. Only whole numbers 1 to 60 are accepted: "15" sets
        /// AnyMoment to 15 and reloads. "0", "90" or text shows a message and leaves AnyMoment at
        /// the 0 set by the selection handler. Cancelling the dialog does nothing.
        /// </summary>
        public void ListViewItem_MouseLeftButtonUp()
        {
            var item = KLineType.SelectedValue as ToolBarItem;
            if (item == null) { return; }
            if (item.enumKType == Common.Enum.EnumKType.MN)
            {
                AnyWindow any = new AnyWindow();
                any.Owner = System.Windows.Application.Current.MainWindow;
                if (any.ShowDialog().Value)
                {
                    var anyMoment = 0;
                    if (int.TryParse(any.InputString, out anyMoment))
                    {
                        if (anyMoment > 0 && anyMoment <= 60)
                        {
                            StockChart.AnyMoment = anyMoment;
                            DoKLineTypeSelection();
                        }
                        else
                        {
                            MessageBox.Show("请输入1-60分钟!");
                        }
                    }
                    else
                    {
                        MessageBox.Show("请输入1-60分钟!");
                    }
                }
            }
        }

        /// <summary>
        /// Same prompt for a custom day span. Only 1 to 30 is accepted, and the value is stored in
        /// AnyDay before reloading.
        /// </summary>
        public void ListViewItem_MouseLeftButtonUpMD()
        {
            if ((KLineType.SelectedValue as ToolBarItem).enumKType == Common.Enum.EnumKType.MD)
            {
                AnyWindow any = new AnyWindow();
                any.Owner = System.Windows.Application.Current.MainWindow;
                if (any.ShowDialog().Value)
                {
                    var anyMoment = 0;
                    if (int.TryParse(any.InputString, out anyMoment))
                    {
                        if (anyMoment > 0 && anyMoment <= 30)
                        {
                            StockChart.AnyDay = anyMoment;
                            DoKLineTypeSelection();
                        }
                        else
                        {
                            MessageBox.Show("请输入1-30天!");
                        }
                    }
                    else
                    {
                        MessageBox.Show("请输入1-30天!");
                    }
                }
            }
        }

        /// <summary>
        /// 当前选定的k线类型
        /// </summary>
        public ToolBarItem CurrentKLineType { get; set; }

        private string CalcContractNo { get; set; }

        /// <summary>
        /// Copies the selection into CurrentKLineType and CurrentType, and resets currentIndex to
        /// -1 so RequestK stays idle until an answer arrives. It then sets the chart mode, session
        /// bounds and request routing, and sends the request for the latest data.
        /// </summary>
        public void DoKLineTypeSelection()
        {
            ToolBarItem item = KLineType.SelectedItem as ToolBarItem;
            CurrentKLineType = item;
            CurrentType = item.enumKType;
            currentIndex = -1;
            StockChart?.SetModeNew(item);
            StockChart.LeftCount = 0; StockChart.RightCount = 0;

            // Requires a product whose productCode equals the current instrument code.
            // FirstOrDefault returns null otherwise, and reading cat_id then throws.
            var protoBody = BLLFactory.Instance.Instrument.ProductList.FirstOrDefault(x => x.productCode == CurrentInstrumentCode);
            // For categories 5 and above, routing uses the main instrument's product code and id.
            // Otherwise it uses the loaded quote. DispatcherConverter fields are static, so the
            // view that selected last decides the values for the whole application.
            if (protoBody.cat_id >= 5)//股票类型
            {
                var instrument = BLLFactory.Instance.InstrumentWhiteList.GetMainInstrumentByMasterCode(CurrentInstrumentCode);
                if (instrument != null)
                {
                    ServiceProxy.DispatcherConverter.GoodsNo = instrument.ProductCode ?? "";
                    ServiceProxy.DispatcherConverter.ContractNo1 = instrument.InstrumentId.ToString() ?? "";
                }
            }
            else
            {
                ServiceProxy.DispatcherConverter.GoodsNo = curQuote.GoodsNo;
                ServiceProxy.DispatcherConverter.ContractNo1 = curQuote.ContractNo1;
            }

            if (curQuote != null)
            {
                StockChart.StockName.Text = curQuote.InstrumentName + getModeName();
            }
            StockChart.CleanCircelChart();
            StockChart.ShowHCutLine();

            if (!string.IsNullOrEmpty(CurrentInstrumentCode))
            {
                // Runs before the request so StockChart._endTime is ready. Quote_OnQuoteChanged
                // compares quote times against it.
                curStartEndTime();

                T_KDataReq reqA = new T_KDataReq();
                // Only periods with a nonzero ReqPeriod send a request. The null index asks
                // without a paging cursor, unlike RequestK.
                if (ReqPeriod != 0)
                {
                    reqA.type = ReqPeriod;
                    reqA.ContractNo = curQuote.ContractNo1;
                    reqA.GoodsNo = curQuote.GoodsNo;
                    reqA.index = null;
                    if (string.IsNullOrEmpty(ConfigurationManager.AppSettings["KlineHttp"]))
                    {
                        BLLFactory.Instance.Quote.RequestKDataNewHttp(reqA);
                    }
                    else
                    {
                        BLLFactory.Instance.Quote.RequestKDataNew(reqA);
                    }
                }
            }
            var mainWindow = System.Windows.Application.Current.MainWindow as MainWindow;
            if (mainWindow != null)
            {
                var navTab = mainWindow.FindName("NavigationBar") as TabControl;
                if (navTab != null)
                {
                    // Selects tab index 4 of the main window's NavigationBar. Group heights are
                    // then set on the main window's klineView, which need not be this instance.
                    navTab.SelectedIndex = 4;
                }
                mainWindow.klineView?.StockChart.SetGroupHeight();
            }

            if (!MainWindow.is_closing)
            {
                // Gets TickList's ScrollViewer through its automation peer and scrolls to the end,
                // so the newest tick is visible after a reload.
                this.Dispatcher.Invoke(() =>
                {
                    var peer = new ListViewAutomationPeer(TickList).GetPattern(PatternInterface.Scroll) as ScrollViewerAutomationPeer;
                    if (peer != null)
                    {
                        ScrollViewer scroll = peer.Owner as ScrollViewer;
                        if (scroll != null)
                        {
                            scroll.ScrollToEnd();
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Drops answers whose Period differs from the current toolbar item's Period, or that are
        /// for another instrument, so a late answer for a previous selection is ignored. Accepted
        /// bars are converted and merged on the UI thread, and then the chart is recalculated and
        /// marked ready for live quotes.
        /// </summary>
        private void Quote_OnKData(KDataRequest arg1, List<T_KData> arg2)
        {
            if (CurrentKLineType.Period != (int)arg1.Period)
            {
                return;
            }
            if (arg1.InstrumentCode == CurrentInstrumentCode)
            {
                // Stores the answer's index as the cursor for the next RequestK page.
                currentIndex = arg1.index;
                if (!MainWindow.is_closing)
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        Stock tmpStock = null;
                        for (int i = 0; arg2 != null && i < arg2.Count; i++)
                        {
                            var item = arg2.ElementAt(i);
                            // Bars with Open of 0 or less are skipped. tmpStock then still points
                            // at the last kept bar, so the average-price fallback skips them as
                            // well.
                            if (item.Open <= 0) continue;
                            // Date packs year*10000 + month*100 + day. These three lines take the
                            // parts apart with integer division and subtraction.
                            int year = item.Date / 10000;
                            int month = (item.Date - year * 10000) / 100;
                            int day = item.Date - year * 10000 - month * 100;

                            // Time packs hour*10000 + minute*100 + second, so 93015 gives 9, 30
                            // and 15.
                            int hour = item.Time / 10000;
                            int minu = item.Time / 100 % 100;
                            int second = item.Time % 100;

                            Stock model = new Stock()
                            {
                                Date = new DateTime(year, month, day, hour, minu, second),
                                Amount = item.Amount,
                                Close = item.Close,
                                High = item.High,
                                Low = item.Low,
                                Open = item.Open,
                                Volume = item.Volume,
                                TodayVolume = item.TodayVolume
                            };

                            // A bar whose AvgPrice is 0 inherits the previous bar's average. The
                            // first bar of an answer has no predecessor and keeps 0.
                            try
                            {
                                // 均价兼容处理 如果行情为0 默认为上一条的均价
                                if (tmpStock != null && item.AvgPrice == 0)
                                {
                                    model.AvgPrice = tmpStock.AvgPrice;
                                }
                                else
                                {
                                    model.AvgPrice = item.AvgPrice;
                                }
                            }
                            catch { }

                            if (arg1.Period == Common.Enum.EnumKPeriod.M1)
                            {
                                // 当天成交量
                                model.TodayVolume = item.TodayVolume;
                            }
                            tmpStock = model;
                            // Minute periods go into Trend keyed by minute and D1 goes into
                            // DicStocks keyed by day. The indexer overwrites an existing key, so a
                            // re-delivered bar replaces the old one instead of being duplicated.
                            // No other period is stored here.
                            if (arg1.Period == Common.Enum.EnumKPeriod.M1
                                || arg1.Period == Common.Enum.EnumKPeriod.M3
                                || arg1.Period == Common.Enum.EnumKPeriod.M5
                                || arg1.Period == Common.Enum.EnumKPeriod.M10
                                || arg1.Period == Common.Enum.EnumKPeriod.M15
                                || arg1.Period == Common.Enum.EnumKPeriod.M30
                                || arg1.Period == Common.Enum.EnumKPeriod.M60
                                || arg1.Period == Common.Enum.EnumKPeriod.M120
                                || arg1.Period == Common.Enum.EnumKPeriod.M240
                                )
                            {
                                StockChart.Trend[model.Date.ToString(TrendKey)] = model;
                            }
                            if (arg1.Period == Common.Enum.EnumKPeriod.D1
                                )
                            {
                                StockChart.DicStocks[model.Date.ToString(StockKey)] = model;
                            }

                        }

                        // The first product whose productCode equals the instrument's ProductCode
                        // supplies the chart's product settings.
                        var itemsList = BLLFactory.Instance.Instrument.ProductList;
                        var ibInfo = BLLFactory.Instance.InstrumentWhiteList.GetInstrumentByInstrumentCode(arg1.InstrumentCode);
                        var itm = itemsList.Where(m => m.productCode != null && m.productCode.Equals(ibInfo.ProductCode)).ToList();
                        if (itm != null && itm.Count > 0)
                        {
                            var data = itm.ElementAt(0);
                            StockChart?.SetProduct(data);
                        }
                        // Calculation waits for a positive reference price. UpdateRightLayout sets
                        // StockChart.Yesterday from PreSettlementPrice.
                        if (StockChart.Yesterday > 0)
                        {
                            StockChart.Calculate(true, false);
                            StockChart.UpdateKLine(true);
                            StockChart.ShowHCutLine();
                        }
                        // From here on, Quote_OnQuoteChanged applies live quotes to the chart.
                        is_quote_init = true;
                        StockChart.UpdateThumb();
                    });

                }
                // Written at Error level for every accepted answer, even when the main window is
                // closing.
                AppGlobal.Logger.Error($"++++++++++++++++++end load data InstrumentCode:{arg1.InstrumentCode} Period:{ arg1.Period.ToString()}");
            }
        }

        /// <summary>
        /// Same conversion as Quote_OnKData, but for KLineDto rows from the HTTP channel. The
        /// period and instrument filters, paging cursor, storage rules and init flag all match it.
        /// It writes no log line.
        /// </summary>
        private void Quote_OnKDataHttp(KDataRequest arg1, List<KLineDto> arg2)
        {
            if (CurrentKLineType.Period != (int)arg1.Period)
            {
                return;
            }
            if (arg1.InstrumentCode == CurrentInstrumentCode)
            {
                // Paging cursor for the next RequestK, taken from this HTTP answer.
                currentIndex = arg1.index;
                if (!MainWindow.is_closing)
                {
                    this.Dispatcher.Invoke(() =>
                    {
                        Stock tmpStock = null;
                        for (int i = 0; arg2 != null && i < arg2.Count; i++)
                        {
                            var item = arg2.ElementAt(i);
                            // Bars without a positive Open are skipped, as in the other channel.
                            if (item.Open <= 0) continue;
                            int year = item.Date / 10000;
                            int month = (item.Date - year * 10000) / 100;
                            int day = item.Date - year * 10000 - month * 100;

                            int hour = item.Time / 10000;
                            int minu = item.Time / 100 % 100;
                            int second = item.Time % 100;
                            Stock model = new Stock()
                            {
                                Date = new DateTime(year, month, day, hour, minu, second),
                                Amount = item.Amount,
                                Close = item.Close,
                                High = item.High,
                                Low = item.Low,
                                Open = item.Open,
                                Volume = item.Volume,
                                TodayVolume = item.TodayVolume
                            };

                            try
                            {
                                // 均价兼容处理 如果行情为0 默认为上一条的均价
                                if (tmpStock != null && item.AvgPrice == 0)
                                {
                                    model.AvgPrice = tmpStock.AvgPrice;
                                }
                                else
                                {
                                    model.AvgPrice = item.AvgPrice;
                                }
                            }
                            catch { }

                            if (arg1.Period == Common.Enum.EnumKPeriod.M1)
                            {
                                // 当天成交量
                                model.TodayVolume = item.TodayVolume;
                            }
                            tmpStock = model;
                            if (arg1.Period == Common.Enum.EnumKPeriod.M1
                                || arg1.Period == Common.Enum.EnumKPeriod.M3
                                || arg1.Period == Common.Enum.EnumKPeriod.M5
                                || arg1.Period == Common.Enum.EnumKPeriod.M10
                                || arg1.Period == Common.Enum.EnumKPeriod.M15
                                || arg1.Period == Common.Enum.EnumKPeriod.M30
                                || arg1.Period == Common.Enum.EnumKPeriod.M60
                                || arg1.Period == Common.Enum.EnumKPeriod.M120
                                || arg1.Period == Common.Enum.EnumKPeriod.M240
                                )
                            {
                                // Minute periods are stored by minute key, and a repeat of a key
                                // replaces the earlier bar.
                                StockChart.Trend[model.Date.ToString(TrendKey)] = model;
                            }
                            if (arg1.Period == Common.Enum.EnumKPeriod.D1
                                )
                            {
                                // Daily bars are stored by day key.
                                StockChart.DicStocks[model.Date.ToString(StockKey)] = model;
                            }

                        }

                        var itemsList = BLLFactory.Instance.Instrument.ProductList;
                        var ibInfo = BLLFactory.Instance.InstrumentWhiteList.GetInstrumentByInstrumentCode(arg1.InstrumentCode);
                        var itm = itemsList.Where(m => m.productCode != null && m.productCode.Equals(ibInfo.ProductCode)).ToList();
                        if (itm != null && itm.Count > 0)
                        {
                            var data = itm.ElementAt(0);
                            StockChart?.SetProduct(data);
                        }
                        if (StockChart.Yesterday > 0)
                        {
                            StockChart.Calculate(true, false);
                            StockChart.UpdateKLine(true);
                            StockChart.ShowHCutLine();
                        }
                        // Opens the gate for live quote updates.
                        is_quote_init = true;
                        StockChart.UpdateThumb();
                    });

                }
            }
        }

        /// <summary>
        /// Drops quotes whose UpdateTime is more than 10 minutes behind the local clock, and quotes
        /// for other instruments. It keeps lastQuote even before init. It then updates the depth
        /// panel, adds a tick row, and feeds the chart when the cumulative volume has changed.
        /// </summary>
        private void Quote_OnQuoteChanged(Quote obj)
        {
            DebugAllQuoteCount++;
            if (obj.UpdateTime.AddMinutes(10) < DateTime.Now)
            {
                return;
            }
            if (obj.InstrumentCode != CurrentInstrumentCode)
            {
                return;
            }
            DebugQuoteCount++;
            lastQuote = obj;
            if (!is_quote_init) { return; }
            // A working copy of the fields needed below, so later changes to the shared quote
            // object do not affect this update.
            Quote queryQuote = new Quote()
            {
                InstrumentId = obj.InstrumentId,
                BidPrice = obj.BidPrice,
                AskPrice = obj.AskPrice,
                InstrumentCode = obj.InstrumentCode ?? "",
                UpdateTime = obj.UpdateTime,
                LastPrice = obj.LastPrice,
                Precision = obj.Precision,
                DeltaVolume = obj.DeltaVolume,
                OpenPrice = obj.OpenPrice,
                HighestPrice = obj.HighestPrice,
                LowestPrice = obj.LowestPrice,
                Volume = obj.Volume,
                PreSettlementPrice = obj.PreSettlementPrice,
                kLineTime = obj.kLineTime,
                AvgPrice = obj.AvgPrice,
            };

            // Prices are scaled by 10^7 and truncated before the comparison. Differences below
            // 1e-7 therefore count as equal: 1.00000001 and 1.0 both become 10000000, which gives
            // the third color.
            long iLastPrice = (long)(queryQuote.LastPrice * 10000000);
            long iYicang = (long)(queryQuote.PreSettlementPrice * 10000000);

            if (iLastPrice > iYicang)
            {
                queryQuote.LastPriceForeground = "#FF3C39";
            }
            else if (iLastPrice < iYicang)
            {
                queryQuote.LastPriceForeground = "#00E700";
            }
            else
            {
                queryQuote.LastPriceForeground = "#FFFFFF";
            }
            if (obj.InstrumentCode == CurrentInstrumentCode && !MainWindow.is_closing)
            {
                this.Dispatcher.Invoke(() =>
                {
                    try
                    {
                        // The depth panel updates for every accepted quote, whether or not volume
                        // changed.
                        UpdateRightLayout(obj);
                        if (DateTime.Now.Ticks - lastRightLayoutTickDate > 2000000)
                        {
                            lastRightLayoutTickDate = DateTime.Now.Ticks;
                        }

                        // A row is added only when there was trade volume and the cumulative
                        // Volume differs from the last row's. A repeated quote carrying the same
                        // Volume is ignored.
                        if (queryQuote.DeltaVolume > 0 && last_today_volume != queryQuote.Volume)
                        {
                            try
                            {
                                last_today_volume = queryQuote.Volume;
                                Quote newData = new Quote()
                                {
                                    LastPrice = queryQuote.LastPrice,
                                    UpdateTime = queryQuote.UpdateTime,
                                    DeltaVolume = queryQuote.DeltaVolume,
                                    Precision = queryQuote.Precision,
                                };
                                newData.LastPriceForeground = "#FFFFFF";
                                lastBidVolumeForeground = "#FF3C39";
                                // The price color compares directly against pre-settlement here,
                                // without the scaling used above.
                                if (newData.LastPrice < queryQuote.PreSettlementPrice)
                                {
                                    newData.LastPriceForeground = "#00E700";
                                }
                                else if (newData.LastPrice > queryQuote.PreSettlementPrice)
                                {
                                    newData.LastPriceForeground = "#FF3C39";
                                }
                                else
                                {
                                    newData.LastPriceForeground = "#FFFFFF";
                                }
                                // At or above the best ask, the trade gets the BrushRed value, and
                                // at or below the best bid the BrushGreen value. A null AskPrices
                                // or BidPrices array throws into the inner catch, which adds no
                                // row, but the chart update after it still runs.
                                if (newData.LastPrice >= obj.AskPrices[0])
                                {
                                    newData.BidVolumeForeground = "#FF3C39";
                                    lastBidVolumeForeground = "#FF3C39";
                                }
                                else if (newData.LastPrice <= obj.BidPrices[0])
                                {
                                    newData.BidVolumeForeground = "#00E700";
                                    lastBidVolumeForeground = "#00E700";
                                }
                                else
                                {
                                    newData.BidVolumeForeground = lastBidVolumeForeground;
                                }

                                // Rows are added only while ScrollIntoViewFlag is set. Past 200
                                // rows the list is cut to its last 50 before the new row is added,
                                // so 201 rows become 51.
                                if (GlobalCache.ScrollIntoViewFlag)
                                {
                                    if (Ticks.Count > 200)
                                    {
                                        var lts = Ticks.ToList();
                                        Ticks.Clear();
                                        for (int k = lts.Count - 50; k < lts.Count; k++)
                                        {
                                            Ticks.Add(lts[k]);
                                        }
                                        lts = null;
                                    }
                                    Ticks.Add(newData);
                                    TickList.ScrollIntoView(newData);
                                }
                            }
                            catch
                            {

                            }
                            // When the chart reports a change (1), indicators are recalculated and
                            // the bars redrawn.
                            if (StockChart.UpdateTick(queryQuote) == 1)
                            {
                                StockChart.Calculate(true, false);
                                StockChart.UpdateKLine(true);
                                // A quote past the session end starts a fresh selection, which
                                // recomputes the session bounds and requests new data.
                                if (queryQuote.UpdateTime > StockChart._endTime)
                                {
                                    DoKLineTypeSelection();
                                }
                            }
                        }
                    }
                    catch (Exception ex) { AppGlobal.Logger.Error("Quote_OnQuoteChanged错误", ex); }
                });
            }
        }

        private void Trade_OnCreateConditionOrderError()
        {
            AddPlaceOrderLine();
        }

        /// <summary>
        /// Any change in the shared condition-order list redraws the order lines on the main chart.
        /// </summary>
        private void ConditionOrder_OnConditionOrderListChanged()
        {
            AddPlaceOrderLine();
        }

        /// <summary>
        /// Redraws condition-order lines for this instrument. An order is kept when IsAvaliable and
        /// IsOver are both 0 and its goods code and dominant contract match curQuote. Existing
        /// lines are cleared first, and each order becomes one PlaceOrder line named by its id with
        /// a single point at SpecifiedNum. Passing false skips the final refresh.
        /// </summary>
        private void AddPlaceOrderLine(bool updateThumb = true)
        {
            if (curQuote == null)
            {
                return;
            }
            // Invoke runs synchronously, so the lines are rebuilt before this method returns, even
            // when it is called from another thread.
            this.Dispatcher.Invoke(() =>
            {
                var popConditionOrderList = BLLFactory.Instance.ConditionOrder.ConditionOrderList.Where(s => s.IsAvaliable == 0 && s.IsOver == 0
                && s.GoodsCode == curQuote.GoodsNo && s.CurrentDominantContract == curQuote.CurrentDominantContract);
                StockChart.MainChart.Canvas.ClearnMomentThumb();
                foreach (var item in popConditionOrderList)
                {
                    ThumbModel thumb = new ThumbModel();
                    thumb.Name = item.ConditionOrderId.ToString();
                    thumb.MomentFlag = true;
                    thumb.Dic = new Dictionary<string, string>();
                    // The order's flags travel as strings in the line's dictionary.
                    thumb.Dic.Add("IsAction", item.IsAction.ToString());
                    thumb.Dic.Add("UpDown", item.UpDown.ToString());
                    thumb.Dic.Add("BoardLogCount", item.BoardLogCount.ToString());
                    thumb.Mode = LineMode.PlaceOrder;
                    thumb.Points = new List<PointModel>();
                    PointModel point = new PointModel();
                    point.Value = double.Parse(item.SpecifiedNum.ToString());
                    thumb.Points.Add(point);
                    StockChart.MainChart.Canvas.AddMomentThumb(thumb);
                }
                if (updateThumb)
                {
                    StockChart.MainChart.Canvas.UpdateThumb(true);
                }
            });
        }

        /// <summary>
        /// symbol is 0 when the order price is below the last traded price, 1 when it is at or
        /// above, and 0 when no quote has arrived. OpType 1 creates, 2 updates and 3 removes a
        /// condition order. Any other value sends nothing.
        /// </summary>
        private void Canvas_OnPlanceOrderChange(PlaceOrder obj)
        {
            int symbol = 0;
            if (lastQuote != null)
            {
                if (obj.SpecifiedNum < lastQuote.LastPrice)
                {
                    symbol = 0;
                }
                else
                {
                    symbol = 1;
                }
            }
            var ibInfo = BLLFactory.Instance.InstrumentWhiteList.GetInstrumentByInstrumentCode(curQuote.InstrumentCode);
            //新增
            if (obj.OpType == 1)
            {
                RequestConditionOrderBody body = new RequestConditionOrderBody();
                body.isAction = obj.IsAction;
                // The contract number is parsed from the quote's CurrentDominantContract, and
                // goodsId is taken from the instrument info's Commission.
                body.contract = int.Parse(curQuote.CurrentDominantContract);
                body.goodsId = (int)ibInfo.Commission;
                body.boardLogCount = obj.BoardLogCount;
                body.reservePrice = null;//预留价
                body.upDown = obj.UpDown;
                body.symbol = symbol;
                body.specifiedNum = decimal.Parse(obj.SpecifiedNum.ToString());
                BLLFactory.Instance.ConditionOrder.SaveHttp(body);
            }
            else if (obj.OpType == 2)//修改
            {
                // An id of 0 first redraws the lines, then still sends the update below.
                if (obj.ConditionOrderId == 0)//更新堵价订单(特殊处理)
                {
                    AddPlaceOrderLine();
                }
                RequestConditionOrderBody body = new RequestConditionOrderBody();
                body.conditionOrderId = obj.ConditionOrderId;
                body.boardLogCount = obj.BoardLogCount;
                body.reservePrice = null;//预留价
                body.symbol = symbol;
                body.specifiedNum = Decimal.Parse(obj.SpecifiedNum.ToString());
                BLLFactory.Instance.ConditionOrder.UpdateHttp(body);
            }
            else if (obj.OpType == 3)//删除
            {
                BLLFactory.Instance.ConditionOrder.RemoveHttp(obj.ConditionOrderId);
            }
        }

        /// <summary>
        /// Sets the tick size and the session window from the product's open and close times. These
        /// are millisecond offsets from the epoch shifted to local time, and only their time of day
        /// is used. The open time falls back from openTime1 to openTime2 to openTime3, and the
        /// close time comes from closeTime3. First throws when no whitelisted instrument has the
        /// current code.
        /// </summary>
        private void curStartEndTime()
        {
            var instrumentList = BLLFactory.Instance.InstrumentWhiteList.DataList;
            var lstByInstrumentId = instrumentList.Where(m => m.InstrumentCode == CurrentInstrumentCode);
            var instrument = lstByInstrumentId.First();
            var productList = BLLFactory.Instance.Instrument.ProductList.Where(m => m.productCode == instrument.ProductCode);
            if (productList.Count() > 0)
            {
                var product = productList.First();
                StockChart.TickSize = product.tickSize;
                var dt = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
                int lngStartTime;
                if (!int.TryParse(product.openTime1, out lngStartTime))
                {
                    if (!int.TryParse(product.openTime2, out lngStartTime))
                    {
                        int.TryParse(product.openTime3, out lngStartTime);
                    }
                }
                DateTime openTime1 = dt.AddMilliseconds(lngStartTime);
                int.TryParse(product.closeTime3, out Int32 lngEndTime);
                DateTime closeTime3 = dt.AddMilliseconds(lngEndTime);
                // For these product codes the window is openTime3 to closeTime2 instead.
                if (product.productCode == ("HSI50") || product.productCode == ("MHI50") || product.productCode == ("HSI") || product.productCode == ("MHI") || product.productCode == ("HHI") || product.productCode == ("MCH") || product.productCode == ("CUS") || product.productCode == ("CN") || product.productCode == ("UC"))
                {
                    Int32.TryParse(product.openTime3, out lngStartTime);
                    openTime1 = dt.AddMilliseconds(lngStartTime);

                    Int32.TryParse(product.closeTime2, out lngEndTime);
                    closeTime3 = dt.AddMilliseconds(lngEndTime);
                }
                if (instrument != null)
                {
                    var t1 = new TimeSpan(openTime1.Hour, openTime1.Minute, openTime1.Second);
                    var t2 = new TimeSpan(closeTime3.Hour, closeTime3.Minute, closeTime3.Second);
                    // A session with open before close lies within today. Otherwise it crosses
                    // midnight: with open 18:00 and close 05:00 at 10:00, now is before 18:00, so
                    // the window is yesterday 18:00 to today 05:00. At 20:00 it would be today
                    // 18:00 to tomorrow 05:00.
                    if (t1 < t2)
                    {
                        StockChart._startTime = DateTime.Today.Add(t1);
                        StockChart._endTime = DateTime.Today.Add(t2);
                    }
                    else
                    {
                        if (DateTime.Now.TimeOfDay < t1)
                        {
                            StockChart._startTime = DateTime.Today.AddDays(-1).Add(t1);
                            StockChart._endTime = DateTime.Today.Add(t2);
                        }
                        else
                        {
                            StockChart._startTime = DateTime.Today.Add(t1);
                            StockChart._endTime = DateTime.Today.AddDays(1).Add(t2);
                        }
                    }
                    StockChart.showStartEndTime();
                }
            }
        }

        /// <summary>
        /// 根据k线类型切换名称
        /// </summary>
        /// <returns></returns>
        private string getModeName()
        {
            // With no type yet, selects the first toolbar entry (which can raise SelectionChanged)
            // and uses that item. The switch maps each type to its title suffix. MN shows the
            // custom minutes, so 15 gives "(15分)", and MD and unlisted types get an empty suffix.
            if (CurrentKLineType == null)
            {
                KLineType.SelectedIndex = 0;
                CurrentKLineType = KLineType.SelectedItem as ToolBarItem;
            }
            switch (CurrentKLineType.enumKType)
            {
                case Common.Enum.EnumKType.Trend:
                    return "(分时)";
                case Common.Enum.EnumKType.D1:
                    return "(日K)";
                case Common.Enum.EnumKType.W1:
                    return "(周K)";
                case Common.Enum.EnumKType.MM1:
                    return "(月K)";
                case Common.Enum.EnumKType.M1:
                    return "(1分)";
                case Common.Enum.EnumKType.M3:
                    return "(3分)";
                case Common.Enum.EnumKType.M5:
                    return "(5分)";
                case Common.Enum.EnumKType.M10:
                    return "(10分)";
                case Common.Enum.EnumKType.M15:
                    return "(15分)";
                case Common.Enum.EnumKType.M30:
                    return "(30分)";
                case Common.Enum.EnumKType.M60:
                    return "(60分)";
                case Common.Enum.EnumKType.M120:
                    return "(120分)";
                case Common.Enum.EnumKType.M240:
                    return "(240分)";
                case Common.Enum.EnumKType.MN:
                    return "(" + StockChart.AnyMoment.ToString() + "分)";
                case Common.Enum.EnumKType.Tick:
                    return "(闪电)";
                default:
                    return "";
            }
        }

        private void ContextMenu_Loaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Releases the drawing-selection lock taken when the menu opened over a selected line.
        /// </summary>
        private void ContextMenu_Unloaded(object sender, RoutedEventArgs e)
        {
            AppGlobal.LockSelectDraw = false;
        }

        private void MenuItem_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {

        }

        // 更新T5/F10区域报价数据
        private void UpdateRightLayout(Quote quote)
        {
            // Sets the chart's reference price and precision, and fills the summary fields colored
            // against PreSettlementPrice. The ten ask levels are written from 10 down to 1, then
            // the bids from 1 to 10. A null array shows price and volume 0 at every level, and a
            // non-null array must hold at least ten entries.
            StockChart.Yesterday = quote.PreSettlementPrice;
            StockChart.Prec = quote.Precision;
            tbNewItem_0.Text = quote.LastPriceStr;
            tbNewItem_1.Text = quote.ChangeAmountStr;
            tbNewItem_2.Text = quote.ChangeRangeStr;
            tbNewItem_3.Text = quote.Volume.ToString();
            tbNewItem_4.Text = quote.DeltaVolume.ToString();
            tbNewItem_5.Text = quote.PreSettlementPriceStr;
            tbNewItem_6.Text = quote.PreClosePriceStr;
            tbNewItem_7.Text = quote.OpenPriceStr;
            tbNewItem_8.Text = quote.HighestPriceStr;
            tbNewItem_9.Text = quote.LowestPriceStr;
            tbNewItem_1.Foreground = tbNewItem_2.Foreground = tbNewItem_0.Foreground = GetForegound(quote.LastPrice, quote.PreSettlementPrice);
            tbNewItem_7.Foreground = GetForegound(quote.OpenPrice, quote.PreSettlementPrice);
            tbNewItem_8.Foreground = GetForegound(quote.HighestPrice, quote.PreSettlementPrice);
            tbNewItem_9.Foreground = GetForegound(quote.LowestPrice, quote.PreSettlementPrice);
            SetQuote(tbSold10, tbSoldValue10, quote.AskPrices == null ? 0d : quote.AskPrices[9], quote.AskVolumes == null ? 0d : quote.AskVolumes[9], quote.PreSettlementPrice);
            SetQuote(tbSold9, tbSoldValue9, quote.AskPrices == null ? 0d : quote.AskPrices[8], quote.AskVolumes == null ? 0d : quote.AskVolumes[8], quote.PreSettlementPrice);
            SetQuote(tbSold8, tbSoldValue8, quote.AskPrices == null ? 0d : quote.AskPrices[7], quote.AskVolumes == null ? 0d : quote.AskVolumes[7], quote.PreSettlementPrice);
            SetQuote(tbSold7, tbSoldValue7, quote.AskPrices == null ? 0d : quote.AskPrices[6], quote.AskVolumes == null ? 0d : quote.AskVolumes[6], quote.PreSettlementPrice);
            SetQuote(tbSold6, tbSoldValue6, quote.AskPrices == null ? 0d : quote.AskPrices[5], quote.AskVolumes == null ? 0d : quote.AskVolumes[5], quote.PreSettlementPrice);
            SetQuote(tbSold5, tbSoldValue5, quote.AskPrices == null ? 0d : quote.AskPrices[4], quote.AskVolumes == null ? 0d : quote.AskVolumes[4], quote.PreSettlementPrice);
            SetQuote(tbSold4, tbSoldValue4, quote.AskPrices == null ? 0d : quote.AskPrices[3], quote.AskVolumes == null ? 0d : quote.AskVolumes[3], quote.PreSettlementPrice);
            SetQuote(tbSold3, tbSoldValue3, quote.AskPrices == null ? 0d : quote.AskPrices[2], quote.AskVolumes == null ? 0d : quote.AskVolumes[2], quote.PreSettlementPrice);
            SetQuote(tbSold2, tbSoldValue2, quote.AskPrices == null ? 0d : quote.AskPrices[1], quote.AskVolumes == null ? 0d : quote.AskVolumes[1], quote.PreSettlementPrice);
            SetQuote(tbSold1, tbSoldValue1, quote.AskPrices == null ? 0d : quote.AskPrices[0], quote.AskVolumes == null ? 0d : quote.AskVolumes[0], quote.PreSettlementPrice);
            SetQuote(tbBuy1, tbBuyValue1, quote.BidPrices == null ? 0d : quote.BidPrices[0], quote.BidVolumes == null ? 0d : quote.BidVolumes[0], quote.PreSettlementPrice);
            SetQuote(tbBuy2, tbBuyValue2, quote.BidPrices == null ? 0d : quote.BidPrices[1], quote.BidVolumes == null ? 0d : quote.BidVolumes[1], quote.PreSettlementPrice);
            SetQuote(tbBuy3, tbBuyValue3, quote.BidPrices == null ? 0d : quote.BidPrices[2], quote.BidVolumes == null ? 0d : quote.BidVolumes[2], quote.PreSettlementPrice);
            SetQuote(tbBuy4, tbBuyValue4, quote.BidPrices == null ? 0d : quote.BidPrices[3], quote.BidVolumes == null ? 0d : quote.BidVolumes[3], quote.PreSettlementPrice);
            SetQuote(tbBuy5, tbBuyValue5, quote.BidPrices == null ? 0d : quote.BidPrices[4], quote.BidVolumes == null ? 0d : quote.BidVolumes[4], quote.PreSettlementPrice);
            SetQuote(tbBuy6, tbBuyValue6, quote.BidPrices == null ? 0d : quote.BidPrices[5], quote.BidVolumes == null ? 0d : quote.BidVolumes[5], quote.PreSettlementPrice);
            SetQuote(tbBuy7, tbBuyValue7, quote.BidPrices == null ? 0d : quote.BidPrices[6], quote.BidVolumes == null ? 0d : quote.BidVolumes[6], quote.PreSettlementPrice);
            SetQuote(tbBuy8, tbBuyValue8, quote.BidPrices == null ? 0d : quote.BidPrices[7], quote.BidVolumes == null ? 0d : quote.BidVolumes[7], quote.PreSettlementPrice);
            SetQuote(tbBuy9, tbBuyValue9, quote.BidPrices == null ? 0d : quote.BidPrices[8], quote.BidVolumes == null ? 0d : quote.BidVolumes[8], quote.PreSettlementPrice);
            SetQuote(tbBuy10, tbBuyValue10, quote.BidPrices == null ? 0d : quote.BidPrices[9], quote.BidVolumes == null ? 0d : quote.BidVolumes[9], quote.PreSettlementPrice);
        }
        /// <summary>
        /// Above the reference is red, below is green, and equal is white.
        /// </summary>
        private Brush GetForegound(double value, double preClose)
        {
            if (value > preClose) { return BrushRed; }
            else if (value < preClose) { return BrushGreen; }
            else { return BrushWhite; }
        }
        /// <summary>
        /// Brushes created once per view and shared by every text block it colors.
        /// </summary>
        private System.Windows.Media.SolidColorBrush BrushRed = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF3C39"));
        private System.Windows.Media.SolidColorBrush BrushGreen = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#00E700"));
        private System.Windows.Media.SolidColorBrush BrushWhite = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White);

        /// <summary>
        /// Shows only prices strictly between MinValue and MaxValue, and blanks both texts
        /// otherwise, so 100000 or more is hidden. The price uses prec decimals: with prec 2,
        /// 3.14159 becomes "3.14". Its color comes from a comparison with yet.
        /// </summary>
        private void SetQuote(TextBlock tb1, TextBlock tb2, double value, double value2, double yet)
        {
            if (value > MinValue && value < MaxValue)
            {
                tb1.Text = value.ToString(string.Format("F{0}", prec));
                tb2.Text = value2.ToString();
                if (value == yet)
                {
                    tb1.Foreground = BrushWhite;
                }
                else if (value > yet)
                {
                    tb1.Foreground = BrushRed;
                }
                else { tb1.Foreground = BrushGreen; }
            }
            else
            {
                tb1.Text = null;
                tb2.Text = null;
            }
        }
        /// <summary>
        /// Set from the loaded quote's Precision in LoadStock.
        /// </summary>
        private int prec = 0;
        /// <summary>
        /// Bounds for SetQuote. A price outside the open range between them shows blank.
        /// </summary>
        const double MinValue = -100000;
        const double MaxValue = 100000;

        /// <summary>
        /// Hides this indicator item for Trend and Tick. It only collapses the item and never makes
        /// it visible again.
        /// </summary>
        private void zhibiao_load(object sender, RoutedEventArgs e)
        {
            MenuItem item = sender as MenuItem;
            if (item != null)
            {
                if (CurrentKLineType.enumKType == Common.Enum.EnumKType.Trend || CurrentKLineType.enumKType == Common.Enum.EnumKType.Tick)
                {
                    item.Visibility = Visibility.Collapsed;
                }
            }
        }
        /// <summary>
        /// Hides the order item when the ServerEnv app setting equals this specific value.
        /// </summary>
        private void OrderBtn_Loaded(object sender, RoutedEventArgs e)
        {
            MenuItem item = sender as MenuItem;
            if (item != null)
            {
                var currAuthority = ConfigurationManager.AppSettings["ServerEnv"];
                if (currAuthority == "prinoto")
                {
                    item.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// The header text decides what AddorDelete_Click does, so these two strings must match the
        /// ones tested there.
        /// </summary>
        private void MenuItem_Loaded(object sender, RoutedEventArgs e)
        {
            MenuItem item = sender as MenuItem;
            if (item != null)
            {
                item.Header = BLLFactory.Instance.InstrumentSelfChoose.DataList.Exists(m => m.InstrumentCode == CurrentInstrumentCode) ? "删除自选" : "加入自选";
            }
        }

        /// <summary>
        /// Restores the deal view to its default minimum and current heights.
        /// </summary>
        private void Order_Click(object sender, RoutedEventArgs e)
        {
            var mainWindow = System.Windows.Application.Current.MainWindow as MainWindow;

            if (mainWindow != null)
            {
                // 点击t5下单 如果小于 还原默认高度
                mainWindow.dealView.MinHeight = AppGlobal.DealViewMinHeight;
                mainWindow.dealView.Height = AppGlobal.DealViewHeight;
            }
        }

        //返回上一层界面
        private void Back_Click(object sender, RoutedEventArgs e)
        {
            // Acts only on the "custom" page. When the kline view has no earlier period left
            // (GoBack returns 0), the main window goes back a page.
            MainWindow mainWindow = System.Windows.Application.Current.MainWindow as MainWindow;
            if (mainWindow != null)
            {
                var viewType = mainWindow.ShowPage;
                if (viewType == "custom")
                {
                    if (mainWindow.klineView.GoBack() == 0)
                    {
                        mainWindow.GoBack();
                    }
                }
            }
        }

        /// <summary>
        /// 切换自选
        /// </summary>
        private void AddorDelete_Click(object sender, RoutedEventArgs e)
        {
            // Adding copies the list, appends the whitelist entry for this code and removes
            // duplicates by code plus dominant contract, keeping the first. Deleting removes every
            // entry with this code, but only if the code is whitelisted. Either way the whole list
            // is passed to Update.
            MenuItem item = sender as MenuItem;
            if (item != null)
            {
                if (item.Header?.ToString() == "加入自选")
                {
                    var lst = new List<InstrumentBaseInfo>();
                    lst.AddRange(BLLFactory.Instance.InstrumentSelfChoose.DataList);
                    var query = BLLFactory.Instance.InstrumentWhiteList.DataList.Where(m => m.InstrumentCode == CurrentInstrumentCode);
                    if (query.Count() > 0)
                    {
                        lst.Add(query.First());
                        lst = lst.GroupBy(s => new { s.InstrumentCode, s.CurrentDominantContract }).Select(s => s.First()).ToList();
                    }
                    BLLFactory.Instance.InstrumentSelfChoose.Update(lst);
                }
                else if (item.Header?.ToString() == "删除自选")
                {
                    var lst = new List<InstrumentBaseInfo>();
                    lst.AddRange(BLLFactory.Instance.InstrumentSelfChoose.DataList);
                    var query = BLLFactory.Instance.InstrumentWhiteList.DataList.Where(m => m.InstrumentCode == CurrentInstrumentCode);
                    if (query.Count() > 0)
                    {
                        lst.RemoveAll(s => s.InstrumentCode == CurrentInstrumentCode);
                    }
                    BLLFactory.Instance.InstrumentSelfChoose.Update(lst);
                }
            }
        }

        /// <summary>
        /// Works only while the first toolbar entry was loaded. The item's DataContext is the
        /// target day (0 when it does not parse), and the chart moves by the difference: target 3
        /// from day 1 gives count 2 with Key.Down.
        /// </summary>
        private void Key_Click(object sender, RoutedEventArgs e)
        {
            if (cur_klinetype_index == 0)
            {
                MenuItem item = sender as MenuItem;
                if (item != null)
                {
                    int.TryParse(item.DataContext?.ToString(), out int day);
                    StockChart.UpdateKey(Math.Abs(day - StockChart.Day), day > StockChart.Day ? Key.Down : Key.Up);
                }
            }
        }

        /// <summary>
        /// After parameters are confirmed, indicators are recalculated and redrawn.
        /// </summary>
        private void Pare_Click(object sender, RoutedEventArgs e)
        {
            ParaEdit para = new ParaEdit();
            para.Owner = System.Windows.Application.Current.MainWindow;
            var result = para.ShowDialog();
            if (result.Value)
            {
                StockChart.Calculate(true, false);
                StockChart.UpdateKLine(true);
            }
        }

        /// <summary>
        /// Opens the price-alert editor for the loaded goods and contract. Confirming recalculates
        /// the chart.
        /// </summary>
        private void Alert_Click(object sender, RoutedEventArgs e)
        {
            QuoteAlert model = new QuoteAlert();
            model.GoodsCode = curQuote.GoodsNo;
            model.CurrentDominantContract = curQuote.CurrentDominantContract;
            PriceAlertConfig config = new PriceAlertConfig();
            config.Owner = System.Windows.Application.Current.MainWindow;
            config.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            config.currentQuoteAlert = model;
            var result = config.ShowDialog();
            if (result.Value)
            {
                StockChart.Calculate(true, false);
                StockChart.UpdateKLine(true);
            }
        }

        /// <summary>
        /// Selects toolbar index 4. That raises SelectionChanged, which does the reload.
        /// </summary>
        private void KLine_Click(object sender, RoutedEventArgs e)
        {
            var mainWindow = System.Windows.Application.Current.MainWindow as MainWindow;
            if (mainWindow != null)
            {
                mainWindow.ToolBar.MenuList2.SelectedIndex = 4;
            }
        }

        /// <summary>
        /// Uses the numeric value of EnumKType.Trend as the toolbar index.
        /// </summary>
        private void Trend_Click(object sender, RoutedEventArgs e)
        {
            var mainWindow = System.Windows.Application.Current.MainWindow as MainWindow;
            if (mainWindow != null)
            {
                mainWindow.ToolBar.MenuList2.SelectedIndex = (int)Common.Enum.EnumKType.Trend;
            }
        }

        /// <summary>
        /// The chart-count buttons are handed straight to the chart control.
        /// </summary>
        private void OneChart_Click(object sender, RoutedEventArgs e)
        {
            StockChart.OneChart_Click();
        }

        private void TwoChart_Click(object sender, RoutedEventArgs e)
        {
            StockChart.TwoChart_Click();
        }

        private void ThreeChart_Click(object sender, RoutedEventArgs e)
        {
            StockChart.ThreeChart_Click();
        }

        private void FourChart_Click(object sender, RoutedEventArgs e)
        {
            StockChart.FourChart_Click();
        }

        /// <summary>
        /// Hidden in Tick mode.
        /// </summary>
        private void TwoChart_Loaded(object sender, RoutedEventArgs e)
        {
            UIElement element = sender as UIElement;
            if (element != null)
            {
                element.Visibility = CurrentKLineType.enumKType == Common.Enum.EnumKType.Tick ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        /// <summary>
        /// Hidden in Trend and Tick modes.
        /// </summary>
        private void ThreeChart_Loaded(object sender, RoutedEventArgs e)
        {
            UIElement element = sender as UIElement;
            if (element != null)
            {
                element.Visibility = CurrentKLineType.enumKType == Common.Enum.EnumKType.Trend || CurrentKLineType.enumKType == Common.Enum.EnumKType.Tick ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        /// <summary>
        /// MA, BOLL and BBI are mutually exclusive: each handler checks one box and clears the
        /// other two before the chart refreshes.
        /// </summary>
        private void MA_Click(object sender, RoutedEventArgs e)
        {
            StockChart.MA.IsChecked = true;
            StockChart.BOLL.IsChecked = false;
            StockChart.BBI.IsChecked = false;
            StockChart.UpdateMA_Click();
        }

        private void BOLL_Click(object sender, RoutedEventArgs e)
        {
            StockChart.MA.IsChecked = false;
            StockChart.BOLL.IsChecked = true;
            StockChart.BBI.IsChecked = false;
            StockChart.UpdateMA_Click();
        }

        private void BBI_Click(object sender, RoutedEventArgs e)
        {
            StockChart.MA.IsChecked = false;
            StockChart.BOLL.IsChecked = false;
            StockChart.BBI.IsChecked = true;
            StockChart.UpdateMA_Click();
        }

        /// <summary>
        /// The chart action runs only when the dialog returns true.
        /// </summary>
        private void X888_Click(object sender, RoutedEventArgs e)
        {
            var window = new ParaRemind();
            window.Owner = System.Windows.Application.Current.MainWindow;
            window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            var result = window.ShowDialog();
            if (result == true)
            {
                StockChart.X888_Click();
            }
        }

        private void MACD_Click(object sender, RoutedEventArgs e)
        {
            StockChart.CheckBoxGroupA.IsChecked = true;
            StockChart.UpdateMA_Click();
        }

        /// <summary>
        /// Turns on the second sub-chart group and refreshes the indicators.
        /// </summary>
        private void RSI_Click(object sender, RoutedEventArgs e)
        {
            StockChart.CheckBoxGroupB.IsChecked = true;
            StockChart.UpdateMA_Click();
        }

        private void VOL_Click(object sender, RoutedEventArgs e)
        {
            StockChart.CheckBoxGroupA.IsChecked = true;
            StockChart.UpdateMA_Click();
        }

        /// <summary>
        /// The item's Tag names the indicator for the first sub-chart group, which is then switched
        /// on.
        /// </summary>
        private void GroupA_Click(object sender, RoutedEventArgs e)
        {
            MenuItem item = sender as MenuItem;
            if (item != null)
            {
                StockChart.ChangeChartGroupA(item.Tag.ToString());
            }
            StockChart.CheckBoxGroupA.IsChecked = true;
            StockChart.UpdateMA_Click();
        }

        /// <summary>
        /// Selects the item whose enum name matches the menu Tag and reloads at once. The
        /// assignment can also raise SelectionChanged.
        /// </summary>
        private void Cycle_Click(object sender, RoutedEventArgs e)
        {
            MenuItem obj = sender as MenuItem;
            if (obj != null)
            {
                var item = (this.KLineType.ItemsSource as List<ToolBarItem>).First(s => s.enumKType.ToString() == obj.Tag?.ToString());
                KLineType.SelectedItem = item;
                DoKLineTypeSelection();
            }
        }

        /// <summary>
        /// The selected main chart loses its indicator. A selected sub-chart is unchecked and
        /// collapsed.
        /// </summary>
        private void ParaDelete_Click(object sender, RoutedEventArgs e)
        {
            MainWindow mainWindow = System.Windows.Application.Current.MainWindow as MainWindow;
            if (mainWindow != null)
            {
                if (AppGlobal.SelectedChart == "MainChart")
                {
                    StockChart.DeleteMainPara();

                }
                if (AppGlobal.SelectedChart == "ChartGroupA")
                {
                    StockChart.CheckBoxGroupA.IsChecked = false;
                    StockChart.ChartGroupA.Visibility = Visibility.Collapsed;
                }
                if (AppGlobal.SelectedChart == "ChartGroupB")
                {
                    StockChart.CheckBoxGroupB.IsChecked = false;
                    StockChart.ChartGroupB.Visibility = Visibility.Collapsed;
                }
                if (AppGlobal.SelectedChart == "ChartGroupC")
                {
                    StockChart.CheckBoxGroupC.IsChecked = false;
                    StockChart.ChartGroupC.Visibility = Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// Edits the parameters of the selected chart, with BlankPara when no chart name matches.
        /// Confirming recalculates the chart.
        /// </summary>
        private void ParaEdit_Click(object sender, RoutedEventArgs e)
        {
            Common.Enum.EnumPara para = Common.Enum.EnumPara.BlankPara;
            if (AppGlobal.SelectedChart == "MainChart")
            {
                para = AppGlobal.MainChartPara;
            }
            if (AppGlobal.SelectedChart == "ChartGroupA")
            {
                para = AppGlobal.GroupChartAPara;
            }
            if (AppGlobal.SelectedChart == "ChartGroupB")
            {
                para = AppGlobal.GroupChartBPara;
            }
            if (AppGlobal.SelectedChart == "ChartGroupC")
            {
                para = AppGlobal.GroupChartCPara;
            }
            ParaEdit paraEdit = new ParaEdit(para);
            paraEdit.Owner = System.Windows.Application.Current.MainWindow;
            var result = paraEdit.ShowDialog();
            if (result.Value)
            {
                StockChart.Calculate(true, false);
                StockChart.UpdateKLine(true);
            }
        }

        private void TickList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Marks the event handled so the tick list's selection changes do not bubble further.
            e.Handled = true;
        }

        /// <summary>
        /// After confirmation, deletes every drawing on all four charts of the main window's
        /// klineView.
        /// </summary>
        private void MenuItemDeleteAll_Click(object sender, RoutedEventArgs e)
        {
            MainWindow mainWindow = System.Windows.Application.Current.MainWindow as MainWindow;
            if (mainWindow != null)
            {
                if (MessageBox.Show("确定要删除所有画图吗？", "提示", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    mainWindow.klineView.StockChart.MainChart.Canvas.DeleteAllThumb();
                    mainWindow.klineView.StockChart.ChartGroupA.Canvas.DeleteAllThumb();
                    mainWindow.klineView.StockChart.ChartGroupB.Canvas.DeleteAllThumb();
                    mainWindow.klineView.StockChart.ChartGroupC.Canvas.DeleteAllThumb();
                }
            }
        }

        /// <summary>
        /// Erases the selected drawing on the main window's klineView.
        /// </summary>
        private void MenuItemDeleteOne_Click(object sender, RoutedEventArgs e)
        {
            MainWindow mainWindow = System.Windows.Application.Current.MainWindow as MainWindow;
            if (mainWindow != null)
            {
                mainWindow.klineView.StockChart.Eraser();
            }
        }

        /// <summary>
        /// 在分时k线切换的时候删除有些数据防止其他控件的弹出
        /// </summary>
        public void Clean()
        {
            // Empties both bar dictionaries, then cleans each chart and ends its paint pass.
            StockChart.Trend.Clear();
            StockChart.DicStocks.Clear();
            StockChart.MainChart.Clean();
            StockChart.ChartGroupA.Clean();
            StockChart.ChartGroupB.Clean();
            StockChart.ChartGroupC.Clean();
            StockChart.MainChart.EndPaint();
            StockChart.ChartGroupA.EndPaint();
            StockChart.ChartGroupB.EndPaint();
            StockChart.ChartGroupC.EndPaint();
        }
    }


}
