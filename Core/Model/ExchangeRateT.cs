/*
 * Represents one exchange-rate row as plain properties over backing fields, with no logic. A row
 * links a source currency id to a destination currency id. ExchangeRate is described as source
 * over destination. Times are strings, and the status flag is a 0/1 int.
 */
using System;

namespace Core.Model
{
    public class ExchangeRateT
    {
        #region Model
        private int _exchangerateid;
        public int ExchangeRateId
        {
            set { _exchangerateid = value; }
            get { return _exchangerateid; }
        }
        private int _organizationid;
        /// <summary>
        /// 机构ID，默认为0（OrganizationId这列请传0，为以后业务扩展用，客户端不需要处理）
        /// </summary>
        public int OrganizationId
        {
            set { _organizationid = value; }
            get { return _organizationid; }
        }
        private int _moneyresourceid;
        /// <summary>
        /// 源货币ID，例如：美元1，人民币2，欧元3
        /// </summary>
        public int MoneyResourceId
        {
            set { _moneyresourceid = value; }
            get { return _moneyresourceid; }
        }
        private int _moneydestid;
        /// <summary>
        /// MoneyDestId
        /// </summary>
        public int MoneyDestId
        {
            set { _moneydestid = value; }
            get { return _moneydestid; }
        }
        /// <summary>
        /// As a float the rate keeps about seven significant digits.
        /// </summary>
        private float _exchangerate;
        /// <summary>
        /// 转换比率，ExchangeRate=源币/目标币
        /// </summary>
        public float ExchangeRate
        {
            set { _exchangerate = value; }
            get { return _exchangerate; }
        }
        /// <summary>
        /// Both time stamps are strings here, unlike the int and long times in other models, so no
        /// format is enforced.
        /// </summary>
        private string _createtime;
        public string CreateTime
        {
            set { _createtime = value; }
            get { return _createtime; }
        }
        private string _updatetime;
        public string UpdateTime
        {
            set { _updatetime = value; }
            get { return _updatetime; }
        }
        /// <summary>
        /// The int is stored as given; this class does not interpret which value counts as active.
        /// </summary>
        private int _isdelete;
        /// <summary>
        /// 生效为1,反之为0
        /// </summary>
        public int IsDelete
        {
            set { _isdelete = value; }
            get { return _isdelete; }
        }
        private int _type;
        /// <summary>
        /// Type
        /// </summary>
        public int Type
        {
            set { _type = value; }
            get { return _type; }
        }
        #endregion Model
    }
}
