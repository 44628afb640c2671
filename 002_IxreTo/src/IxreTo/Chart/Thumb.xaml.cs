/*
 * Extends the WPF Thumb primitive, loading its XAML and optionally recording an owner name given
 * at construction.
 */
namespace IxreTo.Chart
{
    using System.Windows;
    using System.Windows.Controls;

    public partial class Thumb : System.Windows.Controls.Primitives.Thumb
    {
        public string OnwerName { get; set; }


        public Thumb()
        {
            this.InitializeComponent();
        }

        public Thumb(string onwerName)
        {
            // The parameterless constructor leaves this null.
            OnwerName = onwerName;

            this.InitializeComponent();
        }
    }
}
