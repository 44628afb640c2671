/*
 * Builds the bar list Temps for the current chart period, then fills each bar's Index dictionary
 * with change fields and with the indicators that the three chart groups or the main chart
 * currently show. Calculate first resets the indicator extremes unless onlyLast is set. It then
 * rebuilds or updates Temps from DicStocks or Trend according to the period kind, hands the fixed
 * minute periods to CalMinKByTrend, and may move Seek for the current mode. Last, it walks the
 * bars in ascending order through the Calc helpers. Calc888 and CalcDMI read values stored on the
 * previous bar, and CalcMACD carries running averages in the shared fields EMA12, EMA26 and DEA,
 * so the bars must be visited in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxreTo.AlsaRix.Core;
using Common.Util;
using Common.Enum;

namespace IxreTo.AlsaRix.Controls
{
    public partial class ChartView
    {
        /// <summary>
        /// 计算所有技术指标
        /// </summary>
        public void Calculate(bool isNeed, bool onlyLast=false)
        {
            // With onlyLast the existing extremes are kept. Otherwise each Min starts at
            // Double.MaxValue and each Max at Double.MinValue, so the first real value compared
            // against them replaces them.
            if (!onlyLast)
            {
                MACDMin = Double.MaxValue; MACDMax = Double.MinValue;
                KDJMin = Double.MaxValue; KDJMax = Double.MinValue;
                BIASMin = Double.MaxValue; BIASMax = Double.MinValue;
                WRMin = Double.MaxValue; WRMax = Double.MinValue;
                ATRMin = Double.MaxValue; ATRMax = Double.MinValue;
                CCIMin = Double.MaxValue; CCIMax = Double.MinValue;
                CRMin = Double.MaxValue; CRMax = Double.MinValue;
                PSYMin = Double.MaxValue; PSYMax = Double.MinValue;
                OBVMin = Double.MaxValue; OBVMax = Double.MinValue;
                DMAMax = Double.MinValue;
                BOLLMin = Double.MaxValue; BOLLMax = Double.MinValue;
            }

            // The size before the rebuild is compared with the size after the switch to detect the
            // case where exactly one new bar was appended.
            int countBefore = Temps.Count;

            switch (CurrentKLineType.enumKType)
            {
                case EnumKType.D1:
                    // Daily bars are the DicStocks values in enumeration order, and each bar's
                    // change is taken against the element before it in that order.
                    Temps.Clear();
                    Temps.AddRange(DicStocks.Values);

                    for (int i = 0; i < Temps.Count; i++)
                    {
                        // The first bar has no predecessor and gets no LastClosePrice, RiseFall or
                        // RiseFallRate. For example, a previous close of 10 and a close of 10.5
                        // give RiseFall 0.5 and RiseFallRate 5.
                        if (i > 0)
                        {
                            Stock cur = Temps[i];
                            Stock pre = Temps[i - 1];
                            if (cur != null && pre != null)
                            {
                                cur.Index["LastClosePrice"] = pre.Close;
                                cur.Index["RiseFall"] = cur.Close - pre.Close;
                                cur.Index["RiseFallRate"] = (cur.Close - pre.Close) * 100 / pre.Close;
                            }
                        }
                    }
                    break;
                case EnumKType.W1:
                    Temps.Clear();
                    // weekTemp merges consecutive days until getWeek returns a different value. A
                    // weekNo of 0 means no day has been merged yet, so the first day never closes
                    // a bar.
                    Stock weekTemp = new Stock();
                    int weekNo = 0;
                    foreach (var stock in DicStocks.Values)
                    {
                        var sd = getWeek(stock.Date);
                        // When the week value changes, the finished week gets its change fields
                        // against the last stored bar and is appended. A fresh Stock then starts
                        // collecting the current day.
                        if (weekNo > 0 && weekNo != sd) 
                        {
                            if (Temps.Count > 0)
                            {
                                weekTemp.Index["LastClosePrice"] = Temps.Last().Close;
                                weekTemp.Index["RiseFall"] = weekTemp.Close - Temps.Last().Close;
                                weekTemp.Index["RiseFallRate"] = (weekTemp.Close - Temps.Last().Close) * 100 / Temps.Last().Close;
                            }
                            Temps.Add(weekTemp);
                            weekTemp = new Stock();
                        }
                        weekNo = sd;
                        // A default Date and an Open of 0 both mean unset, so the first merged day
                        // supplies Date and Open. If a day has Open 0, the next day's Open fills
                        // it instead.
                        if (weekTemp.Date == default(DateTime))
                            weekTemp.Date = stock.Date;
                        if (weekTemp.Open == 0)
                            weekTemp.Open = stock.Open;
                        weekTemp.Close = stock.Close;
                        weekTemp.High = weekTemp.High < stock.High ? stock.High : weekTemp.High;
                        // A Low of 0 also means unset. For lows of 9.8, 9.5 and 9.7 the merged Low
                        // goes 9.8, 9.5, 9.5. High keeps the largest value and Volume is summed.
                        weekTemp.Low = weekTemp.Low == 0 ? stock.Low : (weekTemp.Low > stock.Low ? stock.Low : weekTemp.Low);
                        weekTemp.Volume += stock.Volume;
                    }
                    //执行结束，以本周数据收尾
                    if (weekTemp.Open > 0.0)
                    {
                        // After the loop, the last and possibly incomplete week is still held in
                        // weekTemp. The Open > 0 check before this block appends it only if a day
                        // was merged, so an empty DicStocks adds no bar.
                        if (Temps.Count > 0)
                        {
                            weekTemp.Index["LastClosePrice"] = Temps.Last().Close;
                            weekTemp.Index["RiseFall"] = weekTemp.Close - Temps.Last().Close;
                            weekTemp.Index["RiseFallRate"] = (weekTemp.Close - Temps.Last().Close) * 100 / Temps.Last().Close;
                        }
                        Temps.Add(weekTemp);
                    }
                    break;
                case EnumKType.MM1:
                    Temps.Clear();
                    Stock monthTemp = new Stock();
                    int monthNo = 0;//临界月份
                    foreach (Stock stock in DicStocks.Values)
                    {
                        // Only the Month number is compared and the year is not, so any change of
                        // calendar month, including December to January, closes the current bar.
                        if (monthNo > 0 && stock.Date.Month != monthNo)
                        {
                            if (Temps.Count > 0)
                            {
                                monthTemp.Index["LastClosePrice"] = Temps.Last().Close;
                                monthTemp.Index["RiseFall"] = monthTemp.Close - Temps.Last().Close;
                                monthTemp.Index["RiseFallRate"] = (monthTemp.Close - Temps.Last().Close) * 100 / Temps.Last().Close;
                            }
                            Temps.Add(monthTemp);
                            monthTemp = new Stock();
                        }

                        monthNo = stock.Date.Month;
                        if (monthTemp.Date == default(DateTime))
                            monthTemp.Date = stock.Date;
                        if (monthTemp.Open == 0)
                            monthTemp.Open = stock.Open;
                        monthTemp.Close = stock.Close;
                        monthTemp.High = monthTemp.High < stock.High ? stock.High : monthTemp.High;
                        monthTemp.Low = monthTemp.Low == 0 ? stock.Low : (monthTemp.Low > stock.Low ? stock.Low : monthTemp.Low);
                        monthTemp.Volume += stock.Volume;
                    }
                    //执行结束，以本月数据收尾
                    if (monthTemp.Open > 0)
                    {
                        if (Temps.Count > 0)
                        {
                            monthTemp.Index["LastClosePrice"] = Temps.Last().Close;
                            monthTemp.Index["RiseFall"] = monthTemp.Close - Temps.Last().Close;
                            monthTemp.Index["RiseFallRate"] = (monthTemp.Close - Temps.Last().Close) * 100 / Temps.Last().Close;
                        }
                        Temps.Add(monthTemp);
                    }
                    break;
                case EnumKType.MD:
                    Temps.Clear();
                    Stock customTemp = new Stock();
                    int count = 0;
                    foreach (Stock stock in DicStocks.Values)
                    {
                        // count is the number of records merged so far. A bar closes before the
                        // record at count AnyDay, 2·AnyDay and so on. With AnyDay 3 and 7 records,
                        // the bars hold 3, 3 and 1 records. AnyDay must be non-zero, because an
                        // int modulo by 0 throws once count passes 0.
                        if (count > 0 && count % AnyDay == 0)
                        {
                            if (Temps.Count > 0)
                            {
                                customTemp.Index["LastClosePrice"] = Temps.Last().Close;
                                customTemp.Index["RiseFall"] = customTemp.Close - Temps.Last().Close;
                                customTemp.Index["RiseFallRate"] = (customTemp.Close - Temps.Last().Close) * 100 / Temps.Last().Close;
                            }
                            Temps.Add(customTemp);
                            customTemp = new Stock();
                        }

                        // EndDate is overwritten for every merged record, so it ends at the last
                        // record's date while Date keeps the first record's date.
                        customTemp.EndDate = stock.Date; //取得截至日期。
                        if (customTemp.Date == default(DateTime))
                            customTemp.Date = stock.Date;
                        if (customTemp.Open == 0)
                            customTemp.Open = stock.Open;
                        customTemp.Close = stock.Close;
                        customTemp.High = customTemp.High < stock.High ? stock.High : customTemp.High;
                        customTemp.Low = customTemp.Low == 0 ? stock.Low : (customTemp.Low > stock.Low ? stock.Low : customTemp.Low);
                        customTemp.Volume += stock.Volume;
                        count++;
                    }
                    //执行结束，以本定义的周期数据收尾
                    if (customTemp.Open > 0)
                    {
                        if (Temps.Count > 0)
                        {
                            customTemp.Index["LastClosePrice"] = Temps.Last().Close;
                            customTemp.Index["RiseFall"] = customTemp.Close - Temps.Last().Close;
                            customTemp.Index["RiseFallRate"] = (customTemp.Close - Temps.Last().Close) * 100 / Temps.Last().Close;
                        }
                        Temps.Add(customTemp);
                    }
                    break;
                case EnumKType.MN:
                case EnumKType.Trend://1分钟保存的每个数据都是分时数据
                    // MN and Trend share this branch. AnyMoment is truncated to int, and when the
                    // result is 0 Temps is left unchanged here.
                    int truncateMoment = (int)AnyMoment;
                    if (truncateMoment != 0)//自定义分时
                    {
                        // When isNeed is true, every custom minute bar is rebuilt from Trend,
                        // grouping each truncateMoment consecutive entries the same way the MD
                        // branch groups days.
                        if(isNeed)
                        { 
                            Temps.Clear();
                            Stock cusMinuteTemp = new Stock();
                            int cusMinuteTempCount = 0;//计数
                            foreach (Stock stock in Trend.Values)
                            {
                                if (cusMinuteTempCount > 0 && cusMinuteTempCount % truncateMoment == 0)
                                {
                                    if (Temps.Count > 0)//设置涨跌
                                    { 
                                        cusMinuteTemp.Index["LastClosePrice"] = Temps.Last().Close;
                                        cusMinuteTemp.Index["RiseFall"] = cusMinuteTemp.Close - Temps.Last().Close;
                                        cusMinuteTemp.Index["RiseFallRate"] = (cusMinuteTemp.Close - Temps.Last().Close) * 100 / Temps.Last().Close;
                                    }
                                    Temps.Add(cusMinuteTemp);
                                    cusMinuteTemp = new Stock();
                                }

                                cusMinuteTemp.EndDate = stock.Date; //取得截至日期。
                                if (cusMinuteTemp.Date == default(DateTime))
                                    cusMinuteTemp.Date = stock.Date;
                                if (cusMinuteTemp.Open == 0)
                                    cusMinuteTemp.Open = stock.Open;
                                cusMinuteTemp.Close = stock.Close;
                                cusMinuteTemp.High = cusMinuteTemp.High < stock.High ? stock.High : cusMinuteTemp.High;
                                cusMinuteTemp.Low = cusMinuteTemp.Low == 0 ? stock.Low : (cusMinuteTemp.Low > stock.Low ? stock.Low : cusMinuteTemp.Low);
                                cusMinuteTemp.Volume += stock.Volume;
                                cusMinuteTempCount++;
                            }

                            if (cusMinuteTemp.Open > 0)
                            {
                                if (Temps.Count > 0)//设置涨跌
                                { 
                                    cusMinuteTemp.Index["LastClosePrice"] = Temps.Last().Close;
                                    cusMinuteTemp.Index["RiseFall"] = cusMinuteTemp.Close - Temps.Last().Close;
                                    cusMinuteTemp.Index["RiseFallRate"] = (cusMinuteTemp.Close - Temps.Last().Close) * 100 / Temps.Last().Close;
                                }
                                Temps.Add(cusMinuteTemp);
                            }
                        }
                        else
                        {
                            // Without isNeed, only the last bar is refreshed from the newest Trend
                            // entry. This needs at least two bars in Temps and a non-empty Trend.
                            Stock temp = Temps.Last();
                            Stock realCloseStockMinute = Trend.Last().Value;
                            Stock realPreClose = Temps[Temps.Count - 2];
                            //临时计算最后一分K, 以实际分时线最后一个时间为计算基准
                            temp.Index["LastClosePrice"] = realPreClose.Close;
                            // The change fields of the last bar are measured from the close of the
                            // bar before it to the newest minute's close.
                            temp.Index["RiseFall"] = realCloseStockMinute.Close - realPreClose.Close;
                            temp.Index["RiseFallRate"] = (realCloseStockMinute.Close - realPreClose.Close) * 100 / realPreClose.Close;
                            if (temp.Open == 0)
                                temp.Open = realCloseStockMinute.Open;
                            temp.Close = realCloseStockMinute.Close;
                            temp.High = temp.High < realCloseStockMinute.High ? realCloseStockMinute.High : temp.High;
                            // High and Low are widened with the newest minute's values, without
                            // the zero-as-unset check that the rebuild uses for Low.
                            temp.Low = temp.Low < realCloseStockMinute.Low ? temp.Low : realCloseStockMinute.Low;
                            //重置量
                            int truncateCountLastIndex = Trend.Count;
                            // Volume is recomputed instead of added, so repeated calls give the
                            // same sum. The last bar covers the trailing Trend.Count %
                            // truncateMoment entries, or a full truncateMoment when the remainder
                            // is 0. With 47 entries and a period of 5 it sums entries 45 and 46.
                            // With 50 entries it sums entries 45 to 49.
                            int truncateCountMod = truncateCountLastIndex % truncateMoment;
                            if (truncateCountMod == 0)
                                truncateCountMod = truncateMoment;
                            temp.Volume = Trend.Values.ToList().GetRange(truncateCountLastIndex - truncateCountMod, truncateCountMod).Sum(s => s.Volume);
                        }
                    }
                    break;
                case EnumKType.M1:
                    // Each fixed minute period passes its length in minutes and isNeed on to
                    // CalMinKByTrend.
                    CalMinKByTrend(1, isNeed);
                    break;
                case EnumKType.M3:
                    CalMinKByTrend(3, isNeed);
                    break;
                case EnumKType.M5:
                    CalMinKByTrend(5, isNeed);
                    break;
                case EnumKType.M10:
                    CalMinKByTrend(10, isNeed);
                    break;
                case EnumKType.M15:
                    CalMinKByTrend(15, isNeed);
                    break;
                case EnumKType.M30:
                    CalMinKByTrend(30, isNeed);
                    break;
                case EnumKType.M60:
                    CalMinKByTrend(60, isNeed);
                    break;
                case EnumKType.M120:
                    CalMinKByTrend(120, isNeed);
                    break;
                case EnumKType.M240:
                    CalMinKByTrend(240, isNeed);
                    break;
                default:
                    break;
            }
            // If the period kind is not the enum's default, exactly one bar was added, and the
            // Range-bar window starting at Seek ended at the old last bar, isNeed is forced so the
            // window follows the new bar. For example, with 200 bars, Range 100 and Seek 100, a
            // new bar makes 201 bars and Seek becomes 101. isNeed is a parameter, so this only
            // affects Seek.
            int diff = Temps.Count - countBefore;
            if (CurrentKLineType.enumKType != default(EnumKType) && diff == 1 && Seek[CurrentKLineType.Mode] + Range == countBefore)
            {
                isNeed = true;
            }
            if (isNeed)
                Seek[CurrentKLineType.Mode] = Temps.Count - Range;
            //取小范围集合计算
            int triLow = (Temps.Count - Range) > 0 ? (Temps.Count - Range) : 0;
            //重置触发计算起始索引
            int resetStart = 0;
            // triLow, the first index of the last Range bars (clamped at 0), is handed to the
            // helpers. 250 bars with Range 100 give 150, and 80 bars give 0. An empty list stops
            // here, after Seek has already been set.
            if (Temps.Count() == 0) return;
            // MACD always runs over every bar from index 0, even with onlyLast, because EMA12,
            // EMA26 and DEA are running state that bar 0 reseeds.
            if (ChartGroupA.CurrentQuota == EnumPara.MACD || ChartGroupB.CurrentQuota == EnumPara.MACD || ChartGroupC.CurrentQuota == EnumPara.MACD)
            {
                resetStart = Math.Max(GlobalCache.MACD_Short, GlobalCache.MACD_Long);
                resetStart = Math.Max(GlobalCache.MACD_M, resetStart);
                // resetStart takes the largest MACD period p and becomes Range + p only when
                // Temps.Count - p - Range is positive. With periods 12, 26 and 9, 300 bars and
                // Range 100, it is 126. Otherwise it is 0.
                resetStart = Temps.Count - resetStart - Range > 0 ? Range + resetStart : 0;
                for (int i = 0; i < Temps.Count; i++)
                    CalcMACD(i, triLow, i == resetStart);
            }
            // With onlyLast only the last bar is recomputed, and helpers that read earlier bars
            // rely on values stored by earlier calls.
            resetStart = onlyLast ? Temps.Count - 1 : 0;
            for (int i = resetStart; i < Temps.Count; i++)
            {
                // An exception in any helper skips the remaining indicators for that bar only. The
                // index and bar count are written to the console, and the loop moves on to the
                // next bar.
                try
                {
                    Stock stockCur = Temps[i];
                    Stock stockPre = i > 0 ? Temps[i - 1] : null;
                    
                    // Calc888 runs for each visited bar when X888Flag is set, regardless of which
                    // quota the chart groups show.
                    if(X888Flag)
                        Calc888(i);

                    if (ChartGroupA.CurrentQuota == EnumPara.ATR || ChartGroupB.CurrentQuota == EnumPara.ATR || ChartGroupC.CurrentQuota == EnumPara.ATR)
                        CalcATR(i, triLow);

                    if (ChartGroupA.CurrentQuota == EnumPara.BDT || ChartGroupB.CurrentQuota == EnumPara.BDT || ChartGroupC.CurrentQuota == EnumPara.BDT)
                        CalcBDT(i,triLow);

                    // BBI depends on the main chart setting, not on the three groups, and bar 0 is
                    // skipped.
                    if (AppGlobal.MainChartPara == EnumPara.BBI && i > 0)
                        CalcBBI(i);

                    if (ChartGroupA.CurrentQuota == EnumPara.BIAS || ChartGroupB.CurrentQuota == EnumPara.BIAS || ChartGroupC.CurrentQuota == EnumPara.BIAS)
                        CalcBIAS(i, triLow);

                    if (ChartGroupA.CurrentQuota == EnumPara.CCI || ChartGroupB.CurrentQuota == EnumPara.CCI || ChartGroupC.CurrentQuota == EnumPara.CCI)
                        CalcCCI(i, triLow);

                    if (ChartGroupA.CurrentQuota == EnumPara.CR || ChartGroupB.CurrentQuota == EnumPara.CR || ChartGroupC.CurrentQuota == EnumPara.CR)
                        CalcCR(i, triLow);

                    // DMA and DMI both skip bar 0, and CalcDMI reads the previous bar
                    // unconditionally.
                    if(ChartGroupA.CurrentQuota == EnumPara.DMA ||  ChartGroupB.CurrentQuota == EnumPara.DMA || ChartGroupC.CurrentQuota == EnumPara.DMA)
                        if (i > 0)
                            CalcDMA(i, triLow);

                    if (ChartGroupA.CurrentQuota == EnumPara.DMI || ChartGroupB.CurrentQuota == EnumPara.DMI || ChartGroupC.CurrentQuota == EnumPara.DMI)
                        if (i > 0)
                            CalcDMI(i);

                    if (AppGlobal.MainChartPara == EnumPara.MA)
                    {
                        // The keys MA5 to MA60 are fixed, but their window lengths come from
                        // GlobalCache.MA1 to MA5. Each average covers the window ending at i and
                        // is written only once i reaches the window length minus 1. With MA1 at 5,
                        // bar 4 averages the closes of bars 0 to 4.
                        if (i >= GlobalCache.MA1 - 1)
                            stockCur.Index["MA5"] = Temps.GetRange(i - GlobalCache.MA1 + 1, GlobalCache.MA1).Average(m => m.Close);
                        if (i >= GlobalCache.MA2 - 1)
                            stockCur.Index["MA10"] = Temps.GetRange(i - GlobalCache.MA2 + 1, GlobalCache.MA2).Average(m => m.Close);
                        if (i >= GlobalCache.MA3 - 1)
                            stockCur.Index["MA20"] = Temps.GetRange(i - GlobalCache.MA3 + 1, GlobalCache.MA3).Average(m => m.Close);
                        if (i >= GlobalCache.MA4 - 1)
                            stockCur.Index["MA30"] = Temps.GetRange(i - GlobalCache.MA4 + 1, GlobalCache.MA4).Average(m => m.Close);
                        if (i >= GlobalCache.MA5 - 1)
                            stockCur.Index["MA60"] = Temps.GetRange(i - GlobalCache.MA5 + 1, GlobalCache.MA5).Average(m => m.Close);
                    }
                    if (ChartGroupA.CurrentQuota == EnumPara.KDJ || ChartGroupB.CurrentQuota == EnumPara.KDJ || ChartGroupC.CurrentQuota == EnumPara.KDJ
                    || ChartGroupA.CurrentQuota == EnumPara.KD || ChartGroupB.CurrentQuota == EnumPara.KD || ChartGroupC.CurrentQuota == EnumPara.KD)
                        CalcKDJ(i, triLow);

                    if (ChartGroupA.CurrentQuota == EnumPara.OBV || ChartGroupB.CurrentQuota == EnumPara.OBV || ChartGroupC.CurrentQuota == EnumPara.OBV)
                        CalcOBV(i, triLow);

                    if (ChartGroupA.CurrentQuota == EnumPara.PSY || ChartGroupB.CurrentQuota == EnumPara.PSY || ChartGroupC.CurrentQuota == EnumPara.PSY)
                        CalcPSY(i, triLow);

                    if (ChartGroupA.CurrentQuota == EnumPara.RSI || ChartGroupB.CurrentQuota == EnumPara.RSI || ChartGroupC.CurrentQuota == EnumPara.RSI)
                        CalcRSI(i, triLow);

                    // Failures inside CalcVOL are swallowed silently here, so they neither log nor
                    // skip the indicators after VOL.
                    if (ChartGroupA.CurrentQuota == EnumPara.VOL || ChartGroupB.CurrentQuota == EnumPara.VOL || ChartGroupC.CurrentQuota == EnumPara.VOL)
                        try
                        {
                            CalcVOL(i);
                        }
                        catch
                        {
                        }

                    if (ChartGroupA.CurrentQuota == EnumPara.WR || ChartGroupB.CurrentQuota == EnumPara.WR || ChartGroupC.CurrentQuota == EnumPara.WR)
                        CalcWR(i, triLow);

                    if (AppGlobal.MainChartPara == EnumPara.BOLL)
                        if ((i >= GlobalCache.BollN - 1) && (i >= GlobalCache.BollM - 1))
                        {
                            // The middle line is the mean of the last BollN closes. md is the root
                            // mean square distance of the last BollM closes from that mean. For
                            // closes 10, 11 and 12 with N = M = 3 and BollP 2, ma is 11, md is
                            // about 0.816, and the bands are about 12.63 and 9.37.
                            double ma = Temps.GetRange(i - GlobalCache.BollN + 1, GlobalCache.BollN).Average(m => m.Close);
                            double md = Math.Sqrt(Temps.GetRange(i - GlobalCache.BollM + 1, GlobalCache.BollM).Average(m => Math.Pow(m.Close - ma, 2)));
                            stockCur.Index["BOLLUP"] = ma + GlobalCache.BollP * md;//boll 上线
                            stockCur.Index["BOLLMID"] = ma;//boll 中线
                            stockCur.Index["BOLLDOWN"] = ma - GlobalCache.BollP * md;//boll 下线
                        }
                }
                catch
                {
                    // The logged text has the form index@count, and no Index values are rolled
                    // back for the bar that failed.
                    Console.WriteLine(i.ToString() + "@" + Temps.Count().ToString());
                }
            }
        }

        #region 指标计算

        //MACD
        private void CalcMACD(int i, int start, bool firstFlag)
        {
            // Bar 0 only seeds EMA12 and EMA26 with its close and stores no Index values. Each
            // later bar advances the running averages by one step, so calls must come in ascending
            // order starting at 0.
            Stock stockCur = Temps[i];
            if (i > 0) 
            {
                // Each step blends the new close with weight 2/(n+1): (old·(n−1) + close·2)/(n+1).
                // With n = 12, old 10 and close 11.3, the result is 132.6/13 = 10.2. The field
                // names are fixed, but the periods come from GlobalCache.
                EMA12 = (EMA12 * (GlobalCache.MACD_Short - 1) + stockCur.Close * 2) / (GlobalCache.MACD_Short + 1);
                EMA26 = (EMA26 * (GlobalCache.MACD_Long - 1) + stockCur.Close * 2) / (GlobalCache.MACD_Long + 1);
                double DIF = EMA12 - EMA26;
                DEA = (DEA * (GlobalCache.MACD_M - 1) + DIF * 2) / (GlobalCache.MACD_M + 1);
                // DIF is the gap between the two averages, DEA smooths DIF over MACD_M bars, and
                // the stored MACD value is twice their difference.
                double MACD = (DIF - DEA) * 2;
                stockCur.Index["MACD"] = MACD;
                stockCur.Index["DIFF"] = DIF;
                stockCur.Index["DEA"] = DEA;
            }
            else if (i == 0)
            {
                EMA12 = stockCur.Close;
                EMA26 = stockCur.Close;
                //MACD 不计算第一天的指标，以防第一天会出现巨大的峰值，导致MAX MIN偏离。
            }
        }

        //BBI 同样不计算第一天，以免出现大的偏离。
        private void CalcBBI(int i)
        {
            // BBI is the mean of four moving averages of the close, with periods N1 to N4.
            Stock stockCur = Temps[i];
            int N1 = GlobalCache.BBI_N1;
            int N2 = GlobalCache.BBI_N2;
            int N3 = GlobalCache.BBI_N3;
            int N4 = GlobalCache.BBI_N4;
            //防止数据过小
            int max = Math.Max(N1, N2);
            int min = Math.Max(N3, N4);
            // max and min both hold larger periods, so BBI is written only when i is at least the
            // largest of the four periods minus 1. That keeps every GetRange start at 0 or above.
            // With periods 3, 6, 12 and 24 the first value appears at bar 23.
            if (i >= Math.Max(max, min) - 1)
            {
                stockCur.Index["BBI"] = ((Temps.GetRange(i-N1+1, N1).Average(m => m.Close)
                                        + Temps.GetRange(i-N2+1, N2).Average(m => m.Close)
                                        + Temps.GetRange(i-N3+1, N3).Average(m => m.Close)
                                        + Temps.GetRange(i-N4+1, N4).Average(m => m.Close)) / 4);
            }
           
        }

        //888
        private void Calc888(int i)
        {
            // Bar 0 seeds HH and RreHH with its own High, and LL and RreLL with its own Low, then
            // returns. Its HH therefore never exceeds its RreHH.
            Stock stockCur = Temps[i];
            Stock stockPre = null;
            if (i == 0)
            {
                stockCur.Index["HH"] = stockCur.High;
                stockCur.Index["RreHH"] = stockCur.High;
                stockCur.Index["LL"] = stockCur.Low;
                stockCur.Index["RreLL"] = stockCur.Low;
                return;
            }
            else if (i > 0)
            {
                stockPre = Temps[i - 1];
            }

            double HH = 0;
            // Before bar 12 the range covers all bars from 0 to i. From bar 12 on it covers the 13
            // bars ending at i, and at bar 12 both forms cover bars 0 to 12.
            if (i < 12)
            {
                HH = Temps.GetRange(0, i + 1).Max(s => s.High);
            }
            else
            {
                HH = Temps.GetRange(i - 13 + 1, 13).Max(s => s.High);
            }
            stockCur.Index["HH"] = HH;
            // RreHH copies the previous bar's HH, so Calc888 must already have run on bar i−1 in
            // this pass or an earlier one. Otherwise the dictionary lookup fails.
            stockCur.Index["RreHH"] = stockPre.Index["HH"];

            double LL = 0;
            if (i < 12)
            {
                LL = Temps.GetRange(0, i + 1).Min(s => s.Low);
            }
            else
            {
                LL = Temps.GetRange(i - 13 + 1, 13).Min(s => s.Low);
            }
            stockCur.Index["LL"] = LL;
            stockCur.Index["RreLL"] = stockPre.Index["LL"];

            // HHD counts the bars back to the most recent bar whose HH exceeded its RreHH,
            // counting the current bar. If the current bar's HH rose, HHD is 0. If no bar matches,
            // FindLastIndex returns −1 and HHD becomes i+1. LLD does the same for LL falling below
            // RreLL.
            int HHD = i - Temps.GetRange(0, i + 1).FindLastIndex(s => s.Index["HH"] > s.Index["RreHH"]);
            stockCur.Index["HH1"] = HHD;

            int LLD = i - Temps.GetRange(0, i + 1).FindLastIndex(s => s.Index["LL"] < s.Index["RreLL"]);
            stockCur.Index["LL1"] = LLD;

            // PreCross is 1 when the last new high is older than the last new low.
            double PreCross = HHD > LLD ? 1 : 0;
            stockCur.Index["PreCross"] = HHD > LLD ? 1 : 0;

            // Cross is written only on bars after bar 1 where PreCross differs from the previous
            // bar: −1 when it turns to 1, and 1 when it turns to 0. Other bars keep whatever Cross
            // value they already hold.
            if (i > 1 && PreCross != stockPre.Index["PreCross"])
            {
                if (PreCross == 1)
                {
                    stockCur.Index["Cross"] = -1;
                }
                else
                {
                    stockCur.Index["Cross"] = 1;
                }
            }

            // A is 1 when the last new high is more recent than the last new low, −1 in the
            // opposite case, and 0 when both happened on the same bar.
            double A = 0;
            if (HHD < LLD)
            {
                A = 1;
            }
            else if (HHD > LLD)
            {
                A = -1;
            }
            else if (HHD == LLD)
            {
                A = 0;
            }
            stockCur.Index["A"] = A;
        }
        //DMI
        private void CalcDMI(int i)
        {
            // Calculate calls this only for i > 0, so stockPre is set before the true range reads
            // its Close.
            Stock stockCur = Temps[i];
            Stock stockPre = null;
            if (i > 0)
                stockPre = Temps[i - 1];

            int N = GlobalCache.DMI_N;
            int M = GlobalCache.DMI_M;

            // The true range is the largest of High−Low, |High−previous Close| and |Low−previous
            // Close|. For example, High 11, Low 10 and previous Close 9 give max(1, 2, 1) = 2.
            double TempTR = Math.Max(stockCur.High - stockCur.Low, Math.Max(Math.Abs(stockCur.High - stockPre.Close), Math.Abs(stockCur.Low - stockPre.Close)));
            stockCur.Index["TempTR"] = TempTR;

            // TR sums TempTR over the last N bars. It is written only when i is above the larger
            // of N and M, so the window starts at bar 2 or later, where each bar has a TempTR. Bar
            // 0 never gets one.
            if (i > Math.Max(N, M))
                stockCur.Index["TR"] = Temps.GetRange(i - N + 1, N).Sum(s => s.Index["TempTR"]);

            // HD is the rise of the High and LD the fall of the Low. Only the larger positive move
            // counts as TempDMP or TempDMM, and equal moves give both 0.
            double HD = stockCur.High - stockPre.High;
            double LD = stockPre.Low - stockCur.Low;

            double DMP = 0;
            double TempDMP = (HD > 0) && (HD > LD) ? HD : 0;
            stockCur.Index["TempDMP"] = TempDMP;
            if (i > Math.Max(N, M))
            {
                DMP = Temps.GetRange(i - N + 1, N).Sum(s => s.Index["TempDMP"]);
                stockCur.Index["DMP"] = DMP;
            }

            double DMM = 0;
            double TempDMM = (LD > 0) && (LD > HD) ? LD : 0;
            stockCur.Index["TempDMM"] = TempDMM;
            if (i > Math.Max(N, M))
            {
                DMM = Temps.GetRange(i - N + 1, N).Sum(s => s.Index["TempDMM"]);
                stockCur.Index["DMM"] = DMM;
            }
            if (i > Math.Max(N, M))
            {
                // PDI and MDI express the N-bar directional sums as percentages of the N-bar TR.
                double PDI = DMP * 100 / stockCur.Index["TR"];
                stockCur.Index["PDI"] = PDI;
                double MDI = DMM * 100 / stockCur.Index["TR"];
                stockCur.Index["MDI"] = MDI;
            }

            // ADX averages |MDI−PDI|/(MDI+PDI)·100 over the last M bars. It waits until i exceeds
            // max(N, M)+M, so every bar in that window already has PDI and MDI.
            if (i > Math.Max(N, M) + M)
            {
                stockCur.Index["ADX"] = Temps.GetRange(i - M + 1, M).Average(s => Math.Abs(s.Index["MDI"] - s.Index["PDI"]) / (s.Index["MDI"] + s.Index["PDI"]) * 100);
                // ADXR averages the current ADX with the ADX of bar i−M+1. The larger threshold
                // guarantees that this earlier bar already had its ADX written.
                if (i > Math.Max(N, M) + M + M)
                    stockCur.Index["ADXR"] = (stockCur.Index["ADX"] + Temps[i - M + 1].Index["ADX"]) / 2;
            }
        }
        #endregion
    }
}
