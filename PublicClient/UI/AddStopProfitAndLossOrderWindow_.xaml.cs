/*
 * Runs a modal dialog that sets or changes the stop-profit and stop-loss prices and the volume for
 * one held position. The constructor stores the position and pre-fills the price boxes from it,
 * then fills the order-type list, the labels and the volume spinner from the quote, stop-order and
 * instrument caches in BLL.BLLFactory.Instance. Tick buttons and value-changed handlers move
 * prices one TickSize at a time around the latest quote. OK_Click builds a new
 * StopProfitAndLossOrder into the public Order field and checks prices against the last price and
 * volume against the position. It sets DialogResult true only when every check passes, so the
 * caller should read Order after ShowDialog returns true.
 */
using IxreTo.AlsaRix.Controls;
using Entity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace PublicClient.UI
{
    /// <summary>
    /// 设置止盈止损单
    /// </summary>
    public partial class AddStopProfitAndLossOrderWindow : Window
    {
        /// <summary>
        /// 止盈止损单
        /// </summary>
        public StopProfitAndLossOrder Order;
        /// <summary>
        /// The position being protected. It is set once in the constructor, and every handler reads
        /// it for the instrument code, direction, volume and ids.
        /// </summary>
        Position _info = null;

        double Maximum;


        /// <summary>
        /// 创建挂单界面，需指定持仓信息
        /// </summary>
        /// <param name="info">持仓信息</param>
        public AddStopProfitAndLossOrderWindow(Position info)
        {
            InitializeComponent();

            // Assigned before InitUi, which reads it for the labels, the volume limits and the
            // title.
            _info = info;            

            // TryParse leaves 0 on unreadable text, so only a positive SubItem1 is copied, here
            // into the stop-win box. An empty or zero value leaves the box blank.
            double currentlossValue = 0;
            double.TryParse(info.SubItem1, out currentlossValue);
            if(currentlossValue > 0)
            {
                this.tbStopWinPrice.Text = info.SubItem1;
            }
            // The same rule applies to SubItem2, which fills the stop-loss box.
            double currentWinValue = 0;
            double.TryParse(info.SubItem2, out currentWinValue);
            if (currentWinValue > 0)
            {
                this.tbStopLossPrice.Text = info.SubItem2;
            }
           

            BindOrderType();
            InitUi();


            // The window icon is loaded from the shared TitleBar path as a relative URI.
            this.icon.Source = new BitmapImage(new Uri(IxreTo.AlsaRix.Controls.TitleBar.path, UriKind.Relative));
        }

        /// <summary>
        /// 初始化界面
        /// </summary>
        private void InitUi()
        {
            /// 精度
            int precision = 0;
            // Precision defaults to 0 when the quote cache has no entry for the instrument, so the
            // price label then shows a whole number.
            var quoteInfo = BLL.BLLFactory.Instance.Quote.DataList.Where(m => m.InstrumentCode == _info.InstrumentCode);
            if (quoteInfo.Count() > 0)
            {
                precision = quoteInfo.First().Precision;
            }

            LbInstrumentName.Content = _info.InstrumentCode;
            LbDirection.Content = Common.Util.EnumHelper.GetDescription(_info.Direction);
            LbVolume.Content = _info.Volume;

            //已有止损单的总手数
            var hasOrder = BLL.BLLFactory.Instance.SPLOrder.DataList.Where(m => m.InstrumentCode == _info.InstrumentCode && m.Direction != _info.Direction && m.OrderStatus == Common.Enum.EnumSPLOrderStatus.Working);
            // Sums TotalVolume over working stop orders on the same instrument whose direction
            // differs from the position's, which are the orders already on the closing side.
            int total_volume = 0;
            if (hasOrder.Count() > 0)
            {
                total_volume = hasOrder.Sum(m => m.TotalVolume);
            }

            string decimalPoint = precision.ToString();
            // The "N" format with the precision adds group separators and fixed decimals; for
            // price 1234.5 and precision 2 the label reads 1,234.50.
            LbPrice.Content = _info.Price.ToString("N" + decimalPoint);
            // A positive stop price already stored on the position switches the title to the
            // modify wording.
            if (_info.stopLossPrice > 0 || _info.stopWinPrice > 0)
            {
                this.Title = "修改止盈止损单";
            }
            var quote = BLL.BLLFactory.Instance.Quote.DataList.Where(m => m.InstrumentCode == _info.InstrumentCode);
            if (quote.Count() > 0)
            {
                double lastPrice = 0;//最新价
                lastPrice = quote.First().LastPrice;
            }



            // The spinner starts at the uncovered volume, but its upper bound is the full position
            // volume. For a 10-lot position with 4 lots under working orders it shows 6 and allows
            // 1 to 10, and OK_Click checks larger totals through FindSimilarVolume.
            rnudOrderVolume.NumberDecimalDigits = 0;
            rnudOrderVolume.Minimum = 1;
            Maximum = _info.Volume - total_volume;
            rnudOrderVolume.Value = _info.Volume - total_volume;
            rnudOrderVolume.Maximum = _info.Volume;
        }

        /// <summary>
        /// 绑定挂单类型
        /// </summary>
        private void BindOrderType()
        {
            // Only the market entry is added, so index 0 is the only possible selection and
            // OK_Click maps it to the market price type.
            List<string> types = new List<string>();
            types.Add("市价单");
            this.CbbOrderType.ItemsSource = types;
            this.CbbOrderType.SelectedIndex = 0;
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {


            // Each click replaces Order with a new object that carries a new GUID as OrderRef and
            // the local time as text. A click that fails a check leaves this partly filled order
            // in the field.
            Order = new StopProfitAndLossOrder
            {
                InstrumentCode = _info.InstrumentCode,
                UserName = BLL.BLLFactory.Instance.Login.LoginUser.AccountName,
                InstrumentID = _info.InstrumentId,
                OrderRef = Guid.NewGuid().ToString(),
                InsertTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                OrderStatus = Common.Enum.EnumSPLOrderStatus.Working,
                UserID = BLL.BLLFactory.Instance.Login.LoginUser.UserID,
                Direction = _info.Direction,
                PositionID = _info.PositionId
            };

            Entity.InstrumentBaseInfo baseInfo = BLL.BLLFactory.Instance.InstrumentWhiteList.GetInstrumentByInstrumentCode(_info.InstrumentCode);
            int ic = 0;
            if (baseInfo != null)
            {
                ic = (int)baseInfo.Commission;
            }
            Order.InstrumentID = ic;

            double stopLossPrice = 0;
            // A blank or unreadable box parses to 0, which the checks below treat as no price set,
            // since each range comparison requires a value above 0.
            double.TryParse(tbStopLossPrice.Text, out stopLossPrice);
            Order.StopLossPrice = stopLossPrice;
            double stopWinPrice = 0;
            double.TryParse(tbStopWinPrice.Text, out stopWinPrice);
            Order.StopWinPrice = stopWinPrice;
            Entity.Quote LatestQuote = BLL.BLLFactory.Instance.Quote.GetQuoteByInstrumentCode(_info.InstrumentCode);
            var baseinfo = BLL.BLLFactory.Instance.InstrumentWhiteList.GetInstrumentByInstrumentCode(_info.InstrumentCode);
            // Both the latest quote and the instrument entry must exist. Otherwise the click ends
            // with the instrument error and no price check runs.
            if (LatestQuote != null && baseinfo != null)
            {
                // For a long position the stop-win must sit above the last price and the stop-loss
                // below it. With a last price of 100, a stop-win of 99 or a stop-loss of 100 is
                // rejected, while 0 skips the check.
                if (_info.Direction == Common.Enum.EnumDirection.Buy)//买
                {
                    if (Order.StopWinPrice > 0 && Order.StopWinPrice <= LatestQuote.LastPrice)
                    {
                        MessageBoxHelper.Error("错误", "止盈价格必须高于该合约最新价，请重新设置！", this);
                        return;
                    }
                    if (Order.StopLossPrice > 0 && Order.StopLossPrice >= LatestQuote.LastPrice)
                    {
                        MessageBoxHelper.Error("错误", "止损价格必须低于该合约最新价，请重新设置！", this);
                        return;
                    }
                    if (Order.StopLossPrice < 0)
                    {
                        MessageBoxHelper.Error("错误", "止损价格有误，请重新设置！", this);
                        return;
                    }
                }
                else if (_info.Direction == Common.Enum.EnumDirection.Sell)//卖
                {
                    // For a short position the sides swap: the stop-win must be below the last
                    // price and the stop-loss above it.
                    if (Order.StopWinPrice > 0 && Order.StopWinPrice >= LatestQuote.LastPrice)
                    {
                        MessageBoxHelper.Error("错误", "止盈价格必须低于该合约最新价，请重新设置！", this);
                        return;
                    }

                    if (Order.StopWinPrice < 0)
                    {
                        MessageBoxHelper.Error("错误", "止盈价格价格有误，请重新设置！", this);
                        return;
                    }
                    if (Order.StopLossPrice > 0 && Order.StopLossPrice <= LatestQuote.LastPrice)
                    {
                        MessageBoxHelper.Error("错误", "止损价格必须高于该合约最新价，请重新设置！", this);
                        return;
                    }
                }
                else
                {
                    // Any direction other than buy or sell stops here.
                    MessageBoxHelper.Error("错误", "持仓信息错误！", this);
                    return;
                }
            }
            else
            {
                MessageBoxHelper.Error("错误", "合约信息错误！", this);
                return;
            }


            // Without a spinner value, TotalVolume keeps its default, which the zero check below
            // rejects.
            if (rnudOrderVolume.Value.HasValue)
            {
                Order.TotalVolume = (int)rnudOrderVolume.Value.Value;
            }

            //订单量
            if (Order.TotalVolume == 0)
            {
                MessageBoxHelper.Error("错误", "请输入正确的合约手数！", this);
                return;
            }

            if (CbbOrderType.SelectedIndex == 0)
            {
                // 市价
                this.Order.OrderPriceType = Common.Enum.EnumPriceType.Market;

            }
            else
            {
                // 挂单
                this.Order.OrderPriceType = Common.Enum.EnumPriceType.Limit;
                Order.StopLossDelta = 0;
                Order.StopWinDelta = 0;
            }

            // The stop order trades against the position, so a buy position gets a sell order and
            // a sell position gets a buy order. This flip comes before FindSimilarVolume, so that
            // call receives the order with its closing direction.
            if (_info.Direction == Common.Enum.EnumDirection.Buy)
            {
                this.Order.Direction = Common.Enum.EnumDirection.Sell;
            }
            else
            {
                this.Order.Direction = Common.Enum.EnumDirection.Buy;
            }

            int stopwin_total_volume = 0;
            int stoploss_total_volume = 0;
            // FindSimilarVolume fills one volume for the stop-win side and one for the stop-loss
            // side. Each is added to the new order's volume and checked only when the matching
            // price is set.
            BLL.BLLFactory.Instance.SPLOrder.FindSimilarVolume(Order, out stopwin_total_volume, out stoploss_total_volume);

            // For example, on a 10-lot position with 7 lots already counted for stop-win, a new
            // 5-lot order gives 12, which exceeds 10 and is refused.
            if (Order.StopWinPrice > 0 && stopwin_total_volume + Order.TotalVolume > _info.Volume)
            {
                MessageBoxHelper.Error("设置止盈止损", "设置止盈止损手数超过总持仓手数，请核对！", this);
                return;
            }
            if (Order.StopLossPrice > 0 && stoploss_total_volume + Order.TotalVolume > _info.Volume)
            {
                MessageBoxHelper.Error("设置止盈止损", "设置止盈止损手数超过总持仓手数，请核对！", this);
                return;
            }

            // Setting DialogResult on the modal window closes it and makes ShowDialog return true.
            this.DialogResult = true;
        }


        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            // ShowDialog then returns false.
            this.DialogResult = false;
        }

        private void OrderType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            int selectIndex = this.CbbOrderType.SelectedIndex;
        }

        /// <summary>
        /// 只允许输入数字和小数
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Price_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb == null)
            {
                return;
            }

            // Accepts a leading dot followed by digits, or digits with at most one dot anywhere,
            // including the empty string.
            Regex regex = new Regex(@"^[.][0-9]+$|^[0-9]*[.]{0,1}[0-9]*$");
            // The check runs on the text as it would read with the new input inserted at the
            // caret. Typing a dot after 12.5 gives 12.5., which fails, so Handled is set and the
            // keystroke is dropped.
            e.Handled = !regex.IsMatch(tb.Text.Insert(tb.SelectionStart, e.Text));

            tb.Text = tb.Text.Trim();
        }

        private void WinPriceUp_Click(object sender, RoutedEventArgs e)
        {
            Entity.Quote LatestQuote = BLL.BLLFactory.Instance.Quote.GetQuoteByInstrumentCode(_info.InstrumentCode);
            var baseinfo = BLL.BLLFactory.Instance.InstrumentWhiteList.GetInstrumentByInstrumentCode(_info.InstrumentCode);
            // An empty box starts from the last price plus one tick; with last price 3500, tick 1
            // and precision 0, the box shows 3501.
            if (this.tbStopWinPrice.Text == null || this.tbStopWinPrice.Text.Length == 0)
            {
                this.tbStopWinPrice.Text = (LatestQuote.LastPrice + baseinfo.TickSize).ToString("F"+ LatestQuote.Precision);
                return;
            }
            double win = 0;
            // Unreadable text parses to 0, and a negative value is raised to 0 before the tick is
            // added, so -5 becomes one tick.
            double.TryParse(this.tbStopWinPrice.Text, out win);
            if (win < 0)
                win = 0;

            // The "F" format with the quote precision gives that many decimals and no group
            // separators.
            this.tbStopWinPrice.Text = (win + baseinfo.TickSize).ToString("F" + LatestQuote.Precision);
        }

        private void WinPriceDown_Click(object sender, RoutedEventArgs e)
        {
            Entity.Quote LatestQuote = BLL.BLLFactory.Instance.Quote.GetQuoteByInstrumentCode(_info.InstrumentCode);
            var baseinfo = BLL.BLLFactory.Instance.InstrumentWhiteList.GetInstrumentByInstrumentCode(_info.InstrumentCode);
            if (this.tbStopWinPrice.Text == null || this.tbStopWinPrice.Text.Length == 0)
            {
                // From an empty box, a last price below one tick would go negative, so the box
                // gets one tick instead.
                double down = LatestQuote.LastPrice - baseinfo.TickSize;
                if (down < 0)
                    down = baseinfo.TickSize;
                this.tbStopWinPrice.Text = down.ToString("F" + LatestQuote.Precision);
                return;
            }
            double win = 0;
            double.TryParse(this.tbStopWinPrice.Text, out win);
            win = win - baseinfo.TickSize;

            // Stepping down never shows a negative price; from 0.5 with tick 1 the box reads 0.
            if (win < 0)
                win = 0;

            this.tbStopWinPrice.Text = win.ToString("F" + LatestQuote.Precision);
        }

        private void LossPriceUp_Click(object sender, RoutedEventArgs e)
        {
            Entity.Quote LatestQuote = BLL.BLLFactory.Instance.Quote.GetQuoteByInstrumentCode(_info.InstrumentCode);
            var baseinfo = BLL.BLLFactory.Instance.InstrumentWhiteList.GetInstrumentByInstrumentCode(_info.InstrumentCode);
            if (this.tbStopLossPrice.Text == null || this.tbStopLossPrice.Text.Length == 0)
            {
                // The stop-loss up button follows the same steps as the stop-win one and starts
                // from the last price plus one tick when the box is empty.
                this.tbStopLossPrice.Text = (LatestQuote.LastPrice + baseinfo.TickSize).ToString("F" + LatestQuote.Precision);
                return;
            }
            double win = 0;
            double.TryParse(this.tbStopLossPrice.Text, out win);
            if (win < 0)
                win = 0;

            this.tbStopLossPrice.Text = (win + baseinfo.TickSize).ToString("F" + LatestQuote.Precision);
        }

        private void LossPriceDown_Click(object sender, RoutedEventArgs e)
        {
            Entity.Quote LatestQuote = BLL.BLLFactory.Instance.Quote.GetQuoteByInstrumentCode(_info.InstrumentCode);
            var baseinfo = BLL.BLLFactory.Instance.InstrumentWhiteList.GetInstrumentByInstrumentCode(_info.InstrumentCode);
            if (this.tbStopLossPrice.Text == null || this.tbStopLossPrice.Text.Length == 0)
            {
                // Uses the same fallback as the stop-win down button.
                double down = LatestQuote.LastPrice - baseinfo.TickSize;
                if (down < 0)
                    down = baseinfo.TickSize;
                this.tbStopLossPrice.Text = down.ToString("F" + LatestQuote.Precision);
                return;
            }
            double win = 0;
            double.TryParse(this.tbStopLossPrice.Text, out win);
            win = win - baseinfo.TickSize;

            if (win < 0)
                win = 0;

            this.tbStopLossPrice.Text = win.ToString("F" + LatestQuote.Precision);
        }

        /// <summary>
        /// Acts only when the sender is a RadNumericUpDown. It resets a missing or non-positive
        /// price to one tick from the last price, on the profit side for the position's direction.
        /// </summary>
        private void StopWinPrice_TextChanged(object sender, Telerik.Windows.Controls.RadRangeBaseValueChangedEventArgs e)
        {
            Telerik.Windows.Controls.RadNumericUpDown win = sender as Telerik.Windows.Controls.RadNumericUpDown;
            if (win != null)
            {
                Entity.Quote LatestQuote = BLL.BLLFactory.Instance.Quote.GetQuoteByInstrumentCode(_info.InstrumentCode);
                var baseinfo = BLL.BLLFactory.Instance.InstrumentWhiteList.GetInstrumentByInstrumentCode(_info.InstrumentCode);
                double w = 0;
                double.TryParse(win.ContentText,out w);
                if (_info.Direction == Common.Enum.EnumDirection.Buy)//买
                {
                    // For a buy position, empty text or a value at or below 0 becomes the last
                    // price plus one tick. A null Value alone does not pass the second test, since
                    // a lifted comparison with null is false.
                    if (win.ContentText == null || win.ContentText.Length <= 0)
                    {
                        win.Value = LatestQuote.LastPrice + baseinfo.TickSize;
                    }
                    else if (win.Value <= 0)
                    {
                        win.Value = LatestQuote.LastPrice + baseinfo.TickSize;
                    }
                }
                else if (_info.Direction == Common.Enum.EnumDirection.Sell){
                    // For a sell position the stop-win default is one tick below the last price.
                    if (win.Value <= 0)
                    {
                        win.Value = LatestQuote.LastPrice - baseinfo.TickSize;
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors the stop-win handler. A non-positive value moves to one tick below the last
        /// price for a buy position and one tick above for a sell position, the loss side in each
        /// case.
        /// </summary>
        private void StopLossPrice_TextChanged(object sender, Telerik.Windows.Controls.RadRangeBaseValueChangedEventArgs e)
        {
            Telerik.Windows.Controls.RadNumericUpDown loss = sender as Telerik.Windows.Controls.RadNumericUpDown;
            if (loss != null)
            {
                Entity.Quote LatestQuote = BLL.BLLFactory.Instance.Quote.GetQuoteByInstrumentCode(_info.InstrumentCode);
                var baseinfo = BLL.BLLFactory.Instance.InstrumentWhiteList.GetInstrumentByInstrumentCode(_info.InstrumentCode);
                double w = 0;
                double.TryParse(loss.ContentText, out w);
                if (_info.Direction == Common.Enum.EnumDirection.Buy)//买
                {
                    if (loss.Value <= 0)
                    {
                        loss.Value = LatestQuote.LastPrice - baseinfo.TickSize;
                    }
                }
                else if (_info.Direction == Common.Enum.EnumDirection.Sell)
                {
                    if (loss.Value <= 0)
                    {
                        loss.Value = LatestQuote.LastPrice + baseinfo.TickSize;
                    }
                }
            }
        }

        private void StartDrag_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove throws when the left button is no longer down, and the empty catch lets
                // such a click pass without effect.
                this.DragMove();
            }
            catch { }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Closing without setting DialogResult makes ShowDialog return false, so the caller
            // should ignore Order.
            this.Close();
        }
    }

}
