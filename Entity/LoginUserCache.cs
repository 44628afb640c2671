namespace Entity
{
    /// <summary>
    /// Login details kept between sessions. IsSavePwd records whether LoginPwd is meant to be kept.
    /// </summary>
    public class LoginUserCache
    {
        /// <summary>
        /// 登陆名
        /// </summary>
        public string LoginName { get; set; }
        /// <summary>
        /// 登陆密码
        /// </summary>
        public string LoginPwd { get; set; }
        /// <summary>
        /// 是否保存登陆密码
        /// </summary>
        public bool IsSavePwd { get; set; }
        /// <summary>
        /// 最后登录时间
        /// </summary>
        public string lastLoginTime { get; set; }
    }
}
