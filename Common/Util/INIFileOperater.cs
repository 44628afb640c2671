/*
 * Wraps the Windows profile API to read and write one INI file whose path is fixed at
 * construction. Each read allocates a 65535-byte buffer, lets kernel32 fill it and decodes the
 * bytes with the system default code page. List reads come back as zero-separated names, which
 * GetStringsFromBuffer splits. ReadSectionKeyValues builds on ReadSectionKeys and ReadString, with
 * one call per key. Write and remove calls pass straight through to WritePrivateProfileString.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;

namespace Common.Util
{
    /// <summary>
    /// INI文件操作类
    /// </summary>
    public class INIFileOperator
    {
        [DllImport("kernel32")]
        static extern long WritePrivateProfileString(string section, string key,
            string value, string filePath);

        [DllImport("kernel32")]
        static extern int GetPrivateProfileString(string section, string key,
            string defaultValue, byte[] returnValue, int size, string filePath);

        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        static extern uint GetPrivateProfileSection(string section, IntPtr lpReturnedString, uint size, string filePath);

        private string _filePath;
        private const int BUFFER_LENGTH = 65535;

        public INIFileOperator(string filePath)
        {
            this._filePath = filePath;
        }

        /// <summary>
        /// 检查文件是否存在，存在不做操作，不存在则创建空文件
        /// </summary>
        public void CreateFileWhileNotExists()
        {
            // File errors are swallowed, so a failed create gives no signal to the caller.
            if (!System.IO.File.Exists(_filePath))
            {
                try
                {
                    using (System.IO.File.Create(_filePath)) { }
                }
                catch { }
            }
        }


        public void ReCreateFile()
        {
            // Only an existing file is emptied: delete then create leaves a zero-length file,
            // while a missing file stays missing and any error is swallowed.
            if (System.IO.File.Exists(_filePath))
            {
                try
                {
                    System.IO.File.Delete(_filePath);
                    using (System.IO.File.Create(_filePath)) { }
                }
                catch { }
            }
        }

        /// <summary>
        /// 读出所有的节列表
        /// </summary>
        /// <returns></returns>
        public List<string> ReadSections()
        {
            byte[] bufByte = new byte[BUFFER_LENGTH];
            // A null section asks the profile API for all section names; the size passed is
            // GetUpperBound(0), which is 65534, one less than the buffer length.
            int bufLen = GetPrivateProfileString(null, null, null, bufByte, bufByte.GetUpperBound(0), _filePath);

            return GetStringsFromBuffer(bufByte, bufLen);
        }

        /// <summary>
        /// 读出指定节的键列表
        /// </summary>
        /// <param name="section"></param>
        /// <returns></returns>
        public List<string> ReadSectionKeys(string section)
        {
            byte[] bufByte = new byte[BUFFER_LENGTH];
            // A null key asks for the names of every key in the section instead of one value.
            int bufLen = GetPrivateProfileString(section, null, null, bufByte, bufByte.GetUpperBound(0), _filePath);

            return GetStringsFromBuffer(bufByte, bufLen);
        }

        /// <summary>
        /// 读出指定节的所有键值对
        /// </summary>
        /// <param name="section"></param>
        /// <returns></returns>
        public Dictionary<string, string> ReadSectionKeyValues(string section)
        {
            List<string> keys = this.ReadSectionKeys(section);

            Dictionary<string, string> dicValue = new Dictionary<string, string>();
            foreach (var key in keys)
            {
                // Each key triggers another read of the file through ReadString, with an empty
                // default.
                dicValue[key] = this.ReadString(section, key, "");
            }
            return dicValue;
        }

        /// <summary>
        /// 读出ini的某个值
        /// </summary>
        /// <param name="section"></param>
        /// <param name="key"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public string ReadString(string section, string key, string defaultValue)
        {
            byte[] buf = new byte[BUFFER_LENGTH];
            int length = GetPrivateProfileString(section, key, defaultValue, buf, buf.GetUpperBound(0), _filePath);
            // length is the number of bytes written, so only those are decoded; surrounding
            // whitespace is trimmed off the value.
            return Encoding.GetEncoding(0).GetString(buf, 0, length).Trim();
        }

        private static List<string> GetStringsFromBuffer(byte[] buffer, int bufLen)
        {
            List<string> lstStr = new List<string>();

            // The buffer holds names, each followed by a zero byte. Every zero that closes a
            // non-empty run starting at j adds that run as one entry and moves j past it. For a,
            // b, zero, c, zero with bufLen 5, this yields ab and c.
            if (bufLen != 0)
            {
                int j = 0;
                for (int i = 0; i < bufLen; i++)
                {
                    if (buffer[i] == 0 && (i - j) > 0)
                    {
                        string entry = Encoding.GetEncoding(0).GetString(buffer, j, i - j);
                        lstStr.Add(entry);
                        j = i + 1;
                    }
                }
            }

            return lstStr;
        }

        public long WriteString(string section, string key, string value)
        {
            return WritePrivateProfileString(section, key, value, this._filePath);
        }

        public long RemoveSection(string section)
        {
            // A null key tells the profile API to delete the whole section.
            return WritePrivateProfileString(section, null, null, this._filePath);
        }

        public long RemoveKey(string section, string key)
        {
            // A null value deletes just this key.
            return WritePrivateProfileString(section, key, null, this._filePath);
        }
    }
}
