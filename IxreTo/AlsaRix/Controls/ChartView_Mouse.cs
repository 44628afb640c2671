/*
 * Drives the chart's crosshair and its detail board as the mouse moves, and switches the control's
 * layout when the chart period changes. MainChart_MouseMove turns the cursor X into an index,
 * finds that bar (or, for intraday trend data, builds one from the nearest earlier minute via
 * getPreHasValue) and hands it to showDateBoard. showDateBoard writes the board's date, prices and
 * rise/fall colours, then the MA, BOLL and BBI labels and the three sub-chart boards. SetModeNew
 * must run on a period change so the styles, panels and checkboxes match CurrentKLineType, which
 * both of the other paths switch on.
 */
using Common.Enum;
using Common.Util;

using Newtonsoft.Json;

using IxreTo.Chart;
using IxreTo.AlsaRix.Core;
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace IxreTo.AlsaRix.Controls
{
    /// <summary>
    /// Interaction logic for ChartView.xaml
    /// </summary>
    public partial class ChartView : UserControl
    {
        /// <summary>
        /// 十字光标移动时 是否显示下钻详情
        /// </summary>
        /// <param name="item">当前item</param>
        /// <param name="testFlag"></param>
        private void showDateBoard(Stock item, bool testFlag = false)
        {
            // The whole price section runs only with the detail view on and a bar found; otherwise
            // boardCurStock keeps its earlier value, or is reset from Temps further down.
            if (IsShowDetail && item != null)
            {
                // ThumbChart is pointed at the hovered bar's date, and the bar is kept in
                // boardCurStock for the indicator labels at the end of this method.
                ThumbChart.Current = item.Date;
                boardCurStock = item;
                // This Tag is the default long-form date; some cases below append an end time to
                // it or replace it outright, and the Trend case keeps it as set here.
                DetailDate.Tag = boardCurStock.Date.ToString(CurrentKLineType.DateType);
                switch (CurrentKLineType.enumKType)
                {
                    case EnumKType.Trend://分时总成交量
                        {
                            // Trend writes to its own date field, DetailDateTrend, so the K-line
                            // date field is left untouched.
                            DetailDateTrend.Text = boardCurStock.Date.ToString("MMddHHmm");
                        }
                        break;
                    case EnumKType.M1:
                    case EnumKType.M3:
                    case EnumKType.M5:
                    case EnumKType.M10:
                    case EnumKType.M15:
                    case EnumKType.M30:
                    case EnumKType.M60:
                    case EnumKType.M120:
                    case EnumKType.M240:
                    case EnumKType.MN:
                        {
                            // Minute bars show their end time, while the Tag becomes a start~end
                            // range, since the Tag already holds the start date from the line
                            // above.
                            DetailDate.Text = boardCurStock.EndDate.ToString("MMddHHmm");
                            DetailDate.Tag = DetailDate.Tag?.ToString() + "~" + boardCurStock.EndDate.ToString("HH:mm");
                        }
                        break;
                    case EnumKType.D1://日K
                        {
                            DetailDate.Text = boardCurStock.Date.ToString("yyyyMMdd");
                            // Daily bars show the date plus the weekday name in the current
                            // culture, so the text changes with the UI language.
                            DetailDate.Tag = DetailDate.Text + "(" + CultureInfo.CurrentCulture.DateTimeFormat.GetDayName(boardCurStock.Date.DayOfWeek) + ")";
                        }
                        break;
                    case EnumKType.W1://周K
                        {
                            DateTime date = boardCurStock.Date;
                            // The last day of a weekly bar is taken as the bar date plus four
                            // days, so a bar dated on a Monday shows the Friday of that week.
                            DateTime lastDay = date.AddDays(4);
                            // For the week still in progress the end day is clipped to now, so no
                            // future date appears.
                            if (DateTime.Now < lastDay)
                                lastDay = DateTime.Now;
                            DetailDate.Text = lastDay.Date.ToString("yyyyMMdd");
                            DetailDate.Tag = lastDay.Date.ToString("yyyy-MM-dd") + "(" +
                                             CultureInfo.CurrentCulture.DateTimeFormat.GetDayName(lastDay.DayOfWeek) + ")";
                        }
                        break;
                    case EnumKType.MM1://月K
                        {
                            DateTime date = boardCurStock.Date;
                            int day = 1;
                            // Moving back by Day - 1 days gives the first of the month; a bar
                            // dated the 15th moves back 14 days to the 1st.
                            date = date.AddDays(day - boardCurStock.Date.Day);
                            // Adding one month and subtracting one day gives the month's last day,
                            // e.g. the 30th for a 30-day month; as with weeks it is clipped to now
                            // below.
                            DateTime lastDay = date.AddMonths(1).AddDays(-1);
                            if (DateTime.Now < lastDay)
                                lastDay = DateTime.Now;
                            DetailDate.Text = lastDay.Date.ToString("yyyyMMdd");
                            DetailDate.Tag = lastDay.Date.ToString("yyyy-MM-dd") + "(" +
                                             CultureInfo.CurrentCulture.DateTimeFormat.GetDayName(lastDay.DayOfWeek) + ")";
                        }
                        break;
                    case EnumKType.MD://年K
                        {
                            // Yearly bars show their end date, and the Tag becomes the start date
                            // from the first Tag line followed by ~ and the end month and day.
                            DetailDate.Text = boardCurStock.EndDate.ToString("yyyyMMdd");
                            DetailDate.Tag = DetailDate.Tag?.ToString() + "~" + boardCurStock.EndDate.ToString("MM-dd");
                        }
                        break;
                    default:
                        break;
                }

                // Previous close, change and change rate are read from the bar's named index
                // values; LastPrice is the baseline for the Open/High/Low colours and RiseFalls
                // drives the Close colours.
                double LastPrice = boardCurStock.TryGetIndex("LastClosePrice", 0);
                double RiseFalls = boardCurStock.TryGetIndex("RiseFall", 0);
                double RiseFallRates = boardCurStock.TryGetIndex("RiseFallRate", 0);

                // Prec sets the decimal places for every price, so a Prec of 2 renders 12.3 as
                // "12.30".
                OpenColor.Text = boardCurStock.Open.ToString(string.Format("F{0}", Prec));
                HighColor.Text = boardCurStock.High.ToString(string.Format("F{0}", Prec));
                LowColor.Text = boardCurStock.Low.ToString(string.Format("F{0}", Prec));
                CloseColor.Text = boardCurStock.Close.ToString(string.Format("F{0}", Prec));
                VolumeColor.Text = boardCurStock.Volume.ToString();

                // Only positive changes get an explicit "+"; negative values already carry their
                // "-" and zero prints unsigned.
                RiseFall.Text = RiseFalls > 0 ? "+" + RiseFalls.ToString(string.Format("F{0}", Prec)) : RiseFalls.ToString(string.Format("F{0}", Prec));
                // The rate always uses two decimals, whatever Prec is, and gets a "%" suffix.
                RiseFallRate.Text = RiseFallRates > 0 ? "+" + RiseFallRates.ToString("F2") + "%" : RiseFallRates.ToString("F2") + "%";

                // Close, change and rate share one colour chosen by the sign of the change: white
                // when unchanged, the rise colour when above zero, the fall colour below.
                if (RiseFalls == 0)
                {
                    CloseColor.Foreground = new SolidColorBrush(Colors.White);
                    RiseFall.Foreground = new SolidColorBrush(Colors.White);
                    RiseFallRate.Foreground = new SolidColorBrush(Colors.White);
                }
                else if (RiseFalls > 0)
                {
                    CloseColor.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF3C3C"));
                    RiseFall.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF3C3C"));
                    RiseFallRate.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF3C3C"));
                }
                else
                {
                    CloseColor.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#00E700"));
                    RiseFall.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#00E700"));
                    RiseFallRate.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#00E700"));
                }

                // Open, High and Low are each coloured against the previous close on their own, so
                // a bar can show a rise-coloured High next to a fall-coloured Low.
                if (boardCurStock.Open == LastPrice)
                {
                    OpenColor.Foreground = new SolidColorBrush(Colors.White);
                }
                else if (boardCurStock.Open > LastPrice)
                {
                    OpenColor.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF3C3C"));
                }
                else
                {
                    OpenColor.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#00E700"));
                }

                if (boardCurStock.High == LastPrice)
                {
                    HighColor.Foreground = new SolidColorBrush(Colors.White);
                }
                else if (boardCurStock.High > LastPrice)
                {
                    HighColor.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF3C3C"));
                }
                else
                {
                    HighColor.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#00E700"));
                }

                if (boardCurStock.Low == LastPrice)
                {
                    LowColor.Foreground = new SolidColorBrush(Colors.White);
                }
                else if (boardCurStock.Low > LastPrice)
                {
                    LowColor.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF3C3C"));
                }
                else
                {
                    LowColor.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#00E700"));
                }
                // The block below fills the separate intraday board (average price, close, volume,
                // change), which reuses the change values read above.
                double AvgRiseFalls = boardCurStock.TryGetIndex("AvgRiseFall", 0);
                AvgColor.Text = boardCurStock.AvgPrice.ToString(string.Format("F{0}", Prec));
                CloseColorTrend.Text = boardCurStock.Close.ToString(string.Format("F{0}", Prec));
                VolumeColorTrend.Text = boardCurStock.Volume.ToString();
                RiseFallTrend.Text = RiseFalls > 0 ? "+" + RiseFalls.ToString(string.Format("F{0}", Prec)) : RiseFalls.ToString(string.Format("F{0}", Prec));
                RiseFallRateTrend.Text = RiseFallRates > 0 ? "+" + RiseFallRates.ToString("F2") + "%" : RiseFallRates.ToString("F2") + "%";
                if (RiseFalls == 0)
                {
                    AvgColor.Foreground = new SolidColorBrush(Colors.White);
                    CloseColorTrend.Foreground = new SolidColorBrush(Colors.White);
                    RiseFallTrend.Foreground = new SolidColorBrush(Colors.White);
                    RiseFallRateTrend.Foreground = new SolidColorBrush(Colors.White);
                }
                else if (RiseFalls > 0)
                {
                    CloseColorTrend.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF3C3C"));
                    RiseFallTrend.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF3C3C"));
                    RiseFallRateTrend.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF3C3C"));
                }
                else
                {
                    CloseColorTrend.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#00E700"));
                    RiseFallTrend.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#00E700"));
                    RiseFallRateTrend.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#00E700"));
                }

                // The average price is coloured by its own change value, AvgRiseFall, not by the
                // close's change.
                if (AvgRiseFalls == 0)
                {
                    AvgColor.Foreground = new SolidColorBrush(Colors.White);
                    RiseFallTrend.Foreground = new SolidColorBrush(Colors.White);
                    RiseFallRateTrend.Foreground = new SolidColorBrush(Colors.White);
                }
                else if (AvgRiseFalls > 0)
                {
                    AvgColor.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF3C3C"));
                }
                else
                {
                    AvgColor.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#00E700"));
                }
            }
            // With the detail view off, the indicator labels follow the newest bar in Temps;
            // LastOrDefault gives null when Temps is empty, and the labels are then left as they
            // are.
            if (!IsShowDetail)
            {
                boardCurStock = Temps.LastOrDefault();
            }
            if (boardCurStock != null)
            {
                MID.Text = "MID:" + boardCurStock.TryGetIndex("BOLLMID", 0).ToString(string.Format("F{0}", Prec));
                UPPER.Text = "UPPER:" + boardCurStock.TryGetIndex("BOLLUP", 0).ToString(string.Format("F{0}", Prec));
                LOWER.Text = "LOWER:" + boardCurStock.TryGetIndex("BOLLDOWN", 0).ToString(string.Format("F{0}", Prec));
                // Each MA label prints its period from GlobalCache (MA1..MA5) while the value
                // comes from a fixed index key (MA5..MA60), so a changed period setting only
                // changes the label text.
                MA5Num.Text = string.Format("MA{0}:{1}", GlobalCache.MA1, boardCurStock.TryGetIndex("MA5", 0).ToString(string.Format("F{0}", Prec)));
                MA10Num.Text = string.Format("MA{0}:{1}", GlobalCache.MA2, boardCurStock.TryGetIndex("MA10", 0).ToString(string.Format("F{0}", Prec)));
                MA20Num.Text = string.Format("MA{0}:{1}", GlobalCache.MA3, boardCurStock.TryGetIndex("MA20", 0).ToString(string.Format("F{0}", Prec)));
                MA30Num.Text = string.Format("MA{0}:{1}", GlobalCache.MA4, boardCurStock.TryGetIndex("MA30", 0).ToString(string.Format("F{0}", Prec)));
                MA60Num.Text = string.Format("MA{0}:{1}", GlobalCache.MA5, boardCurStock.TryGetIndex("MA60", 0).ToString(string.Format("F{0}", Prec)));
                BBINum.Text = "BBI:" + boardCurStock.TryGetIndex("BBI", 0).ToString(string.Format("F{0}", Prec));
                // Each sub-chart group rebuilds its own text board from the same current bar.
                ShowGroupBoart(ChartGroupA, GroupATextGroupList);
                ShowGroupBoart(ChartGroupB, GroupBTextGroupList);
                ShowGroupBoart(ChartGroupC, GroupCTextGroupList);
            }
        }

        /// <summary>
        /// 获取拿一个有效的分时的前一个分时
        /// </summary>
        /// <param name="index"></param>
        /// <param name="curDate"></param>
        /// <returns></returns>
        private Stock getPreHasValue(int index, DateTime curDate)
        {
            // The result is never null: it is built after the search, even if that search throws
            // or finds nothing.
            Stock result = null;
            Stock item = null;

            try
            {
                // Walks backwards from index towards 0 through the minute slots; a negative index
                // or one at or beyond Count stops the loop before it starts, and a null list is
                // checked first.
                for (int i = index; listFenshiStock != null && i < listFenshiStock.Count && i >= 0; i--)
                {
                    DateTime lastdate = listFenshiStock.ElementAt(i).Date;
                    // Trend is keyed by the minute text of each slot's date, so a slot with no
                    // trade in that minute has no entry.
                    string key = Common.Util.DateTimeUtil.ToyyyyMMddHHmm(lastdate);
                    if (Trend.ContainsKey(key))
                    {
                        item = Trend[key];
                        // The search stops at the first earlier minute with a positive Open; if
                        // none has one, item ends as the earliest entry found, and its prices are
                        // still copied.
                        if (item.Open > 0)
                        {
                            break;
                        }
                    }
                }
            }
            catch 
            {
            }
            // The new bar takes the hovered minute's date but the prices of the earlier bar, so
            // the board shows the last known price at the hovered time.
            result = new Stock() { Date = curDate };
            if (item != null)
            {
                result.Open = item.Open;
                result.High = item.High;
                result.Low = item.Low;
                result.Close = item.Close;
            }

            return result;
        }

        /// <summary>
        /// 十字光标移动事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainChart_MouseMove(object sender, MouseEventArgs e)
        {
            // BeginMove swallows exactly one move event and clears itself, so the first move after
            // it is set is ignored.
            if (GlobalCache.BeginMove)
            {
                GlobalCache.BeginMove = false;
                return;
            }

            // With the detail view off the crosshair is not drawn or moved at all.
            if (!IsShowDetail)
                return;
            DateTime temp1 = DateTime.Now;
            temp1 = temp1.ToUniversalTime();
            // 621355968000000000 is the tick count of 1970-01-01 UTC, so this is milliseconds
            // since the Unix epoch; LastMouseMove keeps it for the next event.
            long nowTime = (long)((temp1.Ticks - 621355968000000000L) / 10000);
            long gapTime = (long)(nowTime - LastMouseMove);
            LastMouseMove = nowTime;


            StockChart s = sender as StockChart;
            if (s != null)
                s.ShowPrice(IsShowDetail);
            System.Windows.Point p = e.GetPosition(sender as UIElement);
            // The bottom date label is moved to sit 80 pixels left of the cursor so it tracks the
            // crosshair.
            BottomDate.Margin = new Thickness(p.X - 80, 0, 0, 0);
            // The vertical line is moved on the main chart and all three group charts at the same
            // X so the crosshair lines up across every pane.
            MainChart.MoveYLine(p.X);
            ChartGroupA.MoveYLine(p.X);
            ChartGroupB.MoveYLine(p.X);
            ChartGroupC.MoveYLine(p.X);
            mouseX = p.X;
            Stock stock = null;
            int num = 0;

            if (CurrentKLineType.enumKType == EnumKType.Tick)
            {
                num = lightningRange + 50;
                // The plot area is taken as the width minus 64 pixels on each side; with width
                // 1128, X 564 and num 240 the index is 500 * 240 / 1000 = 120. The int cast
                // truncates toward zero.
                Play = (int)((p.X - 64) * num / (this.ActualWidth - 128));
                stock = this.GetCurrentStock(Play);
            }
            else if (CurrentKLineType.enumKType == EnumKType.Trend)
            {
                // For intraday trend data one slot is one entry in listFenshiStock, so the index
                // maps straight onto that list.
                num = listFenshiStock.Count;
                Play = (int)((p.X - 64) * num / (this.ActualWidth - 128));

                // Positions outside the slots leave stock null, which shows no detail update.
                if(Play>= 0 && Play < listFenshiStock.Count)
                {
                    try
                    {

                        Stock item = listFenshiStock.ElementAt(Play);
                        if (item != null)
                        {
                            string key = Common.Util.DateTimeUtil.ToyyyyMMddHHmm(item.Date);
                            if (Trend.ContainsKey(key))
                            {
                                stock = Trend[key];
                            }
                            else
                            {
                                // A minute with no trade is given the prices of the nearest
                                // earlier traded minute, starting one slot back.
                                stock = getPreHasValue(Play - 1, item.Date);
                            }
                        }
                    }
                    catch 
                    { 
                    }
                }                
            }
            else if (CurrentKLineType.enumKType != EnumKType.Trend)
            {
                // Only the visible bars count: with Range 120 and LeftCount and RightCount both
                // 10, 100 slots share the plot width.
                num = this.Range - LeftCount - RightCount;
                // Each slot is (width - 128) / num pixels wide; with width 1128 and 100 slots that
                // is 10 px, so X 319 gives 25, and adding LeftCount makes bar 35 of the full
                // series.
                Play = (int)((p.X - 64) / ((this.ActualWidth - 128) / num));
                stock = this.GetCurrentStock(Play + LeftCount);
            }
            // The board update also runs with a null stock, in which case only the indicator
            // labels may change.
            showDateBoard(stock, true);
            // Marking the event handled stops it routing further up the visual tree.
            e.Handled = true;

        }

        /// <summary>
        /// 股价向左移动的节点
        /// </summary>
        public double AnyMoment { get; set; }

        /// <summary>
        /// 股价向左移动的间距
        /// </summary>
        public double AnyDay { get; set; }

        /// <summary>
        /// Applies the chosen period: sets CurrentKLineType, switches each chart between trend and
        /// non-trend drawing, sets the period-specific panels, and restores indicator checkboxes
        /// and group chart visibility.
        /// </summary>
        public void SetModeNew(ToolBarItem item)
        {
            CurrentKLineType = item;
            // The four charts must share one drawing style, or their crosshair positions would not
            // line up.
            if (CurrentKLineType.enumKType == EnumKType.Trend)
            {
                MainChart.SetShowStyle("Trend");
                ChartGroupA.SetShowStyle("Trend");
                ChartGroupB.SetShowStyle("Trend");
                ChartGroupC.SetShowStyle("Trend");
            }
            else
            {
                MainChart.SetShowStyle("Ohter");
                ChartGroupA.SetShowStyle("Ohter");
                ChartGroupB.SetShowStyle("Ohter");
                ChartGroupC.SetShowStyle("Ohter");
            }
            switch (CurrentKLineType.enumKType)
            {
                case EnumKType.Trend://分时总成交量
                    {
                        // Trend swaps the time panel for the trend time grids and hides the menu
                        // button.
                        TimePanel.Visibility = Visibility.Collapsed;
                        gridButtomTime.Visibility = Visibility.Visible;
                        gridSETime.Visibility = Visibility.Visible;
                        MenuBtn.Visibility = Visibility.Collapsed;
                        break;
                    }
                // These minute periods, and D1, W1 and MM1 after them, only show the menu button;
                // TimePanel and the two time grids keep whatever the previous mode set.
                case EnumKType.M1:
                case EnumKType.M3:
                case EnumKType.M5:
                case EnumKType.M10:
                case EnumKType.M15:
                case EnumKType.M30:
                case EnumKType.M60:
                case EnumKType.M120:
                case EnumKType.M240:
                    {
                        MenuBtn.Visibility = Visibility.Visible;
                        break;
                    }
                case EnumKType.D1:
                    {
                        MenuBtn.Visibility = Visibility.Visible;
                        break;
                    }
                case EnumKType.W1:
                    {
                        MenuBtn.Visibility = Visibility.Visible;
                        break;
                    }
                case EnumKType.MM1:
                    {
                        MenuBtn.Visibility = Visibility.Visible;
                        break;
                    }
                case EnumKType.MN:
                    {
                        TimePanel.Visibility = Visibility.Visible;
                        gridButtomTime.Visibility = Visibility.Collapsed;
                        gridSETime.Visibility = Visibility.Collapsed;
                        MenuBtn.Visibility = Visibility.Visible;
                        break;
                    }
                // Tick hides the menu button and, like the minute periods, leaves the time panels
                // as they were.
                case EnumKType.Tick://分笔成交
                    {
                        MenuBtn.Visibility = Visibility.Collapsed;
                        break;
                    }
                default:
                    {
                        TimePanel.Visibility = Visibility.Visible;
                        gridButtomTime.Visibility = Visibility.Collapsed;
                        gridSETime.Visibility = Visibility.Collapsed;
                        MenuBtn.Visibility = Visibility.Visible;
                        break;
                    }
            }
            // The pending update counter is reset so counting starts fresh for the new period.
            need_update_count = 0;
            // Checkbox states come back from ChartBool, the stored per-indicator switches.
            MA.IsChecked = ChartBool["MA"];
            BOLL.IsChecked = ChartBool["BOLL"];
            BBI.IsChecked = ChartBool["BBI"];
            CheckBoxGroupA.IsChecked = ChartBool["GroupA"];
            CheckBoxGroupB.IsChecked = ChartBool["GroupB"];
            CheckBoxGroupC.IsChecked = ChartBool["GroupC"];
            // Tick data turns every indicator and group off; this must come before the group
            // visibility lines, which read these checkboxes.
            if (CurrentKLineType.enumKType == EnumKType.Tick)
            {
                MA.IsChecked = false;
                BOLL.IsChecked = false;
                BBI.IsChecked = false;
                CheckBoxGroupA.IsChecked = false;
                CheckBoxGroupB.IsChecked = false;
                CheckBoxGroupC.IsChecked = false;
            }
            // Each group chart is shown only while its checkbox is checked.
            ChartGroupA.Visibility = CheckBoxGroupA.IsChecked.Value ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            ChartGroupB.Visibility = CheckBoxGroupB.IsChecked.Value ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            ChartGroupC.Visibility = CheckBoxGroupC.IsChecked.Value ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            // Trend overrides the checkboxes: only group A shows, B and C are hidden, and MA is
            // forced on.
            if (CurrentKLineType.enumKType == EnumKType.Trend)
            {
                ChartGroupA.Visibility = Visibility.Visible;
                ChartGroupB.Visibility = Visibility.Collapsed;
                ChartGroupC.Visibility = Visibility.Collapsed;
                MA.IsChecked = true;
            }
            // In Trend mode the indicator toggles and the MA panel are hidden, so the user cannot
            // change the forced choices above.
            BOLL.Visibility = (CurrentKLineType.enumKType == EnumKType.Trend ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible);
            BBI.Visibility = (CurrentKLineType.enumKType == EnumKType.Trend ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible);
            CheckBoxGroupC.Visibility = (CurrentKLineType.enumKType == EnumKType.Trend ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible);
            CheckBoxGroupB.Visibility = (CurrentKLineType.enumKType == EnumKType.Trend ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible);
            CheckBoxGroupA.Visibility = (CurrentKLineType.enumKType == EnumKType.Trend ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible);
            MAPanel.Visibility = (CurrentKLineType.enumKType == EnumKType.Trend ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible);
            // Group A gets its own height in Trend mode and returns to chartGroupAHeight for the
            // other periods.
            if (CurrentKLineType.enumKType == EnumKType.Trend)
            {
                ChartGroupA.Height = vol_height_fenshi;
            }
            else
            {
                ChartGroupA.Height = chartGroupAHeight;
            }
        }

        /// <summary>
        /// In Trend mode a positive Day is passed to the overload and zero or negative becomes 0;
        /// every other period always passes 0.
        /// </summary>
        public void ShowHCutLine()
        {
            if (CurrentKLineType.enumKType == EnumKType.Trend)
            {
                if(Day > 0)
                {
                    ShowHCutLine(Day);
                }
                else
                {
                    ShowHCutLine(0);
                }
                
            }
            else
            {
                ShowHCutLine(0);
            }
        }
    }
}
