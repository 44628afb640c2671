/*
 * Lets the user pick one quote from a combo box. The constructor fills the list from the quote
 * data, keeping only whitelisted instruments. Save stores the chosen item in SelectedQuote and
 * closes with DialogResult true, while Cancel closes with false.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Collections.ObjectModel;
using Entity;

namespace IxreTo.AlsaRix.Dialog
{
    /// <summary>
    /// ContractSelect.xaml 的交互逻辑
    /// </summary>
    public partial class ContractSelect : Window
    {
        /// <summary>
        /// Set only by the save button. It is null when the combo box has no selection.
        /// </summary>
        public Quote SelectedQuote { get; set; }

        public ContractSelect()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(PriceAlertConfig_Loaded);
            this.buttonSava.Click += new RoutedEventHandler(buttonSava_Click);
            this.buttonCancel.Click += new RoutedEventHandler(buttonCancel_Click);
            // The list is built in the constructor, before the window's Loaded event fires.
            InitDate();
        }

        private void InitDate()
        {
            ObservableCollection<Quote> newData = new ObservableCollection<Quote>();
            List<InstrumentBaseInfo> selfList = BLL.BLLFactory.Instance.InstrumentSelfChoose.DataList;
            List<InstrumentBaseInfo> infoList = BLL.BLLFactory.Instance.InstrumentWhiteList.DataList;
            foreach (Quote item in BLL.BLLFactory.Instance.Quote.DataList)
            {
                // Quotes whose CurrentDominantContract is "0" are excluded.
                if (item.CurrentDominantContract == "0")
                {
                    continue;
                }

                // Keeps a quote when its InstrumentCode appears in the whitelist and its
                // InstrumentId is non-zero. Any stops at the first hit, so duplicate whitelist
                // entries still add the quote once.
                if (infoList.Any(y=>y.InstrumentCode == item.InstrumentCode && item.InstrumentId != 0))
                {
                    newData.Add(item);
                }
            }
            comboBoxInstance.ItemsSource = newData;
            // Preselects the first entry so that Save returns a quote without the user choosing
            // one.
            comboBoxInstance.SelectedIndex = 0;
        }

        private void PriceAlertConfig_Loaded(object sender, RoutedEventArgs e)
        {
            
        }

        private void buttonCancel_Click(object sender,RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void buttonSava_Click(object sender,RoutedEventArgs e)
        {
            this.SelectedQuote = comboBoxInstance.SelectedItem as Quote;
            this.DialogResult = true;
        }
    }
}
