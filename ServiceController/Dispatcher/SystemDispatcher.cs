/*
 * Sends system requests (settings, the deposit/withdrawal run flag, notices, link address) through
 * the proxy client and turns the server's replies into events. Requests with no payload send an
 * empty byte array, so the command code alone carries the request. Replies are checked against the
 * marshalled size of their struct or against a 4-byte integer before decoding, and wrong lengths
 * are logged. The notice list arrives through a lazily created ListDataReceiveHelper. Single
 * pushed notices are wrapped with the local time at which they were handled. Dispatch has no case
 * for the codes used by SetSystemRunFlag and PushNotice, so bodies arriving under those codes are
 * dropped.
 */
using Common;
using System;
using System.Collections.Generic;
using ServiceProxy;
using Common.Struct;
using Common.Util;
using System.Runtime.InteropServices;
using ServiceController.Helper;
using Common.Enum;

namespace ServiceController.Dispatcher
{
    /// <summary>
    /// Implements IDispatcher; holds the ProxyDispatcher whose ProxyClient sends every request.
    /// </summary>
    public class SystemDispatcher : IDispatcher
    {
        /// <summary>
        /// 设置相关
        /// </summary>
        public event Action<ProtoBody_SystemSet> OnReqSystemSet;
        /// <summary>
        /// Raised with the error code from a 4-byte update-settings reply.
        /// </summary>
        public event Action<EnumErrorCode> OnUpdateSystemSet;
        /// <summary>
        /// Raised with true only when the reply equals EnumPermitFlag.Permit.
        /// </summary>
        public event Action<bool> OnGetSystemRunFlag;
        public event Action<ProtoBody_SysMessage> OnSysMessage;
        /// <summary>
        /// 公告相关
        /// </summary>
        private ListDataReceiveHelper<ProtoBody_SystemNoticeExt> _systemNoticeHelper;

        public event Action<EnumErrorCode, List<ProtoBody_SystemNoticeExt>> OnSystemNoticeListResult;
        /// <summary>
        /// Raised for each correctly sized notice push, carrying the notice and its local receive
        /// time.
        /// </summary>
        public event Action<ProtoBody_SystemNoticeExt> OnSystemNoticePush;
        /// <summary>
        /// 营业网点
        /// </summary>
        public event Action<ProtoBody_Address> OnSysAddress;

        private ProxyDispatcher _proxyDispatcher;
        public SystemDispatcher(ProxyDispatcher proxyDispatcher)
        {
            _proxyDispatcher = proxyDispatcher;
        }

        /// <summary>
        /// Routes replies and pushes by command code to their handlers; codes with no case return
        /// without logging.
        /// </summary>
        public void Dispatch(Package package)
        {
            byte[] protoBody = package.Body;
            switch ((EnumCommandCode)package.CommandCode)
            {
                case EnumCommandCode.ReqSystemSet:
                    ReqSystemSetResult(protoBody); break;
                case EnumCommandCode.UpdateSystemSet:
                    UpdateSystemSetResult(protoBody); break;
                case EnumCommandCode.ReceiveSystemNotice:
                    ReceiveSystemNoticePush(protoBody); break;
                case EnumCommandCode.ReqSystemNoticeList:
                    ReqSystemNoticeListResult(protoBody); break;
                case EnumCommandCode.GetSystemRunFlag:
                    GetSystemRunFlagResult(protoBody); break;
                case EnumCommandCode.SysMessage:
                    SysMessageResult(protoBody); break;
                case EnumCommandCode.reqLinkAddress:
                    ReqLinkAddressResult(protoBody); break;
                default:
                    return;
            }
        }

        /// <summary>
        /// 请求系统设置 67080
        /// </summary>
        public void ReqSystemSet()
        {
            // The request has no payload, so an empty array is sent and the command code alone
            // asks for the settings.
            byte[] buff = new byte[0];
            _proxyDispatcher.ProxyClient.SendProtoBody((int)EnumCommandCode.ReqSystemSet, buff, 0);
        }

        private void ReqSystemSetResult(byte[] protoBody)
        {
            int size = Marshal.SizeOf(typeof(ProtoBody_SystemSet));
            // The body must equal the marshalled size of ProtoBody_SystemSet exactly, otherwise it
            // is logged and no event fires.
            if (protoBody.Length == size)
            {
                ProtoBody_SystemSet systemSet = Common.DataConverter.ProxyDataConverter.NetBytesToHostT<ProtoBody_SystemSet>(protoBody);
                if (OnReqSystemSet != null)
                {
                    OnReqSystemSet(systemSet);
                }
            }
            else
            {
                AppGlobal.Logger.Error("SystemDispatcher.ReqSystemSetResult()", new Exception("包体长度错误"));
            }
        }

