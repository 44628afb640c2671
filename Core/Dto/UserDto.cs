/*
 * Holds a user's identity fields and account money figures as plain properties. Money values are
 * float and SafeLevel is double. Derived values such as AfterMoney and SafeLevel are stored as
 * supplied, since nothing here computes them from the other fields.
 */
namespace Core.Dto
{
    public class UserDto
    {
        public int UserId { get; set; }
        public string RealName { get; set; }
        public string LoginName { get; set; }
        public string IdCard { get; set; }

        public float UsableMoney { get; set; }//可用资金
        public float AfterMoney { get; set; }//净权益 = 可用资金 + 当前其他币种折算成人民币的值+冻结资金
        public float FreezeMoney { get; set; }//冻结资金
        public double SafeLevel { get; set; }//安全等级 = (可用资金+冻结资金) /（冻结资金 - 浮动盈亏）；安全等级大于等于1
        public float OrderFreezeMoney { get; set; }//用户订单冻结的金额
        public float RechargeMoney { get; set; }//充值金额
        public float DrawMoney { get; set; }//提款金额
        public float ProfitLoss { get; set; }//盈亏，全部成功平仓后的单的盈亏
        public float ServiceCharge { get; set; }//服务费
        public int Days { get; set; }
    }
}
