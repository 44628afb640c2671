/*
 * Fixed 48-byte subscription record: two Int32 fields and two 20-byte ANSI strings, packed in
 * declaration order with no padding.
 */
using System;
using System.Runtime.InteropServices;

namespace Common.Struct
{
    /// <summary>
    /// 行情订阅:goodsItemId为-1时订阅单个合约,否则订阅分组;type为1时保持推送
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1, Size = 0)]
    public struct ProtoBody_QuoteSub
    {
        public Int32 goodsItemId;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public String goodsNo;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public String conractNo;
        public Int32 type;
    }
}