        /// <summary>
        /// 修改系统设置 67081
        /// </summary>
        public void UpdateSystemSet(ProtoBody_SystemSet systemSet)
        {
            byte[] netBuffer = Common.DataConverter.ProxyDataConverter.HostTToNetBytes(systemSet);
            this._proxyDispatcher.ProxyClient.SendProtoBody((int)EnumCommandCode.UpdateSystemSet, netBuffer, 0);
        }

        /// <summary>
        /// 修改系统配置回报
        /// </summary>
        /// <param name="protoBody"></param>
        private void UpdateSystemSetResult(byte[] protoBody)
        {
            if (protoBody.Length == 4)// ProtoBody_None
            {
                // Read as unsigned, then cast to Int32. In the default unchecked context the cast
                // keeps the bit pattern, so 0xFFFFFFFF becomes -1 before the enum cast.
                uint errCodeU = Common.DataConverter.ProxyDataConverter.NetBytesToHostUInt32(protoBody);
                EnumErrorCode errCode = (EnumErrorCode)(Int32)errCodeU;
                if (OnUpdateSystemSet != null)
                {
                    this.OnUpdateSystemSet(errCode);
                }
            }
            else
            {
                AppGlobal.Logger.Error("SystemDispatcher.UpdateSystemSetResult()", new Exception("包体长度错误"));
            }
        }

        /// <summary>
        /// 请求是否允许充提款 67088
        /// </summary>
        public void GetSystemRunFlag()
        {
            byte[] buff = new byte[0];
            _proxyDispatcher.ProxyClient.SendProtoBody((int)EnumCommandCode.GetSystemRunFlag, buff, 0);
        }

        /// <summary>
        /// 返回查询是否允许充提款结果 67088
        /// </summary>
        /// <param name="protoBody"></param>
        private void GetSystemRunFlagResult(byte[] protoBody)
        {
            if (protoBody.Length == 4)
            {
                // Any value other than Permit, including an unknown one, maps to false in the
                // event.
                int flag = Common.DataConverter.ProxyDataConverter.NetBytesToHostInt32(protoBody);
                if (OnGetSystemRunFlag != null)
                {
                    OnGetSystemRunFlag(flag == (int)EnumPermitFlag.Permit);
                }
            }
            else
            {
                AppGlobal.Logger.Error("SystemDispatcher.GetSystemRunFlagResult()", new Exception("包体长度错误"));
            }
        }

        /// <summary>
        /// 修改是否允许充提款 67089
        /// </summary>
        /// <param name="flag"></param>
        public void SetSystemRunFlag(bool flag)
        {
            // The bool goes on the wire as the integer value of Permit or NotPermit.
            byte[] netBuffer = Common.DataConverter.ProxyDataConverter.HostInt32ToNetBytes(flag ? (int)EnumPermitFlag.Permit : (int)EnumPermitFlag.NotPermit);
            this._proxyDispatcher.ProxyClient.SendProtoBody((int)EnumCommandCode.SetSystemRunFlag, netBuffer, 0);
        }

        /// <summary>
        /// 收到系统公告推送 67091
        /// </summary>
        /// <param name="protoBody"></param>
        private void ReceiveSystemNoticePush(byte[] protoBody)
        {
            int size = Marshal.SizeOf(typeof(ProtoBody_SystemNotice));
            // Pushes must match the marshalled notice size exactly, otherwise they are logged and
            // dropped.
            if (protoBody.Length == size)
            {
                ProtoBody_SystemNotice notice = Common.DataConverter.ProxyDataConverter.NetBytesToHostT<ProtoBody_SystemNotice>(protoBody);
                // The time is taken from the local clock when the push is handled, not from the
                // body.
                ProtoBody_SystemNoticeExt noticeExt = new ProtoBody_SystemNoticeExt
                {
                    notice = Common.DataConverter.ProxyDataConverter.NetBytesToHostT<ProtoBody_SystemNotice>(protoBody),
                    time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
                };
                if (OnSystemNoticePush != null)
                {
                    OnSystemNoticePush(noticeExt);
                }
            }
            else
            {
                AppGlobal.Logger.Error("SystemDispatcher.ReceiveSystemNoticePush()", new Exception("接收公告推送，包体长度不对"));
            }
        }

