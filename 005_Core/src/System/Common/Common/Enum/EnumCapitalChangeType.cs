/*
 * Numbers six capital change kinds from 1 to 6 as add and deduct pairs, each with a Description
 * label; zero, the default value, matches no member.
 */
using System;
using System.ComponentModel;

namespace Common.Enum
{
    /// <summary>
    /// 资金变更方式
    /// </summary>
    public enum EnumCapitalChangeType
    {
        [Description("加保证金")]
        AddDeposit = 1,
        [Description("扣保证金")]
        DeductDeposit = 2,
        [Description("额度追加")]
        AddEquipMoney = 3,
        [Description("额度收回")]
        DeductEquipMoney = 4,
        [Description("资金红冲")]
        AddMoney = 5,
        [Description("资金蓝补")]
        DeductMoney = 6
    }
}
