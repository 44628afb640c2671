/*
 * Subscription toggle for a user: two 4-byte integers, 8 bytes, with traceFlag at offset 4.
 */
using System;
using System.Runtime.InteropServices;

namespace Common.Struct
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1, Size = 0)]
    public struct ProtoBody_SubscribeShowTradeReq
    {
        public Int32 userId;
        //1表示订阅，0表示取消订阅
        public Int32 traceFlag;
    }
}
