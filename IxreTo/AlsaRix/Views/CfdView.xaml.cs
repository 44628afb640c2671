/*
 * Code-behind for a quote-list view with two parts: a category list (TypeList) and a quote grid
 * (Table), filtered by ViewType ("futures" or "cfd"). When the view loads, Init builds the
 * categories and selects one; that selection fires TypeList_SelectionChanged, which rebuilds the
 * grid and may send a category subscription through BLLFactory.Instance.Quote.TestSubQry. The last
 * category is always the self-chosen list: while it is selected, changes to InstrumentSelfChoose
 * re-filter the grid. TempId holds the selected category name, so a reloaded view can restore it.
 * Row clicks, menu items and MoveQuote pass the chosen Quote to the MainWindow and subscribe to
 * that single instrument.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using BLL;
using Common.Struct;
using Common.Util;
using IxreTo.AlsaRix.Core;
using Entity;

namespace IxreTo.AlsaRix.Views
{
    /// <summary>
    /// Plain holder for a title and content text pair.
    /// </summary>
    internal class NotifyData
    {
        public string Title { get; set; }
        public string Content { get; set; }
    }

    /// <summary>
    /// CfdView.xaml 的交互逻辑
    /// </summary>
    public partial class CfdView : UserControl
    {
        /// <summary>
        /// When true, TypeList_SelectionChanged sends the category subscription even if the main
        /// window's ShowPage differs from this view's ViewType.
        /// </summary>
        public bool CustonViewFlag = false;

        public bool CustomSelected = false;

        /// <summary>
        /// Backing property registered as "ViewType"; the code only compares its value with
        /// "futures" and "cfd" to choose categories and filters.
        /// </summary>
        public static readonly DependencyProperty ViewTypeDependency =
            DependencyProperty.Register("ViewType", typeof(string), typeof(CfdView));

        /// <summary>
        /// 视图类型
        /// </summary>
        public string ViewType
        {
            get { return (string)GetValue(ViewTypeDependency); }
            set { SetValue(ViewTypeDependency, value); }
        }

        /// <summary>
        /// 自定义视图名称
        /// </summary>
        public string TempId { get; set; }

        /// <summary>
        /// 初始化列表
        /// </summary>
        private ObservableCollection<string> _ds_ProductCategory =
            new ObservableCollection<string>();

        private ObservableCollection<string> _ds_ProductCategoryId =
            new ObservableCollection<string>();

        /// <summary>
        /// 垂直行情列表
        /// </summary>
        public CfdView()
        {
            InitializeComponent();

            Loaded += Quotation_Load;

            // The handler is attached here and in Quotation_Load, and detached on Unloaded, so the
            // shared InstrumentSelfChoose event only calls into this view while it is loaded.
            BLLFactory.Instance.InstrumentSelfChoose.OnDataListChanged += InstrumentSelfChoose_OnDataListChanged;
            buttonSwitch.Click += ButtonSwitch_Click;
            Unloaded += CfdView_Unloaded;
        }

        /// <summary>
        /// Finalizer only writes a console line when the garbage collector reclaims the view; it
        /// releases nothing.
        /// </summary>
        ~CfdView()
        {
            Console.WriteLine("~CfdView()析构函数");
        }

        private void CfdView_Unloaded(object sender, RoutedEventArgs e)
        {
            // Detaching stops the shared singleton's event from calling back into a view that has
            // left the visual tree; Quotation_Load attaches it again if the view is shown again.
            BLLFactory.Instance.InstrumentSelfChoose.OnDataListChanged -= InstrumentSelfChoose_OnDataListChanged;
        }

        /// <summary>
        /// Raised with this view when buttonSwitch is clicked; what switching means is left to the
        /// subscribers.
        /// </summary>
        public event Action<CfdView> OnSwitch;

        private void ButtonSwitch_Click(object sender, RoutedEventArgs e)
        {
            OnSwitch?.Invoke(this);
        }

        /// <summary>
        /// 目录的初始化
        /// </summary>
        private void Init()
        {
            // Rebuilds the collection in place, so a TypeList already bound to it by an earlier
            // load sees the new entries.
            _ds_ProductCategory.Clear();

            if (ViewType == "futures")
            {
                // For the futures view, index 0 is this fixed entry, and TypeList_SelectionChanged
                // treats index 0 as the main-contract filter.
                _ds_ProductCategory.Add("主力合约"); //手动初始化主力合约选项，保证不会被删除
            }

            if (BLLFactory.Instance.Instrument.ProductCatList != null) ///根据产品类型动态生成目录
            {
                for (int position = 0;
                    position < BLLFactory.Instance.Instrument.ProductCatList.Count;
                    position++)
                {
                    string tmp = BLLFactory.Instance.Instrument.ProductCatList[position].catName;

                    // Futures takes category names without "CFD"; cfd takes names containing
                    // "CFD", but not when SoftType is "Futures". Example: names "能源" and "CFD指数"
                    // give futures ["主力合约","能源"] and cfd ["CFD指数"].
                    if (ViewType == "futures" && tmp.IndexOf("CFD") == -1)
                    {
                        _ds_ProductCategory.Add(tmp);
                    }

                    if (GlobalCache.SoftType != "Futures" &&
                        ViewType == "cfd" && tmp.IndexOf("CFD") > -1)
                    {
                        _ds_ProductCategory.Add(tmp);
                    }
                }
            }

            // With zero or one entry, the list is neither bound nor given "自选". Otherwise "自选"
            // becomes the last item, and the other handlers detect the self-chosen case by
            // checking for SelectedIndex == Count - 1.
            if (_ds_ProductCategory.Count > 1)
            {
                _ds_ProductCategory.Add("自选");
                TypeList.ItemsSource = _ds_ProductCategory;
                if (string.IsNullOrEmpty(TempId))
                {
                    TypeList.SelectedIndex = 0;
                }
                else
                {
                    // Restores the saved category by name; if TempId matches no entry, nothing
                    // becomes selected.
                    TypeList.SelectedItem = TempId;
                }
            }
        }

        /// <summary>
        /// 加载合约列表
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Quotation_Load(object sender, RoutedEventArgs e)
        {
            // Removing before adding keeps exactly one subscription even if Loaded fires again
            // without an Unloaded in between.
            BLLFactory.Instance.InstrumentSelfChoose.OnDataListChanged -= InstrumentSelfChoose_OnDataListChanged;
            BLLFactory.Instance.InstrumentSelfChoose.OnDataListChanged += InstrumentSelfChoose_OnDataListChanged;
            Init();

            // More than one item means Init bound the list; otherwise no selection, subscription
            // or font update happens.
            if (TypeList.Items.Count > 1)
            {
                if (string.IsNullOrEmpty(TempId))
                {
                    TypeList.SelectedIndex = 0;
                }

                SubCate();
                SetFont();
            }
        }

        public void SetFont()
        {
            // Some columns get FontSize set directly; the others are written into myGrid.Resources
            // under a key named after the column.
            columnIndex.FontSize = IxreTo.Core.FontManager.Instance.QuoteListFont.IndexSize;
            columnInstrumentName.FontSize = IxreTo.Core.FontManager.Instance.QuoteListFont.InstrumentNameSize;
            columnInstrumentCode.FontSize = IxreTo.Core.FontManager.Instance.QuoteListFont.InstrumentCodeSize;
            myGrid.Resources["columnLastPrice"] = IxreTo.Core.FontManager.Instance.QuoteListFont.LastPriceSize;
            myGrid.Resources["columnBidPrice"] = IxreTo.Core.FontManager.Instance.QuoteListFont.BidPriceSize;
            myGrid.Resources["columnAskPrice"] = IxreTo.Core.FontManager.Instance.QuoteListFont.AskPriceSize;
            myGrid.Resources["columnChangeAmount"] = IxreTo.Core.FontManager.Instance.QuoteListFont.ChangeAmountSize;
            myGrid.Resources["columnChangeRange"] = IxreTo.Core.FontManager.Instance.QuoteListFont.ChangeRangeSize;
            myGrid.Resources["columnBidVolume"] = IxreTo.Core.FontManager.Instance.QuoteListFont.BidVolumeSize;
            myGrid.Resources["columnAskVolume"] = IxreTo.Core.FontManager.Instance.QuoteListFont.AskVolumeSize;
            myGrid.Resources["columnVolume"] = IxreTo.Core.FontManager.Instance.QuoteListFont.VolumeSize;
            columnPreClosePrice.FontSize = IxreTo.Core.FontManager.Instance.QuoteListFont.PreClosePriceSize;
            myGrid.Resources["columnOpenPrice"] = IxreTo.Core.FontManager.Instance.QuoteListFont.OpenPriceSize;
            columnPreSettlementPrice.FontSize = IxreTo.Core.FontManager.Instance.QuoteListFont.PreSettlementPriceSize;
            myGrid.Resources["columnHighestPrice"] = IxreTo.Core.FontManager.Instance.QuoteListFont.HighestPriceSize;
            myGrid.Resources["columnLowestPrice"] = IxreTo.Core.FontManager.Instance.QuoteListFont.LowestPriceSize;
            columnUpdateTime.FontSize = IxreTo.Core.FontManager.Instance.QuoteListFont.UpdateTimeSize;
        }

        /// <summary>
        /// 订阅产品
        /// </summary>
        public void SubCate()
        {
            // Subscribes the saved category only when TempId is set, the main window is a
            // MainWindow and restoring the selection by name succeeded.
            if (!string.IsNullOrEmpty(TempId))
            {
                if (Application.Current.MainWindow is MainWindow)
                {
                    if (TypeList.SelectedItem?.ToString() == TempId)
                    {
                        GlobalCache.SubCate(TempId);
                    }
                }
            }
        }

        /// <summary>
        /// 自选修改时，刷新数据显示
        /// </summary>
        private void InstrumentSelfChoose_OnDataListChanged()
        {
            // Skips all work while the main window is closing.
            if (MainWindow.is_closing)
            {
                return;
            }
            // Runs synchronously on the view's dispatcher thread, because TypeList and Table are
            // read and replaced inside.
            this.Dispatcher.Invoke(() =>
            {
                // Applies only while the last entry ("自选") is selected. With an empty list both
                // sides are -1, so this branch also runs.
                if (this.TypeList.SelectedIndex == this.TypeList.Items.Count - 1) //处理自选
                {
                    GlobalCache.DoSubSelfChoose();
                }

                if (this.TypeList.SelectedIndex == this.TypeList.Items.Count - 1)
                {
                    ObservableCollection<Entity.Quote> newQuote = new ObservableCollection<Entity.Quote>();

                    // 自选表
                    var selfInstrumentList = BLLFactory.Instance.InstrumentSelfChoose.DataList;

                    // 白名单表
                    var instrumentList = BLLFactory.Instance.InstrumentWhiteList.DataList;

                    // Row numbers restart at 1 on each rebuild and follow the order of
                    // Quote.DataList. The Quote objects are shared, so Index is changed on the
                    // shared instances.
                    int tempCount = 1;
                    foreach (Quote quote in BLLFactory.Instance.Quote.DataList)
                    {
                        // ProductId is parsed as an integer: values above 4 belong to the futures
                        // view and 4 or below to the cfd view. Example: ProductId "5" shows only
                        // under futures, "3" only under cfd. A non-numeric ProductId makes
                        // int.Parse throw.
                        if (ViewType == "futures"
                            && selfInstrumentList.Any(x => x.InstrumentCode == quote.InstrumentCode
                            && int.Parse(x.ProductId) > 4))
                        {
                            quote.Index = tempCount++;
                            newQuote.Add(quote);
                        }

                        if (ViewType == "cfd"
                            && selfInstrumentList.Any(x => x.InstrumentCode == quote.InstrumentCode
                            && !(int.Parse(x.ProductId) > 4)))
                        {
                            quote.Index = tempCount++;
                            newQuote.Add(quote);
                        }
                    }
                    Table.ItemsSource = newQuote;
                }
            });
        }

        public void Raise()
        {
            // Reselects the saved category; WPF raises SelectionChanged only if the selected item
            // actually changes.
            TypeList.SelectedItem = TempId;
        }

        /// <summary>
        /// 列表双击定位
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Table_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-click sets the deal panel's instrument, calls SetChange, then shows the
            // instrument with display type 1. The event is marked handled only when the main
            // window is a MainWindow.
            var main = Application.Current.MainWindow as MainWindow;
            if (main != null)
            {
                var se = Table.SelectedItem as Quote;
                if (se != null)
                {
                    main.SetDealCurrent(se);
                    main.SetChange();
                    main.SetStockCurrent(se, 1);
                }

                e.Handled = true;
            }
        }

        /// <summary>
        /// Steps i positions from the given quote, matching it by CurrentDominantContract and
        /// GoodsNo, then shows and subscribes the neighbour.
        /// </summary>
        public void MoveQuote(Quote quote, int i)
        {
            if (GlobalCache.SoftType == "CFDOnly")
            {
                // CFDOnly steps only within quotes with GoodsCateId 1 to 4 and wraps around.
                // Example: with 10 entries, index 9 plus 1 goes to 0, and index 0 minus 1 goes to
                // 9. If the quote is not found, IndexOf gives -1, so i = 1 lands on index 0.
                var dataList = BLLFactory.Instance.Quote.DataList.Where(s =>
                        s.GoodsCateId > 0
                        && s.GoodsCateId <= 4)
                    .ToList();
                var q = dataList.FirstOrDefault(s => s.CurrentDominantContract == quote.CurrentDominantContract && s.GoodsNo == quote.GoodsNo);
                var nIdex = dataList.IndexOf(q) + i;
                if (nIdex < 0)
                    nIdex = dataList.Count - 1;
                if (nIdex > dataList.Count - 1)
                    nIdex = 0;

                var quoteNext = dataList[nIdex];
                var main = Application.Current.MainWindow as MainWindow;
                if (main != null)
                {

                    //视图可下翻
                    main.klineView?.Clean();
                    main.SetStockCurrent(quoteNext, main.klineView.KLineType.SelectedIndex);

                    // Earlier K-line subscriptions are cleared before SubSingle sends the request
                    // for the newly shown quote.
                    GlobalCache.ClearKLineSub("");
                    SubSingle(quoteNext);
                    main.dealView.SetQuote(quoteNext);
                }
            }
            else
            {
                // Outside CFDOnly the whole DataList is used and the index is clamped, not
                // wrapped. Example: index 0 minus 1 stays at 0.
                var q = BLLFactory.Instance.Quote.DataList.FirstOrDefault(s => s.CurrentDominantContract == quote.CurrentDominantContract && s.GoodsNo == quote.GoodsNo);
                var nIdex = BLLFactory.Instance.Quote.DataList.IndexOf(q) + i;
                if (nIdex < 0)
                    nIdex = 0;
                if (nIdex > BLLFactory.Instance.Quote.DataList.Count - 1)
                    nIdex = BLLFactory.Instance.Quote.DataList.Count - 1;
                var quoteNext = BLLFactory.Instance.Quote.DataList[nIdex];

                var main = Application.Current.MainWindow as MainWindow;
                if (main != null)
                {
                    //视图不可下翻
                    main.SetStockCurrent(quoteNext, main.klineView.KLineType.SelectedIndex);

                    GlobalCache.ClearKLineSub("");
                    SubSingle(quoteNext);
                    main.dealView.SetQuote(quoteNext);
                }
            }
        }

        /// <summary>
        /// 订阅单个
        /// </summary>
        /// <param name="quote"></param>
        private void SubSingle(Quote quote)
        {
            // Records the goods and contract in GlobalCache and sends a single-instrument
            // subscription; goodsItemId -1 marks it as a request not tied to a category.
            GlobalCache.GoodsNo = quote.GoodsNo;
            GlobalCache.ConractNo = quote.ContractNo1;
            var conractNo = "";
            // With no ContractNo1, the white-list entry marked IsMain for the same product code
            // supplies the dominant contract, for both the request and GlobalCache.ConractNo.
            if (string.IsNullOrEmpty(quote.ContractNo1))
            {
                //合约列表中主力合约筛选
                var main =
                    BLLFactory.Instance.InstrumentWhiteList.DataList.FirstOrDefault(
                        s => s.IsMain && s.ProductCode == quote.GoodsNo);

                conractNo = main.CurrentDominantContract;
                GlobalCache.ConractNo = main.CurrentDominantContract;
            }
            else
            {
                conractNo = quote.ContractNo1;
            }
            var body = new ProtoBody_QuoteSub()
            {
                goodsItemId = -1,
                goodsNo = quote.GoodsNo.ToString(),
                conractNo = conractNo,
                type = 1//主力合约类型值为0，非主力合约类型值为1
            };
            BLLFactory.Instance.Quote.TestSubQry(body);
        }

        /// <summary>
        /// 列表单击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Table_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A single click only updates the deal panel's instrument and leaves the event
            // unhandled, so it keeps routing.
            if (Table.SelectedIndex > -1)
            {
                var main = Application.Current.MainWindow as MainWindow;
                if (main != null)
                {
                    var se = Table.SelectedItem as Quote;
                    if (se != null)
                    {
                        main.SetDealCurrent(se);
                    }
                }
            }

            e.Handled = false;
        }

        /// <summary>
        /// 目录的切换
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TypeList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // TempId tracks the selected name so that Init, SubCate and Raise can restore it
            // later.
            TempId = TypeList.SelectedItem?.ToString();

            // 搜索 TypeList.SelectedItem.ToString() 的 catid
            var catid = BLLFactory.Instance.Instrument.ProductCatList.Where(m => m.catName == TempId).Select(s => s.catId).FirstOrDefault();

            int tempCount = 1;

            //目录为主力合约时
            if (ViewType == "futures" && TypeList.SelectedIndex == 0)
            {
                // 先清空自选
                GlobalCache.ClearSelfChoose();

                //自动从白名单筛选出主力合约
                List<Entity.Quote> res = new List<Entity.Quote>();
                foreach (Entity.Quote item in BLLFactory.Instance.Quote.DataList)
                {
                    // Keeps quotes whose instrument is a main contract in the white list with
                    // numeric ProductId of 5 or more; int.Parse throws on a non-numeric id.
                    if (BLLFactory.Instance.InstrumentWhiteList.DataList
                    .Any(x => x.InstrumentCode == item.InstrumentCode
                    && x.IsMain
                    && int.Parse(x.ProductId) >= 5))
                    {
                        item.Index = tempCount++;
                        res.Add(item);
                    }
                }

                Table.ItemsSource = res;
            }

            //目录为自选时
            else if (TypeList.SelectedIndex == TypeList.Items.Count - 1)
            {
                // Reuses the self-chosen handler, which rebuilds the grid because the last entry
                // is now selected.
                InstrumentSelfChoose_OnDataListChanged();
            }

            //目录是其他时
            else
            {
                // Any non-self-chosen category clears the self-chosen subscriptions before the
                // grid is rebuilt.
                GlobalCache.ClearSelfChoose();

                List<Entity.Quote> res = new List<Entity.Quote>();
                foreach (Entity.Quote item in BLLFactory.Instance.Quote.DataList)
                {
                    // The category match compares strings. Example: catid 7 matches white-list
                    // entries whose ProductId is "7".
                    if (BLLFactory.Instance.InstrumentWhiteList.DataList
                        .Any(x => x.InstrumentCode == item.InstrumentCode
                        && x.ProductId == catid.ToString()))
                    {
                        item.Index = tempCount++;
                        res.Add(item);
                    }
                }

                Table.ItemsSource = res;
            }

            //订阅
            var main = Application.Current.MainWindow as MainWindow;
            // Only a custom view, or the view that the main window is currently showing, sends a
            // subscription, so hidden views do not subscribe.
            if (main != null
                && (CustonViewFlag
                || main.ShowPage == ViewType)) // 只有自定义视图 或者当前页面显示的视图 才执行订阅
            {
                // The request is also sent for "主力合约" and "自选", using whatever default catid the
                // lookup produced.
                if (catid >= 0)
                {
                    var ss = new ProtoBody_QuoteSub()
                    {
                        goodsItemId = catid,
                        type = 1//主力合约类型值为0，非主力合约类型值为1
                    };

                    BLLFactory.Instance.Quote.TestSubQry(ss);
                }
            }
        }

        /// <summary>
        /// 列表右击开启下单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OrderBtn_Loaded(object sender, RoutedEventArgs e)
        {
            var item = sender as MenuItem;
            if (item != null)
            {
                // Hides the order menu item when the ServerEnv app setting equals the value
                // compared here; a missing setting leaves it visible.
                if (ConfigurationManager.AppSettings["ServerEnv"] == "prinoto")
                {
                    item.Visibility = Visibility.Collapsed;
                }
            }
        }

        private void Order_Click(object sender, RoutedEventArgs e)
        {
            var main = Application.Current.MainWindow as MainWindow;
            if (main != null)
            {
                // Ignores the selected row and only resizes a panel: dealView when ConfirmFlag is
                // set, otherwise tradeLoginView, using the heights in AppGlobal.
                if (AppGlobal.ConfirmFlag)
                {
                    main.dealView.MinHeight = AppGlobal.DealViewMinHeight;
                    main.dealView.Height = AppGlobal.DealViewHeight;
                }
                else
                {
                    main.tradeLoginView.MinHeight = AppGlobal.DealViewMinHeight;
                    main.tradeLoginView.Height = AppGlobal.DealViewHeight;
                }
            }
        }

        private void Trend_Click(object sender, RoutedEventArgs e)
        {
            var main = Application.Current.MainWindow as MainWindow;
            if (main != null)
            {
                var se = Table.SelectedItem as Quote;
                if (se != null)
                {
                    // The subscription is sent before the main window switches to the quote with
                    // display type 1; KLine_Click follows the same steps with type 4.
                    SubSingle(se);
                    main.SetStockCurrent(se, 1);
                }
            }
        }

        private void KLine_Click(object sender, RoutedEventArgs e)
        {
            var main = Application.Current.MainWindow as MainWindow;
            if (main != null)
            {
                var se = Table.SelectedItem as Quote;
                if (se != null)
                {
                    SubSingle(se);
                    main.SetStockCurrent(se, 4);
                }
            }
        }

        private void Csheet_Click(object sender, RoutedEventArgs e)
        {
            var se = Table.SelectedItem as Quote;
            // The dialog opens modally, centred on the main window, and only when ConfirmFlag is
            // set and a row is selected.
            if (se != null && AppGlobal.ConfirmFlag)
            {
                new Dialog.Csheet(se.InstrumentCode)
                {
                    Owner = Application.Current.MainWindow,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                }.ShowDialog();
            }
        }

        private void Add_Click(object sender, RoutedEventArgs e)
        {
            // Runs only when the grid is bound to a list of quotes; every handler here binds
            // either a List or an ObservableCollection of Quote.
            if (Table.ItemsSource is IList<Quote>)
            {
                string id = null;

                var se = Table.SelectedItem as Quote;
                if (se != null)
                {
                    id = se.InstrumentCode;
                }

                var oldInstrumentSelfChooseList = new List<InstrumentBaseInfo>();
                // Builds a new list from a copy of the current self-chosen list, so Update
                // receives the whole new list, not just the added item.
                oldInstrumentSelfChooseList.AddRange(BLLFactory.Instance.InstrumentSelfChoose.DataList);

                var selectIns = BLLFactory.Instance.InstrumentWhiteList.DataList.Where(m => m.InstrumentCode == id);

                // When nothing is selected, id stays null and matches no entry, so Update gets an
                // unchanged copy.
                if (selectIns.Count() > 0)
                {
                    oldInstrumentSelfChooseList.Add(selectIns.First());

                    // Duplicates by InstrumentCode and CurrentDominantContract keep their first
                    // occurrence, so adding an instrument already in the list changes nothing.
                    // Example: [A,B] plus A stays [A,B].
                    oldInstrumentSelfChooseList = oldInstrumentSelfChooseList.GroupBy(s => new { s.InstrumentCode, s.CurrentDominantContract })
                            .Select(s => s.First())
                            .ToList();
                }

                BLLFactory.Instance.InstrumentSelfChoose.Update(oldInstrumentSelfChooseList);
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Scrolls the selected row and the update-time column into view; with no selection, it
            // only scrolls to that column.
            Table.ScrollIntoView(Table.SelectedItem, columnUpdateTime);
        }
    }

}
