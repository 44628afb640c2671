using System;

namespace Common.Enum
{
    /// <summary>
    /// 包的结束
    /// </summary>
    public enum EnumSendFlag
    {
        /// <summary>
        /// Value order is not send order: Content (3) comes between Begin (1) and End (2).
        /// </summary>
        Begin   = 1,            //开始
        End     = 2,            //结束
        Content = 3,            //内容
    }
}
