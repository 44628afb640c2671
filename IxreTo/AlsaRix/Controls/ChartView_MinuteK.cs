/*
 * Builds the chart's multi-minute candlesticks in Temps, read from the instrument's white-list
 * entry and product session flags. calMinK merges per-minute bars from listFenshiStock into groups
 * of a given size, starting a fresh bar at each session boundary. CalMinKByTrend either rebuilds
 * Temps from the Trend bars in key order or refreshes only the last bar from the newest Trend
 * entry. getWeek turns a date into a week-of-year number whose week 1 is the partial week holding
 * January 1.
 */
using System;
using System.Windows;
using BLL;
using Entity;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Controls;

namespace IxreTo.AlsaRix.Controls
{
    public partial class ChartView : UserControl
    {
        //分钟线
        private void calMinK(int minute)
        {
            // Temps is rebuilt from scratch, so any earlier bars are dropped even when curQuote or
            // the white-list lookup yields nothing.
            Temps.Clear();

            if (curQuote != null)
            {
                var list = BLLFactory.Instance.InstrumentWhiteList.DataList.Where(m => m.InstrumentCode == curQuote.InstrumentCode);
                var instrument = list.FirstOrDefault();
                if (instrument != null)
                {

                    // Product session flags stay 0 when the product is not listed, so the Friday
                    // rule below never applies and each boundary is one day ahead.
                    int trade = 0, exchangeBeginTime = 0, noon = 0;

                    var ld = BLLFactory.Instance.Instrument.ProductList.Where(m => m.productCode == instrument.ProductCode);
                    if (ld.Count() > 0)
                    {
                        var firstD = ld.First();
                        exchangeBeginTime = firstD.time1T1Flag;
                        trade = firstD.time2T1Flag;
                        noon = firstD.time3T1Flag;
                    }

                    TimeSpan openTime = new TimeSpan();
                    // On a parse failure openTime is zero, so session boundaries fall at midnight.
                    TimeSpan.TryParse(instrument.ExchangeOpenTime, out openTime);
                    Stock t = new Stock();
                    int minuteIndex = 0;
                    DateTime dt = new DateTime();
                    for (int i = 0; i < listFenshiStock.Count; i++)
                    {
                        var stock = listFenshiStock.ElementAt(i);
                        if (i == 0)
                        {
                            // dt marks the next session start: the open time on the following day,
                            // or on Monday when a flagged product's Friday bar is at or after the
                            // open time.
                            dt = new DateTime(stock.Date.Year, stock.Date.Month, stock.Date.Day, openTime.Hours, openTime.Minutes, openTime.Seconds);
                            if ((exchangeBeginTime == 1
                                || trade == 2
                                || noon == 1)
                                && stock.Date.TimeOfDay >= openTime && stock.Date.DayOfWeek == DayOfWeek.Friday)
                            {
                                dt = dt.AddDays(3);
                            }
                            else dt = dt.AddDays(1);
                        }
                        // A bar closes after every `minute` source bars or when a source bar
                        // reaches dt. With minute 5 and 12 bars in one session, the bars hold 5, 5
                        // and 2 bars. minuteIndex > 0 stops an empty bar at the first step.
                        if ((minuteIndex > 0 && minuteIndex % minute == 0) || stock.Date >= dt)
                        {
                            if (Temps.Count > 0)
                            {
                                // Change and percent change are measured against the close of the
                                // bar before in Temps. The very first bar gets none of these
                                // entries.
                                t.Index["LastClosePrice"] = Temps.Last().Close;
                                t.Index["RiseFall"] = t.Close - Temps.Last().Close;
                                t.Index["RiseFallRate"] = (t.Close - Temps.Last().Close) * 100 / Temps.Last().Close;
                            }
                            Temps.Add(t);
                            t = new Stock();
                            minuteIndex = 0;
                            // After a session boundary dt moves on from this bar's own date, so
                            // days without data are skipped.
                            if (stock.Date >= dt)
                            {
                                dt = new DateTime(stock.Date.Year, stock.Date.Month, stock.Date.Day, openTime.Hours, openTime.Minutes, openTime.Seconds);
                                if ((exchangeBeginTime == 1
                                    || trade == 2 || noon == 1)
                                    && stock.Date.TimeOfDay >= openTime && stock.Date.DayOfWeek == DayOfWeek.Friday)
                                {
                                    dt = dt.AddDays(3);
                                }
                                else dt = dt.AddDays(1);
                            }
                        }
                        minuteIndex++;

                        // A default Date marks a fresh bar, so it takes the date of its first
                        // source bar.
                        if (t.Date == new DateTime()) t.Date = stock.Date;
                        t.EndDate = stock.Date.AddMinutes(1); //设置时间段的结束时间

                        if (t.Open == 0) t.Open = stock.Open;
                        t.Close = stock.Close;
                        t.High = t.High < stock.High ? stock.High : t.High;
                        // A Low of 0 counts as unset, so the first source bar's low is taken as it
                        // is.
                        t.Low = t.Low == 0.0 ? stock.Low : t.Low > stock.Low ? stock.Low : t.Low;
                        t.Volume += stock.Volume;
                    }
                    if (t.Close > 0 && Temps.Count > 0)
                    {
                        t.Index["LastClosePrice"] = Temps.Last().Close;
                        t.Index["RiseFall"] = t.Close - Temps.Last().Close;
                        t.Index["RiseFallRate"] = (t.Close - Temps.Last().Close) * 100 / Temps.Last().Close;
                    }
                    // The last, possibly partial bar is always added; with an empty
                    // listFenshiStock this adds one Stock with default fields.
                    Temps.Add(t);
                    t = new Stock();
                }
            }
        }

