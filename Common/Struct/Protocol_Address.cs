using System.Runtime.InteropServices;

namespace Common.Struct
{
    /// <summary>
    /// 协议地址
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ProtoBody_Address
    {
        //开户登陆地址
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public string OpenLinkAddress;

        //充值链接
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public string PayLinkAddress;

        //个人信息修改
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public string ModifyLinkAddress;
    }
}
