/*
 * Widens a directory's permissions: it reads the directory's current access list, adds one allow
 * rule and writes the list back, keeping all existing rules.
 */
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

namespace Ycfm.Utils
{
    /// <summary>
    /// 目录访问权限
    /// </summary>
    public static class AccessControlHelper
    {
        /// <summary>
        /// 给目录加上所有用户的完全控制权限(子目录、文件继承),使不同用户运行程序都能读写数据
        /// </summary>
        public static void AddSecurityControll2Directory(string dirPath)
        {
            DirectoryInfo dir = new DirectoryInfo(dirPath);
            DirectorySecurity security = dir.GetAccessControl();
            // WorldSid is the Everyone group. ContainerInherit together with ObjectInherit, with
            // no propagation flags, applies the rule to the directory, its subdirectories and its
            // files.
            security.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), FileSystemRights.FullControl,
                InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, PropagationFlags.None, AccessControlType.Allow));
            dir.SetAccessControl(security);
        }
    }
}
