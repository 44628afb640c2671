/*
 * Handles three account-info replies by logging only the handler name and the reply's size in
 * bytes; the reply body is not parsed.
 */
using Common.Util;

namespace ServiceController.Dispatcher
{
    /// <summary>
    /// 主副账号信息的应答:客户端不展示账号信息,只记录应答
    /// </summary>
    public partial class AccountDispatcher
    {
        private void GetMainAccountInfoResult(byte[] protoBody)
        {
            // protoBody must not be null, because its Length is read for the log line.
            AppGlobal.Logger.Info("AccountDispatcher.GetMainAccountInfoResult(): " + protoBody.Length + " bytes");
        }

        private void GetViceAccountInfoResult(byte[] protoBody)
        {
            AppGlobal.Logger.Info("AccountDispatcher.GetViceAccountInfoResult(): " + protoBody.Length + " bytes");
        }

        private void UpdateMainAccountInfoResult(byte[] protoBody)
        {
            AppGlobal.Logger.Info("AccountDispatcher.UpdateMainAccountInfoResult(): " + protoBody.Length + " bytes");
        }
    }
}
