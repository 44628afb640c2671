/*
 * Result wrapper: errCode and a type byte, then the whole ProtoBody_ConditionAndLossOrder inline
 * from offset 5, 375 bytes in total.
 */
using System;
using System.Runtime.InteropServices;

namespace Common.Struct
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1, Size = 0)]
    public struct ProtoBody_ConditionAndLossOrderResult
    {
        public Int32 errCode;
        public Byte type;
        public ProtoBody_ConditionAndLossOrder cOrder;
    }
}
