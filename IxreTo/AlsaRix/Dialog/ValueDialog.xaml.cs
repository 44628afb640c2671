/*
 * Edits the stop-loss and take-profit prices of a list of orders shown in OrderList, whose
 * ItemsSource is an ObservableCollection of StopProfitAndLossOrder. The numeric up-down handlers
 * save each edited price as text in dictionaries keyed by the order object. If the control's value
 * is zero or below, they first set it to the latest price plus or minus one tick. OK reads those
 * texts back and checks every row against its instrument's latest quote according to direction. It
 * sets DialogResult to true only when all rows pass. Cancel and the close button check the orders
 * in temps against the same price-side rules, without the negative-price tests, before setting
 * DialogResult to false.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using IxreTo.AlsaRix.Controls; 

namespace IxreTo.AlsaRix.Dialog
{
    /// <summary>
    /// 确定止损止盈对话框 
    /// </summary>
    public partial class ValueDialog : Window
    {
        /// <summary>
        /// 临时保存，消除用户输入不合理的值的时候，自动给的默认值的影响
        /// </summary>
        public List<Entity.StopProfitAndLossOrder> temps;
        /// <summary>
        /// Loads the title icon and lets the user move the window by dragging anywhere on it.
        /// </summary>
        public ValueDialog()
        {
            InitializeComponent();
            // TitleBar.path is used as a relative URI, so it must point to a resource in this
            // application.
            icon.Source = new BitmapImage(new Uri(TitleBar.path, UriKind.Relative));
            // DragMove is only called while the left button is still pressed, because WPF's
            // DragMove throws otherwise.
            this.MouseLeftButtonDown += (object obj, MouseButtonEventArgs e) => {
                if (e.LeftButton == MouseButtonState.Pressed)
                    this.DragMove();
            };


        }
        /// <summary> 记录修改过的历史信息 止损 </summary>
        public Dictionary<Entity.StopProfitAndLossOrder, string> _StopLossPrice = new Dictionary<Entity.StopProfitAndLossOrder, string>();
        /// <summary> 记录修改过的历史信息  止盈 </summary>
        public Dictionary<Entity.StopProfitAndLossOrder, string> _StopWinPrice = new Dictionary<Entity.StopProfitAndLossOrder, string>();
        /// <summary> 记录修改过的历史信息 数量 </summary>
        public Dictionary<Entity.StopProfitAndLossOrder, string> _TotalVolume = new Dictionary<Entity.StopProfitAndLossOrder, string>();
        /// <summary>
        /// Checks every order still in the grid and only accepts the dialog if none fails. The
        /// first invalid row shows an error and leaves the dialog open.
        /// </summary>
        private void OK_Click(object sender, RoutedEventArgs e)
        {
            foreach (Entity.StopProfitAndLossOrder item in (OrderList.ItemsSource as ObservableCollection<Entity.StopProfitAndLossOrder>))
            {
                // The order's latest quote is the reference point for every check below, so a
                // quote must exist for each InstrumentID.
                Entity.Quote quote = BLL.BLLFactory.Instance.Quote.GetQuoteByInstrumentID(item.InstrumentID);
                double winPrice = item.StopWinPrice;
                double lossPrice = item.StopLossPrice;

                double temp;
                // Edited text takes priority only when it parses as a double. Otherwise the
                // order's own price is checked. For example, saved text "101.5" wins over
                // StopWinPrice 100, but unparsable text falls back to 100.
                if (_StopWinPrice.ContainsKey(item) && double.TryParse(_StopWinPrice[item], out temp))
                    winPrice = temp;
                if (_StopLossPrice.ContainsKey(item) && double.TryParse(_StopLossPrice[item], out temp))
                    lossPrice = temp;

                //校验止盈价格
                if (item.Direction == Common.Enum.EnumDirection.Buy)
                {
                    // Long orders need a non-negative take-profit strictly above the last price.
                    // With LastPrice 100, 100 is rejected and 100.2 is accepted.
                    if (winPrice < 0)
                    {
                        MessageBoxHelper.Error("错误", "止盈价格价格有误，请重新设置！", this);
                        // The return skips the rest of the orders and never sets DialogResult, so
                        // the window stays open for correction.
                        return;
                    }
                    if (winPrice <= quote.LastPrice)
                    {
                        MessageBoxHelper.Error("错误", "止盈价格必须高于该合约最新价，请重新设置！", this);
                        return;
                    }
                }
                else if (item.Direction == Common.Enum.EnumDirection.Sell)
                {
                    // Short orders mirror the long case, so the take-profit must be strictly below
                    // the last price.
                    if (winPrice >= quote.LastPrice)
                    {
                        MessageBoxHelper.Error("错误", "止盈价格必须低于该合约最新价，请重新设置！", this);
                        return;
                    }
                    if (winPrice < 0)
                    {
                        MessageBoxHelper.Error("错误", "止盈价格价格有误，请重新设置！", this);
                        return;
                    }
                }
                //校验止损价格
                if (item.Direction == Common.Enum.EnumDirection.Buy)
                {
                    // A long stop-loss must sit strictly below the last price, so with LastPrice
                    // 100 the value 100 fails.
                    if (lossPrice >= quote.LastPrice)
                    {
                        MessageBoxHelper.Error("错误", "止损价格必须低于该合约最新价，请重新设置！", this);
                        return;
                    }
                    if (lossPrice < 0)
                    {
                        MessageBoxHelper.Error("错误", "止损价格有误，请重新设置！", this);
                        return;
                    }
                }
                else if (item.Direction == Common.Enum.EnumDirection.Sell)
                {
                    if (lossPrice < 0)
                    {
                        MessageBoxHelper.Error("错误", "止损价格有误，请重新设置！", this);
                        return;
                    }
                    // A short stop-loss must sit strictly above the last price.
                    if (lossPrice <= quote.LastPrice)
                    {
                        MessageBoxHelper.Error("错误", "止损价格必须高于该合约最新价，请重新设置！", this);
                        return;
                    }
                }


            }
            // Setting DialogResult closes a window opened with ShowDialog and returns true to the
            // caller.
            this.DialogResult = true;
        }

        /// <summary>
        /// 取消布置止损止盈
        /// </summary>
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Iterates temps, not the grid's collection, so temps must be assigned before this
            // runs. Rows deleted from the grid are still checked here.
            foreach (Entity.StopProfitAndLossOrder item in temps)
            {
                Entity.Quote quote = BLL.BLLFactory.Instance.Quote.GetQuoteByInstrumentID(item.InstrumentID);
                // Uses the prices stored on the order objects and ignores the edited texts in the
                // dictionaries.
                double winPrice = item.StopWinPrice;
                double lossPrice = item.StopLossPrice;

                //校验止盈价格
                if (item.Direction == Common.Enum.EnumDirection.Buy)
                {
                    if (winPrice <= quote.LastPrice)
                    {
                        MessageBoxHelper.Error("错误", "止盈价格必须高于该合约最新价，请重新设置！", this);
                        return;
                    }
                }
                else if (item.Direction == Common.Enum.EnumDirection.Sell)
                {
                    if (winPrice >= quote.LastPrice)
                    {
                        MessageBoxHelper.Error("错误", "止盈价格必须低于该合约最新价，请重新设置！", this);
                        return;
                    }
                }
                //校验止损价格
                if (item.Direction == Common.Enum.EnumDirection.Buy)
                {
                    if (lossPrice >= quote.LastPrice)
                    {
                        MessageBoxHelper.Error("错误", "止损价格必须低于该合约最新价，请重新设置！", this);
                        return;
                    }
                }
                else if (item.Direction == Common.Enum.EnumDirection.Sell)
                {
                    if (lossPrice <= quote.LastPrice)
                    {
                        MessageBoxHelper.Error("错误", "止损价格必须高于该合约最新价，请重新设置！", this);
                        return;
                    }
                }


            }
            // Reached only when every order in temps is on the correct side of its last price.
            this.DialogResult = false;
        }

        /// <summary>
        /// Runs when a stop-loss up-down value changes. It finds the edited order through the
        /// control's DataContext and stores the control's text in _StopLossPrice for OK_Click to
        /// check.
        /// </summary>
        private void StopLossPrice_TextChanged(object sender, Telerik.Windows.Controls.RadRangeBaseValueChangedEventArgs e)
        {
            Telerik.Windows.Controls.RadNumericUpDown tBox = sender as Telerik.Windows.Controls.RadNumericUpDown;
            if (tBox != null)
            {
                Entity.StopProfitAndLossOrder order = tBox.DataContext as Entity.StopProfitAndLossOrder;
                if (order != null)
                {
                    // Both the quote and the instrument's TickSize are needed to build a default
                    // price.
                    Entity.Quote quote = BLL.BLLFactory.Instance.Quote.GetQuoteByInstrumentID(order.InstrumentID);
                    Entity.InstrumentBaseInfo ins = BLL.BLLFactory.Instance.InstrumentWhiteList.GetInstrumentById(order.InstrumentID);
                    double temp = 0;
                    double.TryParse(tBox.ContentText, out temp);
                    if (order.Direction == Common.Enum.EnumDirection.Sell)
                    {
                        // For a short order, a value of zero or below is replaced by one tick
                        // above the market. With LastPrice 100 and TickSize 0.2, the new value is
                        // 100.2.
                        if ((tBox as Telerik.Windows.Controls.RadRangeBase).Value <= 0)
                            (tBox as Telerik.Windows.Controls.RadRangeBase).Value = quote.LastPrice + ins.TickSize;
                        this._StopLossPrice[order] = tBox.ContentText;
                    }
                    else if (order.Direction == Common.Enum.EnumDirection.Buy)
                    {
                        // For a long order, the default stop-loss is one tick below the market.
                        // With the same numbers, it is 99.8.
                        if ((tBox as Telerik.Windows.Controls.RadRangeBase).Value <= 0)
                            (tBox as Telerik.Windows.Controls.RadRangeBase).Value = quote.LastPrice - ins.TickSize;
                        this._StopLossPrice[order] = tBox.ContentText;
                    }
                }
            }
        }

        /// <summary>
        /// Works like the stop-loss handler, but fills _StopWinPrice, and its defaults lie on the
        /// take-profit side of the market.
        /// </summary>
        private void StopWinPrice_TextChanged(object sender, Telerik.Windows.Controls.RadRangeBaseValueChangedEventArgs e)
        {
            Telerik.Windows.Controls.RadNumericUpDown tBox = sender as Telerik.Windows.Controls.RadNumericUpDown;
            if (tBox != null)
            {
                Entity.StopProfitAndLossOrder order = tBox.DataContext as Entity.StopProfitAndLossOrder;
                if (order != null)
                {
                    Entity.Quote quote = BLL.BLLFactory.Instance.Quote.GetQuoteByInstrumentID(order.InstrumentID);
                    Entity.InstrumentBaseInfo ins = BLL.BLLFactory.Instance.InstrumentWhiteList.GetInstrumentById(order.InstrumentID);
                    double temp = 0;
                    double.TryParse(tBox.ContentText, out temp);
                    // For a short order, the take-profit default is one tick below the last price,
                    // for example 99.8 with LastPrice 100 and TickSize 0.2.
                    if (order.Direction == Common.Enum.EnumDirection.Sell)
                    {
                        if ((tBox as Telerik.Windows.Controls.RadRangeBase).Value <= 0)
                            (tBox as Telerik.Windows.Controls.RadRangeBase).Value = quote.LastPrice - ins.TickSize;
                        this._StopWinPrice[order] = tBox.ContentText;
                    }
                    else if (order.Direction == Common.Enum.EnumDirection.Buy)
                    {
                        // For a long order, the default is one tick above, for example 100.2.
                        if ((tBox as Telerik.Windows.Controls.RadRangeBase).Value <= 0)
                            (tBox as Telerik.Windows.Controls.RadRangeBase).Value = quote.LastPrice + ins.TickSize;
                        this._StopWinPrice[order] = tBox.ContentText;
                    }

                }
            }
        }

        /// <summary>
        /// Stores the quantity text exactly as typed, without parsing or validation, keyed by the
        /// row's order.
        /// </summary>
        private void TotalVolume_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox tBox = sender as TextBox;
            if (tBox != null)
            {
                Entity.StopProfitAndLossOrder order = tBox.DataContext as Entity.StopProfitAndLossOrder;
                if (order != null)
                {
                    this._TotalVolume[order] = tBox.Text;
                }
            }
        }

        /// <summary>
        /// Removes the clicked row's order from the bound collection, so OK_Click no longer checks
        /// it. Its entries in the dictionaries and in temps remain.
        /// </summary>
        private void Delete_Click(object sender, RoutedEventArgs e)
        {
            Button tBtn = sender as Button;
            if (tBtn != null)
                (this.OrderList.ItemsSource as System.Collections.ObjectModel.ObservableCollection<Entity.StopProfitAndLossOrder>).Remove(tBtn.DataContext as Entity.StopProfitAndLossOrder);
        }
        /// <summary>
        /// Exceptions from DragMove are swallowed, so a drag that cannot start simply does nothing.
        /// </summary>
        private void StartDrag_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                this.DragMove();
            }
            catch
            { }
        }

        /// <summary>
        /// Closing goes through Cancel_Click, so the close button is also blocked while any order
        /// in temps fails its price checks.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Cancel_Click(null, null);
        }
    }
}
