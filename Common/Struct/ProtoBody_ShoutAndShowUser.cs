/*
 * User entry with level, account and login names and a traceFlag, 112 bytes; traceFlag is a 4-byte
 * integer at offset 108, the same width as in ProtoBody_SubscribeShowTradeReq.
 */
using System;
using System.Runtime.InteropServices;

namespace Common.Struct
{
    //服务端修改：昵称输出[昵称字段] 添加客户账号和客户号，新增交易员账户
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1, Size = 0)]
    public struct ProtoBody_ShoutAndShowUser
    {           
        public Int32 userid;
        public Int32 level;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public String accountName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public String loginName;
        public Int32 traceFlag;
    }
}
