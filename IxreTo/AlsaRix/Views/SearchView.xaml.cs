/*
 * Queries closed-trade history for a chosen date and time range one page at a time, shows it in a
 * table beside the user's capital summary, and can export the view as a PDF. CreateReportBtn_Click
 * builds the range and asks the BLL for user info and a history page over HTTP. Results come back
 * through BLL events: the history event runs GetHistoryCapital_OnResult, which turns
 * TradeOrderOverList into string rows and then calls GetTradeHistory_OnResult to bind the table.
 * CurrentPage and PageSize turn into the size and offset of each request, and the paging controls
 * re-run the query with a null sender so the page is kept.
 */
using BLL;
using Common.Enum;
using Core.Dto;
using Microsoft.Win32;
using PublicClient.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;

namespace IxreTo.AlsaRix.Views
{
    /// <summary>
    /// SearchView.xaml 的交互逻辑
    /// </summary>
    public partial class SearchView : UserControl
    {
        /// <summary>
        /// The range of the last query, set in CreateReportBtn_Click and echoed in the result
        /// header.
        /// </summary>
        private DateTime _startDate;
        private DateTime _endDate;
        /// <summary>
        /// One string[] per trade with 11 columns: row number, goods name, code, direction, match
        /// price, count, close price, profit/loss, open time, close time and close reason.
        /// </summary>
        public List<string[]> TradeList { get; private set; } = new List<string[]>();
        /// <summary>
        /// One-based page number; the request offset is PageSize * (CurrentPage - 1), so page 3
        /// with size 10 skips 20 rows.
        /// </summary>
        private int CurrentPage = 1;
        private int total_page = 1;
        private int PageSize = 10;

        public SearchView()
        {
            this.InitializeComponent();
            // Results may arrive outside the UI thread, which is why both handlers go through
            // Dispatcher.Invoke.
            BLLFactory.Instance.Trade.OnTradeHistoryResultToReport += new Action<EnumErrorCode>(this.GetHistoryCapital_OnResult);
            BLLFactory.Instance.Capital.OnGetUserInfo += new Action<UserDto>(this.Capital_OnGetUserInfo);
            // Both pickers are limited to a window running from one month back plus one day up to
            // today.
            this.DpStartDate.DisplayDateStart = new DateTime?(DateTime.Now.Date.AddMonths(-1).AddDays(1.0));
            this.DpStartDate.DisplayDateEnd = new DateTime?(DateTime.Now.Date);
            this.DpEndDate.DisplayDateStart = new DateTime?(DateTime.Now.Date.AddMonths(-1).AddDays(1.0));
            this.DpEndDate.DisplayDateEnd = new DateTime?(DateTime.Now.Date);
            // Preselects today in both pickers; passing nulls works because the handler ignores
            // its arguments.
            this.rbToday_Click((object)null, (RoutedEventArgs)null);
            this.Loaded += new RoutedEventHandler(this.SearchView_Loaded);
        }

        /// <summary>
        /// Fills the recharge, withdrawal, profit/loss and service charge totals from the user info
        /// result.
        /// </summary>
        private void Capital_OnGetUserInfo(UserDto userInfo)
        {
            this.Dispatcher.Invoke((Action)(() =>
            {
                this.tbkUsdRJ.Text = userInfo.RechargeMoney.ToString();
                this.tbkUsdCJ.Text = userInfo.DrawMoney.ToString();
                this.tbkUsdJYYK.Text = userInfo.ProfitLoss.ToString();
                this.tbkUsdSXF.Text = userInfo.ServiceCharge.ToString();
            }));
        }

