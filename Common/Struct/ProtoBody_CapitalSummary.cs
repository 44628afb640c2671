/*
 * Per-user capital summary packed without padding to 156 bytes: userId, a 50-byte accountName,
 * money totals as 8-byte doubles with totalVolumes as a 4-byte integer, and a 50-byte loginName at
 * offset 106.
 */
using System;
using System.Runtime.InteropServices;

namespace Common.Struct
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1, Size = 0)]
    public struct ProtoBody_CapitalSummary
    {
        public Int32 userId;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public String accountName;
        public Double totalSave;
        public Double totalDraw;
        public Int32 totalVolumes;
        public Double totalCost;
        public Double totalProfit;
        public Double moneySurplus;
        public Double floatMoney;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public String loginName;
    }
}
