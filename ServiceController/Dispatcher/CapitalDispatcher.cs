/*
 * Sends capital requests through the proxy client and turns the server's replies into events. Each
 * request method converts its argument with ProxyDataConverter and sends it under a request
 * command code. Replies come back under that same code, so Dispatch routes them to the matching
 * private result method. Binary replies are length-checked before decoding, and bodies of the
 * wrong length are logged. The capital and capital-history replies are instead parsed as JSON with
 * DataContractJsonSerializer. Fund-curve replies pass through a ListDataReceiveHelper that is
 * created once and kept, and it reports the finished list through an event.
 */
using Common;
using Common.Enum;
using Common.Struct;
using Common.Util;
using ServiceController.Helper;
using ServiceProxy;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Json;
using Common.Model;

namespace ServiceController.Dispatcher
{
    /// <summary>
    /// Implements IDispatcher; every outgoing request uses the ProxyClient of the ProxyDispatcher
    /// given to the constructor, and every incoming body arrives through Dispatch.
    /// </summary>
    public class CapitalDispatcher : IDispatcher
    {
        /// <summary>
        /// Null until the first fund-curve reply, then reused for every later one, so its OnResult
        /// handler is attached exactly once.
        /// </summary>
        private ListDataReceiveHelper<ProtoBody_FundCurve> OnFundCurveHelper;

        /// <summary>
        /// Set only in the constructor; all send methods call its ProxyClient, so it must be
        /// non-null before any request or reply is handled.
        /// </summary>
        private ProxyDispatcher _proxyDispatcher;
        /// <summary>
        /// 查询用户资金是否存在的回报
        /// </summary>
        public event CustomDelegates.OnCapitalResultHandler OnCapitalResult;
        /// <summary>
        /// 查询用户资金历史交易记录的回报
        /// </summary>
        public event CustomDelegates.OnCapitalHistoryResultHandler OnCapitalHistoryResult;

        /// <summary>
        /// Raised with the error code taken from the first four bytes of a change-capital reply.
        /// </summary>
        public event Action<EnumErrorCode> OnChangeCapitalResult;

        public event Action<ProtoBody_CapitalMonitorInfo> OnCapitalMonitor;

        public event CustomDelegates.OnChangeCapitalHistoryListResultHandler OnCapitalChangeHistoryListResult;

        /// <summary>
        /// Raised by _FundCurveHelper_OnResult with whatever error code and list the fund-curve
        /// helper reports.
        /// </summary>
        public event CustomDelegates.OnListResultHandler<ProtoBody_FundCurve> OnFundCurveListResult;
        

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="proxyDispatcher"></param>
        public CapitalDispatcher(ProxyDispatcher proxyDispatcher)
        {
            this._proxyDispatcher = proxyDispatcher;
        }

        /// <summary>
        /// Casts the package's command code to EnumCommandCode and hands the raw body to the
        /// matching result method; codes with no case return silently without logging.
        /// </summary>
        public void Dispatch(Package package)
        {
            byte[] protoBody = package.Body;
            switch ((EnumCommandCode)package.CommandCode)
            {
                case EnumCommandCode.ReqChangeCapital: this.ChangeCapitalResult(protoBody); break;
                case EnumCommandCode.ReqGetCapital: this.GetCapitalResult(protoBody); break;
                case EnumCommandCode.ReqGetCapitalChangeHistory: this.GetCapitalChangeHistoryResult(protoBody); break;
                case EnumCommandCode.ReqGetCapitalHistory: this.GetCapitalHistoryResult(protoBody); break;
                case EnumCommandCode.ReqCapitalMonitor: this.OnCapitalMonitorResult(protoBody); break;
                case EnumCommandCode.ReqGetFundCurve:
                    this.GetFundCurveResult(protoBody); break;
                default: return;
            }
        }