        /// <summary>
        /// Any exception while reading the login user or requesting user info is only written to
        /// the console, and the wheel hook below is still attached.
        /// </summary>
        private void SearchView_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.tbkAccount.Text = BLLFactory.Instance.Login.LoginUser.LoginName;
                this.tbkName.Text = BLLFactory.Instance.Login.LoginUser.AccountName;
                BLLFactory.Instance.Capital.GetUserInfoHttp();
                this.CreateReportBtn.IsEnabled = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.StackTrace);
            }
            // 这里添加鼠标滚动事件
            Table.PreviewMouseWheel += (s, table_e) =>
            {
                // Positive Delta means the wheel turned up, so the outer scroll viewer moves one
                // line per event in the matching direction.
                if (table_e.Delta > 0)
                {
                    this.scReport.LineUp();
                }
                else
                {
                    this.scReport.LineDown();
                }
            };
        }

        /// <summary>
        /// The server already returns a single page, so the argument is used only to reject values
        /// below 1, and the whole TradeList is bound.
        /// </summary>
        public void ShowPage(int cpage)
        {
            if (cpage < 1)
                return;
            this.tbCurPage.Text = this.CurrentPage.ToString();
            Table.ItemsSource = TradeList;
        }

        /// <summary>
        /// Converts a string of Unix epoch milliseconds into local time text; "3600000" gives one
        /// hour after the local epoch, and non-numeric or empty input returns "".
        /// </summary>
        public string GetTime(string time)
        {
            double millisecond;
            if (double.TryParse(time, out millisecond))
            {
                DateTime date = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
                return date.AddMilliseconds(Convert.ToDouble(millisecond)).ToString("yyyy/MM/dd HH:mm:ss");
            }
            return "";
        }

        public void GetTradeHistory_OnResult(EnumErrorCode errorCode)
        {
            this.Dispatcher.Invoke((Action)(() =>
            {
                this.progressBar.Value = 100.0;
                this.tbkStartDate.Text = _startDate.ToString("yyyy-MM-dd 00:00:00");
                this.tbkEndDate.Text = _endDate.ToString("yyyy-MM-dd 23:59:59");
                //display pages
                this.total_page = this.TradeList.Count / PageSize;
                // Ceiling division: 23 rows with size 10 gives 2 plus a remainder, so 3 pages; 0
                // rows is clamped to 1 page.
                if (this.TradeList.Count % PageSize > 0)
                    this.total_page++;
                if (this.total_page < 1)
                    this.total_page = 1;

                this.ShowPage(1);
                this.CreateReportBtn.IsEnabled = true;
            }));
        }

        /// <summary>
        /// The progress bar is set to 50 before the rows are built; GetTradeHistory_OnResult then
        /// sets it to 100.
        /// </summary>
        public void GetHistoryCapital_OnResult(EnumErrorCode errorCode)
        {
            this.Dispatcher.Invoke((Action)(() => this.progressBar.Value = 50.0));
            // The counter is captured by the lambda and advances only when ToList enumerates the
            // query, so numbering restarts at 1 for each page.
            int index = 1;

            var list = BLLFactory.Instance.Trade.TradeOrderOverList.Select(m => 
            {
                // Contract "0001" shows the bare goods code; otherwise the code gets a dash and
                // the contract. UpDown 0 reads as buy-up and any other value as buy-down.
                string[] strArray = 
                {
                    (index++).ToString(), m.GoodsName,
                    m.CurrentDominantContract == "0001" ? m.GoodsCode : m.GoodsCode + "-" + m.CurrentDominantContract,
                    m.UpDown == 0 ? "买涨" : "买跌", m.MatchPrice.ToString(), m.MatchCount.ToString(),
                    m.OverPrice.ToString(), m.ProfitLoss.ToString(), GetTime(m.StartTime),
                    GetTime(m.EndTime), GetReason(m.Reason)
                };
                return strArray;
            });

            // Materialises the rows and replaces the previous page's list.
            TradeList = list.ToList();
            GetTradeHistory_OnResult((EnumErrorCode)0);
        }        

        /// <summary>
        /// A non-null sender means a real button click, which resets to page 1 and HistoryStart to
        /// 0; paging calls pass null to keep the current page.
        /// </summary>
        private void CreateReportBtn_Click(object sender, RoutedEventArgs e)
        {

            if (sender != null)
            {
                CurrentPage = 1;
                ServiceProxy.DispatcherConverter.HistoryStart = 0;
            }
            this.progressBar.Value = 0.0;
            this.CreateReportBtn.IsEnabled = false;
            // With no date chosen, the start falls back to today at midnight.
            if (this.DpStartDate.SelectedDate.HasValue && this.DpStartDate.SelectedDate.HasValue)
                this._startDate = this.DpStartDate.SelectedDate.Value.Date;
            else
                this._startDate = System.DateTime.Today;

            // The end becomes 23:59:59 of the chosen day: the day plus one, minus one second.
            if (this.DpEndDate.SelectedDate.HasValue && this.DpEndDate.SelectedDate.HasValue)
                this._endDate = this.DpEndDate.SelectedDate.Value.Date.AddDays(1.0).AddSeconds(-1.0);
            else
                this._endDate = System.DateTime.Today.AddDays(1.0).AddSeconds(-1.0);// 这里是加一天是为了让结束日期包含当天的到24点的日期

            int startHour = 0;
            int startMinute = 0;
            int endHour = 0;
            int endMinute = 0;
            // In custom mode, a chosen start time is added to the start day. A chosen end time
            // first resets the end to midnight of its day, then adds that time; without one, the
            // end stays at 23:59:59. Outside custom mode all offsets are zero.
            if (this.rbCustom.IsChecked == true)
            {
                if (this.rtpStartTime.SelectedTime.HasValue)
                {
                    startHour = this.rtpStartTime.SelectedTime.Value.Hours;
                    startMinute = this.rtpStartTime.SelectedTime.Value.Minutes;
                }
                if (this.rtpEndTime.SelectedTime.HasValue)
                {
                    this._endDate = this._endDate.Date;
                    endHour = this.rtpEndTime.SelectedTime.Value.Hours;
                    endMinute = this.rtpEndTime.SelectedTime.Value.Minutes;
                }
            }
            this._startDate = this._startDate.AddHours((double)startHour);
            this._startDate = this._startDate.AddMinutes((double)startMinute);
            this._endDate = this._endDate.AddHours((double)endHour);
            this._endDate = this._endDate.AddMinutes((double)endMinute);

            BLLFactory.Instance.Capital.GetUserInfoHttp();
            // Both bounds are sent as "yyyy-MM-dd HH:mm:ss" together with the page size and the
            // offset.
            BLLFactory.Instance.Trade.GetHistoryHttp(this._startDate.ToString("yyyy-MM-dd HH:mm:ss"), this._endDate.ToString("yyyy-MM-dd HH:mm:ss"), PageSize, PageSize * (CurrentPage - 1));
        }

        private void SaveReportBtn_Click(object sender, RoutedEventArgs e)
        {
            // The suggested file name carries today's date, the page count and the current page.
            var sfd = new SaveFileDialog
            {
                Title = "导出结算单",
                DefaultExt = "pdf",
                Filter = "pdf files (*.pdf)|*.pdf",
                FilterIndex = 1,
                RestoreDirectory = true,
                FileName = string.Format("交易明细{0}_{1}_{2}.pdf", System.DateTime.Today.ToString("yyyy-MM-dd"), total_page, CurrentPage)
            };
            // If the dialog is cancelled, nothing is saved.
            if (sfd.ShowDialog() != true)
                return;
            PdfXpsHelper.Save((FrameworkElement)this.grdMain, sfd.FileName);
        }

        /// <summary>
        /// These handlers only set the pickers; the query runs when the report button is pressed.
        /// The week option covers 7 days, including today.
        /// </summary>
        private void rbToday_Click(object sender, RoutedEventArgs e)
        {
            this.DpStartDate.SelectedDate = new DateTime?(System.DateTime.Now);
            this.DpEndDate.SelectedDate = new DateTime?(System.DateTime.Now);
        }

        private void rbWeek_Click(object sender, RoutedEventArgs e)
        {
            this.DpStartDate.SelectedDate = new DateTime?(System.DateTime.Now.AddDays(-6.0));
            this.DpEndDate.SelectedDate = new DateTime?(System.DateTime.Now);
        }

        private void rbMonth_Click(object sender, RoutedEventArgs e)
        {
            this.DpStartDate.SelectedDate = new DateTime?(System.DateTime.Now.AddMonths(-1).AddDays(1.0));
            this.DpEndDate.SelectedDate = new DateTime?(System.DateTime.Now);
        }

        private void Pre_Click(object sender, RoutedEventArgs e)
        {
            // Already on the first page, so nothing is re-queried.
            if (CurrentPage <= 1)
                return;
            --this.CurrentPage;
            this.CreateReportBtn_Click((object)null, (RoutedEventArgs)null);
        }

        private void Next_Click(object sender, RoutedEventArgs e)
        {
            // Only a full page suggests more rows exist; a short page stops paging. When the total
            // is an exact multiple of the page size, the next page comes back empty.
            if (this.TradeList.Count != this.PageSize)
                return;
            ++this.CurrentPage;
            this.CreateReportBtn_Click((object)null, (RoutedEventArgs)null);
        }

        // 平仓类型
        private string GetReason(string id)
        {
            // Unknown codes, including null, fall back to the same text as code "2".
            switch (id)
            {
                case "2":
                    return "用户平仓";
                case "3":
                    return "到点平仓";
                case "4":
                    return "触发止损";
                case "5":
                    return "触发止盈";
                case "6":
                    return "安全度平仓";
                case "7":
                    return "合约到期平仓";
                case "8":
                    return "涨跌停平仓";
                default:
                    return "用户平仓";
            }
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The page size comes from the selected item's Tag, and changing it restarts from page
            // 1 with a new query.
            this.PageSize = int.Parse((this.comboBoxPageSize.SelectedItem as ComboBoxItem).Tag.ToString());
            this.CurrentPage = 1;
            this.CreateReportBtn_Click((object)null, (RoutedEventArgs)null);
        }
    }
}
