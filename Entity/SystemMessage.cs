/*
 * Copies a system message struct field by field. msgType is cast to EnumMsgType without a check,
 * so an unlisted code keeps its raw number.
 */
using Common.Enum;
using Common.Struct;

namespace Entity
{
    /// <summary>
    /// 系统消息(强平、报警、限仓)
    /// </summary>
    public class SystemMessage
    {
        public SystemMessage(ProtoBody_SysMessage msg)
        {
            UserID = msg.userID;
            AccountName = msg.accountName;
            LoginName = msg.loginName;
            MsgType = (EnumMsgType)msg.msgType;
            MsgTime = msg.msgTime;
            MsgContents = msg.msgContents;
        }

        public int UserID { get; set; }
        public string AccountName { get; set; }
        public string LoginName { get; set; }
        public EnumMsgType MsgType { get; set; }
        public string MsgTime { get; set; }
        public string MsgContents { get; set; }
    }
}