        /// <summary>
        /// 修改用户资金 Command: 67590
        /// </summary>
        /// <param name="info"></param>
        public void ChangeCapital(ProtoBody_CapitalChange info)
        {
            // The request struct is converted to wire bytes by the shared converter, then sent
            // under ReqChangeCapital, the same code Dispatch matches for the reply.
            byte[] netBuffer = Common.DataConverter.ProxyDataConverter.HostTToNetBytes(info);
            this._proxyDispatcher.ProxyClient.SendProtoBody((int)EnumCommandCode.ReqChangeCapital, netBuffer, 0);
        }
        /// <summary>
        /// 修改用户资金回报 Command: 67590
        /// </summary>
        /// <param name="protoBody"></param>
        private void ChangeCapitalResult(byte[] protoBody)
        {
            // Two body sizes are accepted: 4 bytes (error code only) or 16 bytes (error code plus
            // a capital change record). Only the first four bytes are read in either case, so the
            // trailing 12 bytes of a 16-byte body are ignored. Any other length is logged and no
            // event fires.
            if (protoBody.Length == 4 || protoBody.Length == 16) // ProtoBody_None + ProtoBody_CapitalChange
            {
                byte[] errCodeBuffer = new byte[4];
                // Copying exactly four bytes lets the converter see only the error code, even when
                // the body is 16 bytes long.
                Array.Copy(protoBody, errCodeBuffer, 4);
                EnumErrorCode errorCode = (EnumErrorCode)Common.DataConverter.ProxyDataConverter.NetBytesToHostInt32(errCodeBuffer);
                if (this.OnChangeCapitalResult != null)
                {
                    this.OnChangeCapitalResult(errorCode);
                }
            }
            else
            {
                AppGlobal.Logger.Error("CapitalDispatcher.ChangeCapitalResult()", new Exception("包体长度不对"));
            }
        }

        /// <summary>
        /// 获取用户资金 Command: EnumCommandCode.ReqGetCapital
        /// </summary>
        /// <param name="userId"></param>
        public void GetCapital(int userId)
        {
            // The user id alone forms the request body, as one 4-byte integer.
            byte[] netBuffer = Common.DataConverter.ProxyDataConverter.HostInt32ToNetBytes(userId);
            this._proxyDispatcher.ProxyClient.SendProtoBody((int)EnumCommandCode.ReqGetCapital, netBuffer, 0);
        }

        /// <summary>
        /// 获取用户资金回报  Command: EnumCommandCode.ReqGetCapital
        /// </summary>
        /// <param name="protoBody"></param>
        private void GetCapitalResult(byte[] protoBody)
        {
            // This reply is JSON text, not a binary struct. If the JSON is malformed, the
            // exception from ReadObject propagates out through Dispatch.
            MemoryStream ms = new MemoryStream(protoBody);//构造一个二进制流
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(ResponseUser)); //Json格式的序列化,反序列化字符串数据
            var response = serializer.ReadObject(ms) as ResponseUser;
            // The `as` cast yields null when the result is not a ResponseUser, and in that case no
            // event is raised.
            if (response != null)
            {
                // Builds the capital struct field by field from the JSON data exactly as assigned
                // here; basicDeposit is always 0.
                var info = new ProtoBody_Capital
                {
                    userId = response.data.userId,
                    CanTakeOutMoney = response.data.afterMoney,
                    FrozenMoney = response.data.freezeMoney,
                    basicDeposit =0,
                    totalMoney = response.data.usableMoney,
                    preferentialMoney = response.data.safeLevel
                };
                if (OnCapitalResult != null)
                {
                    OnCapitalResult(info);
                }
            }
        }

        /// <summary>
        /// 获取用户资金变更历史交易记录 Command: EnumCommandCode.ReqGetCapitalChangeHistory
        /// </summary>
        /// <param name="info"></param>
        public void GetCapitalChangeHistory(ProtoBody_CaptitalChangeReq info)
        {
            // The paging request struct is converted and sent under ReqGetCapitalChangeHistory,
            // and its reply is decoded by GetCapitalChangeHistoryResult.
            byte[] netBuffer = Common.DataConverter.ProxyDataConverter.HostTToNetBytes(info);
            this._proxyDispatcher.ProxyClient.SendProtoBody((int)EnumCommandCode.ReqGetCapitalChangeHistory, netBuffer, 0);
        }

