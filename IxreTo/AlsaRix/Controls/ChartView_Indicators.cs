/*
 * Computes technical indicators one bar at a time over the Temps bar list, and collects live ticks
 * for the instrument currently shown. Each Calc method takes a bar index i and reads that bar's
 * prices. Several of them also read values that earlier bars already hold in their Index
 * dictionary. Each writes its results into Temps[i].Index under string keys, and bars too early
 * for a full window are left without those keys. Seeds and smoothed values read windows of earlier
 * bars or Temps[i - 1].Index, so those methods have to run for ascending i from the start of the
 * list. Quote_OnQuoteChanged appends each tick for curQuote's instrument to a fixed-size
 * LightningArray, compacts it when it is full and tracks its price range.
 */
using IxreTo.AlsaRix.Core;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Entity;

namespace IxreTo.AlsaRix.Controls
{
    public partial class ChartView : UserControl
    {
        #region 指标计算

        /// <summary>
        /// 三轨线
        /// </summary>
        /// <param name="i"></param>
        private void CalcDMA(int i, int start)
        {
            Stock stock = Temps[i];

            int short_n = GlobalCache.DMA_SHORT;
            int long_n = GlobalCache.DMA_LONG;
            int m = GlobalCache.DMA_M;

            // The first bar with full windows for both averages is max(short, long) - 1; for
            // example, periods 10 and 50 give DDD from bar 49 on.
            if (i >= Math.Max(short_n, long_n) - 1)
            {
                // Difference of the two simple moving averages of Close, each over the bars ending
                // at i, stored as DDD so that AMA can average it on later bars.
                double DMA = Temps.GetRange(i - short_n + 1, short_n).Average(s => s.Close) - Temps.GetRange(i - long_n + 1, long_n).Average(s => s.Close);
                stock.Index["DDD"] = DMA;
            }

            // AMA needs m consecutive bars that already hold DDD, so it starts m - 1 bars after
            // the first DDD. With 10, 50 and m = 10, DDD starts at bar 49 and AMA at bar 58,
            // averaging bars 49..58, which must have been computed first.
            if (i >= Math.Max(short_n, long_n) + m - 2)
            {
                double AMA = Temps.GetRange(i - m + 1, m).Average(s => s.Index["DDD"]);

                stock.Index["AMA"] = AMA;
            }
        }

        /// <summary>
        /// 计算均量线数据
        /// VOL1、VOL2
        /// </summary>
        /// <param name="i"></param>
        private void CalcVOL(int i)
        {
            Stock cruStock = Temps[i];

            Stock preStock = null;
            if (i > 0)
            {
                preStock = Temps[i - 1];
            }

            // The periods are fixed here at 10 and 20 instead of coming from GlobalCache like the
            // other indicators.
            int n = 10;
            int m = 20;

            // The first VOL1 is seeded at bar 10 as the plain mean volume of bars 0..10, eleven
            // bars in all.
            if (i == n)
            {
                cruStock.Index["VOL1"] = Temps.GetRange(0, i + 1).Average(s => s.Volume);
            }

            // From bar 11 each VOL1 blends today's volume with the previous bar's VOL1 at weight
            // 1/n: VOL1 1000 yesterday and volume 2000 today give (2000 + 9 * 1000) / 10 = 1100.
            // preStock is non-null because i >= 11, but the previous bar must already hold VOL1.
            if (i >= n + 1)
            {
                double vol = (cruStock.Volume + (n - 1) * preStock.Index["VOL1"]) / n;

                cruStock.Index["VOL1"] = vol;
            }

            // VOL2 follows the same seed-then-smooth pattern with m = 20: the mean of bars 0..20
            // at bar 20, then weight 1/20 from bar 21.
            if (i == m)
            {
                cruStock.Index["VOL2"] = Temps.GetRange(0, i + 1).Average(s => s.Volume);
            }
            if (i >= m + 1)
            {
                double vol = (cruStock.Volume + (m - 1) * preStock.Index["VOL2"]) / m;

                cruStock.Index["VOL2"] = vol;
            }
        }

