using System;

namespace Common.Enum
{
    /// <summary>
    /// 对冲账户登录状态
    /// </summary>
    public enum EnumHedgeAccountLoginStatus
    {
        /// <summary>
        /// 未登录
        /// </summary>
        [System.ComponentModel.Description("未登录")]
        UNLOGIN     = 1,
        /// <summary>
        /// 登录失败
        /// </summary>
        [System.ComponentModel.Description("登录失败")]
        LOGINFAIL   = 2,
        /// <summary>
        /// 登录成功
        /// </summary>
        [System.ComponentModel.Description("登录成功")]
        LOGINSUCCESS = 3,
        /// <summary>
        /// 掉线
        /// </summary>
        [System.ComponentModel.Description("掉线")]
        DISCONNECTED = 4,
    }
}
