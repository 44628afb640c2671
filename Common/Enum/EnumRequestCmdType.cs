/*
 * Numeric command codes carried in header.cmd, one enum for requests and one for responses and
 * pushes. Codes 1 to 18 mean the same command on both sides. Pushes 19 to 21, 64, 70 and 82 exist
 * only on the response side.
 */
namespace Common.Enum
{
    /// <summary>
    /// JSON请求的命令字(header.cmd)
    /// </summary>
    public enum EnumRequestCmdType
    {
        Login = 1,
        HEARTBEAT = 2,
        ModifyPassword = 3,
        GetGoods = 4,
        GetGoodsItems = 5,
        GetGoodsItem = 6,
        GetCapital = 7,
        GetQuote = 8,
        GetKLine = 9,
        AddOrderBill = 10,
        NewMatchOrder = 11,
        RemoveOrder = 12,
        GetOrder = 13,
        GetExchangedOrder = 14,
        UpdateTrade = 15,
        GetRecord = 16,
        GetServerTime = 17,
        GetTime = 18,
        /// <summary>
        /// Condition-order requests use odd codes and their replies even ones: AddConditionOrder
        /// goes out as 71 and its result is matched as 72, and DeleteConditionOrder 75 is answered
        /// with 74.
        /// </summary>
        AddConditionOrder = 71,
        QueryConditionOrder = 73,   // 修改条件单
        DeleteConditionOrder = 75,
        GetConditionOrderList = 77,
    }

    /// <summary>
    /// JSON应答及推送的命令字(header.cmd);64、70及条件单应答72~78原样作为包命令字分派
    /// </summary>
    public enum EnumResponseCmdType
    {
        Login = 1,
        HEARTBEAT = 2,
        ModifyPassword = 3,
        GetGoods = 4,
        GetGoodsItems = 5,
        GetGoodsItem = 6,
        GetCapital = 7,
        GetQuote = 8,
        GetKLine = 9,
        AddOrderBill = 10,
        NewMatchOrder = 11,
        RemoveOrder = 12,
        GetOrder = 13,
        GetExchangedOrder = 14,
        UpdateTrade = 15,
        GetRecord = 16,
        GetServerTime = 17,
        GetTime = 18,
        QuotePush = 19,
        PushInfo = 20,
        PushState = 21,
        PushTrade = 64,             // 异地登录
        PushOrder = 70,             // token失效
        PayChange = 82,             // 托管天数变更
        AddConditionOrder = 72,     // 新增/修改条件单结果
        /// <summary>
        /// QueryConditionOrder shares 72 with AddConditionOrder, so a packet carrying 72 matches
        /// both names, and turning 72 into text yields only one of them.
        /// </summary>
        QueryConditionOrder = 72,
        DeleteConditionOrder = 74,  // 删除条件单结果
        GetConditionOrderList = 76, // 条件单列表
        UpdateConditionOrder = 78,  // 条件单列表变化
    }
}
