/*
 * Builds the status bar: a clock line, connection indicators for the quote and trade links, a
 * searchable popup of instruments and chart indicators, and pop-up notices. The constructor starts
 * a one-second clock timer and a background thread that polls for notices. StatusBar_Loaded then
 * fills ChooseQuotes from the instrument white list and quotes and appends the indicator entries.
 * The search box, grid double-click and grid Enter key all go through Table_MouseDoubleClick. That
 * method tells real instruments from indicator entries by the two marker values stored in GoodsNo.
 * The static Span sets the hour offset of the main clock and is shared by every instance.
 */
using BLL;
using Common.Enum;
using Common.Model;
using Common.Struct;
using Common.Util;
using IxreTo.AlsaRix.Core;
using IxreTo.AlsaRix.Dialog;
using Entity;
using Newtonsoft.Json;
using ServiceProxy;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Configuration;
using System.Linq;
using System.Net.Http;
using System.Runtime.Serialization.Json;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Documents;
using System.Windows.Threading;
using System.Diagnostics;
using System.Threading;

namespace IxreTo.AlsaRix.Controls
{
    /// <summary>
    /// StatusBar.xaml 的交互逻辑
    /// </summary>
    public partial class StatusBar : UserControl
    {

        /// <summary>
        /// Played from NotifyTradeConnectStatusChanged each time the trade link reports it is down.
        /// </summary>
        System.Media.SoundPlayer player = new System.Media.SoundPlayer(Zui.Properties.Resources.networkerror);

        /// <summary>
        /// Starts true and is set false after the first key that filters the grid. Until then,
        /// Enter in the search box does not act on the selection and instead falls through to
        /// filtering.
        /// </summary>
        public bool ImeFlag { get; set; } = true;

        /// <summary>
        /// Items for the search popup: white-listed quotes first, then the indicator entries added
        /// by AddPara. The unfiltered grid binds to it, and filtering builds queries over it.
        /// </summary>
        ObservableCollection<Quote> ChooseQuotes = new ObservableCollection<Quote>();

        /// <summary>
        /// Notice ids already shown, used as a set. A notice opens a window at most once for the
        /// life of this control, even if later polls return it again.
        /// </summary>
        Dictionary<int, int> ExistNotice = new Dictionary<int, int>();

        /// <summary>
        /// Codes of the white-listed instruments flagged IsMain, filled once on load and paged
        /// three at a time by the clock tick.
        /// </summary>
        List<string> items = new List<string>();

        /// <summary>
        /// Index of the current page of three in items, advanced every fifth clock tick and wrapped
        /// to zero past the end.
        /// </summary>
        int skip;

        public StatusBar()
        {
            this.InitializeComponent();
            // The clock ticks on the UI thread, so the tick handler can write to the text blocks
            // directly.
            DispatcherTimer timer = new DispatcherTimer();
            timer.Interval = new TimeSpan(0, 0, 1);
            timer.Tick += Timer_Tick;
            timer.Start();
            this.Loaded += StatusBar_Loaded;

            //该版本没有交易
            if (ConfigurationManager.AppSettings["ServerEnv"] == "prinoto")
            {
                // With this ServerEnv value both trade indicators stay hidden.
                // NotifyTradeConnectStatusChanged repeats the same check so a later status event
                // cannot show them again.
                Deal.Visibility = Visibility.Collapsed;
                DisDeal.Visibility = Visibility.Collapsed;
            }

            //启动一个线程，定时去刷新公告
            new Thread(Timer_Tick)
            {
                // The parameterless Timer_Tick overload runs on this background thread. Because
                // IsBackground is set, the thread does not keep the process alive after the
                // windows close.
                IsBackground = true,
                Name = "[TH-004]-公告定时获取",
            }.Start();
        }

        /// <summary>
        /// Replaced as a whole by GetNoticeAsync after each fetch and read on the UI thread by the
        /// polling loop. It keeps its last value when a fetch fails.
        /// </summary>
        List<Notice> noticeList = new List<Notice>();

