/*
 * Binds the check box's text color to its own BorderBrush, so one border color also colors the
 * label.
 */
using System.Windows.Controls;
using System.Windows.Data;

namespace IxreTo.AlsaRix.Controls
{
    /// <summary>
    /// 指标开关:文字用边框颜色(每个指标一种颜色)
    /// </summary>
    public class StyledCheckBox : CheckBox
    {
        public StyledCheckBox()
        {
            SetBinding(ForegroundProperty, new Binding("BorderBrush") { RelativeSource = RelativeSource.Self });
        }
    }
}