        /// <summary>
        /// 相对强弱指标（RSI） 
        /// 测算买卖双方力量的均衡点，反映市场当(日、周等)的买卖强弱度
        /// 设N为选定天数，前一日收盘价为 C1，当日收盘价为 C0
        /// 若 C0 大于 C1，则 N 日内向上变化值 U=C1-C0，向下变化值为 0
        /// 若 C0 小于 C1，则 N 日内向上变化值 U=0，向下变化值为 D=C1-C0
        /// 若 C0 等于 C1，则 N 日内向上变化值 U=0，向下变化值为 0
        /// 则RSI指标为：RSI=U/(U-D)*100%
        /// 本实现缺省为日线计算。
        /// </summary>
        private void CalcRSI(int i, int start)
        {
            Stock stock = Temps[i];

            //RSI
            if (i >= GlobalCache.RS_1 - 1)
            {
                // A period RS_k first applies at bar RS_k - 1, where its RS_k - 1 close-to-close
                // changes reach back exactly to bar 0.
                double u = 0d;
                double d = 0d;
                // The loop takes RS_1 - 1 changes, from bar i against i - 1 back to bar i - RS_1 +
                // 2 against bar i - RS_1 + 1.
                for (int j = 0; j < GlobalCache.RS_1 - 1; j++)
                {
                    double temp = Temps[i - j].Close - Temps[i - j - 1].Close;
                    // Rises add to u and falls add their magnitude to d; an unchanged close goes
                    // to the else branch and adds 0.
                    if (temp > 0)
                    {
                        u += temp;
                    }
                    else
                    {
                        d += temp * (-1);
                    }
                }

                // u + d is the total movement, so the result is the share of rises in percent:
                // changes +1, -2, +3, 0, +1 give u = 5, d = 2 and 5 / 7 * 100 ≈ 71.4.
                stock.Index["RSI1"] = u / (u + d) * 100;
            }

            // Same computation over RS_2, and below over RS_3; the blocks differ only in the
            // period and the key written.
            if (i >= GlobalCache.RS_2 - 1)
            {
                double u = 0d;
                double d = 0d;
                for (int j = 0; j < GlobalCache.RS_2 - 1; j++)
                {
                    double temp = Temps[i - j].Close - Temps[i - j - 1].Close;
                    if (temp > 0)
                    {
                        u += temp;
                    }
                    else
                    {
                        d += temp * (-1);
                    }
                }

                stock.Index["RSI2"] = u / (u + d) * 100;
            }

            if (i >= GlobalCache.RS_3 - 1)
            {
                double u = 0d;
                double d = 0d;
                for (int j = 0; j < GlobalCache.RS_3 - 1; j++)
                {
                    double temp = Temps[i - j].Close - Temps[i - j - 1].Close;
                    if (temp > 0)
                    {
                        u += temp;
                    }
                    else
                    {
                        d += temp * (-1);
                    }
                }

                stock.Index["RSI3"] = u / (u + d) * 100;
            }
        }

        /// <summary>
        /// 随机指标（KDJ）
        /// J线取值:  J=3*当日K值-2*当日D值
        /// J线绝对值: 
        /// 数值大于100持续5天
        /// 数值小于0持续5天
        /// 与K、D线一起分析指行操作：
        /// 1.J线是方向敏感线。当J值大于90，行情呈超买状态，价格可能会在短期内快速回调；当J值小于10，
        ///  行情呈超卖状态，价格可能会在短期内快速反弹。
        /// 2.J大于100或小于0均为价格M头和W底的机会点，需多方求证后进行操作，不能以KDJ指标作为交易
        /// 信号的绝对依据。
        ///  在股价横盘过程中，J值突然从小于10出头连续收阳线上攻，或J值突然从大于90调头连续收阴线下跌，
        /// 短线应立即作短期一次操作。KDJ模型是90年代中后期比较流行的技术指标,主要应用于股票投资方面。
        /// 本实现缺省为日线计算。
        /// </summary>
        private void CalcKDJ(int i, int start)
        {
            Stock stock = Temps[i];

            Stock preStock = null;
            if (i > 0)
            {
                preStock = Temps[i - 1];
            }

            int n = GlobalCache.KDJ_N;
            int m1 = GlobalCache.KDJ_M1;
            int m2 = GlobalCache.KDJ_M2;

            // RSV exists once n bars are available, from bar n - 1.
            if (i >= n - 1)
            {
                // RSV places the close inside the n-bar Low..High range in percent: low 90, high
                // 110 and close 105 give 75.
                double RSV = (stock.Close - Temps.GetRange(i - n + 1, n).Min(s => s.Low))
                   / (Temps.GetRange(i - n + 1, n).Max(s => s.High) - Temps.GetRange(i - n + 1, n).Min(s => s.Low)) * 100.0;
                // When both the numerator and the range are 0 the division yields NaN, which is
                // stored as 0 so that the K seed and smoothing read a number.
                if (double.IsNaN(RSV))
                    RSV = 0;

                stock.Index["RSV"] = RSV;

                // K is seeded at bar 2n - 1 as the mean RSV of bars n..2n - 1; bar n - 1 has an
                // RSV but is left out. With n = 9 that is bar 17, averaging bars 9..17.
                if (i == 2 * n - 1)
                    stock.Index["K"] = Temps.GetRange(n, n).Average(s => s.Index["RSV"]);

                if (i >= 2 * n)
                {
                    // From bar 2n, K smooths RSV with weight 1/m1 against the previous bar's K, so
                    // the bars must be computed in ascending order.
                    double K = (1 * RSV + (m1 - 1) * preStock.Index["K"]) / m1;

                    stock.Index["K"] = K;

                    // D is seeded at bar 3n from the K values of bars 2n + 1..3n (bars 19..27 for
                    // n = 9); J is not written on this seed bar.
                    if (i == 3 * n)
                        stock.Index["D"] = Temps.GetRange(2 * n + 1, n).Average(s => s.Index["K"]);

                    if (i >= 3 * n + 1)
                    {
                        // From bar 3n + 1, D smooths K with weight 1/m2, and J = 3K - 2D moves
                        // further than K whenever they differ: K = 60 and D = 50 give J = 80.
                        double D = (1 * K + (m2 - 1) * preStock.Index["D"]) / m2;

                        stock.Index["D"] = D;

                        double J = 3 * K - 2 * D;

                        stock.Index["J"] = J;
                    }
                }
            }
        }

