/*
 * Shows summary figures for a caller-supplied run of bars: count, start and end time, first and
 * last close, extreme high and low, total volume, average close, percentage change and range.
 * Every figure is computed once in Loaded from StockList. The first item supplies the start values
 * and the last supplies the end values, so the list must be non-empty and in time order. Closing
 * the window by either route clears ThumbChart.ShowFlag and returns true.
 */
namespace IxreTo.Dialog
{
	using IxreTo.Chart;
	using System.Collections.Generic;
	using System.Linq;
	using System.Windows;
	using System.ComponentModel;
	using System.Windows.Markup;

    /// <summary>
    /// RangeAnalyse.xaml 的交互逻辑
    /// </summary>
    public partial class RangeAnalyse : Window
    {
        /// <summary>
        /// Decimal places for every price field; it stays 0 unless the caller sets it before the
        /// window loads.
        /// </summary>
        public int Prec { get; set; }

        public List<Stock> StockList { get; set; } = new List<Stock>();

        public RangeAnalyse(List<Stock> stockList)
        {
            InitializeComponent();

            StockList = stockList;
            

            this.Loaded += RangeAnalyse_Loaded;
            this.Closing += RangeAnalyse_Closing;
            this.buttonCancel.Click += ButtonCancel_Click;
        }

        /// <summary>
        /// Both ways out clear the static ThumbChart.ShowFlag and report true to the caller.
        /// </summary>
        private void RangeAnalyse_Closing(object sender, CancelEventArgs e)
        {
            ThumbChart.ShowFlag = false;
            this.DialogResult = true;
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            ThumbChart.ShowFlag = false;
            this.DialogResult = true;
        }

        private void RangeAnalyse_Loaded(object sender, RoutedEventArgs e)
        {
            // First and Last throw on an empty list, so the window cannot load without at least
            // one bar.
            Stock stockStart = StockList.First();
            Stock stockEnd = StockList.Last();
            this.textAnalyseCount.Text = StockList.Count.ToString();
            this.textBoxStartDate.Text = stockStart.EndDate.ToString("yyyy-MM-dd HH:mm:ss");
            this.textBoxEndDate.Text = stockEnd.EndDate.ToString("yyyy-MM-dd HH:mm:ss");
            // The opening figure comes from the first bar's Close, not from an open price.
            this.textBoxOpenPrice.Text = stockStart.Close.ToString("F" + Prec);
            this.textBoxHighPrice.Text = StockList.Max(s => s.High).ToString("F" + Prec);
            this.textBoxLowPrice.Text = StockList.Min(s => s.Low).ToString("F" + Prec);
            this.textBoxClosePrice.Text = stockEnd.Close.ToString("F" + Prec);
            this.textBoxVolume.Text = StockList.Sum(s => s.Volume).ToString();
            this.textBoxAvgPrice.Text = StockList.Average(s => s.Close).ToString("F" + Prec);

            // Change from the first close to the last close: 100 to 105 gives +5.00%. A drop shows
            // its own minus sign, and zero shows no sign. A first close of 0 gives an infinite or
            // NaN result rather than an exception.
            double up = (stockEnd.Close - stockStart.Close) / stockStart.Close * 100;
            string upString = up > 0 ? "+" :  "";
            this.textBoxUp.Text = upString + (up).ToString("F2")+"%";

            // Range of the whole run relative to its lowest low: a high of 110 and a low of 100
            // give +10.00%. A flat run shows 0.00% with no sign.
            double amp = (StockList.Max(s => s.High) - StockList.Min(s => s.Low)) / StockList.Min(s => s.Low) * 100;
            string ampString = amp > 0 ? "+" : "";
            this.textBoxAmplitude.Text = ampString + (amp).ToString("F2") + "%";
        }
    }
}
