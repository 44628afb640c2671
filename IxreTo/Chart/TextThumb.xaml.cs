/*
 * Declares a WPF user control whose layout comes from its XAML part, adding only a settable string
 * property.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;

namespace IxreTo.Chart
{
    /// <summary>
    /// TextThumb.xaml 的交互逻辑
    /// </summary>
    public partial class TextThumb : UserControl
    {
        public string XName { get; set; }

        public TextThumb()
        {
            // Builds the XAML-defined content, so named child elements stay null until this call
            // runs.
            InitializeComponent();
        }
    }
}
