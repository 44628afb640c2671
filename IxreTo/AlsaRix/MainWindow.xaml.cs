/*
 * Main window that wires the app-wide subscriptions in its constructor: position quotes, price
 * alerts, the home page chosen from SoftType, and the trade area chosen by ConfirmFlag. SetDisplay
 * maps a page name, together with InCustomFlag, to the single visible child of NavigationBar.
 * HomeView records where GoBack returns. The K-line methods send a quote either to klineView or to
 * the split-pane dock, depending on InCustomFlag.
 */
using System.Windows;
using BLL;
using Common.Util;
using Entity;
using IxreTo.AlsaRix.Core;
using IxreTo.AlsaRix.Dialog;

namespace IxreTo.AlsaRix
{
    /// <summary>
    /// 主窗口:标题栏、工具栏、报价板/自定义页面/K线页面、交易区(未解锁时为交易锁定界面)、状态栏
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Set once closing begins; nothing here sets it back to false.
        /// </summary>
        public static bool is_closing;

        /// <summary>
        /// 预警历史窗口(关闭时只隐藏)
        /// </summary>
        public static PriceAlertHisList WindowPriceAlertHisList;

        /// <summary>
        /// 当前显示的页面:futures 期货报价、cfd 差价合约报价、custom K线或自定义页面、contract 合约规则
        /// </summary>
        public string ShowPage { get; private set; }

        /// <summary>
        /// 返回时回到的报价页面
        /// </summary>
        public string HomeView { get; private set; }

        /// <summary>
        /// 当前在自定义(分割)页面中
        /// </summary>
        public bool InCustomFlag { get; set; }

        public MainWindow()
        {
            Application.Current.MainWindow = this;   // the views reach the toolbar through Application.MainWindow while they are built
            InitializeComponent();
            WindowPriceAlertHisList = new PriceAlertHisList();
            Closing += (s, e) => is_closing = true;
            // 持仓合约的行情(浮动盈亏):现有持仓及持仓变化时订阅
            GlobalCache.DoSubPosition();
            // Resubscribes position quotes on every position list change.
            BLLFactory.Instance.Position.OnDataListChanged += e => GlobalCache.DoSubPosition();
            // 预警:订阅预警合约,行情到达预警条件时弹出预警历史并响铃
            GlobalCache.DoSubAlert();
            // The quote event can arrive off the UI thread, so the alert window is reached through
            // Dispatcher.BeginInvoke.
            BLLFactory.Instance.Quote.OnQuoteChanged += quote =>
            {
                QuoteAlert alert = GlobalCache.CheckAlert(quote);
                if (alert != null)
                {
                    Dispatcher.BeginInvoke(new System.Action(() => WindowPriceAlertHisList.Alert(true, alert.AlertType)));
                }
            };
            // SoftType "CFD" or "CFDOnly" starts on the cfd page, and anything else starts on
            // futures; either way that page becomes home.
            SetDisplay(GlobalCache.SoftType == "CFD" || GlobalCache.SoftType == "CFDOnly" ? "cfd" : "futures", true);
            if (AppGlobal.ConfirmFlag)
            {
                // A zero height hides the unused trade area: the login panel when trading is
                // confirmed, and the deal bar otherwise.
                tradeLoginView.Height = 0;
            }
            else
            {
                dealView.Height = 0;
            }
        }

        /// <summary>
        /// 显示页面;isHome为真时它也成为返回的目标
        /// </summary>
        public void SetDisplay(string page, bool isHome)
        {
            ShowPage = page;
            if (isHome)
            {
                HomeView = page;
                InCustomFlag = false;
            }
            // Maps futures to 0, cfd to 1 and contract to 3; any other name gives 2 when
            // InCustomFlag is set, else 4. For example, SetStockCurrent clears the flag, so
            // "custom" shows child 4. All other children are collapsed.
            int index = page == "futures" ? 0 : page == "cfd" ? 1 : page == "contract" ? 3 : InCustomFlag ? 2 : 4;
            for (int i = 0; i < NavigationBar.Children.Count; i++)
            {
                NavigationBar.Children[i].Visibility = i == index ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public void GoBack()
        {
            // Passing isHome true also clears InCustomFlag.
            SetDisplay(HomeView, true);
        }

        /// <summary>
        /// 切换到自定义页面;页面在当前操作(如工具栏的分割)完成后才切换,ShowPage在此之前不变
        /// </summary>
        public void ChangeToCustom()
        {
            InCustomFlag = true;
            // The flag is set at once, so the queued SetDisplay("custom") picks child 2.
            Dispatcher.BeginInvoke(new System.Action(() => SetDisplay("custom", false)));
        }

        public void SetChange()
        {
            dealView.SetChange();
        }

        public void SetDealCurrent(Quote quote)
        {
            dealView.SetQuote(quote);
        }

        public void SetDealOrder(Position position)
        {
            dealView.SetOrder(position);
        }

        /// <summary>
        /// 在K线页面显示合约:kType为1时显示分时图,否则按工具栏选中的周期显示
        /// </summary>
        public void SetStockCurrent(Quote quote, int kType)
        {
            // Clearing the flag first makes "custom" map to child 4, the K-line page, instead of
            // child 2.
            InCustomFlag = false;
            SetDisplay("custom", false);
            if (kType == 1)
            {
                klineView.LoadStockOnFenshi(quote);
            }
            else
            {
                klineView.LoadStock(quote);
            }
        }

        /// <summary>
        /// 在自定义页面时在当前分割窗格中显示合约,否则同SetStockCurrent
        /// </summary>
        public void SetStockCurrentNew(Quote quote, int kType)
        {
            if (InCustomFlag)
            {
                // In the split page kType is ignored and the quote goes to the dock's current
                // pane.
                kLineViewDock.LoadStockOnFenshiNew(quote);
                SetDisplay("custom", false);
            }
            else
            {
                SetStockCurrent(quote, kType);
            }
        }
    }
}
