/*
 * Order query for a user: the one-byte reqUnTradedOrder flag right after userId puts startDate at
 * offset 5 and endDate at 25, 45 bytes in total.
 */
using System;
using System.Runtime.InteropServices;

namespace Common.Struct
{
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1, Size = 0)]
        public struct ProtoBody_OrderReq
        {
            public Int32 userId;
            public Byte reqUnTradedOrder;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public String startDate;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public String endDate;
        }
}
