/*
 * Lets the user edit the period settings of many chart indicators that are held in static
 * GlobalCache fields. When the window loads, each GlobalCache value is copied into its numeric
 * control. The tree item and parameter panel chosen by the EnumPara given to the constructor are
 * then selected, and the item's Tag text fills the code, name and remark boxes. Clicking a tree
 * item collapses every panel and reveals the one whose code the item's Tag carries, while the key
 * handlers hold typed values to digits within a range. OK writes every control back into
 * GlobalCache as an int, calls OnStartupInit.SavePara and closes with DialogResult true; Cancel
 * closes with false and leaves GlobalCache untouched.
 */
using System;
using System.Windows;
using Common.Enum;
using System.Windows.Controls;
using System.Windows.Input;
using System.Text.RegularExpressions;
using IxreTo.AlsaRix.Core;
using Telerik.Windows.Controls;

namespace IxreTo.AlsaRix.Dialog
{
    /// <summary>
    /// ParaEdit.xaml 的交互逻辑
    /// </summary>
    public partial class ParaEdit : Window
    {
        /// <summary>
        /// Indicator whose tree item and panel SetSelected picks on load; with the parameterless
        /// constructor it keeps the enum's default value.
        /// </summary>
        private EnumPara enumPara { get; set; }
        /// <summary>
        /// Hooks Loaded rather than filling controls here, so the GlobalCache reads and the
        /// selection happen when the window is shown, after any constructor chaining has finished.
        /// </summary>
        public ParaEdit()
        {
            InitializeComponent();
            this.Loaded += ParaDialog_Loaded;
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            this.Topmost = true;
        }

        /// <summary>
        /// The chained this() runs first and only subscribes to Loaded, so enumPara is assigned
        /// before Loaded can fire and SetSelected sees the caller's choice.
        /// </summary>
        public ParaEdit(EnumPara para)
            : this()
        {
            enumPara = para;
        }

        /// <summary>
        /// Order matters here: the controls are filled from GlobalCache first, then SetSelected
        /// sets xTreeView.SelectedItem, and only after that is SelectedItem read, so reading it
        /// earlier could find no selection.
        /// </summary>
        void ParaDialog_Loaded(object sender, RoutedEventArgs e)
        {
            //加载参数
            N1.Value = GlobalCache.MA1;
            N2.Value = GlobalCache.MA2;
            N3.Value = GlobalCache.MA3;
            N4.Value = GlobalCache.MA4;
            N5.Value = GlobalCache.MA5;
            N5.Value = GlobalCache.MA5;

            // Each block copies one indicator's GlobalCache fields into the same-named controls
            // that OK_Click reads back, so a field added here needs a matching line there.
            BollN.Value = GlobalCache.BollN;
            BollM.Value = GlobalCache.BollM;
            BollP.Value = GlobalCache.BollP;

            MacdLONG.Value = GlobalCache.MACD_Long;
            MacdM.Value = GlobalCache.MACD_M;
            MacdSHORT.Value = GlobalCache.MACD_Short;

            Rsi1.Value = GlobalCache.RS_1;
            Rsi2.Value = GlobalCache.RS_2;
            Rsi3.Value = GlobalCache.RS_3;


            KDJ_N.Value = GlobalCache.KDJ_N;
            KDJ_M1.Value = GlobalCache.KDJ_M1;
            KDJ_M2.Value = GlobalCache.KDJ_M2;


            DMI_N.Value = GlobalCache.DMI_N;
            DMI_M.Value = GlobalCache.DMI_M;


            BBI_N1.Value = GlobalCache.BBI_N1;
            BBI_N2.Value = GlobalCache.BBI_N2;
            BBI_N3.Value = GlobalCache.BBI_N3;
            BBI_N4.Value = GlobalCache.BBI_N4;

            DMA_SHORT.Value = GlobalCache.DMA_SHORT;
            DMA_LONG.Value = GlobalCache.DMA_LONG;
            DMA_M.Value = GlobalCache.DMA_M;

            BIAS_L1.Value = GlobalCache.BIAS_L1;
            BIAS_L2.Value = GlobalCache.BIAS_L2;
            BIAS_L3.Value = GlobalCache.BIAS_L3;


            WR_N.Value = GlobalCache.WR_N;

            ATR_N.Value = GlobalCache.ATR_N;

            CCI_N.Value = GlobalCache.CCI_N;

            CR_N.Value = GlobalCache.CR_N;
            CR_M1.Value = GlobalCache.CR_M1;
            CR_M2.Value = GlobalCache.CR_M2;
            CR_M3.Value = GlobalCache.CR_M3;
            CR_M4.Value = GlobalCache.CR_M4;

            PSY_N.Value = GlobalCache.PSY_N;
            PSY_M.Value = GlobalCache.PSY_M;

            BDT_N.Value = GlobalCache.BDT_N;
            BDT_M.Value = GlobalCache.BDT_M;
            BDT_N2.Value = GlobalCache.BDT_N2;

            //设置默认选择
            SetSelected();
            //更新显示信息
            string[] temp = (xTreeView.SelectedItem as RadTreeViewItem).Tag.ToString().Split('|');
            // The selected item's Tag must hold at least three '|'-separated parts,
            // code|name|remark, or indexing temp[2] throws; e.g. a Tag of "MA|name|remark" yields
            // "MA" for textCode.
            textCode.Text = temp[0];
            textName.Text = temp[1];
            textRemark.Text = temp[2];


        }

