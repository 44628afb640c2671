/*
 * Draws the secondary-indicator series for each bar. It also builds the intraday minute grid from
 * the product's trading sessions, merges live quotes into the bar dictionaries, and returns the
 * bar under a given position. UpdateTick writes each quote into DicStocks (day, week and month
 * types) or into Trend (minute and hour types), then calls NeedUpdateKLine. makeKMinute and
 * MakeKMinuteByTrend call makeListFenshi, which calls getListStockForDay once per trading day to
 * fill listFenshi. They then turn those minute slots into real or gap-filling bars in
 * listFenshiStock. DrawQuota and GetCurrentStock convert between an absolute bar index and a
 * visible slot using Seek for the current mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using IxreTo.Chart;
using IxreTo.Skin;
using Common.Util;

namespace IxreTo.AlsaRix.Controls
{
    /// <summary>
    /// ChartView.xaml 的交易逻辑
    /// </summary>
    public partial class ChartView : UserControl
    {
        /// <summary>
        /// 绘制指标曲线 
        /// MainGraph-只显示OHLC 
        /// ChartBottomGraph 显示volume
        /// </summary>
        /// <param name="stockChart"></param>
        /// <param name="item"></param>
        /// <param name="i"></param>
        /// <param name="last"></param>
        /// <param name="reCalc"></param>
        private void DrawQuota(StockChart stockChart, Stock item, int i, bool last, bool reCalc, bool diffFlag = false)
        {
            // In intraday trend mode only the volume line is drawn, and only when reCalc is set;
            // CurrentQuota is not consulted. Every other mode branches on CurrentQuota to choose
            // which named indicator values of item to plot.
            if (CurrentKLineType.enumKType == Common.Enum.EnumKType.Trend)
            {
                // In this branch i is passed as is, without subtracting Seek as the other branches
                // do.
                if (reCalc)
                {
                    //绘制成交量曲线图
                    stockChart.DrawVLine(BrushManager.TrendVolColor, item.Volume, i, last, diffFlag);
                }
            }
            else
            {
                // Each branch below maps the absolute bar index i to a visible slot by subtracting
                // Seek for the current mode; for example i = 120 with Seek = 100 draws at slot 20.
                // TryGetIndex is given a default of 0, so an indicator key missing from item plots
                // as zero rather than failing.
                if (stockChart.CurrentQuota == Common.Enum.EnumPara.VOL)
                {
                    // The volume column is only drawn when reCalc is true, while the two
                    // average-volume curves after it are drawn on every call.
                    if (reCalc == true)
                    {
                        // A bar that closes at or above its open (Close >= Open) is drawn with
                        // DrawRect in the positive color; a falling bar uses FillRect in the
                        // negative color, so the two directions differ in drawing call as well as
                        // color. The color strings are parsed on each call through ColorConverter,
                        // so a string that does not parse throws here.
                        if (item.Close >= item.Open)
                            stockChart.DrawRect(new SolidColorBrush((Color)ColorConverter.ConvertFromString(BrushManager.PositiveVolColor)), item.Volume, 0, i - Seek[CurrentKLineType.Mode], last);
                        else
                            stockChart.FillRect(new SolidColorBrush((Color)ColorConverter.ConvertFromString(BrushManager.NegativeVolColor)), item.Volume, 0, i - Seek[CurrentKLineType.Mode], last);
                    }
                    //均量曲线
                    stockChart.DrawCurvePath(BrushManager.Curve1Color, item.TryGetIndex("VOL1", 0), i - Seek[CurrentKLineType.Mode], last, 1);
                    // The second average-volume curve uses the same slot as the first so both
                    // curves stay aligned with the volume column.
                    stockChart.DrawCurvePath(BrushManager.Curve2Color, item.TryGetIndex("VOL2", 0), i - Seek[CurrentKLineType.Mode], last, 1);
                }
                else if (stockChart.CurrentQuota == Common.Enum.EnumPara.RSI)
                {
                    //RSI  - 3条曲线
                    stockChart.DrawCurvePath(BrushManager.Curve1Color, item.TryGetIndex("RSI1", 0), i - Seek[CurrentKLineType.Mode], last, 1);
                    // The three RSI series share one slot and differ only by key and curve color.
                    stockChart.DrawCurvePath(BrushManager.Curve2Color, item.TryGetIndex("RSI2", 0), i - Seek[CurrentKLineType.Mode], last, 1);
                    stockChart.DrawCurvePath(BrushManager.Curve3Color, item.TryGetIndex("RSI3", 0), i - Seek[CurrentKLineType.Mode], last, 1);
                }
                else if (stockChart.CurrentQuota == Common.Enum.EnumPara.MACD)
                {
                    //MACD - 2条曲线，1个column line
                    stockChart.DrawCurvePath(BrushManager.Curve1Color, item.TryGetIndex("DIFF", 0), i - Seek[CurrentKLineType.Mode], last, 1);
                    // The DIFF and DEA curves are drawn on every call; only the histogram column
                    // below depends on reCalc.
                    stockChart.DrawCurvePath(BrushManager.Curve2Color, item.TryGetIndex("DEA", 0), i - Seek[CurrentKLineType.Mode], last, 1);

                    // The column color depends on the sign of the MACD value: only a value
                    // strictly greater than zero gets the positive color, so zero and negative
                    // values both use the negative color.
                    if (reCalc == true)
                    {
                        // For example a MACD value of 0.35 draws a positive-colored column from 0
                        // to 0.35, and -0.2 draws a negative-colored column from 0 down to -0.2.
                        if (item.TryGetIndex("MACD", 0) > 0)
                            stockChart.DrawMacdLine(BrushManager.PositiveMACDColor, item.TryGetIndex("MACD", 0), 0, i - Seek[CurrentKLineType.Mode], last);
                        else
                            stockChart.DrawMacdLine(BrushManager.NegativeMACDColor, item.TryGetIndex("MACD", 0), 0, i - Seek[CurrentKLineType.Mode], last);
                    }
                }
                else if (stockChart.CurrentQuota == Common.Enum.EnumPara.DMI)
                {
                    // Only the last bar in Temps (i == Temps.Count - 1) rewrites the four legend
                    // text boxes, so the legend always shows the newest bar's values whatever part
                    // of the chart is visible. Each value is cast to double and shown with four
                    // decimals.
                    if (i == Temps.Count - 1)
                    {
                        // Each text box gets a fixed color string parsed on each call, independent
                        // of BrushManager.
                        this.TextBoxGroupA01.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFF"));
                        this.TextBoxGroupA01.Text = "PDI:" + ((double)item.TryGetIndex("PDI", 0)).ToString("0.0000");
                        this.TextBoxGroupA02.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#DCDC0A"));
                        this.TextBoxGroupA02.Text = "MDI:" + ((double)item.TryGetIndex("MDI", 0)).ToString("0.0000");
                        this.TextBoxGroupA03.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF00FF"));
                        this.TextBoxGroupA03.Text = "ADX:" + ((double)item.TryGetIndex("ADX", 0)).ToString("0.0000");
                        this.TextBoxGroupA04.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#00FF00"));
                        this.TextBoxGroupA04.Text = "ADXR:" + ((double)item.TryGetIndex("ADXR", 0)).ToString("0.0000");
                    }
                    //DMI - 4条曲线
                    stockChart.DrawCurvePath(BrushManager.Curve1Color, item.TryGetIndex("PDI", 0), i - Seek[CurrentKLineType.Mode], last, 1);
                    // The four DMI curves are drawn whether or not the legend was updated above.
                    stockChart.DrawCurvePath(BrushManager.Curve2Color, item.TryGetIndex("MDI", 0), i - Seek[CurrentKLineType.Mode], last, 1);
                    stockChart.DrawCurvePath(BrushManager.Curve3Color, item.TryGetIndex("ADX", 0), i - Seek[CurrentKLineType.Mode], last, 1);
                    stockChart.DrawCurvePath(BrushManager.Curve4Color, item.TryGetIndex("ADXR", 0), i - Seek[CurrentKLineType.Mode], last, 1);
                }
                else if (stockChart.CurrentQuota == Common.Enum.EnumPara.DMA)
                {
                    //DKD
                    stockChart.DrawCurvePath(BrushManager.Curve1Color, item.TryGetIndex("DDD", 0), i - Seek[CurrentKLineType.Mode], last, 1);
                    // The DMA branch plots the DDD and AMA values as two curves.
                    stockChart.DrawCurvePath(BrushManager.Curve2Color, item.TryGetIndex("AMA", 0), i - Seek[CurrentKLineType.Mode], last, 1);
                }
                else if (stockChart.CurrentQuota == Common.Enum.EnumPara.BBI)
                {
                    // BBI is drawn with a literal color string rather than one of the BrushManager
                    // curve colors.
                    stockChart.DrawCurvePath("#FFFFFF", item.TryGetIndex("BBI", 0), i - Seek[CurrentKLineType.Mode], last, 1);
                }
                else if (stockChart.CurrentQuota == Common.Enum.EnumPara.KDJ)
                {
                    //KDJ - 3条曲线
                    stockChart.DrawCurvePath(BrushManager.Curve1Color, item.TryGetIndex("K", 0), i - Seek[CurrentKLineType.Mode], last, 1);
                    // KDJ and KD read the same K and D keys; KDJ adds the J curve as a third
                    // series.
                    stockChart.DrawCurvePath(BrushManager.Curve2Color, item.TryGetIndex("D", 0), i - Seek[CurrentKLineType.Mode], last, 1);
                    stockChart.DrawCurvePath(BrushManager.Curve3Color, item.TryGetIndex("J", 0), i - Seek[CurrentKLineType.Mode], last, 1);
                }
                else if (stockChart.CurrentQuota == Common.Enum.EnumPara.KD)
                {
                    stockChart.DrawCurvePath(BrushManager.Curve1Color, item.TryGetIndex("K", 0), i - Seek[CurrentKLineType.Mode], last, 1);
                    // KD draws only the K and D curves, with the same colors KDJ uses for them.
                    stockChart.DrawCurvePath(BrushManager.Curve2Color, item.TryGetIndex("D", 0), i - Seek[CurrentKLineType.Mode], last, 1);
                }
                else if (stockChart.CurrentQuota == Common.Enum.EnumPara.BIAS)
                {
                    stockChart.DrawCurvePath(BrushManager.Curve1Color, item.TryGetIndex("BIAS1", 0), i - Seek[CurrentKLineType.Mode], last, 1);
                    stockChart.DrawCurvePath(BrushManager.Curve2Color, item.TryGetIndex("BIAS2", 0), i - Seek[CurrentKLineType.Mode], last, 1);
                    // The three BIAS series are drawn with the first three curve colors.
                    stockChart.DrawCurvePath(BrushManager.Curve3Color, item.TryGetIndex("BIAS3", 0), i - Seek[CurrentKLineType.Mode], last, 1);
                }
                else if (stockChart.CurrentQuota == Common.Enum.EnumPara.WR)
                {
                    // WR has a single curve.
                    stockChart.DrawCurvePath(BrushManager.Curve1Color, item.TryGetIndex("WR", 0), i - Seek[CurrentKLineType.Mode], last, 1);
                }
                else if (stockChart.CurrentQuota == Common.Enum.EnumPara.ATR)
                {
                    stockChart.DrawCurvePath("#FFFFFF", item.TryGetIndex("TR", 0), i - Seek[CurrentKLineType.Mode], last, 1);
                    // ATR plots both the TR and ATR values, each with a literal color string.
                    stockChart.DrawCurvePath("#DCDC0A", item.TryGetIndex("ATR", 0), i - Seek[CurrentKLineType.Mode], last, 1);
                }
                else if (stockChart.CurrentQuota == Common.Enum.EnumPara.CCI)
                {
                    // CCI has one curve in a literal color.
                    stockChart.DrawCurvePath("#FFFFFF", item.TryGetIndex("CCI", 0), i - Seek[CurrentKLineType.Mode], last, 1);
                }
                else if (stockChart.CurrentQuota == Common.Enum.EnumPara.CR)
                {
                    stockChart.DrawCurvePath(BrushManager.Curve1Color, item.TryGetIndex("CR", 0), i - Seek[CurrentKLineType.Mode], last, 1);
                    stockChart.DrawCurvePath(BrushManager.Curve2Color, item.TryGetIndex("CRMA1", 0), i - Seek[CurrentKLineType.Mode], last, 1);
                    stockChart.DrawCurvePath(BrushManager.Curve3Color, item.TryGetIndex("CRMA2", 0), i - Seek[CurrentKLineType.Mode], last, 1);
                    stockChart.DrawCurvePath(BrushManager.Curve4Color, item.TryGetIndex("CRMA3", 0), i - Seek[CurrentKLineType.Mode], last, 1);
                    // CR uses five curve colors, one for CR and one for each of its four averages.
                    stockChart.DrawCurvePath(BrushManager.Curve5Color, item.TryGetIndex("CRMA4", 0), i - Seek[CurrentKLineType.Mode], last, 1);
                }
                else if (stockChart.CurrentQuota == Common.Enum.EnumPara.PSY)
                {
                    stockChart.DrawCurvePath(BrushManager.Curve1Color, item.TryGetIndex("PSY", 0), i - Seek[CurrentKLineType.Mode], last, 1);
                    // PSY is drawn with its average as a second curve.
                    stockChart.DrawCurvePath(BrushManager.Curve2Color, item.TryGetIndex("PSYMA", 0), i - Seek[CurrentKLineType.Mode], last, 1);
                }
                else if (stockChart.CurrentQuota == Common.Enum.EnumPara.OBV)
                {
                    // OBV has one curve.
                    stockChart.DrawCurvePath(BrushManager.Curve1Color, item.TryGetIndex("OBV", 0), i - Seek[CurrentKLineType.Mode], last, 1);
                }
                else if (stockChart.CurrentQuota == Common.Enum.EnumPara.BDT)
                {
                    // BDT reads the J key that KDJ also uses, together with A2.
                    stockChart.DrawCurvePath(BrushManager.Curve1Color, item.TryGetIndex("J", 0), i - Seek[CurrentKLineType.Mode], last, 1);
                    stockChart.DrawCurvePath(BrushManager.Curve2Color, item.TryGetIndex("A2", 0), i - Seek[CurrentKLineType.Mode], last, 1);

                    // A vertical segment between A2 and J is drawn only when reCalc is set and A2
                    // is strictly positive. Its color depends on which value is higher: for A2 =
                    // 40 and J = 55 it uses BDTH1Color, and for J at or below A2 it uses
                    // BDTH2Color.
                    if (reCalc && item.TryGetIndex("A2", 0) > 0)
                    {
                        if (item.TryGetIndex("J", 0) > item.TryGetIndex("A2", 0))
                            stockChart.DrawVLine(BrushManager.BDTH1Color, item.TryGetIndex("A2", 0), item.TryGetIndex("J", 0), i - Seek[CurrentKLineType.Mode], last);
                        else
                            stockChart.DrawVLine(BrushManager.BDTH2Color, item.TryGetIndex("A2", 0), item.TryGetIndex("J", 0), i - Seek[CurrentKLineType.Mode], last);
                    }
                }
            }
        }

        /// <summary>
        /// K线图和"副图"TICK UPDATE
        /// </summary>
        public void UpdateThumb()
        {
            // Passes false to UpdateThumb on the main chart and on all three group charts, in that
            // order.
            MainChart.Canvas.UpdateThumb(false);
            ChartGroupA.Canvas.UpdateThumb(false);
            ChartGroupB.Canvas.UpdateThumb(false);
            ChartGroupC.Canvas.UpdateThumb(false);
        }

        public void CleanCircelChart()
        {
            // Forwards CleanCircelChart to the same four canvases as UpdateThumb.
            MainChart.Canvas.CleanCircelChart();
            ChartGroupA.Canvas.CleanCircelChart();
            ChartGroupB.Canvas.CleanCircelChart();
            ChartGroupC.Canvas.CleanCircelChart();
        }

        /// <summary>
        /// 生成实时K线标签
        /// </summary>
        /// <param name="needDay"></param>
        private void makeListFenshi(int needDay)
        {
            // With no Trend bars there is no reference date, so listFenshi is left exactly as it
            // was.
            if (Trend.Count == 0)
            {
                return;
            }

            // The last entry Trend enumerates is taken as the reference bar; the whole grid is
            // dated from its Date.
            var value = Trend.Last();
            Stock stock = value.Value;

            if (stock != null)
            {
                TimeSpan ts2;
                // ts2 is the reference bar's time of day; if parsing fails, ts2 stays zero.
                TimeSpan.TryParse(stock.Date.ToString("HH:mm:ss"), out ts2);
                // Without any open-time ranges, listFenshi is not rebuilt.
                List<Common.Struct.OpenTimeRange> list = curProduct.GetOpenTimeRanges();
                if (list != null && list.Count > 0)
                {
                    // The opening time comes from the first of openTime1, openTime2 and openTime3
                    // that parses as an int. If none parses, time is 0.
                    int time;
                    if (!int.TryParse(curProduct.openTime1, out time))
                    {
                        if (!int.TryParse(curProduct.openTime2, out time))
                        {
                            int.TryParse(curProduct.openTime3, out time);
                        }
                    }
                    // The Unix epoch converted to local time; adding the millisecond value below
                    // yields a local clock time. Only its hour, minute and second are used (ts1),
                    // so the date part has no effect.
                    DateTime epoch = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
                    // For the listed product codes, openTime3 replaces whichever field parsed
                    // first; if openTime3 does not parse, int.TryParse sets time to 0.
                    if (curProduct.productCode == "HSI50" || curProduct.productCode == "MHI50" || curProduct.productCode == "HSI" || curProduct.productCode == "MHI" || curProduct.productCode == "HHI" || curProduct.productCode == "MCH" || curProduct.productCode == "CUS" || curProduct.productCode == "CN" || curProduct.productCode == "UC")
                    {
                        //时间戳有问题，取3时间
                        int.TryParse(curProduct.openTime3, out time);
                    }
                    epoch = epoch.AddMilliseconds(time);
                    TimeSpan ts1 = new TimeSpan(epoch.Hour, epoch.Minute, epoch.Second);
                    // ts3 is the closing time of the last session. For the listed codes the
                    // second-to-last session's close is used, which needs at least two ranges, or
                    // ElementAt throws.
                    TimeSpan ts3 = list.ElementAt(list.Count - 1).CloseTs;
                    if (curProduct.productCode == "HSI50" || curProduct.productCode == "MHI50" || curProduct.productCode == "HSI" || curProduct.productCode == "MHI" || curProduct.productCode == "HHI" || curProduct.productCode == "MCH" || curProduct.productCode == "CUS" || curProduct.productCode == "CN" || curProduct.productCode == "UC")
                    {
                        ts3 = list.ElementAt(list.Count - 2).CloseTs;
                    }
                    DateTime startTime;
                    // An opening time later than the closing time means the trading day spans
                    // midnight. If the reference bar is at or after the open, the day started on
                    // the bar's date; otherwise it started the previous calendar day. Example:
                    // open 18:00, close 05:00, bar at 02:30 gives a start at 18:00 the day before.
                    if (ts1 > ts3)
                    {
                        //注意: 隔夜时，开始时间在前一天
                        if (ts2 >= ts1)
                        {
                            startTime = new DateTime(stock.Date.Year, stock.Date.Month, stock.Date.Day, ts1.Hours, ts1.Minutes, ts1.Seconds);
                        }
                        else
                        {
                            DateTime dateTime1 = stock.Date.AddDays(-1);
                            startTime = new DateTime(dateTime1.Year, dateTime1.Month, dateTime1.Day, ts1.Hours, ts1.Minutes, ts1.Seconds);
                            // A previous day that lands on Sunday is moved back two more days to
                            // Friday. For example, a bar at 02:30 on Monday goes to Sunday 18:00
                            // and then to Friday 18:00.
                            if (startTime.Date.DayOfWeek == DayOfWeek.Sunday)
                            {
                                startTime = startTime.AddDays(-2);
                            }
                        }
                    }
                    else
                    {
                        // When the day does not cross midnight, it starts on the bar's own date at
                        // the opening time.
                        startTime = new DateTime(stock.Date.Year, stock.Date.Month, stock.Date.Day, ts1.Hours, ts1.Minutes, ts1.Seconds);
                    }

                    // The list is rebuilt from scratch. Each day's slots are inserted at index 0,
                    // so once the loop ends the earliest day is first and the current day is last.
                    listFenshi.Clear();
                    List<Stock> stockList = getListStockForDay(4, ts1, ts3, startTime);
                    listFenshi.Insert(0, stockList);
                    // Each pass steps startTime back one trading day: Monday goes to the previous
                    // Friday (-3 days), and Tuesday through Friday go back one day; Saturday and
                    // Sunday are not moved. With needDay = 4 and a Wednesday start this adds
                    // Tuesday, Monday, Friday and Thursday, giving five day lists in total.
                    for (int i = 0; i < needDay; i++)
                    {
                        if (startTime.DayOfWeek == DayOfWeek.Monday)
                        {
                            startTime = startTime.AddDays(-3);
                        }
                        else if (startTime.DayOfWeek == DayOfWeek.Tuesday || startTime.DayOfWeek == DayOfWeek.Wednesday || startTime.DayOfWeek == DayOfWeek.Thursday || startTime.DayOfWeek == DayOfWeek.Friday)
                        {
                            startTime = startTime.AddDays(-1);
                        }

                        stockList = getListStockForDay(i, ts1, ts3, startTime);
                        listFenshi.Insert(0, stockList);
                    }
                }
            }
        }

        /// <summary>
        /// 生成单个标签列表
        /// </summary>
        /// <param name="day"></param>
        /// <param name="totalOpenTimeSpan"></param>
        /// <param name="totalCloseTimeSpan"></param>
        /// <param name="startTime"></param>
        /// <returns></returns>
        private List<Stock> getListStockForDay(int day, TimeSpan totalOpenTimeSpan, TimeSpan totalCloseTimeSpan, DateTime startTime)
        {
            // Builds one placeholder Stock per minute for every trading session, dated from
            // startTime. An empty list comes back when the product has no open-time ranges.
            bool isHKStock = false;
            List<Stock> stockList = new List<Stock>();
            DateTime openStartTime;
            DateTime openEndTime;
            List<Common.Struct.OpenTimeRange> list = curProduct.GetOpenTimeRanges();
            if (list != null && list.Count > 0)
            {
                List<Common.Struct.OpenTimeRange> newList = new List<Common.Struct.OpenTimeRange>();
                // For the listed product codes the sessions are reordered as third, first, second.
                // This needs at least three ranges, and isHKStock enables the weekend skip below.
                if (curProduct.productCode == "HSI50" || curProduct.productCode == "MHI50" || curProduct.productCode == "HSI" || curProduct.productCode == "MHI" || curProduct.productCode == "HHI" || curProduct.productCode == "MCH" || curProduct.productCode == "CUS" || curProduct.productCode == "CN" || curProduct.productCode == "UC")
                {
                    isHKStock = true;
                    newList.Add(list.ElementAt(2));
                    newList.Add(list.ElementAt(0));
                    newList.Add(list.ElementAt(1));
                }
                else
                {
                    // For every other product the ranges are used in the order GetOpenTimeRanges
                    // returns them.
                    newList = list;
                }
                for (int i = 0; newList != null && i < newList.Count; i++)
                {
                    TimeSpan totalOpenTIme = newList.ElementAt(i).OpenTs;
                    TimeSpan totalCloseTIme = newList.ElementAt(i).CloseTs;
                    openStartTime = new DateTime(startTime.Year, startTime.Month, startTime.Day, totalOpenTIme.Hours, totalOpenTIme.Minutes, totalOpenTIme.Seconds);
                    openEndTime = new DateTime(startTime.Year, startTime.Month, startTime.Day, totalCloseTIme.Hours, totalCloseTIme.Minutes, totalCloseTIme.Seconds);
                    // A session whose open time of day is later than its close crosses midnight.
                    // Its end moves to the next day, and startTime also advances a day so that
                    // later sessions fall on the next date. For the flagged codes a Saturday moves
                    // on to Monday. Example: Thursday 17:15 to 03:00 ends Friday 03:00, and the
                    // sessions after it are dated Friday.
                    if (openStartTime > openEndTime)
                    {
                        openEndTime = openEndTime.AddDays(1);
                        startTime = startTime.AddDays(1);
                        if (startTime.DayOfWeek == DayOfWeek.Saturday && isHKStock)
                        {
                            startTime = startTime.AddDays(2);
                        }
                    }
                    // Adds one slot per minute from the session open up to, but not including, the
                    // close, with at most 10000 slots per session. For example, 09:30 to 11:30
                    // yields 120 slots, from 09:30 through 11:29.
                    for (int j = 0; j < 10000; j++)
                    {
                        DateTime dateTime = openStartTime.AddMinutes(j);
                        if (dateTime >= openEndTime)
                        {
                            break;
                        }
                        // Slots carry only Date; all price and volume fields keep their defaults.
                        Stock k = new Stock();
                        k.Date = dateTime;
                        stockList.Add(k);
                    }
                }
            }

            return stockList;
        }

        /// <summary>
        /// 生成实时K线
        /// </summary>
        private void makeKMinute()
        {
            // Keys are compared as strings. For an empty Trend, Max returns null, and the Count
            // check below skips the lookup, so maxStock stays null and nothing is rebuilt.
            List<string> keyList = new List<string>(Trend.Keys);
            string max = keyList.Max();
            Stock maxStock = null;
            if (keyList != null && keyList.Count > 0)
            {
                maxStock = Trend[max];
            }
            if (maxStock != null)
            {
                // Rebuilds listFenshi with the current trading day plus four earlier ones before
                // building the bars.
                makeListFenshi(4);
                listFenshiStock.Clear();
                //按参数选择来初始化，计算历史数据
                Stock _lastStock = null;
                // Walks every slot, earliest first, and ignores slots later than the newest bar. A
                // slot with a matching Trend key adds that real bar. A gap before the first real
                // bar is skipped. A later gap becomes a flat bar at the last close, with volume
                // left at its default. Example: 09:30 closes at 10.0 and 09:31 is missing, so a
                // flat 10.0 bar dated 09:31 is added.
                for (int i = 0; i < listFenshi.Count; i++)
                {
                    List<Stock> list = listFenshi.ElementAt(i);
                    if (list != null)
                    {
                        for (int j = 0; j < list.Count; j++)
                        {
                            if (list.ElementAt(j).Date <= maxStock.Date)
                            {
                                Stock tempStock = list.ElementAt(j);
                                // A bar is only found when this key matches the string under which
                                // UpdateTick stored it in Trend.
                                String key = DateTimeUtil.ToyyyyMMddHHmm(tempStock.Date);
                                Stock foundStock;
                                if (Trend.TryGetValue(key, out foundStock))
                                {
                                    listFenshiStock.Add(foundStock);
                                    _lastStock = foundStock;
                                }
                                else
                                {
                                    if (_lastStock != null)
                                    {
                                        listFenshiStock.Add(new Stock { Date = tempStock.Date, Open = _lastStock.Close, High = _lastStock.Close, Low = _lastStock.Close, Close = _lastStock.Close });
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 生成实时K线
        /// </summary>
        private void MakeKMinuteByTrend()
        {
            // Builds the same listFenshiStock as makeKMinute; the only difference is that each
            // slot is looked up with ContainsKey plus the indexer instead of TryGetValue.
            List<string> keyList = new List<string>(Trend.Keys);
            string max = keyList.Max();
            Stock maxStock = null;
            if (keyList != null && keyList.Count > 0)
            {
                maxStock = Trend[max];
            }
            if (maxStock != null)
            {
                // Rebuilds listFenshi and clears listFenshiStock before the walk, so earlier
                // results never carry over.
                makeListFenshi(4);
                listFenshiStock.Clear();
                //按参数选择来初始化，计算历史数据
                Stock temp = null;
                for (int i = 0; i < listFenshi.Count; i++)
                {
                    List<Stock> list = listFenshi.ElementAt(i);
                    if (list != null)
                    {
                        for (int j = 0; j < list.Count; j++)
                        {
                            // Slots after the newest Trend bar are not emitted, so the series ends
                            // at the latest received minute.
                            if (list.ElementAt(j).Date <= maxStock.Date)
                            {
                                Stock tempStock = list.ElementAt(j);
                                String key = DateTimeUtil.ToyyyyMMddHHmm(tempStock.Date);
                                if (Trend.ContainsKey(key))
                                {
                                    listFenshiStock.Add(Trend[key]);
                                    temp = Trend[key];
                                }
                                else
                                {
                                    if (temp != null)
                                    {
                                        // A missing minute repeats the previous bar's close for
                                        // all four prices, keeping the line flat across the gap.
                                        listFenshiStock.Add(new Stock { Date = tempStock.Date, Open = temp.Close, High = temp.Close, Low = temp.Close, Close = temp.Close });
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 更新TICK
        /// </summary>
        /// <param name="quote"></param>
        public int UpdateTick(Entity.Quote quote)
        {
            // Returns 1 only when a new bar was added to DicStocks or Trend, and 0 otherwise,
            // including when an exception was swallowed before any bar was added.
            int dataChange = 0;
            // A null quote, or one whose DeltaVolume is zero or negative, changes no bar; only
            // NeedUpdateKLine runs.
            if (quote == null || quote.DeltaVolume <= 0  )
            {
                NeedUpdateKLine();
                return dataChange;
            }

            Stock nowStock = null;
            try
            {
                String key;
                // Day, week and month types all key by the calendar date of kLineTime. An existing
                // bar is overwritten with the quote's open, last, highest and lowest prices and
                // its volume, not extended tick by tick.
                if (CurrentKLineType.enumKType == Common.Enum.EnumKType.D1 || CurrentKLineType.enumKType == Common.Enum.EnumKType.W1 || CurrentKLineType.enumKType == Common.Enum.EnumKType.MM1)
                {
                    key = quote.kLineTime.ToString("yyyy-MM-dd");
                    
                    if (DicStocks.ContainsKey(key))
                    {
                        DicStocks[key].Open = quote.OpenPrice;
                        DicStocks[key].Close = quote.LastPrice;
                        DicStocks[key].High = quote.HighestPrice;
                        DicStocks[key].Low = quote.LowestPrice;
                        DicStocks[key].Volume = quote.Volume;
                    }
                    else
                    {
                        // A new daily bar takes its date from kLineTime with the seconds removed.
                        nowStock = new Stock
                        {
                            Date = quote.kLineTime.AddSeconds(-quote.kLineTime.Second),
                            Open = quote.OpenPrice,
                            Close = quote.LastPrice,
                            High = quote.HighestPrice,
                            Low = quote.LowestPrice,
                            Volume = quote.Volume
                        };
                        DicStocks[key] = nowStock;
                        dataChange = 1;
                    }

                }
                else
                {
                    // Minute types floor UpdateTime to the period and change the quote itself, so
                    // callers see the rounded time. Example: M5 with Period 5 at 10:37 subtracts
                    // 37 % 5 = 2 minutes, giving key "yyyy-MM-dd 10:35".
                    switch (CurrentKLineType.enumKType)
                    {
                        case Common.Enum.EnumKType.Trend:
                            // Trend mode keys by the unrounded minute and leaves UpdateTime
                            // untouched.
                            key = quote.UpdateTime.ToString("yyyy-MM-dd HH:mm");
                            break;
                        case Common.Enum.EnumKType.M1:
                            quote.UpdateTime = quote.UpdateTime.AddMinutes(-(quote.UpdateTime.Minute % CurrentKLineType.Period));
                            key = quote.UpdateTime.ToString("yyyy-MM-dd HH:mm");
                            break;
                        case Common.Enum.EnumKType.M3:
                            quote.UpdateTime = quote.UpdateTime.AddMinutes(-(quote.UpdateTime.Minute % CurrentKLineType.Period));
                            key = quote.UpdateTime.ToString("yyyy-MM-dd HH:mm");
                            break;
                        case Common.Enum.EnumKType.M5:
                            quote.UpdateTime = quote.UpdateTime.AddMinutes(-(quote.UpdateTime.Minute % CurrentKLineType.Period));
                            key = quote.UpdateTime.ToString("yyyy-MM-dd HH:mm");
                            break;
                        case Common.Enum.EnumKType.M10:
                            quote.UpdateTime = quote.UpdateTime.AddMinutes(-(quote.UpdateTime.Minute % CurrentKLineType.Period));
                            key = quote.UpdateTime.ToString("yyyy-MM-dd HH:mm");
                            break;
                        case Common.Enum.EnumKType.M15:
                            quote.UpdateTime = quote.UpdateTime.AddMinutes(-(quote.UpdateTime.Minute % CurrentKLineType.Period));
                            key = quote.UpdateTime.ToString("yyyy-MM-dd HH:mm");
                            break;
                        case Common.Enum.EnumKType.M30:
                            quote.UpdateTime = quote.UpdateTime.AddMinutes(-(quote.UpdateTime.Minute % CurrentKLineType.Period));
                            key = quote.UpdateTime.ToString("yyyy-MM-dd HH:mm");
                            break;
                        // Hour types use Period / 60 as a step in hours and floor the hour to a
                        // multiple of it. The key uses ":00", and UpdateTime ends on the whole
                        // hour. Example: M120 with Period 120 at 15:42 steps by 2 hours, gives
                        // 14:42 and key "… 14:00", and UpdateTime becomes 14:00.
                        case Common.Enum.EnumKType.M60:
                            quote.UpdateTime = quote.UpdateTime.AddHours(-(quote.UpdateTime.Hour % (CurrentKLineType.Period/60)));
                            key = quote.UpdateTime.ToString("yyyy-MM-dd HH:00");
                            quote.UpdateTime=quote.UpdateTime.AddHours(-(quote.UpdateTime.Hour % (CurrentKLineType.Period / 60)));
                            quote.UpdateTime = quote.UpdateTime.AddMinutes(-quote.UpdateTime.Minute);
                            break;
                        case Common.Enum.EnumKType.M120:
                            quote.UpdateTime = quote.UpdateTime.AddHours(-(quote.UpdateTime.Hour % (CurrentKLineType.Period/60)));
                            key = quote.UpdateTime.ToString("yyyy-MM-dd HH:00");
                            quote.UpdateTime = quote.UpdateTime.AddHours(-(quote.UpdateTime.Hour % (CurrentKLineType.Period / 60)));
                            quote.UpdateTime = quote.UpdateTime.AddMinutes(-quote.UpdateTime.Minute);
                            break;
                        case Common.Enum.EnumKType.M240:
                            quote.UpdateTime = quote.UpdateTime.AddHours(-(quote.UpdateTime.Hour % (CurrentKLineType.Period/60)));
                            key = quote.UpdateTime.ToString("yyyy-MM-dd HH:00");
                            quote.UpdateTime = quote.UpdateTime.AddHours(-(quote.UpdateTime.Hour % (CurrentKLineType.Period / 60)));
                            quote.UpdateTime = quote.UpdateTime.AddMinutes(-quote.UpdateTime.Minute);
                            break;
                        default:
                            key = quote.UpdateTime.ToString("yyyy-MM-dd HH:mm");
                            break;
                    }

                    // An existing bar keeps its Open, takes the last price as Close, and extends
                    // High or Low. Its Volume is the cumulative quote volume minus the TodayVolume
                    // of the second-to-last Trend entry. Example: that TodayVolume is 5,000 and
                    // quote.Volume is 5,300, so Volume is 300.
                    if (Trend.ContainsKey(key))
                    {
                        int previousVolume = 0;
                        if (Trend.Count > 1)
                        {
                            previousVolume = Trend.ElementAt(Trend.Count - 2).Value.TodayVolume;
                        }
                        Trend[key].Close = quote.LastPrice;
                        if (quote.LastPrice > Trend[key].High)
                        {
                            Trend[key].High = quote.LastPrice;
                        }
                        if (quote.LastPrice < Trend[key].Low)
                        {
                            Trend[key].Low = (Double)quote.LastPrice;
                        }
                        Trend[key].Volume = quote.Volume - previousVolume;
                        
                        // Any failure converting AvgPrice is ignored, and the bar keeps its
                        // earlier average price.
                        try
                        {
                            Trend[key].AvgPrice = (double)quote.AvgPrice;
                        }
                        catch
                        {

                        }
                        // TodayVolume stores the cumulative day volume so the next bar can
                        // subtract it.
                        Trend[key].TodayVolume = quote.Volume;
                        nowStock = Trend[key];
                    }
                    else
                    {
                        // While Trend is empty, the first five quotes for an unseen key are
                        // dropped and 0 is returned. The sixth passes and count resets. Any new
                        // key seen while Trend has bars also resets count.
                        if (count < 5 && Trend.Count == 0)
                        {
                            count++;
                            return 0;
                        }
                        else
                        {
                            count = 0;
                        }
                        
                        // A new bar's volume is the cumulative quote volume minus the last entry's
                        // TodayVolume, or the full cumulative volume when Trend is empty. Its four
                        // prices all start at the last price.
                        int lastVlume = 0;
                        if (Trend.Count > 0)
                        {
                            lastVlume = Trend.ElementAt(Trend.Count - 1).Value.TodayVolume;
                        }
                        nowStock = new Stock
                        {
                            Open = quote.LastPrice,
                            Close = quote.LastPrice,
                            High = quote.LastPrice,
                            Low = quote.LastPrice,
                            Volume = quote.Volume-lastVlume,
                            TodayVolume = quote.Volume,
                            Date = quote.UpdateTime.AddSeconds(-quote.UpdateTime.Second)
                        };
                        try
                        {
                            nowStock.AvgPrice = (Double)quote.AvgPrice;
                        }
                        catch
                        {

                        }
                        
                        // Adding a key is the only path in this branch that reports a change and
                        // sets UpdateThumbFlag.
                        Trend[key] = nowStock;
                        dataChange=1;
                        UpdateThumbFlag = true;
                    }
                }
                
                // NeedUpdateKLine runs after both branches. An exception anywhere in the block
                // skips it silently, and dataChange is returned as it stood.
                NeedUpdateKLine();
            }
            catch
            {
            }

            return dataChange;
        }

        /// <summary>
        /// 外部需使用的被选中的单条数据
        /// </summary>
        public Stock GetCurrentStock(int now)
        {
            // In Tick mode, now indexes LightningArray directly; a negative value falls through to
            // null.
            if (CurrentKLineType.enumKType == Common.Enum.EnumKType.Tick)
            {
                if (now > -1)
                {
                    return LightningArray[now];
                }
            }
            else if (CurrentKLineType.enumKType == Common.Enum.EnumKType.Trend)
            {
                // In Trend mode, now is a minute offset from _startTime. For example now = 45 with
                // _startTime at 09:30 looks up the 10:15 bar, and a missing minute returns null.
                String key = DateTimeUtil.ToyyyyMMddHHmm(_startTime.AddMinutes(now));
                if (Trend.ContainsKey(key))
                {
                    return Trend[key];
                }
            }
            else
            {
                try
                {
                    // For other types, now is a visible slot and adding Seek gives the Temps
                    // index, reversing the subtraction in DrawQuota. An index outside Temps, or an
                    // exception, returns null.
                    if (now + Seek[CurrentKLineType.Mode] >= 0 && now + Seek[CurrentKLineType.Mode] < Temps.Count)
                    {
                        return Temps[now + Seek[CurrentKLineType.Mode]];
                    }
                }
                catch
                {
                    return null;
                }
            }
            return null;
        }
    }
}