        /// <summary>
        /// 获取用户资金变更历史交易记录回报 Command: EnumCommandCode.ReqGetCapitalChangeHistory
        /// </summary>
        /// <param name="protoBody"></param>
        private void GetCapitalChangeHistoryResult(byte[] protoBody)
        {
            // There are three cases. A body of exactly 4 bytes is an error code only, reported
            // with null page info and a null list. A body of 16 bytes or more carries the code,
            // page info and records. Any other length is logged.
            if (protoBody.Length == 4 ) // ProtoBody_None
            {
                byte[] errCodeBuffer = new byte[4];
                Array.Copy(protoBody, errCodeBuffer, 4);
                // The error code is decoded from the first four bytes of the body.
                EnumErrorCode errorCode = (EnumErrorCode)Common.DataConverter.ProxyDataConverter.NetBytesToHostInt32(protoBody);
                if (this.OnCapitalChangeHistoryListResult != null)
                {
                    this.OnCapitalChangeHistoryListResult(errorCode, null, null);
                }
            }
            else if(protoBody.Length >=16)
            {
                byte[] errCode = new byte[4];
                Array.Copy(protoBody, errCode, 4);
                EnumErrorCode errorCode = (EnumErrorCode)Common.DataConverter.ProxyDataConverter.NetBytesToHostInt32(protoBody);
                //确定当前Struct长度
                int size = System.Runtime.InteropServices.Marshal.SizeOf(typeof(ProtoBody_PageInfo));
                // The page info starts right after the 4-byte error code, and its length is the
                // marshalled size of ProtoBody_PageInfo.
                byte[] temp = new byte[size];
                Array.Copy(protoBody, 4, temp, 0, size);
                ProtoBody_PageInfo pageInfo = Common.DataConverter.ProxyDataConverter.NetBytesToHostT<ProtoBody_PageInfo>(temp);

                // Records are taken from offset 16 to the end. For example, a 56-byte body leaves
                // 40 bytes for the list converter.
                int arrayLength = protoBody.Length - 16;
                List<ProtoBody_CapitalChange> array = new List<ProtoBody_CapitalChange>();
                // A body of exactly 16 bytes skips decoding, so the event receives an empty list
                // rather than null.
                if (arrayLength > 0)
                {
                    byte[] array_temp = new byte[protoBody.Length - 16];
                    Array.Copy(protoBody, 16, array_temp, 0, protoBody.Length - 16);
                    // The converter splits the remaining bytes into ProtoBody_CapitalChange
                    // records.
                    array = Common.DataConverter.ProxyDataConverter.NetBytesToHostListT<ProtoBody_CapitalChange>(array_temp);
                }
                if (this.OnCapitalChangeHistoryListResult != null)
                {
                    this.OnCapitalChangeHistoryListResult(errorCode, pageInfo, array);
                }
            }
            else
            {
                AppGlobal.Logger.Error("CapitalDispatcher.GetCapitalChangeHistoryResult()", new Exception("获取用户资金变更回调，包体长度不对"));
            }
        }
        /// <summary>
        /// 回调
        /// </summary>
        /// <param name="protoBody"></param>
        private void OnCapitalMonitorResult(byte[] protoBody)
        {
            // Unlike the exact-length checks elsewhere, any body at least as long as the monitor
            // struct is accepted, and the whole body is handed to the converter.
            int size = System.Runtime.InteropServices.Marshal.SizeOf(typeof(ProtoBody_CapitalMonitorInfo));
            if (protoBody.Length >= size)
            {
                ProtoBody_CapitalMonitorInfo info = Common.DataConverter.ProxyDataConverter.NetBytesToHostT<ProtoBody_CapitalMonitorInfo>(protoBody);
                if (OnCapitalMonitor != null)
                {
                    this.OnCapitalMonitor(info);
                }
            }
            else
            {
                AppGlobal.Logger.Error("CapitalDispatcher.OnCapitalMonitorResult()", new Exception("包体长度错误"));
            }
        }
        /// <summary>
        /// 获取用户资金历史交易记录 Command: EnumCommandCode.ReqGetCapitalHistory
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        public void GetCapitalHistory(int userId, DateTime startDate, DateTime endDate)
        {
            // Both dates are sent as "yyyy-MM-dd HH:mm:ss" strings inside the request struct,
            // keeping their time of day.
            ProtoBody_CapitalHistoryReq capitalHistoryReq = new ProtoBody_CapitalHistoryReq
            {
                userId = userId,
                startDate = startDate.ToString("yyyy-MM-dd HH:mm:ss"),
                endDate = endDate.ToString("yyyy-MM-dd HH:mm:ss")
            };
            byte[] netBuffer = Common.DataConverter.ProxyDataConverter.HostTToNetBytes(capitalHistoryReq);
            this._proxyDispatcher.ProxyClient.SendProtoBody((int)EnumCommandCode.ReqGetCapitalHistory, netBuffer, 0);
        }

