using Common.Enum;

namespace Entity
{
    /// <summary>
    /// State of a conditional trigger: remaining trigger count, the price change to watch, the
    /// comparison type, and whether it fires once or every time.
    /// </summary>
    public class PlaceOrder
    {
         #region 属性
        /// <summary>
        /// 条件触发ID
        /// </summary>
        public int ConditionOrderId { get; set; }
        /// <summary>
        /// 仍需触发次数
        /// </summary>
        public int BoardLogCount { get; set; }
        /// <summary>
        /// 指定价格变动值
        /// </summary>
        public double SpecifiedNum { get; set; }

        /// <summary>
        /// K线判断时是否达到了指定值
        /// </summary>
        public int IsAction { get; set; }
        /// <summary>
        /// 一次触发判断 0一次   1每次
        /// </summary>
        public int UpDown { get; set; }
        /// <summary>
        /// 判定条件 大于等于 小于等于 指定值
        /// </summary>
        public int OpType { get; set; }

        #endregion
    }
}
