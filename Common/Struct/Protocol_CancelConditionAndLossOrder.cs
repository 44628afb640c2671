/*
 * Packed wire body for cancelling a condition or stop order: a 1-byte type then a 4-byte id, 5
 * bytes in all.
 */
using System.Runtime.InteropServices;



namespace Common.Struct
{
    /// <summary>
    /// 撤单
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ProtoBody_CancelConditionAndLossOrder
    {
        public byte orderType;//条件单和止盈止损单

        public int orderID;//报单编号
    }
}
