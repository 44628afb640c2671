// Stand-in for Telerik UI for WPF (not available here): only the types and members AlsaRix uses.
// Maps the telerik XAML schema to Telerik.Windows.Controls (every telerik: tag AlsaRix's XAML uses lives there)
// and tells WPF that the default looks of RadNumericUpDown and RadTimePicker are in Themes/Generic.xaml.
using System.Windows;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls")]
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
