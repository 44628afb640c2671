/*
 * Holds one capital change record (user, amount, time, description and type) copied from a
 * ProtoBody_CapitalChange struct.
 */
using Common.Enum;
using Common.Struct;
using System;

namespace Entity.Base
{
    public class CapitalChange : PropertyChangedBase
    {
        public int No { get; set; }
        public int UserID { get; set; }
        public string UserName { get; set; }
        public double Money { get; set; }
        public string Time { get; set; }
        public string Describe { get; set; }
        public EnumCapitalChangeType Type { get; set; }

        public CapitalChange() : base() { }

        /// <summary>
        /// No comes from the caller, not from the struct, and casting obj.type to
        /// EnumCapitalChangeType does not check that the number names a defined member.
        /// </summary>
        public CapitalChange(ProtoBody_CapitalChange obj,int no)
        {
            No = no;
            UserID = obj.userID;
            UserName = obj.userName;
            Money = obj.money;
            Time = obj.time;
            Describe = obj.describe;
            Type = (EnumCapitalChangeType)obj.type;
        }
    }
}
