/*
 * On OK, writes direction, open/close and volume to the main K-line chart canvas and starts
 * placing an order line there. This only happens when the main window has a current quote, but the
 * dialog closes with true either way.
 */
using System.Windows;

namespace IxreTo.AlsaRix.Dialog
{
    /// <summary>
    /// 画线下单:选择买卖、开平与手数后,在K线主图上画出下单线,确认后生成条件单
    /// </summary>
    public partial class LinePlaceOrder : Window
    {
        public LinePlaceOrder()
        {
            InitializeComponent();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            var main = Application.Current.MainWindow as MainWindow;
            if (main != null && main.klineView.curQuote != null)
            {
                var canvas = main.klineView.StockChart.MainChart.Canvas;
                // Buy is written as 0 and sell as 1.
                canvas.UpDown = radioBuy.IsChecked.Value ? 0 : 1;
                // Open is written as 0 and close as 1.
                canvas.IsAction = radioOpen.IsChecked.Value ? 0 : 1;
                // An empty volume box counts as 1 lot.
                canvas.BoardLogCount = (int)rnmVolume.Value.GetValueOrDefault(1);
                canvas.AddPlaceOrder();
            }
            DialogResult = true;
        }
    }
}
