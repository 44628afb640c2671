/*
 * Carries a user's capital figures as plain properties: money amounts as float, SafeLevel and
 * FloatMoney as double, with nothing computed.
 */
namespace Core.Dto
{
    public class CapitalDto
    {
        public float UsableMoney { get; set; }
        public float AfterMoney { get; set; }
        public float FreezeMoney { get; set; }
        public double SafeLevel { get; set; }
        public float OrderFreezeMoney { get; set; }
        public double FloatMoney { get; set; }
     
    }
}
