/*
 * Fund-curve sample for one user: userID, fifteen consecutive doubles from balance to
 * total_max_withdraw_day, then two 30-byte time strings; packed, that is 4 + 120 + 60 = 184 bytes.
 */
using System;
using System.Runtime.InteropServices;

namespace Common.Struct
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1, Size = 0)]
    public struct ProtoBody_FundCurve
    {
        public Int32 userID;
        public Double balance;
        public Double intraday_profit;
        public Double intraday_trade_cost;
        public Double trade_cost_overNight;
        public Double profit_ratio;
        public Double total_profit;
        public Double total_trade_cost;
        public Double total_trade_cost_overNight;
        public Double total_net_worth;
        public Double total_sharp_ratio;
        public Double total_profit_ratio;
        public Double total_profit_ratio_year;
        public Double total_year_sd;
        public Double total_max_withdraw;
        public Double total_max_withdraw_day;
        /// <summary>
        /// time starts at offset 124 and CreateTime at 154, directly after the fifteenth double.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public String time;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public String CreateTime;
    }
}
