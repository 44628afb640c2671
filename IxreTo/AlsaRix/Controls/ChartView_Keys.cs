/*
 * Turns arrow keys and double-clicks into zoom, scroll and cursor moves on a chart made of a main
 * chart and three indicator groups. Up and Down zoom: in Trend mode they change Day, and otherwise
 * they resize the bar window described by Range, LeftCount, RightCount and the per-mode Seek
 * offset. In detail mode Left and Right step the cursor index Play, and they scroll the window
 * once the cursor reaches an edge. setCurPlay and setCurPlayFenshi turn an index into an x
 * position inside 64-pixel side margins, move the vertical line on all four charts, refresh the
 * date board and price line, and move the mouse pointer to match. ShowGroupBoart writes the
 * indicator readouts for the bar held in boardCurStock.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using IxreTo.Chart;
using Common.Model;
using Common.Enum;
using System.Xml.Linq;
using Common.Constant;
using System.Runtime.Serialization.Json;
using Common.Util;
using System.Windows.Input;
using System.Windows.Documents;
using Telerik.Windows.Documents.Spreadsheet.Expressions.Functions;
using Telerik.Windows.Media.Imaging;
using IxreTo.Core;
using IxreTo.AlsaRix.Core;
using Telerik.Windows.Data;
using Common;
using System.Windows.Media.Animation;

namespace IxreTo.AlsaRix.Controls
{
    /// <summary>
    /// ChartView.xaml 的交互逻辑。
    /// </summary>
    public partial class ChartView : UserControl
    {
        /// <summary>
        /// 移动
        /// </summary>
        /// <param name="count">数量</param>
        /// <param name="key">移动的移动</param>
        public void UpdateKey(int count, Key key)
        {
            // Stamps the time of this key press before anything else, as milliseconds since
            // 1970-01-01 UTC: UTC ticks minus the tick count of that instant, divided by 10000
            // ticks per millisecond. MainChart receives the same value.
            move_left_right_last_time = (DateTime.Now.ToUniversalTime().Ticks - 621355968000000000L) / 10000L;

            MainChart.setMoveLeftRightLastTime(move_left_right_last_time);

            // Down zooms out. In Trend mode it raises Day. Otherwise it shows more bars, first by
            // taking back bars hidden through RightCount and LeftCount, and only then by growing
            // Range.
            if (key == Key.Down)
            {
                if (CurrentKLineType.enumKType == EnumKType.Trend)
                {
                    Day += count;

                    // Day is capped at 9. When the increment passes the cap, Day is clamped and
                    // the chart is not reloaded, so pressing Down at 9 changes nothing.
                    if (Day > 9)
                    {
                        Day = 9;
                    }
                    else
                    {
                        UpdateKLine(true);
                    }
                }
                else
                {
                    // Keep the old Range so that, after clamping, the code can tell whether the
                    // window really grew and move Seek to match.
                    int originalRange = Range;

                    // The visible bar count is Range - LeftCount - RightCount. Below 500 visible
                    // bars the step is 15% of the visible count; from 500 up it is 30% of Range.
                    if (Range - LeftCount - RightCount < 500)
                    {
                        // When the hidden bars exceed one step, the step is taken from them.
                        // Example: Range 300, LeftCount 0, RightCount 50 gives 250 visible and a
                        // step of 37.5. Since 50 > 37.5, RightCount drops by 37 to 13 and 287 bars
                        // show.
                        if ((LeftCount + RightCount) > (Range - LeftCount - RightCount) * 0.15)
                        {
                            if (RightCount > (Range - LeftCount - RightCount) * 0.15)
                            {
                                RightCount -= (int)Math.Floor((Range - LeftCount - RightCount) * 0.15);
                            }
                            else
                            {
                                // RightCount alone cannot cover the step, so all of it is used and
                                // LeftCount covers the rest. Example: Range 300, LeftCount 40,
                                // RightCount 10 gives 250 visible and a step of 37. LeftCount
                                // falls by 27 to 13, RightCount goes to 0, and 287 bars show.
                                LeftCount -= (int)Math.Floor((Range - LeftCount - RightCount) * 0.15) - RightCount;
                                RightCount = 0;
                            }

                        }
                        else
                        {
                            // Both counts are zeroed before Range is computed, so the expression
                            // reduces to Range + floor(Range * 0.15). Example: Range 300 becomes
                            // 345.
                            RightCount = 0;
                            LeftCount = 0;
                            Range = Range + (int)Math.Floor((Range - LeftCount - RightCount) * 0.15) - LeftCount + RightCount;
                        }
                    }
                    else
                    {
                        // Same scheme as above for wide windows, with the step at 30% of Range.
                        // When the counts are zeroed, Range grows by floor(Range * 0.3); for
                        // example, 1000 becomes 1300.
                        if ((LeftCount + RightCount) > Range * 0.3)
                        {
                            if (RightCount > Range * 0.3)
                            {
                                RightCount -= (int)Math.Floor(Range * 0.3);
                            }
                            else
                            {
                                LeftCount -= (int)Math.Floor(Range * 0.3) - RightCount;
                                RightCount = 0;
                            }
                        }
                        else
                        {
                            RightCount = 0;
                            LeftCount = 0;
                            Range = Range + (int)Math.Floor(Range * 0.3) - LeftCount + RightCount;
                        }
                    }

                    // Range never goes above 3000 bars.
                    if (Range > 3000)
                    {
                        Range = 3000;
                    }

                    // The window grew, so Seek for the current mode moves back by the number of
                    // added bars. It is floored at 0, and Calculate then runs on the larger range.
                    if (originalRange < Range)
                    {
                        Seek[CurrentKLineType.Mode] -= Range - originalRange;
                        if (Seek[CurrentKLineType.Mode] < 0)
                        {
                            Seek[CurrentKLineType.Mode] = 0;
                        }
                        Calculate(false, false);
                    }

                    UpdateKLine(true);
                }

                if (CurrentKLineType.enumKType == EnumKType.Trend)
                {
                    ShowHCutLine(Day);
                }
            }
            else if (key == Key.Up)
            {
                if (CurrentKLineType.enumKType == EnumKType.Trend)
                {
                    Day -= count;
                    if (Day < 0)
                    {
                        Day = 0;
                    }
                    else
                    {
                        UpdateKLine(true);
                    }
                }
                else
                {
                    int originalRange = Range;
                    // normalRange is the visible count before the change. It picks a 30% step
                    // above 500 bars and a 15% step at 500 or fewer.
                    int normalRange = Range - LeftCount - RightCount;

                    if (normalRange > 500)
                    {
                        // While any bars are hidden, zooming in only hides more on the right and
                        // leaves Range as it is. Range is reduced only when nothing is hidden.
                        if (RightCount > 0 || LeftCount > 0)
                        {
                            RightCount += (int)(Math.Floor(normalRange * 0.3));
                        }
                        else
                        {
                            Range = (int)Math.Floor(Range * 0.7);
                        }
                    }
                    else
                    {
                        if (RightCount > 0 || LeftCount > 0)
                        {
                            RightCount += (int)Math.Floor(normalRange * 0.15);
                            // RightCount is trimmed so that exactly 60 bars stay visible. Example:
                            // Range 72, RightCount 4 gives 68 visible. RightCount grows by 10 to
                            // 14, leaving 58, so it is reduced by 2 to 12 and 60 bars show.
                            if (Range - LeftCount - RightCount < 60)
                            {
                                RightCount = RightCount + (Range - LeftCount - RightCount) - 60;
                            }
                        }
                        else
                        {
                            Range = (int)Math.Floor(Range * 0.85);
                        }
                    }

                    // Range never goes below 60. This is the same floor that the branch above
                    // applies to the visible count.
                    if (Range < 60)
                    {
                        Range = 60;
                    }

                    // Range shrank, so Seek moves forward by the removed bar count before
                    // Calculate rebuilds the data.
                    if (originalRange > Range)
                    {
                        Seek[CurrentKLineType.Mode] += originalRange - Range;
                        Calculate(false, false);
                        UpdateKLine(true);
                    }

                    UpdateKLine(true);
                }

                if (CurrentKLineType.enumKType == EnumKType.Trend)
                {
                    ShowHCutLine(Day);
                }

            }
            else if (key == Key.Left)
            {
                // Left moves the cursor one step earlier. The first press without detail mode
                // opens detail mode on the last visible bar.
                GlobalCache.BeginMove = true;
                if (IsShowDetail)
                {
                    if (CurrentKLineType.enumKType == EnumKType.Trend)
                    {
                        int count_1 = listFenshiStock.Count;

                        int cur_play = Play;

                        // In Trend mode the cursor steps back by Day points rather than by one. It
                        // only moves while Play is greater than Day, so it never goes below 0.
                        if (cur_play > Day)
                        {
                            cur_play = cur_play - Day;
                            setCurPlayFenshi(cur_play);
                        }
                    }
                    else
                    {
                        int cur_play = Play;

                        // Play is relative to the visible window, where 0 is the first visible
                        // bar. Inside the window the cursor just steps back.
                        if (cur_play > 0)
                        {
                            cur_play--;

                            Console.WriteLine(string.Format("{0} CurrPlay={1}", DateTime.Now.ToString("mm:ss ffffff"), cur_play));

                            setCurPlay(cur_play);
                        }
                        else
                        {
                            // At the left edge the window scrolls one bar earlier. If bars are
                            // hidden on the left, one of them moves to the right-hand hidden side.
                            if (LeftCount > 0)
                            {
                                LeftCount--;
                                RightCount++;
                            }
                            else
                            {
                                // With nothing hidden on the left, the window takes one older bar
                                // through Seek. Range and RightCount both grow by one, so the
                                // visible count stays the same, and Calculate reloads the data.
                                if (Seek[CurrentKLineType.Mode] > 0)
                                {
                                    Range++;
                                    RightCount++;
                                    Seek[CurrentKLineType.Mode]--;
                                    Calculate(false, false);
                                }
                            }

                            if (Seek[CurrentKLineType.Mode] < 0)
                            {
                                Seek[CurrentKLineType.Mode] = 0;
                            }

                            UpdateKLine(true);

                            // After scrolling, the cursor stays on the first visible bar.
                            setCurPlay(0);
                        }
                    }
                }
                else
                {
                    IsShowDetail = true;

                    // Play is set to the visible count, and cur_play then steps back one from
                    // there. The cursor therefore opens on the last visible bar. Example: 200
                    // visible bars gives index 199.
                    Play = Range - LeftCount - RightCount;

                    int cur_play = Play;

                    cur_play--;

                    UpdateKLine(true);

                    //移动线(显示第一条K线移动线&打开明细面板)
                    MainChart.ShowYLine(IsShowDetail);

                    ChartGroupA.ShowYLine(IsShowDetail);

                    ChartGroupB.ShowYLine(IsShowDetail);

                    ChartGroupC.ShowYLine(IsShowDetail);

                    MainChart.ShowPrice(IsShowDetail);

                    // The two detail panels are mutually exclusive: Detail2 serves Trend mode and
                    // Detail serves every other mode.
                    if (CurrentKLineType.enumKType == EnumKType.Trend)
                        Detail2.Visibility = IsShowDetail ? Visibility.Visible : Visibility.Collapsed;
                    else
                        Detail.Visibility = IsShowDetail ? Visibility.Visible : Visibility.Collapsed;

                    setCurPlay(cur_play);

                }
            }
            else if (key == Key.Right)
            {
                // Right mirrors Left: it steps the cursor one bar later and scrolls the window at
                // the right edge. Without detail mode it opens detail mode on the first bar, but
                // only outside Trend mode.
                GlobalCache.BeginMove = true;
                if (IsShowDetail)
                {
                    if (CurrentKLineType.enumKType == EnumKType.Trend)
                    {
                        int count_1 = listFenshiStock.Count;

                        int cur_play = Play;

                        // In Trend mode the cursor moves forward by Day points. It only moves
                        // while the result stays at or below the last index, count - 1.
                        if (cur_play < count_1 - 1 - Day)
                        {
                            cur_play = cur_play + Day;
                            setCurPlayFenshi(cur_play);
                        }
                    }
                    else
                    {
                        int cur_play = Play;

                        // Until the last visible bar, which is at visible count - 1, the cursor
                        // just steps forward.
                        if (cur_play < Range - LeftCount - RightCount - 1)
                        {
                            cur_play++;

                            setCurPlay(cur_play);
                        }
                        else
                        {
                            //右移
                            if (RightCount > 0)
                            {
                                // At the right edge, one hidden bar moves from the right side to
                                // the left side, which scrolls the window forward by one bar. The
                                // chart is then redrawn and the cursor is put back at the same
                                // relative index, so it stays on the last visible bar. If
                                // RightCount is 0, nothing moves.
                                RightCount--;
                                LeftCount++;
                                UpdateKLine(true);

                                Stock stock = GetCurrentStock(cur_play);

                                Play = cur_play;

                                setCurPlay(cur_play);
                            }
                        }
                    }
                }
                else
                {
                    if (CurrentKLineType.enumKType != EnumKType.Trend)
                    {
                        // Opens detail mode on the first visible bar, index 0.
                        IsShowDetail = true;

                        Play = 0;

                        int cur_play = Play;

                        //移动线(显示第一条K线移动线&打开明细面板)
                        MainChart.ShowYLine(IsShowDetail);

                        ChartGroupA.ShowYLine(IsShowDetail);

                        ChartGroupB.ShowYLine(IsShowDetail);

                        ChartGroupC.ShowYLine(IsShowDetail);

                        MainChart.ShowPrice(IsShowDetail);

                        if (CurrentKLineType.enumKType == EnumKType.Trend)
                            Detail2.Visibility = IsShowDetail ? Visibility.Visible : Visibility.Collapsed;
                        else
                            Detail.Visibility = IsShowDetail ? Visibility.Visible : Visibility.Collapsed;

                        setCurPlay(cur_play);
                    }
                }
            }
        }

        //显示明细

        private void MainChart_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Only a double click toggles detail mode; a single click does nothing here. The
            // click's x position, less the 64-pixel left margin, is mapped onto the plot width of
            // ActualWidth - 128 to find the Play index.
            if (e.ClickCount > 1)
            {
                Point point = e.GetPosition(sender as UIElement);

                int count = 0;
                if (CurrentKLineType.enumKType == EnumKType.Tick)
                {
                    count = lightningRange + 50;
                    // Tick mode spreads lightningRange + 50 slots over the plot. Example: plot
                    // width 1000 and lightningRange 150 give 200 slots, so x = 164 maps to (100 *
                    // 200) / 1000 = 20.
                    Play = (int)((point.X - 64) * count / (this.ActualWidth - 128));
                }
                else if (CurrentKLineType.enumKType == EnumKType.Trend)
                {
                    count = listFenshiStock.Count;
                    Play = (int)((point.X - 64) * count / (this.ActualWidth - 128));
                }
                else if (CurrentKLineType.enumKType != EnumKType.Trend)
                {
                    // w is the width of one bar. Example: ActualWidth 1128 with 200 visible bars
                    // gives w = 5, so x = 164 maps to Play 20.
                    var w = (this.ActualWidth - 128) / (Range - LeftCount - RightCount);

                    count = Range - LeftCount - RightCount;
                    Play = (int)((point.X - 64) / w);
                }

                IsShowDetail = !IsShowDetail;

                //移动线(显示第一条K线移动线&打开明细面板)
                StockChart curChart = sender as StockChart;
                // Only the chart that was clicked shows or hides its price readout, while the
                // vertical line is toggled on all four charts.
                if (curChart != null)
                {
                    curChart.ShowPrice(IsShowDetail);
                }

                MainChart.ShowYLine(IsShowDetail);

                ChartGroupA.ShowYLine(IsShowDetail);

                ChartGroupB.ShowYLine(IsShowDetail);

                ChartGroupC.ShowYLine(IsShowDetail);

                if (CurrentKLineType.enumKType == EnumKType.Trend)
                    Detail2.Visibility = IsShowDetail ? Visibility.Visible : Visibility.Collapsed;
                else
                    Detail.Visibility = IsShowDetail ? Visibility.Visible : Visibility.Collapsed;

                // When detail mode closes, the date board returns to the last item of Temps.
                if (IsShowDetail == false)
                {
                    Stock stock = Temps.LastOrDefault();
                    if (stock != null)
                    {
                        showDateBoard(stock, false);
                    }
                }
            }
        }
        /// <summary>
        /// Places the Trend-mode cursor at index cur_play among the listFenshiStock points and
        /// fills the date board with that point's data. The line sits in the middle of its slot:
        /// for a plot width of 1000 and 250 points, w is 4, so index 10 gives 4 * 10 + 64 + 2 =
        /// 106.
        /// </summary>
        private void setCurPlayFenshi(int cur_play)
        {
            int count = listFenshiStock.Count;

            var w = (this.ActualWidth - 128) / count;
            double line_x = w * cur_play + 64 + w * 0.5;

            // mouseX keeps the cursor position in sync with the line just drawn.
            mouseX = line_x;

            MainChart.MoveYLine(line_x);

            ChartGroupA.MoveYLine(line_x);

            ChartGroupB.MoveYLine(line_x);

            ChartGroupC.MoveYLine(line_x);

            // The lines are moved for any index, but data is looked up only for an index inside
            // listFenshiStock.
            if (cur_play >= 0 && cur_play < listFenshiStock.Count)
            {
                try
                {
                    Stock stock = null;
                    Stock key = listFenshiStock.ElementAt(cur_play);
                    if (key != null)
                    {
                        // Trend is keyed by the point's time formatted to the minute. When there
                        // is no entry, getPreHasValue searches from the previous index using the
                        // point's date.
                        string date = DateTimeUtil.ToyyyyMMddHHmm(key.Date);
                        if (Trend.ContainsKey(date))
                        {
                            stock = Trend[date];
                        }
                        else
                        {
                            stock = getPreHasValue(cur_play - 1, key.Date);
                        }
                    }

                    showDateBoard(stock, false);

                    var w2 = MainChart.MovePriceLine(stock);

                    MouseManager.SetCursor((MarginScreenLeft + AppGlobal.M11 * line_x), (MarginScreenTop + AppGlobal.M11 * w2));
                }
                catch (Exception ex)
                {
                    var s = ex.Message;
                }
            }

            // Play is updated even when cur_play was outside the list, so it always matches where
            // the line was drawn.
            Play = cur_play;
            // The bottom date label's left edge is put 80 pixels left of the line.
            BottomDate.Margin = new Thickness (line_x - 80, 0, 0, 0);
        }

        /// <summary>
        /// Screen x of this control's origin. It is used with AppGlobal.M11 to turn a line x in
        /// control coordinates into a pointer position on screen.
        /// </summary>
        public double MarginScreenLeft
        {
            get
            {
                return this.PointToScreen(new Point(0, 0)).X;
            }
        }

        /// <summary>
        /// Screen y of MainChart's origin, not of this control's. The pointer's vertical position
        /// is measured from the top of the main chart.
        /// </summary>
        public double MarginScreenTop
        {
            get
            {
                Point point = MainChart.PointToScreen(new Point(0, 0));
                return point.Y;
            }
        }

        /// <summary>
        /// Places the bar-mode cursor at cur_play, counted within the visible window, using the
        /// same slot-centre formula as setCurPlayFenshi. The bar is read at cur_play + LeftCount,
        /// because the visible window starts after the bars hidden on the left. Example: LeftCount
        /// 30 and cur_play 5 read item 35.
        /// </summary>
        private void setCurPlay(int cur_play)
        {
            // A visible count of 0 would make w divide by zero. The zoom code keeps Range at 60 or
            // more.
            var count = Range - LeftCount - RightCount;

            var w = (this.ActualWidth - 128) / count;
            double line_x = w * cur_play + 64 + w * 0.5;

            mouseX = line_x;

            MainChart.MoveYLine(line_x);

            ChartGroupA.MoveYLine(line_x);

            ChartGroupB.MoveYLine(line_x);

            ChartGroupC.MoveYLine(line_x);

            Stock stock = GetCurrentStock(cur_play + LeftCount);

            Play = cur_play;

            showDateBoard(stock, true);

            BottomDate.Margin = new Thickness(line_x - 80, 0, 0, 0);

            // MovePriceLine returns the y of the price line for this bar, and the mouse pointer is
            // moved to the point where the two lines cross.
            var w2 = MainChart.MovePriceLine(stock);

            MouseManager.SetCursor((MarginScreenLeft + AppGlobal.M11 * line_x), (MarginScreenTop + AppGlobal.M11 * w2));
        }

        /// <summary>
        /// Fills the readout TextBlocks for one indicator chart from boardCurStock. The list needs
        /// at least five entries, because every branch indexes 0 through 4. Each branch shows one
        /// TextBlock per indicator line and collapses the rest. An indicator that matches no branch
        /// leaves the TextBlocks unchanged.
        /// </summary>
        private void ShowGroupBoart(StockChart stockChart, List<TextBlock> textBlockList)
        {
            // In Trend mode only volume is shown, whatever indicator the chart has selected.
            if (CurrentKLineType.enumKType == EnumKType.Trend)
            {
                textBlockList[0].Visibility = Visibility.Visible;
                textBlockList[1].Visibility = Visibility.Collapsed;
                textBlockList[2].Visibility = Visibility.Collapsed;
                textBlockList[3].Visibility = Visibility.Collapsed;
                textBlockList[4].Visibility = Visibility.Collapsed;
                textBlockList[0].Text = string.Format("VOL:{0}", boardCurStock.Volume);
                return;
            }

            if (stockChart.CurrentQuota == EnumPara.VOL)
            {
                textBlockList[0].Visibility = Visibility.Visible;
                textBlockList[1].Visibility = Visibility.Collapsed;
                textBlockList[2].Visibility = Visibility.Collapsed;
                textBlockList[3].Visibility = Visibility.Collapsed;
                textBlockList[4].Visibility = Visibility.Collapsed;
                textBlockList[0].Text = string.Format("VOL:{0}", boardCurStock.Volume);
            }
            else if (stockChart.CurrentQuota == EnumPara.ATR)
            {
                textBlockList[0].Visibility = Visibility.Visible;
                textBlockList[1].Visibility = Visibility.Visible;
                textBlockList[2].Visibility = Visibility.Collapsed;
                textBlockList[3].Visibility = Visibility.Collapsed;
                textBlockList[4].Visibility = Visibility.Collapsed;
                // Indicator values are read by name with TryGetIndex and shown to four decimal
                // places.
                textBlockList[0].Text = "TR:" + boardCurStock.TryGetIndex("TR", 0).ToString("0.0000");
                textBlockList[1].Text = "ATR:" + boardCurStock.TryGetIndex("ATR", 0).ToString("0.0000");
            }
            else if (stockChart.CurrentQuota == EnumPara.BIAS)
            {
                textBlockList[0].Visibility = Visibility.Visible;
                textBlockList[1].Visibility = Visibility.Visible;
                textBlockList[2].Visibility = Visibility.Visible;
                textBlockList[3].Visibility = Visibility.Collapsed;
                textBlockList[4].Visibility = Visibility.Collapsed;
                textBlockList[0].Text = "BIAS1:" + boardCurStock.TryGetIndex("BIAS1", 0).ToString("0.0000");
                textBlockList[1].Text = "BIAS2:" + boardCurStock.TryGetIndex("BIAS2", 0).ToString("0.0000");
                textBlockList[2].Text = "BIAS3:" + boardCurStock.TryGetIndex("BIAS3", 0).ToString("0.0000");
            }
            else if (stockChart.CurrentQuota == EnumPara.BDT)
            {
                textBlockList[0].Visibility = Visibility.Visible;
                textBlockList[1].Visibility = Visibility.Visible;
                textBlockList[2].Visibility = Visibility.Collapsed;
                textBlockList[3].Visibility = Visibility.Collapsed;
                textBlockList[4].Visibility = Visibility.Collapsed;
                textBlockList[0].Text = "J:" + boardCurStock.TryGetIndex("J", 0).ToString("0.0000");
                textBlockList[1].Text = "A2:" + boardCurStock.TryGetIndex("A2", 0).ToString("0.0000");
            }
            else if (stockChart.CurrentQuota == EnumPara.CCI)
            {
                textBlockList[0].Visibility = Visibility.Visible;
                textBlockList[1].Visibility = Visibility.Collapsed;
                textBlockList[2].Visibility = Visibility.Collapsed;
                textBlockList[3].Visibility = Visibility.Collapsed;
                textBlockList[4].Visibility = Visibility.Collapsed;
                textBlockList[0].Text = "CCI:" + boardCurStock.TryGetIndex("CCI", 0).ToString("0.0000");
            }
            else if (stockChart.CurrentQuota == EnumPara.CR)
            {
                // CR is the only indicator here that uses all five TextBlocks.
                textBlockList[0].Visibility = Visibility.Visible;
                textBlockList[1].Visibility = Visibility.Visible;
                textBlockList[2].Visibility = Visibility.Visible;
                textBlockList[3].Visibility = Visibility.Visible;
                textBlockList[4].Visibility = Visibility.Visible;
                textBlockList[0].Text = "CR:" + boardCurStock.TryGetIndex("CR", 0).ToString("0.0000");
                textBlockList[1].Text = "CRMA1:" + boardCurStock.TryGetIndex("CRMA1", 0).ToString("0.0000");
                textBlockList[2].Text = "CRMA2:" + boardCurStock.TryGetIndex("CRMA2", 0).ToString("0.0000");
                textBlockList[3].Text = "CRMA3:" + boardCurStock.TryGetIndex("CRMA3", 0).ToString("0.0000");
                textBlockList[4].Text = "CRMA4:" + boardCurStock.TryGetIndex("CRMA4", 0).ToString("0.0000");
            }
            else if (stockChart.CurrentQuota == EnumPara.KD)
            {
                textBlockList[0].Visibility = Visibility.Visible;
                textBlockList[1].Visibility = Visibility.Visible;
                textBlockList[2].Visibility = Visibility.Collapsed;
                textBlockList[3].Visibility = Visibility.Collapsed;
                textBlockList[4].Visibility = Visibility.Collapsed;
                textBlockList[0].Text = "K:" + boardCurStock.TryGetIndex("K", 0).ToString("0.0000");
                textBlockList[1].Text = "D:" + boardCurStock.TryGetIndex("D", 0).ToString("0.0000");
            }
            else if (stockChart.CurrentQuota == EnumPara.KDJ)
            {
                textBlockList[0].Visibility = Visibility.Visible;
                textBlockList[1].Visibility = Visibility.Visible;
                textBlockList[2].Visibility = Visibility.Visible;
                textBlockList[3].Visibility = Visibility.Collapsed;
                textBlockList[4].Visibility = Visibility.Collapsed;
                textBlockList[0].Text = "K:" + boardCurStock.TryGetIndex("K", 0).ToString("0.0000");
                textBlockList[1].Text = "D:" + boardCurStock.TryGetIndex("D", 0).ToString("0.0000");
                textBlockList[2].Text = "J:" + boardCurStock.TryGetIndex("J", 0).ToString("0.0000");
            }
            else if (stockChart.CurrentQuota == EnumPara.OBV)
            {
                textBlockList[0].Visibility = Visibility.Visible;
                textBlockList[1].Visibility = Visibility.Collapsed;
                textBlockList[2].Visibility = Visibility.Collapsed;
                textBlockList[3].Visibility = Visibility.Collapsed;
                textBlockList[4].Visibility = Visibility.Collapsed;
                // OBV is shown as a whole number, unlike the four-decimal values of the other
                // indicators.
                textBlockList[0].Text = "OBV:" + boardCurStock.TryGetIndex("OBV", 0).ToString("0");
            }
            else if (stockChart.CurrentQuota == EnumPara.PSY)
            {
                textBlockList[0].Visibility = Visibility.Visible;
                textBlockList[1].Visibility = Visibility.Visible;
                textBlockList[2].Visibility = Visibility.Collapsed;
                textBlockList[3].Visibility = Visibility.Collapsed;
                textBlockList[4].Visibility = Visibility.Collapsed;
                textBlockList[0].Text = "PSY:" + boardCurStock.TryGetIndex("PSY", 0).ToString("0.0000");
                textBlockList[1].Text = "PSYMA:" + boardCurStock.TryGetIndex("PSYMA", 0).ToString("0.0000");
            }
            else if (stockChart.CurrentQuota == EnumPara.RSI)
            {
                textBlockList[0].Visibility = Visibility.Visible;
                textBlockList[1].Visibility = Visibility.Visible;
                textBlockList[2].Visibility = Visibility.Visible;
                textBlockList[3].Visibility = Visibility.Collapsed;
                textBlockList[4].Visibility = Visibility.Collapsed;
                textBlockList[0].Text = "RSI1:" + boardCurStock.TryGetIndex("RSI1", 0).ToString("0.0000");
                textBlockList[1].Text = "RSI2:" + boardCurStock.TryGetIndex("RSI2", 0).ToString("0.0000");
                textBlockList[2].Text = "RSI3:" + boardCurStock.TryGetIndex("RSI3", 0).ToString("0.0000");
            }
            else if (stockChart.CurrentQuota == EnumPara.MACD)
            {
                textBlockList[0].Visibility = Visibility.Visible;
                textBlockList[1].Visibility = Visibility.Visible;
                textBlockList[2].Visibility = Visibility.Visible;
                textBlockList[3].Visibility = Visibility.Collapsed;
                textBlockList[4].Visibility = Visibility.Collapsed;
                textBlockList[0].Text = "DIFF:" + boardCurStock.TryGetIndex("DIFF", 0).ToString("0.0000");
                textBlockList[1].Text = "DEA:" + boardCurStock.TryGetIndex("DEA", 0).ToString("0.0000");
                textBlockList[2].Text = "MACD:" + boardCurStock.TryGetIndex("MACD", 0).ToString("0.0000");
            }
            else if (stockChart.CurrentQuota == EnumPara.DMA)
            {
                textBlockList[0].Visibility = Visibility.Visible;
                textBlockList[1].Visibility = Visibility.Visible;
                textBlockList[2].Visibility = Visibility.Collapsed;
                textBlockList[3].Visibility = Visibility.Collapsed;
                textBlockList[4].Visibility = Visibility.Collapsed;
                textBlockList[0].Text = "DDD:" + boardCurStock.TryGetIndex("DDD", 0).ToString("0.0000");
                textBlockList[1].Text = "AMA:" + boardCurStock.TryGetIndex("AMA", 0).ToString("0.0000");
            }
            else if (stockChart.CurrentQuota == EnumPara.DMI)
            {
                textBlockList[0].Visibility = Visibility.Visible;
                textBlockList[1].Visibility = Visibility.Visible;
                textBlockList[2].Visibility = Visibility.Visible;
                textBlockList[3].Visibility = Visibility.Visible;
                textBlockList[4].Visibility = Visibility.Collapsed;
                textBlockList[0].Text = "PDI:" + boardCurStock.TryGetIndex("PDI", 0).ToString("0.0000");
                textBlockList[1].Text = "MDI:" + boardCurStock.TryGetIndex("MDI", 0).ToString("0.0000");
                textBlockList[2].Text = "ADX:" + boardCurStock.TryGetIndex("ADX", 0).ToString("0.0000");
                textBlockList[3].Text = "ADXR:" + boardCurStock.TryGetIndex("ADXR", 0).ToString("0.0000");
            }
            else if (stockChart.CurrentQuota == EnumPara.WR)
            {
                textBlockList[0].Visibility = Visibility.Visible;
                textBlockList[1].Visibility = Visibility.Collapsed;
                textBlockList[2].Visibility = Visibility.Collapsed;
                textBlockList[3].Visibility = Visibility.Collapsed;
                textBlockList[4].Visibility = Visibility.Collapsed;
                // WR is shown to one decimal place.
                textBlockList[0].Text = "WR:" + boardCurStock.TryGetIndex("WR", 0).ToString("0.0");
            }
        }
    }
}
