/*
 * Runs a chart control with a main chart and three sub-chart groups, A, B and C, which start with
 * VOL, MACD and VOL. It shares mouse handlers across all four charts and redraws through
 * UpdateKLine whenever a chart is resized. A background thread polls every 150 ms. When
 * need_update_count is positive and no left/right move has happened for 500 ms, it runs Calculate
 * off the UI thread and then UpdateKLine on the dispatcher. Each instance takes a four-digit
 * Identification that keys its ThumbChartCache lists and is passed to every chart. The navigation
 * buttons and range zoom move the visible window by adjusting Seek, Range, LeftCount and
 * RightCount.
 */
using BLL;
using Common.Util;
using IxreTo.Core;
using IxreTo.AlsaRix.Core;
using Entity;
using Ycfm;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Common.Struct;
using System.Collections.ObjectModel;
using IxreTo.AlsaRix.Views;
using System.Windows.Media.Animation;
using Telerik.Windows.Controls;
using System.Threading;
using IxreTo.Chart;
using LogHelper;

namespace IxreTo.AlsaRix.Controls {
	/// <summary>
	/// ChartView.xaml 的交互逻辑
	/// </summary>
	public partial class ChartView : UserControl {
		public ChartView() {
			CreateCount++;
			// InitializeComponent must run first, because every following line touches elements
			// named in the XAML.
			InitializeComponent();

			gridButtomTime.SetValue(Control.ForegroundProperty, new SolidColorBrush(Colors.White));
			gridSETime.SetValue(Control.ForegroundProperty, new SolidColorBrush(Colors.White));
			TimePanel.SetValue(Control.ForegroundProperty, new SolidColorBrush(Colors.White));
		  
			MainChart.ChangedBlack();
			ChartGroupA.ChangedBlack();
			ChartGroupB.ChangedBlack();
			ChartGroupC.ChangedBlack();
			
			// The indicator set on each group and the label on its button are kept in step through
			// GetTypeString, so a change to one default needs the matching change to the other.
			ChartGroupA.CurrentQuota = Common.Enum.EnumPara.VOL;
			ChartGroupB.CurrentQuota = Common.Enum.EnumPara.MACD;
			ChartGroupC.CurrentQuota = Common.Enum.EnumPara.VOL;

			ButtonGroupA.Content = GetTypeString(Common.Enum.EnumPara.VOL);
			ButtonGroupB.Content = GetTypeString(Common.Enum.EnumPara.MACD);
			ButtonGroupC.Content = GetTypeString(Common.Enum.EnumPara.VOL);

			MainChart.SetValue(Control.ForegroundProperty, new SolidColorBrush(Colors.White));
			ChartGroupA.SetValue(Control.ForegroundProperty, new SolidColorBrush(Colors.White));
			ChartGroupB.SetValue(Control.ForegroundProperty, new SolidColorBrush(Colors.White));
			ChartGroupC.SetValue(Control.ForegroundProperty, new SolidColorBrush(Colors.White));

			MainChart.Loaded += MainChart_Loaded;
			MainChart.MouseLeftButtonDown += MainChart_MouseLeftButtonDown;
			ChartGroupA.MouseLeftButtonDown += MainChart_MouseLeftButtonDown;
			ChartGroupB.MouseLeftButtonDown += MainChart_MouseLeftButtonDown;
			ChartGroupC.MouseLeftButtonDown += MainChart_MouseLeftButtonDown;

			MainChart.MouseMove += MainChart_MouseMove;
			ChartGroupA.MouseMove += MainChart_MouseMove;
			ChartGroupB.MouseMove += MainChart_MouseMove;
			ChartGroupC.MouseMove += MainChart_MouseMove;

			// A main-chart resize also re-lays out the thumb and the buy and sell price lines. In
			// Trend mode it redraws the horizontal cut line for Day as well, whereas a sub-chart
			// resize only redraws the bars.
			MainChart.SizeChanged += (obj, e) => {
				UpdateKLine(true);
				UpdateThumb();
				if (CurrentKLineType.enumKType==Common.Enum.EnumKType.Trend) {
					ShowHCutLine(Day);
				}
				MainChart.ShowBuyPrice();
				MainChart.ShowSoldPrice();
			};
			ChartGroupA.SizeChanged += (obj, e) => {
				UpdateKLine(true);
			};
			ChartGroupB.SizeChanged += (obj, e) => {
				UpdateKLine(true);
			};
			ChartGroupC.SizeChanged += (obj, e) => {
				UpdateKLine(true);
			};

			this.MouseMove += ChartView_MouseMove;
			this.MouseLeave += ChartView_MouseLeave;

			this.SizeChanged += ChartView_SizeChanged;
		  
			GroupATextGroupList = new List<TextBlock>();
			GroupATextGroupList.Add(TextBoxGroupA01);
			GroupATextGroupList.Add(TextBoxGroupA02);
			GroupATextGroupList.Add(TextBoxGroupA03);
			GroupATextGroupList.Add(TextBoxGroupA04);
			GroupATextGroupList.Add(TextBoxGroupA05);
			
			GroupBTextGroupList = new List<TextBlock>();
			GroupBTextGroupList.Add(TextBoxGroupB01);
			GroupBTextGroupList.Add(TextBoxGroupB02);
			GroupBTextGroupList.Add(TextBoxGroupB03);
			GroupBTextGroupList.Add(TextBoxGroupB04);
			GroupBTextGroupList.Add(TextBoxGroupB05);
			
			GroupCTextGroupList = new List<TextBlock>();
			GroupCTextGroupList.Add(TextBoxGroupC01);
			GroupCTextGroupList.Add(TextBoxGroupC02);
			GroupCTextGroupList.Add(TextBoxGroupC03);
			GroupCTextGroupList.Add(TextBoxGroupC04);
			GroupCTextGroupList.Add(TextBoxGroupC05);
		  
			ChartBool["MA"] = true;
			ChartBool["BOLL"] = false;
			ChartBool["BBI"] = false;

			ChartBool["GroupA"] = true;
			ChartBool["GroupB"] = true;
			ChartBool["GroupC"] = false;
			
			buttonShow.Click += ButtonShow_Click;
			buttonLeft.Click += ButtonLeft_Click;
			buttonRight.Click += ButtonRight_Click;

			MainChart.Canvas.OnRangeZoom += Canvas_OnRangeZoom;

			// The thread is started here, and MainChart_Loaded starts a fresh one if this thread
			// is no longer alive, for example after ChartView_Unloaded has aborted it.
			thread1 = new System.Threading.Thread(Timer_Tick);
			thread1.Name = "[TH-001]-ChartView定时更新";
			thread1.IsBackground = true;
			thread1.Start();
			// Count is incremented before it is formatted, so the first instance gets "0001".
			// Every chart and both cache dictionaries use this key, and the finalizer removes the
			// cache entries again.
			Identification = (++Count).ToString().PadLeft(4, '0');
			ThumbChartCache.StockList[Identification] = new List<Stock>();
			ThumbChartCache.Times[Identification] = new List<DateTime>();

			MainChart.SetChartView(Identification);
			ChartGroupA.SetChartView(Identification);
			ChartGroupB.SetChartView(Identification);
			ChartGroupC.SetChartView(Identification);

			this.Unloaded += ChartView_Unloaded;

		}
		/// <summary>
		/// Detaches the quote and key handlers that MainChart_Loaded attaches, so loading again
		/// does not subscribe them twice. It then aborts the polling thread, waiting another 125 ms
		/// if the thread has not yet reached Aborted.
		/// </summary>
		private void ChartView_Unloaded(object sender, RoutedEventArgs e) {
			BLL.BLLFactory.Instance.Quote.OnQuoteChanged -= Quote_OnQuoteChanged;
			Application.Current.MainWindow.PreviewKeyUp -= ChartView_PreviewKeyUp;
			System.Threading.Thread.Sleep(125);
			try {
				thread1.Abort();
			} catch (ThreadAbortException ex) {
				Console.WriteLine(ex.Message);
			}
			if (thread1.ThreadState != System.Threading.ThreadState.Aborted)
				System.Threading.Thread.Sleep(125);
			AppGlobal.Logger.Error(string.Format("{0}:ThreadAbort",UnloadCount));
		}