        /// <summary>
        /// 乖离率指标（BIAS）
        /// 乖离率是属于均线指标，其反应股价与均线的关系，其随均线周期变化而修正。
        /// 该指标从股价相对均线的移动公式，可以看出股价偏离数值的大小，如果随着指标上升而乖离率不上升，则意味着原来的趋势中股价出现反趋势的迹象，
        /// 如果乖离率维持一定的高数值，则股价在短期内具有很强的涨势或跌势。利用乖离率不但能反应出一个超买或超卖，更能辨别董势的强弱及股价波动
        /// 的大小，当股价乖离率绝对值过小时，说明股市处于盘整阶段，此时是存股还是卖股需配合其它指标而定，当股价乖离率的绝对值过大时，在图形中，
        /// 将显示尖峰，指出股价暴涨暴跌后，将迅速欲正股价乖离走势。
        /// 在应用的过程中，通常采用指标乖离率的涨跌情况判断市场的买卖意图，所以多周期多方式应用是常用的方式。但是操作中，更注重的是当这乖离率
        /// 显示出尖峰时体现出的超买超卖意图和规律。需要注意的是，采用乖离率指标（BIAS）的不同周期参数，应根据个股的特点和大盘的变化特征，经常
        /// 回头回测以校正到最佳的参数区域。次如：大盘的6天乖离率，其饱和状态在±4.3%若超4.3%价即反，另本平均值在-14%—14%之间时，即大势没有走极端，
        /// 此时的买气和卖出都不是很强。若大于9%,即买气旺感，小于-9%，即卖压沉重。
        /// 本实现缺省为日线计算。
        /// </summary>
        private void CalcBIAS(int i, int start)
        {
            Stock stock = Temps[i];

            int L1 = GlobalCache.BIAS_L1;
            int L2 = GlobalCache.BIAS_L2;
            int L3 = GlobalCache.BIAS_L3;

            // Each period L applies from bar L - 1. The result is the close's distance from the
            // L-bar average Close in percent: close 11 over an average of 10 gives 10, and close 9
            // gives -10. BIAS2 and BIAS3 repeat this with their own periods.
            if (i >= L1 - 1)
            {
                double bias = ((stock.Close - Temps.GetRange(i - L1 + 1, L1).Average(s => s.Close)) / Temps.GetRange(i - L1 + 1, L1).Average(s => s.Close)) * 100;
                stock.Index["BIAS1"] = bias;
            }

            if (i >= L2 - 1)
            {
                double bias = ((stock.Close - Temps.GetRange(i - L2 + 1, L2).Average(s => s.Close)) / Temps.GetRange(i - L2 + 1, L2).Average(s => s.Close)) * 100;
                stock.Index["BIAS2"] = bias;
            }

            if (i >= L3 - 1)
            {
                double bias = ((stock.Close - Temps.GetRange(i - L3 + 1, L3).Average(s => s.Close)) / Temps.GetRange(i - L3 + 1, L3).Average(s => s.Close)) * 100;
                stock.Index["BIAS3"] = bias;
            }
        }

