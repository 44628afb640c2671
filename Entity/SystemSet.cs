/*
 * Carries the reserve deposit, the forced-liquidation line and a flag between the
 * ProtoBody_SystemSet message and the client: the constructor copies the message's three fields,
 * and ToStruct writes the same three back, so a round trip keeps all values.
 */
using Common.Struct;
using Common.Util;

namespace Entity
{
    public class SystemSet
    {
        /// <summary>
        /// 预留保证金
        /// </summary>
        public double Deposit { get; set; }
        /// <summary>
        /// 强平线
        /// </summary>
        public double ForceOrderLine { get; set; }
        /// <summary>
        /// 是否允许同合约多空双向开仓(N是不可，Y是允许)
        /// </summary>
        public int SystemN { get; set; }

        public SystemSet()
        {
        }

        public SystemSet(ProtoBody_SystemSet obj)
        {
            Deposit = obj.deposit;
            ForceOrderLine = obj.forceOrderLine;
            SystemN = obj.system_n;
        }

        public ProtoBody_SystemSet ToStruct()
        {
            return new ProtoBody_SystemSet
            {
                deposit = this.Deposit,
                forceOrderLine = this.ForceOrderLine,
                system_n = this.SystemN
            };
        }
    }
}