        /// <summary>
        /// Holds the most recent JSON capital-history reply. GetCapitalHistoryResult assigns it
        /// before raising OnCapitalHistoryResult, so handlers read the records here.
        /// </summary>
        public ResponseRecord ResponseRecord
        {
            get;
            set;
        }

        /// <summary>
        /// 获取用户资金历史交易记录回报  Command: EnumCommandCode.ReqGetCapitalHistory
        /// </summary>
        /// <param name="protoBody"></param>
        private void GetCapitalHistoryResult(byte[] protoBody)
        {
            MemoryStream ms = new MemoryStream(protoBody);//构造一个二进制流
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(ResponseRecord)); //Json格式的序列化,反序列化字符串数据
            var response = serializer.ReadObject(ms) as ResponseRecord;
            if (response != null)
            {
                // Stored before the event fires because the event itself only carries a new, empty
                // ProtoBody_CapitalHistory; the real data lives in this property.
                ResponseRecord = response;
                if (OnCapitalHistoryResult != null)
                {
                    OnCapitalHistoryResult(new ProtoBody_CapitalHistory());
                }
            }
        }

        /// <summary>
        /// 查询收益曲线请求
        /// </summary>
        public void GetFundCurve(int userId, DateTime startDate, DateTime endDate)
        {
            // The start time keeps its own time of day, but the end time always uses 23:59:59, so
            // the range covers the whole end day. For example, an end date at 10:30 is sent as
            // that day's 23:59:59.
            ProtoBody_FundCurve_Req req = new ProtoBody_FundCurve_Req
            {
                userId = userId,
                startTime = startDate.ToString("yyyy-MM-dd HH:mm:ss"),
                endTime = endDate.ToString("yyyy-MM-dd 23:59:59")
            };
            byte[] netBuffer = Common.DataConverter.ProxyDataConverter.HostTToNetBytes(req);
            this._proxyDispatcher.ProxyClient.SendProtoBody((int)EnumCommandCode.ReqGetFundCurve, netBuffer, 0);
        }
        /// <summary>
        /// 查询收益曲线回报 Command: EnumCommandCode.ReqGetFundCurve
        /// </summary>
        /// <param name="protoBody"></param>
        private void GetFundCurveResult(byte[] protoBody)
        {
            // Created lazily on the first reply, so the handler subscription runs only once
            // however many replies arrive.
            if (OnFundCurveHelper == null)
            {
                OnFundCurveHelper = new ListDataReceiveHelper<ProtoBody_FundCurve>();
                OnFundCurveHelper.OnResult += new CustomDelegates.OnListResultHandler<ProtoBody_FundCurve>(_FundCurveHelper_OnResult);
            }
            // Only forwards the body; the helper decides when to raise OnResult and with what
            // list.
            OnFundCurveHelper.ReceiveWithSendFlag1(protoBody);
        }

        /// <summary>
        /// Relays the helper's result to OnFundCurveListResult when it has subscribers.
        /// </summary>
        void _FundCurveHelper_OnResult(EnumErrorCode errorCode, List<ProtoBody_FundCurve> list)
        {
            if (OnFundCurveListResult != null)
                OnFundCurveListResult(errorCode, list);
        }
    }
}