        /// <summary>
        /// 请求发布公告列表 67092
        /// </summary>
        /// <param name="startTime"></param>
        public void ReqSystemNoticeList(DateTime startTime)
        {
            // Only the start time is sent, formatted as a "yyyy-MM-dd HH:mm:ss" string.
            ProtoBody_SystemNoticeReq req = new ProtoBody_SystemNoticeReq {startTime = startTime.ToString("yyyy-MM-dd HH:mm:ss")};
            byte[] netBuffer = Common.DataConverter.ProxyDataConverter.HostTToNetBytes(req);
            this._proxyDispatcher.ProxyClient.SendProtoBody((int)EnumCommandCode.ReqSystemNoticeList, netBuffer, 0);
        }

        /// <summary>
        /// 请求发布公告列表回报 67092
        /// </summary>
        /// <param name="protoBody"></param>
        private void ReqSystemNoticeListResult(byte[] protoBody)
        {
            // Lazily created with a single OnResult subscription, so repeated replies never add
            // duplicate handlers.
            if (_systemNoticeHelper == null)
            {
                _systemNoticeHelper = new ListDataReceiveHelper<ProtoBody_SystemNoticeExt>();
                _systemNoticeHelper.OnResult += new CustomDelegates.OnListResultHandler<ProtoBody_SystemNoticeExt>(_systemNoticeHelper_OnResult);
            }
            // The helper decides when the list is complete and raises OnResult, which reaches
            // _systemNoticeHelper_OnResult.
            _systemNoticeHelper.ReceiveWithSendFlag1(protoBody);
        }

        /// <summary>
        /// Relays the helper's error code and list to OnSystemNoticeListResult when it has
        /// subscribers.
        /// </summary>
        void _systemNoticeHelper_OnResult(EnumErrorCode errorCode, List<ProtoBody_SystemNoticeExt> list)
        {
            if (OnSystemNoticeListResult != null)
                OnSystemNoticeListResult(errorCode, list);
        }

        /// <summary>
        /// 推送系统公告 67091
        /// </summary>
        public void PushNotice(ProtoBody_SystemNotice notice)
        {
            byte[] netBuffer = Common.DataConverter.ProxyDataConverter.HostTToNetBytes(notice);
            // Sent under PushSystemNotice, while incoming notice pushes are matched under
            // ReceiveSystemNotice.
            this._proxyDispatcher.ProxyClient.SendProtoBody((int)EnumCommandCode.PushSystemNotice, netBuffer, 0);
        }

        public void SysMessageResult(byte[] protoBody)
        {
            // The body must equal the marshalled size of ProtoBody_SysMessage exactly; a match is
            // decoded and raised through OnSysMessage.
            int size = Marshal.SizeOf(typeof(ProtoBody_SysMessage));
            if (protoBody.Length == size)
            {
                ProtoBody_SysMessage req = Common.DataConverter.ProxyDataConverter.NetBytesToHostT<ProtoBody_SysMessage>(protoBody);
                if (OnSysMessage != null)
                {
                    OnSysMessage(req);
                }
            }
            else
            {
                AppGlobal.Logger.Error("SystemDispatcher.SysMessageResult()", new Exception("接收公告推送，包体长度不对"));
            }
        }

        /// <summary>
        /// 下载链接
        /// </summary>
        public void reqLinkAddress()
        {
            // Sent with an empty body, like the other requests that take no arguments.
            byte[] buff = new byte[0];
            _proxyDispatcher.ProxyClient.SendProtoBody((int)EnumCommandCode.reqLinkAddress, buff, 0);
        }

        private void ReqLinkAddressResult(byte[] protoBody)
        {
            int size = Marshal.SizeOf(typeof(ProtoBody_Address));
            // Requires exactly the marshalled size of ProtoBody_Address before decoding; any other
            // length is logged.
            if (protoBody.Length == size)
            {
                ProtoBody_Address link = Common.DataConverter.ProxyDataConverter.NetBytesToHostT<ProtoBody_Address>(protoBody);
                if (OnSysAddress != null)
                {
                    OnSysAddress(link);
                }
            }
            else
            {
                AppGlobal.Logger.Error("SystemDispatcher.ReqLinkAddressResult()", new Exception("包体长度错误"));
            }
        }

    }
}
