/*
 * Login request: 50-byte name and password buffers, a 4-byte linkType at offset 100 and a 30-byte
 * szLoginMac, 134 bytes; longer text is truncated to fit each buffer.
 */
using System;
using System.Runtime.InteropServices;

namespace Common.Struct
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1, Size = 0)]
    public struct ProtoBody_LoginReq
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public String szName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public String szPsw;
        public Int32 linkType;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public String szLoginMac;
    }
}
