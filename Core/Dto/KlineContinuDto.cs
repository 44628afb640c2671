using System;
using System.Collections.Generic;

namespace Core.Dto
{
    public class KlineContinuDto
    {
        public string GoodsNo { get; set; }     // 合约编码
        public string ContractNo { get; set; }  // 合约代码
        public int Type { get; set; }           // K线分钟类型
        public int TodayTotal { get; set; }     // 当日共有多少个K线数据点(包括已有的部分)
        public int Index { get; set; }   // 本包中第1个K线数据点 是当日的第几个K线数据
        public List<StringKline> KdList { get; set; }
        /// <summary>
        /// Entries run newest first, so index 0 is the latest bar.
        /// </summary>
        public List<KLineDto> KLineList { get; set; }      // 本包请求的K线数据，从左到右时间由近到远
    }

    public class StringKline
    {
        /// <summary>
        /// The fields listed below add up to 36 bytes through Amount, 48 with the minute-only
        /// fields, and 52 with AvgPrice.
        /// </summary>
        public string Kline { get; set; }
        /*Date       4 个字节 日期（年月日）*/
        /*Time       4 个字节 时间（秒）*/
        /*Open       4 个字节 开盘价*/
        /*High       4 个字节 最高价*/
        /*Low        4 个字节 最低价*/
        /*Close      4 个字节 收盘价*/
        /*Volume     4 个字节 成交量*/
        /*Amount     8 个字节 成交额*/

        /*TodayVolume    4 个字节 当天成交量。只有分钟线才有，不是当日的 Int32 数据为末尾，不满 4 字节用 0 补充 */
        /*TodayAmount    8 个字节 当天成交额。只有分钟线才有，不是当日的 Double 数据为末尾，不满 8 字节用 0 补充 */

        /*AvgPrice   4 个字节 当日的均价 （TodayAmount / TodayVolume for Minutes）*/

}

    public class KLineDto
    {
        public int Date;
        public int Time;
        public double Open;
        public double High;
        public double Low;
        public double Close;
        public int Volume;
        public double Amount;
        public int TodayVolume;
        public double TodayAmount;
        /// <summary>
        /// Held as double here although the packed AvgPrice is 4 bytes.
        /// </summary>
        public double AvgPrice;
    }
}
