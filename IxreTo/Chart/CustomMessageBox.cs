using System.Windows;

namespace IxreTo.Chart
{
    /// <summary>
    /// 消息对话框按钮枚举
    /// </summary>
    public enum CustomMessageBoxButton
    { OK, OKCancel, YesNo, YesNoCancel }

    /// <summary>
    /// 消息对话框图标枚举
    /// </summary>
    public enum CustomMessageBoxIcon
    { None, Error, Question, Warning }

    /// <summary>
    /// 消息对话框返回值枚举
    /// </summary>
    public enum CustomMessageBoxResult
    { None, OK, Cancel, Yes, No }

}
