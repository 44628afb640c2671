/*
 * Packed wire body for cancelling an order by its id and its instrument id: two ints, 8 bytes.
 */
using System.Runtime.InteropServices;

namespace Common.Struct
{
    /// <summary>
    /// 撤单
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ProtoBody_CancelOrder
    {
        public int orderID;         //报单编号
        public int instrumentID;    //合约Id
    }
}
