/*
 * Hosts the quick order bar for one instrument: SetQuote stores the quote, sets up the price box
 * and refreshes the button prices through SetChange. The two price-mode radio buttons choose
 * between the counterparty price (market) and a typed limit price, and that choice decides what
 * the buttons show. Buy, Sell and Close each go through PlaceOrder, which looks the instrument up
 * in the white list and hands one Order to DetailView1.SendOrder. Closing uses the selected
 * position if one is set, otherwise every position of the current instrument.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using BLL;
using Common.Enum;
using Entity;
using PublicClient.UI;

namespace IxreTo.AlsaRix.Controls
{
    /// <summary>
    /// 下单条:当前合约的买入、卖出、平仓,对手价(市价)或限价,手数
    /// </summary>
    public partial class DealBar : UserControl
    {
        /// <summary>
        /// DebugAllQuoteCount counts SetChange calls and DebugQuoteCount counts SetQuote calls;
        /// being static, they are shared by every DealBar.
        /// </summary>
        public static int DebugAllQuoteCount = 0;
        public static int DebugQuoteCount = 0;

        /// <summary>
        /// 当前合约的行情
        /// </summary>
        private Quote _quote;

        /// <summary>
        /// 选中的持仓(平仓对象),为空时平当前合约的全部持仓(每笔按下单提示确认)
        /// </summary>
        public Position position;

        public DealBar()
        {
            InitializeComponent();
        }

        public void SetQuote(Quote quote)
        {
            DebugQuoteCount++;
            _quote = quote;
            textInstrument.Text = quote.InstrumentName + " " + quote.InstrumentCode;
            // The price constraint is applied only when the instrument is in the white list;
            // otherwise the box keeps its previous constraint.
            var instrument = BLLFactory.Instance.InstrumentWhiteList.GetInstrumentByInstrumentCode(quote.InstrumentCode);
            if (instrument != null)
            {
                rnmPrice.SetConstraint(instrument);
            }
            // Each new quote resets the price box to the last price, so a typed limit price is
            // overwritten.
            rnmPrice.Value = quote.LastPrice;
            SetChange();
        }

        /// <summary>
        /// 行情变化时刷新三个按钮上的价格
        /// </summary>
        public void SetChange()
        {
            DebugAllQuoteCount++;
            // In limit mode this returns early, so the buttons keep the limit price written by
            // PriceMode_Checked.
            if (_quote == null || !radioButtonDuishoujia.IsChecked.Value)
            {
                return;
            }
            textBlockBuy.Text = _quote.AskPriceStr;
            textBlockSell.Text = _quote.BidPriceStr;
            // Closing a sell position means buying back, so the ask is shown; for a buy position,
            // or when no position is selected, the bid is shown.
            textBlockPingCang.Text = position != null && position.Direction == EnumDirection.Sell ? _quote.AskPriceStr : _quote.BidPriceStr;
        }

        private void PriceMode_Checked(object sender, RoutedEventArgs e)
        {
            // Checked can fire while the XAML is still loading, before rnmPrice is assigned.
            if (rnmPrice == null)
            {
                return;
            }
            bool market = radioButtonDuishoujia.IsChecked.Value;
            tbPrice.Visibility = market ? Visibility.Visible : Visibility.Hidden;
            rnmPrice.Visibility = market ? Visibility.Hidden : Visibility.Visible;
            if (market)
            {
                SetChange();
            }
            else
            {
                // In limit mode all three buttons show the same typed price string.
                textBlockBuy.Text = textBlockSell.Text = textBlockPingCang.Text = rnmPrice.GetPriceStr();
            }
        }

        private void Buy_Click(object sender, RoutedEventArgs e)
        {
            PlaceOrder(EnumDirection.Buy, EnumOpenOffsetFlag.Open, rnmVolume.GetVolume());
        }

        private void Sell_Click(object sender, RoutedEventArgs e)
        {
            PlaceOrder(EnumDirection.Sell, EnumOpenOffsetFlag.Open, rnmVolume.GetVolume());
        }

        private void Ping_Click(object sender, RoutedEventArgs e)
        {
            if (_quote == null)
            {
                return;
            }
            // Holds either one selected position or all positions with the current instrument
            // code; if there are none, no order is sent.
            var positions = position != null ? new[] { position }
                : BLLFactory.Instance.Position.PositionList.Where(p => p.InstrumentCode == _quote.InstrumentCode).ToArray();
            foreach (Position p in positions)
            {
                // Each position is closed with the opposite direction and its full volume, as a
                // separate PlaceOrder call, so each one can raise its own prompt.
                PlaceOrder(p.Direction == EnumDirection.Buy ? EnumDirection.Sell : EnumDirection.Buy, EnumOpenOffsetFlag.Offset, p.Volume);
            }
        }

        /// <summary>
        /// 下单同统一下单方法的规则:合约须存在,开启下单提示时先确认(DetailView1.SendOrder)
        /// </summary>
        private void PlaceOrder(EnumDirection direction, EnumOpenOffsetFlag flag, int volume)
        {
            // Zero or negative volume returns silently, with no message.
            if (_quote == null || volume <= 0)
            {
                return;
            }
            var instrument = BLLFactory.Instance.InstrumentWhiteList.GetInstrumentByInstrumentCode(_quote.InstrumentCode);
            if (instrument == null)
            {
                MessageBoxHelper.Info("下单失败", "请检查合约信息！", Application.Current.MainWindow);
                return;
            }
            bool market = radioButtonDuishoujia.IsChecked.Value;
            DetailView1.SendOrder(new Order
            {
                InstrumentCode = _quote.InstrumentCode,
                InstrumentID = (int)instrument.Commission,
                ContractID = instrument.InstrumentId,
                Direction = direction,
                OpenOffsetFlag = flag,
                TotalVolume = volume,
                PriceType = market ? EnumPriceType.Market : EnumPriceType.Limit,
                Price = market ? 0 : rnmPrice.GetPrice(),
                OrderWayType = EnumOrderWayType.ClientStandard
            });
        }
    }
}