        /// <summary>
        /// 获取通知消息
        /// </summary>
        private void Timer_Tick()
        {
            // Each pass takes about two minutes: 15 s wait, fetch, 5 s wait, show new notices,
            // then 100 s wait. The loop ends only when MainWindow.is_closing is seen between
            // passes.
            while (!MainWindow.is_closing)
            {
                try
                {
                    Thread.Sleep(15 * 1000);
                    // The fetch is started without being awaited. The request timeout is 4 s, so
                    // the 5 s sleep that follows lets it finish before noticeList is read.
                    GetNoticeAsync();

                    Thread.Sleep(5 * 1000);

                    // The NoticeWeb windows must be created on the UI thread, so this work is
                    // marshalled through the Dispatcher. ExistNotice is also only touched here, on
                    // that thread.
                    this.Dispatcher.Invoke(() =>
                    {
                        if (noticeList != null && noticeList.Count > 0)
                        {
                            for (var i = 0; i < noticeList.Count; i++)
                            {
                                var temp = noticeList[i];
                                // A notice id that was already shown is skipped. Two new notices
                                // in one fetch open two windows, both at the top-left corner.
                                if (!ExistNotice.ContainsKey(temp.NoticeId))
                                {
                                    ExistNotice.Add(temp.NoticeId, temp.NoticeId);

                                    var noticeWindow = new NoticeWeb
                                    {
                                        Topmost = true,
                                        ShowInTaskbar = false,
                                        Top = 0,
                                        Left = 0,
                                        NoticeId = temp.NoticeId,
                                        NoticeTitle = temp.NoticeTitle,
                                        NotiiceContent = temp.NotiiceContent
                                    };
                                    noticeWindow.Show();
                                }
                            }
                        }
                    });

                    // 1 * 1000 * 100 ms is 100 seconds until the next pass.
                    Thread.Sleep(1 * 1000 * 100);
                }
                catch (Exception ex)
                {

                }
            }
        }


