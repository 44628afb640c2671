/*
 * Position query made of queryType, id and a 50-byte accountName at offset 8, 58 bytes packed.
 */
using System;
using System.Runtime.InteropServices;

namespace Common.Struct
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1, Size = 0)]
    public struct ProtoBody_PositionQueryCondition
    {
        public Int32 queryType;
        public Int32 id;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public String accountName;
    }
}