		private void ChartView_SizeChanged(object sender, SizeChangedEventArgs e) {
			SetGroupHeight();
		}

		/// <summary>
		/// Trend mode forwards to UpdateKey. Tick mode only recalculates. Other modes move right by
		/// half the visible bars. Example: with Range 100, LeftCount 0 and RightCount 40, the
		/// visible count is 60 and half is 30, giving RightCount 10, Range 70 and Seek +30, with
		/// Seek capped at Temps.Count - 60. With RightCount 20 (below 30), RightCount just becomes
		/// 0.
		/// </summary>
		private void ButtonRight_Click(object sender, RoutedEventArgs e) {
			if (CurrentKLineType.enumKType == Common.Enum.EnumKType.Trend) {
				UpdateKey(1, Key.Up);
			} else if (CurrentKLineType.enumKType != Common.Enum.EnumKType.Tick) {
				int visible = Range - LeftCount - RightCount;
				int half = visible / 2;
				if (RightCount < half) {
					RightCount = 0;
				} else {
					RightCount -= half;
					Range -= half;
					Seek[CurrentKLineType.Mode] += half;
					if (Seek[CurrentKLineType.Mode] + visible > Temps.Count) {
						Seek[CurrentKLineType.Mode] = Temps.Count - visible;
					}
				}
			}
			Calculate(false, false);
			UpdateKLine(true);
		}