        /// <summary>
        /// Runs when the control is loaded, after the constructor. At that point the BLLFactory
        /// lists are expected to be filled, because they are read here to build items and
        /// ChooseQuotes.
        /// </summary>
        private void StatusBar_Loaded(object sender, RoutedEventArgs e)
        {

            //加载交易品种列表
            if (BLLFactory.Instance.InstrumentWhiteList.DataList != null)
            {
                foreach (var item in BLLFactory.Instance.InstrumentWhiteList.DataList)
                {
                    if (item.IsMain == true)
                    {
                        items.Add(item.InstrumentCode);
                    }
                }
            }

            // Both heartbeat events may be raised off the UI thread. The handlers therefore post
            // their work to the Dispatcher.
            BLLFactory.Instance.HeartBeat.OnTradeConnectStatusChanged += NotifyTradeConnectStatusChanged;
            BLLFactory.Instance.HeartBeat.OnQuoteConnectStatusChanged += NotifyQuoteConnectStatusChanged;

            // Calls the clock overload once so the times and the first page of codes are set
            // before the first timer tick. count starts at 10, so paging happens on this call.
            Timer_Tick(null, null);


            var allWhiteList = BLLFactory.Instance.InstrumentWhiteList.DataList;
            // A quote is kept only if it passes every filter below. With SoftType "CFDOnly", a
            // quote with GoodsCateId 0 or above 4 is dropped. A quote whose dominant contract is
            // "0" is dropped. The quote's code must be in the white list, and its InstrumentId
            // must be non-zero.
            foreach (var quote in BLLFactory.Instance.Quote.DataList)
            {

                //供应商版本不能显示原油等等
                if (GlobalCache.SoftType == "CFDOnly")
                {
                    if (quote.GoodsCateId > 4 || quote.GoodsCateId == 0)
                    {
                        continue;
                    }
                }
                //如果主力合约为0，说明为停牌品种
                if (quote.CurrentDominantContract == "0")
                    continue;

                if (allWhiteList.Any(y => y.InstrumentCode == quote.InstrumentCode && quote.InstrumentId != 0))
                    ChooseQuotes.Add(quote);
            }
            // The indicator entries are appended after the instruments, so a search that matches
            // both lists instruments first.
            AddPara(ChooseQuotes);

            DataGridContract.ItemsSource = ChooseQuotes;
        }
        /// <summary>
        /// 主图、副图 指标
        /// </summary>
        /// <param name="chooseQuotes"></param>
        private void AddPara(ObservableCollection<Quote> chooseQuotes)
        {
            #region 窗口
            // Adds 18 pseudo-quotes: four main-chart entries and fourteen sub-chart entries. These
            // are not instruments; GoodsNo holds the main-chart or sub-chart marker, and the key
            // and click handlers branch on it. InstrumentCode is the indicator code passed to
            // ChangePara.
            chooseQuotes.Add(new Quote
            {
                InstrumentCode = "BBI",
                InstrumentName = "ZT多空指数",
                GoodsNo = "主图属性",

            });
            chooseQuotes.Add(new Quote
            {
                InstrumentCode = "BOLL",
                InstrumentName = "ZT布林带",
                GoodsNo = "主图属性",
            });
            chooseQuotes.Add(new Quote
            {
                InstrumentCode = "MA",
                InstrumentName = "ZT移动平均线",
                GoodsNo = "主图属性"
            });
            // "888" is the one main-chart entry that needs confirmation. Choosing it opens
            // ParaRemind and calls X888_Click only when the dialog returns true, instead of
            // calling ChangePara.
            chooseQuotes.Add(new Quote
            {
                InstrumentCode = "888",
                InstrumentName = "ZT突破定乾坤",
                GoodsNo = "主图属性",

            });
            chooseQuotes.Add(new Quote
            {
                InstrumentCode = "ATR",
                InstrumentName = "FT真实波幅",
                GoodsNo = "附图属性",

            });
            chooseQuotes.Add(new Quote
            {
                InstrumentCode = "BIAS",
                InstrumentName = "FT乘离率指标",
                GoodsNo = "附图属性",
            });
            chooseQuotes.Add(new Quote
            {
                InstrumentCode = "CCI",
                InstrumentName = "FT顺势指标",
                GoodsNo = "附图属性"
            });
            chooseQuotes.Add(new Quote
            {
                InstrumentCode = "DMA",
                InstrumentName = "FT平均线差",
                GoodsNo = "附图属性",
            });
            chooseQuotes.Add(new Quote
            {
                InstrumentCode = "DMI",
                InstrumentName = "FT趋向指标",
                GoodsNo = "附图属性",
            });
            chooseQuotes.Add(new Quote
            {
                InstrumentCode = "KDJ",
                InstrumentName = "随机指标",
                GoodsNo = "附图属性"
            });
            chooseQuotes.Add(new Quote
            {
                InstrumentCode = "MACD",
                InstrumentName = "FT指数平滑异同平均线",
                GoodsNo = "附图属性",
            });
            chooseQuotes.Add(new Quote
            {
                InstrumentCode = "PSY",
                InstrumentName = "FT心理线",
                GoodsNo = "附图属性",
            });
            chooseQuotes.Add(new Quote
            {
                InstrumentCode = "RSI",
                InstrumentName = "FT相对强弱指标",
                GoodsNo = "附图属性",
            });
            chooseQuotes.Add(new Quote
            {
                InstrumentCode = "WR",
                InstrumentName = "FT威廉指标",
                GoodsNo = "附图属性",
            });
            chooseQuotes.Add(new Quote
            {
                InstrumentCode = "BDT",
                InstrumentName = "FT BDT",
                GoodsNo = "附图属性",
            });
            chooseQuotes.Add(new Quote
            {
                InstrumentCode = "VOL",
                InstrumentName = "FT成交量",
                GoodsNo = "附图属性",
            });
            chooseQuotes.Add(new Quote
            {
                InstrumentCode = "CR",
                InstrumentName = "能力指标",
                GoodsNo = "附图属性",
            });
            chooseQuotes.Add(new Quote
            {
                InstrumentCode = "OBV",
                InstrumentName = "FT能量潮",
                GoodsNo = "附图属性",
            });
            #endregion
        }

        private void NotifyQuoteConnectStatusChanged(bool status)
        {
            // BeginInvoke queues the update on the UI thread without blocking the heartbeat
            // caller. Exactly one of the two quote indicators is visible for any status.
            this.Dispatcher.BeginInvoke(new Action<bool>((s) =>
            {
                this.Quote.Visibility = status ? Visibility.Visible : Visibility.Collapsed;
                this.DisQuote.Visibility = status ? Visibility.Collapsed : Visibility.Visible;
            }), status);
        }

        private void NotifyTradeConnectStatusChanged(bool status)
        {
            // Same visibility swap as for quotes, except that the prinoto environment keeps both
            // trade indicators hidden. The alert sound plays on every false status, whatever the
            // environment.
            this.Dispatcher.BeginInvoke(new Action<bool>((s) =>
            {
                //该版本没有交易
                if (ConfigurationManager.AppSettings["ServerEnv"] == "prinoto")
                {
                    Deal.Visibility = Visibility.Collapsed;
                    DisDeal.Visibility = Visibility.Collapsed;
                }
                else
                {
                    Deal.Visibility = status ? Visibility.Visible : Visibility.Collapsed;
                    DisDeal.Visibility = status ? Visibility.Collapsed : Visibility.Visible;
                }
                if (!status)
                {
                    player.Play();
                }
            }), status);
        }


