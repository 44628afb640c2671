/*
 * Modal dialog that edits an order's price and quantity or marks the order for deletion. The
 * caller sets Prec, Price and Number before showing it, and Loaded copies them into the two
 * numeric inputs. Save, Delete and Cancel each close the dialog by setting DialogResult, after
 * which the caller reads Price, Number and DeleteFlag.
 */
namespace IxreTo.Dialog
{
	using System.Windows;
	using System.Windows.Markup;
	using System;

    /// <summary>
    /// PlanceOrderUpdate.xaml 的交互逻辑
    /// </summary>
    public partial class PlanceOrderUpdate : Window
    {

        /// <summary>
        /// Decimal places shown in the price input; it also sets the step size of that input.
        /// </summary>
        public int Prec { get; set; }
        public double Price { get; set; }
        public int Number { get; set; }

        /// <summary>
        /// Delete and a successful save both return true, so this flag is the only way the caller
        /// can tell them apart.
        /// </summary>
        public bool DeleteFlag { get; set; }

        /// <summary>
        /// The first argument sets Left and the second sets Top.
        /// </summary>
        public PlanceOrderUpdate(double x,double y):this()
        {
            this.Top = y;
            this.Left = x;
        }

        public PlanceOrderUpdate()
        {
            InitializeComponent();
            this.Loaded += PlanceOrderUpdate_Loaded;
            this.buttonSava.Click += ButtonSava_Click;
            this.buttonCancel.Click += ButtonCancel_Click;
            this.buttonDelete.Click += ButtonDelete_Click;
        }

        private void ButtonDelete_Click(object sender, RoutedEventArgs e)
        {
            this.DeleteFlag = true;
            this.DialogResult = true;
        }

        private void PlanceOrderUpdate_Loaded(object sender, RoutedEventArgs e)
        {
            this.textBoxPrice.NumberDecimalDigits = Prec;

            // Both steps equal one unit in the last shown decimal place, so Prec 2 gives 0.01 and
            // Prec 0 gives 1.
            this.textBoxPrice.SmallChange = 1.0 / Math.Pow(10, this.Prec);
            this.textBoxPrice.LargeChange = 1.0 / Math.Pow(10, this.Prec);

            this.textBoxNumber.Value = Number;
            this.textBoxPrice.Value = Price;
        }

        private void ButtonCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private void ButtonSava_Click(object sender, RoutedEventArgs e)
        {
            // An empty input returns false, the same result as Cancel, and leaves Price and Number
            // as they were.
            if (!this.textBoxPrice.Value.HasValue || !this.textBoxNumber.Value.HasValue)
            {
                DialogResult = false;
                return;
            }

            Price = this.textBoxPrice.Value.Value;
            // The quantity is turned into text and parsed back, so text that is not an integer in
            // int range throws here.
            Number = int.Parse(this.textBoxNumber.Value.ToString());
            this.DialogResult = true;
        }
    }

}
