/*
 * Plain user record for a show-order view: id, level, display strings and a follow flag, with no
 * logic.
 */
namespace Entity
{  
    /// <summary>
    /// 秀单UI用户信息
    /// </summary>
    public class ShowOrderUserInfo
    {    public int userID { get; set; }
            public int level { get; set; }
            /// <summary>
            /// LevelString is set independently of level; nothing here derives one from the other.
            /// </summary>
            public string LevelString { get; set; }
            public string accountName { get; set; }
            public string loginName { get; set; }
            /// <summary>
            ///  0代表不被单子跟随 1代表 被人跟随
            /// </summary>
            public int traceFlag { get; set; }
    }
}