		/// <summary>
		/// Trend mode expects the parent to be a Grid inside a KLineView. Other non-Tick modes move
		/// Seek back by half the visible bars and grow Range and RightCount by the same amount, so
		/// the visible count stays the same. Example: Range 100 with no trimming gives Seek -50,
		/// RightCount 50 and Range 150, with Seek floored at 0.
		/// </summary>
		private void ButtonLeft_Click(object sender, RoutedEventArgs e) {
			if (CurrentKLineType.enumKType == Common.Enum.EnumKType.Trend) {
				((this.Parent as Grid).Parent as KLineView).KeyPress(1, Key.Down);
			} else if (CurrentKLineType.enumKType != Common.Enum.EnumKType.Tick) {
				int half = (Range - LeftCount - RightCount) / 2;
				Seek[CurrentKLineType.Mode] -= half;
				RightCount += half;
				Range += half;
				if (Seek[CurrentKLineType.Mode] < 0) {
					Seek[CurrentKLineType.Mode] = 0;
				}
			}
			Calculate(false, false);
			UpdateKLine(true);
		}

		/// <summary>
		/// The zoom deltas trim bars from each end, but at least 60 must stay visible. Example:
		/// Range 100, LeftCount 30 and RightCount 20 leave 50 visible, so RightCount becomes 10.
		/// LeftCount 50 would leave only 50 even with RightCount 0, so LeftCount becomes 40 and
		/// RightCount 0.
		/// </summary>
		private void Canvas_OnRangeZoom(Tuple<int, int> obj) {
			LeftCount += obj.Item1;
			RightCount += obj.Item2;
			if (Range - LeftCount - RightCount < 60) {
				if (Range - LeftCount < 60) {
					LeftCount = Range - 60;
					RightCount = 0;
				} else {
					RightCount = Range - LeftCount - 60;
				}
			}
			UpdateKLine(true);
		}