        /// <summary>
        /// reCalc true makes one Temps bar per Trend entry; false changes only the last Temps bar
        /// in place.
        /// </summary>
        void CalMinKByTrend(int minute, bool reCalc = false)
        {
            // Bars are read in the Trend.Keys order, and each bar's previous close is taken from
            // the key before it.
            List<string> dateList = new List<string>(Trend.Keys);
            if (reCalc)
            {
                Temps.Clear();
            }
            if (curQuote != null)
            {
                var list = BLLFactory.Instance.InstrumentWhiteList.DataList.Where(m => m.InstrumentCode == curQuote.InstrumentCode);
                var instrument = list.FirstOrDefault();
                if (instrument != null)
                {
                    Stock t = new Stock();
                    Stock last = new Stock();
                    int dateIndex = dateList.Count - 1;
                    if (reCalc)
                    {
                        for (int i = 0; i < dateList.Count(); i++)
                        {
                            t = new Stock();
                            var stock = Trend[dateList[i]];
                            if (i > 0)
                            {
                                last = Trend[dateList[i - 1]];
                                t.Index["LastClosePrice"] = last.Close;
                                t.Index["RiseFall"] = stock.Close - last.Close;
                                t.Index["RiseFallRate"] = (stock.Close - last.Close) * 100 / last.Close;
                            }
                            t.Date = stock.Date;
                            // Each rebuilt bar spans `minute` minutes from its start time.
                            t.EndDate = stock.Date.AddMinutes(minute);
                            t.Open = stock.Open;
                            t.Close = stock.Close;
                            t.High = stock.High;
                            t.Low = stock.Low;
                            t.Volume += stock.Volume;
                            Temps.Add(t);
                        }
                    }
                    else
                    {
                        // With fewer than two Trend entries no update is made, since no previous
                        // close exists.
                        if (dateIndex <= 0) return;

                        // Last() throws on an empty list, so Temps must already hold bars from an
                        // earlier reCalc pass.
                        Stock t1 = Temps.Last();
                        Stock stock = Trend[dateList[dateIndex]];
                        if (dateIndex > 0)
                        {
                            last = Trend[dateList[dateIndex - 1]];
                            t1.Index["LastClosePrice"] = last.Close;
                            t1.Index["RiseFall"] = stock.Close - last.Close;
                            t1.Index["RiseFallRate"] = (stock.Close - last.Close) * 100 / last.Close;
                        }
                        t1.Open = stock.Open;
                        t1.Close = stock.Close;
                        t1.High = stock.High;
                        t1.Low = stock.Low;
                        // Volume is replaced, not added, so repeated updates of the same bar don't
                        // count it twice.
                        t1.Volume = stock.Volume;
                    }
                }
            }
        }

        int getWeek(DateTime dt)
        {
            DateTime firstDT = Convert.ToDateTime(dt.ToString("yyyy") + "-01-01");

            TimeSpan ts = dt - firstDT;

            int firstWeek = (int)firstDT.DayOfWeek;
            // The ratio is rounded by the F0 format, so a time of day past noon counts as the next
            // day.
            int day = int.Parse(ts.TotalDays.ToString("F0"));

            // This moves day back by the length of the first partial week, which ends on the first
            // Sunday.
            if (firstWeek == 0) day--;
            else day -= 7 - firstWeek + 1;
            // Weeks change on Monday. If January 1 is a Wednesday, January 6 gives day 0 and week
            // 2, and January 1 gives day -5 and week 1.
            return (day + 7) / 7 + 1;

        }
    }
}
