/*
 * Defines the CallBackFlag choices, from None through ALL.
 */
namespace PublicClient.UI.OptionsSetting
{
    public enum CallBackFlag
    {
        None, //不弹框
        ShoutOrder, //仅报出
        ShowOrder, //报出且成交
        ALL,
    }
}
