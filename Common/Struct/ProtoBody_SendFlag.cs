/*
 * Four small response records, each starting with a 4-byte errorCode and carrying a one-byte
 * sendFlag; packed, they take 5, 9, 9 and 6 bytes.
 */
using System;
using System.Runtime.InteropServices;

namespace Common.Struct
{
    //订阅beside,资金曲线进度response结构

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1, Size = 0)]
    public struct ProtoBody_SendFlag1
    {
        public Int32 errorCode;
        public Byte sendFlag;
    }
    //订阅超级因果终止开关,新增超级因果结构(供绑定使用)
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1, Size = 0)]
    public struct ProtoBody_SendFlag2
    { 
        public Int32 errorCode;
        public Byte sendFlag;
        /// <summary>
        /// userId follows the flag byte directly, at offset 5.
        /// </summary>
        public Int32 userId;
    }
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1, Size = 0)]
    public struct ProtoBody_SendFlag3
    {
        public Int32 errorCode;
        public Byte sendFlag;
        //1表示管理员，2表示店长,3表示客户，4表示agent
        public Int32 type;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1, Size = 0)]
    public struct ProtoBody_SendFlag4
    {
        /// <summary>
        /// Here type is one byte and comes before sendFlag, so the type value sits at offset 4 as a
        /// byte rather than at offset 5 as an Int32, as it does in ProtoBody_SendFlag3.
        /// </summary>
        public Int32 errorCode;
        //1表示管理员，2表示店长,3表示客户，4表示agent
        public Byte type;
        public Byte sendFlag;
    }
}
