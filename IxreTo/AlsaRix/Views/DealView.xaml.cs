/*
 * Code-behind for the trading panel that sits at the bottom of the main window. The constructor
 * wires business-layer events for capital updates, password changes and order errors, and starts a
 * background thread that keeps requesting capital. Each capital event recomputes floating profit,
 * dynamic balance and risk rate from the position list on the UI thread. Mouse handlers let the
 * user drag the header to resize the panel's height and drag a divider to resize the tab menu
 * column, using a flag that is set on button-down and cleared when a move arrives without the left
 * button. The public methods forward quotes and positions to the two DealBar instances found in
 * the tab menu template.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System;
using System.Linq;
using System.Threading;
using System.Configuration;
using Telerik.Windows.Controls.Primitives;
using Entity;
using Common.Enum;
using IxreTo.Chart;
using IxreTo.AlsaRix.Controls;

namespace IxreTo.AlsaRix.Views {
    /// <summary>
    /// DealView.xaml 的交互逻辑
    /// </summary>
    public partial class DealView : UserControl {
        private static int i = 0;
        public DealView() {
            InitializeComponent();

            BLL.BLLFactory.Instance.Login.OnModifyPassword += BLLLogin_OnModifypassword;
            BLL.BLLFactory.Instance.Capital.OnCapital += Capital_OnCapital;
            this.Loaded += DealView_Loaded;

            // Hooked on the main window rather than this control, so a header drag keeps resizing
            // while the pointer moves above the panel.
            Application.Current.MainWindow.MouseMove += MainWindow_MouseMove;
            this.MouseMove += DealView_MouseMove;
            this.SizeChanged += DealView_SizeChanged;

            // Background thread, so it does not keep the process alive on exit; it runs Timer_Tick
            // until AppGlobal.CloseConnectFlag is set.
            Thread thread = new Thread(Timer_Tick) { IsBackground = true, Name = "[TH-009]-用户资金定时更新" };
            thread.Start();

            TabRecharge.Visibility = Visibility.Collapsed;
            string serverEvn = ConfigurationManager.AppSettings["ServerEnv"];
            // TabHelp is shown only for the "prod" and "lyzg" ServerEnv values; for any other
            // value, including a missing key, it keeps its XAML visibility.
            if (serverEvn == "prod" || serverEvn == "lyzg") {
                TabHelp.Visibility = Visibility.Visible;
            }
            this.buttonLock.Click += ButtonLock_Click;
            BLL.BLLFactory.Instance.Order.OnHttpMessage += new Action<string>(Trade_OnMessage);

            BLL.BLLFactory.Instance.ConditionOrder.OnHttpMessage += ConditionOrder_OnHttpMessage;
        }
        private void ConditionOrder_OnHttpMessage(string obj)
        {
            // Only a text that differs from the success word is shown, as a warning box; Invoke
            // moves the dialog onto the UI thread because WPF controls can only be touched there.
            if (obj!="成功") {
                this.Dispatcher.Invoke(()=> { 
                XMessageBox.Show(obj, CustomMessageBoxButton.OK, CustomMessageBoxIcon.Warning);
                 });
            }
        }
        private void Trade_OnMessage(string obj)
        {
            if (obj!="成功") {
                this.Dispatcher.Invoke(()=> {
                XMessageBox.Show(obj, CustomMessageBoxButton.OK, CustomMessageBoxIcon.Warning);
                // After a failed order, positions and orders are reloaded so the grids reflect the
                // server state rather than the rejected request.
                ViewTrading.PositionReload();
                ViewTrading.OrderRelaodHttp();
                });
            }
        }

        /// <summary>
        /// Locking collapses this panel to zero height, clears AppGlobal.ConfirmFlag and brings
        /// back the trade login view with an empty password box at its stored sizes.
        /// </summary>
        private void ButtonLock_Click(object sender, RoutedEventArgs e) {
            this.MinHeight = 0;
            this.Height = 0;
            Common.Util.AppGlobal.ConfirmFlag = false;

            MainWindow mainWindow = Application.Current.MainWindow as MainWindow;
            if (mainWindow != null) {
                mainWindow.TitleBar.SetForumVisibility(false);
                mainWindow.tradeLoginView.PasswordBox.Password = "";
                mainWindow.tradeLoginView.MinHeight = Common.Util.AppGlobal.DealViewMinHeight;
                mainWindow.tradeLoginView.Height = Common.Util.AppGlobal.DealViewHeight;
            }
        }

        private void Timer_Tick() {
            // Each pass requests capital over HTTP, then waits GlobalCache.GetUserMoneyInterval
            // milliseconds; the result arrives through the OnCapital event handled by
            // Capital_OnCapital.
            while (!Common.Util.AppGlobal.CloseConnectFlag) {
                try {
                    BLL.BLLFactory.Instance.Capital.GetCapitalHttp();
                    System.Threading.Thread.Sleep(Core.GlobalCache.GetUserMoneyInterval);
                } catch (Exception) {
                }
            }
        }

        /// <summary>
        /// 资金数据
        /// </summary>
        private void Capital_OnCapital() {
            // Skipped while the main window is closing, so no dispatcher work is queued for a
            // window that is going away.
            if (!MainWindow.is_closing) {
                Dispatcher?.Invoke(new Action(() => {

                    try {
                        float floatMoneyTotal = 0;
                        if (BLL.BLLFactory.Instance.Position.PositionList != null) {
                            for (int j = 0; j < BLL.BLLFactory.Instance.Position.PositionList.Count; j++) {
                                var position = BLL.BLLFactory.Instance.Position.PositionList[j];
                                float floatMoney = 0;
                                // A FloatMoneyOriginal that does not parse leaves floatMoney at 0,
                                // so that position adds nothing to the total.
                                float.TryParse(position.FloatMoneyOriginal, out floatMoney);

                                // Non-USD profit is multiplied by its currency's rate and divided
                                // by the USD rate. For example, 100 at a rate of 0.9 with a USD
                                // rate of 6.0 gives 100 × 0.9 / 6.0 = 15. A zero rate skips its
                                // step, and when CurrencyList is null the position is not added at
                                // all.
                                if (position.Currency != "USD") {
                                    if (BLL.BLLFactory.Instance.Instrument.CurrencyList != null) {
                                        var value = BLL.BLLFactory.Instance.Instrument.CurrencyList.FirstOrDefault(x => x.Currency == position.Currency);
                                        var currencyDefault = BLL.BLLFactory.Instance.Instrument.CurrencyList.FirstOrDefault(x => x.Currency == "USD");
                                        if (value != null && value.ExchangeRate != 0) {
                                            floatMoney = floatMoney * (float)(value.ExchangeRate);
                                        }
                                        if (currencyDefault.ExchangeRate != 0) {
                                            floatMoney = floatMoney / (float)(currencyDefault.ExchangeRate);
                                        }
                                        floatMoneyTotal += floatMoney;
                                    }
                                } else {
                                    floatMoneyTotal += floatMoney;
                                }
                            }
                        }
                        //浮盈总额计算
                        BLL.BLLFactory.Instance.Capital.CapitalDto.FloatMoney = floatMoneyTotal;
                        //动态权益
                        double dynamicBalance = floatMoneyTotal + BLL.BLLFactory.Instance.Capital.CapitalDto.OrderFreezeMoney + BLL.BLLFactory.Instance.Capital.CapitalDto.AfterMoney;
                        //风险率
                        double riskRate = 0;
                        // Risk rate is dynamic balance over OrderFreezeMoney and stays 0 when that
                        // is zero. Continuing the example, 1000 / 200 = 5, which is shown as
                        // "500%" by the ×100 and F0 format below.
                        if(BLL.BLLFactory.Instance.Capital.CapitalDto.OrderFreezeMoney != 0) {
                            try {
                                riskRate = dynamicBalance / BLL.BLLFactory.Instance.Capital.CapitalDto.OrderFreezeMoney;
                            }catch {

                            }
                        }
                        textBlockAccountName.Text = string.Format("{0}，您好！", BLL.BLLFactory.Instance.Login.LoginUser.AccountName);
                        textBlockDynamicBalance.Text = string.Format("{0:F2}", dynamicBalance);
                        textBlockCanBalance.Text = string.Format("{0:F2}", BLL.BLLFactory.Instance.Capital.CapitalDto.AfterMoney);
                        textBlockUsableBalance.Text = string.Format("{0:F2}", BLL.BLLFactory.Instance.Capital.CapitalDto.UsableMoney);
                        textBlockFloatMoney.Text = string.Format("{0:F2}", floatMoneyTotal);
                        textBlockRiskRate.Text = string.Format("{0:F0}", ((riskRate * 100))) + "%";
                        // The label above the usable balance depends on ServerEnv: "test" shows
                        // the simulated-funds caption, and any other value shows the
                        // withdrawable-funds caption.
                        if (ConfigurationManager.AppSettings["ServerEnv"] == "test") {
                            Money.Text = "模拟资金：";
                        } else {
                            Money.Text = "可提资金：";
                        }
                    } catch {
                    }
                }));
            }
        }

        /// <summary>
        /// Receives the outcome of ModifyPasswordHttp called from Password_Click. Code 0 shows
        /// success, and any other code shows its enum description as an error.
        /// </summary>
        private void BLLLogin_OnModifypassword(Common.Enum.EnumErrorCode errorCode) {
            Dispatcher.BeginInvoke(new Action(() => {
                if (errorCode == 0)
                    MessageBoxHelper.Info("修改密码", "修改密码成功！", Application.Current.MainWindow);
                else
                    MessageBoxHelper.Error("修改密码", Common.Util.EnumHelper.GetDescription(errorCode), Application.Current.MainWindow);
            }));
        }

        private void DealView_Loaded(object sender, RoutedEventArgs e) {
            textBlockAccountName.Text = string.Format("{0}，您好！", BLL.BLLFactory.Instance.Login.LoginUser.AccountName);
        }

        bool _isHeader = false;
        /// <summary>
        /// While a header drag is active, the panel height is the distance from the pointer to the
        /// window bottom minus 20, capped at 80% of the window height. With a 1000-high window, Y =
        /// 300 gives 680, and Y = 100 gives 880, which is capped to 800. Negative results become 0.
        /// </summary>
        private void MainWindow_MouseMove(object sender, System.Windows.Input.MouseEventArgs e) {

            if (_isHeader) {
                if (e.LeftButton == MouseButtonState.Pressed) {
                    //获取鼠标在window中的位置
                    System.Windows.Point point = e.GetPosition(Application.Current.MainWindow);
                    double height = Application.Current.MainWindow.ActualHeight - point.Y - 20;
                    if (height > Application.Current.MainWindow.ActualHeight * 0.8) {
                        height = Application.Current.MainWindow.ActualHeight * 0.8;
                    }

                    this.Height = height > 0 ? height : 0;
                } else
                    _isHeader = false;
            }
        }
        private void DealView_SizeChanged(object sender, RoutedEventArgs e) {
        }

        private void DealViewHeader_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            _isHeader = true;
        }

        private void Close_Click(object sender, RoutedEventArgs e) {
            this.MinHeight = 0;
            this.Height = 0;
        }

        bool _isController = false;
        private void Controller_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
            _isController = true;
        }

        /// <summary>
        /// While a divider drag is active, the tab menu column width is the pointer X minus 124,
        /// capped at 80% of the header width and floored at 0. For example, X = 424 gives 300.
        /// </summary>
        private void DealView_MouseMove(object sender, MouseEventArgs e) {
            if (_isController) {
                if (e.LeftButton == MouseButtonState.Pressed) {
                    //获取鼠标在window中的位置
                    System.Windows.Point point = e.GetPosition(this);
                    double width = point.X - 84 - 40;
                    if (width > DealViewHeader.ActualWidth * 0.8) {
                        width = DealViewHeader.ActualWidth * 0.8;
                    }

                    // The column lives in the TabMenu template, so it is looked up by name; before
                    // the template is applied the lookup returns null and nothing changes.
                    var col = TabMenu.Template.FindName("MainColumn", TabMenu) as ColumnDefinition;
                    if (col != null)
                        col.Width = new GridLength(width > 0 ? width : 0);
                } else
                    _isController = false;
            }
        }

        /// <summary>
        /// The selected tab's caption turns white and the rest black. Index 4 opens the About
        /// dialog modally and opens the debug window only when that dialog returns true. Index 5
        /// launches the pay URL with the current token appended as a query string.
        /// </summary>
        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            Tab1.Foreground = (TabMenu.SelectedIndex == 0 ? new SolidColorBrush(Colors.White) : new SolidColorBrush(Colors.Black));
            Tab2.Foreground = (TabMenu.SelectedIndex == 1 ? new SolidColorBrush(Colors.White) : new SolidColorBrush(Colors.Black));
            Tab3.Foreground = (TabMenu.SelectedIndex == 2 ? new SolidColorBrush(Colors.White) : new SolidColorBrush(Colors.Black));
            Tab4.Foreground = (TabMenu.SelectedIndex == 3 ? new SolidColorBrush(Colors.White) : new SolidColorBrush(Colors.Black));
            Tab5.Foreground = (TabMenu.SelectedIndex == 4 ? new SolidColorBrush(Colors.White) : new SolidColorBrush(Colors.Black));
            Tab6.Foreground = (TabMenu.SelectedIndex == 5 ? new SolidColorBrush(Colors.White) : new SolidColorBrush(Colors.Black));
            if (TabMenu.SelectedIndex == 4) {
                var aboutUs = new Dialog.AboutUs { Owner = Application.Current.MainWindow };
                if (aboutUs.ShowDialog() == true) {
                    new Dialog.DebugInfo { Owner = Application.Current.MainWindow }.Show();
                }
            }
            if (TabMenu.SelectedIndex == 5) {
                if (!string.IsNullOrEmpty(TitleBar.payurl)) {
                    System.Diagnostics.Process.Start(TitleBar.payurl + "?token=" + ServiceProxy.DispatcherConverter.Token);
                }
            }
        }

        private void Password_Click(object sender, RoutedEventArgs e) {
            string oldpwd = CurrentPassword.Password;
            string newpwd = NewPassword.Password;
            string renewpwd = ReinputPassword.Password;

            // Checks run in order, and only the first failing rule is reported. The request is
            // sent only when all fields are filled, both new entries match and the old entry
            // equals the stored login password.
            if (string.IsNullOrEmpty(oldpwd))
                MessageBoxHelper.Info("提示", "原密码不能为空", Application.Current.MainWindow);
            else if (string.IsNullOrEmpty(newpwd))
                MessageBoxHelper.Info("提示", "新密码不能为空", Application.Current.MainWindow);
            else if (string.IsNullOrEmpty(renewpwd))
                MessageBoxHelper.Info("提示", "确认新密码不能为空", Application.Current.MainWindow);
            else if (newpwd != renewpwd)
                MessageBoxHelper.Info("提示", "两次新密码输入的不一样，请检查并重新输入", Application.Current.MainWindow);
            else if (oldpwd != BLL.BLLFactory.Instance.Login.LoginUser.LoginPwd)
                MessageBoxHelper.Info("提示", "当前密码输入错误!", Application.Current.MainWindow);
            else {
                BLL.BLLFactory.Instance.Login.ModifyPasswordHttp(oldpwd, newpwd);
            }
        }

        public void SetQuote(Quote quote) {
            // Both DealBar instances are resolved from the TabMenu template on every call, and a
            // bar that is not found is skipped.
            DealBar dealBar = TabMenu.Template.FindName("DealBar1", TabMenu) as DealBar;
            if (dealBar != null)
                dealBar.SetQuote(quote);
            dealBar = TabMenu.Template.FindName("DealBar2", TabMenu) as DealBar;
            if (dealBar != null)
                dealBar.SetQuote(quote);
        }

        public void SetChange() {
            DealBar dealBar = TabMenu.Template.FindName("DealBar1", TabMenu) as DealBar;
            if (dealBar != null)
                dealBar.SetChange();
            dealBar = TabMenu.Template.FindName("DealBar2", TabMenu) as DealBar;
            if (dealBar != null)
                dealBar.SetChange();
        }


        private void DetailView4_Loaded(object sender, RoutedEventArgs e) {
        }

        public void Clean(Quote quote) {
            // Keeps the quotation selection when the quote is for the already selected instrument;
            // otherwise it clears the selected quotation and the grid selection.
            if (ViewTrading.indexOfQuotation != null && ViewTrading.indexOfQuotation.InstrumentCode == quote.InstrumentCode)
                return;
            else {
                ViewTrading.indexOfQuotation = null;
                ViewTrading.DataGirdQuotation.SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Only DealBar2 receives the position. A long position relabels its buttons to add long,
        /// lock and close long; a short position relabels them to lock, add short and close short.
        /// A null position restores buy, sell and close. Any other direction leaves the captions
        /// unchanged.
        /// </summary>
        public void SetOrder(Position position) {
            DealBar dealBar = TabMenu.Template.FindName("DealBar2", TabMenu) as DealBar;
            if (dealBar != null) {
                dealBar.position = position;
                if (position != null) {
                    switch (position.Direction) {
                        case EnumDirection.Buy:
                            (dealBar as DealBar).BuyTitle.Text = "加多";
                            (dealBar as DealBar).SoldTitle.Text = "锁仓";
                            (dealBar as DealBar).PingTitle.Text = "平多";
                            break;
                        case EnumDirection.Sell:
                            (dealBar as DealBar).BuyTitle.Text = "锁仓";
                            (dealBar as DealBar).SoldTitle.Text = "加空";
                            (dealBar as DealBar).PingTitle.Text = "平空";
                            break;
                    }
                } else {
                    (dealBar as DealBar).BuyTitle.Text = "买入";
                    (dealBar as DealBar).SoldTitle.Text = "卖出";
                    (dealBar as DealBar).PingTitle.Text = "平仓";
                }

                // In counterparty-price mode the bar shows the first quote for the position's
                // instrument: buy uses the ask and sell uses the bid. Closing a long uses the bid
                // and closing a short uses the ask, since a close trades against the opposite
                // side.
                if (dealBar.radioButtonDuishoujia.IsChecked.Value && position != null) {
                    var quotes = BLL.BLLFactory.Instance.Quote.DataList.Where(m => m.InstrumentCode == position.InstrumentCode);
                    if (quotes.Count() > 0) {
                        dealBar.tbPrice.Text = "对手价";
                        dealBar.tbPrice.Visibility = Visibility.Visible;
                        dealBar.rnmPrice.Visibility = Visibility.Hidden;
                        var quote = quotes.First();
                        dealBar.textBlockBuy.Text = quote.AskPriceStr;
                        dealBar.textBlockSell.Text = quote.BidPriceStr;
                        if (position != null) {
                            if (position.Direction == EnumDirection.Buy) {
                                dealBar.textBlockPingCang.Text = quote.BidPriceStr;
                            } else {
                                dealBar.textBlockPingCang.Text = quote.AskPriceStr;
                            }
                        } else {
                            dealBar.textBlockPingCang.Text = quote.BidPriceStr;
                        }

                    }
                }
            }
        }

    }
}