        private void xTreeView_Checked(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {

        }

        /// <summary>
        /// 设置默认选择
        /// </summary>
        private void SetSelected()
        {
            // Each case selects one tree item, makes it the tree's SelectedItem, expands its
            // parent group and reveals its panel. MA, BOLL and BBI sit under TreeViewItemMain; DMI
            // through BDT under TreeViewItemA; VOL, CR and OBV under TreeViewItemB.
            switch (enumPara)
            {
                case EnumPara.BOLL:
                    boll.IsSelected = true;
                    xTreeView.SelectedItem = boll;
                    TreeViewItemMain.IsExpanded = true;
                    BOLL.Visibility = Visibility.Visible;

                    break;
                case EnumPara.MA:
                    ma.IsSelected = true;
                    xTreeView.SelectedItem = ma;
                    TreeViewItemMain.IsExpanded = true;
                    MA.Visibility = Visibility.Visible;
                    break;
                case EnumPara.BBI:
                    TreeViewItemMain.IsExpanded = true;
                    bbi.IsSelected = true;
                    xTreeView.SelectedItem = bbi;
                    BBI.Visibility = Visibility.Visible;
                    break;
                case EnumPara.DMI:
                    dmi.IsSelected = true;
                    xTreeView.SelectedItem = dmi;
                    TreeViewItemA.IsExpanded = true;
                    DMI.Visibility = Visibility.Visible;
                    break;
                case EnumPara.MACD:
                    macd.IsSelected = true;
                    xTreeView.SelectedItem = macd;
                    TreeViewItemA.IsExpanded = true;
                    MACD.Visibility = Visibility.Visible;
                    break;
                case EnumPara.RSI:
                    rsi.IsSelected = true;
                    xTreeView.SelectedItem = rsi;
                    TreeViewItemA.IsExpanded = true;
                    RSI.Visibility = Visibility.Visible;
                    break;
                case EnumPara.DMA:
                    dma.IsSelected = true;
                    xTreeView.SelectedItem = dma;
                    TreeViewItemA.IsExpanded = true;
                    DMA.Visibility = Visibility.Visible;
                    break;
                case EnumPara.KDJ:
                    kdj.IsSelected = true;
                    xTreeView.SelectedItem = kdj;
                    TreeViewItemA.IsExpanded = true;
                    KDJ.Visibility = Visibility.Visible;
                    break;
                // KD has no item of its own and reuses the KDJ item and panel, so opening the
                // dialog for KD shows the KDJ settings.
                case EnumPara.KD:
                    kdj.IsSelected = true;
                    xTreeView.SelectedItem = kdj;
                    TreeViewItemA.IsExpanded = true;
                    KDJ.Visibility = Visibility.Visible;
                    break;
                case EnumPara.BIAS:
                    bias.IsSelected = true;
                    xTreeView.SelectedItem = bias;
                    TreeViewItemA.IsExpanded = true;
                    BIAS.Visibility = Visibility.Visible;
                    break;
                case EnumPara.WR:
                    wr.IsSelected = true;
                    xTreeView.SelectedItem = wr;
                    TreeViewItemA.IsExpanded = true;
                    WR.Visibility = Visibility.Visible;
                    break;
                case EnumPara.ATR:
                    atr.IsSelected = true;
                    xTreeView.SelectedItem = atr;
                    TreeViewItemA.IsExpanded = true;
                    ATR.Visibility = Visibility.Visible;
                    break;
                case EnumPara.CCI:
                    cci.IsSelected = true;
                    xTreeView.SelectedItem = cci;
                    TreeViewItemA.IsExpanded = true;
                    CCI.Visibility = Visibility.Visible;
                    break;
                case EnumPara.PSY:
                    psy.IsSelected = true;
                    xTreeView.SelectedItem = psy;
                    TreeViewItemA.IsExpanded = true;
                    PSY.Visibility = Visibility.Visible;
                    break;
                case EnumPara.BDT:
                    bdt.IsSelected = true;
                    xTreeView.SelectedItem = bdt;
                    TreeViewItemA.IsExpanded = true;
                    BDT.Visibility = Visibility.Visible;
                    break;
                case EnumPara.VOL:
                    vol.IsSelected = true;
                    xTreeView.SelectedItem = vol;
                    TreeViewItemB.IsExpanded = true;
                    VOL.Visibility = Visibility.Visible;
                    break;
                case EnumPara.CR:
                    cr.IsSelected = true;
                    xTreeView.SelectedItem = cr;
                    TreeViewItemB.IsExpanded = true;
                    CR.Visibility = Visibility.Visible;
                    break;
                case EnumPara.OBV:
                    obv.IsSelected = true;
                    xTreeView.SelectedItem = obv;
                    TreeViewItemB.IsExpanded = true;
                    OBV.Visibility = Visibility.Visible;
                    break;
                // Any EnumPara value not listed falls back to the MA item and panel, the same
                // result as EnumPara.MA.
                default:
                    ma.IsSelected = true;
                    xTreeView.SelectedItem = ma;
                    TreeViewItemMain.IsExpanded = true;
                    MA.Visibility = Visibility.Visible;
                    break;
            }
        }
        /// <summary>
        /// Shared click handler for the tree items: it resets every panel and check mark, then
        /// shows only the panel matching the clicked item's code, so exactly one of the listed
        /// panels is visible afterwards.
        /// </summary>
        private void RadTreeViewItem_Click(object sender, Telerik.Windows.RadRoutedEventArgs e)
        {
            DisableAll();
            // The clicked item's Tag needs the same code|name|remark layout as on load; the code
            // part, not the sender's identity, chooses the switch case below.
            string[] temp = (sender as RadTreeViewItem).Tag.ToString().Split('|');
            textCode.Text = temp[0];
            textName.Text = temp[1];
            textRemark.Text = temp[2];
            // Codes with no case here, VOL and OBV among them, leave every panel collapsed and
            // every item unchecked after DisableAll, with only the three text boxes updated.
            switch (textCode.Text)
            {
                case "MA":
                    MA.Visibility = Visibility.Visible;
                    ma.IsChecked = true;
                    break;
                case "BOLL":
                    BOLL.Visibility = Visibility.Visible;
                    boll.IsChecked = true;
                    break;
                case "MACD":
                    MACD.Visibility = Visibility.Visible;
                    macd.IsChecked = true;
                    break;
                case "RSI":
                    RSI.Visibility = Visibility.Visible;
                    rsi.IsChecked = true;
                    break;
                case "KDJ":
                    KDJ.Visibility = Visibility.Visible;
                    kdj.IsChecked = true;
                    break;
                case "DMI":
                    DMI.Visibility = Visibility.Visible;
                    dmi.IsChecked = true;
                    break;
                case "BBI":
                    BBI.Visibility = Visibility.Visible;
                    bbi.IsChecked = true;
                    break;
                case "DMA":
                    DMA.Visibility = Visibility.Visible;
                    dma.IsChecked = true;
                    break;
                case "BIAS":
                    BIAS.Visibility = Visibility.Visible;
                    bias.IsChecked = true;
                    break;
                case "WR":
                    WR.Visibility = Visibility.Visible;
                    wr.IsChecked = true;
                    break;
                case "ATR":
                    ATR.Visibility = Visibility.Visible;
                    atr.IsChecked = true;
                    break;
                case "BDT":
                    BDT.Visibility = Visibility.Visible;
                    bdt.IsChecked = true;
                    break;
                case "CCI":
                    CCI.Visibility = Visibility.Visible;
                    cci.IsChecked = true;
                    break;
                case "CR":
                    CR.Visibility = Visibility.Visible;
                    cr.IsChecked = true;
                    break;
                case "PSY":
                    PSY.Visibility = Visibility.Visible;
                    psy.IsChecked = true;
                    break;
                // no indicator case VOL & OBV
                default:
                    break;
            }

        }

        /// <summary>
        /// Collapses the fifteen parameter panels and unchecks their fifteen tree items; the VOL
        /// and OBV items and panels are not touched.
        /// </summary>
        private void DisableAll()
        {
            MA.Visibility = Visibility.Collapsed;
            BOLL.Visibility = Visibility.Collapsed;
            MACD.Visibility = Visibility.Collapsed;
            RSI.Visibility = Visibility.Collapsed;
            KDJ.Visibility = Visibility.Collapsed;
            DMI.Visibility = Visibility.Collapsed;
            BBI.Visibility = Visibility.Collapsed;
            DMA.Visibility = Visibility.Collapsed;
            BIAS.Visibility = Visibility.Collapsed;
            WR.Visibility = Visibility.Collapsed;
            ATR.Visibility = Visibility.Collapsed;
            CCI.Visibility = Visibility.Collapsed;
            CR.Visibility = Visibility.Collapsed;
            PSY.Visibility = Visibility.Collapsed;
            BDT.Visibility = Visibility.Collapsed;
            ma.IsChecked = false;
            boll.IsChecked = false;
            macd.IsChecked = false;
            rsi.IsChecked = false;
            kdj.IsChecked = false;
            dmi.IsChecked = false;
            bbi.IsChecked = false;
            dma.IsChecked = false;
            bias.IsChecked = false;
            wr.IsChecked = false;
            atr.IsChecked = false;
            cci.IsChecked = false;
            cr.IsChecked = false;
            psy.IsChecked = false;
            bdt.IsChecked = false;

        }


        /// <summary>
        /// Copies every control back into GlobalCache in the same groups the Loaded handler read
        /// them. Each Value is turned into text and parsed as an int, so a value whose text is not
        /// a plain integer makes int.Parse throw partway through. Fields assigned before that point
        /// keep their new values, and SavePara is not reached.
        /// </summary>
        private void OK_Click(object sender, RoutedEventArgs e)
        {

            GlobalCache.MA1 = int.Parse(N1.Value.ToString());
            GlobalCache.MA2 = int.Parse(N2.Value.ToString());
            GlobalCache.MA3 = int.Parse(N3.Value.ToString());
            GlobalCache.MA4 = int.Parse(N4.Value.ToString());
            GlobalCache.MA5 = int.Parse(N5.Value.ToString());

            GlobalCache.BollN = int.Parse(BollN.Value.ToString());
            GlobalCache.BollM = int.Parse(BollM.Value.ToString());
            GlobalCache.BollP = int.Parse(BollP.Value.ToString());


            GlobalCache.MACD_Long = int.Parse(MacdLONG.Value.ToString());
            GlobalCache.MACD_M = int.Parse(MacdM.Value.ToString());
            GlobalCache.MACD_Short = int.Parse(MacdSHORT.Value.ToString());


            GlobalCache.RS_1 = int.Parse(Rsi1.Value.ToString());
            GlobalCache.RS_2 = int.Parse(Rsi2.Value.ToString());
            GlobalCache.RS_3 = int.Parse(Rsi3.Value.ToString());


            GlobalCache.KDJ_N = int.Parse(KDJ_N.Value.ToString());
            GlobalCache.KDJ_M1 = int.Parse(KDJ_M1.Value.ToString());
            GlobalCache.KDJ_M2 = int.Parse(KDJ_M2.Value.ToString());


            GlobalCache.DMI_N = int.Parse(DMI_N.Value.ToString());
            GlobalCache.DMI_M = int.Parse(DMI_M.Value.ToString());

            GlobalCache.BBI_N1 = int.Parse(BBI_N1.Value.ToString());
            GlobalCache.BBI_N2 = int.Parse(BBI_N2.Value.ToString());
            GlobalCache.BBI_N3 = int.Parse(BBI_N3.Value.ToString());
            GlobalCache.BBI_N4 = int.Parse(BBI_N4.Value.ToString());


            GlobalCache.DMA_SHORT = int.Parse(DMA_SHORT.Value.ToString());
            GlobalCache.DMA_LONG = int.Parse(DMA_LONG.Value.ToString());
            GlobalCache.DMA_M = int.Parse(DMA_M.Value.ToString());




            GlobalCache.BIAS_L1 = int.Parse(BIAS_L1.Value.ToString());
            GlobalCache.BIAS_L2 = int.Parse(BIAS_L2.Value.ToString());
            GlobalCache.BIAS_L3 = int.Parse(BIAS_L3.Value.ToString());


            GlobalCache.WR_N = int.Parse(WR_N.Value.ToString());

            GlobalCache.ATR_N = int.Parse(ATR_N.Value.ToString());

            GlobalCache.CCI_N = int.Parse(CCI_N.Value.ToString());

            GlobalCache.CR_N = int.Parse(CR_N.Value.ToString());
            GlobalCache.CR_M1 = int.Parse(CR_M1.Value.ToString());
            GlobalCache.CR_M2 = int.Parse(CR_M2.Value.ToString());
            GlobalCache.CR_M3 = int.Parse(CR_M3.Value.ToString());
            GlobalCache.CR_M4 = int.Parse(CR_M4.Value.ToString());

            GlobalCache.PSY_N = int.Parse(PSY_N.Value.ToString());
            GlobalCache.PSY_M = int.Parse(PSY_M.Value.ToString());

            GlobalCache.BDT_N = int.Parse(BDT_N.Value.ToString());
            GlobalCache.BDT_M = int.Parse(BDT_M.Value.ToString());
            GlobalCache.BDT_N2 = int.Parse(BDT_N2.Value.ToString());

            // Runs only after every GlobalCache field has been assigned, so it sees the complete
            // new set of values.
            OnStartupInit.SavePara();

            // In WPF, setting DialogResult on a window opened with ShowDialog closes it and makes
            // ShowDialog return true.
            this.DialogResult = true;
        }

        /// <summary>
        /// Closes with a false result without writing to GlobalCache, so the values loaded at
        /// startup of the dialog stay in effect.
        /// </summary>
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        /// <summary>
        /// Marks the key as handled when the event's key state equals the state reported for a Ctrl
        /// key and also equals that reported for V. Every other key is passed on unhandled.
        /// </summary>
        private void Key_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyStates == Keyboard.GetKeyStates(Key.LeftCtrl) || e.KeyStates == Keyboard.GetKeyStates(Key.RightCtrl))
            {
                if (e.KeyStates == Keyboard.GetKeyStates(Key.V))
                {
                    e.Handled = true;
                    return;
                }
            }
            e.Handled = false;
        }

