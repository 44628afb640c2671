/*
 * Holds one condition order as a serializable data object with plain get/set properties and no
 * logic. The flags IsOver, IsAvaliable and IsAction are stored as 0/1 ints, and both times are
 * ints. Symbol, ReservePrice and SpecifiedNum together describe the trigger condition. No setter
 * checks that a value falls in its documented range, so out-of-range numbers are kept as given.
 */
using System;

namespace Common.NewModel
{
    /// <summary>
    /// ConditionOrder:实体类(属性说明自动提取数据库字段的描述信息)
    /// </summary>
    [Serializable]
    public class ConditionOrderDto
    {
        public ConditionOrderDto()
        { }
        #region Model
        /// <summary>
        /// These three properties have no backing fields, unlike the ones below, but callers see
        /// the same get/set behaviour.
        /// </summary>
        public string GoodsName { get; set; }
        public string GoodsCode { get; set; }
        public string CurrentDominantContract { get; set; }
        private int _conditionorderid;
        /// <summary>
        /// 条件单ID，条件单表主键，条件单唯一标示。
        /// </summary>
        public int ConditionOrderId
        {
            set { _conditionorderid = value; }
            get { return _conditionorderid; }
        }
        private int _updown;
        /// <summary>
        /// 多空标识，开多为0，开空为1。
        /// </summary>
        public int UpDown
        {
            set { _updown = value; }
            get { return _updown; }
        }
        private int _boardlogcount;
        /// <summary>
        /// 手数。
        /// </summary>
        public int BoardLogCount
        {
            set { _boardlogcount = value; }
            get { return _boardlogcount; }
        }
        /// <summary>
        /// As a float the price keeps only about seven significant digits, so a value such as 1.378
        /// may not read back exactly when printed with more digits.
        /// </summary>
        private float _reserveprice;
        /// <summary>
        /// 条件单价格，这里只接收1.000或1000，详细请看符号列
        /// </summary>
        public float ReservePrice
        {
            set { _reserveprice = value; }
            get { return _reserveprice; }
        }
        private int _isover;
        /// <summary>
        /// 是否完成，未完成为0，已完成为1。
        /// </summary>
        public int IsOver
        {
            set { _isover = value; }
            get { return _isover; }
        }
        private int _isavaliable;
        /// <summary>
        /// 是否有效，未删除为0，已删除为1。
        /// </summary>
        public int IsAvaliable
        {
            set { _isavaliable = value; }
            get { return _isavaliable; }
        }
        private int _isaction;
        /// <summary>
        /// 是否触发，未触发为0，已触发为1。
        /// </summary>
        public int IsAction
        {
            set { _isaction = value; }
            get { return _isaction; }
        }
        /// <summary>
        /// Stored as a plain int; a value outside 0 to 5 is accepted and kept unchanged.
        /// </summary>
        private int _symbol;
        /// <summary>
        /// 符号。
        /// 0:无（均传1.000）
        /// 1:<= 
        /// 2:<  
        /// 3:=  
        /// 4:> 
        /// 5:>= 
        /// 如下示例， 1 <= X <= 3，3位如上符号
        /// 传值form第一位（2）表示“>"，第二位（1.378）表示X的值，第三位（2）表示“>"
        /// </summary>
        public int Symbol
        {
            set { _symbol = value; }
            get { return _symbol; }
        }
        /// <summary>
        /// The IsMoney flag that decides between an amount and a ratio is not a member of this
        /// class, so a reader of this object must know which applies. Read as a ratio, 0.05 means
        /// 5%.
        /// </summary>
        private float _specifiednum;
        /// <summary>
        /// 金额浮动范围，当IsMoney为1时候，为具体数值。例如：100，当IsMoney为0的时候，为比例。例如：0.05 = 5%。详细说明请看IsMoney
        /// </summary>
        public float SpecifiedNum
        {
            set { _specifiednum = value; }
            get { return _specifiednum; }
        }
        /// <summary>
        /// CreateTime is an int like UpdateTime, whose comment gives it as Unix seconds; the two
        /// start equal when a row is created.
        /// </summary>
        private int _createtime;
        /// <summary>
        /// 创建时间
        /// </summary>
        public int CreateTime
        {
            set { _createtime = value; }
            get { return _createtime; }
        }
        private int _updatetime;
        /// <summary>
        /// 更新时间，最近一次更新的时间。创建时和创建时间相同。（精确到秒，Unix时间戳）
        /// </summary>
        public int UpdateTime
        {
            set { _updatetime = value; }
            get { return _updatetime; }
        }
        #endregion Model
    }
}
