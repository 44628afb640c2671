/*
 * A user control that only loads its XAML and holds a Name string.
 */
namespace IxreTo.Chart
{
    using System.Windows.Controls;

    public partial class TextThumb : UserControl
    {

        public TextThumb()
        {
            this.InitializeComponent();
        }

        public string Name {get;set;}

    }
}