		private void ButtonShow_Click(object sender, RoutedEventArgs e) {
			var main = Application.Current.MainWindow as MainWindow;
			if (main != null) {
				main.klineView.ShowRightLayout();
			}
		}

		/// <summary>
		/// Gives 0.12 when all three group check boxes are ticked and 0.2 otherwise.
		/// </summary>
		private double perHeight {
			get {
				return CheckBoxGroupA.IsChecked.Value && CheckBoxGroupB.IsChecked.Value && CheckBoxGroupC.IsChecked.Value ? 0.12 : 0.2;
			}
		}

		/// <summary>
		/// Heights are fractions of the control's height. With all three groups shown, each gets
		/// 4/27 (80 px of 540). A group shown alone gets 2/7. In a pair, the earlier group gets
		/// 0.16 and the later one 0.24, so two groups take 0.40 together.
		/// </summary>
		private double GroupAHeight {
			get {
				if (!CheckBoxGroupA.IsChecked.Value)
					return 0d;
				bool b = CheckBoxGroupB.IsChecked.Value, c = CheckBoxGroupC.IsChecked.Value;
				if (b && c)
					return 4.0 / 27 * this.ActualHeight;
				if (b || c)
					return 0.16 * this.ActualHeight;
				return 2.0 / 7 * this.ActualHeight;
			}
		}

		/// <summary>
		/// B is the later group when paired with A (0.24) and the earlier group when paired with C
		/// (0.16).
		/// </summary>
		private double GroupBHeight {
			get {
				if (!CheckBoxGroupB.IsChecked.Value)
					return 0d;
				bool a = CheckBoxGroupA.IsChecked.Value, c = CheckBoxGroupC.IsChecked.Value;
				if (a && c)
					return 4.0 / 27 * this.ActualHeight;
				if (a)
					return 0.24 * this.ActualHeight;
				if (c)
					return 0.16 * this.ActualHeight;
				return 2.0 / 7 * this.ActualHeight;
			}
		}

		private double GroupCHeight {
			get {
				if (!CheckBoxGroupC.IsChecked.Value)
					return 0d;
				bool a = CheckBoxGroupA.IsChecked.Value, b = CheckBoxGroupB.IsChecked.Value;
				if (a && b)
					return 4.0 / 27 * this.ActualHeight;
				if (a || b)
					return 0.24 * this.ActualHeight;
				return 2.0 / 7 * this.ActualHeight;
			}
		}

		/// <summary>
		/// In Trend mode group A uses this fixed quarter height instead of its check-box-derived
		/// height.
		/// </summary>
		private double TrendHeight {
			get { return 0.25 * this.ActualHeight; }
		}

		/// <summary>
		/// Range is reset to 100 on every load, so the window size chosen before unloading is not
		/// kept.
		/// </summary>
		private void MainChart_Loaded(object sender, RoutedEventArgs e) {
			BLL.BLLFactory.Instance.Quote.OnQuoteChanged += Quote_OnQuoteChanged;
			Application.Current.MainWindow.PreviewKeyUp += ChartView_PreviewKeyUp;
			if (!thread1.IsAlive) {
				thread1 = new System.Threading.Thread(Timer_Tick);
				thread1.Name = "[TH-001]-ChartView定时更新";
				thread1.IsBackground = true;
				thread1.Start();
			}
			Range = 100;
			SetGroupHeight();
		}

		/// <summary>
		/// Runs on load and on every resize of this control. A null CurrentKLineType is treated
		/// like Trend for group A, while groups B and C always follow their check boxes.
		/// </summary>
		public void SetGroupHeight() {
			old_ActualHeight = this.ActualHeight;
			vol_height_fenshi = this.ActualHeight * 0.25;
			ChartGroupA.Height = TrendHeight;
			if (CurrentKLineType != null && CurrentKLineType.enumKType != Common.Enum.EnumKType.Trend) {
				ChartGroupA.Height = GroupAHeight;
			}
			ChartGroupB.Height = GroupBHeight;
			ChartGroupC.Height = GroupCHeight;
		}

