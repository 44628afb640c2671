/*
 * Redraws the chart control in one of three modes chosen from CurrentKLineType: a minute trend, a
 * tick-by-tick lightning line, or candles with overlay curves and up to three indicator groups.
 * Each mode builds its bar list and finds the value ranges. CheckScale then compares those ranges
 * and the control sizes with the previous redraw, and any difference turns a partial redraw into a
 * full one. Painting runs BeginPaint, per-bar draws and EndPaint, with LastFlags choosing each
 * bar's layer. The returned bars go to ThumbChartCache for the drawing tools.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Common.Enum;
using Common.Util;
using IxreTo.Chart;
using IxreTo.Skin;

namespace IxreTo.AlsaRix.Controls
{
    /// <summary>
    /// 重画K线图:分时图、闪电图或K线(主图加三个分图)
    /// </summary>
    public partial class ChartView
    {
        //主图均线、布林线、BBI 的颜色,与图上的文字颜色一致
        private static readonly string[][] MainCurves =
        {
            new[] { "MA", "MA5", "#FFFDFF00" }, new[] { "MA", "MA10", "#FFFD00FF" }, new[] { "MA", "MA20", "#FF00FF42" },
            new[] { "MA", "MA30", "#FF9100FF" }, new[] { "MA", "MA60", "#FFA0A0A0" },
            new[] { "BOLL", "BOLLUP", "#FF00C3E7" }, new[] { "BOLL", "BOLLMID", "#9CA0A0A0" }, new[] { "BOLL", "BOLLDOWN", "#FFFF00FF" },
            new[] { "BBI", "BBI", "#FF44EEFF" },
        };

        //上次重画时的坐标范围,范围变化时只画最后一根K线是不够的
        private string lastScale;

        /// <summary>
        /// 重画K线图。reCalc 为 false 时只重画最后几根(行情推送),坐标范围变化时仍全部重画。
        /// </summary>
        public void UpdateKLine(bool reCalc = true)
        {
            // Nothing is drawn, cached or recorded in lastScale while no type is chosen or the
            // main chart is at most 128 pixels wide or 1 pixel high.
            if (CurrentKLineType == null || MainChart.ActualWidth <= 128 || MainChart.ActualHeight <= 1)
            {
                return;
            }
            var source = PresentationSource.FromVisual(this);
            if (source != null && source.CompositionTarget != null)
            {
                // Stores the device scale, such as 1.5 at 150 percent DPI; while the control has
                // no presentation source, the previous value stays.
                AppGlobal.M11 = source.CompositionTarget.TransformToDevice.M11;
            }

            List<Stock> shown;
            // reCalc is passed by reference so a mode can turn a partial redraw into a full one,
            // which also decides the thumb update below.
            if (CurrentKLineType.enumKType == EnumKType.Trend)
            {
                shown = UpdateTrend(ref reCalc);
            }
            else if (CurrentKLineType.enumKType == EnumKType.Tick)
            {
                shown = UpdateLightning(ref reCalc);
            }
            else
            {
                shown = UpdateK(ref reCalc);
            }
            if (shown == null)
            {
                return;
            }

            //画线工具用的时间和K线
            ThumbChartCache.Times[Identification] = shown.Select(s => s.Date).ToList();
            // For candles the list begins with padding bars before the first real bar, so index k
            // here is slot k on the chart.
            ThumbChartCache.StockList[Identification] = shown;
            if (shown.Count > 0)
            {
                foreach (var chart in new[] { MainChart, ChartGroupA, ChartGroupB, ChartGroupC })
                {
                    chart.SetFirstTime(shown[0].Date);
                }
            }

            showDateBoard(IsShowDetail ? boardCurStock : null);
            // UpdateThumbFlag lets other code request a thumb redraw even after a partial redraw;
            // it is cleared before UpdateThumb runs.
            if (reCalc || UpdateThumbFlag)
            {
                UpdateThumbFlag = false;
                UpdateThumb();
            }
        }

        /// <summary>
        /// 分时图:最近 Day+1 个交易日的每一分钟,主图为价格线和均价线,分图A为成交量
        /// </summary>
        private List<Stock> UpdateTrend(ref bool reCalc)
        {
            if (Trend.Count == 0)
            {
                return null;
            }
            // Lays out at least four days of session minutes; the loop below keeps only the last
            // Day + 1 of them, so Day 1 keeps two of four and Day 0 keeps one.
            makeListFenshi(Math.Max(4, Day));
            Stock lastData = Trend.Last().Value;
            listFenshiStock.Clear();
            if (listFenshi.Count == 0)
            {
                listFenshiStock.AddRange(Trend.Values);
            }
            else
            {
                //交易时段的每一分钟:有数据用数据,没有数据的沿用上一分钟的价格,尚未到的时间只占位置
                Stock prev = null;
                foreach (var day in listFenshi.Skip(Math.Max(0, listFenshi.Count - Day - 1)))
                {
                    foreach (var minute in day)
                    {
                        Stock found;
                        // Keys are yyyyMMddHHmm strings, so a minute at 09:31 is looked up under a
                        // key ending in 0931.
                        if (Trend.TryGetValue(DateTimeUtil.ToyyyyMMddHHmm(minute.Date), out found))
                        {
                            listFenshiStock.Add(found);
                            prev = found;
                        }
                        else if (prev != null && minute.Date <= lastData.Date)
                        {
                            listFenshiStock.Add(new Stock { Date = minute.Date, Open = prev.Close, High = prev.Close, Low = prev.Close, Close = prev.Close, AvgPrice = prev.AvgPrice });
                        }
                        else
                        {
                            listFenshiStock.Add(new Stock { Date = minute.Date });
                        }
                    }
                }
            }

            // The x range covers every session slot, including future minutes, so the price line
            // ends at its current time instead of stretching across the width.
            int range = listFenshiStock.Count;
            int lastIndex = listFenshiStock.FindLastIndex(s => s.Open > 0);
            if (lastIndex < 0)
            {
                return listFenshiStock.ToList();
            }
            double min = double.MaxValue, max = double.MinValue, volMax = 1;
            foreach (var s in listFenshiStock.Where(s => s.Open > 0))
            {
                min = Math.Min(min, s.Close);
                max = Math.Max(max, s.Close);
                if (s.AvgPrice > 0)
                {
                    min = Math.Min(min, s.AvgPrice);
                    max = Math.Max(max, s.AvgPrice);
                }
                volMax = Math.Max(volMax, s.Volume);
            }
            // The mid line is Yesterday when positive, otherwise the close of the first priced
            // slot.
            double mid = Yesterday > 0 ? Yesterday : listFenshiStock[listFenshiStock.FindIndex(s => s.Open > 0)].Close;
            // The "T" prefix keeps trend keys apart from lightning and candle keys, so switching
            // into this mode always forces a full redraw.
            reCalc = CheckScale(reCalc, "T", min, max, mid, volMax, range);

            StockChart.reCalcFlag = reCalc;
            MainChart.ShowMaxPrice(false);
            MainChart.ShowMinPrice(false);
            MainChart.BeginPaintFenshi(min, max, mid, range, PriceStep);
            bool showVolume = ChartGroupA.Visibility == Visibility.Visible && ChartGroupA.ActualHeight > 1;
            if (showVolume)
            {
                ChartGroupA.BeginPaint(0, volMax, range, 1, 2);
            }
            for (int i = 0; i <= lastIndex; i++)
            {
                Stock item = listFenshiStock[i];
                // Empty slots are skipped but i still advances, so every bar keeps the x position
                // of its minute.
                if (item.Open <= 0)
                {
                    continue;
                }
                foreach (bool last in LastFlags(i, lastIndex, reCalc))
                {
                    MainChart.DrawTrendPath(BrushManager.Curve1Color, item.Close, i, last);
                    if (item.AvgPrice > 0)
                    {
                        MainChart.DrawTrendPath(BrushManager.Curve2Color, item.AvgPrice, i, last);
                    }
                    if (showVolume)
                    {
                        DrawQuota(ChartGroupA, item, i, last, true, true);
                    }
                }
            }
            MainChart.EndPaint();
            if (showVolume)
            {
                ChartGroupA.EndPaint();
            }
            MainChart.ShowBuyPrice();
            MainChart.ShowSoldPrice();
            return listFenshiStock.ToList();
        }

        /// <summary>
        /// 闪电图:最近的逐笔价格
        /// </summary>
        private List<Stock> UpdateLightning(ref bool reCalc)
        {
            List<Stock> ticks;
            int first;
            // Copies the newest ticks under myLock and draws from that list outside the lock. With
            // LightningIndex 500 and lightningRange 300 it takes entries 200 to 499, dropping
            // nulls.
            lock (myLock)
            {
                int count = Math.Min(LightningIndex, lightningRange);
                first = LightningIndex - count;
                ticks = LightningArray.Skip(first).Take(count).Where(s => s != null).ToList();
            }
            if (ticks.Count == 0)
            {
                return null;
            }
            // The axis has 50 more slots than the tick window, so the line never reaches the right
            // edge.
            int range = lightningRange + 50;
            double min = ticks.Min(s => s.Close), max = ticks.Max(s => s.Close);
            // A flat window is widened by one price step each way: all ticks at 100 with a step of
            // 0.5 give 99.5 to 100.5.
            if (min == max)
            {
                min -= PriceStep;
                max += PriceStep;
            }
            // The key holds first and the tick count, and each new tick moves one of them, so the
            // lightning line is redrawn in full every time.
            reCalc = CheckScale(reCalc, "L", min, max, first, ticks.Count, range);

            StockChart.reCalcFlag = reCalc;
            MainChart.ShowMaxPrice(false);
            MainChart.ShowMinPrice(false);
            MainChart.BeginPaintLightning(min, max, range, PriceStep, 0);
            int lastIndex = ticks.Count - 1;
            for (int i = 0; i <= lastIndex; i++)
            {
                foreach (bool last in LastFlags(i, lastIndex, reCalc))
                {
                    MainChart.DrawTrendPath(BrushManager.Curve1Color, ticks[i].Close, i, last);
                }
            }
            MainChart.EndPaint();
            return ticks;
        }

        /// <summary>
        /// K线:Temps 中从 Seek+LeftCount 起的 Range-LeftCount-RightCount 根,主图为蜡烛图及均线/布林线/BBI,分图为各自的指标
        /// </summary>
        private List<Stock> UpdateK(ref bool reCalc)
        {
            // Slots left for bars after the margins: Range 100 with LeftCount 5 and RightCount 10
            // leaves 85.
            int count = Range - LeftCount - RightCount;
            int seek = Seek[CurrentKLineType.Mode];
            if (count <= 0 || Temps.Count == 0)
            {
                return null;
            }
            //第 j 个位置画 Temps[seek + LeftCount + j]
            int first = Math.Max(0, seek + LeftCount);
            // Clamps the window to Temps. Seek -10, LeftCount 5 and count 85 give first 0 and end
            // 80, and offset becomes 5, so the first bar sits in slot 5 and slots 0 to 4 stay
            // empty.
            int end = Math.Min(Temps.Count, seek + LeftCount + count);
            if (first >= end)
            {
                return null;
            }
            List<Stock> visible = Temps.GetRange(first, end - first);
            int offset = first - seek - LeftCount;

            //主图价格范围:K线的最高最低,以及显示的均线
            double priceMin = visible.Min(s => s.Low), priceMax = visible.Max(s => s.High);
            // priceMin and priceMax keep the candle extremes alone for the painter, while min and
            // max also take in the enabled curves.
            double min = priceMin, max = priceMax;
            // Only curve groups switched on in ChartBool widen the range; a bar lacking a curve's
            // key is skipped for that curve.
            foreach (var curve in MainCurves.Where(c => ChartBool[c[0]]))
            {
                foreach (var s in visible.Where(s => s.Index.ContainsKey(curve[1])))
                {
                    min = Math.Min(min, s.Index[curve[1]]);
                    max = Math.Max(max, s.Index[curve[1]]);
                }
            }
            if (X888Flag)
            {
                foreach (var s in visible.Where(s => s.Index.ContainsKey("LL") && s.Index.ContainsKey("HH")))
                {
                    min = Math.Min(min, Math.Min(s.Index["LL"], s.Index["HH"]));
                    max = Math.Max(max, Math.Max(s.Index["LL"], s.Index["HH"]));
                }
            }
            if (min == max)
            {
                min -= PriceStep;
                max += PriceStep;
            }

            //分图指标的范围
            VolMax = Math.Max(1, visible.Max(s => Math.Max(s.Volume, Math.Max(s.TryGetIndex("VOL1"), s.TryGetIndex("VOL2")))));
            // Every indicator range is computed whether or not its group is shown, because all of
            // them go into the scale key below.
            IndexRange(visible, out MACDMin, out MACDMax, "DIFF", "DEA", "MACD");
            IndexRange(visible, out KDJMin, out KDJMax, "K", "D", "J");
            IndexRange(visible, out BIASMin, out BIASMax, "BIAS1", "BIAS2", "BIAS3");
            IndexRange(visible, out WRMin, out WRMax, "WR");
            IndexRange(visible, out ATRMin, out ATRMax, "TR", "ATR");
            IndexRange(visible, out BDTMin, out BDTMax, "J", "A2");
            IndexRange(visible, out CCIMin, out CCIMax, "CCI");
            IndexRange(visible, out CRMin, out CRMax, "CR", "CRMA1", "CRMA2", "CRMA3", "CRMA4");
            IndexRange(visible, out PSYMin, out PSYMax, "PSY", "PSYMA");
            IndexRange(visible, out OBVMin, out OBVMax, "OBV");
            double dmaMin, dmaMax;
            IndexRange(visible, out dmaMin, out dmaMax, "DDD", "AMA");
            // DMA is scaled symmetrically around zero: values from -3 to 2 give DMAMax 3.
            DMAMax = Math.Max(Math.Abs(dmaMin), Math.Abs(dmaMax));

            var groups = new[] { ChartGroupA, ChartGroupB, ChartGroupC }.Where(c => c.Visibility == Visibility.Visible && c.ActualHeight > 1).ToList();
            // Scrolling, switching period or indicator, toggling a curve group, or a pushed price
            // that moves any range changes this key and forces a full redraw; otherwise only the
            // last bars are repainted.
            reCalc = CheckScale(reCalc, "K" + CurrentKLineType.Mode, min, max, first, end, count, offset, X888Flag ? 1 : 0,
                string.Join(",", MainCurves.Where(c => ChartBool[c[0]]).Select(c => c[0]).Distinct()),
                string.Join(",", groups.Select(c => c.Name + c.CurrentQuota)), VolMax, MACDMin, MACDMax, KDJMin, KDJMax,
                BIASMin, BIASMax, WRMin, WRMax, ATRMin, ATRMax, BDTMin, BDTMax, CCIMin, CCIMax, CRMin, CRMax, PSYMin, PSYMax, OBVMin, OBVMax, DMAMax);

            StockChart.reCalcFlag = reCalc;
            MainChart.ShowMaxPrice(true);
            MainChart.ShowMinPrice(true);
            MainChart.BeginPaint(min, max, count, PriceStep, 0, false, priceMin, priceMax);
            foreach (var chart in groups)
            {
                BeginPaint(chart);
            }
            int lastIndex = visible.Count - 1;
            for (int i = 0; i <= lastIndex; i++)
            {
                Stock item = visible[i];
                int now = i + offset;
                foreach (bool last in LastFlags(i, lastIndex, reCalc))
                {
                    if (X888Flag)
                    {
                        MainChart.DrawKLineBlack2(item, now, last);
                    }
                    else
                    {
                        MainChart.DrawKLineBlack(item, now, last);
                    }
                    foreach (var curve in MainCurves.Where(c => ChartBool[c[0]] && item.Index.ContainsKey(c[1])))
                    {
                        MainChart.DrawCurvePath(curve[2], item.Index[curve[1]], now, last);
                    }
                    // first + i - LeftCount equals seek + now: seek 20, LeftCount 5 and offset 0
                    // give position 20 for the first bar.
                    foreach (var chart in groups)
                    {
                        //DrawQuota 的位置为 i - Seek
                        DrawQuota(chart, item, first + i - LeftCount, last, true);
                    }
                }
            }
            MainChart.EndPaint();
            foreach (var chart in groups)
            {
                chart.EndPaint();
            }
            MainChart.ShowBuyPrice();
            MainChart.ShowSoldPrice();

            //画线工具按位置取时间:左边没有K线的位置按K线间隔往前推算时间
            var shown = new List<Stock>();
            // Padding times step back from the first bar by the gap between the first two bars, or
            // one minute for a single bar. Offset 5 with a 5-minute gap gives times 25, 20, 15, 10
            // and 5 minutes earlier.
            TimeSpan step = visible.Count > 1 ? visible[1].Date - visible[0].Date : TimeSpan.FromMinutes(1);
            for (int j = offset; j > 0; j--)
            {
                shown.Add(new Stock { Date = visible[0].Date - TimeSpan.FromTicks(step.Ticks * j) });
            }
            shown.AddRange(visible);
            return shown;
        }

        /// <summary>
        /// 第 i 根(共 lastIndex+1 根)画在哪一层:前面的画在整图层(只在全部重画时),最后 LastCount+1 根画在"最后"层(每次都画),
        /// 交界的一根两层都画,曲线因此连续
        /// </summary>
        private IEnumerable<bool> LastFlags(int i, int lastIndex, bool reCalc)
        {
            // With LastCount 2 and lastIndex 9, a full redraw puts bars 0 to 7 on the full layer
            // and bars 7 to 9 on the last layer. A partial redraw draws only bars 7 to 9.
            if (reCalc && i <= lastIndex - LastCount)
            {
                yield return false;
            }
            if (i >= lastIndex - LastCount)
            {
                yield return true;
            }
        }

        /// <summary>
        /// 坐标范围与上次不同时必须全部重画
        /// </summary>
        private bool CheckScale(bool reCalc, params object[] scale)
        {
            // The key also holds the sizes of the main chart and the three groups, so resizing any
            // of them forces a full redraw.
            string key = string.Join("|", scale) + "|" + MainChart.ActualWidth + "|" + MainChart.ActualHeight + "|"
                + ChartGroupA.ActualHeight + "|" + ChartGroupB.ActualHeight + "|" + ChartGroupC.ActualHeight;
            bool changed = key != lastScale;
            // lastScale is updated even when reCalc is already true, so the next call compares
            // against this redraw.
            lastScale = key;
            return reCalc || changed;
        }

        /// <summary>
        /// 指标在显示的K线中的最小最大值,没有值时为 0..1
        /// </summary>
        private static void IndexRange(List<Stock> stocks, out double min, out double max, params string[] keys)
        {
            min = double.MaxValue;
            max = double.MinValue;
            foreach (var s in stocks)
            {
                foreach (var key in keys)
                {
                    double v;
                    // NaN and infinite values are ignored. No usable value gives 0 to 1, and a
                    // single value v gives v - 1 to v + 1, so WR constant at 50 gives 49 to 51.
                    if (s.Index.TryGetValue(key, out v) && !double.IsNaN(v) && !double.IsInfinity(v))
                    {
                        min = Math.Min(min, v);
                        max = Math.Max(max, v);
                    }
                }
            }
            if (min > max)
            {
                min = 0;
                max = 1;
            }
            else if (min == max)
            {
                min -= 1;
                max += 1;
            }
        }

        /// <summary>
        /// 价格刻度的最小变动
        /// </summary>
        private double PriceStep
        {
            // Prec 2 with no tick size gives 0.01.
            get { return TickSize > 0 ? TickSize : Math.Pow(10, -Prec); }
        }

        private void MainChart_MouseLeave(object sender, MouseEventArgs e)
        {
            //离开主图时隐藏主图的价格框,回到主图时 MainChart_MouseMove 再显示
            MainChart.ShowPrice(false);
            MainChart.ShowYLine(IsShowDetail);
        }

        private void UserControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Up || e.Key == Key.Down || e.Key == Key.Left || e.Key == Key.Right)
            {
                UpdateKey(1, e.Key);
                UpdateThumb();
                // Marking the key handled in the preview stage keeps arrow keys from reaching the
                // bubbling KeyDown handlers, such as focus navigation.
                e.Handled = true;
            }
        }

        private void BOLL_Click(object sender, RoutedEventArgs e)
        {
            MA_Click(sender, e);
        }

        private void BBI_Click(object sender, RoutedEventArgs e)
        {
            MA_Click(sender, e);
        }

        private void CheckBoxGroup_Click(object sender, RoutedEventArgs e)
        {
            // Forwards with a null sender, so MA_Click receives no source control from the group
            // check boxes.
            MA_Click(null, e);
        }
    }
}
