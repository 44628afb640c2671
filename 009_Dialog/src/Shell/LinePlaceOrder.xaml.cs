using System.Windows;
using IxreTo.AlsaRix.Core;

namespace IxreTo.AlsaRix.Dialog
{
    /// <summary>
    /// 画线下单:确认后图表进入下单线画线模式
    /// </summary>
    public partial class LinePlaceOrder : Window
    {
        public LinePlaceOrder()
        {
            InitializeComponent();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            GlobalCache.CurrentLineMode = LineMode.PlaceOrder;
            DialogResult = true;
        }
    }
}