        /// <summary>
        /// Accepts a typed chunk only if the text it would produce is a number within the range in
        /// the TextBox Tag, written as "min,max".
        /// </summary>
        private void Key_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Only runs of ASCII digits pass, so a minus sign, a decimal point or a space is
            // rejected before any range check.
            Regex re = new Regex("^[0-9]+$");

            e.Handled = !re.IsMatch(e.Text);
            if (e.Handled)
                return;

            try
            {
                TextBox tb = sender as TextBox;
                int max = 0;
                int min = 0;
                string[] temp = tb.Tag.ToString().Split(',');
                min = int.Parse(temp[0]);
                max = int.Parse(temp[1]);
                // Builds the text as it would look after the input replaces the current selection
                // at the caret; e.g. text "12" with "2" selected and "5" typed becomes "15".
                string text = tb.Text.Remove(tb.SelectionStart, tb.SelectionLength).Insert(tb.SelectionStart, e.Text);
                int value = int.Parse(text);
                // A value above max is always rejected. A value below min is still allowed while
                // it has fewer digits than max, so longer entries can be built up. With Tag
                // "5,120", typing "1" into an empty box gives 1, below 5 but shorter than "120",
                // so it is accepted; "100" is then accepted, and "130" is rejected.
                if (value <= max && (value >= min || text.Length < max.ToString().Length))
                    e.Handled = false;
                else
                    e.Handled = true;
            }
            catch
            {
                // Any failure, such as a Tag that is missing or lacks two numeric parts, or a
                // digit string too long for int, rejects the input.
                e.Handled = true;
            }
        }
    }
}
