/*
 * Quote server address entry with connection and main-account status fields, 195 bytes packed.
 */
using System;
using System.Runtime.InteropServices;

namespace Common.Struct
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1, Size = 0)]
    public struct ProtoBody_QuoteAddressInfo
    {
        public Int32 id;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public String name;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public String ip;
        public Int32 port;
        /// <summary>
        /// With CharSet.Ansi each Char field marshals as a single byte, so the three here sit at
        /// offsets 78 to 80 and the two account chars at 131 and 132.
        /// </summary>
        public Char serverType;
        public Char linkType;
        public Char link_status;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public String main_account_address;
        public Char main_account_status;
        public Char main_account_type;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public String main_account_err_msg;
        public Int32 last_cmd_update_time;
        public Int32 online_count;
        public Int32 select_address_id;
    }
}
