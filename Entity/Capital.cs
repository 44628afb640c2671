/*
 * Keeps one user's account funds as properties that call NotifyPropertyChanged when they change,
 * filled from a ProtoBody_Capital snapshot or copied from another Capital. The struct constructor
 * and Update(ProtoBody_Capital) take the raw amounts first, then derive dynamic balance, available
 * money and risk rate from them, so the derived steps depend on the raw assignments coming first.
 * Every setter compares against the stored field and does nothing when the value is unchanged.
 */
using System.Security.Cryptography;
using Common.Struct;

namespace Entity
{
    public class Capital : PropertyChangedBase
    {
        public int UserID { get; set; }

        /// <summary>
        /// 平仓盈亏
        /// </summary>
        private double _totalMoney;

        public double TotalMoney
        {
            get { return _totalMoney; }
            set
            {
                if (_totalMoney != value)
                {
                    _totalMoney = value;
                    NotifyPropertyChanged("TotalMoney");
                }
            }
        }

        /// <summary>
        /// 持仓盈亏
        /// </summary>
        private double _floatMoney;

        public double FloatMoney
        {
            get { return _floatMoney; }
            set
            {
                if (_floatMoney != value)
                {
                    _floatMoney = value;
                    NotifyPropertyChanged("FloatMoney");
                }
            }
        }

        /// <summary>
        /// 基础保证金
        /// </summary>
        private double _basicDeposit;

        public double BasicDeposit
        {
            get { return _basicDeposit; }
            set
            {
                if (_basicDeposit != value)
                {
                    _basicDeposit = value;
                    NotifyPropertyChanged("BasicDeposit");
                }
            }
        }

        /// <summary>
        /// 维持保证金比率
        /// </summary>
        private double _maintainDepositRate;

        public double MaintainDepositRate
        {
            get { return _maintainDepositRate; }
            set
            {
                if (_maintainDepositRate != value)
                {
                    _maintainDepositRate = value;
                    NotifyPropertyChanged("MaintainDepositRate");
                }
            }
        }

        /// <summary>
        /// 已用保证金
        /// </summary>
        private double _userDepositMoney;

        public double UserDepositMoney
        {
            get
            {
                // The getter recomputes DynamicBalance minus EquipMoney on every read and
                // overwrites the cached field, e.g. 1200 minus 100 gives 1100; the recomputation
                // itself raises no notification.
                _userDepositMoney = _dynamicBalance - _equipMoney;
                return _userDepositMoney;
            }
            set
            {
                // A written value is compared with, and cached in, the same field the getter
                // overwrites, so an assignment mainly decides whether a UserDepositMoney
                // notification is raised.
                if (_userDepositMoney != value)
                {
                    _userDepositMoney = value;
                    NotifyPropertyChanged("UserDepositMoney");
                }
            }
        }

        /// <summary>
        /// 装备金
        /// </summary>
        private double _equipMoney;

        public double EquipMoney
        {
            get { return _equipMoney; }
            set
            {
                if (_equipMoney != value)
                {
                    _equipMoney = value;
                    NotifyPropertyChanged("EquipMoney");
                }
            }
        }

        /// <summary>
        /// 动态权益
        /// </summary>
        private double _dynamicBalance;

        public double DynamicBalance
        {
            get { return _dynamicBalance; }
            set
            {
                if (_dynamicBalance != value)
                {
                    _dynamicBalance = value;
                    NotifyPropertyChanged("DynamicBalance");
                }
            }
        }

        /// <summary>
        /// 可用保证金
        /// </summary>
        private double _availableMoney;

        public double AvailableMoney
        {
            get { return _availableMoney; }
            set
            {
                if (_availableMoney != value)
                {
                    _availableMoney = value;
                    NotifyPropertyChanged("AvailableMoney");
                }
            }
        }

        /// <summary>
        /// 风险率
        /// </summary>
        private double _riskRate;

        public double RiskRate
        {
            get { return _riskRate; }
            set
            {
                if (_riskRate != value)
                {
                    _riskRate = value;
                    NotifyPropertyChanged("RiskRate");
                }
            }
        }

        /// <summary>
        /// 处理中出入金
        /// </summary>
        private double _frozenMoney;

