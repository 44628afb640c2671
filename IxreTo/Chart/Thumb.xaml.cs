/*
 * Subclasses the WPF Thumb to carry an owner name, which can be set at construction or assigned
 * later.
 */
using System.Windows;
using System.Windows.Controls;

namespace IxreTo.Chart
{
    /// <summary>
    /// Thumb.xaml 的交互逻辑
    /// </summary>
    public partial class Thumb : System.Windows.Controls.Primitives.Thumb
    {
        /// <summary>
        /// Stays null when the parameterless constructor is used and nothing assigns it.
        /// </summary>
        public string OnwerName { get; set; }

        public Thumb()
        {
            InitializeComponent();
        }

        public Thumb(string onwerName)
        {
            OnwerName = onwerName;
            InitializeComponent();
        }
    }
}