        /// <summary>
        /// 威廉指标（W&amp;R）
        /// 一般情况下，%R指标波动于0至 100之间，本实现默认周期为14日，参数可以自由更改。
        /// %R指标的回顾期太短或太长对于指标的反应都有影响：若参数太小，指标的涨跌变动显著，容易给出错误的买卖进出信号。
        /// 若参数太大，指标的涨跌变速过慢，在重大转折关键时刻会延后指标的买卖讯号，对投资人失去时效性。当参数值改变时，
        /// 超买超卖的界线值也要跟着调整。一般而言：参数数值大，超买超卖的界线标准也大，如：％R(80)＞参数数值在85以上时为超卖，
        /// ％R(80)＜参数数值在15以下为超买；％R(40)＞参数数值在90以上为超卖，％R(40)＜参数数值在5以下为超买。
        /// 一般情况下，威廉%R设在14-20日之间（具体参数与操作品种有关，需自行摸索），决定行情的敏感度，天数越小越敏感。
        /// 本实现缺省为日线计算。
        /// </summary>
        private void CalcWR(int i, int start)
        {
            // Any exception inside is swallowed, and WR then stays unset on that bar.
            try
            {
                Stock stock = Temps[i];

                int n = GlobalCache.WR_N;

                if (i >= n - 1)
                {
                    // Distance of the close below the n-bar highest High, as a negative percentage
                    // of the n-bar range. High 110, low 90 and close 105 give -100 * 5 / 20 = -25;
                    // a close at the high gives 0 and a close at the low gives -100.
                    double wr = -100 * (Temps.GetRange(i - n + 1, n).Max(s => s.High) - stock.Close) / (Temps.GetRange(i - n + 1, n).Max(s => s.High) - Temps.GetRange(i - n + 1, n).Min(s => s.Low));
                    // A zero range with the close at the high divides 0 by 0; that NaN is stored
                    // as 0.
                    if (double.IsNaN(wr))
                        wr = 0;
                    stock.Index["WR"] = wr;
                }
            }
            catch
            { }
        }

        /// <summary>
        /// 计算ATR  (平均真实波幅) 
        /// 由J. Wells Wider创立，最简单的理解就是计算一段时间内的平均波动，帮助确定波动的趋势、幅度大小。
        /// 价格趋势决定于波动，当波动性增加时，波动的方向性常常增加。
        /// TR：=MAX(ABS(最高价-最低价),ABS(最高价-昨收盘价),ABS(昨收盘价-最低价));
        ///ATR：=MA(TR，N);
        /// 本实现缺省为日线计算。
        /// </summary>
        /// <param name="index"></param>
        /// <param name="start"></param>
        private void CalcATR(int i, int start)
        {
            Stock stock = Temps[i];

            Stock preStock = null;
            if (i > 0)
            {
                preStock = Temps[i - 1];
            }

            int n = GlobalCache.ATR_N;

            // Bar 0 has no previous close, so it gets no TR.
            if (i > 0)
            {
                // TR is the largest of the bar's own range and the gaps from the previous close to
                // the high and to the low, so a gap counts: previous close 100, high 98 and low 95
                // give max(3, 2, 5) = 5.
                double tr = Math.Max(Math.Max(stock.High - stock.Low, Math.Abs(preStock.Close - stock.High)), Math.Abs(preStock.Close - stock.Low));
                stock.Index["TR"] = tr;
            }

            // n - 1 + 1 is n. ATR starts at bar n so that its window i - n + 1..i begins at bar 1
            // and skips bar 0, which has no TR; with n = 14 the first ATR is at bar 14 and
            // averages bars 1..14.
            if (i >= n - 1 + 1 && i > 0)
            {
                double atr = Temps.GetRange(i - n + 1, n).Average(s => s.Index["TR"]);
                stock.Index["ATR"] = atr;
            }
        }

        /// <summary>
        /// 计算BDT指标
        /// </summary>
        /// <param name="index"></param>
        /// <param name="start"></param>
        private void CalcBDT(int i, int start)
        {
            int n1 = GlobalCache.BDT_N;
            int n2 = GlobalCache.BDT_M;
            int M2 = GlobalCache.BDT_N2;

            // Bars before n1 - 1 get no keys at all, so everything below can rely on a full n1
            // window for VAR3.
            if (i < n1 - 1)
            {
                return;
            }

            Stock stock = Temps[i];
            Stock preStock = null;
            if (i > 0)
            {
                preStock = Temps[i - 1];
            }

            double var3 = 0;
            if (i >= n1 - 1)
            {
                double llv = Temps.GetRange(i - n1 + 1, n1).Min(s => s.Close);
                double hhv = Temps.GetRange(i - n1 + 1, n1).Max(s => s.Close);
                // VAR3 is the close's position inside the n1-bar Close range as a fraction from 0
                // to 1: low 90, high 110 and close 100 give 0.5.
                var3 = (stock.Close - llv) / (hhv - llv);
            }
            stock.Index["VAR3"] = var3;

            double var4 = 0;
            // VAR4 starts at bar max(n1, n2) + n2 - 1. With n1 = 9 and n2 = 3 that is bar 11,
            // seeded with the mean VAR3 of bars 9..11. Before that bar var4 stays 0 and no VAR4
            // key is written.
            if (i >= Math.Max(n1, n2) + n2 - 1)
            {
                if (i == Math.Max(n1, n2) + n2 - 1)
                {
                    var4 = Temps.GetRange(Math.Max(n1, n2), n2).Average(s => s.Index["VAR3"]);
                }
                else if (i > Math.Max(n1, n2) + n2 - 1)
                {
                    // After the seed, VAR4 smooths VAR3 with weight 1/n2 against the previous
                    // bar's VAR4.
                    var4 = (1 * var3 + (n2 - 1) * preStock.Index["VAR4"]) / n2;
                }
                stock.Index["VAR4"] = var4;
            }

            // VAR5 equals var4 on the seed bar and before it, where it is 0, and only after the
            // seed becomes a second 1/n2 smoothing of VAR4. It is written on every bar from n1 -
            // 1, so the previous bar's VAR5 exists whenever it is read.
            double var5 = var4;
            if (i > Math.Max(n1, n2) + n2 - 1)
            {
                var5 = (1 * var4 + (n2 - 1) * preStock.Index["VAR5"]) / n2;
            }
            stock.Index["VAR5"] = var5;
            double K = 3 * var4 - 2 * var5;

            // J is 3 * var4 - 2 * var5 and is 0 until VAR4 is seeded. It is stored under the same
            // "J" key that CalcKDJ writes, so on a bar where both run, the value from the later
            // call remains.
            stock.Index["J"] = K;

            double A2 = 0;
            // A2 is seeded M2 bars after VAR4 starts. With n1 = 9, n2 = 3 and M2 = 5, that is bar
            // 16, from the VAR4 of bars 12..16; the return on that bar only ends the method.
            if (i >= Math.Max(n1, n2) + n2 + M2 - 1)
            {
                if (i == Math.Max(n1, n2) + n2 + M2 - 1)
                {
                    A2 = Temps.GetRange(Math.Max(n1, n2) + n2, M2).Average(s => s.Index["VAR4"]);
                    stock.Index["A2"] = A2;
                    return;
                }
                else if (i > Math.Max(n1, n2) + n2 + M2 - 1)
                {
                    // From the next bar, A2 smooths VAR4 with weight 2 / (M2 + 1) against the
                    // previous bar's A2.
                    A2 = (2 * var4 + (M2 - 1) * preStock.Index["A2"]) / (M2 + 1);
                    stock.Index["A2"] = A2;
                }
            }
        }