        /// <summary>
        /// Starting at 10, above the threshold of 5, makes the first tick page at once. After that,
        /// paging happens on every fifth tick, about every 5 s.
        /// </summary>
        int count = 10;
        private void Timer_Tick(object sender, EventArgs e)
        {
            count++;
            // The main clock is local time shifted by Span hours. The US line is always local
            // minus 12 hours, and the CN line is local time unchanged.
            this.Time.Text = DateTime.Now.AddHours(Span).ToString("yyyy-MM-dd HH:mm:ss");
            this.USTime.Text = "US " + DateTime.Now.AddHours(-12).ToString("yyyy-MM-dd HH:mm:ss");
            this.CNTime.Text = "CN " + DateTime.Now.AddHours(0).ToString("yyyy-MM-dd HH:mm:ss");


            if (count >= 5)
            {
                // Pages through items three at a time. With 7 codes, skip 0 gives codes 0–2, skip
                // 1 gives 3–5, and skip 2 gives code 6. skip then becomes 3, and since 9 >= 7 it
                // resets to 0. With no codes, skip is reset to 0 every time.
                var list = items.Skip(skip * 3).Take(3).ToList();
                string first = "", second = "", third = "";
                if (list.Count > 0)
                {
                    first = list[0];
                }
                if (list.Count > 1)
                {
                    second = list[1];
                }
                if (list.Count > 2)
                {
                    third = list[2];
                }

                skip++;

                if (skip * 3 >= items.Count)
                    skip = 0;
                count = 0;
            }
        }

        /// <summary>
        /// Hour offset for the main clock, static so that every StatusBar shares it. It is set from
        /// the Tag of the clicked time-zone radio button.
        /// </summary>
        public static int Span { get; set; }

        /// <summary>
        /// 打开时区 旁边的弹框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Menu.IsOpen = !Menu.IsOpen;

            // Syncs the radio buttons with Span. Only the values -12 and 0 check a button; any
            // other offset leaves both unchecked.
            radioButtonUS.IsChecked = (Span == -12);
            radioButtonCN.IsChecked = (Span == 0);
        }

        private void RadioButton_Click(object sender, RoutedEventArgs e)
        {
            Menu.IsOpen = false;
            var rdo = sender as RadioButton;
            if (rdo != null)
            {
                int sp;
                // A Tag that does not parse as an int leaves Span unchanged. The clock is still
                // redrawn at once, instead of waiting up to a second for the timer.
                if (int.TryParse(rdo.Tag?.ToString(), out sp))
                {
                    Span = sp;
                }

                // This direct call also advances count, so it can bring the next code page
                // forward.
                Timer_Tick(null, null);
            }
        }



        private void ButtonSearch_Click(object sender, RoutedEventArgs e)
        {
            QuickChoose.IsOpen = !QuickChoose.IsOpen;
        }

