/*
 * Builds the data paths on every read from the machine-wide common application data folder;
 * nothing here creates the directories, so code that writes there must make sure they exist.
 */
using System;
using System.IO;

namespace Core.Setting
{
    /// <summary>
    /// 程序数据目录:%ProgramData%\Futures 及其下的 System、Thumb(画线)、Log 目录
    /// </summary>
    public static class DataDirSetting
    {
        public static string ApplicationDataPath
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Futures"); }
        }

        public static string ApplicationSystemPath
        {
            get { return Path.Combine(ApplicationDataPath, "System"); }
        }

        public static string ApplicationThumbPath
        {
            get { return Path.Combine(ApplicationDataPath, "Thumb"); }
        }

        public static string ApplicationLogPath
        {
            get { return Path.Combine(ApplicationDataPath, "Log"); }
        }
    }
}