        /// <summary>
        /// 顺势指标：CCI
        /// (1)当CCI为负值时，市价位于一段时间的平均价格之下，CCI为正值时，市价在平均价格之上。
        /// (2)＋100线和－100线对CCI来说是重要的线。
        /// (3)CCI隹绝对数值达到＋100线以上，表示股价已经进入非常态区间，推计时应注意是否有超买的现象。
        /// (4)CCI值二100线以下，意味套牢的风险可能较大，则有超卖现象，此时可考虑反第线，寻着买点。
        /// (5)CCI在＋100线与－100线的常态区域运行。代表着目前的股价）二3尚属于常态范围之内，投资无
        /// 特别的操作方式。
        /// CCI是由土伯斯(Donald Lambert)所设计，该超卖超买的常用技术指标，专门测量股价、外汇或期货价格是
        ///否已超出常态分布范围。属于超买超卖类指标中较特殊的一种，波动于正无限大和负无限大之间。
        /// 本实现缺省为日线计算。
        /// </summary>
        /// <param name="index"></param>
        /// <param name="start"></param>
        private void CalcCCI(int i, int start)
        {
            Stock stock = Temps[i];
            int n = GlobalCache.CCI_N;

            // TYP is written on every bar, including those before the first full window, because
            // later windows average it.
            double TYP = (stock.Close + stock.High + stock.Low) / 3;
            stock.Index["TYP"] = TYP;

            double ma = 0;
            // From bar n - 1, ma is the n-bar mean of TYP, and TempAVEDE records how far this
            // bar's TYP lies from that mean; on earlier bars ma stays 0.
            if (i >= n - 1)
            {
                ma = Temps.GetRange(i - n + 1, n).Average(s => s.Index["TYP"]);

                double tempAvede = Math.Abs(TYP - ma);
                stock.Index["TempAVEDE"] = tempAvede;
            }

            // CCI needs n bars of TempAVEDE, whose first is bar n - 1, so it starts at bar 2n - 2.
            // With n = 14, CCI begins at bar 26 and averages TempAVEDE of bars 13..26, each
            // measured against its own bar's ma.
            if (i >= 2 * n - 2)
            {
                double cci = (TYP - ma) / (0.015 * Temps.GetRange(i - n + 1, n).Average(s => s.Index["TempAVEDE"]));
                stock.Index["CCI"] = cci;
            }
        }


