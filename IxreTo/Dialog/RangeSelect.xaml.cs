/*
 * Small popup offering two actions on a selected range. Either button stores its name in
 * ClickType, raises OnRangeSelectClick with that name and then hides the window. Because it hides
 * instead of closing, the same instance can be moved with SetXY and shown again.
 */
namespace IxreTo.Dialog
{
	using System;
	using System.Windows;
	using System.Windows.Markup;

    /// <summary>
    /// RangeSelect.xaml 的交互逻辑
    /// </summary>
    public partial class RangeSelect : Window
    {
        public event Action<string> OnRangeSelectClick;
        public string ClickType { get; set; }
        /// <summary>
        /// Writes a line to the console when the garbage collector finalizes the window.
        /// </summary>
        ~RangeSelect()
        {
            Console.WriteLine("~RangeSelect()析构函数");
        }
        public RangeSelect()
        {
            InitializeComponent();

            this.buttonAnalyse.Click += ButtonAnalyse_Click;
            this.buttonZoom.Click += ButtonZoom_Click;
        }

        /// <summary>
        /// Here the first argument sets Top and the second sets Left, the same as in SetXY.
        /// </summary>
        public RangeSelect(double x,double y) :this ()
        {
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            this.Top = x;
            this.Left = y;
        }

        public void SetXY(double x, double y)
        {
            this.Top = x;
            this.Left = y;
        }

        private void ButtonZoom_Click(object sender, RoutedEventArgs e)
        {
            // Handlers receive either "Zoom" or "Analyse"; no other value is ever assigned to
            // ClickType.
            this.ClickType = "Zoom";
            OnRangeSelectClick?.Invoke(ClickType);
            this.Hide();
        }

        private void ButtonAnalyse_Click(object sender, RoutedEventArgs e)
        {
            this.ClickType = "Analyse";
            OnRangeSelectClick?.Invoke(ClickType);
            this.Hide();
        }
    }
}
