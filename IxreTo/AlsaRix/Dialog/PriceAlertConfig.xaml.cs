/*
 * Edits the price alert for one quote. On load the combo box is filled with eligible quotes, the
 * quote matching currentQuoteAlert is preselected, and any stored thresholds are copied from
 * GlobalCache.QuoteAlertList into the check boxes and numeric boxes. Each selection change
 * reformats the numeric boxes to the quote's decimal precision. Save writes the form into the
 * cached entry for that goods code and contract, creating the entry if absent. It then serializes
 * the whole cache to disk through SaveAlert. A caller that wants to edit an existing alert sets
 * currentQuoteAlert before the window loads.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using IxreTo.AlsaRix.Core;
using Newtonsoft.Json;
using BLL;
using Entity;

namespace IxreTo.AlsaRix.Dialog
{
    /// <summary>
    /// PriceAlertConfig.xaml 的交互逻辑
    /// </summary>
    public partial class PriceAlertConfig : Window
    {
        public int Precision = 0;

        /// <summary>
        /// Re-read from the combo box on every selection change and on save, so it always reflects
        /// the current choice.
        /// </summary>
        public Quote SelectedQuote { get; set; }

        /// <summary>
        /// Only GoodsCode and CurrentDominantContract are read here, to preselect the quote and
        /// find the cached alert. On load it is replaced by the cached instance when one exists.
        /// </summary>
        public QuoteAlert currentQuoteAlert { get; set; }
        public PriceAlertConfig()
        {
            InitializeComponent();
            this.Loaded += PriceAlertConfig_Loaded;
            buttonSava.Click += ButtonSava_Click;
            buttonCancel.Click += ButtonCancel_Click;
            this.comboBoxInstance.SelectionChanged += ComboBoxInstance_SelectionChanged;
        }

        private void ComboBoxInstance_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SetFormat();
        }

        private void SetFormat()
        {
            SelectedQuote = comboBoxInstance.SelectedItem as Quote;
            if (SelectedQuote == null)
            {
                return;
            }
            // First throws when no white-list entry matches. InitDate only lists quotes that pass
            // the same white-list test.
            InstrumentBaseInfo instrument = BLLFactory.Instance.InstrumentWhiteList.DataList.First(y => y.InstrumentCode == SelectedQuote.InstrumentCode && SelectedQuote.InstrumentId != 0);
            textBoxPriceCeiling1.NumberDecimalDigits = SelectedQuote.Precision;
            textBoxPriceFloor1.NumberDecimalDigits = SelectedQuote.Precision;
            textBoxPriceCeiling2.NumberDecimalDigits = SelectedQuote.Precision;
            textBoxPriceFloor2.NumberDecimalDigits = SelectedQuote.Precision;

            // The step is 10 to the power of minus precision: precision 2 gives 0.01, and
            // precision 0 gives 1.
            textBoxPriceCeiling1.SmallChange = 1 / Math.Pow(10, SelectedQuote.Precision);
            textBoxPriceFloor1.SmallChange = 1 / Math.Pow(10, SelectedQuote.Precision);
            textBoxPriceCeiling2.SmallChange = 1 / Math.Pow(10, SelectedQuote.Precision);
            textBoxPriceFloor2.SmallChange = 1 / Math.Pow(10, SelectedQuote.Precision);

            // LargeChange uses the same single-tick step as SmallChange.
            textBoxPriceCeiling1.LargeChange = 1 / Math.Pow(10, SelectedQuote.Precision);
            textBoxPriceFloor1.LargeChange = 1 / Math.Pow(10, SelectedQuote.Precision);
            textBoxPriceCeiling2.LargeChange = 1 / Math.Pow(10, SelectedQuote.Precision);
            textBoxPriceFloor2.LargeChange = 1 / Math.Pow(10, SelectedQuote.Precision);
        }

        /// <summary>
        /// Quotes with dominant contract "0" are skipped. In CFDOnly mode, category 0 and
        /// categories above 4 are also dropped. A quote is kept only if its InstrumentCode is in
        /// the white list and its InstrumentId is non-zero.
        /// </summary>
        private void InitDate()
        {
            ObservableCollection<Quote> list = new ObservableCollection<Quote>();
            var selfChoose = BLLFactory.Instance.InstrumentSelfChoose.DataList;
            var instrumentWhiteList = BLLFactory.Instance.InstrumentWhiteList.DataList;
            Quote selectQuote = null;
            foreach (Quote item in BLLFactory.Instance.Quote.DataList)
            {
                if (item.CurrentDominantContract == "0")
                {
                    continue;
                }
                if (GlobalCache.SoftType == "CFDOnly") //只提供CFD产品,过滤掉义乌产品
                {
                    if (item.GoodsCateId > 4 || item.GoodsCateId == 0)
                    {
                        continue;
                    }
                }
                if (instrumentWhiteList.Any(y => y.InstrumentCode == item.InstrumentCode && item.InstrumentId != 0))
                {
                    list.Add(item);
                    // A quote is preselected when its GoodsNo and contract match the alert being
                    // edited. If several match, the last one wins.
                    if (currentQuoteAlert != null && item.GoodsNo == currentQuoteAlert.GoodsCode && item.CurrentDominantContract == currentQuoteAlert.CurrentDominantContract)
                    {
                        selectQuote = item;
                    }
                }
            }
            comboBoxInstance.ItemsSource = list;
            if (selectQuote != null)
            {
                string instrumentCode = selectQuote.InstrumentCode;
                comboBoxInstance.SelectedItem = selectQuote;
            }
            else
            {
                // With no alert to edit, the first listed quote is chosen.
                comboBoxInstance.SelectedIndex = 0;
            }
            // Reapplies formatting for whatever is now selected. Running it twice is harmless,
            // because it only sets properties from the same quote.
            SetFormat();
        }

        private void PriceAlertConfig_Loaded(object sender, RoutedEventArgs e)
        {
            // InitDate runs first so the combo box is populated before the stored values are
            // shown.
            InitDate();
            if (currentQuoteAlert != null)
            {
                // Must match the key built in ButtonSava_Click: goods code "G1" with contract "C1"
                // gives "G1¤C1".
                string key = currentQuoteAlert.GoodsCode + "¤" + currentQuoteAlert.CurrentDominantContract;
                QuoteAlert quoteAlert;
                if (GlobalCache.QuoteAlertList.TryGetValue(key, out quoteAlert))
                {
                    currentQuoteAlert = quoteAlert;
                    // A null or non-positive threshold clears the box but leaves its check box in
                    // its current state. For a nullable value, null > 0 is false.
                    if (currentQuoteAlert.PriceCeiling1 > 0)
                    {
                        checkBoxPriceCeiling1.IsChecked = true;
                        textBoxPriceCeiling1.Value = currentQuoteAlert.PriceCeiling1;
                    }
                    else
                    {
                        textBoxPriceCeiling1.Value = null;
                    }
                    if (currentQuoteAlert.PriceFloor1 > 0)
                    {
                        checkBoxPriceFloor1.IsChecked = true;
                        textBoxPriceFloor1.Value = currentQuoteAlert.PriceFloor1;
                    }
                    else
                    {
                        textBoxPriceFloor1.Value = null;
                    }
                    if (currentQuoteAlert.PriceCeiling2 > 0)
                    {
                        checkBoxPriceCeiling2.IsChecked = true;
                        textBoxPriceCeiling2.Value = currentQuoteAlert.PriceCeiling2;
                    }
                    else
                    {
                        textBoxPriceCeiling2.Value = null;
                    }
                    if (currentQuoteAlert.PriceFloor2 > 0)
                    {
                        checkBoxPriceFloor2.IsChecked = true;
                        textBoxPriceFloor2.Value = currentQuoteAlert.PriceFloor2;
                    }
                    else
                    {
                        textBoxPriceFloor2.Value = null;
                    }
                    if (currentQuoteAlert.LimitUp > 0)
                    {
                        checkBoxLimitUp.IsChecked = true;
                        textBoxLimitUp.Value = currentQuoteAlert.LimitUp;
                    }
                    else
                    {
                        textBoxLimitUp.Value = null;
                    }
                    if (currentQuoteAlert.LimitDown > 0)
                    {
                        checkBoxLimitDown.IsChecked = true;
                        textBoxLimitDown.Value = currentQuoteAlert.LimitDown;
                    }
                    else
                    {
                        textBoxLimitDown.Value = null;
                    }
                    // "2" means persistent. Any other value, including null, selects alert-once.
                    if (currentQuoteAlert.AlertType == "2")
                    {
                        radioButtonAlertPersistent.IsChecked = true;
                    }
                    else
                    {
                        radioButtonAlertOnce.IsChecked = true;
                    }
                }
            }
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void ButtonSava_Click(object sender, RoutedEventArgs e)
        {
            SelectedQuote = comboBoxInstance.SelectedItem as Quote;
            if (SelectedQuote == null)
            {
                return;
            }
            string instrumentCode = SelectedQuote.GoodsNo;
            string currentDominantContract = SelectedQuote.CurrentDominantContract;
            bool isAdd = false;
            string key = instrumentCode + "¤" + currentDominantContract;
            // An existing entry is edited in place. Only a missing key leads to insertion into the
            // cache at the end.
            QuoteAlert quoteAlert = new QuoteAlert();
            if (!GlobalCache.QuoteAlertList.ContainsKey(key))
            {
                quoteAlert = new QuoteAlert();
                isAdd = true;
            }
            else
            {
                quoteAlert = GlobalCache.QuoteAlertList[key];
            }
            quoteAlert.GoodsCode = instrumentCode;
            quoteAlert.CurrentDominantContract = currentDominantContract;
            // Every triggered flag is cleared on save, so saved thresholds start untriggered.
            quoteAlert.PriceCeiling1Status = false;
            quoteAlert.PriceCeiling2Status = false;
            quoteAlert.PriceFloor1Status = false;
            quoteAlert.PriceFloor2Status = false;
            quoteAlert.LimitUpStatus = false;
            quoteAlert.LimitDownStatus = false;

            // An unchecked box stores null, which the load code treats as no threshold.
            if ((bool)checkBoxPriceCeiling1.IsChecked)
            {
                quoteAlert.PriceCeiling1 = textBoxPriceCeiling1.Value;
            }
            else
            {
                quoteAlert.PriceCeiling1 = null;
            }
            if ((bool)checkBoxPriceFloor1.IsChecked)
            {
                quoteAlert.PriceFloor1 = textBoxPriceFloor1.Value;
            }
            else
            {
                quoteAlert.PriceFloor1 = null;
            }
            if ((bool)checkBoxPriceCeiling2.IsChecked)
            {
                quoteAlert.PriceCeiling2 = textBoxPriceCeiling2.Value;
            }
            else
            {
                quoteAlert.PriceCeiling2 = null;
            }
            if ((bool)checkBoxPriceFloor2.IsChecked)
            {
                quoteAlert.PriceFloor2 = textBoxPriceFloor2.Value;
            }
            else
            {
                quoteAlert.PriceFloor2 = null;
            }
            if ((bool)checkBoxLimitUp.IsChecked)
            {
                quoteAlert.LimitUp = textBoxLimitUp.Value;
            }
            else
            {
                quoteAlert.LimitUp = null;
            }
            if ((bool)checkBoxLimitDown.IsChecked)
            {
                quoteAlert.LimitDown = textBoxLimitDown.Value;
            }
            else
            {
                quoteAlert.LimitDown = null;
            }
            // Writes "1" for once and "2" for persistent, the same codes the load code reads back.
            if ((bool)radioButtonAlertOnce.IsChecked)
            {
                quoteAlert.AlertType = "1";
            }
            else
            {
                quoteAlert.AlertType = "2";
            }
            // Existing entries are already in the dictionary by reference, so only new ones are
            // added.
            if (isAdd)
            {
                GlobalCache.QuoteAlertList.Add(key, quoteAlert);
            }
            //保存文件
            PriceAlertConfig.SaveAlert();
            DialogResult = true;
        }
        /// <summary>
        /// Static so other code can persist the cache too. The file name depends on SoftType, and
        /// the file sits in the application system path. The whole dictionary is written as UTF-8
        /// JSON.
        /// </summary>
        public static void SaveAlert()
        {
            string alertFileName = "UserAlert.dll";
            if (GlobalCache.SoftType == "CFDOnly")
            {
                alertFileName = "AlertCFDOnly.User";
            }
            using (FileStream fsw = new FileStream(global::Core.Setting.DataDirSetting.ApplicationSystemPath + "\\" + alertFileName, FileMode.OpenOrCreate))
            {
                byte[] buffer = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(GlobalCache.QuoteAlertList));
                // OpenOrCreate does not truncate, so setting the length to the new size stops a
                // shorter payload leaving old trailing bytes.
                fsw.SetLength(buffer.Length);
                fsw.Write(buffer, 0, buffer.Length);
            }
        }
    }
}