        /// <summary>
        /// 计算带状能量线  (Cubes and Rectangles )
        /// 1、从技术的内涵讲，时间总是逐步从远到近的。无论是年月日或小时分钟，都是从远到近的运动，这是时间变化的规则。归纳这种规则，我们得到的最
        /// 基本的结论是：当把时间划分为若干周期，则循环运动规则将最根本地反映时间变化的过程，即变量必然定时发生变化。这是时间循环周期变化的法
        /// 则;
        /// 2、．在价格技术中，我们将循环周期分为两个阶段，即能量聚集阶段和能量释放阶段。当时间处于能量聚集阶段形成股票价格时，价格的变化率较小，
        /// 当时间处于能量释放阶段形成股票价格时，价格的变化率较大。这是时间循环周期变化过程中必然产生的现象;
        /// 3、证明上列命题的数学表达式是：从前面时间价格技术的实践中找出势能界限，然后计算出相邻上下两个势能界限值之间的平均变化。
        /// 根据这组数据就可以计算出带状能量线（CR）。
        /// 带状能量线显示的是固定时间周期中股票价格的变化率像带状的能量曲线。该曲线跨度越大或倾斜度越大，表示能量聚集越大;当能量聚集到一定程度时，
        /// 必然要产生能量的释放运动。能量聚集线出现波峰时，表示多方发出进攻的信号;而能量聚集线出现波谷时。表示空方发出进攻的信号。故它又是一
        /// 条安全带。寻找在适当的位置入场或出场提供了依据。例如，以上信号确实存在，则价格一定在CR线上处于明显的上升或下降趋势。
        /// Amplitude Qf CRMA points into corresponding policy：
        /// 1、The curve fluctuates over or under the total volume of the curve，show the probablity to form be main booved to storage trade；
        /// 2、If three or five long trade MA curve has converged，showed sufficient plug power，prompted sufficient to break in；
        /// 3、The MAIN MA curve has accumulated a certain capacity，reach a certain duty，it will produced major fluctuations。
        /// 本实现缺省为日线计算。
        /// </summary>
        /// <param name="index"></param>
        /// <param name="start"></param>
        private void CalcCR(int i, int start)
        {
            Stock stock = Temps[i];

            Stock preStock = null;
            if (i > 0)
            {
                preStock = Temps[i - 1];
            }

            int n = GlobalCache.CR_N;
            int m1 = GlobalCache.CR_M1;
            int m2 = GlobalCache.CR_M2;
            int m3 = GlobalCache.CR_M3;
            int m4 = GlobalCache.CR_M4;

            // MID, the mean of close, high and low, is stored on every bar because the next bar's
            // CR1 and CR2 read it.
            double mid = (stock.Close + stock.High + stock.Low) / 3;
            stock.Index["MID"] = mid;

            if (i > 0)
            {
                // CR1 is how far this high rose above the previous MID, and CR2 is how far this
                // low fell below it, each floored at 0; bar 0 gets neither.
                stock.Index["CR1"] = Math.Max(0, stock.High - preStock.Index["MID"]);
                stock.Index["CR2"] = Math.Max(0, preStock.Index["MID"] - stock.Low);
            }

            // CR starts at bar n, so its window i - n + 1..i begins at bar 1 and avoids bar 0. It
            // is the summed rise over the summed fall in percent: sums of 30 and 20 give 150.
            if (i >= n - 1 + 1)
            {
                double cr = Temps.GetRange(i - n + 1, n).Sum(s => s.Index["CR1"]) / Temps.GetRange(i - n + 1, n).Sum(s => s.Index["CR2"]) * 100;
                stock.Index["CR"] = cr;
            }

            // The four averages follow one pattern with their own mk. TempCRMAk averages CR over
            // mk bars from bar n + mk - 1, the first bar whose window holds only bars with CR.
            if (i >= n + m1 - 2 + 1)
            {
                double TempCRMA1 = Temps.GetRange(i - m1 + 1, m1).Average(s => s.Index["CR"]);
                stock.Index["TempCRMA1"] = TempCRMA1;

                // CRMAk is TempCRMAk shifted back by (int)(mk / 2.5) + 1 bars; the cast truncates,
                // so mk = 10 gives a shift of 5 and mk = 5 gives 3. The guard is the first bar
                // whose source bar has TempCRMAk: with n = 26 and mk = 10, TempCRMA1 starts at 35
                // and CRMA1 at 40, copying bar 35.
                if (i >= n + m1 + (int)(m1 / 2.5) - 2 + 2)
                {
                    double crma1 = Temps[i - (int)(m1 / 2.5) - 1].Index["TempCRMA1"];
                    stock.Index["CRMA1"] = crma1;
                }
            }

            if (i >= n + m2 - 2 + 1)
            {
                double TempCRMA2 = Temps.GetRange(i - m2 + 1, m2).Average(s => s.Index["CR"]);
                stock.Index["TempCRMA2"] = TempCRMA2;

                if (i >= n + m2 + (int)(m2 / 2.5) - 2 + 2)
                {
                    double crma2 = Temps[i - (int)(m2 / 2.5) - 1].Index["TempCRMA2"];
                    stock.Index["CRMA2"] = crma2;
                }
            }

            if (i >= n + m3 - 2 + 1)
            {
                double TempCRMA3 = Temps.GetRange(i - m3 + 1, m3).Average(s => s.Index["CR"]);
                stock.Index["TempCRMA3"] = TempCRMA3;

                if (i >= n + m3 + (int)(m3 / 2.5) - 2 + 2)
                {
                    double crma3 = Temps[i - (int)(m3 / 2.5) - 1].Index["TempCRMA3"];
                    stock.Index["CRMA3"] = crma3;
                }
            }

            if (i >= n + m4 - 2 + 1)
            {
                double TempCRMA4 = Temps.GetRange(i - m4 + 1, m4).Average(s => s.Index["CR"]);
                stock.Index["TempCRMA4"] = TempCRMA4;

                if (i >= n + m4 + (int)(m4 / 2.5) - 2 + 2)
                {
                    double crma4 = Temps[i - (int)(m4 / 2.5) - 1].Index["TempCRMA4"];
                    stock.Index["CRMA4"] = crma4;
                }
            }
        }

