/*
 * Builds the chart window's toolbar and routes its clicks to the main window. The constructor
 * fills three lists: command buttons as image path and label pairs, chart periods as ToolBarItem
 * records, and the shared GlobalCache.LineDrawingTool list of drawing tools. It also keeps the
 * tool list's selection in step with GlobalCache.CurrentLineMode. Command clicks are dispatched by
 * label text to the MainWindow's views, dialogs and split dock. Choosing a drawing tool either
 * runs a one-shot action (show, hide or delete drawings) and restores the previous selection, or
 * sets the drawing mode in both ThumbChart and GlobalCache and refreshes the chart cursors.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Windows.Input;
using Common.Util;
using IxreTo.Chart;
using IxreTo.AlsaRix.Core;

namespace IxreTo.AlsaRix.Controls
{
    public partial class ToolBar : UserControl
    {
        public ToolBar()
        {
            InitializeComponent();
            // Each pair is an image path and a label. The label is displayed and is also the key
            // that Grid_MouseLeftButtonUp switches on, so renaming a label here without changing
            // the matching case leaves its button doing nothing.
            var items = new List<KeyValuePair<string, string>>
        {
            new KeyValuePair<string, string>("/Static/ToolImg/返回.png", "返回"),
            new KeyValuePair<string, string>("/Static/ToolImg/首页.png", "主力合约"),
            new KeyValuePair<string, string>("/Static/ToolImg/资料.png", "报价"),
            new KeyValuePair<string, string>("/Static/ToolImg/刷新.png", "刷新"),
            new KeyValuePair<string, string>("/Static/ToolImg/放大.png", "放大"),
            new KeyValuePair<string, string>("/Static/ToolImg/缩小.png", "缩小"),
            new KeyValuePair<string, string>("/Static/ToolImg/画线.png", "画线下单"),
            new KeyValuePair<string, string>("/Static/ToolImg/画线工具.png", "画线工具"),
            new KeyValuePair<string, string>("/Static/ToolImg/预警.png", "预警")
        };

            // The save and split entries are added only when both AppGlobal flags are true, and
            // after the fixed entries, so they appear at the end of the row.
            if (AppGlobal.SplitFinished && AppGlobal.SplitShowInToolBar)
            {
                items.Add(new KeyValuePair<string, string>("/Static/ToolImg/保存页面.png", "保存页面"));
                items.Add(new KeyValuePair<string, string>("/Static/ToolImg/分割.png", "水平分割"));
                items.Add(new KeyValuePair<string, string>("/Static/ToolImg/分割.png", "垂直分割"));
                items.Add(new KeyValuePair<string, string>("/Static/ToolImg/删除分割.png", "删除分割"));
            }
            MenuList1.ItemsSource = items;

            // List order sets display order. Mode values 0 through 15 each occur exactly once but
            // not in list order, so an entry's Mode cannot be taken as its position.
            var periodList = new List<ToolBarItem>();
            // DateType is a .NET date format string matched to the bar size: seconds for Tick,
            // minutes for the intraday entries, day only for D1, W1 and MD, and month only for
            // MM1.
            periodList.Add(new ToolBarItem() { Key = "/Static/ToolImg/走势.png", Value = "走势", Period = 1, KMode = "Trend", Mode = 0, enumKType = Common.Enum.EnumKType.Trend, DateType = "yyyy-MM-dd HH:mm" });
            periodList.Add(new ToolBarItem() { Key = "/Static/ToolImg/Tick.png", Value = "闪电", Period = 1, KMode = "Trend", Mode = 11, enumKType = Common.Enum.EnumKType.Tick, DateType = "yyyy-MM-dd HH:mm:ss" });

            periodList.Add(new ToolBarItem() { Key = "/Static/ToolImg/日.png", Value = "日", Period = 24, KMode = "Trend", Mode = 1, enumKType = Common.Enum.EnumKType.D1, DateType = "yyyy-MM-dd" });
            periodList.Add(new ToolBarItem() { Key = "/Static/ToolImg/周.png", Value = "周", Period = 24, KMode = "Trend", Mode = 2, enumKType = Common.Enum.EnumKType.W1, DateType = "yyyy-MM-dd" });
            periodList.Add(new ToolBarItem() { Key = "/Static/ToolImg/月.png", Value = "月", Period = 24, KMode = "Trend", Mode = 3, enumKType = Common.Enum.EnumKType.MM1, DateType = "yyyy-MM" });
            periodList.Add(new ToolBarItem() { Key = "/Static/ToolImg/x日.png", Value = "任意日", Period = 24, KMode = "Trend", Mode = 14, enumKType = Common.Enum.EnumKType.MD, DateType = "yyyy-MM-dd" });
            periodList.Add(new ToolBarItem() { Key = "/Static/ToolImg/1.png", Value = "1", Period = 1, KMode = "Trend", Mode = 4, enumKType = Common.Enum.EnumKType.M1, DateType = "yyyy-MM-dd HH:mm" });
            periodList.Add(new ToolBarItem() { Key = "/Static/ToolImg/3.png", Value = "3", Period = 3, KMode = "Trend", Mode = 5, enumKType = Common.Enum.EnumKType.M3, DateType = "yyyy-MM-dd HH:mm" });
            periodList.Add(new ToolBarItem() { Key = "/Static/ToolImg/5.png", Value = "5", Period = 5, KMode = "Trend", Mode = 6, enumKType = Common.Enum.EnumKType.M5, DateType = "yyyy-MM-dd HH:mm" });
            // The M10 entry, Mode 15, exists only when AppGlobal.ShowM10KLine is set, so every
            // entry after it moves down one position when the flag is on.
            if (AppGlobal.ShowM10KLine)
            {
                periodList.Add(new ToolBarItem() { Key = "/Static/ToolImg/10.png", Value = "10", Period = 10, KMode = "Trend", Mode = 15, enumKType = Common.Enum.EnumKType.M10, DateType = "yyyy-MM-dd HH:mm" });
            }
            periodList.Add(new ToolBarItem() { Key = "/Static/ToolImg/15.png", Value = "15", Period = 15, KMode = "Trend", Mode = 7, enumKType = Common.Enum.EnumKType.M15, DateType = "yyyy-MM-dd HH:mm" });
            periodList.Add(new ToolBarItem() { Key = "/Static/ToolImg/30.png", Value = "30", Period = 30, KMode = "Trend", Mode = 8, enumKType = Common.Enum.EnumKType.M30, DateType = "yyyy-MM-dd HH:mm" });
            periodList.Add(new ToolBarItem() { Key = "/Static/ToolImg/60.png", Value = "60", Period = 60, KMode = "Trend", Mode = 9, enumKType = Common.Enum.EnumKType.M60, DateType = "yyyy-MM-dd HH:mm" });
            periodList.Add(new ToolBarItem() { Key = "/Static/ToolImg/120.png", Value = "120", Period = 120, KMode = "Trend", Mode = 12, enumKType = Common.Enum.EnumKType.M120, DateType = "yyyy-MM-dd HH:mm" });
            periodList.Add(new ToolBarItem() { Key = "/Static/ToolImg/240.png", Value = "240", Period = 240, KMode = "Trend", Mode = 13, enumKType = Common.Enum.EnumKType.M240, DateType = "yyyy-MM-dd HH:mm" });
            periodList.Add(new ToolBarItem() { Key = "/Static/ToolImg/Y.png", Value = "任意", Period = 1, KMode = "Trend", Mode = 10, enumKType = Common.Enum.EnumKType.MN, DateType = "yyyy-MM-dd HH:mm" });

            MenuList2.ItemsSource = periodList;
            // MenuList3 is bound directly to GlobalCache.LineDrawingTool, so its positions are
            // that list's indices; MenuList3_SelectionChanged relies on those indices matching
            // LineMode values when it restores a selection by casting ThumbChart.DrawingMode to
            // int.
            MenuList3.ItemsSource = GlobalCache.LineDrawingTool;

            // Keeps the tool list highlighting the current mode when the mode changes elsewhere.
            // The handler ignores its argument and reads GlobalCache.CurrentLineMode instead; if
            // no item has that mode, FindIndex returns -1, which clears the selection.
            GlobalCache.OnLineModeChanged += (mode) =>
            {
                var index = GlobalCache.LineDrawingTool.FindIndex(s => s.Mode == GlobalCache.CurrentLineMode);
                MenuList3.SelectedIndex = index;
            };
        }

        private void WrapPanel_PreviewKeyDown(object sender, KeyEventArgs e)
        {

        }
        /// <summary>
        /// Handles clicks on the command button template. Only grids whose DataContext is a string
        /// pair from MenuList1 are acted on, so ToolBarItem period entries pass through untouched,
        /// and nothing happens unless the application's main window is a MainWindow.
        /// </summary>
        private void Grid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var target = sender as Grid;
            if (target != null)
            {
                if (!(target.DataContext is KeyValuePair<string, string>)) return;
                var item = (KeyValuePair<string, string>)target.DataContext;
                var main = Application.Current.MainWindow as MainWindow;

                if (main != null)
                {
                    switch (item.Value)
                    {
                        // Refresh reruns the K-line type selection, and does so only while the
                        // custom page is showing.
                        case "刷新":
                            if (main.ShowPage == "custom")
                            {
                                main.klineView.DoKLineTypeSelection();
                            }
                            break;
                        case "放大":
                            main.klineView.KeyPress(1, Key.Up);
                            break;
                        case "缩小":
                            main.klineView.KeyPress(1, Key.Down);
                            break;
                        // Clears the K-line subscriptions and the chart, then returns to a
                        // quotation page: the cfd page when SoftType is "CFDOnly", otherwise the
                        // futures page with its type list reset to the first entry. The returns
                        // end the handler just as break would, since nothing follows the switch.
                        case "主力合约":
                            GlobalCache.ClearKLineSub("");
                            main.klineView?.Clean();
                            if (GlobalCache.SoftType == "CFDOnly")
                            {
                                main.SetDisplay("cfd", true);
                                return;
                            }
                            else
                            {
                                main.quotationView.TypeList.SelectedIndex = 0;
                                main.SetDisplay("futures", true);
                                return;
                            }
                        // Like the case above but without cleaning the chart or resetting the type
                        // list; here the cfd page is chosen when SoftType is "CFD".
                        case "报价":
                        {
                            GlobalCache.ClearKLineSub("");
                            if (GlobalCache.SoftType == "CFD")
                            {
                                main.SetDisplay("cfd", true);
                                return;
                            }
                            else
                            {
                                main.SetDisplay("futures", true);
                                return;
                            }
                        }
                        // The chart view is first asked to step back. Only when GoBack returns 0
                        // is the view cleaned and navigation passed up, to the split dock when
                        // CustonViewFlag is set and otherwise to the main window. Any other
                        // result, or any page other than custom, leaves the display as it is.
                        case "返回":
                            if (main.ShowPage == "custom" && main.klineView != null)
                            {
                                if (main.klineView.GoBack() == 0)
                                {
                                    main.klineView?.Clean();
                                    if (main.klineView.CustonViewFlag)
                                    {
                                        main.kLineViewDock.GoBack();
                                    }
                                    else
                                    {
                                        main.GoBack();
                                    }
                                }
                            }
                            break;
                        // The order dialog opens modally, centred on the main window, and only
                        // when AppGlobal.ConfirmFlag is set; otherwise the click does nothing.
                        case "画线下单":
                            if (AppGlobal.ConfirmFlag)
                            {
                                var trade = new Dialog.LinePlaceOrder()
                                {
                                    Owner = Application.Current.MainWindow,
                                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                                };

                                trade.ShowDialog();
                            }
                            break;
                        // LineDrawingShowFlag keeps a single drawing tool window open: it is set
                        // before the window is shown, so further clicks are ignored until
                        // something clears it. The window is shown modelessly, so the chart stays
                        // usable while it is open.
                        case "画线工具":
                            if (!GlobalCache.LineDrawingShowFlag)
                            {
                                GlobalCache.LineDrawingShowFlag = true;
                                var line = new Dialog.LineDrawing();
                                line.Owner = main;    //这个要设置，否则会导致子窗体的Activated事件有问题
                                line.Owner = Application.Current.MainWindow;
                                line.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                                line.Show();
                            }
                            break;
                        // The price alert history window is a static instance on MainWindow, so
                        // repeated clicks show the same window.
                        case "预警":
                            MainWindow.WindowPriceAlertHisList.Show();
                            break;
                        // Only a true dialog result saves. GetValueOrDefault turns a null result
                        // into false, so closing the dialog saves nothing, and the view name is
                        // read from the dialog after it has closed.
                        case "保存页面":
                            Dialog.CustomViewManager CustomViewWindow = new Dialog.CustomViewManager();
                            CustomViewWindow.Owner = Application.Current.MainWindow;
                            CustomViewWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                            var result3 = CustomViewWindow.ShowDialog();
                            if (result3.GetValueOrDefault() == true)
                            {
                                main.kLineViewDock.SaveCustomView(CustomViewWindow.CustomViewName);
                            }
                            break;
                        // The first argument tells the dock which page the split starts from: 1
                        // for cfd and 2 for futures, each passed with that page's selected type
                        // index, or 0 and 0 from the custom page. The checks are separate ifs, not
                        // else-if, so each reads ShowPage after the block before it has run; on
                        // any other page nothing happens.
                        case "水平分割":
                            if (main.ShowPage == "cfd")
                            {
                                main.InCustomFlag = true;
                                main.kLineViewDock.SplitHorizontal(1, main.selectView.TypeList.SelectedIndex);
                                main.ChangeToCustom();
                            }
                            if (main.ShowPage == "futures")
                            {
                                main.InCustomFlag = true;
                                main.kLineViewDock.SplitHorizontal(2, main.quotationView.TypeList.SelectedIndex);
                                main.ChangeToCustom();
                            }
                            if (main.ShowPage == "custom")
                            {
                                main.InCustomFlag = true;
                                main.kLineViewDock.SplitHorizontal(0, 0);
                                main.ChangeToCustom();
                            }
                            break;
                        // Uses the same page mapping as the horizontal split, calling
                        // SplitVertical instead.
                        case "垂直分割":
                            if (main.ShowPage == "cfd")
                            {
                                main.InCustomFlag = true;
                                main.kLineViewDock.SplitVertical(1, main.selectView.TypeList.SelectedIndex);
                                main.ChangeToCustom();
                            }
                            if (main.ShowPage == "futures")
                            {
                                main.InCustomFlag = true;
                                main.kLineViewDock.SplitVertical(2, main.quotationView.TypeList.SelectedIndex);
                                main.ChangeToCustom();
                            }
                            if (main.ShowPage == "custom")
                            {
                                main.InCustomFlag = true;
                                main.kLineViewDock.SplitVertical(0, 0);
                                main.ChangeToCustom();
                            }
                            break;
                        // Removes a split through the dock whatever page is showing.
                        case "删除分割":
                            main.kLineViewDock.SplitDelete();
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Runs whenever the drawing tool selection changes, including when this handler or the
        /// OnLineModeChanged handler sets SelectedIndex. Show, Hide and Delete are one-shot
        /// actions: after acting, the selection is reset to the index of ThumbChart.DrawingMode,
        /// which raises this handler again with the earlier tool and sends it through the else
        /// branch below.
        /// </summary>
        private void MenuList3_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Each check re-reads SelectedItem, so after a reset the later checks see the restored
            // tool rather than the action just run.
            if (((IxreTo.AlsaRix.Core.LineItem)MenuList3.SelectedItem).Mode == LineMode.Show)
            {
                if (Application.Current.MainWindow is MainWindow main)
                {
                    // Makes drawings visible on the main chart and the three chart groups, then
                    // refreshes each canvas's thumbs with false.
                    main.klineView.StockChart.MainChart.ShowDraw(Visibility.Visible);
                    main.klineView.StockChart.ChartGroupA.ShowDraw(Visibility.Visible);
                    main.klineView.StockChart.ChartGroupB.ShowDraw(Visibility.Visible);
                    main.klineView.StockChart.ChartGroupC.ShowDraw(Visibility.Visible);
                    main.klineView.StockChart.MainChart.Canvas.UpdateThumb(false);
                    main.klineView.StockChart.ChartGroupA.Canvas.UpdateThumb(false);
                    main.klineView.StockChart.ChartGroupB.Canvas.UpdateThumb(false);
                    main.klineView.StockChart.ChartGroupC.Canvas.UpdateThumb(false);
                    main.klineView.StockChart.MainChart.Canvas.UpdateThumb(false);
                }
                MenuList3.SelectedIndex = (int)ThumbChart.DrawingMode;
            }

            // Hides drawings on all four charts without deleting them, so Show can make them
            // visible again.
            if (((IxreTo.AlsaRix.Core.LineItem)MenuList3.SelectedItem).Mode == LineMode.Hide)
            {
                if (Application.Current.MainWindow is MainWindow main)
                {
                    main.klineView.StockChart.MainChart.ShowDraw(Visibility.Collapsed);
                    main.klineView.StockChart.ChartGroupA.ShowDraw(Visibility.Collapsed);
                    main.klineView.StockChart.ChartGroupB.ShowDraw(Visibility.Collapsed);
                    main.klineView.StockChart.ChartGroupC.ShowDraw(Visibility.Collapsed);
                }
                MenuList3.SelectedIndex = (int)ThumbChart.DrawingMode;
            }

            // This else pairs only with the Delete check, so after Show or Hide has reset the
            // selection, the restored tool also reaches the else branch and is written back as the
            // mode.
            if (((IxreTo.AlsaRix.Core.LineItem)MenuList3.SelectedItem).Mode == LineMode.Delete)
            {
               
                if (Application.Current.MainWindow is MainWindow main)
                {
                    // Deletion asks first. Any answer other than OK keeps the drawings, and the
                    // selection is reset either way.
                    var result = MessageBox.Show("确定要删除所有画图吗？", "提示", MessageBoxButton.OKCancel);
                    if (result == System.Windows.MessageBoxResult.OK)
                    {
                        main.klineView.StockChart.MainChart.Canvas.DeleteAllThumb();
                        main.klineView.StockChart.ChartGroupA.Canvas.DeleteAllThumb();
                        main.klineView.StockChart.ChartGroupB.Canvas.DeleteAllThumb();
                        main.klineView.StockChart.ChartGroupC.Canvas.DeleteAllThumb();
                    }
                }
                MenuList3.SelectedIndex = (int)ThumbChart.DrawingMode; 
            }
            else
            {
                // A drawing tool becomes the mode in two places, ThumbChart.DrawingMode and
                // GlobalCache.CurrentLineMode; both are set here so they stay equal.
                ThumbChart.DrawingMode = ((IxreTo.AlsaRix.Core.LineItem)MenuList3.SelectedItem).Mode;
                GlobalCache.CurrentLineMode = ((IxreTo.AlsaRix.Core.LineItem)MenuList3.SelectedItem).Mode;
            }

            // Refreshes the cursor on all four canvases so it matches the new mode; this is
            // skipped when there is no chart view.
            var mw = Application.Current.MainWindow as MainWindow;
            if (mw != null && mw.klineView != null)
            {
                mw.klineView.StockChart.MainChart.Canvas.UpdateMouseCursor();
                mw.klineView.StockChart.ChartGroupA.Canvas.UpdateMouseCursor();
                mw.klineView.StockChart.ChartGroupB.Canvas.UpdateMouseCursor();
                mw.klineView.StockChart.ChartGroupC.Canvas.UpdateMouseCursor();
            }
        }

        /// <summary>
        /// A click in the period list calls both chart view handlers, the ordinary one and its MD
        /// counterpart. The null-conditional calls make this a no-op when no chart view exists.
        /// </summary>
        private void MenuList2_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (Application.Current.MainWindow is MainWindow main)
            {
                main.klineView?.ListViewItem_MouseLeftButtonUp();
                main.klineView?.ListViewItem_MouseLeftButtonUpMD();
            }
        }
    }
}
