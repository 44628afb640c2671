/*
 * Keeps remembered login accounts in an INI-format file, with one section per login name holding
 * the keys LoginPwd, IsSavePwd and LastLoginTime. The static constructor opens the file once, and
 * every public method then reads or writes it through that one shared operator, so what Add writes
 * is what GetCache and GetAllCaches read back. GetAllCaches builds one entry per section through
 * GetCache, and ClearAllCaches removes the sections one at a time.
 */
using Common.Util;
using System.Collections.Generic;
using System.IO;
using Entity;

namespace BLL.LocalCache
{
    /// <summary>
    /// 登录用户缓存
    /// </summary>
    public static class LoginUserLocalCache
    {
        static INIFileOperator _iniFileOperator;

        /// <summary>
        /// 构造器
        /// </summary>
        static LoginUserLocalCache()
        {
            // Runs once, before the first member is used; the file is created if it is absent, so
            // later reads start from an existing file that may be empty.
            _iniFileOperator = new INIFileOperator(Path.Combine(AppGlobal.ApplicationDataPath, @"System\S00001.dll"));
            _iniFileOperator.CreateFileWhileNotExists();
        }

        /// <summary>
        /// 添加登录用户缓存
        /// </summary>
        /// <param name="cache"></param>
        /// <returns></returns>
        public static bool Add(LoginUserCache cache)
        {
            if (cache == null)
                return false;

            AppGlobal.Logger.Info(string.Format("LoginUserLocalCache.Add()：添加登录用户缓存,登录名[{0}]", cache.LoginName));

            // When the password is not to be kept, an empty value is written instead of leaving
            // the key out, so a password saved earlier for the same login name is overwritten.
            if (cache.IsSavePwd)
            {
                _iniFileOperator.WriteString(cache.LoginName, "LoginPwd", cache.LoginPwd);
            }
            else
            {
                _iniFileOperator.WriteString(cache.LoginName, "LoginPwd", "");
            }
            // The flag is stored through bool.ToString(), as "True" or "False", which
            // bool.TryParse in GetCache reads back.
            _iniFileOperator.WriteString(cache.LoginName, "IsSavePwd", cache.IsSavePwd.ToString());
            _iniFileOperator.WriteString(cache.LoginName, "LastLoginTime", cache.lastLoginTime);

            return true;
        }

        /// <summary>
        /// 移除用户登录缓存
        /// </summary>
        /// <param name="loginName"></param>
        /// <returns></returns>
        public static bool Remove(string loginName)
        {

            AppGlobal.Logger.Info(string.Format("LoginUserLocalCache.Remove()：移除登录用户缓存,登录名[{0}]", loginName));

            // The log line above is written even for a null or empty name; such a name then
            // returns false without touching the file.
            if (string.IsNullOrEmpty(loginName))
                return false;

            _iniFileOperator.RemoveSection(loginName);

            return true;
        }

        /// <summary>
        /// 获取全部登录用户缓存
        /// </summary>
        /// <returns></returns>
        public static List<LoginUserCache> GetAllCaches()
        {
            AppGlobal.Logger.Info("LoginUserLocalCache.GetAllCaches()：获取全部登录用户缓存");
 
            List<LoginUserCache> caches = new List<LoginUserCache>();
            List<string> sections = _iniFileOperator.ReadSections();
            foreach (string section in sections)
            {
                // Each section name is used as the login name, so the list has one entry per
                // section, in the order ReadSections returns them.
                LoginUserCache cache = GetCache(section);
                caches.Add(cache);
            }
            return caches;
        }

        /// <summary>
        /// 清空全部登录用户缓存
        /// </summary>
        public static void ClearAllCaches()
        {
            AppGlobal.Logger.Info("LoginUserLocalCache.ClearAllCaches()：清空全部登录用户缓存");
     
            List<string> sections = _iniFileOperator.ReadSections();
            foreach (string section in sections)
            {
                _iniFileOperator.RemoveSection(section);
            }
        }

        /// <summary>
        /// 获得指定用户登录信息
        /// </summary>
        /// <param name="loginName"></param>
        /// <returns></returns>
        public static LoginUserCache GetCache(string loginName)
        {
            AppGlobal.Logger.Info(string.Format("LoginUserLocalCache.GetCache()：获取用户[{0}]的登录缓存", loginName));
     
            Dictionary<string, string> cacheMap = _iniFileOperator.ReadSectionKeyValues(loginName);
            LoginUserCache cache = new LoginUserCache();
            cache.LoginName = loginName;

            // Keys missing from the section leave the matching property at the value a new
            // LoginUserCache starts with.
            if (cacheMap.ContainsKey("LoginPwd"))
                cache.LoginPwd = cacheMap["LoginPwd"];
            if (cacheMap.ContainsKey("IsSavePwd"))
            {
                bool isSavePwd;
                // A value other than "True" or "False" (case-insensitive) makes TryParse set
                // isSavePwd to false.
                bool.TryParse(cacheMap["IsSavePwd"], out isSavePwd);
                cache.IsSavePwd = isSavePwd;
            }
            if (cacheMap.ContainsKey("LastLoginTime"))
                cache.lastLoginTime = cacheMap["LastLoginTime"];

            return cache;
        }
    }
}
