/*
 * Holds three order shapes with no logic. OrderOverDto and TradeOrderOverDto describe closed
 * orders: close price, profit or loss, start and end times as strings, and a reason.
 * TradeOrderOverDto adds trade and trust order ids for both sides to the same closed-order fields.
 * TradeOrderDto describes an open trade order. Types differ between the shapes: TradeOrderDto
 * keeps its id as a string, UpDown as int and price as double. The closed shapes use int ids,
 * short UpDown and float prices, so converting between them needs explicit casts.
 */
namespace Core.Dto
{
    public class OrderOverDto
    {
        public int TrustOrderId { get; set; }
        public string GoodsName { get; set; }
        public string GoodsCode { get; set; }
        public string CurrentDominantContract { get; set; }
        public short UpDown { get; set; }
        public float MatchPrice { get; set; }
        public int MatchCount { get; set; }

        public float OverPrice { get; set; }      //平仓价
        public float ProfitLoss { get; set; }      //盈亏
        public string StartTime { get; set; }
        public string EndTime { get; set; }
        public string Reason { get; set; }       //原因
    }

    public class TradeOrderOverDto
    {        
        public int TradeOrderId { get; set; }           //交易指令标识
        public int CloseTradeOrderId { get; set; }      //平仓交易指令标识  
        public int TrustOrderId { get; set; }           //平仓委托单标识  
        public int CloseTrustOrderId { get; set; }      //平仓委托单标识  
        public string GoodsName { get; set; }
        public string GoodsCode { get; set; }
        public string CurrentDominantContract { get; set; }
        public short UpDown { get; set; }
        public float MatchPrice { get; set; }
        public int MatchCount { get; set; }

        public float OverPrice { get; set; }      //平仓价  
        public float ProfitLoss { get; set; }      //盈亏 
        public string StartTime { get; set; }
        public string EndTime { get; set; }
        public string Reason { get; set; }       //原因
    }
    /// <summary>
    /// 交易指令未平仓列表dto
    /// </summary>
    public class TradeOrderDto
    {
        public string OrderId { get; set; }                 //交易指令标识
        public string GoodsCode { get; set; }               //商品编码 
        public string CurrentDominantContract { get; set; } //当前主力合约
        public int UpDown { get; set; }                     //多空标识
        public double MatchPrice { get; set; }              //交易所成交均价
        public int TotalCount { get; set; }                 //手数
        /// <summary>
        /// An int flag rather than a bool, so values other than 0 and 1 are kept as given.
        /// </summary>
        public int IsAction { get; set; }                   //是否成交
        public string CreateTime { get; set; }              //创建时间

    }
}