        /// <summary>
        /// 心理线（Psychological line）
        /// 本指标是研究投资人对股市涨跌产生心理波动的情况。本指标是从投资人的购买愿望和角度，反映人气的盛衰。
        /// 一般情况下设定参数为12日，当12日内有8日上涨，则心理线（PSY）为50%。一般情况下，心理线指标在25—75之间是常态分布，
        /// 如果股价即将反转，即人气过旺或低迷时，此值超过75甚至高达90时市场出现超买行情，此值低于25甚至于低至10时，市场出现超卖行情。
        /// 反趋势的强落点，常出现在50与75之间或25与0之间，一般来说，PSY值超过75，可看做是超买现象，低于25，可看作是超卖现象。
        /// PSY不适用于个股的分析与个股走势行情不明朗处于盘跌时，若在一段时间内把心理线结合移动平均线运用移动平均线（MA）判断买卖时机。当PSY指标的移动平均线有反转迹象时，可以作低档买卖，一般情况下，7日PSY平均线如果值较大时比12日PSY线早期预示买入和卖出时机。个股与大盘的关系更为复杂，买卖时机点需要将时间周期和具体数值相结合，如个股或大盘由横盘或阴跌行情转为新的涨势或跌势2-3周以上才可确定，并且均线PSY必须确认已经发出明显的转势信号。
        /// 本实现缺省为日线计算。            
        /// </summary>
        private void CalcPSY(int i, int start)
        {
            Stock stock = Temps[i];

            Stock preStock = null;
            if (i > 0)
            {
                preStock = Temps[i - 1];
            }

            int n = GlobalCache.PSY_N;
            int m = GlobalCache.PSY_M;

            if (i > 0)
            {
                // TempPSY marks a close above the previous close with 1; an equal or lower close
                // is 0, and bar 0 gets no mark.
                stock.Index["TempPSY"] = stock.Close > preStock.Close ? 1 : 0;
            }

            // PSY starts at bar n so that its window begins at bar 1. It is the share of rising
            // bars in percent: 6 rises in 12 bars give 50.
            if (i >= n - 1 + 1)
            {
                double psy = (double)Temps.GetRange(i - n + 1, n).Count(s => s.Index["TempPSY"] > 0) / n * 100;
                stock.Index["PSY"] = psy;
            }

            // PSYMA averages m PSY values and starts at bar n + m - 1, the first bar whose m-bar
            // window holds only bars with PSY.
            if (i >= n + m - 2 + 1)
            {
                double psyma = Temps.GetRange(i - m + 1, m).Average(s => s.Index["PSY"]);
                stock.Index["PSYMA"] = psyma;
            }
        }

        /// <summary>
        /// 计算OBV指数
        /// OBV=∑sgnX*Vol,X=今日收盘价减去昨日收盘价,sgnX=0：X=0，sgnX=1：X&gt;0，sgnX=-1：X&lt;0
        /// 对OBV曲线的求解分析，是推断股价发展趋势的可靠依据，他通过成交量的变化增减与股价变动相结合而成，说明趋势。
        ///能量理论认为气势恢宏，收市价飘红持续上升，成交持续放大的股票，是强势股票；相反，是弱势股票。它是人气的火炬，提供 
        ///人们股票走势的量能行情
        /// 1.OBV上升而股价上涨，表示多头市场，是买进的信号
        /// 2.OBV下降而股价下跌，表示空头市场，是卖出的信号
        /// 3.OBV上升而股价下跌，表示股价上升乏力，行情可能发生转折，应密切注意股价的动向，伺机卖出
        /// 4.OBV下降而股价上涨，表示股价上升动能不足。行情可能发生转折，应密切注意股价的动向，伺机卖出
        /// </summary>
        private void CalcOBV(int i, int start)
        {
            Stock stock = Temps[i];

            Stock preStock = null;
            if (i > 0)
            {
                preStock = Temps[i - 1];
            }

            if (i > 0)
            {
                double tempOBV = 0d;
                // Volume counts positive on a higher close, negative on a lower one and zero when
                // unchanged.
                if (stock.Close > preStock.Close)
                {
                    tempOBV = stock.Volume;
                }
                else if (stock.Close < preStock.Close)
                {
                    tempOBV = -(stock.Volume);
                }
                else
                    tempOBV = 0;

                stock.Index["TempOBV"] = tempOBV;

                // GetRange(1, i) covers bars 1..i, so OBV is the running total from bar 1,
                // recomputed in full on each call, and every bar from 1 to i - 1 must already hold
                // TempOBV. Volumes of 100 up, 50 down and 70 up give 120.
                double obv = Temps.GetRange(1, i).Sum(s => s.Index["TempOBV"]);

                stock.Index["OBV"] = obv;
            }
        }

