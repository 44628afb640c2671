using System.Windows.Controls;

namespace CustomControls
{
    /// <summary>
    /// 对话框按钮(确定、应用、取消等)
    /// </summary>
    public class FButton : Button
    {
    }
}