		/// <summary>
		/// This key is shared by ThumbChartCache and all four charts, so it must not change after
		/// the constructor has registered it.
		/// </summary>
		public string Identification { get; set; }

		~ChartView() {
			ThumbChartCache.StockList.Remove(Identification);
			ThumbChartCache.Times.Remove(Identification);
		}

		//昨收
		public double Yesterday { get; set; }
		//精度  
		public int Prec { get; set; }
		//最小价格变动  
		public double TickSize { get; set; }

		public List<TextBlock> GroupATextGroupList { get; set; }
		public List<TextBlock> GroupBTextGroupList { get; set; }
		public List<TextBlock> GroupCTextGroupList { get; set; }

		/// <summary>
		/// Fixed at 10 whatever the data.
		/// </summary>
		public int TrendDayCount { get { return 10; } }
		//计算 缓存最近的数据副本
		public readonly SortedDictionary<string, Stock> Trend = new SortedDictionary<string, Stock>();

		public readonly SortedDictionary<string, Stock> DicStocks = new SortedDictionary<string, Stock>();

		private List<Stock> Temps = new List<Stock>();
		private int lightningRange = 600;
		/// <summary>
		/// Range is the full span of bars. LeftCount and RightCount are trimmed from its two ends,
		/// so the visible count is Range - LeftCount - RightCount.
		/// </summary>
		public int Range = 100;
		private Dictionary<string, bool> ChartBool = new Dictionary<string, bool>();

		/// <summary>
		/// Holds one start offset per CurrentKLineType.Mode across 16 slots, so each mode keeps its
		/// own scroll position.
		/// </summary>
		private int[] Seek = new int[0x10];

		private string[] DateType = new string[] {"yyyy-MM-dd HH:mm","yyyy-MM-dd","yyyy-MM-dd","yyyy-MM","yyyy-MM-dd HH:mm","yyyy-MM-dd HH:mm",
				"yyyy-MM-dd HH:mm","yyyy-MM-dd HH:mm","yyyy-MM-dd HH:mm","yyyy-MM-dd HH:mm","yyyy-MM-dd HH:mm","yyyy-MM-dd HH:mm","yyyy-MM-dd HH:mm","yyyy-MM-dd HH:mm:ss"};

		/// <summary>
		/// Starts in Trend, so the first SetGroupHeight gives group A the trend height.
		/// </summary>
		private ToolBarItem CurrentKLineType { get; set; } = new ToolBarItem { enumKType = Common.Enum.EnumKType.Trend };

		private Dictionary<string, bool> _isControls = new Dictionary<string, bool>();

		private System.Threading.Thread thread1;

		private double old_ActualHeight;
		private double chartGroupAHeight;
		private double vol_height_fenshi;
		private double chartGroupBHeight;
		private double chartGroupCHeight;
		/// <summary>
		/// Holds milliseconds since the Unix epoch, the same scale Timer_Tick computes, and
		/// suppresses timed redraws for 500 ms after it is set.
		/// </summary>
		private long move_left_right_last_time;
		/// <summary>
		/// Each timer pass that performs an update consumes one unit, so N pending requests give at
		/// most N recalculations.
		/// </summary>
		private int need_update_count;
		private bool IsShowDetail;
		public int RightCount;
		public int LeftCount;
		public int ZoomRight;
		public int Day;
		private int Play;
		private Stock boardCurStock;
		private double mouseX;
		private long LastMouseMove;
		private ProtoBody_Product curProduct;
		private Point m_point;
		private double m_height;
		private int old_start_row;
		private int month;
		private int year;
		private int day;
		private int TrendLastHasValue;
		private Quote curQuote;
		private int count;
		/// <summary>
		/// 621355968000000000 is the tick count of 1970-01-01 UTC, and dividing by 10000 turns 100
		/// ns ticks into milliseconds. Dispatcher.Invoke blocks this thread until UpdateKLine
		/// finishes on the UI thread. The empty catch keeps the loop running after any failure,
		/// until MainWindow.is_closing is set.
		/// </summary>
		private void Timer_Tick() {
			while(!MainWindow.is_closing) {
				try {
					var dt = DateTime.Now;
					dt = dt.ToUniversalTime();
					if (((dt.Ticks - 621355968000000000L) / 10000) - move_left_right_last_time > 500 && need_update_count>0) {
						need_update_count--;
						this.Calculate(false, true);
						if (!MainWindow.is_closing) {
							this.Dispatcher.Invoke(() => {
								UpdateKLine(false);
							});
						}
					}
					System.Threading.Thread.Sleep(150);
				} catch { }
			}
		}

