/*
 * Models a user account whose setters call NotifyPropertyChanged with the property name only when
 * the new value differs from the stored one. It converts between this model and the
 * ProtoBody_User, ProtoBody_UserBrief and ProtoBody_UserDepart structs. The three struct
 * constructors fill different subsets of the fields. Update copies another User's values onto this
 * instance, and ToStruct builds a ProtoBody_User back from it. Dates pass through ParseDateTime on
 * the way in and GetDateTimeString on the way out, and LimitOpenOrder travels as a byte flag. A
 * separate WarningStrategy class holds a strategy level, a deadline and a difference amount
 * without change notification.
 */
using Common.Enum;
using Common.Struct;
using System;

namespace Entity
{
    public class User : PropertyChangedBase
    {
        /// <summary>
        /// Each backing field is written only inside its own setter, so every assignment, including
        /// those in the constructors and Update, goes through the equality check.
        /// </summary>
        private EnumUserType _userType;
        private String _loginName;
        private String _loginPwd;//明文
        private String _accountName;
        private String _address;
        private String _phone;
        private DateTime _registerDate;
        private DateTime _loginTime;
        private double _userDeposit;
        private double _equip;
        private double _lineWarning;
        private double _lineLimitOpen;
        private double _lineForceClose;
        private EnumHedgeStrategy _hedgeStrategy;
        private int _agentID;
        /// <summary>
        /// Set to false, which matches the default; LimitOpenOrderStr reads this field directly.
        /// </summary>
        private bool _limitOpenOrder = false;

        /// <summary>
        /// UserID and Days are plain auto-properties, so changing them raises no notification.
        /// Update copies neither of them, and ToStruct writes UserID but not Days.
        /// </summary>
        public int UserID { get; set; }
        /// <summary>
        /// 付费剩余天数,0为未付费
        /// </summary>
        public int Days { get; set; }
        public EnumUserType UserType
        {
            get { return _userType; }
            set
            {
                // Every setter here returns early on an equal value and skips
                // NotifyPropertyChanged, so repeated assignment, as in Update, notifies only the
                // fields that actually changed.
                if (value == _userType)
                    return;
                _userType = value;
                NotifyPropertyChanged("UserType");
            }
        }
        public String LoginName
        {
            get { return _loginName; }
            set
            {
                // String == compares text, so a different string instance with the same characters
                // counts as unchanged, and null equals null.
                if (value == _loginName)
                    return;
                _loginName = value;
                NotifyPropertyChanged("LoginName");
            }
        }
        public String LoginPwd
        {
            get { return _loginPwd; }
            set
            {
                if (value == _loginPwd)
                    return;
                _loginPwd = value;
                NotifyPropertyChanged("LoginPwd");
            }
        }
        public String AccountName
        {
            get { return _accountName; }
            set
            {
                if (value == _accountName)
                    return;
                _accountName = value;
                NotifyPropertyChanged("AccountName");
            }
        }
        public String Address
        {
            get { return _address; }
            set
            {
                if (value == _address)
                    return;
                _address = value;
                NotifyPropertyChanged("Address");
            }
        }
        public String Phone
        {
            get { return _phone; }
            set
            {
                if (value == _phone)
                    return;
                _phone = value;
                NotifyPropertyChanged("Phone");
            }
        }
        public DateTime RegisterDate
        {
            get { return _registerDate; }
            set
            {
                // DateTime == compares ticks and ignores Kind, so the same tick value with a
                // different Kind counts as unchanged.
                if (value == _registerDate)
                    return;
                _registerDate = value;
                NotifyPropertyChanged("RegisterDate");
            }
        }
        public DateTime LoginTime
        {
            get { return _loginTime; }
            set
            {
                if (value == _loginTime)
                    return;
                _loginTime = value;
                NotifyPropertyChanged("LoginTime");
            }
        }
        public double UserDeposit
        {
            get { return _userDeposit; }
            set
            {
                // Doubles are compared exactly, so any difference, however small, counts as a
                // change and notifies.
                if (value == _userDeposit)
                    return;
                _userDeposit = value;
                NotifyPropertyChanged("UserDeposit");
            }
        }
        public double Equip
        {
            get { return _equip; }
            set
            {
                if (value == _equip)
                    return;
                _equip = value;
                NotifyPropertyChanged("Equip");
            }
        }
        //预警线
        public double LineWarning
        {
            get { return _lineWarning; }
            set
            {
                if (value == _lineWarning)
                    return;
                _lineWarning = value;
                NotifyPropertyChanged("LineWarning");
            }
        }
        //限制开仓线
        public double LineLimitOpen
        {
            get { return _lineLimitOpen; }
            set
            {
                if (value == _lineLimitOpen)
                    return;
                _lineLimitOpen = value;
                NotifyPropertyChanged("LineLimitOpen");
            }
        }
        //强平线
        public double LineForceClose
        {
            get { return _lineForceClose; }
            set
            {
                if (value == _lineForceClose)
                    return;
                _lineForceClose = value;
                NotifyPropertyChanged("LineForceClose");
            }
        }
        //对冲策略
        public EnumHedgeStrategy HedgeStrategy
        {
            get { return _hedgeStrategy; }
            set
            {
                if (value == _hedgeStrategy)
                    return;
                _hedgeStrategy = value;
                NotifyPropertyChanged("HedgeStrategy");
            }
        }
        //代理商ID
        public int AgentID
        {
            get { return _agentID; }
            set
            {
                if (value == _agentID)
                    return;
                _agentID = value;
                NotifyPropertyChanged("AgentID");
            }
        }
        //开仓限制
        public bool LimitOpenOrder
        {
            get { return _limitOpenOrder; }
            set
            {
                if (value == _limitOpenOrder)
                    return;
                _limitOpenOrder = value;
                NotifyPropertyChanged("LimitOpenOrder");
                // LimitOpenOrderStr has no field or setter of its own, so its change is announced
                // here together with the flag. Without this line, anything bound to the text would
                // keep showing the old wording.
                NotifyPropertyChanged("LimitOpenOrderStr");
            }
        }

