using System;
using System.Runtime.InteropServices;

namespace Common.Struct
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1, Size = 0)]
    public struct ProtoBody_PageInfo
    {
        /// <summary>
        /// Twelve bytes: recordCount at 0, pageSize at 4, pageIndex at 8.
        /// </summary>
        public Int32 recordCount;
        public Int32 pageSize;
        public Int32 pageIndex;
    }
}
