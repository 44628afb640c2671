namespace Entity
{
    /// <summary>
    /// 登录用户缓存类
    /// </summary>
    public class LoginUserCache
    {
        /// <summary>
        /// 名字
        /// </summary>
        public string LoginName { get; set; }

        /// <summary>
        /// 密码
        /// </summary>
        public string LoginPwd { get; set; }

        /// <summary>
        /// 是够保存密码
        /// </summary>
        public bool IsSavePwd { get; set; }

        /// <summary>
        /// 上次登陆时间
        /// </summary>
        public string lastLoginTime { get; set; }
    }
}