        private void TextBoxSearch_KeyUp(object sender, KeyEventArgs e)
        {
            // Enter acts on the selected row only after a filtering key has cleared ImeFlag.
            // Instruments go to Table_MouseDoubleClick. Indicator entries are handled inline with
            // the same rules as that method.
            if (e.Key.Equals(Key.Enter) && ImeFlag == false)
            {
                var contract = this.DataGridContract.SelectedItem as Quote;
                if (contract != null)
                {
                    if (contract.GoodsNo != "主图属性" && contract.GoodsNo != "附图属性")
                    {
                        Table_MouseDoubleClick(contract);
                        return;
                    }
                    var main = Application.Current.MainWindow as MainWindow;
                    if (main != null)
                    {
                        // Indicators are not applied when no K-line type is set, or when the chart
                        // shows either of these two types.
                        if (main.klineView.CurrentKLineType == null || main.klineView.CurrentKLineType.enumKType == EnumKType.Trend || main.klineView.CurrentKLineType.enumKType == EnumKType.财经)
                        {
                            return;
                        }
                        if (contract.GoodsNo == "主图属性")
                        {
                            if (contract.InstrumentCode == "888")
                            {
                                var remindWindow = new ParaRemind { Owner = System.Windows.Application.Current.MainWindow, WindowStartupLocation = WindowStartupLocation.CenterOwner };
                                bool? dialogResult = remindWindow.ShowDialog();
                                if (dialogResult == true)
                                {
                                    main.klineView.StockChart.X888_Click();
                                }
                                return;

                            }
                            else
                            {
                                main.klineView.StockChart.ChangePara(contract.InstrumentCode);
                            }
                        }
                        else
                        {
                            // Sub-chart indicators go to the group named by
                            // AppGlobal.SelectedChart. Any value other than the three listed ones
                            // passes null as the group.
                            if (AppGlobal.SelectedChart == "ChartGroupA")
                            {
                                main.klineView.StockChart.ChangePara("GroupA", contract.InstrumentCode);
                                return;
                            }
                            else if (AppGlobal.SelectedChart == "ChartGroupB")
                            {
                                main.klineView.StockChart.ChangePara("GroupB", contract.InstrumentCode);
                                return;
                            }
                            else if (AppGlobal.SelectedChart == "ChartGroupC")
                            {
                                main.klineView.StockChart.ChangePara("GroupC", contract.InstrumentCode);
                                return;
                            }
                            main.klineView.StockChart.ChangePara(null, contract.InstrumentCode);
                        }
                    }
                    return;

                }

            }
            if (e.Key.Equals(Key.Down))
            {
                // Down stops at the last row and Up stops at row 0. ScrollIntoView keeps the new
                // selection visible in the popup.
                DataGridContract.SelectedIndex = DataGridContract.SelectedIndex == DataGridContract.Items.Count - 1 ? DataGridContract.Items.Count - 1 : (DataGridContract.SelectedIndex + 1);
                DataGridContract.ScrollIntoView(DataGridContract.SelectedItem);
            }
            else if (e.Key.Equals(Key.Up))
            {
                DataGridContract.SelectedIndex = DataGridContract.SelectedIndex == 0 ? 0 : DataGridContract.SelectedIndex - 1;
                DataGridContract.ScrollIntoView(DataGridContract.SelectedItem);
            }
            else
            {
                var txtBox = sender as TextBox;
                // Any other key, including Enter before ImeFlag is cleared, re-filters the grid.
                // The filter matches the upper-cased, trimmed text against the code or the name.
                // ItemsSource becomes a query over ChooseQuotes rather than the collection itself,
                // and the first match is selected.
                this.DataGridContract.ItemsSource = ChooseQuotes.Where(s => s.InstrumentCode.Contains(txtBox.Text.ToUpper().Trim()) || s.InstrumentName.Contains(txtBox.Text.ToUpper().Trim()));
                DataGridContract.SelectedIndex = 0;
                this.ImeFlag = false;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Shared action for double-click, grid Enter and search-box Enter. A real instrument is
        /// made current on the main window and the deal view, and a quote subscription is sent for
        /// it. An indicator entry is applied to the K-line chart instead.
        /// </summary>
        private void Table_MouseDoubleClick(Quote quote)
        {

            var main = Application.Current.MainWindow as MainWindow;
            if (main != null)
            {
                if (quote.GoodsNo != "主图属性" && quote.GoodsNo != "附图属性")
                {


                    main.SetStockCurrentNew(quote, 1);
                    GlobalCache.GoodsNo = quote.GoodsNo;
                    GlobalCache.ConractNo = quote.ContractNo1;

                    string ContractNo = "";
                    // The contract comes from ContractNo1 when it is present. Otherwise it comes
                    // from the dominant contract of the IsMain white-list entry whose ProductCode
                    // equals the quote's GoodsNo. With no such entry it is an empty string.
                    if (string.IsNullOrEmpty(quote.ContractNo1))
                    {
                        var instrument = BLLFactory.Instance.InstrumentWhiteList.DataList.FirstOrDefault(s => s.IsMain == true && s.ProductCode == quote.GoodsNo);
                        if (instrument == null)
                        {
                            ContractNo = "";
                        }
                        else
                        {
                            ContractNo = instrument.CurrentDominantContract;
                        }
                    }
                    else
                    {
                        ContractNo = quote.ContractNo1;
                    }
                    // The subscription always uses goodsItemId -1 and type 2. Only the goods
                    // number and the contract depend on the chosen quote.
                    ProtoBody_QuoteSub param = new ProtoBody_QuoteSub
                    {
                        goodsItemId = -1,
                        goodsNo = quote.GoodsNo,
                        conractNo = ContractNo,
                        type = 2,
                    };
                    BLLFactory.Instance.Quote.TestSubQry(param);

                    main.dealView.SetQuote(quote);
                }
                else
                {
                    // Same rule as the search-box path: indicators are ignored without a K-line
                    // type or on the two listed chart types.
                    if (main.klineView.CurrentKLineType == null || main.klineView.CurrentKLineType.enumKType == EnumKType.Trend || main.klineView.CurrentKLineType.enumKType == EnumKType.财经)
                    {
                        return;
                    }
                    if (quote.GoodsNo == "主图属性")
                    {
                        if (quote.InstrumentCode == "888")
                        {
                            var remindWindow = new ParaRemind { Owner = System.Windows.Application.Current.MainWindow, WindowStartupLocation = WindowStartupLocation.CenterOwner };
                            bool? dialogResult = remindWindow.ShowDialog();
                            if (dialogResult == true)
                            {
                                main.klineView.StockChart.X888_Click();
                            }
                            return;
                        }
                        else
                        {
                            main.klineView.StockChart.ChangePara(quote.InstrumentCode);
                        }
                    }
                    else
                    {
                        if (AppGlobal.SelectedChart == "ChartGroupA")
                        {
                            main.klineView.StockChart.ChangePara("GroupA", quote.InstrumentCode);
                            return;
                        }
                        else if (AppGlobal.SelectedChart == "ChartGroupB")
                        {
                            main.klineView.StockChart.ChangePara("GroupB", quote.InstrumentCode);
                            return;
                        }
                        else if (AppGlobal.SelectedChart == "ChartGroupC")
                        {
                            main.klineView.StockChart.ChangePara("GroupC", quote.InstrumentCode);
                            return;
                        }
                        main.klineView.StockChart.ChangePara(null, quote.InstrumentCode);
                    }

                }
            }

        }

        private void DataGridContract_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var main = Application.Current.MainWindow as MainWindow;
            if (main != null)
            {
                var quote = this.DataGridContract.SelectedItem as Quote;
                if (quote != null)
                    Table_MouseDoubleClick(quote);
            }
            // Marked handled even when no quote is selected or no MainWindow is found, so the
            // double-click does not travel further up the tree.
            e.Handled = true;
        }

        private void DataGridContract_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Marking Enter handled in the preview stops the DataGrid's own Enter handling from
            // moving the selection before it is used.
            if (e.Key.Equals(Key.Enter))
            {
                var quote = DataGridContract.SelectedItem as Quote;
                if (quote != null)
                    Table_MouseDoubleClick(quote);
                e.Handled = true;
            }
        }

