/*
 * Serializable model of one trade order: plain properties over backing fields, an empty
 * constructor and no logic. Prices and the deposit are floats, while StopProfit and StopLoss are
 * strings. Those two must therefore be parsed before they can be compared with MatchPrice. Setters
 * accept any value without checks.
 */
using System;

namespace Core.Model
{
    /// <summary>
    /// TradeOrder:实体类(属性说明自动提取数据库字段的描述信息)
    /// </summary>
    [Serializable]
    public class TradeOrder
    {
        public TradeOrder()
        {

        }

        #region Model
        private string _currentdominantcontract;
        /// <summary>
        /// Currentdominantcontract
        /// </summary>
        public string CurrentDominantContract
        {
            set { _currentdominantcontract = value; }
            get { return _currentdominantcontract; }
        }
        
        /// <summary>
        /// An int with no range check; TrustOrder documents 0 for long and 1 for short.
        /// </summary>
        private int _updown;
        /// <summary>
        /// Updown
        /// </summary>
        public int UpDown
        {
            set { _updown = value; }
            get { return _updown; }
        }
        

        private float _matchprice;
        /// <summary>
        /// MatchPrice
        /// </summary>
        public float MatchPrice
        {
            set { _matchprice = value; }
            get { return _matchprice; }
        }
        

        private int _matchcount;
        /// <summary>
        /// MatchCount
        /// </summary>
        public int MatchCount
        {
            set { _matchcount = value; }
            get { return _matchcount; }
        }
        

        /// <summary>
        /// Kept as a string; an empty or non-numeric value is not rejected here.
        /// </summary>
        private string _stopprofit;
        /// <summary>
        /// StopProfit
        /// </summary>
        public string StopProfit
        {
            set { _stopprofit = value; }
            get { return _stopprofit; }
        }
        

        /// <summary>
        /// Like StopProfit this is a string, so any numeric meaning depends on parsing by the
        /// reader.
        /// </summary>
        private string _stoploss;
        /// <summary>
        /// StopLoss
        /// </summary>
        public string StopLoss
        {
            set { _stoploss = value; }
            get { return _stoploss; }
        }
        

        /// <summary>
        /// A non-nullable float, so an absent value reads as 0, unlike the nullable double
        /// MinimumDeposit in GoodsOrganizationDto.
        /// </summary>
        private float _minimumdeposit;
        /// <summary>
        /// MinimumDeposit
        /// </summary>
        public float MinimumDeposit
        {
            set { _minimumdeposit = value; }
            get { return _minimumdeposit; }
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

        #endregion Model
  
    }
}
