/*
 * Keeps remembered login accounts in an INI file, one section per login name, holding the
 * password, the save-password flag and the last login time. When the user chose to save the
 * password, it is encrypted with Windows DPAPI for the current user and stored as Base64;
 * otherwise an empty value is written. GetCache reverses this, and GetAllCaches rebuilds one entry
 * per section through it.
 */
using Common.Util;
using Core.Setting;
using Entity;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace BLL.LocalCache
{
    /// <summary>
    /// 登录账号缓存
    /// </summary>
    public static class LoginUserLocalCache
    {
        private static INIFileOperator _iniFileOperator;
        static LoginUserLocalCache()
        {
            // Uses the INI file named S00001.dll in the application path, created on first use so
            // that later reads find a file.
            _iniFileOperator = new INIFileOperator(System.IO.Path.Combine(DataDirSetting.ApplicationSystemPath, "S00001.dll"));
            _iniFileOperator.CreateFileWhileNotExists();
        }

        /// <summary>
        /// 添加缓存
        /// </summary>
        /// <param name="cache"></param>
        /// <returns></returns>
        public static bool Add(LoginUserCache cache)
        {
            if (cache == null)
            {
                return false;
            }
            AppGlobal.Logger.Info(string.Format("LoginUserLocalCache.Add()：添加登录用户缓存,登录名[{0}]",cache.LoginName));
            // When saving is off, the password key is written as empty rather than removed, which
            // overwrites any password saved earlier under that name.
            if (cache.IsSavePwd)
            {
                _iniFileOperator.WriteString(cache.LoginName, "LoginPwd", ProtectPwd(cache.LoginPwd));
            }
            else 
            {
                _iniFileOperator.WriteString(cache.LoginName, "LoginPwd", "");
            }
            _iniFileOperator.WriteString(cache.LoginName, "IsSavePwd", cache.IsSavePwd.ToString());
            _iniFileOperator.WriteString(cache.LoginName, "LastLoginTime", cache.lastLoginTime);

            return true;
        }

        /// <summary>
        /// 移除缓存
        /// </summary>
        /// <param name="loginName"></param>
        /// <returns></returns>
        public static bool Remove(string loginName)
        {
            AppGlobal.Logger.Info(string.Format("LoginUserLocalCache.Remove()：移除登录用户缓存,登录名[{0}]", loginName));
            if (string.IsNullOrEmpty(loginName))
            {
                return false;
            }
            // Removes the whole section, so the name's password, flag and last login time all go
            // together.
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
            List<LoginUserCache> list = new List<LoginUserCache>();
            var allSections = _iniFileOperator.ReadSections();
            foreach (var section in allSections)
            {
                var cache = GetCache(section);
                list.Add(cache);
            }
            return list;
        }

        /// <summary>
        /// 清空所有登录用户缓存
        /// </summary>
        public static void ClearAllCaches()
        {
            AppGlobal.Logger.Info("LoginUserLocalCache.ClearAllCaches()：清空全部登录用户缓存");
            var allSections = _iniFileOperator.ReadSections();
            foreach (var section in allSections)
            {
                _iniFileOperator.RemoveSection(section);
            }
        }

        /// <summary>
        /// 获取登录用户缓存
        /// </summary>
        /// <param name="loginName"></param>
        /// <returns></returns>
        public static LoginUserCache GetCache(string loginName)
        {
            var keys = _iniFileOperator.ReadSectionKeyValues(loginName);
            LoginUserCache cache = new LoginUserCache();
            cache.LoginName = loginName;
            // Missing keys leave the LoginUserCache defaults, so a name with no section still
            // yields an entry that carries only LoginName.
            if (keys.ContainsKey("LoginPwd"))
            {
                cache.LoginPwd = UnprotectPwd(keys["LoginPwd"]);
            }
            if (keys.ContainsKey("IsSavePwd"))
            {
                bool isSavePwd;
                // An unparseable value leaves isSavePwd false, since TryParse sets its out value
                // to false on failure.
                bool.TryParse(keys["IsSavePwd"],out isSavePwd);
                cache.IsSavePwd = isSavePwd;
            }
            if (keys.ContainsKey("LastLoginTime"))
            {
                cache.lastLoginTime = keys["LastLoginTime"];
            }
            return cache;
        }

        private static string ProtectPwd(string pwd)
        {
            if (string.IsNullOrEmpty(pwd))
            {
                return pwd;
            }
            // CurrentUser scope means only the same Windows user account can decrypt the value; no
            // extra entropy is passed, so Unprotect must also pass null.
            byte[] data = ProtectedData.Protect(Encoding.UTF8.GetBytes(pwd), null, DataProtectionScope.CurrentUser);
            return Convert.ToBase64String(data);
        }

        private static string UnprotectPwd(string stored)
        {
            if (string.IsNullOrEmpty(stored))
            {
                return stored;
            }
            try
            {
                // Values that are not Base64, or that fail decryption, are returned unchanged
                // instead of throwing, so a value stored as plain text reads back as that text.
                byte[] data = ProtectedData.Unprotect(Convert.FromBase64String(stored), null, DataProtectionScope.CurrentUser);
                return Encoding.UTF8.GetString(data);
            }
            catch (FormatException)
            {
                return stored;
            }
            catch (CryptographicException)
            {
                return stored;
            }
        }
    }
}