        public string LimitOpenOrderStr
        {
            // Derived on every read from the flag: true gives "限制" and false gives "不限制".
            get
            {
                if (_limitOpenOrder)
                    return "限制";
                else
                    return "不限制";
            }
        }

        public User() : base() { }

        /// <summary>
        /// Fills only UserID and AccountName. Every other property keeps its default, for example
        /// LimitOpenOrder false and UserType the enum's zero value.
        /// </summary>
        public User(ProtoBody_UserBrief obj)
        {
            UserID = obj.userID;
            AccountName = obj.szAccountName;
        }

        /// <summary>
        /// Same as the brief form, plus AgentID.
        /// </summary>
        public User(ProtoBody_UserDepart obj)
        {
            UserID = obj.userID;
            AgentID = obj.agentID;
            AccountName = obj.szAccountName;
        }

        /// <summary>
        /// Values go through the setters, so each one that differs from its default also fires a
        /// notification during construction. LimitOpenOrder is true only for exactly 1. A byte of 2
        /// becomes false, and ToStruct then writes 0.
        /// </summary>
        public User(ProtoBody_User obj)
        {
            UserID = obj.userID;
            UserType = (EnumUserType)obj.userType;
            LoginName = obj.szLoginName;
            LoginPwd = obj.szLoginPsw;
            AccountName = obj.szAccountName;
            Address = obj.szAddress;
            Phone = obj.szPhone;
            RegisterDate = ParseDateTime(obj.szRegisterDate);
            LoginTime = ParseDateTime(obj.szLoginTime);
            UserDeposit = obj.moneyUserDeposit;
            Equip = obj.moneyEquip;
            LineWarning = obj.lineWarning;
            LineLimitOpen = obj.lineLimitOpen;
            LineForceClose = obj.lineForceClose;
            HedgeStrategy = (EnumHedgeStrategy)obj.hedgeStrategy;
            AgentID = obj.agentID;
            LimitOpenOrder = (1 == obj.limitOpenOrder);
        }

        /// <summary>
        /// Copies every notifying property from user but leaves UserID and Days alone, so this
        /// instance keeps its own identity. user must not be null, since every line dereferences
        /// it.
        /// </summary>
        public void Update(User user)
        {
            UserType = user.UserType;
            LoginName = user.LoginName;
            LoginPwd = user.LoginPwd;
            AccountName = user.AccountName;
            Address = user.Address;
            Phone = user.Phone;
            RegisterDate = user.RegisterDate;
            LoginTime = user.LoginTime;
            UserDeposit = user.UserDeposit;
            Equip = user.Equip;
            LineWarning = user.LineWarning;
            LineLimitOpen = user.LineLimitOpen;
            LineForceClose = user.LineForceClose;
            HedgeStrategy = user.HedgeStrategy;
            AgentID = user.AgentID;
            LimitOpenOrder = user.LimitOpenOrder;
        }

        /// <summary>
        /// Builds a new struct from the current values. Enums go out as their int values, and the
        /// flag goes out as 1 or 0, which the ProtoBody_User constructor reads back unchanged.
        /// </summary>
        public ProtoBody_User ToStruct()
        {
            ProtoBody_User obj = new ProtoBody_User();
            obj.userID = UserID;
            obj.userType = (int)UserType;
            obj.szLoginName = LoginName;
            obj.szLoginPsw = LoginPwd;
            obj.szAccountName = AccountName;
            obj.szAddress = Address;
            obj.szPhone = Phone;
            obj.szRegisterDate = GetDateTimeString(RegisterDate);
            obj.szLoginTime = GetDateTimeString(LoginTime);
            obj.moneyUserDeposit = UserDeposit;
            obj.moneyEquip = Equip;
            obj.lineWarning = LineWarning;
            obj.lineLimitOpen = LineLimitOpen;
            obj.lineForceClose = LineForceClose;
            obj.hedgeStrategy = (int)HedgeStrategy;
            obj.agentID = AgentID;
            obj.limitOpenOrder = (byte)(LimitOpenOrder ? 1 : 0);
            return obj;
        }
    }

    /// <summary>
    /// Plain data holder that does not derive from PropertyChangedBase, so changes to its
    /// properties raise no notifications.
    /// </summary>
    public class WarningStrategy
    {
        //策略级别
        public int strategy { get; set; }

        //期限
        public DateTime lastTime { get; set; }

        //差额
        public double differenceValue { get; set; }
    }
}
