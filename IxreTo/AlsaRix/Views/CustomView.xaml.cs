/*
 * Hosts a layout of market views that the user builds: each cell can be split in two, filled with
 * a CFD list, a futures list or a trend or K-line chart, and deleted again. The layout exists
 * twice. One copy is the WPF Grids under dynamicGrid. The other is a tree of FourGird nodes rooted
 * at Root, whose FourPanel entries record what each cell shows, so that Save, SaveCustomView and
 * LoadCustomView can write it as JSON and AddFourGird can rebuild the Grids from it. Every split
 * Grid puts the first half in cell 0, a GridSplitter in an Auto row or column 1, and the second
 * half in cell 2. A Border at row 2 or column 2 therefore belongs to its node's 01 slot, and any
 * other Border to its 00 slot. Mouse handlers on each Border set CurrentStackPanel, which the
 * split, delete, menu and load methods act on after FindIndex locates its node; SetHide, SetShow
 * and SetScale walk the same tree to zoom one cell and to store splitter proportions.
 */
using IxreTo.Core;
using IxreTo.AlsaRix.Core;
using IxreTo.AlsaRix.Dialog;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Common.Util;
using Entity;
using Common.Struct;

namespace IxreTo.AlsaRix.Views
{
    /// <summary>
    /// CustomView.xaml 的交互逻辑
    /// </summary>
    public partial class CustomView : UserControl
    {      
        /// <summary>
        /// Set to true while SplitHorizontal, SplitVertical and SplitDelete detach and re-add
        /// Borders, and set back to false when they finish; StackPanel_Unloaded reads it to tell
        /// unloads caused by these rearrangements from other unloads.
        /// </summary>
        private bool CustomOpt = false;
        /// <summary>
        /// 当次行情界面
        /// </summary>
        public Border CurrentStackPanel { get; set; }
        /// <summary>
        /// 前次选择中的KView界面
        /// </summary>
        private KLineView preSelectedKLineView = null;
        /// <summary>
        /// 当次KView界面
        /// </summary>
        public KLineView CurrentKLineView
        {
            // Returns the selected cell's content only when it is a KLineView. An empty cell, a
            // list view or no selection all give null, and KLineType_SelectionChanged uses that
            // null to ignore toolbar changes while no chart is selected.
            get
            {
                if (CurrentStackPanel != null && CurrentStackPanel.Child != null)
                {
                    var klineView = CurrentStackPanel.Child as KLineView;

                    if (klineView != null)
                        return klineView;
                }

                return null;
            }
        }
        //K线大菜单
        public ListView KLineType 
        {
            get 
            {
                // Fetches the toolbar period menu from the main window on every access. It returns
                // null when the main window is not a MainWindow. The constructor subscribes to
                // this list, so the main window must already exist when this control is created.
                var mainWindow = Application.Current.MainWindow as MainWindow;

                return mainWindow is MainWindow ? mainWindow.ToolBar.MenuList2 : null;
            }
        }
        /// <summary>
        /// 当次行情界面
        /// </summary>
        public CfdView CurrentQuotationView
        {
            // Uses the same test as CurrentCfdView: the selected cell's child cast to CfdView, or
            // null for an empty cell, a chart or no selection. LoadStockOnFenshi checks this
            // property to decide whether to rebuild the whole layout or convert only the selected
            // cell.
            get
            {
                if (CurrentStackPanel != null && CurrentStackPanel.Child != null)
                {
                    var cfdView = CurrentStackPanel.Child as CfdView;

                    if (cfdView != null)
                        return cfdView;
                }

                return null;
            }
        }
        /// <summary>
        /// 当次CFD界面
        /// </summary>
        public CfdView CurrentCfdView
        {
            // Not null only when the selected cell holds a CfdView, whether it was built as the
            // CFD list or the futures list. ViewType ("cfd" or "futures") tells the two apart.
            get
            {
                if (CurrentStackPanel != null && CurrentStackPanel.Child != null)
                {
                    var cfdView = CurrentStackPanel.Child as CfdView;

                    if (cfdView != null)
                        return cfdView;
                }

                return null;
            }
        }       
        /// <summary>
        /// 是否自定义分窗模式
        /// </summary>
        public bool InCustomFlag { get; set; }
        /// <summary>
        /// Background of every cell except the top or left half created by a first split. It is
        /// frozen in the constructor so that one instance can be shared by all those Borders.
        /// </summary>
        private SolidColorBrush solidColorBrush = new SolidColorBrush(Colors.Black);
        /// <summary>
        /// Border colour shared by every cell Border; each cell gets the same instance.
        /// </summary>
        private SolidColorBrush borderColor = new SolidColorBrush(Colors.White);
        /// <summary>
        /// Thickness of each GridSplitter. Dividing by AppGlobal.M11 counters the display scale
        /// when M11 is that scale factor: with M11 = 1.5 the splitter is about 2.67
        /// device-independent units, which still covers 4 physical pixels.
        /// </summary>
        private double XGridSplitterThikness = 4.0 / AppGlobal.M11;//DPI调整
        /// <summary>
        /// Cell border thickness, scaled the same way: 1 / M11, for example 0.8 units when M11 is
        /// 1.25.
        /// </summary>
        private double XBorderThickness = 1.0 / AppGlobal.M11;//DPI调整
        /// <summary>
        /// 基础结构
        /// </summary>
        private FourGird Root = new FourGird();
        /// <summary>
        /// 用来产生各界面键值
        /// </summary>
        private Random random = new Random(1);
        /// <summary>
        /// 用作隐藏或显示各界面
        /// </summary>
        private bool ShowFlag = true;
        #region 自定义界面初始化
        /// <summary>
        /// Wires up the toolbar period menu, decides from GlobalCache.SoftType which list entries
        /// the cell menu offers, and seeds Root with one node whose only cell is the XAML panel
        /// defaultAtackPanel, which is also the initial selection.
        /// </summary>
        public CustomView()
        {
            InitializeComponent();

            this.Loaded += KLineViewDock_Loaded;

            // Freezing makes the brush read-only so it can be shared by every Border that uses it;
            // any later attempt to change its colour would throw.
            solidColorBrush.Freeze();

            // Period changes made in the main toolbar are written into the selected chart's
            // FourPanel by KLineType_SelectionChanged. Reading KLineType here needs the MainWindow
            // to be in place already.
            KLineType.SelectionChanged += KLineType_SelectionChanged;

            // "CFD" shows both list entries in the cell menu, "CFDOnly" shows only the CFD list,
            // and any other value shows only the futures list.
            if (GlobalCache.SoftType == "CFD")
            {
                menuItemListCfd.Visibility = Visibility.Visible;
                menuItemListFutures.Visibility = Visibility.Visible;
            }
            else if (GlobalCache.SoftType == "CFDOnly")
            {
                menuItemListCfd.Visibility = Visibility.Visible;
                menuItemListFutures.Visibility = Visibility.Collapsed;
            }
            else
            {
                menuItemListCfd.Visibility = Visibility.Collapsed;
                menuItemListFutures.Visibility = Visibility.Visible;
            }
            //初始化窗口结构
            Root.Panel00 = defaultAtackPanel;
            // The starting cell is described as empty. TopLevel marks this node as the root, which
            // SplitDelete checks so that it collapses dynamicGrid itself instead of a nested Grid.
            Root.FourPanel00 = new FourPanel(){ EmptyFlag = true};
            Root.TopLevel = true;
            // GridLength00 is the first half's star weight, which SetShow and AddFourGird read
            // back.
            Root.GridLength00 = 1.0;        
            // Until the user clicks a cell, splits and menu actions target this XAML panel.
            CurrentStackPanel = defaultAtackPanel;         
        }
        #endregion
        #region KLineType大菜单选择
        /// <summary>
        /// Stores the period picked in the toolbar menu into the FourPanel of the selected chart
        /// cell and saves, so a reload reopens the chart with that period. It also runs when
        /// dynamicGrid_MouseLeftButtonDown syncs the menu to a clicked chart; that run writes back
        /// the chart's own period.
        /// </summary>
        private void KLineType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (CurrentKLineView != null)
            {
                ToolBarItem item = KLineType.SelectedItem as ToolBarItem;
                // The cell's row and column in its own Grid decide which slot of its node it
                // occupies.
                int r = Grid.GetRow(CurrentStackPanel);
                int c = Grid.GetColumn(CurrentStackPanel);                
                FourGird fourGird = FindIndex(CurrentStackPanel);
                // A cell that the search from Root cannot find leaves nothing to update, so the
                // method returns without saving.
                if (fourGird == null)
                    return;
                // Row 2 or column 2 means the cell is the second half of its node, so the period
                // goes to FourPanel01; any other position is the first half, FourPanel00.
                if (r == 2 || c == 2)
                {
                    fourGird.FourPanel01.KLineType = item.enumKType;
                }
                else
                {
                    fourGird.FourPanel00.KLineType = item.enumKType;
                }
                // Persisted only when auto-save is on; see Save for which tree is actually
                // written.
                Save();
            }
        }
        #endregion
        #region KView界面在Grid中动态加载
        private void KLineViewDock_Loaded(object sender, RoutedEventArgs e)
        {
        }
        #endregion

