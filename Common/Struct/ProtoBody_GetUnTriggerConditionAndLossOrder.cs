/*
 * Query key made of userID and a one-byte orderType, packed to 5 bytes.
 */
using System;
using System.Runtime.InteropServices;

namespace Common.Struct
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1, Size = 0)]
    public struct ProtoBody_GetUnTriggerConditionAndLossOrder
    {
        public Int32 userID;
        public Byte orderType;
    }
}
