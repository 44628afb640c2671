/*
 * Position record for marshalling: 265 bytes of inline data plus the currentDominantContract
 * pointer, 269 bytes in a 32-bit process or 273 in a 64-bit one.
 */
using System;
using System.Runtime.InteropServices;

namespace Common.Struct
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1, Size = 0)]
    public struct ProtoBody_Position
    {
        //主力合约
        public String currentDominantContract;
        //持仓ID
        public Int32 positionId;
        //用户id
        public Int32 userId;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        //用户账户名
        public String userName;

        //登陆账户
        //增加用户交易账户 
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public String loginName;
        //合约id
        public Int32 instrumentId;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 50)]
        public String instrumentCode;
        public Int32 direction;
        public Double price;
        public Int32 totalVolumes;
        public Double deposit;
        public Double floatMoney;
        public Int32 prePositionVolume;
        public Double prePositionDeposit;
        public Int32 preModifyFlag;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public String time;
        /// <summary>
        /// These private fields are still part of the marshalled layout: they take 4 + 4 + 1 bytes
        /// between time and stopLossPrice, and hedgeStrategy is one byte because CharSet is Ansi.
        /// </summary>
        private Int32 openTradeId;
        private Int32 brokerId;
        private Char hedgeStrategy;
        public Double stopLossPrice;
        public Double stopWinPrice;
    }
}
