/*
 * A WPF dialog for entering a conditional order. The constructor fills the contract list from
 * cached quotes, keeping only those that pass the dominant-contract, category and white-list
 * checks, and preselects the requested instrument. While the window is open, quote-change events
 * update the current-price label for the selected contract on the UI thread; the subscription is
 * removed when the window closes. The create button checks each input in turn, builds a
 * RequestConditionOrderBody, passes it to SaveHttp and closes the dialog with a true result. Any
 * failed check shows a message and leaves the dialog open.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Collections.ObjectModel;
using IxreTo.AlsaRix.Core;


namespace IxreTo.AlsaRix.Dialog
{
    /// <summary>
    /// 条件单
    /// </summary>
    public partial class Csheet : Window
    {
        /// <summary>
        /// Returns null when nothing is selected or the selected item is not a Quote.
        /// </summary>
        string CurrentContract { get { var selected = comboBoxContract.SelectedItem as Entity.Quote; return selected == null ? null : selected.InstrumentCode; } }

        /// <summary>
        /// Static, so it is shared by every open instance of this dialog; incremented only for
        /// events whose instrument matches the selected contract.
        /// </summary>
        public static int DebugQuoteCount;//debug 实际有效个数
        /// <summary>
        /// Incremented for every quote event, before any filtering.
        /// </summary>
        public static int DebugAllQuoteCount;//debug 总个数

        public Csheet(string instrumentCode)
        {
            InitializeComponent();

            //获取有行情的交易代码
            var instrumentWhiteListDataList = BLL.BLLFactory.Instance.InstrumentWhiteList.DataList;

           
            ObservableCollection<Entity.Quote> quoteList = new ObservableCollection<Entity.Quote>();
            // i counts the quotes added so far and j keeps the list index of the one matching
            // instrumentCode. For example, if A, B and C pass and C matches, j is 2. If nothing
            // matches, j stays 0 and the first entry is selected.
            int i = 0, j = 0;

            foreach (var quote in BLL.BLLFactory.Instance.Quote.DataList)
            {
                //主力合约未启用时 过滤掉
                if (quote.CurrentDominantContract == "0")
                    continue;

                //CFDOnly版本 只保留分类 1-4
                if (GlobalCache.SoftType == "CFDOnly")
                {
                    // The exclusion covers category 0 and categories 5 and above.
                    if (quote.GoodsCateId>=5 ||  quote.GoodsCateId == 0 )
                        continue;                   
                }

                //list中有该InstrumentCode 并且 InstrumentId不等于0
                var existRecored = instrumentWhiteListDataList.Any(y => y.InstrumentCode == quote.InstrumentCode && quote.InstrumentId != 0);
                // A quote is kept only when the white list has its InstrumentCode and the quote's
                // own InstrumentId is non-zero.
                if (existRecored)
                {
                    if (quote.InstrumentCode == instrumentCode)
                        j = i;
                    i++;
                    quoteList.Add(quote);
                }
            }

            this.comboBoxContract.ItemsSource = quoteList;
            // Moving SelectedIndex away from its initial -1 raises SelectionChanged, which fills
            // the current-price label for the preselected contract.
            this.comboBoxContract.SelectedIndex = j;
            this.comboBoxSymbol.SelectedIndex = 0;

            // The reserve-price inputs stay hidden until BuyTypeB_Click shows them.
            this.labelReservePrice.Visibility = System.Windows.Visibility.Hidden;
            this.txtReservePrice.Visibility = System.Windows.Visibility.Hidden;
            
            //监听事件
            this.buyTypeB.Click += new RoutedEventHandler(this.BuyTypeB_Click);
            this.buyTypeA.Click += new RoutedEventHandler(this.BuyTypeA_Click);

            BLL.BLLFactory.Instance.Quote.OnQuoteChanged += Quote_OnQuoteChanged;
            // The quote source holds a reference to this handler. Without this removal it would
            // keep calling into the closed window.
            this.Closed += (s, e) => BLL.BLLFactory.Instance.Quote.OnQuoteChanged -= Quote_OnQuoteChanged;
        }

        private void Window_MouseLeftButtonDown_1(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }


        /// <summary>
        /// Checks run in a fixed order. The first failure shows a message and returns without
        /// sending anything.
        /// </summary>
        private void buttonCreate_Click(object sender, RoutedEventArgs e)
        {
            int symbol = this.comboBoxSymbol.SelectedIndex;
            // The white-list lookup below uses this displayed text, while the price check uses the
            // selected item's InstrumentCode.
            string contract = this.comboBoxContract.Text;

            Nullable<decimal> reservePrice = null;
            // A reserve price is parsed and required only for buyTypeB; otherwise null is sent.
            if (this.buyTypeB.IsChecked == true)
            {
                decimal result;
                if (!decimal.TryParse(txtReservePrice.Text, out result))
                {
                    MessageBoxHelper.Info("下单失败", "请检查指定价！", Application.Current.MainWindow);
                    return;
                }
                reservePrice = Decimal.Parse(txtReservePrice.Text);
            }

            // Each radio pair maps to 0 when its first button is checked and to 1 in every other
            // state.
            int action = this.IsAction0.IsChecked == true ? 0 : 1;
            int upDown = this.Up.IsChecked == true ? 0 : 1;
            int boardLogCount;
            if (!int.TryParse(this.txtBoardLogCount.Text, out boardLogCount))
            {
                MessageBoxHelper.Info("下单失败", "请检查下单数量！", Application.Current.MainWindow);
                return;
            }
            // The allowed range is 1 to 200 inclusive, so 0 and 201 are both rejected.
            if (boardLogCount <= 0 || boardLogCount > 200)
            {
                MessageBoxHelper.Info("下单失败", "请检查下单数量在 [1 -- 200] 间！", Application.Current.MainWindow);
                return;
            }

            decimal specifiedNum;
            if (!decimal.TryParse(this.textBoxSpecifiedNum.Text, out specifiedNum))
            {
                MessageBoxHelper.Info("下单失败", "请检查条件价格！", Application.Current.MainWindow);
                return;
            }


            //条件价格与当前最新价比较
            var quote = BLL.BLLFactory.Instance.Quote.DataList.FirstOrDefault(s => s.InstrumentCode == CurrentContract);

            // If no cached quote matches the selection, the comparison with the latest price is
            // skipped.
            if (quote != null)
            {
                // For symbol 0 the condition price must be strictly below the latest price. With a
                // last price of 100, 100 is rejected and 99.5 passes. Symbol 1 needs a price
                // strictly above it, and other indices are not compared.
                if (symbol == 0)
                {
                    if (decimal.Parse(quote.LastPrice.ToString()) <= specifiedNum)
                    {
                        MessageBoxHelper.Info("下单失败", "条件价格必须小于当前最新价！", Application.Current.MainWindow);
                        return;
                    }
                }
                if (symbol == 1)
                {
                    if (decimal.Parse(quote.LastPrice.ToString()) >= specifiedNum)
                    {
                        MessageBoxHelper.Info("下单失败", "条件价格必须大于当前最新价！", Application.Current.MainWindow);
                        return;
                    }
                }

            }

            var instrumentBaseInfo = BLL.BLLFactory.Instance.InstrumentWhiteList.GetInstrumentByInstrumentCode(contract);
            if (instrumentBaseInfo == null)
            {
                MessageBoxHelper.Info("下单失败", "请检查合约信息！", Application.Current.MainWindow);
                return;
            }

            Common.Model.RequestConditionOrderBody model = new Common.Model.RequestConditionOrderBody();
            model.isAction = (int?)(action);
            model.contract = instrumentBaseInfo.InstrumentId;
            model.goodsId = (int?)(instrumentBaseInfo.Commission);
            model.boardLogCount = boardLogCount;
            model.reservePrice = reservePrice;
            model.upDown = (int?)upDown;
            model.symbol = symbol;
            model.specifiedNum = specifiedNum;
            // DialogResult is set right after this call returns, which closes a window opened with
            // ShowDialog.
            BLL.BLLFactory.Instance.ConditionOrder.SaveHttp(model);

            this.DialogResult = true;
        }

        private void comboBoxContract_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Runs when the contract selection changes, including the preselection made in the
            // constructor.
            var quote = BLL.BLLFactory.Instance.Quote.DataList.FirstOrDefault(s => s.InstrumentCode == CurrentContract);
            if (quote != null)
            {
                labelCurrentPrice.Content = quote.LastPrice;

                //切换品种 手动发一次子合约列表 同时替换掉main.exe的anwser再插入子合约列表的动作 不往服务端发
                Common.Struct.ProtoBody_QuoteSub quoteSub = new Common.Struct.ProtoBody_QuoteSub();
                quoteSub.goodsItemId = -1;
                quoteSub.goodsNo = quote.GoodsNo;
                quoteSub.conractNo = quote.ContractNo1;
                quoteSub.type = 1;
                // The subscription request is built from the selected quote's goods and contract
                // numbers.
                BLL.BLLFactory.Instance.Quote.TestSubQry(quoteSub);



            }
            else
            {
                // Clears a price left over from a previously selected contract.
                labelCurrentPrice.Content = "";
            }
        }
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Closes the dialog with a false result, as btnClose_Click does.
            this.DialogResult = false;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {

            this.DialogResult = false;

        }

        private void BuyTypeA_Click(object sender, RoutedEventArgs e)
        {

            this.labelReservePrice.Visibility = System.Windows.Visibility.Hidden;
            this.txtReservePrice.Visibility = System.Windows.Visibility.Hidden;
        }

        private void BuyTypeB_Click(object sender, RoutedEventArgs e)
        {

            this.txtReservePrice.Visibility = System.Windows.Visibility.Visible;
            this.labelReservePrice.Visibility = System.Windows.Visibility.Visible;
        }
        /// <summary>
        /// Quote events may arrive off the UI thread, so label updates go through the dispatcher.
        /// </summary>
        private void Quote_OnQuoteChanged(Entity.Quote quote)
        {
            DebugAllQuoteCount++;

            //主力合约未启用时 过滤掉
            if (quote.CurrentDominantContract == "0")
                return;

            //不加这个如果关闭还在接收会导致main.exe卡死
            if (!MainWindow.is_closing)
            {
                // Invoke is synchronous, so the raising thread waits until the UI thread has run
                // this block.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    // The check is made on the UI thread against the selection at that moment, so
                    // a price for another contract never reaches the label.
                    if (quote.InstrumentCode == CurrentContract)
                    {
                        try
                        {
                            this.labelCurrentPrice.Content = quote.LastPrice;
                        }
                        catch { }
                        // The counter is incremented even when the label assignment throws,
                        // because the exception is swallowed above.
                        DebugQuoteCount++;
                    }
                }));
            }
        }
    }
}
