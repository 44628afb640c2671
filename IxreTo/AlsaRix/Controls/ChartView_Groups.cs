/*
 * Switches the chart view's layout and indicators. The chart-count methods set the three sub-chart
 * group checkboxes and then call MA_Click. MA_Click copies every checkbox state into ChartBool,
 * shows or collapses the group panels, and runs SetGroupHeight, Calculate(true) and
 * UpdateKLine(true). Indicator changes for the main chart or a sub-chart parse a name into
 * EnumPara, store it in AppGlobal and refresh the same way. A mouse press records the drag start
 * in m_point, m_height and _isControls, and the move handler resizes a group from those values.
 * BeginPaint picks a value range for each indicator, and ShowHCutLine lays out divider lines and
 * bottom time labels for the trend view.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Common.Enum;
using Entity;
using Common.Struct;
using Common.Util;
using IxreTo.Chart;
using IxreTo.AlsaRix.Core;

namespace IxreTo.AlsaRix.Controls
{
    /// <summary>
    /// ChartView.xaml 的交互逻辑
    /// </summary>
    public partial class ChartView : UserControl
    {
        #region 4大区图表的切换

        /// <summary>  
        /// 一张图 
        /// </summary> 
        public void OneChart_Click()
        {
            // Unchecking all three groups leaves only the main chart; MA_Click then reads these
            // states to collapse the group panels and redraw.
            CheckBoxGroupA.IsChecked = false;
            CheckBoxGroupB.IsChecked = false;
            CheckBoxGroupC.IsChecked = false;
            this.MA_Click(null, null);
        }

        /// <summary>  
        /// 两张图 
        /// </summary> 
        public void TwoChart_Click()
        {
            // Only group A is shown, giving the main chart plus one sub-chart.
            CheckBoxGroupA.IsChecked = true;
            CheckBoxGroupB.IsChecked = false;
            CheckBoxGroupC.IsChecked = false;
            this.MA_Click(null, null);
        }

        /// <summary>  
        /// 三张图 
        /// </summary> 
        public void ThreeChart_Click()
        {
            CheckBoxGroupA.IsChecked = true;
            CheckBoxGroupB.IsChecked = false;
            // In Trend mode group C stays off, so this gives the same layout as TwoChart_Click
            // there.
            CheckBoxGroupC.IsChecked = CurrentKLineType.enumKType == EnumKType.Trend ? false : true;
            MA_Click(null, null);
        }


        /// <summary>  
        /// 四张图 
        /// </summary> 
        public void FourChart_Click()
        {
            CheckBoxGroupA.IsChecked = true;
            // In Trend mode B and C both stay off, so only group A joins the main chart; in other
            // modes all three groups show.
            CheckBoxGroupB.IsChecked = CurrentKLineType.enumKType == EnumKType.Trend ? false : true;
            CheckBoxGroupC.IsChecked = CurrentKLineType.enumKType == EnumKType.Trend ? false : true;
            MA_Click(null, null);
        }

        /// <summary>
        /// 刷新指标
        /// </summary>

        public void UpdateMA_Click()
        {
            // Calls MA_Click with a null sender, which skips the mutual-exclusion step and only
            // re-reads the checkbox states and redraws.
            MA_Click(null, null);
        }

        /// <summary>
        /// 切换是否显示888指标
        /// </summary>
        public void X888_Click()
        {
            // The flag is flipped before the refresh so Calculate and UpdateKLine see the new
            // value.
            X888Flag = !X888Flag;
            MA_Click(null, null);
        }

        #endregion


        #region 属性分页 MA BOLL  BBI  

        /// <summary>
        /// 点击之后弹出Menu
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuBtn_Click(object sender, RoutedEventArgs e)
        {
            // Toggles the menu, so a second click closes it.
            Menu.IsOpen = !Menu.IsOpen;
        }

        #region 删除主视图参数 MA  BOLL BBI
        /// <summary>
        /// 删除主视图参数
        /// </summary>
        public void DeleteMainPara()
        {
            // Each box is unchecked before its value is copied into ChartBool, so all three
            // entries end false. AppGlobal.MainChartPara is not changed, and only UpdateKLine
            // runs, without Calculate.
            this.MA.IsChecked = false;
            ChartBool["MA"] = MA.IsChecked.Value;
            this.BOLL.IsChecked = false;
            ChartBool["BOLL"] = BOLL.IsChecked.Value;
            this.BBI.IsChecked = false;
            ChartBool["BBI"] = BBI.IsChecked.Value;
            SetGroupHeight();
            UpdateKLine(true);
        }

        #endregion
        #region 更换主视图参数 MA  BOLL BBI

        /// <summary>
        /// 更换主视图参数
        /// </summary>
        /// <param name="paraName"></param>
        public void ChangePara(String paraName)
        {
            // All three are cleared first so that at most one main-chart indicator ends checked; a
            // name other than MA, BOLL or BBI leaves all three off.
            this.MA.IsChecked = false;
            this.BOLL.IsChecked = false;
            this.BBI.IsChecked = false;
            if (paraName == "MA")
            {
                MA.IsChecked = true;
                AppGlobal.MainChartPara = EnumPara.MA;
            }
            else if (paraName == "BOLL")
            {
                BOLL.IsChecked = true;
                AppGlobal.MainChartPara = EnumPara.BOLL;
            }
            else if (paraName == "BBI")
            {
                BBI.IsChecked = true;
                AppGlobal.MainChartPara = EnumPara.BBI;
            }
            else if (paraName == "888")
            {
                // "888" only turns X888Flag on, never off, and does not change MainChartPara; the
                // three boxes stay unchecked from the reset above.
                X888Flag = true;
            }
            // ChartBool is synced after the branch so it matches whichever box was just set.
            ChartBool["MA"] = MA.IsChecked.Value;
            ChartBool["BOLL"] = BOLL.IsChecked.Value;
            ChartBool["BBI"] = BBI.IsChecked.Value;
            SetGroupHeight();
            Calculate(true);
            UpdateKLine(true);
        }

        /// <summary>
        /// 勾选主图指标及分图后刷新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>

        private void MA_Click(object sender, RoutedEventArgs e)
        {
            // With a null sender (the public methods pass null), cb is null and the && below stops
            // before cb.Tag is read.
            CheckBox[] cbList = new CheckBox[] { MA, BOLL, BBI };
            CheckBox cb = (CheckBox)sender;
            // When a box tagged "Main" was clicked, every other main-chart box is unchecked, so
            // MA, BOLL and BBI act like radio buttons. The clicked box keeps the state the click
            // gave it, so it can also be turned off, which leaves none checked.
            if (sender != null && cb.Tag.ToString() == "Main")///解决关了一个主图指标，指标计算错误的问题
            {
                foreach (CheckBox item in cbList)
                {
                    if (item != cb)
                    {
                        item.IsChecked = false;
                    }
                }
            }
            // The checks run in order and later ones overwrite earlier ones: if several boxes are
            // checked, BBI wins over BOLL and BOLL over MA. If none is checked, MainChartPara
            // keeps its previous value.
            if (MA.IsChecked.Value)
            {
                AppGlobal.MainChartPara = EnumPara.MA;
            }
            if (BOLL.IsChecked.Value)
            {
                AppGlobal.MainChartPara = EnumPara.BOLL;
            }
            if (BBI.IsChecked.Value)
            {
                AppGlobal.MainChartPara = EnumPara.BBI;
            }
            // ChartBool holds the on/off state of each indicator and group by key, copied from the
            // checkboxes on every refresh.
            ChartBool["MA"] = MA.IsChecked.Value;
            ChartBool["BOLL"] = BOLL.IsChecked.Value;
            ChartBool["BBI"] = BBI.IsChecked.Value;
            ChartBool["GroupA"] = CheckBoxGroupA.IsChecked.Value;
            ChartBool["GroupB"] = CheckBoxGroupB.IsChecked.Value;
            ChartBool["GroupC"] = CheckBoxGroupC.IsChecked.Value;
            // Unchecked groups are Collapsed rather than Hidden, so they take no layout space.
            ChartGroupA.Visibility = (CheckBoxGroupA.IsChecked.Value) ? Visibility.Visible : Visibility.Collapsed;
            ChartGroupB.Visibility = (CheckBoxGroupB.IsChecked.Value) ? Visibility.Visible : Visibility.Collapsed;
            ChartGroupC.Visibility = (CheckBoxGroupC.IsChecked.Value) ? Visibility.Visible : Visibility.Collapsed;
            // Heights are set after the visibility changes; the indicators are then recalculated
            // and the K-line redrawn.
            SetGroupHeight();
            Calculate(true);
            UpdateKLine(true);
        }

        #endregion
        #endregion
        public bool GlobalMaxMinChange { get; set; }
        /// <summary>
        /// Enum.Parse throws ArgumentException on a name that is not an EnumPara member. The button
        /// shows the raw name, not the GetTypeString label, and AppGlobal.GroupChartAPara is not
        /// updated here.
        /// </summary>
        public void ChangeChartGroupA(string type)
        {
            ChartGroupA.CurrentQuota = (Common.Enum.EnumPara)Enum.Parse(typeof(Common.Enum.EnumPara), type);
            ButtonGroupA.Content = type;
            PopupGroupA.IsOpen = false;

            this.Calculate(true);
            this.UpdateKLine(true);

        }
        #region 分图切换指标
        /// <summary>
        /// Handles the sub-chart indicator buttons: Content holds the EnumPara member name and Tag
        /// names the target group.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            if (btn != null)
            {
                string str = btn.Content.ToString();
                if (btn.Tag.ToString() == "GroupA")
                {
                    ChartGroupA.CurrentQuota = (Common.Enum.EnumPara)Enum.Parse(typeof(Common.Enum.EnumPara), str);
                    // The chosen indicator is also kept in AppGlobal for each group, next to the
                    // chart's own CurrentQuota.
                    Common.Util.AppGlobal.GroupChartAPara = ChartGroupA.CurrentQuota;
                    // The header shows the formatted label with the current parameters, e.g.
                    // "WR(14)" if GlobalCache.WR_N were 14.
                    ButtonGroupA.Content = GetTypeString(ChartGroupA.CurrentQuota);
                    PopupGroupA.IsOpen = false;
                }
                if (btn.Tag.ToString() == "GroupB")
                {
                    ChartGroupB.CurrentQuota = (Common.Enum.EnumPara)Enum.Parse(typeof(Common.Enum.EnumPara), str);
                    Common.Util.AppGlobal.GroupChartBPara = ChartGroupB.CurrentQuota;
                    ButtonGroupB.Content = GetTypeString(ChartGroupB.CurrentQuota);
                    PopupGroupB.IsOpen = false;
                }
                if (btn.Tag.ToString() == "GroupC")
                {
                    ChartGroupC.CurrentQuota = (Common.Enum.EnumPara)Enum.Parse(typeof(Common.Enum.EnumPara), str);
                    Common.Util.AppGlobal.GroupChartCPara = ChartGroupC.CurrentQuota;
                    ButtonGroupC.Content = GetTypeString(ChartGroupC.CurrentQuota);
                    PopupGroupC.IsOpen = false;
                }
                // The recalculation and redraw run even when the Tag matches no group.
                Calculate(true);
                UpdateKLine(true);
            }
        }

        /// <summary>
        /// Builds the header label for a sub-chart indicator from the GlobalCache parameters. If
        /// MACD_Short, MACD_Long and MACD_M were 12, 26 and 9, MACD gives "MACD(12,26,9)". VOL and
        /// OBV show no parameters; BOLL, MA and any member not listed return an empty string.
        /// </summary>
        private string GetTypeString(EnumPara type)
        {
            string txt = "";
            switch (type)
            {
                case EnumPara.DMI: txt = string.Format("DMI({0},{1})", GlobalCache.DMI_N, GlobalCache.DMI_M); break;
                case EnumPara.VOL: txt = "VOL"; break;
                case EnumPara.MACD: txt = string.Format("MACD({0},{1},{2})", GlobalCache.MACD_Short, GlobalCache.MACD_Long, GlobalCache.MACD_M); break;
                case EnumPara.RSI: txt = string.Format("RSI({0},{1},{2})", GlobalCache.RS_1, GlobalCache.RS_2, GlobalCache.RS_3); break;
                case EnumPara.DMA: txt = string.Format("DMA({0},{1},{2})", GlobalCache.DMA_SHORT, GlobalCache.DMA_LONG, GlobalCache.DMA_M); break;
                case EnumPara.KDJ: txt = string.Format("KDJ({0},{1},{2})", GlobalCache.KDJ_N, GlobalCache.KDJ_M1, GlobalCache.KDJ_M2); break;
                // KD uses the same three parameters as KDJ.
                case EnumPara.KD: txt = string.Format("KD({0},{1},{2})", GlobalCache.KDJ_N, GlobalCache.KDJ_M1, GlobalCache.KDJ_M2); break;
                case EnumPara.BIAS: txt = string.Format("BIAS({0},{1},{2})", GlobalCache.BIAS_L1, GlobalCache.BIAS_L2, GlobalCache.BIAS_L3); break;
                case EnumPara.WR: txt = string.Format("WR({0})", GlobalCache.WR_N); break;
                case EnumPara.ATR: txt = string.Format("ATR({0})", GlobalCache.ATR_N); break;
                case EnumPara.BDT: txt = string.Format("BDT({0},{1},{2})", GlobalCache.BDT_N, GlobalCache.BDT_M, GlobalCache.BDT_N2); break;
                case EnumPara.CCI: txt = string.Format("CCI({0})", GlobalCache.CCI_N); break;
                case EnumPara.CR: txt = string.Format("CR({0},{1},{2},{3},{4})", GlobalCache.CR_N, GlobalCache.CR_M1, GlobalCache.CR_M2, GlobalCache.CR_M3, GlobalCache.CR_M4); break;
                case EnumPara.PSY: txt = string.Format("PSY({0},{1})", GlobalCache.PSY_N, GlobalCache.PSY_M); break;
                case EnumPara.OBV: txt = "OBV"; break;
                case EnumPara.BOLL: break;
                case EnumPara.MA: break;
            }
            return txt;
        }

        #endregion
        #region 切换所有指标 勾选中
        /// <summary>
        /// 模拟主视图传来切换S指标
        /// </summary>
        /// <param name="paraName"></param>
        public void ChangePara(String stockChart, String paraName)
        {
            // Each named group is handled by its own check; a non-null name that matches none
            // changes no group but still recalculates.
            if (stockChart == "GroupA")
            {
                ChartGroupA.CurrentQuota = (Common.Enum.EnumPara)Enum.Parse(typeof(Common.Enum.EnumPara), paraName);
                Common.Util.AppGlobal.GroupChartAPara = ChartGroupA.CurrentQuota;
                ButtonGroupA.Content = GetTypeString(ChartGroupA.CurrentQuota);
                PopupGroupA.IsOpen = false;
            }
            if (stockChart == "GroupB")
            {
                ChartGroupB.CurrentQuota = (Common.Enum.EnumPara)Enum.Parse(typeof(Common.Enum.EnumPara), paraName);
                Common.Util.AppGlobal.GroupChartBPara = ChartGroupB.CurrentQuota;
                ButtonGroupB.Content = GetTypeString(ChartGroupB.CurrentQuota);
                PopupGroupB.IsOpen = false;
            }
            if (stockChart == "GroupC")
            {
                ChartGroupC.CurrentQuota = (Common.Enum.EnumPara)Enum.Parse(typeof(Common.Enum.EnumPara), paraName);
                Common.Util.AppGlobal.GroupChartCPara = ChartGroupC.CurrentQuota;
                ButtonGroupC.Content = GetTypeString(ChartGroupC.CurrentQuota);
                PopupGroupC.IsOpen = false;
            }
            // With a null chart name, the indicator goes to the first checked group in A, B, C
            // order, and only that group changes. Unlike a named target, its button shows the raw
            // paraName, not GetTypeString's label. If no group is checked, no group changes.
            if (stockChart == null)
            {
                if (CheckBoxGroupA.IsChecked == true)
                {
                    ChartGroupA.CurrentQuota = (Common.Enum.EnumPara)Enum.Parse(typeof(Common.Enum.EnumPara), paraName);
                    Common.Util.AppGlobal.GroupChartAPara = ChartGroupA.CurrentQuota;
                    ButtonGroupA.Content = paraName;
                    PopupGroupA.IsOpen = false;
                }
                else if (CheckBoxGroupB.IsChecked == true)
                {
                    ChartGroupB.CurrentQuota = (Common.Enum.EnumPara)Enum.Parse(typeof(Common.Enum.EnumPara), paraName);
                    Common.Util.AppGlobal.GroupChartBPara = ChartGroupB.CurrentQuota;
                    ButtonGroupB.Content = paraName;
                    PopupGroupB.IsOpen = false;
                }
                else if (CheckBoxGroupC.IsChecked == true)
                {
                    ChartGroupC.CurrentQuota = (Common.Enum.EnumPara)Enum.Parse(typeof(Common.Enum.EnumPara), paraName);
                    Common.Util.AppGlobal.GroupChartCPara = ChartGroupC.CurrentQuota;
                    ButtonGroupC.Content = paraName;
                    PopupGroupC.IsOpen = false;
                }
            }
            this.Calculate(true);
            this.UpdateKLine(true);

        }
        #endregion

        #region  点击向下的弹出框 更改这幅图的参数
        /// <summary>
        /// Opens or closes the indicator popup of the group named by the button's Tag; a second
        /// click closes it.
        /// </summary>
        private void ButtonSearch_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            if (btn != null)
            {
                string str = btn.Content.ToString();
                if (btn.Tag.ToString() == "GroupA")
                {
                    PopupGroupA.IsOpen = !PopupGroupA.IsOpen;
                }
                if (btn.Tag.ToString() == "GroupB")
                {
                    PopupGroupB.IsOpen = !PopupGroupB.IsOpen;
                }
                if (btn.Tag.ToString() == "GroupC")
                {
                    PopupGroupC.IsOpen = !PopupGroupC.IsOpen;
                }
            }
        }
        #endregion

        /// <summary>
        /// 标记K线需要刷新，最多累计5次
        /// </summary>
        public void NeedUpdateKLine()
        {
            // The count stops at 5, so repeated calls cannot push it higher.
            if (need_update_count < 5)
            {
                need_update_count++;
            }
        }

        #region 云行情-K线图-主图-上下拉动,修改MA、BOLL、BBI
        /// <summary>
        /// 点击事件开始
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A press on a resize handle records which handle it was (by Tag), the starting height
            // of its group and the mouse position; ChartView_MouseMove computes the drag from
            // these.
            Grid target = sender as Grid;
            if (target != null)
            {
                string itemTag = target.Tag?.ToString();
                if (!string.IsNullOrEmpty(itemTag))
                {
                    // The flag stays set until a move event finds the left button released.
                    _isControls[itemTag] = true;

                }
                // Handle tags map to fixed groups, "Vol" to A, "MACD" to B and "RSI" to C,
                // whatever indicator each group currently shows.
                if (itemTag == "Vol")
                {
                    m_height = ChartGroupA.ActualHeight;
                }
                if (itemTag == "MACD")
                {
                    m_height = this.ChartGroupB.ActualHeight;
                }
                if (itemTag == "RSI")
                {
                    m_height = this.ChartGroupC.ActualHeight;
                }
                m_point = e.GetPosition(this);
            }
        }

        /// <summary>
        /// 负责调整 各个指标图的大小
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ChartView_MouseMove(object sender, MouseEventArgs e)
        {
            // The position is taken relative to this whole view, the same reference as m_point, so
            // the difference is the vertical drag distance.
            Point pt = e.GetPosition(this);
            //成交量向上下拉动

            if (_isControls.ContainsKey("Vol") && _isControls["Vol"])
            {
                // Moving the mouse up (smaller Y) grows the group: new height = start height −
                // (current Y − start Y). With a start of 100 and a drag 30 px up, the height
                // becomes 130.
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    if (CurrentKLineType.enumKType == EnumKType.Trend)
                    {
                        // Trend mode keeps group A's height in vol_height_fenshi, separate from
                        // chartGroupAHeight used in other modes. Below 10 the height snaps to 0,
                        // and it is capped at 45% of the view height, e.g. 360 in an 800-high
                        // view.
                        vol_height_fenshi = m_height - pt.Y + m_point.Y;
                        if (vol_height_fenshi < 10)
                        {
                            vol_height_fenshi = 0;
                        }
                        if (vol_height_fenshi > this.ActualHeight * 0.45)
                        {
                            vol_height_fenshi = this.ActualHeight * 0.45;
                        }
                        ChartGroupA.Height = vol_height_fenshi;
                    }
                    else
                    {
                        // Outside Trend mode group A is capped at 20% of the view height: in an
                        // 800-high view a drag to 180 is cut to 160.
                        chartGroupAHeight = m_height - pt.Y + m_point.Y;
                        if (chartGroupAHeight < 10)
                        {
                            chartGroupAHeight = 0;
                        }
                        if (chartGroupAHeight > this.ActualHeight * 0.2)
                        {
                            chartGroupAHeight = this.ActualHeight * 0.2;
                        }
                        ChartGroupA.Height = chartGroupAHeight;
                    }
                }
                else
                {
                    // Once the button is up, the drag ends on the first move event after release.
                    _isControls["Vol"] = false;
                }
            }

            if (_isControls.ContainsKey("MACD") && _isControls["MACD"])
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    // Same formula for group B: below 10 snaps to 0, capped at 20% of the view
                    // height.
                    chartGroupBHeight = m_height - pt.Y + m_point.Y;
                    if (chartGroupBHeight < 10)
                    {
                        chartGroupBHeight = 0;
                    }
                    else if (chartGroupBHeight > this.ActualHeight * 0.2)
                    {
                        chartGroupBHeight = this.ActualHeight * 0.2;
                    }

                    ChartGroupB.Height = chartGroupBHeight;
                }
                else
                {
                    _isControls["MACD"] = false;
                }
            }

            if (_isControls.ContainsKey("RSI") && _isControls["RSI"])
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    // Group C uses a larger cap of 40% of the view height, e.g. 320 in an 800-high
                    // view.
                    chartGroupCHeight = m_height - pt.Y + m_point.Y;
                    if (chartGroupCHeight < 10)
                    {
                        chartGroupCHeight = 0;
                    }
                    else if (chartGroupCHeight > this.ActualHeight * 0.4)
                    {
                        chartGroupCHeight = this.ActualHeight * 0.4;
                    }

                    ChartGroupC.Height = chartGroupCHeight;
                }
                else
                {
                    _isControls["RSI"] = false;
                }
            }

            // Every move event is marked handled, whether or not a drag is under way, so it stops
            // routing further.
            e.Handled = true;
        }

        #endregion

        #region 整个K线图(蜡烛K2界面)推拽范围过长，需对K线图的Y轴坐标进行限制
        /// <summary>
        /// Sets a sub-chart's vertical value range from its indicator before it draws. Each call
        /// passes Range minus LeftCount and RightCount as the third argument. RSI uses a fixed −10
        /// to 110, DMI 0 to 100, VOL 0 to VolMax, and DMA a band around zero of ±DMAMax. The others
        /// use their Min/Max fields, and any indicator not listed, such as MA or BOLL, falls back
        /// to 0 to 100.
        /// </summary>
        public void BeginPaint(StockChart stockChart)
        {          
            if (stockChart.CurrentQuota == EnumPara.BDT)
            {
                // The last two arguments also vary: 1 and 2 for VOL, 0.001 for DMA, TickSize for
                // RSI, and 0.01 and 4 for the rest.
                stockChart.BeginPaint(BDTMin, BDTMax, Range - LeftCount - RightCount, 0.01, 4);
            }
            else if (stockChart.CurrentQuota == EnumPara.VOL)
                stockChart.BeginPaint(0, VolMax, Range - LeftCount - RightCount, 1, 2);
            else if (stockChart.CurrentQuota == EnumPara.DMI)
                stockChart.BeginPaint(0, 100, Range - LeftCount - RightCount, 0.01, 4);
            else if (stockChart.CurrentQuota == EnumPara.DMA)
                stockChart.BeginPaint(-DMAMax, DMAMax, Range - LeftCount - RightCount, 0.001, 4);
            else if (stockChart.CurrentQuota == EnumPara.RSI)
                stockChart.BeginPaint(-10, 110, Range - LeftCount - RightCount, TickSize, 4);
            else if (stockChart.CurrentQuota == EnumPara.MACD)
                stockChart.BeginPaint(MACDMin, MACDMax, Range - LeftCount - RightCount, 0.01, 4);
            else if (stockChart.CurrentQuota == EnumPara.KDJ)
                stockChart.BeginPaint(KDJMin, KDJMax, Range - LeftCount - RightCount, 0.01, 4);
            else if (stockChart.CurrentQuota == EnumPara.KD)
                stockChart.BeginPaint(KDJMin, KDJMax, Range - LeftCount - RightCount, 0.01, 4);
            else if (stockChart.CurrentQuota == EnumPara.BIAS)
                stockChart.BeginPaint(BIASMin, BIASMax, Range - LeftCount - RightCount, 0.01, 4);
            else if (stockChart.CurrentQuota == EnumPara.WR)
                stockChart.BeginPaint(WRMin, WRMax, Range - LeftCount - RightCount, 0.01, 4);
            else if (stockChart.CurrentQuota == EnumPara.ATR)
                stockChart.BeginPaint(ATRMin, ATRMax, Range - LeftCount - RightCount, 0.01, 4);
            else if (stockChart.CurrentQuota == EnumPara.CCI)
                stockChart.BeginPaint(CCIMin, CCIMax, Range - LeftCount - RightCount, 0.01, 4);
            else if (stockChart.CurrentQuota == EnumPara.CR)
                stockChart.BeginPaint(CRMin, CRMax, Range - LeftCount - RightCount, 0.01, 4);
            else if (stockChart.CurrentQuota == EnumPara.PSY)
                stockChart.BeginPaint(PSYMin, PSYMax, Range - LeftCount - RightCount, 0.01, 4);
            else if (stockChart.CurrentQuota == EnumPara.OBV)
                stockChart.BeginPaint(OBVMin, OBVMax, Range - LeftCount - RightCount, 0.01, 4);           
            else
                stockChart.BeginPaint(0, 100, Range - LeftCount - RightCount, 0.01, 4);
        }
        #endregion

        #region 分时图
        /// <summary>
        /// The stored product is read by ShowHCutLine to pick and format the date labels.
        /// </summary>
        public void SetQuote(Quote quote)
        {
            curQuote = quote;
        }

        public void SetProduct(Common.Struct.ProtoBody_Product product)
        {
            curProduct = product;
        }

        /// <summary>
        /// Passes count to all four charts and rebuilds the bottom time labels. Labels are built
        /// only in Trend mode; other modes just show StartTime and EndTime.
        /// </summary>
        public void ShowHCutLine(int count)
        {
            MainChart.ShowHCutLine(count);
            ChartGroupA.ShowHCutLine(count);
            ChartGroupB.ShowHCutLine(count);
            ChartGroupC.ShowHCutLine(count);
            // Clearing first keeps repeated calls from piling labels on top of each other.
            gridButtomTime.Children.Clear();
            if (CurrentKLineType.enumKType == EnumKType.Trend)
            {
                if (count > 0)
                {
                    // The width is split into count+1 slots with one label per slot at x = 60 +
                    // len·i. With a width of 600 and count 2, len is 200 and the labels sit at 60,
                    // 260 and 460.
                    double len = MainChart.getSPHCutLineWidth() / (count + 1);
                    for (int i = 0; i < count + 1; i++)
                    {
                        TextBlock tb = new TextBlock();
                        tb.Margin = new Thickness(60 + len * i, 0, 0, 0);
                        string time = "";
                        try
                        {
                            // Labels map to the last count+1 entries of listFenshi: with 5 entries
                            // and count 2, i = 0..2 gives idx 2, 3 and 4. An out-of-range index
                            // skips the slot entirely, because continue also bypasses adding the
                            // TextBlock.
                            int idx = listFenshi.Count - count - 1 + i;
                            if (idx < 0 || idx >= listFenshi.Count)
                            {
                                continue;
                            }
                            var list = listFenshi.ElementAt(idx);
                            if (list != null && list.Count > 0)
                            {
                                Stock item = null;
                                // If any of the three session flags equals 1, the date comes from
                                // the day's last record; otherwise it comes from the first.
                                if ((curProduct.time1T1Flag == 1) || (curProduct.time2T1Flag == 1) || (curProduct.time3T1Flag == 1))//当判断需要加一天的逻辑，就取list的末尾
                                {
                                    item = list.ElementAt(list.Count - 1);
                                }
                                else
                                {
                                    item = list.ElementAt(0);
                                }
                                if (item != null)
                                {
                                    var itemTime = item.Date;
                                    // For these product codes the label is the next day, and a
                                    // Friday moves to the following Monday (+3 days); all other
                                    // products show the record's own date.
                                    if (curProduct.productCode == "HSI50" || curProduct.productCode == "MHI50" ||
                                        curProduct.productCode == "HSI" || curProduct.productCode == "MHI" ||
                                        curProduct.productCode == "HHI" || curProduct.productCode == "MCH" ||
                                        curProduct.productCode == "CUS" || curProduct.productCode == "CN" ||
                                        curProduct.productCode == "UC")
                                    {
                                        DateTime date = item.Date;
                                        if (date.DayOfWeek == DayOfWeek.Friday)
                                        {
                                            date = item.Date;
                                            date = date.AddDays(3);
                                            time = date.ToString("MM/dd");
                                        }
                                        else
                                        {
                                            date = item.Date;
                                            date = date.AddDays(1);
                                            time = date.ToString("MM/dd");
                                        }

                                    }
                                    else
                                    {
                                        DateTime date = item.Date;
                                        time = date.ToString("MM/dd");
                                    }
                                }
                            }
                        }
                        catch { }
                        // Any exception while reading the list is swallowed, so that slot still
                        // gets a label, left empty.
                        tb.Text = time;
                        gridButtomTime.Children.Add(tb);
                    }
                    StartTime.Visibility = Visibility.Visible;
                    EndTime.Visibility = Visibility.Visible;

                }
                else
                {
                    StartTime.Visibility = Visibility.Visible;
                    EndTime.Visibility = Visibility.Visible;
                    // When count is 0 or less, the labels are instead minute times along the last
                    // day's records.
                    if (listFenshi.Count > 0)
                    {
                        MainChart.CleanHCutLine();
                        ChartGroupA.CleanHCutLine();
                        var rows = listFenshi.Last();
                        int allCount = rows.Count();
                        var s = rows.FirstOrDefault();
                        // ma_width is the width of one record slot after 128 px of the view width
                        // are set aside.
                        double ma_width = (this.ActualWidth - 128) / allCount;//一格宽
                        if (ma_width < 0)
                        {
                            return;
                        }
                        int _i = 60;
                        int _width = 60;
                        // The label spacing x_step is 60 records, plus another 60 for each whole
                        // time ma_width fits into 0.6. With ma_width 2.5 the floor is 0, so x_step
                        // is 60; with 0.5 it is 1, so x_step is 120.
                        double _destWidth = Math.Floor(0.6 / ma_width);
                        int x_step = _i + _width * int.Parse(_destWidth.ToString());
                        // The first label moves back by the first record's minute so that later
                        // labels fall on whole steps: a first minute of 30 with x_step 60 gives
                        // rightStep 30.
                        int rightStep = x_step - s.Date.Minute;///加粗的分时距离
                        double preStep = 0;
                        var time_tb = new TextBlock() { Margin = new Thickness(32, 0, 0, 0) };
                        time_tb.Text = rows.First().Date.ToString("HH:mm");
                        gridButtomTime.Children.Add(time_tb);
                        bool dottedLine = false;
                        while (rightStep < allCount)
                        {
                            dottedLine = !dottedLine;
                            var time_tb2 = new TextBlock() { Margin = new Thickness(ma_width * rightStep + 32, 0, 0, 0) };
                            time_tb2.Text = rows[rightStep].Date.ToString("HH:mm");
                            gridButtomTime.Children.Add(time_tb2);
                            // Each cut line is passed as its distance from the previous one
                            // (preStep) plus 0.5, not as an absolute position; dottedLine
                            // alternates, starting with true.
                            MainChart.AddHCutLineLeft(ma_width * rightStep - preStep + 0.5, dottedLine);
                            ChartGroupA.AddHCutLineLeft(ma_width * rightStep - preStep + 0.5, dottedLine);
                            preStep = ma_width * rightStep;
                            rightStep = rightStep + x_step;
                            // The loop stops when the next label would fall within two-thirds of a
                            // step of the end, leaving room for the end label. With allCount 240,
                            // ma_width 2.5, x_step 60 and a start of 30, labels go at 30, 90 and
                            // 150, with line offsets 75.5, 150.5 and 150.5. The next step is 210,
                            // and since 240 − 210 = 30 < 40 the loop stops.
                            if (allCount - rightStep < x_step * 2 / 3)
                            {
                                break;
                            }
                        }
                        var time_tb3 = new TextBlock()
                        {
                            Margin = new Thickness(ma_width * allCount + 32, 0, 0, 0)
                        };
                        // The end label is one minute past the last record and sits at the right
                        // edge of the last slot.
                        time_tb3.Text = rows.Last().Date.AddMinutes(1).ToString("HH:mm");
                        gridButtomTime.Children.Add(time_tb3);

                    }
                }
            }
            else if (CurrentKLineType.enumKType == EnumKType.Tick)
            {
                StartTime.Visibility = Visibility.Visible;
                EndTime.Visibility = Visibility.Visible;
            }
            else
            {
                StartTime.Visibility = Visibility.Visible;
                EndTime.Visibility = Visibility.Visible;
            }
        }

        public void showStartEndTime()
        {
            // Shows the stored start and end times as HH:mm.
            StartTime.Text = _startTime.ToString("HH:mm");
            EndTime.Text = _endTime.ToString("HH:mm");
        }

        #endregion
    }
}