        #region 向CurrentStackPanel中加入KLine
        /// <summary>
        /// 分屏水平
        /// </summary>
        /// <param name="type"></param>
        /// <param name="selectedIndex"></param>
        public void SplitHorizontal(int type,int selectedIndex)
        {
            // Splits the selected cell into a top and a bottom half. The first call (InCustomFlag
            // false) throws away whatever dynamicGrid held and builds a fresh two-row root; later
            // calls split CurrentStackPanel inside the existing tree. Only one of the two blocks
            // runs per call, because InCustomFlag is set only at the end of the method.
            CustomOpt = true;
            //初始化分窗
            if (!InCustomFlag)
            {
                // Clearing children, columns and rows together leaves an empty grid, so the
                // indices 0, 1 and 2 used below start from a known layout.
                dynamicGrid.Children.Clear();
                dynamicGrid.ColumnDefinitions.Clear();
                dynamicGrid.RowDefinitions.Clear();
                FourPanel fourPanel00 = new FourPanel();
                fourPanel00.EmptyFlag = false;
                FourPanel fourpanel01 = new FourPanel();
                // The bottom half starts described as empty. The top half is marked non-empty even
                // when type is neither 1 nor 2 and it gets no content.
                fourpanel01.EmptyFlag = true;

                #region 上部
                Border stackPanel = new Border() { BorderThickness = new Thickness(XBorderThickness), BorderBrush = borderColor };
                // type 1 fills the top half with the CFD list and type 2 with the futures list.
                // MenuItem_Click passes 0, which leaves the top half without content.
                // selectedIndex presets the list's TypeList selection.
                if (type == 1)
                {
                    CfdView cfdView = new CfdView();
                    cfdView.ViewType = "cfd";
                    // OnSwitch is how a list asks for the zoom toggle handled by SetVisibility.
                    cfdView.OnSwitch += new Action<CfdView>(CfdView_OnSwitch);
                    cfdView.TypeList.SelectedIndex = selectedIndex;
                    stackPanel.Child = cfdView;
                    // PanelType is the value AddFourGird reads back: 1 rebuilds a CFD list, 2 a
                    // futures list, 3 a chart.
                    fourPanel00.PanelType = 1;
                }
                if (type == 2)
                {
                    CfdView futuresView = new CfdView();
                    futuresView.ViewType = "futures";
                    futuresView.OnSwitch += new Action<CfdView>(CfdView_OnSwitch);
                    futuresView.TypeList.SelectedIndex = selectedIndex;
                    stackPanel.Child = futuresView;
                    fourPanel00.PanelType = 2;
                }
                //添加到结构中
                Root = new FourGird();
                // A new Root replaces any earlier tree. HorizontalFlag true tells AddFourGird,
                // SetHide and SetShow that this node's halves sit in rows 0 and 2.
                Root.HorizontalFlag = true;
                Root.FourPanel00 = fourPanel00;
                Root.TopLevel = true;
                // Cell tags are "CFDD-" or "FUTU-" followed by a new GUID. The GUID keeps each
                // cell's key in GlobalCache.klineDic distinct, and the prefix later tells GoBack
                // which list to restore.
                stackPanel.Tag = "CFDD-" + Guid.NewGuid().ToString();
                // The top half gets a blue background instead of the shared black brush used for
                // other cells.
                stackPanel.Background = Brushes.Blue;
                // All four handlers are attached to every cell. Left button down and preview left
                // button up select the cell, right button up opens the cell menu on empty cells,
                // and Unloaded is checked against CustomOpt.
                stackPanel.MouseLeftButtonDown += dynamicGrid_MouseLeftButtonDown;
                stackPanel.MouseRightButtonUp += StackPanel_MouseRightButtonUp;
                stackPanel.PreviewMouseLeftButtonUp += StackPanel_PreviewMouseLeftButtonUp;
                stackPanel.Unloaded += StackPanel_Unloaded;
                Grid.SetColumn(stackPanel, 0);
                Grid.SetRow(stackPanel, 0);
                // Adding the Border to dynamicGrid and storing it as Panel00 keeps the visual cell
                // and its tree slot in step; FindIndex compares Borders by reference.
                dynamicGrid.Children.Add(stackPanel);
                Root.Panel00 = stackPanel;
                // One star row and one star column give the top cell all the space until the
                // bottom row is added.
                RowDefinition rowDefinition = new RowDefinition();
                rowDefinition.Height = new GridLength(1, GridUnitType.Star);
                Root.GridLength00 = 1.0;
                dynamicGrid.RowDefinitions.Add(rowDefinition);
                ColumnDefinition columnDefinition = new ColumnDefinition();
                columnDefinition.Width = new GridLength(1, GridUnitType.Star);
                Root.GridLength01 = 1.0;
                dynamicGrid.ColumnDefinitions.Add(columnDefinition);
                #endregion

                #region 下部
                // The bottom half is an empty black cell in row 2, the index that row will have
                // once the Auto splitter row is inserted at index 1 further down.
                stackPanel = new Border() { BorderThickness = new Thickness(XBorderThickness), BorderBrush = borderColor };               
                stackPanel.Tag = "CFDD-" + Guid.NewGuid().ToString();
                stackPanel.Background = solidColorBrush;
                stackPanel.MouseLeftButtonDown += dynamicGrid_MouseLeftButtonDown;
                stackPanel.MouseRightButtonUp += StackPanel_MouseRightButtonUp;
                stackPanel.PreviewMouseLeftButtonUp += StackPanel_PreviewMouseLeftButtonUp;
                stackPanel.Unloaded += StackPanel_Unloaded;
                Grid.SetColumn(stackPanel, 0);
                Grid.SetRow(stackPanel, 2);
                dynamicGrid.Children.Add(stackPanel);
                Root.Panel01 = stackPanel;
                // The empty description goes with the empty cell, so a save taken now records the
                // bottom half as having no content.
                Root.FourPanel01 = fourpanel01;
                rowDefinition = new RowDefinition();
                rowDefinition.Height = new GridLength(1, GridUnitType.Star);
                dynamicGrid.RowDefinitions.Add(rowDefinition);
                // The empty bottom half becomes the selection, so the next menu action fills it.
                CurrentStackPanel = stackPanel;
                #endregion

                // Inserting the Auto row at index 1 moves the bottom star row from index 1 to
                // index 2. The result is rows 0 (top), 1 (splitter) and 2 (bottom), the layout
                // every method in this class expects.
                rowDefinition = new RowDefinition();
                rowDefinition.Height = new GridLength(0, GridUnitType.Auto);
                dynamicGrid.RowDefinitions.Insert(1, rowDefinition);               
                // With ShowsPreview the splitter drags a preview line and resizes on release. When
                // it loses focus afterwards, GridSplitter_LostFocus stores the new ratio.
                GridSplitter gridSplitter = new GridSplitter();
                gridSplitter.LostFocus += GridSplitter_LostFocus;
                gridSplitter.ShowsPreview = true;
                gridSplitter.Height = XGridSplitterThikness;
                gridSplitter.HorizontalAlignment = HorizontalAlignment.Stretch;
                Grid.SetRow(gridSplitter, 1);
                // The splitter sits in row 1 with the default column 0. GridSplitter_LostFocus
                // relies on row 1 to recognise it as a horizontal split.
                dynamicGrid.Children.Add(gridSplitter);
            }
            if (InCustomFlag)
            {
                // The selected cell's row and column in its current Grid decide which slot of its
                // node is split.
                int row = Grid.GetRow(CurrentStackPanel);
                int column = Grid.GetColumn(CurrentStackPanel);
                FourGird fourGird = FindIndex(CurrentStackPanel);
                // Each nested split gives the child node its parent's Level + 1. A cell whose node
                // has Level above 2 is not split further, and the method returns before
                // InCustomFlag is set and before Save.
                if (fourGird.Level > 2)
                    return;
                // stackPanel is the Border in the selected slot, which is CurrentStackPanel
                // itself.
                Border stackPanel = (row == 2 || column == 2) ? fourGird.Panel01 : fourGird.Panel00;                
                // A node with neither a second panel nor a second sub-Grid holds a single cell, as
                // the root does after NewCustomView or a top-level SplitDelete. Its new bottom
                // half is added straight into dynamicGrid rather than into a nested Grid.
                if (fourGird.Panel01 == null && fourGird.Grid01 == null)
                {
                    RowDefinition rowDefinition = new RowDefinition();
                    FourPanel fourpanel01 = new FourPanel();
                    fourpanel01.EmptyFlag = true;
                    stackPanel = new Border() { BorderThickness = new Thickness(XBorderThickness), BorderBrush = borderColor };
                    stackPanel.Tag = "CFDD-" + Guid.NewGuid().ToString();
                    stackPanel.Background = solidColorBrush;
                    stackPanel.MouseLeftButtonDown += dynamicGrid_MouseLeftButtonDown;
                    stackPanel.MouseRightButtonUp += StackPanel_MouseRightButtonUp;
                    stackPanel.PreviewMouseLeftButtonUp += StackPanel_PreviewMouseLeftButtonUp;
                    stackPanel.Unloaded += StackPanel_Unloaded;
                    Grid.SetColumn(stackPanel, column);
                    // The new cell goes two rows below the selected one, for example from row 0 to
                    // row 2, leaving row 1 for the splitter.
                    Grid.SetRow(stackPanel, row + 2);
                    dynamicGrid.Children.Add(stackPanel);
                    fourGird.Panel01 = stackPanel;
                    fourGird.FourPanel01 = fourpanel01;
                    // The node becomes horizontal, so SetHide and SetShow treat its halves as rows
                    // from now on, whatever it was before.
                    fourGird.HorizontalFlag = true;
                    rowDefinition = new RowDefinition();
                    rowDefinition.Height = new GridLength(1, GridUnitType.Star);
                    fourGird.GridLength01 = 1.0;
                    // Adding a star row and then inserting an Auto row at index 1 turns the single
                    // star row into rows 0, 1 (Auto) and 2, the same pattern as the first split.
                    // Here the selection stays on the original cell rather than moving to the new
                    // one.
                    dynamicGrid.RowDefinitions.Add(rowDefinition);
                    rowDefinition = new RowDefinition();
                    rowDefinition.Height = new GridLength(0, GridUnitType.Auto);
                    dynamicGrid.RowDefinitions.Insert(1, rowDefinition);
                    GridSplitter gridSplitter = new GridSplitter();
                    gridSplitter.LostFocus += GridSplitter_LostFocus;
                    gridSplitter.ShowsPreview = true;
                    gridSplitter.Height = XGridSplitterThikness;
                    gridSplitter.HorizontalAlignment = HorizontalAlignment.Stretch;
                    Grid.SetRow(gridSplitter, 1);
                    dynamicGrid.Children.Add(gridSplitter);
                }
                else
                {
                    //从界面中删除当前stackpanel
                    Grid parentGrid = stackPanel.Parent as Grid;
                    // The selected cell is taken out of its Grid so it can be re-parented into a
                    // new two-cell Grid placed where it was. A WPF element can have only one
                    // parent, so it must be removed first.
                    parentGrid.Children.Remove(stackPanel);
                    stackPanel.MouseLeftButtonDown += dynamicGrid_MouseLeftButtonDown;
                    stackPanel.MouseRightButtonUp += StackPanel_MouseRightButtonUp;
                    stackPanel.PreviewMouseLeftButtonUp += StackPanel_PreviewMouseLeftButtonUp;
                    stackPanel.Unloaded += StackPanel_Unloaded;
                    //初始化并加入新stackpanel
                    Grid grid = new Grid();
                    // stackPanelAdd becomes the new empty bottom half next to the moved cell.
                    Border stackPanelAdd = new Border() { BorderThickness = new Thickness(XBorderThickness), BorderBrush = borderColor };
                    stackPanelAdd.Tag = "CFDD-" + Guid.NewGuid().ToString();
                    // If the selected cell was its node's second half, that slot becomes a child
                    // node; otherwise the first slot does.
                    if (row == 2 || column == 2)
                    {
                        // The child node is horizontal, one Level deeper and has equal weights of
                        // 1 and 1. Its FourParent link is what SplitDelete follows when it later
                        // collapses this node.
                        fourGird.FourGird01 = new FourGird() { FourParent = fourGird, HorizontalFlag = true,Level = fourGird.Level + 1, GridLength00 = 1.0, GridLength01 = 1.0 };
                        fourGird.FourGird01.Panel00 = stackPanel;
                        fourGird.FourGird01.Panel01 = stackPanelAdd;
                        // The moved cell's content description goes with it into the child's first
                        // slot. The parent's slot switches from a panel to the new Grid and child
                        // node, which keeps the tree in step with the visual nesting.
                        fourGird.FourGird01.FourPanel00 = fourGird.FourPanel01;
                        fourGird.FourGird01.FourPanel01 = new FourPanel() { EmptyFlag = true };
                        fourGird.Panel01 = null;
                        fourGird.FourPanel01 = null;
                        fourGird.Grid01 = grid;
                    }
                    else
                    {
                        // Same rewiring for a cell in the first slot: the node's Panel00 and
                        // FourPanel00 pair is replaced by Grid00 and the child node FourGird00.
                        fourGird.FourGird00 = new FourGird() { FourParent = fourGird, HorizontalFlag = true,Level = fourGird.Level + 1, GridLength00 = 1.0, GridLength01 = 1.0 };
                        fourGird.FourGird00.Panel00 = stackPanel;
                        fourGird.FourGird00.Panel01 = stackPanelAdd;
                        fourGird.FourGird00.FourPanel00 = fourGird.FourPanel00;
                        fourGird.FourGird00.FourPanel01 = new FourPanel() { EmptyFlag = true };                        
                        fourGird.Panel00 = null;
                        fourGird.FourPanel00 = null;
                        fourGird.Grid00 = grid;
                    }
                    // Inside the new Grid the moved cell is the top half at (0,0). Because it
                    // stays CurrentStackPanel, later row and column checks place it in the child
                    // node's first slot, which matches the rewiring above.
                    Grid.SetRow(stackPanel, 0);
                    Grid.SetColumn(stackPanel, 0);
                    // Two star rows and one star column, plus the Auto splitter row inserted at
                    // index 1 below, give the nested Grid rows 0, 1 and 2.
                    RowDefinition rowDefinition = new RowDefinition();
                    rowDefinition.Height = new GridLength(1, GridUnitType.Star);
                    grid.RowDefinitions.Add(rowDefinition);
                    rowDefinition = new RowDefinition();
                    rowDefinition.Height = new GridLength(1, GridUnitType.Star);
                    grid.RowDefinitions.Add(rowDefinition);
                    ColumnDefinition columnDefinition = new ColumnDefinition();
                    columnDefinition.Width = new GridLength(1, GridUnitType.Star);
                    grid.ColumnDefinitions.Add(columnDefinition);
                    grid.Children.Add(stackPanel);
                    // The new Grid takes over the row and column the moved cell had in its parent,
                    // so the surrounding layout does not change.
                    Grid.SetRow(grid, row);
                    Grid.SetColumn(grid, column);
                    stackPanelAdd.Background = solidColorBrush;
                    stackPanelAdd.MouseLeftButtonDown += dynamicGrid_MouseLeftButtonDown;
                    stackPanelAdd.MouseRightButtonUp += StackPanel_MouseRightButtonUp;
                    stackPanelAdd.PreviewMouseLeftButtonUp += StackPanel_PreviewMouseLeftButtonUp;
                    stackPanelAdd.Unloaded += StackPanel_Unloaded;
                    Grid.SetColumn(stackPanelAdd, 0);
                    // Row 2 is valid here only because the Auto row is inserted at index 1 a few
                    // lines further down.
                    Grid.SetRow(stackPanelAdd, 2);
                    grid.Children.Add(stackPanelAdd);
                    rowDefinition = new RowDefinition();
                    rowDefinition.Height = new GridLength(0, GridUnitType.Auto);
                    grid.RowDefinitions.Insert(1, rowDefinition);                    
                    GridSplitter gridSplitter = new GridSplitter();
                    gridSplitter.LostFocus += GridSplitter_LostFocus;
                    gridSplitter.ShowsPreview = true;
                    gridSplitter.Height = XGridSplitterThikness;
                    gridSplitter.HorizontalAlignment = HorizontalAlignment.Stretch;
                    Grid.SetRow(gridSplitter, 1);
                    grid.Children.Add(gridSplitter);
                    // The nested Grid is attached to the parent only after it is fully built.
                    parentGrid.Children.Add(grid);
                }
            }
            // Marks the layout as custom so the next split works on the existing tree. Save then
            // persists the change and CustomOpt is set back to false.
            InCustomFlag = true;
            Save();
            CustomOpt = false;
        }
        /// <summary>
        /// 分屏垂直
        /// </summary>
        /// <param name="type"></param>
        /// <param name="selectedIndex"></param>
        public void SplitVertical(int type, int selectedIndex)
        {
            // Mirror of SplitHorizontal that splits the selected cell into a left and a right
            // half, using columns 0 (left), 1 (Auto splitter) and 2 (right) instead of rows. The
            // same two paths apply: a fresh root on the first call, and growth of the existing
            // tree afterwards.
            CustomOpt = true;
            //初始化分窗
            if (!InCustomFlag)
            {
                dynamicGrid.Children.Clear();
                dynamicGrid.ColumnDefinitions.Clear();
                dynamicGrid.RowDefinitions.Clear();
                // Unlike in SplitHorizontal, EmptyFlag is not set on this description.
                FourPanel fourpanel00 = new FourPanel();

                #region 左部
                Border stackPanel = new Border() { BorderThickness = new Thickness(XBorderThickness), BorderBrush = borderColor };
                // type 1 gives the left half the CFD list and type 2 the futures list; 0 from
                // MenuItem_Click leaves it empty.
                if (type == 1)
                {
                    CfdView cfdView = new CfdView();
                    cfdView.ViewType = "cfd";
                    cfdView.OnSwitch += new Action<CfdView>(CfdView_OnSwitch);
                    cfdView.TypeList.SelectedIndex = selectedIndex;
                    stackPanel.Child = cfdView;
                    fourpanel00.PanelType = 1;
                }
                if (type == 2)
                {
                    CfdView futuresView = new CfdView();
                    futuresView.ViewType = "futures";
                    futuresView.OnSwitch += new Action<CfdView>(CfdView_OnSwitch);
                    futuresView.TypeList.SelectedIndex = selectedIndex;
                    stackPanel.Child = futuresView;
                    fourpanel00.PanelType = 2;
                }
                //添加到结构中
                Root = new FourGird();
                // HorizontalFlag false marks this root's halves as columns 0 and 2 for
                // AddFourGird, SetHide and SetShow.
                Root.HorizontalFlag = false;
                Root.FourPanel00 = fourpanel00;
                Root.TopLevel = true;
                stackPanel.Tag = "CFDD-" + Guid.NewGuid().ToString();
                // As in the horizontal split, the first half of a fresh root is blue.
                stackPanel.Background = Brushes.Blue;
                stackPanel.MouseLeftButtonDown += dynamicGrid_MouseLeftButtonDown;
                stackPanel.MouseRightButtonUp += StackPanel_MouseRightButtonUp;
                stackPanel.PreviewMouseLeftButtonUp += StackPanel_PreviewMouseLeftButtonUp;
                stackPanel.Unloaded += StackPanel_Unloaded;
                Grid.SetColumn(stackPanel, 0);
                Grid.SetRow(stackPanel, 0);
                dynamicGrid.Children.Add(stackPanel);
                Root.Panel00 = stackPanel;
                RowDefinition rowDefinition = new RowDefinition();
                rowDefinition.Height = new GridLength(1, GridUnitType.Star);
                Root.GridLength00 = 1.0;
                dynamicGrid.RowDefinitions.Add(rowDefinition);
                ColumnDefinition columnDefinition = new ColumnDefinition();
                columnDefinition.Width = new GridLength(1, GridUnitType.Star);
                dynamicGrid.ColumnDefinitions.Add(columnDefinition);
                #endregion

                #region 右部
                // The right half is an empty cell in column 2, the index that column will have
                // once the Auto splitter column is inserted at index 1.
                stackPanel = new Border() { BorderThickness = new Thickness(XBorderThickness), BorderBrush = borderColor };               
                stackPanel.Tag = "CFDD-" + Guid.NewGuid().ToString();
                stackPanel.Background = solidColorBrush;
                stackPanel.MouseLeftButtonDown += dynamicGrid_MouseLeftButtonDown;
                stackPanel.MouseRightButtonUp += StackPanel_MouseRightButtonUp;
                stackPanel.PreviewMouseLeftButtonUp += StackPanel_PreviewMouseLeftButtonUp;
                stackPanel.Unloaded += StackPanel_Unloaded;
                Grid.SetColumn(stackPanel, 2);
                Grid.SetRow(stackPanel, 0);
                dynamicGrid.Children.Add(stackPanel);
                Root.Panel01 = stackPanel;
                columnDefinition = new ColumnDefinition();
                Root.GridLength01 = 1.0;
                columnDefinition.Width = new GridLength(1, GridUnitType.Star);
                dynamicGrid.ColumnDefinitions.Add(columnDefinition);
                columnDefinition = new ColumnDefinition();
                columnDefinition.Width = new GridLength(0, GridUnitType.Auto);
                // Inserting the Auto column at index 1 moves the right star column to index 2,
                // matching the splitter in column 1 and the right cell in column 2.
                dynamicGrid.ColumnDefinitions.Insert(1, columnDefinition);
                GridSplitter gridSplitter = new GridSplitter();
                gridSplitter.LostFocus += GridSplitter_LostFocus;
                gridSplitter.ShowsPreview = true;
                // A vertical splitter sets Width. Its row stays at the default 0, which
                // GridSplitter_LostFocus uses to recognise it as a column splitter.
                gridSplitter.Width = XGridSplitterThikness;
                gridSplitter.HorizontalAlignment = HorizontalAlignment.Stretch;
                Grid.SetColumn(gridSplitter, 1);
                dynamicGrid.Children.Add(gridSplitter);
                // The empty right half becomes the selection.
                CurrentStackPanel = stackPanel;
                #endregion
            }
            if (InCustomFlag)
            {
                int row = Grid.GetRow(CurrentStackPanel);
                int column = Grid.GetColumn(CurrentStackPanel);
                FourGird fourGird = FindIndex(CurrentStackPanel);
                if (fourGird.Level > 2)
                    return;
                Border stackPanel = (row == 2 || column == 2) ? fourGird.Panel01 : fourGird.Panel00;             
                // Single-cell node: the new right half goes straight into dynamicGrid two columns
                // to the right of the selected cell, and the node switches to vertical.
                if (fourGird.Panel01 == null && fourGird.Grid01 == null)
                {
                    FourPanel fourpanel01 = new FourPanel();
                    fourpanel01.EmptyFlag = true;
                    stackPanel = new Border() { BorderThickness = new Thickness(XBorderThickness), BorderBrush = borderColor };
                    stackPanel.Tag = "CFDD-" + Guid.NewGuid().ToString();
                    stackPanel.Background = solidColorBrush;
                    stackPanel.MouseLeftButtonDown += dynamicGrid_MouseLeftButtonDown;
                    stackPanel.MouseRightButtonUp += StackPanel_MouseRightButtonUp;
                    stackPanel.PreviewMouseLeftButtonUp += StackPanel_PreviewMouseLeftButtonUp;
                    stackPanel.Unloaded += StackPanel_Unloaded;
                    Grid.SetColumn(stackPanel, column + 2);
                    Grid.SetRow(stackPanel, row);
                    dynamicGrid.Children.Add(stackPanel);
                    fourGird.Panel01 = stackPanel;
                    fourGird.FourPanel01 = fourpanel01;
                    fourGird.HorizontalFlag = false;
                    ColumnDefinition columnDefinition = new ColumnDefinition();
                    columnDefinition.Width = new GridLength(1, GridUnitType.Star);
                    fourGird.GridLength01 = 1.0;
                    // The star column is inserted right after the selected column, then the Auto
                    // column at index 1. Starting from one column this gives columns 0, 1 (Auto)
                    // and 2, with the new cell in column 2.
                    dynamicGrid.ColumnDefinitions.Insert(column + 1, columnDefinition);
                    columnDefinition = new ColumnDefinition();
                    columnDefinition.Width = new GridLength(0, GridUnitType.Auto);
                    dynamicGrid.ColumnDefinitions.Insert(1, columnDefinition);
                    GridSplitter gridSplitter = new GridSplitter();
                    gridSplitter.LostFocus += GridSplitter_LostFocus;
                    gridSplitter.ShowsPreview = true;
                    gridSplitter.Width = XGridSplitterThikness;
                    gridSplitter.HorizontalAlignment = HorizontalAlignment.Stretch;
                    Grid.SetColumn(gridSplitter, 1);
                    dynamicGrid.Children.Add(gridSplitter);
                }
                else
                {
                    //从界面中删除当前stackpanel
                    Grid parentGrid = stackPanel.Parent as Grid;
                    // The selected cell is detached before it is re-parented into the nested Grid
                    // built below.
                    parentGrid.Children.Remove(stackPanel);
                    stackPanel.MouseLeftButtonDown += dynamicGrid_MouseLeftButtonDown;
                    stackPanel.MouseRightButtonUp += StackPanel_MouseRightButtonUp;
                    stackPanel.PreviewMouseLeftButtonUp += StackPanel_PreviewMouseLeftButtonUp;
                    stackPanel.Unloaded += StackPanel_Unloaded;
                    //初始化并加入新stackpanel
                    Grid grid = new Grid();
                    Border stackPanelAdd = new Border() { BorderThickness = new Thickness(XBorderThickness), BorderBrush = borderColor };
                    stackPanelAdd.Tag = "CFDD-" + Guid.NewGuid().ToString();
                    if (row == 2 || column == 2)
                    {
                        // Child node for a cell in the second slot: vertical, one Level deeper,
                        // equal weights, and a FourParent back link.
                        fourGird.FourGird01 = new FourGird() { FourParent = fourGird, HorizontalFlag = false, Level = fourGird.Level + 1, GridLength00 = 1.0, GridLength01 = 1.0 };
                        fourGird.FourGird01.Panel00 = stackPanel;
                        fourGird.FourGird01.Panel01 = stackPanelAdd;
                        fourGird.FourGird01.FourPanel00 = fourGird.FourPanel01;
                        fourGird.FourGird01.FourPanel01 = new FourPanel() { EmptyFlag = true };
                        fourGird.Panel01 = null;
                        fourGird.FourPanel01 = null;
                        fourGird.Grid01 = grid;
                    }
                    else
                    {
                        // Child node for a cell in the first slot; the parent's Panel00 and
                        // FourPanel00 give way to Grid00 and FourGird00.
                        fourGird.FourGird00 = new FourGird() { FourParent = fourGird, HorizontalFlag = false, Level = fourGird.Level + 1, GridLength00 = 1.0, GridLength01 = 1.0 };
                        fourGird.FourGird00.Panel00 = stackPanel;
                        fourGird.FourGird00.Panel01 = stackPanelAdd;
                        fourGird.FourGird00.FourPanel00 = fourGird.FourPanel00;
                        fourGird.FourGird00.FourPanel01 = new FourPanel() { EmptyFlag = true };
                        fourGird.Panel00 = null;
                        fourGird.FourPanel00 = null;
                        fourGird.Grid00 = grid;
                    }
                    // The moved cell becomes the left half at (0,0) of the nested Grid, which
                    // again puts CurrentStackPanel in the child node's first slot.
                    Grid.SetRow(stackPanel, 0);
                    Grid.SetColumn(stackPanel, 0);
                    // One star row and two star columns, plus the Auto column inserted at index 1
                    // below, give columns 0, 1 and 2.
                    RowDefinition rowDefinition = new RowDefinition();
                    rowDefinition.Height = new GridLength(1, GridUnitType.Star);
                    grid.RowDefinitions.Add(rowDefinition);
                    ColumnDefinition columnDefinition = new ColumnDefinition();
                    columnDefinition.Width = new GridLength(1, GridUnitType.Star);
                    grid.ColumnDefinitions.Add(columnDefinition);
                    columnDefinition = new ColumnDefinition();
                    columnDefinition.Width = new GridLength(1, GridUnitType.Star);
                    grid.ColumnDefinitions.Add(columnDefinition);
                    grid.Children.Add(stackPanel);
                    Grid.SetRow(grid, row);
                    Grid.SetColumn(grid, column);
                    stackPanelAdd.Background = solidColorBrush;
                    stackPanelAdd.MouseLeftButtonDown += dynamicGrid_MouseLeftButtonDown;
                    stackPanelAdd.MouseRightButtonUp += StackPanel_MouseRightButtonUp;
                    stackPanelAdd.PreviewMouseLeftButtonUp += StackPanel_PreviewMouseLeftButtonUp;
                    stackPanelAdd.Unloaded += StackPanel_Unloaded;
                    // Column 2 is valid only once the Auto column is inserted at index 1.
                    Grid.SetColumn(stackPanelAdd, 2);
                    Grid.SetRow(stackPanelAdd, 0);
                    grid.Children.Add(stackPanelAdd);
                    columnDefinition = new ColumnDefinition();
                    columnDefinition.Width = new GridLength(0, GridUnitType.Auto);
                    grid.ColumnDefinitions.Insert(1, columnDefinition);
                    GridSplitter gridSplitter = new GridSplitter();
                    gridSplitter.LostFocus += GridSplitter_LostFocus;
                    gridSplitter.ShowsPreview = true;
                    gridSplitter.Width = XGridSplitterThikness;
                    gridSplitter.HorizontalAlignment = HorizontalAlignment.Stretch;
                    Grid.SetColumn(gridSplitter, 1);
                    grid.Children.Add(gridSplitter);
                    // The nested Grid takes the moved cell's former row and column in the parent
                    // Grid.
                    parentGrid.Children.Add(grid);
                }
            }
            InCustomFlag = true;
            Save();
            CustomOpt = false;
        }
        #endregion
        private void StackPanel_Unloaded(object sender, RoutedEventArgs e)
        {
            if (!CustomOpt)
            {
            }
        }
        #region 删除CurrentStackPanel删除TAB项
        /// <summary>
        /// 分屏删除
        /// </summary>
        public void SplitDelete()
        {
            // Removes the selected cell and lets its sibling take over the space of the pair. If
            // the sibling is a single cell, that cell replaces the pair. If it is a subtree, the
            // subtree's contents move up one level into the current node. CurrentStackPanel moves
            // to the surviving cell, or to the first cell found in the surviving subtree.
            CustomOpt = true;
            int row = Grid.GetRow(CurrentStackPanel);
            int column = Grid.GetColumn(CurrentStackPanel);
            // Without a node for the selected cell there is nothing to delete.
            FourGird fourGrid = FindIndex(CurrentStackPanel);
            if (fourGrid == null)
                return;
            // deletePanel is the selected cell. panel and fourPanel are the sibling leaf and its
            // description, and grid and fourgrid are the sibling sub-Grid and node, all taken from
            // the opposite slot by the row-2-or-column-2 rule.
            Border deletePanel = (row == 2 || column == 2 ? fourGrid.Panel01 : fourGrid.Panel00);
            Border panel = (row == 2 || column == 2 ? fourGrid.Panel00 : fourGrid.Panel01);
            FourPanel fourPanel = (row == 2 || column == 2 ? fourGrid.FourPanel00 : fourGrid.FourPanel01);
            Grid grid = (row == 2 || column == 2 ? fourGrid.Grid00 : fourGrid.Grid01);
            FourGird fourgrid = (row == 2 || column == 2 ? fourGrid.FourGird00 : fourGrid.FourGird01);
            // A node with neither a sibling leaf nor a sibling subtree holds only this cell, such
            // as a single-cell root. There is nothing to merge into, so the last cell is kept.
            if (panel == null && fourgrid == null)
                return;
            Grid parentGrid = deletePanel.Parent as Grid;
            // Clearing the parent Grid removes the deleted cell, its sibling and the splitter in
            // one step; the survivor is added back below.
            parentGrid.Children.Clear();
            // The sibling is a single cell, so it simply replaces the pair.
            if (panel != null && fourgrid == null)//非4窗口
            {
                CurrentStackPanel = panel;
                // At the root, the surviving cell becomes the root's only panel in dynamicGrid and
                // the second slot is emptied, so the root is again a single-cell node.
                if (fourGrid.TopLevel)
                {
                    fourGrid.Panel01 = null;
                    fourGrid.Panel00 = panel;
                    fourGrid.FourPanel00 = fourPanel;
                    fourGrid.FourPanel01 = null;
                    // Calling RemoveAt(1) twice removes the original indices 1 and 2, the splitter
                    // definition and the second half, leaving only definition 0. The Count > 1
                    // guards skip the direction that was not split: a horizontal root has three
                    // rows but one column, a vertical one the reverse.
                    if (parentGrid.RowDefinitions.Count > 1)
                    {
                        parentGrid.RowDefinitions.RemoveAt(1);
                        parentGrid.RowDefinitions.RemoveAt(1);
                    }
                    if (parentGrid.ColumnDefinitions.Count > 1)
                    {
                        parentGrid.ColumnDefinitions.RemoveAt(1);
                        parentGrid.ColumnDefinitions.RemoveAt(1);
                    }
                    // Placing the survivor at (0,0) in Panel00 lets a later split extend
                    // dynamicGrid directly.
                    Grid.SetRow(panel, 0);
                    Grid.SetColumn(panel, 0);
                    parentGrid.Children.Add(panel);
                }
                else
                {
                    // For a nested node the pair's Grid itself is replaced. Its own row and column
                    // in the grandparent Grid tell which slot of FourParent it filled.
                    row = Grid.GetRow(parentGrid);
                    column = Grid.GetColumn(parentGrid);
                    Grid grandGrid = parentGrid.Parent as Grid;
                    // Removing the nested Grid and adding the surviving cell at the same position
                    // collapses one level. The parent node's slot switches from a child node back
                    // to this panel and its description, so the current node drops out of the
                    // tree.
                    grandGrid.Children.Remove(parentGrid);
                    if (row == 2 || column == 2)
                    {
                        fourGrid.FourParent.FourPanel01 = fourPanel;
                        fourGrid.FourParent.FourGird01 = null;
                        fourGrid.FourParent.Grid01 = null;
                        fourGrid.FourParent.Panel01 = panel;
                    }
                    else
                    {
                        fourGrid.FourParent.FourPanel00 = fourPanel;
                        fourGrid.FourParent.FourGird00 = null;
                        fourGrid.FourParent.Grid00 = null;
                        fourGrid.FourParent.Panel00 = panel;
                    }
                    // The surviving cell takes the position the nested Grid had, so the
                    // grandparent's layout is unchanged.
                    Grid.SetRow(panel,row);
                    Grid.SetColumn(panel, column);
                    grandGrid.Children.Add(panel);
                }
            }
            else//4窗口
            {
                // The sibling is a subtree, so the selection moves to its first leaf as found by
                // FindDockPanel.
                CurrentStackPanel = FindDockPanel(fourgrid);
                // parts are the subtree Grid's two halves, cells or deeper Grids, without the
                // splitter. nestedSplitter is kept so it can move along with them.
                List<UIElement> parts = grid.Children.Cast<UIElement>().Where(x => !(x is GridSplitter)).ToList();
                GridSplitter nestedSplitter = grid.Children.OfType<GridSplitter>().FirstOrDefault();
                int r = Grid.GetRow(parts[0]);
                int c = Grid.GetColumn(parts[0]);
                // A part at (2,0) or (0,2) gives c + r == 2 and is the second half. For example,
                // if the Children list holds the bottom cell first, firstIsLowerRight is true and
                // left becomes parts[1].
                bool firstIsLowerRight = (c + r) == 2;
                UIElement left = firstIsLowerRight ? parts[1] : parts[0];
                UIElement right = firstIsLowerRight ? parts[0] : parts[1];
                // The subtree Grid is emptied so its children can be added to parentGrid, since
                // each element may have only one parent.
                grid.Children.Clear();
                // parentGrid takes over the subtree's row and column layout; each definition is
                // copied with its Value used as a star weight.
                parentGrid.RowDefinitions.Clear();
                parentGrid.ColumnDefinitions.Clear();
                foreach (RowDefinition rowIndex in grid.RowDefinitions)
                {
                    RowDefinition rd = new RowDefinition();
                    rd.Height = new GridLength(rowIndex.Height.Value, GridUnitType.Star);
                    parentGrid.RowDefinitions.Add(rd);
                }
                foreach (ColumnDefinition columnIndex in grid.ColumnDefinitions)
                {
                    ColumnDefinition cd = new ColumnDefinition();
                    cd.Width = new GridLength(columnIndex.Width.Value, GridUnitType.Star);
                    parentGrid.ColumnDefinitions.Add(cd);
                }
                // The two halves and the splitter keep their own row and column attached values,
                // so they land in the same positions within parentGrid.
                parentGrid.Children.Add(left);
                parentGrid.Children.Add(right);
                if (nestedSplitter != null)
                    parentGrid.Children.Add(nestedSplitter);
                row = Grid.GetRow(parentGrid);
                column = Grid.GetColumn(parentGrid);
                // Each half is either a cell, which becomes this node's panel, or a deeper Grid,
                // whose node becomes this node's child with FourParent pointed here. Either way
                // the tree is one level shorter.
                if(left is Border)
                {
                    fourGrid.Grid00 = null;
                    fourGrid.FourGird00 = null;
                    fourGrid.Panel00 = left as Border;
                }
                else
                {
                    fourGrid.Grid00 = fourgrid.Grid00;
                    fourGrid.FourGird00 = fourgrid.FourGird00;
                    fourGrid.FourGird00.FourParent = fourGrid;
                    fourGrid.Panel00 = null;
                }
                if (right is Border)
                {
                    fourGrid.Grid01 = null;
                    fourGrid.FourGird01 = null;
                    fourGrid.Panel01 = right as Border;
                }
                else
                {
                    fourGrid.Grid01 = fourgrid.Grid01;
                    fourGrid.FourGird01 = fourgrid.FourGird01;
                    fourGrid.FourGird01.FourParent = fourGrid;
                    fourGrid.Panel01 = null;
                }
            }
            // Both kinds of merge end with Save and CustomOpt set back to false.
            Save();
            CustomOpt = false;
        }
        /// <summary>
        /// 保存指定自定义栏位
        /// </summary>
        /// <param name="viewName"></param>
        public void SaveCustomView(string viewName)
        {
            // Stores Root under viewName in GlobalCache.CustomViewList. An existing entry with
            // that name gets the tree replaced; otherwise a new entry is appended. The entry holds
            // Root itself, so later edits to the layout also change that entry and are written by
            // Save.
            CustomViewPage customView = GlobalCache.CustomViewList.FirstOrDefault(s => s.ViewName == viewName);
            if (customView == null)
            {
                GlobalCache.CustomViewList.Add(new CustomViewPage()
                {
                    ViewName = viewName,
                    View = Root
                });
            }
            else
            {
                customView.View = Root;
            }
            // OpenOrCreate keeps the old bytes, so SetLength to the new size cuts off a longer
            // previous file before writing. Without it, shorter JSON would leave stale bytes at
            // the end.
            using (System.IO.FileStream stream = new System.IO.FileStream(GlobalCache.CustomPagePath, System.IO.FileMode.OpenOrCreate))
            {
                JsonSerializerSettings setting = new JsonSerializerSettings();
                // FourParent links each child node back to its parent. Ignore skips such loops
                // instead of throwing, so the saved JSON has no parent links and AddFourGird
                // restores them on load.
                setting.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
                // The whole list is encoded as UTF-8 and written in one call. Unlike in Save,
                // errors here reach the caller.
                byte[] result = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(GlobalCache.CustomViewList, setting));
                stream.SetLength(result.Length);
                stream.Write(result, 0, result.Length);
            }
        }
        /// <summary>
        /// 保存当次自定义结构
        /// </summary>
        private void Save()
        {
            // Writes the same JSON as SaveCustomView, but only when AppGlobal.SplitAutoSave is on,
            // and it swallows any I/O or serialisation error so layout edits do not fail because
            // of the file. It serialises GlobalCache.CustomViewList, so the current Root is
            // written only when it is the View of one of its entries, as after SaveCustomView or
            // LoadCustomView.
            if (AppGlobal.SplitAutoSave)
            {
                try
                {
                    using (System.IO.FileStream stream = new System.IO.FileStream(GlobalCache.CustomPagePath, System.IO.FileMode.OpenOrCreate))
                    {
                        JsonSerializerSettings setting = new JsonSerializerSettings();
                        setting.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
                        byte[] result = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(GlobalCache.CustomViewList, setting));
                        stream.SetLength(result.Length);
                        stream.Write(result, 0, result.Length);
                    }
                }
                catch
                { }
            }
        }
        /// <summary>
        /// 新自定义行情界面
        /// </summary>
        public void NewCustomView()
        {
            // Starts an unsaved single-cell layout: a new root node, dynamicGrid reset to one star
            // row and one star column, and one empty selected cell in Panel00. InCustomFlag is set
            // so that the next split extends this tree instead of rebuilding it.
            Root = null;
            Root = new FourGird();
            Root.TopLevel = true;
            dynamicGrid.Children.Clear();
            dynamicGrid.RowDefinitions.Clear();
            dynamicGrid.ColumnDefinitions.Clear();
            RowDefinition rowDefinition = new RowDefinition();
            rowDefinition.Height = new GridLength(1, GridUnitType.Star);
            dynamicGrid.RowDefinitions.Add(rowDefinition);
            ColumnDefinition columnDefinition = new ColumnDefinition();
            columnDefinition.Width = new GridLength(1, GridUnitType.Star);
            dynamicGrid.ColumnDefinitions.Add(columnDefinition);
            Root.GridLength00 = 1.0;
            Border stackPanel = new Border() { BorderThickness = new Thickness(XBorderThickness), BorderBrush = borderColor };
            // The new cell is selected before its handlers are attached, so menu actions target it
            // at once.
            CurrentStackPanel = stackPanel;
            stackPanel.Tag = "CFDD-" + Guid.NewGuid().ToString();
            stackPanel.Background = solidColorBrush;
            stackPanel.MouseLeftButtonDown += dynamicGrid_MouseLeftButtonDown;
            stackPanel.MouseRightButtonUp += StackPanel_MouseRightButtonUp;
            stackPanel.PreviewMouseLeftButtonUp += StackPanel_PreviewMouseLeftButtonUp;
            stackPanel.Unloaded += StackPanel_Unloaded;
            Grid.SetColumn(stackPanel, 0);
            Grid.SetRow(stackPanel, 0);
            dynamicGrid.Children.Add(stackPanel);
            Root.Panel00 = stackPanel;
            // The cell is described as empty; nothing is saved until a later action calls Save or
            // SaveCustomView.
            Root.FourPanel00 = new FourPanel() { EmptyFlag = true };
            InCustomFlag = true;
        }
        /// <summary>
        /// 加载指定的自定义行情界面
        /// </summary>
        /// <param name="viewName"></param>
        public void LoadCustomView(string viewName)
        {
            // Drops the old tree and forces two collections with the finalizers run in between, so
            // the views of the previous layout can be released before a new set is built.
            Root = null;
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();

            // Looks the layout up by exact name in the in-memory list; the first match wins.
            CustomViewPage customView = GlobalCache.CustomViewList.FirstOrDefault(s => s.ViewName == viewName);

            // Root becomes the stored tree object itself. If the name is missing, Root is null
            // while InCustomFlag is still set, and dynamicGrid keeps its old content.
            Root = customView != null ? customView.View : null;
            InCustomFlag = true;

            if (customView != null)
            {
                // AddFourGird rebuilds every Grid, cell and view of the tree into dynamicGrid, and
                // refreshes the nodes' Panel and Grid references and FourParent links along the
                // way.
                AddFourGird(Root, dynamicGrid);
            }
        }
        #endregion
        /// <summary>
        /// Rebuilds one node into grid and recurses into its child nodes. The grid gets a first
        /// star row and column, then a second star row (HorizontalFlag) or column weighted by
        /// GridLength01, then an Auto splitter definition inserted at index 1. The first half thus
        /// sits at (0,0) and the second at (2,0) or (0,2). In a vertical node with GridLength00 = 1
        /// and GridLength01 = 1.5, the right half gets 1.5 / 2.5 = 60% of the width; in a
        /// horizontal node the first row is fixed at weight 1.
        /// </summary>
        private void AddFourGird(FourGird fourGird, Grid grid)
        {
            grid.Children.Clear();
            grid.RowDefinitions.Clear();
            grid.ColumnDefinitions.Clear();
            RowDefinition rowDefinition = new RowDefinition();
            rowDefinition.Height = new GridLength(1, GridUnitType.Star);
            grid.RowDefinitions.Add(rowDefinition);
            ColumnDefinition columnDefinition = new ColumnDefinition();
            columnDefinition.Width = new GridLength(fourGird.GridLength00, GridUnitType.Star);
            grid.ColumnDefinitions.Add(columnDefinition);
            // rowIndex and columnIndex give the second half's cell. Both positions assume the Auto
            // definition inserted at index 1 below.
            int rowIndex, columnIndex;
            if (fourGird.HorizontalFlag)
            {
                rowDefinition = new RowDefinition();
                rowDefinition.Height = new GridLength(fourGird.GridLength01, GridUnitType.Star);
                grid.RowDefinitions.Add(rowDefinition);
                rowIndex = 2;
                columnIndex = 0;
            }
            else
            {
                columnDefinition = new ColumnDefinition();
                columnDefinition.Width = new GridLength(fourGird.GridLength01, GridUnitType.Star);
                grid.ColumnDefinitions.Add(columnDefinition);
                rowIndex = 0;
                columnIndex = 2;
            }
            // The splitter row or column is always inserted, even for a node described with only
            // one slot.
            if (fourGird.HorizontalFlag)
            {
                rowDefinition = new RowDefinition();
                rowDefinition.Height = new GridLength(0, GridUnitType.Auto);
                grid.RowDefinitions.Insert(1, rowDefinition);
                GridSplitter gridSplitter = new GridSplitter();
                gridSplitter.LostFocus += GridSplitter_LostFocus;
                gridSplitter.ShowsPreview = true;
                gridSplitter.Height = XGridSplitterThikness;
                gridSplitter.HorizontalAlignment = HorizontalAlignment.Stretch;
                Grid.SetRow(gridSplitter, 1);
                grid.Children.Add(gridSplitter);
            }
            else
            {
                columnDefinition = new ColumnDefinition();
                columnDefinition.Width = new GridLength(0, GridUnitType.Auto);
                grid.ColumnDefinitions.Insert(1, columnDefinition);
                GridSplitter gridSplitter = new GridSplitter();
                gridSplitter.LostFocus += GridSplitter_LostFocus;
                gridSplitter.ShowsPreview = true;
                gridSplitter.Width = XGridSplitterThikness;
                gridSplitter.HorizontalAlignment = HorizontalAlignment.Stretch;
                Grid.SetColumn(gridSplitter, 1);
                grid.Children.Add(gridSplitter);
            }
            // A stored first-slot description becomes a new black cell at (0,0). Each new cell
            // also becomes CurrentStackPanel, so after the rebuild the selection is the last cell
            // created.
            if (fourGird.FourPanel00 != null)
            {                
                FourPanel fourPanel00 = fourGird.FourPanel00;
                Border stackPanel = new Border() { BorderThickness = new Thickness(XBorderThickness), BorderBrush = borderColor };
                CurrentStackPanel = stackPanel;
                stackPanel.Tag = "CFDD-" + Guid.NewGuid().ToString();
                stackPanel.Background = solidColorBrush;
                stackPanel.MouseLeftButtonDown += dynamicGrid_MouseLeftButtonDown;
                stackPanel.MouseRightButtonUp += StackPanel_MouseRightButtonUp;
                stackPanel.PreviewMouseLeftButtonUp += StackPanel_PreviewMouseLeftButtonUp;
                stackPanel.Unloaded += StackPanel_Unloaded;
                Grid.SetColumn(stackPanel, 0);
                Grid.SetRow(stackPanel, 0);
                grid.Children.Add(stackPanel);
                // CustomSelected is set before the view is attached and cleared right after,
                // bracketing its construction. PanelType 1 and 2 rebuild the CFD and futures
                // lists.
                if (fourPanel00.PanelType == 1)
                {                    
                    CfdView cfdView = new CfdView();
                    cfdView.ViewType = "cfd";
                    cfdView.OnSwitch += new Action<CfdView>(CfdView_OnSwitch);
                    cfdView.CustonViewFlag = true;
                    cfdView.CustomSelected = true;
                    stackPanel.Child = cfdView;
                    cfdView.CustomSelected = false;
                }
                if (fourPanel00.PanelType == 2)
                {                   
                    CfdView futuresView = new CfdView();
                    futuresView.ViewType = "futures";
                    futuresView.OnSwitch += new Action<CfdView>(CfdView_OnSwitch);
                    futuresView.CustonViewFlag = true;
                    futuresView.CustomSelected = true;
                    stackPanel.Child = futuresView;
                    futuresView.CustomSelected = false;
                }
                // A chart cell looks up its quote by GoodsNo and CurrentDominantContract. If
                // found, a category id of 5 or more switches the tag to the futures prefix before
                // SubSingle subscribes, and the stored KLineType picks the trend view
                // (LoadStockOnFenshi) or a K-line period (LoadStock). If not found, the KLineView
                // is attached but nothing is loaded.
                if (fourPanel00.PanelType == 3)
                {
                    KLineView baseView = new KLineView();
                    baseView.OnSwitch += new Action<KLineView>(KLineView_OnSwitch);
                    baseView.CustonViewFlag = true;
                    baseView.CustomSelected = true;
                    stackPanel.Child = baseView;
                    Quote quote = BLL.BLLFactory.Instance.Quote.DataList.FirstOrDefault(s => s.GoodsNo == fourPanel00.GoodsNo && s.CurrentDominantContract == fourPanel00.CurrentDominantContract);
                    if (quote != null)
                    {
                        if (quote.GoodsCateId >= 5)
                        {
                            CurrentStackPanel.Tag = CurrentStackPanel.Tag.ToString().Replace("CFDD-", "FUTU-");
                        }
                        SubSingle(CurrentStackPanel.Tag.ToString(), quote);
                        if (fourPanel00.KLineType == Common.Enum.EnumKType.Trend)
                        {
                            baseView.LoadStockOnFenshi(quote);
                        }
                        else
                        {
                            baseView.LoadStock(quote, fourPanel00.KLineType);
                        }
                    }
                    baseView.CustomSelected = false;
                }
                // The new Border replaces whatever Panel00 held, so FindIndex finds the rebuilt
                // cells.
                fourGird.Panel00 = stackPanel;
            }
            // Second-slot description: same as above but placed at rowIndex and columnIndex.
            if (fourGird.FourPanel01 != null)
            {
                FourPanel fourPanel01 = fourGird.FourPanel01;
                Border stackPanel = new Border() { BorderThickness = new Thickness(XBorderThickness), BorderBrush = borderColor };
                CurrentStackPanel = stackPanel;
                stackPanel.Tag = "CFDD-" + Guid.NewGuid().ToString();
                stackPanel.Background = solidColorBrush;
                stackPanel.MouseLeftButtonDown += dynamicGrid_MouseLeftButtonDown;
                stackPanel.MouseRightButtonUp += StackPanel_MouseRightButtonUp;
                stackPanel.PreviewMouseLeftButtonUp += StackPanel_PreviewMouseLeftButtonUp;
                stackPanel.Unloaded += StackPanel_Unloaded;
                Grid.SetRow(stackPanel, rowIndex);
                Grid.SetColumn(stackPanel, columnIndex);
                grid.Children.Add(stackPanel);
                if (fourPanel01.PanelType == 1)
                {
                    CfdView cfdView = new CfdView();
                    cfdView.ViewType = "cfd";
                    cfdView.OnSwitch += new Action<CfdView>(CfdView_OnSwitch);
                    cfdView.CustonViewFlag = true;
                    cfdView.CustomSelected = true;
                    stackPanel.Child = cfdView;
                    cfdView.CustomSelected = false;
                }
                if (fourPanel01.PanelType == 2)
                {
                    CfdView futuresView = new CfdView();
                    futuresView.ViewType = "futures";
                    futuresView.OnSwitch += new Action<CfdView>(CfdView_OnSwitch);
                    futuresView.CustonViewFlag = true;
                    futuresView.CustomSelected = true;
                    stackPanel.Child = futuresView;
                    futuresView.CustomSelected = false;
                }
                // Here the KLineView is created only when the quote is found; otherwise the cell
                // stays without a view.
                if (fourPanel01.PanelType == 3)
                {
                    Quote quote = BLL.BLLFactory.Instance.Quote.DataList.FirstOrDefault(s => s.GoodsNo == fourPanel01.GoodsNo && s.CurrentDominantContract == fourPanel01.CurrentDominantContract);
                    if (quote != null)
                    {
                        KLineView baseView = new KLineView();
                        baseView.OnSwitch += new Action<KLineView>(KLineView_OnSwitch);
                        baseView.CustonViewFlag = true;
                        baseView.CustomSelected = true;
                        stackPanel.Child = baseView;
                        if (quote.GoodsCateId >= 5)
                        {
                            CurrentStackPanel.Tag = CurrentStackPanel.Tag.ToString().Replace("CFDD-", "FUTU-");
                        }
                        SubSingle(CurrentStackPanel.Tag.ToString(), quote);
                        if (fourPanel01.KLineType == Common.Enum.EnumKType.Trend)
                        {
                            baseView.LoadStockOnFenshi(quote);
                        }
                        else
                        {
                            baseView.LoadStock(quote, fourPanel01.KLineType);
                        }
                        baseView.CustomSelected = false;
                    }
                }
                // Panel01 now refers to the rebuilt cell, so that selection and delete find it.
                fourGird.Panel01 = stackPanel;
            }
            // A child node gets its own Grid in the first cell and the FourParent link that is not
            // serialised, and is then rebuilt recursively.
            if (fourGird.FourGird00 != null)
            {
                Grid childGrid00 = new Grid();
                Grid.SetColumn(childGrid00, 0);
                Grid.SetRow(childGrid00, 0);
                grid.Children.Add(childGrid00);
                fourGird.Grid00 = childGrid00;
                fourGird.FourGird00.FourParent = fourGird;
                AddFourGird(fourGird.FourGird00, childGrid00);
            }
            // The second child node's Grid goes into the second half and is rebuilt the same way.
            if (fourGird.FourGird01 != null)
            {
                Grid childGrid01 = new Grid();
                Grid.SetRow(childGrid01, (rowIndex + 2));
                Grid.SetColumn(childGrid01, columnIndex);
                grid.Children.Add(childGrid01);
                fourGird.Grid01 = childGrid01;
                fourGird.FourGird01.FourParent = fourGird;
                AddFourGird(fourGird.FourGird01, childGrid01);
            }
        }
        #region 循环各自定义界面以隐藏、显示KLineView
        /// <summary>
        /// 改变分屏界面的可见性
        /// </summary>
        /// <param name="obj"></param>
        private void CfdView_OnSwitch(CfdView obj)
        {
            // Both views raise OnSwitch to zoom. The Border around the sender identifies the cell
            // to keep visible, and a view not hosted directly in a Border is ignored.
            Border current = obj.Parent as Border;

            if (current != null)
                SetVisibility(current);
        }
        /// <summary>
        /// Same as CfdView_OnSwitch, but for charts.
        /// </summary>
        private void KLineView_OnSwitch(KLineView obj)
        {
            Border current = obj.Parent as Border;
            if (current != null)
                SetVisibility(current);
        }
        /// <summary>
        /// Switches between the zoomed and the normal layout. ShowFlag is one flag for the whole
        /// control, so the next OnSwitch from any cell restores all cells, whichever cell asked.
        /// The out results are not used.
        /// </summary>
        private void SetVisibility(Border current)
        {
            if (ShowFlag)
            {
                bool found0;
                SetHide(Root, current, out found0);
                ShowFlag = false;
            }
            else
            {
                bool found0;
                SetShow(Root, current, out found0);
                ShowFlag = true;
            }
        }
        /// <summary>
        /// 隐藏
        /// </summary>
        /// <param name="fourGrid"></param>
        /// <param name="current"></param>
        /// <param name="findFlag"></param>
        public void SetHide(FourGird fourGrid, Border current,out bool findFlag)
        {
            // Collapses everything in this subtree except current. find records whether current
            // was found here, so the caller leaves the Grid that contains it visible. A collapsed
            // cell also gets its row (HorizontalFlag) or column set to Auto; an Auto definition
            // whose content is collapsed takes no space, which hands its share to the remaining
            // star definitions.
            bool find = false;
            findFlag = false;
            if (fourGrid.Panel00 != null)
            {
                if (current != fourGrid.Panel00)
                {
                    fourGrid.Panel00.Visibility = Visibility.Collapsed;
                    int row = Grid.GetRow(fourGrid.Panel00);
                    int column = Grid.GetColumn(fourGrid.Panel00);
                    // Row 0 or 2 for a horizontal node, or column 0 or 2 for a vertical one, is
                    // the definition holding this cell; the splitter definition at index 1 is left
                    // alone.
                    if (fourGrid.HorizontalFlag)
                    {
                        Grid grid = fourGrid.Panel00.Parent as Grid;
                        if (grid != null)
                        {
                            if (row == 0)
                            {
                                grid.RowDefinitions[0].Height = new GridLength(0, GridUnitType.Auto);
                            }
                            if (row == 2)
                            {
                                grid.RowDefinitions[2].Height = new GridLength(0, GridUnitType.Auto);
                            }
                        }
                    }
                    else
                    {
                        Grid grid = fourGrid.Panel00.Parent as Grid;
                        if (grid != null)
                        {
                            if (column == 0)
                            {
                                grid.ColumnDefinitions[0].Width = new GridLength(0, GridUnitType.Auto);
                            }
                            if (column == 2)
                            {
                                grid.ColumnDefinitions[2].Width = new GridLength(0, GridUnitType.Auto);
                            }
                        }
                    }
                }
                else
                {
                    // This is the cell to keep: nothing is collapsed and both flags report it
                    // found.
                    find = true;
                    findFlag = true;
                }
            }
            // The second slot gets the same treatment as the first.
            if (fourGrid.Panel01 != null)
            {
                if (current != fourGrid.Panel01)
                {
                    fourGrid.Panel01.Visibility = Visibility.Collapsed;
                    int row = Grid.GetRow(fourGrid.Panel01);
                    int column = Grid.GetColumn(fourGrid.Panel01);
                    if (fourGrid.HorizontalFlag)
                    {
                        Grid grid = fourGrid.Panel01.Parent as Grid;
                        if (grid != null)
                        {
                            if (row == 0)
                            {
                                grid.RowDefinitions[0].Height = new GridLength(0, GridUnitType.Auto);
                            }
                            if (row == 2)
                            {
                                grid.RowDefinitions[2].Height = new GridLength(0, GridUnitType.Auto);
                            }
                        }
                    }
                    else
                    {
                        Grid grid = fourGrid.Panel01.Parent as Grid;
                        if (grid != null)
                        {
                            if (column == 0)
                            {
                                grid.ColumnDefinitions[0].Width = new GridLength(0, GridUnitType.Auto);
                            }
                            if (column == 2)
                            {
                                grid.ColumnDefinitions[2].Width = new GridLength(0, GridUnitType.Auto);
                            }
                        }
                    }
                }
                else
                {
                    find = true;
                    findFlag = true;
                }
            }
            // A subtree is searched first. Only if current is not inside it does the whole
            // sub-Grid collapse, with its row or column in this node's Grid set to Auto. Each
            // recursive call overwrites findFlag, so find carries the overall result to the end.
            if (fourGrid.FourGird00 != null)
            {
                SetHide(fourGrid.FourGird00, current, out findFlag);
                if (!findFlag)
                {
                    Grid parentGrid = fourGrid.Grid00.Parent as Grid;
                    if (parentGrid != null)
                    {
                        int row = Grid.GetRow(fourGrid.Grid00);
                        int column = Grid.GetColumn(fourGrid.Grid00);
                        fourGrid.Grid00.Visibility = Visibility.Collapsed;
                        if (fourGrid.HorizontalFlag)
                        {
                            if (row == 0)
                            {
                                parentGrid.RowDefinitions[0].Height = new GridLength(0, GridUnitType.Auto);
                            }
                            if (row == 2)
                            {
                                parentGrid.RowDefinitions[2].Height = new GridLength(0, GridUnitType.Auto);
                            }
                        }
                        else
                        {
                            if (column == 0)
                            {
                                parentGrid.ColumnDefinitions[0].Width = new GridLength(0, GridUnitType.Auto);
                            }
                            if (column == 2)
                            {
                                parentGrid.ColumnDefinitions[2].Width = new GridLength(0, GridUnitType.Auto);
                            }
                        }
                    }
                }
                else
                {
                    // The subtree contains current, so its Grid stays visible and this node
                    // reports current as found.
                    find = true;
                }
            }
            if (fourGrid.FourGird01 != null)
            {
                SetHide(fourGrid.FourGird01, current, out findFlag);
                if (!findFlag)
                {
                    Grid parentGrid = fourGrid.Grid01.Parent as Grid;
                    if (parentGrid != null)
                    {
                        int row = Grid.GetRow(fourGrid.Grid01);
                        int column = Grid.GetColumn(fourGrid.Grid01);
                        fourGrid.Grid01.Visibility = Visibility.Collapsed;
                        if (fourGrid.HorizontalFlag)
                        {
                            if (row == 0)
                            {
                                parentGrid.RowDefinitions[0].Height = new GridLength(0, GridUnitType.Auto);
                            }
                            if (row == 2)
                            {
                                parentGrid.RowDefinitions[2].Height = new GridLength(0, GridUnitType.Auto);
                            }
                        }
                        else
                        {
                            if (column == 0)
                            {
                                parentGrid.ColumnDefinitions[0].Width = new GridLength(0, GridUnitType.Auto);
                            }
                            if (column == 2)
                            {
                                parentGrid.ColumnDefinitions[2].Width = new GridLength(0, GridUnitType.Auto);
                            }
                        }
                    }
                }
                else
                {
                    find = true;
                }
            }
            // findFlag ends as true exactly when current lies somewhere in this subtree.
            findFlag = find;
        }
        /// <summary>
        /// 显示
        /// </summary>
        /// <param name="fourGrid"></param>
        /// <param name="current"></param>
        /// <param name="findFlag"></param>
        public void SetShow(FourGird fourGrid, Border current, out bool findFlag)
        {
            // Undoes SetHide for the whole subtree: every cell and sub-Grid becomes visible, and
            // each definition 0 or 2 gets its star weight back from GridLength00 or GridLength01.
            // current is not consulted, so all cells are shown no matter which one asked.
            bool find = false;
            findFlag = false;
            if (fourGrid.Panel00 != null)
            {
                fourGrid.Panel00.Visibility = Visibility.Visible;
                int row = Grid.GetRow(fourGrid.Panel00);
                int column = Grid.GetColumn(fourGrid.Panel00);
                if (fourGrid.HorizontalFlag)
                {
                    Grid grid = fourGrid.Panel00.Parent as Grid;
                    if (grid != null)
                    {
                        if (row == 0)
                        {
                            // GridLength00 = 1 and GridLength01 = 1.5, for example, restore a
                            // 40/60 split, the ratio last stored by SetScale.
                            grid.RowDefinitions[0].Height = new GridLength(fourGrid.GridLength00, GridUnitType.Star);
                        }
                        if (row == 2)
                        {
                            grid.RowDefinitions[2].Height = new GridLength(fourGrid.GridLength01, GridUnitType.Star);
                        }
                    }
                }
                else
                {
                    Grid grid = fourGrid.Panel00.Parent as Grid;
                    if (grid != null)
                    {
                        if (column == 0)
                        {
                            grid.ColumnDefinitions[0].Width = new GridLength(fourGrid.GridLength00, GridUnitType.Star);
                        }
                        if (column == 2)
                        {
                            grid.ColumnDefinitions[2].Width = new GridLength(fourGrid.GridLength01, GridUnitType.Star);
                        }
                    }
                }
            }
            if (fourGrid.Panel01 != null)
            {
                fourGrid.Panel01.Visibility = Visibility.Visible;
                int row = Grid.GetRow(fourGrid.Panel01);
                int column = Grid.GetColumn(fourGrid.Panel01);
                if (fourGrid.HorizontalFlag)
                {
                    Grid grid = fourGrid.Panel01.Parent as Grid;
                    if (grid != null)
                    {
                        if (row == 0)
                        {
                            grid.RowDefinitions[0].Height = new GridLength(fourGrid.GridLength00, GridUnitType.Star);
                        }
                        if (row == 2)
                        {
                            grid.RowDefinitions[2].Height = new GridLength(fourGrid.GridLength01, GridUnitType.Star);
                        }
                    }
                }
                else
                {
                    Grid grid = fourGrid.Panel01.Parent as Grid;
                    if (grid != null)
                    {
                        if (column == 0)
                        {
                            grid.ColumnDefinitions[0].Width = new GridLength(fourGrid.GridLength00, GridUnitType.Star);
                        }
                        if (column == 2)
                        {
                            grid.ColumnDefinitions[2].Width = new GridLength(fourGrid.GridLength01, GridUnitType.Star);
                        }
                    }
                }
            }
            // Child nodes are restored recursively before their own Grid is shown again and its
            // definition gets back its star weight.
            if (fourGrid.FourGird00 != null)
            {
                SetShow(fourGrid.FourGird00, current, out findFlag);
                Grid parentGrid = fourGrid.Grid00.Parent as Grid;
                if (parentGrid != null)
                {
                    int row = Grid.GetRow(fourGrid.Grid00);
                    int column = Grid.GetColumn(fourGrid.Grid00);
                    fourGrid.Grid00.Visibility = Visibility.Visible;
                    if (fourGrid.HorizontalFlag)
                    {
                        if (row == 0)
                        {
                            parentGrid.RowDefinitions[0].Height = new GridLength(fourGrid.GridLength00, GridUnitType.Star);
                        }
                        if (row == 2)
                        {
                            parentGrid.RowDefinitions[2].Height = new GridLength(fourGrid.GridLength01, GridUnitType.Star);
                        }
                    }
                    else
                    {
                        if (column == 0)
                        {
                            parentGrid.ColumnDefinitions[0].Width = new GridLength(fourGrid.GridLength00, GridUnitType.Star);
                        }
                        if (column == 2)
                        {
                            parentGrid.ColumnDefinitions[2].Width = new GridLength(fourGrid.GridLength01, GridUnitType.Star);
                        }
                    }
                }
                find = true;
            }
            if (fourGrid.FourGird01 != null)
            {
                SetShow(fourGrid.FourGird01, current, out findFlag);
                Grid parentGrid = fourGrid.Grid01.Parent as Grid;
                if (parentGrid != null)
                {
                    int row = Grid.GetRow(fourGrid.Grid01);
                    int column = Grid.GetColumn(fourGrid.Grid01);
                    fourGrid.Grid01.Visibility = Visibility.Visible;
                    if (fourGrid.HorizontalFlag)
                    {
                        if (row == 0)
                        {
                            parentGrid.RowDefinitions[0].Height = new GridLength(fourGrid.GridLength00, GridUnitType.Star);
                        }
                        if (row == 2)
                        {
                            parentGrid.RowDefinitions[2].Height = new GridLength(fourGrid.GridLength01, GridUnitType.Star);
                        }
                    }
                    else
                    {
                        if (column == 0)
                        {
                            parentGrid.ColumnDefinitions[0].Width = new GridLength(fourGrid.GridLength00, GridUnitType.Star);
                        }
                        if (column == 2)
                        {
                            parentGrid.ColumnDefinitions[2].Width = new GridLength(fourGrid.GridLength01, GridUnitType.Star);
                        }
                    }
                }
            }
            findFlag = find;
        }
        /// <summary>
        /// 查找当次界面指定标签在树结构中的位置
        /// </summary>
        /// <param name="stackPanel"></param>
        /// <returns></returns>
        public FourGird FindIndex(Border stackPanel)//查找指定的id的位置
        {
            // Searches the whole tree from Root by reference; a cell that is not in it gives null.
            return Find(Root, stackPanel);
        }
        /// <summary>
        /// 查找节点中指定的dockPanel
        /// </summary>
        /// <param name="fourGrid"></param>
        /// <returns></returns>
        public Border FindDockPanel(FourGird fourGrid)
        {
            // Depth-first: a node's own panels come before its subtrees, and the first slot before
            // the second, so the result is the top-left-most cell reachable. It is null only for a
            // subtree with no panels at all.
            if(fourGrid.Panel00 != null)
            {
                return fourGrid.Panel00;
            }
            if (fourGrid.Panel01 != null)
            {
                return fourGrid.Panel01;
            }
            if (fourGrid.FourGird00 != null)
            {
                Border result = FindDockPanel(fourGrid.FourGird00);
                if (result != null)
                {
                    return result;
                }
            }
            if (fourGrid.FourGird01 != null)
            {
                Border result = FindDockPanel(fourGrid.FourGird01);
                if (result != null)
                {
                    return result;
                }
            }
            return null;
        }
        /// <summary>
        /// 查找当次界面指定标签在树结构中的位置
        /// </summary>
        /// <param name="fourGird"></param>
        /// <param name="stackPanel"></param>
        /// <returns></returns>
        public FourGird Find(FourGird fourGird, Border stackPanel)//查找指定的id的位置
        {
            // Depth-first search by reference for the node whose Panel00 or Panel01 is stackPanel.
            // A match also writes CurrentR and CurrentC on that node, 0,0 for the first slot and
            // 0,1 for the second. A null node, or no match anywhere below it, returns null.
            if (null == fourGird)
            {
                return null;
            }
            else if (fourGird.Panel00 == stackPanel)
            {
                fourGird.CurrentR = 0;
                fourGird.CurrentC = 0;
                return fourGird;
            }
            else if (fourGird.Panel01 == stackPanel)
            {
                fourGird.CurrentR = 0;
                fourGird.CurrentC = 1;
                return fourGird;
            }
            // Subtrees are searched only when neither panel of this node matches.
            FourGird found = Find(fourGird.FourGird00, stackPanel);
            if (null != found)
            {
                return found;
            }
            found = Find(fourGird.FourGird01, stackPanel);
            if (null != found)
            {
                return found;
            }
            return null;
        }
        #endregion
        #region  LoadKLineView
        /// <summary>
        /// 当次界面加载KLine
        /// </summary>
        /// <param name="quote"></param>
        public void LoadStockOnFenshiNew(Quote quote)
        {
            // Puts a trend chart for quote into the selected cell, subscribes it, and records it
            // in the cell's slot as PanelType 3 with Trend. No menu sync, OnSwitch wiring or Save
            // happens here, and with no selection the call does nothing.
            if (CurrentStackPanel != null)
            {
                // A selected Border with no parent is re-added to dynamicGrid at its stored row
                // and column.
                if (CurrentStackPanel.Parent == null)//4窗口模式
                {
                    dynamicGrid.Children.Add(CurrentStackPanel);
                }

                KLineView baseView = new KLineView();
                baseView.CustonViewFlag = true;
                baseView.CustomSelected = true;
                CurrentStackPanel.Child = baseView;
                // Subscribes under the cell's current tag before loading, so klineDic maps this
                // cell to the goods.
                SubSingle(CurrentStackPanel.Tag.ToString(), quote);
                baseView.LoadStockOnFenshi(quote);
                int c = Grid.GetColumn(CurrentStackPanel);
                int r = Grid.GetRow(CurrentStackPanel);
                // Second slot (row 2 or column 2) versus first slot, as elsewhere; the previous
                // description of that slot is replaced.
                if (c == 2 || r == 2)
                {
                    FourGird fourGird = FindIndex(CurrentStackPanel);
                    fourGird.FourPanel01 = new FourPanel();
                    fourGird.FourPanel01.GoodsNo = quote.GoodsNo;
                    fourGird.FourPanel01.CurrentDominantContract = quote.CurrentDominantContract;
                    fourGird.FourPanel01.PanelType = 3;
                    fourGird.FourPanel01.KLineType = Common.Enum.EnumKType.Trend;
                }
                else
                {
                    FourGird fourGird = FindIndex(CurrentStackPanel);
                    fourGird.FourPanel00 = new FourPanel();
                    fourGird.FourPanel00.GoodsNo = quote.GoodsNo;
                    fourGird.FourPanel00.CurrentDominantContract = quote.CurrentDominantContract;
                    fourGird.FourPanel00.PanelType = 3;
                    fourGird.FourPanel00.KLineType = Common.Enum.EnumKType.Trend;
                }
            }
        }
        /// <summary>
        /// 当次界面加载KLine
        /// </summary>
        /// <param name="quote"></param>
        public void LoadStockOnFenshi(Quote quote)
        {
            // If the selected cell does not hold a list view, the whole layout is replaced by one
            // cell showing quote's trend chart under a fresh root. Otherwise only the selected
            // list cell is turned into the chart.
            if (CurrentQuotationView == null && CurrentCfdView == null)//初始化
            {
                InCustomFlag = true;
                Root = new FourGird();
                Root.TopLevel = true;
                dynamicGrid.Children.Clear();
                dynamicGrid.RowDefinitions.Clear();
                dynamicGrid.ColumnDefinitions.Clear();
                RowDefinition rowDefinition = new RowDefinition();
                rowDefinition.Height = new GridLength(1, GridUnitType.Star);
                dynamicGrid.RowDefinitions.Add(rowDefinition);
                ColumnDefinition columnDefinition = new ColumnDefinition();
                columnDefinition.Width = new GridLength(1, GridUnitType.Star);
                dynamicGrid.ColumnDefinitions.Add(columnDefinition);

                Border stackPanel = new Border() { BorderThickness = new Thickness(XBorderThickness), BorderBrush = borderColor };
                CurrentStackPanel = stackPanel;
                stackPanel.Unloaded += StackPanel_Unloaded;
                // A category id of 5 or more gets the "FUTU-" prefix and lower ids get "CFDD-"; an
                // id of 6, for example, gives a futures tag, so GoBack later restores the futures
                // list.
                if (quote.GoodsCateId >= 5)
                {
                    stackPanel.Tag = "FUTU-" + Guid.NewGuid().ToString();
                }
                else
                {
                    stackPanel.Tag = "CFDD-" + Guid.NewGuid().ToString();
                }
                stackPanel.Background = solidColorBrush;
                stackPanel.MouseLeftButtonDown += dynamicGrid_MouseLeftButtonDown;
                stackPanel.MouseRightButtonUp += StackPanel_MouseRightButtonUp;
                stackPanel.PreviewMouseLeftButtonUp += StackPanel_PreviewMouseLeftButtonUp;
                stackPanel.Unloaded += StackPanel_Unloaded;
                Grid.SetColumn(stackPanel, 0);
                Grid.SetRow(stackPanel, 0);
                dynamicGrid.Children.Add(stackPanel);
                KLineView baseView = new KLineView();
                baseView.CustonViewFlag = true;
                baseView.CustomSelected = true;
                stackPanel.Child = baseView;
                SubSingle(stackPanel.Tag.ToString(), quote);
                baseView.LoadStockOnFenshi(quote);
                // The single cell is recorded in the root's first slot with PanelType 3 and Trend,
                // which is enough for AddFourGird to reopen the chart.
                Root.Panel00 = stackPanel;
                Root.FourPanel00 = new FourPanel() { GoodsNo = quote.GoodsNo, CurrentDominantContract = quote.CurrentDominantContract, PanelType = 3, EmptyFlag = false, KLineType = Common.Enum.EnumKType.Trend };
            }
            else//当窗口
            {
                // The selected cell holds a list: its slot description is replaced with the chart
                // before the view itself is swapped.
                int column = Grid.GetColumn(CurrentStackPanel);
                int row = Grid.GetRow(CurrentStackPanel);
                if (column == 2 || row == 2)
                {
                    FourGird fourGird = FindIndex(CurrentStackPanel);
                    fourGird.FourPanel01 = new FourPanel();
                    fourGird.FourPanel01.GoodsNo = quote.GoodsNo;
                    fourGird.FourPanel01.CurrentDominantContract = quote.CurrentDominantContract;
                    fourGird.FourPanel01.PanelType = 3;
                    fourGird.FourPanel01.KLineType = Common.Enum.EnumKType.Trend;
                }
                else
                {
                    FourGird fourGird = FindIndex(CurrentStackPanel);
                    fourGird.FourPanel00 = new FourPanel();
                    fourGird.FourPanel00.GoodsNo = quote.GoodsNo;
                    fourGird.FourPanel00.CurrentDominantContract = quote.CurrentDominantContract;
                    fourGird.FourPanel00.PanelType = 3;
                    fourGird.FourPanel00.KLineType = Common.Enum.EnumKType.Trend;
                }
                // The tag prefix is switched in either direction to match the quote's category,
                // keeping the GUID part.
                if (quote.GoodsCateId >= 5)
                {
                    CurrentStackPanel.Tag = CurrentStackPanel.Tag.ToString().Replace("CFDD-", "FUTU-");
                }
                else
                {
                    CurrentStackPanel.Tag = CurrentStackPanel.Tag.ToString().Replace("FUTU-", "CFDD-");
                }
                // The new chart becomes preSelectedKLineView so the next click clears its
                // highlight, and its OnSwitch is wired to the zoom toggle before it is subscribed
                // and loaded.
                if (CurrentQuotationView != null)
                {
                    KLineView baseView = new KLineView();
                    preSelectedKLineView = baseView;
                    baseView.OnSwitch += new Action<KLineView>(KLineView_OnSwitch);
                    baseView.CustomSelected = true;
                    baseView.CustonViewFlag = true;
                    CurrentStackPanel.Child = baseView;
                    SubSingle(CurrentStackPanel.Tag.ToString(), quote);
                    baseView.LoadStockOnFenshi(quote);
                    return;
                }
                if (CurrentCfdView != null)
                {
                    KLineView baseView = new KLineView();
                    preSelectedKLineView = baseView;
                    baseView.OnSwitch += new Action<KLineView>(KLineView_OnSwitch); baseView.CustonViewFlag = true;
                    baseView.CustomSelected = true;
                    CurrentStackPanel.Child = baseView;
                 
                    baseView.LoadStockOnFenshi(quote);
                }
            }
        }
        public void GoBack()
        {
            // Replaces the selected cell's content with a list chosen from its tag: "FUTU" gives
            // the futures list and anything else the CFD list, and PanelType 2 or 1 is recorded in
            // the cell's slot. Here position (0,0) counts as the first slot and any other cell as
            // the second; for cells at (0,0), (2,0) and (0,2) this agrees with the
            // row-2-or-column-2 rule used elsewhere. An empty tag does nothing.
            string tag = CurrentStackPanel.Tag.ToString();
            if (!string.IsNullOrEmpty(tag))
            {
                int r = Grid.GetRow(CurrentStackPanel);
                int c = Grid.GetColumn(CurrentStackPanel);
                FourGird fourGird = FindIndex(CurrentStackPanel);
                if (tag.StartsWith("FUTU"))
                {
                    CfdView futuresView = new CfdView();
                    futuresView.ViewType = "futures";
                    futuresView.OnSwitch += new Action<CfdView>(CfdView_OnSwitch);                    
                    CurrentStackPanel.Child = futuresView;
                    if (r == 0 && c == 0)
                    {
                        fourGird.FourPanel00.PanelType = 2;
                    }
                    else
                    {
                        fourGird.FourPanel01.PanelType = 2;
                    }                    
                }
                else
                {
                    CfdView cfdView = new CfdView();
                    cfdView.ViewType = "cfd";
                    cfdView.OnSwitch += new Action<CfdView>(CfdView_OnSwitch);                    
                    CurrentStackPanel.Child = cfdView;
                    if (r == 0 && c == 0)
                    {
                        fourGird.FourPanel00.PanelType = 1;
                    }
                    else
                    {
                        fourGird.FourPanel01.PanelType = 1;
                    }
                }
                // Saved only when the tag is non-empty, since nothing changes otherwise.
                Save();
            }
        }
        #endregion
        #region 其他
        private void dynamicGrid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Selection on click: the previous chart loses its highlight, the clicked Border
            // becomes CurrentStackPanel, and if it holds a chart, that chart is highlighted and
            // remembered.
            if (preSelectedKLineView != null)
            {
                preSelectedKLineView.CustomSelected = false;
            }
            CurrentStackPanel = sender as Border;
            if (CurrentStackPanel != null && CurrentStackPanel.Child != null)
            {
                KLineView klineView = CurrentStackPanel.Child as KLineView;
                if (klineView != null)
                {
                    preSelectedKLineView = klineView;
                    //改变菜单                    
                    MainWindow mw = Application.Current.MainWindow as MainWindow;
                    if (mw != null)
                    {
                        // Selects the toolbar item matching the chart's CurrentType so the period
                        // menu stays in step. Changing SelectedItem raises
                        // KLineType_SelectionChanged, which writes that period into the cell's
                        // description and saves.
                        List<ToolBarItem> list = mw.ToolBar.MenuList2.ItemsSource as List<ToolBarItem>;
                        if (list != null)
                        {
                            foreach (ToolBarItem item in list)
                            {
                                if (item.enumKType == klineView.CurrentType)
                                {
                                    mw.ToolBar.MenuList2.SelectedItem = item;
                                    break;
                                }
                            }
                        }
                    }
                    klineView.CustomSelected = true;
                }
            }
        }

        /// <summary>
        /// 变更当前klineview
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StackPanel_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Same selection update as on mouse down, without the menu sync. As a Preview event it
            // tunnels from the Border before the hosted view receives it, so the cell is selected
            // even when the view handles the click itself.
            if (preSelectedKLineView != null)
            {
                preSelectedKLineView.CustomSelected = false;
            }
            CurrentStackPanel = sender as Border;
            if (CurrentStackPanel != null && CurrentStackPanel.Child != null)
            {
                KLineView klineView = CurrentStackPanel.Child as KLineView;
                if (klineView != null)
                {
                    preSelectedKLineView = klineView;
                    klineView.CustomSelected = true;
                }
            }
        }
        /// <summary>
        /// 对指定行情界面进行操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Row and column are read before any action. The split and delete cases change the
            // selection; the other cases use these values to pick the slot of the cell being
            // filled.
            int column = Grid.GetColumn(CurrentStackPanel);
            int row = Grid.GetRow(CurrentStackPanel);
            // Closes the cell menu first so that the contract dialog below opens without it.
            popupSelect.IsOpen = false;
            MenuItem menuItem = sender as MenuItem;
            if (menuItem != null)
            {
                string tag = menuItem.Tag.ToString();
                switch (tag)
                {
                    case "splitHorizontal":
                        {
                            // Type 0 passes no list: a first split leaves the original half empty,
                            // and later splits keep the cell's content.
                            SplitHorizontal(0, 0);
                        }
                        break;
                    case "splitVertical":
                        {
                            SplitVertical(0, 0);
                        }
                        break;
                    case "list":
                        {
                            // Puts the futures list in the selected cell and records it as
                            // PanelType 2 in the slot chosen by the row-2-or-column-2 rule.
                            CfdView futuresView = new CfdView();
                            futuresView.ViewType = "futures";
                            futuresView.OnSwitch += new Action<CfdView>(CfdView_OnSwitch);
                            futuresView.CustonViewFlag = true;
                            CurrentStackPanel.Child = futuresView;
                            if (column == 2 || row == 2)
                            {
                                FourGird fourGird = FindIndex(CurrentStackPanel);
                                fourGird.FourPanel01 = new FourPanel();
                                fourGird.FourPanel01.PanelType = 2;
                            }
                            else
                            {
                                FourGird fourGird = FindIndex(CurrentStackPanel);
                                fourGird.FourPanel00 = new FourPanel();
                                fourGird.FourPanel00.PanelType = 2;
                            }
                        }
                        break;
                    case "listCfd":
                        {
                            // Puts the CFD list in the selected cell and records it as PanelType
                            // 1.
                            CfdView cfdView = new CfdView();
                            cfdView.ViewType = "cfd";
                            cfdView.OnSwitch += new Action<CfdView>(CfdView_OnSwitch);
                            cfdView.CustonViewFlag = true;
                            CurrentStackPanel.Child = cfdView;
                            if (column == 2 || row == 2)
                            {
                                FourGird fourGird = FindIndex(CurrentStackPanel);
                                fourGird.FourPanel01 = new FourPanel();
                                fourGird.FourPanel01.PanelType = 1;
                            }
                            else
                            {
                                FourGird fourGird = FindIndex(CurrentStackPanel);
                                fourGird.FourPanel00 = new FourPanel();
                                fourGird.FourPanel00.PanelType = 1;
                            }
                        }
                        break;
                    case "trend":
                    case "kLine":
                        {
                            //期货合约选择
                            ContractSelect contractSelect = new ContractSelect();
                            contractSelect.Owner = Application.Current.MainWindow;
                            contractSelect.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
                            // ShowDialog blocks until the dialog closes; only an accepted (true)
                            // result builds a chart from SelectedQuote.
                            bool? result = contractSelect.ShowDialog();
                            if (result.Value)
                            {
                                KLineView baseView = new KLineView();
                                baseView.CustonViewFlag = true;
                                baseView.CustomSelected = true;
                                CurrentStackPanel.Child = baseView;
                                // The tag prefix is set from the chosen quote's category before
                                // SubSingle subscribes, so klineDic is keyed by the updated tag.
                                if (contractSelect.SelectedQuote.GoodsCateId >= 5)
                                {
                                    CurrentStackPanel.Tag = CurrentStackPanel.Tag.ToString().Replace("CFDD-", "FUTU-");
                                }
                                else
                                {
                                    CurrentStackPanel.Tag = CurrentStackPanel.Tag.ToString().Replace("FUTU-", "CFDD-");
                                }

                                SubSingle(CurrentStackPanel.Tag.ToString(), contractSelect.SelectedQuote);
                                // "trend" records Trend and loads with LoadStockOnFenshi; "kLine"
                                // records D1 and loads the daily K-line, so a reload reopens the
                                // same view.
                                if (column == 2 || row == 2)
                                {
                                    FourGird fourGird = FindIndex(CurrentStackPanel);
                                    fourGird.FourPanel01 = new FourPanel();
                                    fourGird.FourPanel01.GoodsNo = contractSelect.SelectedQuote.GoodsNo;
                                    fourGird.FourPanel01.CurrentDominantContract = contractSelect.SelectedQuote.CurrentDominantContract;
                                    fourGird.FourPanel01.PanelType = 3;
                                    if (tag == "trend")
                                    {
                                        fourGird.FourPanel01.KLineType = Common.Enum.EnumKType.Trend;
                                    }
                                    else
                                    {
                                        fourGird.FourPanel01.KLineType = Common.Enum.EnumKType.D1;
                                    }
                                }
                                else
                                {
                                    FourGird fourGird = FindIndex(CurrentStackPanel);
                                    fourGird.FourPanel00 = new FourPanel();
                                    fourGird.FourPanel00.GoodsNo = contractSelect.SelectedQuote.GoodsNo;
                                    fourGird.FourPanel00.CurrentDominantContract = contractSelect.SelectedQuote.CurrentDominantContract;
                                    fourGird.FourPanel00.PanelType = 3;
                                    if (tag == "trend")
                                    {
                                        fourGird.FourPanel00.KLineType = Common.Enum.EnumKType.Trend;
                                    }
                                    else
                                    {
                                        fourGird.FourPanel00.KLineType = Common.Enum.EnumKType.D1;
                                    }
                                }
                                if (tag == "trend")
                                {
                                    baseView.LoadStockOnFenshi(contractSelect.SelectedQuote);
                                }
                                else
                                {
                                    baseView.LoadStock(contractSelect.SelectedQuote, Common.Enum.EnumKType.D1);
                                }
                            }
                        }
                        break;
                    case "delete":
                        {
                            SplitDelete();
                        }
                        break;
                }
                // Saves after every menu action, including the splits and the delete, which have
                // already saved.
                Save();
            }
        }
        /// <summary>
        /// 各个界面的字体进行变更
        /// </summary>
        public void SetFont()
        {
            // Applies the current FontManager sizes to every cell view in the tree, starting at
            // Root.
            SetFont(Root);
        }
        /// <summary>
        /// 各个界面的字体进行变更
        /// </summary>
        /// <param name="grid"></param>
        private void SetFont(FourGird grid)
        {
            // Each panel is checked for a chart and for a list, and lists are routed by ViewType
            // "cfd" or "futures". Empty cells are skipped, and both subtrees are visited
            // recursively.
            if (grid.Panel00 != null)
            {
                KLineView kLineView = grid.Panel00.Child as KLineView;
                if (kLineView != null)
                {
                    SetKLineFont(kLineView);
                }
                CfdView cfdView = grid.Panel00.Child as CfdView;
                if (cfdView != null)
                {
                    if (cfdView.ViewType == "cfd")
                    {
                        SetCfdFont(cfdView);
                    }

                    if (cfdView.ViewType == "futures")
                    {
                        SetFuturesFont(cfdView);
                    }
                }
            }

            if (grid.Panel01 != null)
            {
                KLineView kLineView = grid.Panel01.Child as KLineView;
                if (kLineView != null)
                {
                    SetKLineFont(kLineView);
                }

                CfdView cfdView = grid.Panel01.Child as CfdView;
                if (cfdView != null)
                {
                    if (cfdView.ViewType == "cfd")
                    {
                        SetCfdFont(cfdView);
                    }
                    if (cfdView.ViewType == "futures")
                    {
                        SetFuturesFont(cfdView);
                    }
                }
            }

            if (grid.FourGird00 != null)
            {
                SetFont(grid.FourGird00);
            }
            if (grid.FourGird01 != null)
            {
                SetFont(grid.FourGird01);
            }
        }
        /// <summary>
        ///  Cfd界面字体设置
        /// </summary>
        /// <param name="cfdView"></param>
        private void SetCfdFont(CfdView cfdView)
        {
            // Some columns take their size through FontSize directly; others through entries in
            // myGrid.Resources, which reach whatever elements in the list refer to those keys.
            cfdView.columnIndex.FontSize = FontManager.Instance.QuoteListFont.IndexSize;
            cfdView.columnInstrumentName.FontSize = FontManager.Instance.QuoteListFont.InstrumentNameSize;
            cfdView.columnInstrumentCode.FontSize = FontManager.Instance.QuoteListFont.InstrumentCodeSize;

            cfdView.myGrid.Resources["columnLastPrice"] = FontManager.Instance.QuoteListFont.LastPriceSize;
            cfdView.myGrid.Resources["columnBidPrice"] = FontManager.Instance.QuoteListFont.BidPriceSize;
            cfdView.myGrid.Resources["columnAskPrice"] = FontManager.Instance.QuoteListFont.AskPriceSize;
            cfdView.myGrid.Resources["columnChangeAmount"] = FontManager.Instance.QuoteListFont.ChangeAmountSize;
            cfdView.myGrid.Resources["columnChangeRange"] = FontManager.Instance.QuoteListFont.ChangeRangeSize;
            cfdView.myGrid.Resources["columnBidVolume"] = FontManager.Instance.QuoteListFont.BidVolumeSize;
            cfdView.myGrid.Resources["columnAskVolume"] = FontManager.Instance.QuoteListFont.AskVolumeSize;
            cfdView.myGrid.Resources["columnVolume"] = FontManager.Instance.QuoteListFont.VolumeSize;
            cfdView.columnPreClosePrice.FontSize = FontManager.Instance.QuoteListFont.PreClosePriceSize;
            cfdView.myGrid.Resources["columnOpenPrice"] = FontManager.Instance.QuoteListFont.OpenPriceSize;
            cfdView.columnPreSettlementPrice.FontSize = FontManager.Instance.QuoteListFont.PreSettlementPriceSize;
            cfdView.myGrid.Resources["columnHighestPrice"] = FontManager.Instance.QuoteListFont.HighestPriceSize;
            cfdView.myGrid.Resources["columnLowestPrice"] = FontManager.Instance.QuoteListFont.LowestPriceSize;
            cfdView.columnUpdateTime.FontSize = FontManager.Instance.QuoteListFont.UpdateTimeSize;
        }
        /// <summary>
        /// 期货行情界面字体设置
        /// </summary>
        /// <param name="futuresView"></param>
        private void SetFuturesFont(CfdView futuresView)
        {
            // Same assignments as SetCfdFont; both list kinds read their sizes from QuoteListFont.
            futuresView.columnIndex.FontSize = FontManager.Instance.QuoteListFont.IndexSize;
            futuresView.columnInstrumentName.FontSize = FontManager.Instance.QuoteListFont.InstrumentNameSize;
            futuresView.columnInstrumentCode.FontSize = FontManager.Instance.QuoteListFont.InstrumentCodeSize;

            futuresView.myGrid.Resources["columnLastPrice"] = FontManager.Instance.QuoteListFont.LastPriceSize;
            futuresView.myGrid.Resources["columnBidPrice"] = FontManager.Instance.QuoteListFont.BidPriceSize;
            futuresView.myGrid.Resources["columnAskPrice"] = FontManager.Instance.QuoteListFont.AskPriceSize;
            futuresView.myGrid.Resources["columnChangeAmount"] = FontManager.Instance.QuoteListFont.ChangeAmountSize;
            futuresView.myGrid.Resources["columnChangeRange"] = FontManager.Instance.QuoteListFont.ChangeRangeSize;
            futuresView.myGrid.Resources["columnBidVolume"] = FontManager.Instance.QuoteListFont.BidVolumeSize;
            futuresView.myGrid.Resources["columnAskVolume"] = FontManager.Instance.QuoteListFont.AskVolumeSize;
            futuresView.myGrid.Resources["columnVolume"] = FontManager.Instance.QuoteListFont.VolumeSize;
            futuresView.columnPreClosePrice.FontSize = FontManager.Instance.QuoteListFont.PreClosePriceSize;
            futuresView.myGrid.Resources["columnOpenPrice"] = FontManager.Instance.QuoteListFont.OpenPriceSize;
            futuresView.columnPreSettlementPrice.FontSize = FontManager.Instance.QuoteListFont.PreSettlementPriceSize;
            futuresView.myGrid.Resources["columnHighestPrice"] = FontManager.Instance.QuoteListFont.HighestPriceSize;
            futuresView.myGrid.Resources["columnLowestPrice"] = FontManager.Instance.QuoteListFont.LowestPriceSize;
            futuresView.columnUpdateTime.FontSize = FontManager.Instance.QuoteListFont.UpdateTimeSize;
        }
        /// <summary>
        /// K线界面字体设置
        /// </summary>
        /// <param name="kLineView"></param>
        private void SetKLineFont(KLineView kLineView)
        {
            // The detail panel width steps with the largest detail font size: 18 or more gives
            // 280, at least 16 gives 260, at least 14 gives 240, at least 12 gives 220, and
            // anything smaller gives 200. A size of 15, for example, gives 240.
            if (FontManager.Instance.QuoteDetailFont.MaxRightSize >= 18)
            {
                kLineView.RightLayout.Width = 280;
            }
            else if (FontManager.Instance.QuoteDetailFont.MaxRightSize >= 16)
            {
                kLineView.RightLayout.Width = 260;
            }
            else if (FontManager.Instance.QuoteDetailFont.MaxRightSize >= 14)
            {
                kLineView.RightLayout.Width = 240;
            }
            else if (FontManager.Instance.QuoteDetailFont.MaxRightSize >= 12)
            {
                kLineView.RightLayout.Width = 220;
            }
            else
            {
                kLineView.RightLayout.Width = 200;
            }

            // The detail text is two points above that size, for example 16 when MaxRightSize is
            // 14.
            kLineView.StockDetail.FontSize = FontManager.Instance.QuoteDetailFont.MaxRightSize + 2;
            // Quote detail sizes are stored as resources of the KLineView under fixed keys, for
            // the elements inside it to look up.
            kLineView.Resources["SellPrice1Size"] = FontManager.Instance.QuoteDetailFont.SellPrice1Size;
            kLineView.Resources["SellPrice2to10Size"] = FontManager.Instance.QuoteDetailFont.SellPrice2to10Size;
            kLineView.Resources["BuyPrice1Size"] = FontManager.Instance.QuoteDetailFont.BuyPrice1Size;
            kLineView.Resources["BuyPrice2to10Size"] = FontManager.Instance.QuoteDetailFont.BuyPrice2to10Size;

            kLineView.Resources["LastPriceSize"] = FontManager.Instance.QuoteDetailFont.LastPriceSize;
            kLineView.Resources["ChangeAmountSize"] = FontManager.Instance.QuoteDetailFont.ChangeAmountSize;
            kLineView.Resources["ChangeRangeSize"] = FontManager.Instance.QuoteDetailFont.ChangeRangeSize;
            kLineView.Resources["VolumeSize"] = FontManager.Instance.QuoteDetailFont.VolumeSize;
            kLineView.Resources["DeltaVolumeSize"] = FontManager.Instance.QuoteDetailFont.DeltaVolumeSize;
            kLineView.Resources["PreSettlementPriceSize"] = FontManager.Instance.QuoteDetailFont.PreSettlementPriceSize;
            kLineView.Resources["PreClosePriceSize"] = FontManager.Instance.QuoteDetailFont.PreClosePriceSize;
            kLineView.Resources["OpenPriceSize"] = FontManager.Instance.QuoteDetailFont.OpenPriceSize;
            kLineView.Resources["HighestPriceSize"] = FontManager.Instance.QuoteDetailFont.HighestPriceSize;
            kLineView.Resources["LowestPriceSize"] = FontManager.Instance.QuoteDetailFont.LowestPriceSize;
            kLineView.Resources["RollQuoteSize"] = FontManager.Instance.QuoteDetailFont.RollQuoteSize;
            // Each chart area then reapplies its own fonts.
            kLineView.StockChart.MainChart.SetFont();
            kLineView.StockChart.ChartGroupA.SetFont();
            kLineView.StockChart.ChartGroupB.SetFont();
            kLineView.StockChart.ChartGroupC.SetFont();
        }
        /// <summary>
        /// 向服务器发送订阅命令
        /// </summary>
        /// <param name="panelTag"></param>
        /// <param name="quote"></param>
        private void SubSingle(string panelTag, Quote quote)
        {
            // Records the goods and contract as the global current selection, maps the cell's tag
            // to them in GlobalCache.klineDic, and sends a quote subscription for them.
            GlobalCache.GoodsNo = quote.GoodsNo;
            GlobalCache.ConractNo = quote.ContractNo1;
            //订阅商品      
            string conractNo = string.Empty;
            // A quote without its own contract number uses the main contract from the white-list
            // entry that has IsMain set and a ProductCode equal to GoodsNo.
            if (string.IsNullOrEmpty(quote.ContractNo1))
            {
                conractNo = BLL.BLLFactory.Instance.InstrumentWhiteList.DataList.FirstOrDefault(s => s.IsMain == true && s.ProductCode == quote.GoodsNo).CurrentDominantContract;
            }
            else
            {
                conractNo = quote.ContractNo1;
            }
            // The dictionary value joins the goods number and the contract with a '¤' separator;
            // the indexer adds or overwrites the entry for this tag.
            GlobalCache.klineDic[panelTag] = quote.GoodsNo.ToString() + "¤" + conractNo;

            // goodsItemId -1 and type 1 are sent as given, and TestSubQry issues the request
            // through the Quote business object.
            ProtoBody_QuoteSub req = new ProtoBody_QuoteSub();
            req.goodsItemId = -1;
            req.goodsNo = quote.GoodsNo.ToString();
            req.conractNo = conractNo;
            req.type = 1;
            BLL.BLLFactory.Instance.Quote.TestSubQry(req);
        }

        /// <summary>
        /// A right-click on an empty cell selects it and opens the popupSelect cell menu;
        /// right-clicks on cells that already show a view do nothing here.
        /// </summary>
        private void StackPanel_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            //打开当前面板菜单
            if (((Border)sender).Child == null)
            {
                if (preSelectedKLineView != null)
                {
                    preSelectedKLineView.CustomSelected = false;
                }
                CurrentStackPanel = sender as Border;
                if (CurrentStackPanel != null && CurrentStackPanel.Child != null)
                {
                    KLineView klineView = CurrentStackPanel.Child as KLineView;
                    if (klineView != null)
                    {
                        preSelectedKLineView = klineView;
                        klineView.CustomSelected = true;
                    }
                }
                popupSelect.IsOpen = true;
            }
        }
        /// <summary>
        /// popup菜单选项打开
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuItem_MouseEnter(object sender, MouseEventArgs e)
        {
            ((MenuItem)sender).IsSubmenuOpen = true;
        }
        /// <summary>
        /// popup菜单选项关闭
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuItem_MouseLeave(object sender, MouseEventArgs e)
        {
            ((MenuItem)sender).IsSubmenuOpen = false;
        }
        /// <summary>
        /// 失去焦点后，将比例保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GridSplitter_LostFocus(object sender, RoutedEventArgs e)
        {
            // When a splitter loses focus after a drag, measures the two halves of its Grid and
            // stores their proportion in the matching node. A splitter in row 1 belongs to a
            // horizontal split, so heights are compared; otherwise widths are.
            GridSplitter gridSplitter = sender as GridSplitter;
            if (gridSplitter != null)
            {
                bool isHorizontal = Grid.GetRow(gridSplitter) == 1;
                Grid parent = gridSplitter.Parent as Grid;
                if (parent != null)
                {
                    double one = 0;
                    double two = 0;
                    if (isHorizontal)
                    {
                        // The child at (0,0) is the first half; the other non-splitter child is
                        // the second.
                        foreach (FrameworkElement child in parent.Children)
                        {
                            if (!(child is GridSplitter))
                            {
                                if (Grid.GetRow(child) == 0 && Grid.GetColumn(child) == 0)
                                {
                                    one = child.ActualHeight;
                                }
                                else
                                {
                                    two = child.ActualHeight;
                                }
                            }
                        }
                    }
                    else
                    {
                        foreach (FrameworkElement child in parent.Children)
                        {
                            if (!(child is GridSplitter))
                            {
                                if (Grid.GetRow(child) == 0 && Grid.GetColumn(child) == 0)
                                {
                                    one = child.ActualWidth;
                                }
                                else
                                {
                                    two = child.ActualWidth;
                                }
                            }
                        }
                    }
                    // The first part is normalised to 1 and the second becomes the ratio rounded
                    // to one decimal, so heights of 300 and 450 pass 1 and 1.5. A first size of
                    // zero, such as a collapsed cell, stores nothing.
                    if (one > 0)
                        SetScale(Root, parent, one / one, Math.Round((two / one), 1));
                }
            }
        }
        /// <summary>
        /// 保存指定的结构
        /// </summary>
        /// <param name="fourGird"></param>
        /// <param name="setGrid"></param>
        /// <param name="partI"></param>
        /// <param name="partII"></param>
        public void SetScale(FourGird fourGird, Grid setGrid, double partI, double partII)
        {
            // Finds the node whose Grid is setGrid and stores partI and partII as its GridLength00
            // and GridLength01, saving after each match. dynamicGrid maps to Root; any other Grid
            // is matched against each node's Grid00 and Grid01, recursing into the child nodes.
            if (dynamicGrid == setGrid)
            {
                Root.GridLength00 = partI;
                Root.GridLength01 = partII;
                Save();
            }

            if (fourGird == null)
                return;
            // Grid00 is the Grid of child node FourGird00, so a match updates that child's
            // weights, which AddFourGird and SetShow read back.
            if (fourGird.Grid00 == setGrid)
            {
                fourGird.FourGird00.GridLength00 = partI;
                fourGird.FourGird00.GridLength01 = partII;
                Save();
            }
            else
            {
                // No match here: the search continues in the first subtree, and a null child ends
                // that branch at the null check.
                SetScale(fourGird.FourGird00, setGrid, partI, partII);
            }
            if (fourGird.Grid01 == setGrid)
            {
                fourGird.FourGird01.GridLength00 = partI;
                fourGird.FourGird01.GridLength01 = partII;
                Save();
            }
            else
            {
                // Likewise for the second subtree.
                SetScale(fourGird.FourGird01, setGrid, partI, partII);
            }
        }
        #endregion
    }
}
