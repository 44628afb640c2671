/*
 * Rebuilds a list the server streams over several packages. A header-only package flagged Begin
 * empties the shared buffer, a package holding a header plus whole T_DataItem structs appends
 * them, and a header-only package flagged End raises an event with everything collected. A
 * header-only package carrying an error code raises the event with a null list instead. The four
 * ReceiveWithSendFlag methods differ only in header struct and event. The paged variant adds page
 * info to data packages and accepts a bare 4-byte error code.
 */
using Common.Enum;
using Common.Struct;
using Common.Util;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace ServiceController.Helper
{
    /// <summary>
    /// T_DataItem must have a fixed marshalled size, because Marshal.SizeOf decides how many bytes
    /// each item takes.
    /// </summary>
    public class ListDataReceiveHelper<T_DataItem> where T_DataItem : struct
    {
        public event CustomDelegates.OnListResultHandler<T_DataItem> OnResult;
        public event CustomDelegates.OnShoutAndShowUserHandler<T_DataItem> OnShoutAndShowUserResult;
        public event CustomDelegates.OnLossOrderHandler<T_DataItem> OnLossOrderResult;
        public event CustomDelegates.OnPagingQueryResultHandler<T_DataItem> OnPageDataResult;

        /// <summary>
        /// Page info from the latest paged data package. Begin does not reset it, so an End with no
        /// data in between reports the previous value.
        /// </summary>
        private ProtoBody_PageInfo _pageInfo;
        /// <summary>
        /// The buffer every Receive method fills. Subscribers receive this same instance on End and
        /// the next Begin clears it in place, so a subscriber that keeps it must copy it.
        /// </summary>
        private List<T_DataItem> _list;

        public ListDataReceiveHelper()
        {
            // Both fields start initialized, so an End that arrives before any Begin reports an
            // empty list, not null.
            _list = new List<T_DataItem>();
            _pageInfo = new ProtoBody_PageInfo();
        }

        public void ReceiveWithSendFlag1(byte[] protoBody)
        {
            int flag1LenByte = Marshal.SizeOf(typeof(ProtoBody_SendFlag1));
            int dataItemLenByte = Marshal.SizeOf(typeof(T_DataItem));
            // A body exactly the size of the header is a control package, and a longer one is
            // header plus items. With an 8-byte header and 24-byte items, 8 bytes is control, 56
            // bytes is two items and 20 bytes is logged as a bad length.
            int dataLenByte = protoBody.Length - flag1LenByte;

            /// 1)使用type获取是需要发送的数据 
            if (dataLenByte == 0)
            {
                ProtoBody_SendFlag1 flag1Body = Common.DataConverter.ProxyDataConverter.NetBytesToHostT<ProtoBody_SendFlag1>(protoBody);
                // The error code is checked before the flag, so an error package neither clears
                // nor completes the buffer.
                EnumErrorCode errorCode = (EnumErrorCode)flag1Body.errorCode;

                if (errorCode != EnumErrorCode.ERR_NOERROR)
                {
                    /// 错误码事件
                    if (OnResult != null)
                    {
                        OnResult(errorCode, null);
                    }

                    return;
                }

                /// 2)开始发送,等待；完成本次数据接收，发送事件信号
                if (flag1Body.sendFlag == (int)EnumSendFlag.Begin)
                {
                    // Begin starts a new stream by emptying the buffer, which drops any items left
                    // from an unfinished earlier stream.
                    if (_list == null)
                    {
                        _list = new List<T_DataItem>();
                    }
                    else
                    {
                        _list.Clear();
                    }
                }
                else if (flag1Body.sendFlag == (int)EnumSendFlag.End)
                {
                    // A header-only package whose flag is neither Begin nor End passes both
                    // branches and is ignored.
                    if (OnResult != null)
                    {
                        OnResult(errorCode, _list);
                    }
                }
            }
            else if (dataLenByte % dataItemLenByte == 0)
            {
                if ((dataLenByte / dataItemLenByte) > 0)
                {
                    // Items start right after the header. The header of a data package is skipped
                    // without being parsed, so its error code and flag go unchecked.
                    byte[] dataItemBytes = new byte[dataLenByte];
                    Array.Copy(protoBody, flag1LenByte, dataItemBytes, 0, dataLenByte);

                    List<T_DataItem> tList = Common.DataConverter.ProxyDataConverter.NetBytesToHostListT<T_DataItem>(dataItemBytes);
                    _list.AddRange(tList);
                }
            }
            else
            {
                // A body that fits neither shape is logged with the item type name and dropped,
                // leaving the buffer unchanged.
                AppGlobal.Logger.Error("ListDataReceiveHelper.ReceiveWithSendFlag1()", new Exception(string.Format("{0}类型包体长度不对", typeof(T_DataItem).Name)));
            }
        }

        /// <summary>
        /// Identical to ReceiveWithSendFlag1 except for the ProtoBody_SendFlag2 header, whose size
        /// decides where items start.
        /// </summary>
        public void ReceiveWithSendFlag2(byte[] protoBody)
        {
            int flag2LenByte = Marshal.SizeOf(typeof(ProtoBody_SendFlag2));
            int dataItemLenByte = Marshal.SizeOf(typeof(T_DataItem));
            int dataLenByte = protoBody.Length - flag2LenByte;

            /// 1)使用type获取是需要发送的数据 
            if (dataLenByte == 0)
            {
                ProtoBody_SendFlag2 flag2Body = Common.DataConverter.ProxyDataConverter.NetBytesToHostT<ProtoBody_SendFlag2>(protoBody);
                EnumErrorCode errorCode = (EnumErrorCode)flag2Body.errorCode;

                if (errorCode != EnumErrorCode.ERR_NOERROR)
                {
                    /// 错误码事件
                    if (OnResult != null)
                    {
                        OnResult(errorCode, null);
                    }

                    return;
                }

                /// 2)开始发送,等待；完成本次数据接收，发送事件信号
                if (flag2Body.sendFlag == (int)EnumSendFlag.Begin)
                {
                    if (_list == null)
                    {
                        _list = new List<T_DataItem>();
                    }
                    else
                    {
                        _list.Clear();
                    }
                }
                else if (flag2Body.sendFlag == (int)EnumSendFlag.End)
                {
                    if (OnResult != null)
                    {
                        OnResult(errorCode, _list);
                    }
                }
            }
            else if (dataLenByte % dataItemLenByte == 0)
            {
                if ((dataLenByte / dataItemLenByte) > 0)
                {
                    byte[] dataItemBytes = new byte[dataLenByte];
                    Array.Copy(protoBody, flag2LenByte, dataItemBytes, 0, dataLenByte);

                    List<T_DataItem> tList = Common.DataConverter.ProxyDataConverter.NetBytesToHostListT<T_DataItem>(dataItemBytes);
                    _list.AddRange(tList);
                }
            }
            else
            {
                AppGlobal.Logger.Error("ListDataReceiveHelper.ReceiveWithSendFlag2()", new Exception(string.Format("{0}类型包体长度不对", typeof(T_DataItem).Name)));
            }
        }

        /// <summary>
        /// Same stream handling with a ProtoBody_SendFlag3 header. Results go to
        /// OnShoutAndShowUserResult together with the header's type value instead of the error
        /// code.
        /// </summary>
        public void ReceiveWithSendFlag3(byte[] protoBody)
        {
            int flag3LenByte = Marshal.SizeOf(typeof(ProtoBody_SendFlag3));
            int dataItemLenByte = Marshal.SizeOf(typeof(T_DataItem));
            int dataLenByte = protoBody.Length - flag3LenByte;

            /// 1)使用type获取是需要发送的数据 
            if (dataLenByte == 0)
            {
                ProtoBody_SendFlag3 flag3Body = Common.DataConverter.ProxyDataConverter.NetBytesToHostT<ProtoBody_SendFlag3>(protoBody);
                EnumErrorCode errorCode = (EnumErrorCode)flag3Body.errorCode;

                // The type is read before the error check so it can be reported on failure too.
                // The error code itself is not passed, so subscribers can recognize a failure only
                // by the null list.
                int type = flag3Body.type;
                if (errorCode != EnumErrorCode.ERR_NOERROR)
                {
                    /// 错误码事件
                    if (OnShoutAndShowUserResult != null)
                    {
                        OnShoutAndShowUserResult(type, null);
                    }

                    return;
                }

                /// 2)开始发送,等待；完成本次数据接收，发送事件信号
                if (flag3Body.sendFlag == (int)EnumSendFlag.Begin)
                {
                    if (_list == null)
                    {
                        _list = new List<T_DataItem>();
                    }
                    else
                    {
                        _list.Clear();
                    }
                }
                else if (flag3Body.sendFlag == (int)EnumSendFlag.End)
                {
                    if (OnShoutAndShowUserResult != null)
                    {
                        // The type reported here comes from the End package, not the Begin
                        // package.
                        OnShoutAndShowUserResult(type, _list);
                    }
                }
            }
            else if (dataLenByte % dataItemLenByte == 0)
            {
                if ((dataLenByte / dataItemLenByte) > 0)
                {
                    byte[] dataItemBytes = new byte[dataLenByte];
                    Array.Copy(protoBody, flag3LenByte, dataItemBytes, 0, dataLenByte);

                    List<T_DataItem> tList = Common.DataConverter.ProxyDataConverter.NetBytesToHostListT<T_DataItem>(dataItemBytes);
                    _list.AddRange(tList);
                }
            }
            else
            {
                AppGlobal.Logger.Error("ListDataReceiveHelper.ReceiveWithSendFlag3()", new Exception(string.Format("{0}类型包体长度不对", typeof(T_DataItem).Name)));
            }
        }

        /// <summary>
        /// Same stream handling with a ProtoBody_SendFlag4 header. OnLossOrderResult receives the
        /// error code and the header's type along with the list.
        /// </summary>
        public void ReceiveWithSendFlag4(byte[] protoBody)
        {
            int flag4LenByte = Marshal.SizeOf(typeof(ProtoBody_SendFlag4));
            int dataItemLenByte = Marshal.SizeOf(typeof(T_DataItem));
            int dataLenByte = protoBody.Length - flag4LenByte;

            /// 1)使用type获取是需要发送的数据 
            if (dataLenByte == 0)
            {
                ProtoBody_SendFlag4 flag4Body = Common.DataConverter.ProxyDataConverter.NetBytesToHostT<ProtoBody_SendFlag4>(protoBody);

                EnumErrorCode errorCode = (EnumErrorCode)flag4Body.errorCode;

                int type = flag4Body.type;
                if (errorCode != EnumErrorCode.ERR_NOERROR)
                {
                    /// 错误码事件
                    if (OnLossOrderResult != null)
                    {
                        OnLossOrderResult(errorCode, type, null);
                    }

                    return;
                }

                /// 2)开始发送,等待；完成本次数据接收，发送事件信号
                if (flag4Body.sendFlag == (int)EnumSendFlag.Begin)
                {
                    if (_list == null)
                    {
                        _list = new List<T_DataItem>();
                    }
                    else
                    {
                        _list.Clear();
                    }
                }
                else if (flag4Body.sendFlag == (int)EnumSendFlag.End)
                {
                    if (OnLossOrderResult != null)
                    {
                        OnLossOrderResult(errorCode, type, _list);
                    }
                }
            }
            else if (dataLenByte % dataItemLenByte == 0)
            {
                if ((dataLenByte / dataItemLenByte) > 0)
                {
                    byte[] dataItemBytes = new byte[dataLenByte];
                    Array.Copy(protoBody, flag4LenByte, dataItemBytes, 0, dataLenByte);

                    List<T_DataItem> tList = Common.DataConverter.ProxyDataConverter.NetBytesToHostListT<T_DataItem>(dataItemBytes);
                    _list.AddRange(tList);
                }
            }
            else
            {
                AppGlobal.Logger.Error("ListDataReceiveHelper.ReceiveWithSendFlag4()", new Exception(string.Format("{0}类型包体长度不对", typeof(T_DataItem).Name)));
            }
        }

        /// <summary>
        /// Control packages carry a ProtoBody_SendFlag1 header, data packages carry that header, a
        /// ProtoBody_PageInfo block and then items, and a 4-byte body is a bare error code.
        /// </summary>
        public void ReceivePageDataWithSendFlag1(byte[] protoBody)
        {
            int flag1LenByte = Marshal.SizeOf(typeof(ProtoBody_SendFlag1));
            int pageInfoLenByte = Marshal.SizeOf(typeof(ProtoBody_PageInfo));
            int dataItemLenByte = Marshal.SizeOf(typeof(T_DataItem));
            // For a control package this value is negative, which is why the body length is
            // compared with 4 and with the header size before any item check.
            int dataLenByte = protoBody.Length - flag1LenByte - pageInfoLenByte;

            // A 4-byte body counts as a lone error code whatever the stream state, and null page
            // info and list are reported. It is tested before the header size, so it wins if the
            // header is also 4 bytes.
            if (protoBody.Length == 4)
            {
                /// 错误码
                EnumErrorCode errorCode = (EnumErrorCode)Common.DataConverter.ProxyDataConverter.NetBytesToHostInt32(protoBody);
                if (OnPageDataResult != null)
                {
                    OnPageDataResult(errorCode, null, null);
                }

                return;
            }
            else if (protoBody.Length == flag1LenByte)
            {
                ProtoBody_SendFlag1 flag1Body = Common.DataConverter.ProxyDataConverter.NetBytesToHostT<ProtoBody_SendFlag1>(protoBody);
                // As in the other methods, an error leaves the buffer untouched and reports null
                // for both page info and list.
                if (flag1Body.errorCode != (int)EnumErrorCode.ERR_NOERROR)
                {
                    if (OnPageDataResult != null)
                    {
                        OnPageDataResult((EnumErrorCode)flag1Body.errorCode, null, null);
                    }

                    return;
                }

                /// 2)开始发送,等待；完成本次数据接收，发送事件信号
                if (flag1Body.sendFlag == (int)EnumSendFlag.Begin)
                {
                    if (_list == null)
                    {
                        _list = new List<T_DataItem>();
                    }
                    else
                    {
                        _list.Clear();
                    }
                }
                else if (flag1Body.sendFlag == (int)EnumSendFlag.End)
                {
                    if (OnPageDataResult != null)
                    {
                        // End reports the page info from the latest data package together with
                        // every item received since Begin.
                        OnPageDataResult((EnumErrorCode)flag1Body.errorCode, _pageInfo, _list);
                    }
                }
            }
            else if (dataLenByte % dataItemLenByte == 0)
            {
                /// 分页信息
                byte[] pageInfoBytes = new byte[pageInfoLenByte];
                Array.Copy(protoBody, 5, pageInfoBytes, 0, pageInfoLenByte);
                // Each data package overwrites _pageInfo, so only the last one reaches End. A
                // package with page info but zero items is valid and updates the page info without
                // adding items.
                _pageInfo = Common.DataConverter.ProxyDataConverter.NetBytesToHostT<ProtoBody_PageInfo>(pageInfoBytes);

                if ((dataLenByte / dataItemLenByte) > 0)
                {
                    byte[] dataItemBytes = new byte[dataLenByte];
                    Array.Copy(protoBody, flag1LenByte + pageInfoLenByte, dataItemBytes, 0, dataLenByte);

                    List<T_DataItem> tList =
                        Common.DataConverter.ProxyDataConverter.NetBytesToHostListT<T_DataItem>(dataItemBytes);
                    _list.AddRange(tList);
                }
            }
            else
            {
                AppGlobal.Logger.Error("ListDataReceiveHelper.ReceivePageDataWithSendFlag1()", new Exception(string.Format("{0}类型包体长度不对", typeof(T_DataItem).Name)));
            }
        }
    }
}
