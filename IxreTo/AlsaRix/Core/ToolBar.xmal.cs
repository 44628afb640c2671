/*
 * Holds one toolbar entry as plain settable properties: a key and value, a K-mode string, an
 * integer mode, an EnumKType value, a date-type string and a period, with no logic attached.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using Telerik.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using IxreTo.AlsaRix.Dialog;
using Common.Enum;
using IxreTo.Core;
using IxreTo.AlsaRix;

namespace IxreTo.AlsaRix.Core
{
    public class ToolBarItem
    {
        public string Key { get; set; }
        public string Value { get; set; }
        public string KMode { get; set; }
    
        public int Mode { get; set; }
        public EnumKType enumKType { get; set; }
        public string DateType { get; set; }
        public int Period { get; set; }
    }
}