        private void TextBoxSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Only marks the event handled. Filtering is done in TextBoxSearch_KeyUp.
            e.Handled = true;
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            // Opens the hyperlink's absolute URI with the shell through Process.Start.
            System.Diagnostics.Process.Start(new ProcessStartInfo((sender as Hyperlink).NavigateUri.AbsoluteUri));
        }


        /// <summary>
        /// 获取当前用户的公告
        /// </summary>
        /// <returns></returns>
        private async Task GetNoticeAsync()
        {
            // now is in the same milliseconds-since-1970 units as the notice start and end times
            // it is compared against.
            var now = ConvertDateTimeInt(DateTime.Now);
            var url = ConfigurationManager.AppSettings["EngineAddress"] + $@"/notice/getNoticeByUserId.in?limitStart=0&count=2&userToken={DispatcherConverter.Token}";
            using (HttpClient client = new HttpClient())
            {
                // A 4 s timeout keeps the request shorter than the 5 s wait in the polling loop.
                client.Timeout = TimeSpan.FromSeconds(4);
                HttpResponseMessage response = await client.GetAsync(url);
                string result = await response.Content.ReadAsStringAsync();
                if (!string.IsNullOrEmpty(result))
                {
                    try
                    {
                        var res = JsonConvert.DeserializeObject<ResponseNotice>(result);
                        noticeList = res.data.Where(s => s.IsRead == false && s.isDelete == 0 && s.AvaliableStartTime < now && s.AvaliableEndTime > now).ToList();
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Milliseconds between time and the local-time form of 1970-01-01, as a double. For
        /// example, a time 1.5 seconds after that start gives 1500.
        /// </summary>
        private double ConvertDateTimeInt(System.DateTime time)
        {
            DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
            return (time - startTime).TotalMilliseconds;
        }
    }
}