        #endregion


        /// <summary>
        /// Clears the main chart and the three chart groups by calling Eraser on each in turn.
        /// </summary>
        public void Eraser()
        {
            MainChart.Eraser();
            ChartGroupA.Eraser();
            ChartGroupB.Eraser();
            ChartGroupC.Eraser();
        }



        #region MuiltControl
        private void MAPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }


        #endregion

        /// <summary>
        /// 闪电线更新 
        /// </summary>
        /// <param name="obj"></param>
        private void Quote_OnQuoteChanged(Quote obj)
        {
            // DebugAllQuoteCount counts every quote event; DebugQuoteCount, below, counts only
            // those for the shown instrument.
            DebugAllQuoteCount++;
            try
            {

                if (curQuote == null)
                {
                    return;
                }

                // When the shown instrument changes, the tick buffer is replaced by an empty array
                // of 3 * lightningRange + 1 slots, and the range is reset to 0, which the min and
                // max updates below treat as unset.
                if (curQuote.InstrumentCode != LightningInstrumentCode)
                {
                    //更新集合
                    LightningInstrumentCode = curQuote.InstrumentCode;
                    LightningArray = new Stock[lightningRange * 3 + 1];
                    LightningIndex = 0;
                    LightningMin = 0;
                    LightningMax = 0;
                }


                // Only quotes for curQuote's instrument are stored; all others fall through.
                if (curQuote != null && obj.InstrumentCode == curQuote.InstrumentCode)
                {
                    DebugQuoteCount++;

                    //超出上限时只保留最近的数据

                    if (LightningIndex > lightningRange * 3)
                    {

                        // Compaction runs once the write position has passed the last slot. The
                        // check is repeated after the lock is taken because another caller may
                        // already have compacted.
                        lock (myLock)
                        {
                            if (LightningIndex > lightningRange * 3)
                            {
                                LightningMin = Double.MaxValue;
                                LightningMax = 0;
                                // The newest lightningRange + 1 ticks move to the front in order.
                                // Counting down, slot R receives the tick from slot 3R and slot 0
                                // the one from slot 2R, so with lightningRange = 100, ticks
                                // 200..300 end up in slots 0..100.
                                for (int i = lightningRange; i >= 0; i--)
                                {
                                    LightningArray[i] = LightningArray[--LightningIndex];
                                }

                                // Min and max are rebuilt from the Open of slots 0..lightningRange
                                // - 1, and the incoming tick's price is folded in below.
                                for (int i = 0; i < lightningRange; i++)
                                {
                                    LightningMin = LightningMin > LightningArray[i].Open ? LightningArray[i].Open : LightningMin;
                                    LightningMax = LightningMax < LightningArray[i].Open ? LightningArray[i].Open : LightningMax;
                                }

                                // Writing resumes right after the kept ticks, at slot
                                // lightningRange + 1.
                                LightningIndex = lightningRange + 1;
                            }
                        }
                    }


                    // A range end of 0 means unset, so the first tick after a reset sets both
                    // ends; after that each end only widens.
                    if (LightningMin > 0 && LightningMin > obj.LastPrice)
                    {
                        LightningMin = obj.LastPrice;
                    }
                    else if (LightningMin == 0)
                    {
                        LightningMin = obj.LastPrice;
                    }

                    if (LightningMax > 0 && LightningMax < obj.LastPrice)
                    {
                        LightningMax = obj.LastPrice;
                    }
                    else if (LightningMax == 0)
                    {
                        LightningMax = obj.LastPrice;
                    }

                    // Each tick becomes a flat bar whose open, high, low and close all equal the
                    // last price.
                    Stock stock = new Stock();
                    stock.Date = obj.UpdateTime;
                    stock.Open = obj.LastPrice;
                    stock.Close = obj.LastPrice;
                    stock.High = obj.LastPrice;
                    stock.Low = obj.LastPrice;
                    stock.Volume = obj.Volume;

                    // The post-increment leaves LightningIndex at the next free slot; once it
                    // reaches 3 * lightningRange + 1, the next tick triggers compaction.
                    LightningArray[LightningIndex++] = stock;
                }
            }
            catch
            { }
        }
    }

}
