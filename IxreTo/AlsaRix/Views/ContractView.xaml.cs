/*
 * Fills the Table grid with one string-array row per product from
 * BLL.BLLFactory.Instance.Instrument.ProductList when the control loads. Each row holds a row
 * number, code, name, trade unit, tick size, unit times tick, deposit rate, trading hours from
 * GetTime, and exchange code.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Telerik.Windows.Controls;
using LogHelper;

namespace IxreTo.AlsaRix.Views
{
    public partial class ContractView : UserControl
    {
        public ContractView()
        {
            InitializeComponent();

            this.Loaded += ContractView_Loaded;
        }

        private void ContractView_Loaded(object sender, RoutedEventArgs e)
        {
            // The query below is deferred, so index++ runs only when the grid enumerates the rows,
            // numbering them 1, 2, 3 and so on.
            var index = 1;

            // Skipping when ItemsSource is already set stops a repeated Loaded event from
            // rebuilding the rows. Nothing is shown while the product list is null.
            if (Table.ItemsSource == null && BLL.BLLFactory.Instance.Instrument.ProductList != null)
            {
                 // Tick size is shown with prec decimals: a prec of 2 gives the format "F2", so 5
                 // becomes "5.00".
                 Table.ItemsSource = from m in BLL.BLLFactory.Instance.Instrument.ProductList
                                     select new[] {index++.ToString(),
                                      m.productCode,
                                      m.productName,
                                      m.tradeUnit.ToString(),
                                      m.tickSize.ToString(string.Format("F{0}", m.prec)),
                                      (m.tradeUnit*m.tickSize).ToString(),
                                      m.deposit_rate.ToString(),
                                      GetTime(m.productCode),
                                      m.exchangeCode};
            }
        }

        public string GetTime(string ProductCode)
        {
            var er = from m in BLL.BLLFactory.Instance.Instrument.ProductList
                     where m.productCode == ProductCode
                     select m;
            // Returns an empty string when no product matches. If several products share the code,
            // the first one is used.
            if (er.Count() > 0)
            {
                var product = er.First();
                string str = "";

                // Each of the three sessions is added only when its use flag is 1. The "0000-00-00
                // " prefix is removed and the time is cut to five characters, so "0000-00-00
                // 09:30:00" becomes "09:30". Each session appends "open-close " with a trailing
                // space.
                if (product.time1UseFlag == 1)
                {
                    string openTime = product.openTime1.Replace("0000-00-00 ", "");
                    if (openTime.Length >= 5)
                    {
                        openTime = openTime.Substring(0, 5);
                    }
                    string closeTime = product.closeTime1.Replace("0000-00-00 ", "");
                    if (closeTime.Length >= 5)
                    {
                        closeTime = closeTime.Substring(0, 5);
                    }
                    str += openTime + "-" + closeTime + " ";
                }
                if (product.time2UseFlag == 1)
                {
                    string openTime = product.openTime2.Replace("0000-00-00 ", "");
                    if (openTime.Length >= 5)
                    {
                        openTime = openTime.Substring(0, 5);
                    }
                    string closeTime = product.closeTime2.Replace("0000-00-00 ", "");
                    if (closeTime.Length >= 5)
                    {
                        closeTime = closeTime.Substring(0, 5);
                    }
                    str += openTime + "-" + closeTime + " ";
                }
                if (product.time3UseFlag == 1)
                {
                    string openTime = product.openTime3.Replace("0000-00-00 ", "");
                    if (openTime.Length >= 5)
                    {
                        openTime = openTime.Substring(0, 5);
                    }
                    string closeTime = product.closeTime3.Replace("0000-00-00 ", "");
                    if (closeTime.Length >= 5)
                    {
                        closeTime = closeTime.Substring(0, 5);
                    }
                    str += openTime + "-" + closeTime + " ";
                }
                return str;
            }
            return "";
        }

        /// <summary>
        /// Same lookup as GetTime, returning the first match's exchange code or an empty string.
        /// </summary>
        public string GetCode(string ProductCode)
        {
            var er = from m in BLL.BLLFactory.Instance.Instrument.ProductList
                     where m.productCode == ProductCode
                     select m;
            if (er.Count() > 0)
            {
                return er.First().exchangeCode;
            }
            return "";
        }
    }
}