		private void ChartView_MouseLeave(object sender, MouseEventArgs e) {
			MainChart.ShowYLine(false);
			ChartGroupA.ShowYLine(false);
			ChartGroupB.ShowYLine(false);
			ChartGroupC.ShowYLine(false);
			Detail.Visibility = Visibility.Collapsed;
			Detail2.Visibility = Visibility.Collapsed;
			IsShowDetail = false;
		}

		/// <summary>
		/// Each minimum starts at MaxValue and each maximum at MinValue, so the first value
		/// compared replaces both.
		/// </summary>
		private double BOLLMin = double.MaxValue, BOLLMax = double.MinValue, MACDMin = double.MaxValue, MACDMax = double.MinValue, VolMax = double.MinValue;
		private double[] max = new double[3], min = new double[3];
		public DateTime _startTime, _endTime;

		private void ChartView_PreviewKeyUp(object sender, KeyEventArgs e) {
			if (e.Key == Key.Escape) {
				var main = Application.Current.MainWindow as MainWindow;
				if (main != null && main.ShowPage == "custom") {
					if (main.klineView.KLineType.SelectedIndex > 0) {
						main.klineView.KLineType.SelectedIndex = 0;
					} else if (main.klineView.CustonViewFlag) {
						main.kLineViewDock.GoBack();
					} else {
						main.GoBack();
					}
				}
			}
		}

		private List<Stock> listStock = new List<Stock>();

		/// <summary>
		/// Read-only, fixed at 2.
		/// </summary>
		private int LastCount { get; } = 2;

		private List<List<Stock>> listFenshi = new List<List<Stock>>();
		private List<Stock> listFenshiStock = new List<Stock>();

		private bool UpdateThumbFlag = true;

		/// <summary>
		/// Uses the same inverted starting values as the other extremes, so any first sample sets
		/// both bounds.
		/// </summary>
		private double KDJMin = double.MaxValue, KDJMax = double.MinValue, BIASMin = double.MaxValue, BIASMax = double.MinValue, WRMin = double.MaxValue, WRMax = double.MinValue;
		private double ATRMin = double.MaxValue, ATRMax = double.MinValue, BDTMin = double.MaxValue, BDTMax = double.MinValue, CCIMin = double.MaxValue, CCIMax = double.MinValue;
		private double CRMin = double.MaxValue, CRMax = double.MinValue, PSYMin = double.MaxValue, PSYMax = double.MinValue, OBVMin = double.MaxValue, OBVMax = double.MinValue;

		private SortedDictionary<string, double> TickDatas = new SortedDictionary<string, double>();
		private ObservableCollection<Quote> Ticks = new ObservableCollection<Quote>();

		/// <summary>
		/// 闪电图数据
		/// </summary>
		private Stock[] LightningArray = new Stock[7200];
		private string LightningInstrumentCode = "";

		/// <summary>
		/// DEA and the two EMAs are kept as fields so their values persist between calculations.
		/// </summary>
		private double DEA, EMA12, EMA26;
		private double DMAMax, LightningMin, LightningMax;
		private int LightningIndex = 0;
	}
}
