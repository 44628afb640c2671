/*
 * System message for a user, 225 bytes packed, with msgType as one byte at offset 104.
 */
using System;
using System.Runtime.InteropServices;

namespace Common.Struct
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1, Size = 0)]
    public struct ProtoBody_SysMessage
    {
        public Int32 userID;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public String accountName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        //登陆账户
        public String loginName;
        public Byte msgType;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public String msgTime;
        /// <summary>
        /// msgContents is 100 ANSI bytes inline, so it holds at most 99 bytes of text, and
        /// characters that need two bytes in the code page use two.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 100)]
        public String msgContents;
    }
}
