/*
 * A confirmation dialog shown before opening, closing or cancelling an order, or to report a
 * failed order. The two-argument constructor picks a title and builds a one-line description from
 * the order according to the type code. CancelAll rewrites both for the cancel-everything prompt.
 * The confirm button sets DialogResult to true, and if the user ticked the check box it first
 * passes OrderType to UserSettingLocalCache.SaveRemindItemChange, so OrderType must be set before
 * the dialog is shown.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Forms;
using IxreTo.AlsaRix.Controls;
using BLL.LocalCache;
using Common.Enum;
using LogHelper;

namespace PublicClient.UI
{
    /// <summary>
    /// InsertAndCancelOrderRemindWindow.xaml 的交互逻辑
    /// </summary>
    public partial class InsertAndCancelOrderRemindWindow : Window
    {
        public InsertAndCancelOrderRemindWindow()
        {
            InitializeComponent();
            // The icon is read from TitleBar.path as a relative URI; both constructors load it the
            // same way.
            icon.Source = new BitmapImage(new Uri(TitleBar.path, UriKind.Relative));
        }

        public InsertAndCancelOrderRemindWindow(Entity.Order order, int type)
        {
            InitializeComponent();
            icon.Source = new BitmapImage(new Uri(TitleBar.path, UriKind.Relative));
            // The box starts unticked, so the reminder setting changes only if the user ticks it
            // in this dialog.
            this.checkBox.IsChecked = false;
            string describe = "";
            // Codes 10 and 20 share PackInsertOrderRemind, which tells them apart by its prefix; 2
            // cancels; 3 is a market close; 4 shows DetailStatus verbatim. Any other code keeps
            // the title from the XAML and shows an empty description.
            if (type == 10)
            {
                tbkTitle.Text = "开仓确认";
                describe = PackInsertOrderRemind(order, type);
            }
            else if (type == 20)
            {
                tbkTitle.Text = "平仓确认";
                describe = PackInsertOrderRemind(order, type);
            }
            else if (type == 2)
            {
                tbkTitle.Text = "撤单确认";
                describe = PackCancelOrderRemind(order);

            }
            else if (type == 3)
            {
                tbkTitle.Text = "平仓确认";
                describe = PackCloseOrderRemind(order);
            }
            else if (type == 4)
            {
                tbkTitle.Text = "下单失败";
                describe = order.DetailStatus;
            }
            this.describe.Content = describe;
        }

        /// <summary>
        /// Overwrites whatever a constructor set, so call it after construction and before showing
        /// the dialog.
        /// </summary>
        public void CancelAll()
        {
            this.checkBox.IsChecked = false;
            tbkTitle.Text = "撤单确认";
            string describe = "确定撤销所有未生效的委托单？";
            this.describe.Content = describe;
        }

        /// <summary>
        /// 将委托单盘口提醒打包成文字
        /// </summary>
        private string PackInsertOrderRemind(Entity.Order order, int type)
        {
            string rulerID = "开仓：价格 ";
            if (type == 20)
            {
                rulerID = "平仓：价格 ";
            }
            // Example: a limit buy of 3 lots at 3500 on X with type 10 gives "开仓：价格 3500 买 X 3手".
            // A market order puts the market text in place of the price, with doubled spaces from
            // the padded literals.
            if (order.PriceType == EnumPriceType.Market)
            {
                rulerID += " 市价 ";
            }
            else
            {
                rulerID += order.Price.ToString();
            }
            rulerID += " ";

            string direction = order.Direction == EnumDirection.Buy ? "买" : "卖";
            rulerID += direction;
            rulerID += " ";

            rulerID += order.InstrumentCode;
            rulerID += " ";

            rulerID += order.TotalVolume.ToString();
            rulerID += "手";

            return rulerID;
        }

        private string PackCancelOrderRemind(Entity.Order order)
        {
            // The price is printed even for market orders, unlike PackInsertOrderRemind.
            string rulerID = "撤单：订单编号 " + order.OrderID.ToString();
            rulerID += " 价格 ";

            rulerID += order.Price.ToString();
            rulerID += " ";

            rulerID += order.Direction == EnumDirection.Buy ? "买 " : "卖 ";
            rulerID += order.InstrumentCode;
            rulerID += " ";

            rulerID += order.TotalVolume.ToString();
            rulerID += "手";

            return rulerID;
        }

        private string PackCloseOrderRemind(Entity.Order order)
        {
            string sDirection = (order.Direction == EnumDirection.Buy ? "买" : "卖");
            string sInstrumentCode = order.InstrumentCode;

            // Always says market and ignores order.Price.
            string sResult = string.Format("平仓：市价 {0} {1} {2}手",
                sDirection, sInstrumentCode, (order.TotalVolume));
            return sResult;
        }

        //委托单类型
        public EnumRemindItemType OrderType { get; set; }

        /// <summary>
        /// The setting is saved before DialogResult is set, because setting DialogResult closes a
        /// window shown with ShowDialog.
        /// </summary>
        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            //设定了提示
            if (checkBox.IsChecked.Value == true)
            {
                //改变了配置文件，保存到本地
                UserSettingLocalCache.SaveRemindItemChange(OrderType);
            }
            this.DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void StartDrag_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                // DragMove throws when the left button is no longer pressed; that exception is
                // swallowed, so a stray click does nothing.
                this.DragMove();
            }
            catch
            { }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Closes without setting DialogResult, so the check box is never saved by this path.
            this.Close();
        }

    }
}
