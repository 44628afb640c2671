/*
 * Password change request: UserID, then old and new values in 50-byte buffers, 104 bytes; each
 * buffer holds at most 49 bytes of text.
 */
using System;
using System.Runtime.InteropServices;
namespace Common.Struct
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1, Size = 0)]
    public struct ProtoBody_ModifyPassReq
    {
        public Int32 UserID;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public String oldPass;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public String newPass;
    }
}
