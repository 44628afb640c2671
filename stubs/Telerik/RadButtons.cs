// Stand-in for Telerik UI for WPF (not available here): only the types and members AlsaRix uses.
// RadButton and RadRadioButton are used only for what WPF's Button and RadioButton already do
// (Content, GroupName, Click), so they are those controls under Telerik's names, with WPF's look.
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
    public class RadButton : Button { }

    public class RadRadioButton : RadioButton { }
}