        public double FrozenMoney
        {
            get { return _frozenMoney; }
            set
            {
                if (_frozenMoney != value)
                {
                    _frozenMoney = value;
                    NotifyPropertyChanged("FrozenMoney");
                }
            }
        }

        /// <summary>
        /// 可取资金
        /// </summary>
        private double _canTakeOutMoney;

        public double CanTakeOutMoney
        {
            get { return _canTakeOutMoney; }
            set
            {
                if (_canTakeOutMoney != value)
                {
                    _canTakeOutMoney = value;
                    NotifyPropertyChanged("CanTakeOutMoney");
                }
            }
        }

        private double _preferentialMoney;
        /// <summary>
        /// 优惠账户资金
        /// </summary>
        public double PreferentialMoney
        {
            get { return _preferentialMoney; }
            set
            {
                if (_preferentialMoney != value)
                {
                    _preferentialMoney = value;
                    NotifyPropertyChanged("PreferentialMoney");
                }
            }
        }
        
        public Capital()
        {

        }

        /// <summary>
        /// Each assignment runs through its setter, so building a new object calls
        /// NotifyPropertyChanged for every field whose incoming value is not 0.
        /// </summary>
        public Capital(ProtoBody_Capital obj)
        {
            UserID = obj.userId;
            TotalMoney = obj.totalMoney;
            FloatMoney = obj.floatMoney;
            BasicDeposit = obj.basicDeposit;
            MaintainDepositRate = obj.maintainDepositRate;
            UserDepositMoney = obj.userDepositMoney;
            EquipMoney = obj.equipMoney;
            // Dynamic balance is read back from the two properties just set, so this line must
            // stay after them; 1000 closed plus 200 floating gives 1200.
            DynamicBalance = TotalMoney + FloatMoney;
            // Available money is dynamic balance less basic deposit: 1200 minus 300 gives 900.
            AvailableMoney = DynamicBalance - BasicDeposit;
            // Balance net of EquipMoney is divided by BasicDeposit; a zero deposit yields 0
            // instead of an infinite or NaN rate. With 1200, 100 and 300 the rate is 1100 / 300,
            // about 3.67.
            RiskRate = BasicDeposit != 0 ? (DynamicBalance - EquipMoney) / BasicDeposit : 0;
            FrozenMoney = obj.FrozenMoney;
            CanTakeOutMoney = obj.CanTakeOutMoney;
            PreferentialMoney = obj.preferentialMoney;
        }

        /// <summary>
        /// Repeats the constructor's sequence and ordering but leaves UserID as first set, so an
        /// update never moves the object to another user.
        /// </summary>
        public void Update(ProtoBody_Capital obj)
        {
            TotalMoney = obj.totalMoney;
            FloatMoney = obj.floatMoney;
            BasicDeposit = obj.basicDeposit;
            MaintainDepositRate = obj.maintainDepositRate;
            UserDepositMoney = obj.userDepositMoney;
            EquipMoney = obj.equipMoney;
            DynamicBalance = TotalMoney + FloatMoney;
            AvailableMoney = DynamicBalance - BasicDeposit;
            RiskRate = BasicDeposit != 0 ? (DynamicBalance - EquipMoney) / BasicDeposit : 0;
            FrozenMoney = obj.FrozenMoney;
            CanTakeOutMoney = obj.CanTakeOutMoney;
            PreferentialMoney = obj.preferentialMoney;
        }

        /// <summary>
        /// Copies every figure, derived ones included, as the source holds them instead of
        /// recomputing; reading data.UserDepositMoney runs the source's getter, so it yields the
        /// source's DynamicBalance minus EquipMoney. UserID is not copied.
        /// </summary>
        public void Update(Capital data)
        {
            TotalMoney = data.TotalMoney;
            FloatMoney = data.FloatMoney;
            BasicDeposit = data.BasicDeposit;
            MaintainDepositRate = data.MaintainDepositRate;
            UserDepositMoney = data.UserDepositMoney;
            EquipMoney = data.EquipMoney;
            DynamicBalance = data.DynamicBalance;
            AvailableMoney = data.AvailableMoney;
            RiskRate = data.RiskRate;
            FrozenMoney = data.FrozenMoney;
            CanTakeOutMoney = data.CanTakeOutMoney;
            PreferentialMoney = data.PreferentialMoney;
        }
    }
}
