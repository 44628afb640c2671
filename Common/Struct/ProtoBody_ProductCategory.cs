/*
 * Product category id and a 30-byte name, 34 bytes; the name holds at most 29 bytes of text.
 */
using System;
using System.Runtime.InteropServices;

namespace Common.Struct
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1, Size = 0)]
    public struct ProtoBody_ProductCategory
    {
        public Int32 catId;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public String catName;
    }
}
