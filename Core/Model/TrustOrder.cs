/*
 * Serializable model of one TrustOrder row. It holds the user, goods, direction, lot count and
 * price of an order, plus status flags IsOver, IsAvaliable and IsAction as 0/1 ints. CreateTime is
 * a long. The class is a plain data holder: setters store values unchecked, and nothing ties the
 * flags to each other, so consistency is up to the code that fills them.
 */
using System;

namespace Core.Model
{
    /// <summary>
    /// TrustOrder:实体类(属性说明自动提取数据库字段的描述信息)
    /// </summary>
    [Serializable]
    public class TrustOrder
    {
        public TrustOrder()
        { }
        #region Model
        private int _trustorderid;
        /// <summary>
        /// 委托单标识，唯一标识
        /// </summary>
        public int TrustOrderId
        {
            set { _trustorderid = value; }
            get { return _trustorderid; }
        }
        private int _goodsid;
        /// <summary>
        /// 商品标识 
        /// </summary>
        public int GoodsId
        {
            set { _goodsid = value; }
            get { return _goodsid; }
        }
        /// <summary>
        /// Its comment says this holds the same kind of code used as GoodsCode in data requests.
        /// GoodsCode below is still a separate property, and nothing keeps the two in step.
        /// </summary>
        private string _currentdominantcontract;
        /// <summary>
        /// 当前标的合约，例如^HC1605... ，和数据请求时用到的GoodsCode一样
        /// </summary>
        public string CurrentDominantContract
        {
            set { _currentdominantcontract = value; }
            get { return _currentdominantcontract; }
        }
        private int _userid;
        /// <summary>
        /// 用户标识
        /// </summary>
        public int UserId
        {
            set { _userid = value; }
            get { return _userid; }
        }
        /// <summary>
        /// Stored as an int; any value other than 0 or 1 is kept as given.
        /// </summary>
        private int _updown;
        /// <summary>
        /// 多空：多头为0，空头为1。
        /// </summary>
        public int UpDown
        {
            set { _updown = value; }
            get { return _updown; }
        }
        /// <summary>
        /// The lot count is an int; zero or negative counts are not rejected here.
        /// </summary>
        private int _boardlogcount;
        /// <summary>
        /// 手数
        /// </summary>
        public int BoardLogCount
        {
            set { _boardlogcount = value; }
            get { return _boardlogcount; }
        }
        /// <summary>
        /// The price is a string whose validity its comment ties to an IsMarket value that is not a
        /// member of this class; nothing parses it here.
        /// </summary>
        private string _reserveprice;
        /// <summary>
        /// 委托价格
        /// IsMarket为1时，该值有效，该值为即时买卖价格
        /// IsMarket为0时，该值无效
        /// </summary>
        public string ReservePrice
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
        /// 是否有效。无效为0，有效为1
        /// </summary>
        public int IsAvaliable
        {
            set { _isavaliable = value; }
            get { return _isavaliable; }
        }
        private int _isaction;
        /// <summary>
        /// 是否成交。未成交为0，已成家为1
        /// </summary>
        public int IsAction
        {
            set { _isaction = value; }
            get { return _isaction; }
        }
        private string _goodsname;
        /// <summary>
        /// GoodsName
        /// </summary>
        public string GoodsName
        {
            set { _goodsname = value; }
            get { return _goodsname; }
        }
        private string _goodscode;
        /// <summary>
        /// GoodsCode
        /// </summary>
        public string GoodsCode
        {
            set { _goodscode = value; }
            get { return _goodscode; }
        }

        /// <summary>
        /// A long, unlike the int CreateTime in ConditionOrderDto, so values above 2147483647 fit.
        /// </summary>
        private long _createtime;
        /// <summary>
        /// 创建时间
        /// </summary>
        public long CreateTime
        {
            set { _createtime = value; }
            get { return _createtime; }
        }
        #endregion Model
    }
}
