/*
 * Turns host-order integers, integer lists and structs into big-endian byte arrays and back.
 * Signed scalars go through IPAddress order swaps plus BitConverter, while unsigned scalars have
 * their BitConverter bytes reversed on little-endian hosts by
 * HostNetOrderConverter.TransferEndian. List writers lay items end to end at a fixed width; list
 * readers split the input into fresh chunks and convert each with the matching scalar reader.
 * Struct methods pair HostNetOrderConverter, which swaps integer fields, with
 * StructBytesConverter, which marshals the struct to or from raw bytes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;

namespace Common.DataConverter
{
    #region ProxyDataConverter
    /// <summary>
    /// 主机字节序和网络字节序的数据转换
    /// 非平台友好
    /// </summary>
    public static class ProxyDataConverter
    {
        #region 主机字节序转换为网络字节序

        /// <summary>
        /// Swapping first and then taking BitConverter's host-order bytes gives big-endian bytes on
        /// either kind of host: 0x0102 becomes bytes 01 02.
        /// </summary>
        public static byte[] HostInt16ToNetBytes(short i)
        {
            return BitConverter.GetBytes(IPAddress.HostToNetworkOrder(i));
        }

        public static byte[] HostInt32ToNetBytes(int i)
        {
            return BitConverter.GetBytes(IPAddress.HostToNetworkOrder(i));
        }

        public static byte[] HostInt64ToNetBytes(long i)
        {
            return BitConverter.GetBytes(IPAddress.HostToNetworkOrder(i));
        }

        public static byte[] HostUInt16ToNetBytes(ushort i)
        {
            var result = BitConverter.GetBytes(i);
            // A big-endian host already yields network order, so only little-endian hosts reverse;
            // the array from GetBytes is new, so reversing it touches nothing else.
            if (!BitConverter.IsLittleEndian) 
                return result;

            return HostNetOrderConverter.TransferEndian(result);
        }

        /// <summary>
        /// Example: 0x12345678 comes out as bytes 12 34 56 78.
        /// </summary>
        public static byte[] HostUInt32ToNetBytes(uint i)
        {
            var result = BitConverter.GetBytes(i);
            if (!BitConverter.IsLittleEndian)
                return result;

            return HostNetOrderConverter.TransferEndian(result);
        }

        public static byte[] HostUInt64ToNetBytes(ulong i)
        {
            var result = BitConverter.GetBytes(i);
            if (!BitConverter.IsLittleEndian)
                return result;

            return HostNetOrderConverter.TransferEndian(result);
        }

        /// <summary>
        /// Packs items back to back, two bytes each: the list {1, 2} gives 00 01 00 02, and an
        /// empty list gives an empty array.
        /// </summary>
        public static byte[] HostListInt16ToNetBytes(List<short> list)
        {
            int typeLen = 2;
            // The result length is count times the fixed width, and each item is copied to offset
            // i * width, so list order is kept in the bytes.
            var result = new byte[list.Count * typeLen];
            for (int i = 0; i < list.Count; i++)
            {
                Array.Copy(HostInt16ToNetBytes(list[i]), 0, result, i * typeLen, typeLen);
            }
            return result;
        }

        public static byte[] HostListInt32ToNetBytes(List<int> list)
        {
            int typeLen = 4;
            var result = new byte[list.Count * typeLen];
            for (int i = 0; i < list.Count; i++)
            {
                Array.Copy(HostInt32ToNetBytes(list[i]), 0, result, i * typeLen, typeLen);
            }
            return result;
        }

        public static byte[] HostListInt64ToNetBytes(List<long> list)
        {
            int typeLen = 8;
            var result = new byte[list.Count * typeLen];
            for (int i = 0; i < list.Count; i++)
            {
                Array.Copy(HostInt64ToNetBytes(list[i]), 0, result, i * typeLen, typeLen);
            }
            return result;
        }

        public static byte[] HostListUInt16ToNetBytes(List<ushort> list)
        {
            int typeLen = 2;
            var result = new byte[list.Count * typeLen];
            for (int i = 0; i < list.Count; i++)
            {
                Array.Copy(HostUInt16ToNetBytes(list[i]), 0, result, i * typeLen, typeLen);
            }
            return result;
        }

        public static byte[] HostListUInt32ToNetBytes(List<uint> list)
        {
            int typeLen = 4;
            var result = new byte[list.Count * typeLen];
            for (int i = 0; i < list.Count; i++)
            {
                Array.Copy(HostUInt32ToNetBytes(list[i]), 0, result, i * typeLen, typeLen);
            }
            return result;
        }

        public static byte[] HostListUInt64ToNetBytes(List<ulong> list)
        {
            int typeLen = 8;
            var result = new byte[list.Count * typeLen];
            for (int i = 0; i < list.Count; i++)
            {
                Array.Copy(HostUInt64ToNetBytes(list[i]), 0, result, i * typeLen, typeLen);
            }
            return result;
        }

        #endregion

        #region 网络字节序转换为主机字节序
        /// <summary>
        /// 转化为short
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static short NetBytesToHostInt16(byte[] data)
        {
            // Reads only the first two bytes; extra bytes are ignored, and fewer than two make
            // BitConverter throw.
            return IPAddress.NetworkToHostOrder(BitConverter.ToInt16(data, 0));
        }

        /// <summary>
        /// 转化为int
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static int NetBytesToHostInt32(byte[] data)
        {
            // Likewise reads only the first four bytes.
            return IPAddress.NetworkToHostOrder(BitConverter.ToInt32(data, 0));
        }

        /// <summary>
        /// 转化为long
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static long NetBytesToHostInt64(byte[] data)
        {
            return IPAddress.NetworkToHostOrder(BitConverter.ToInt64(data, 0));
        }


        /// <summary>
        /// 转化为ushort
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static ushort NetBytesToHostUInt16(byte[] data)
        {
            // The unsigned readers reverse the whole array, not just the bytes they read, so data
            // should be exactly the type's width: four bytes 01 02 03 04 are reversed to 04 03 02
            // 01 and yield 0x0304, taken from the last two original bytes.
            if (BitConverter.IsLittleEndian)
            {
                // TransferEndian works in place, so the caller's array is left reversed after this
                // call.
                data = HostNetOrderConverter.TransferEndian(data);
            }
            return BitConverter.ToUInt16(data, 0);
        }

        /// <summary>
        /// 转化为uint
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static uint NetBytesToHostUInt32(byte[] data)
        {
            if (BitConverter.IsLittleEndian)
            {
                data = HostNetOrderConverter.TransferEndian(data);
            }
            return BitConverter.ToUInt32(data, 0);
        }

        /// <summary>
        /// 转化为ulong
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static ulong NetBytesToHostUInt64(byte[] data)
        {
            if (BitConverter.IsLittleEndian)
            {
                data = HostNetOrderConverter.TransferEndian(data);
            }
            return BitConverter.ToUInt64(data, 0);
        }

        /// <summary>
        /// Splits data into two-byte big-endian items in order; empty data gives an empty list.
        /// </summary>
        public static List<short> NetBytesToHostListInt16(byte[] data)
        {
            int typeLen = 2;
            var list = new List<short>();
            // A length that is not a whole number of items yields an empty list rather than an
            // exception: five bytes give no items, not two.
            if (data.Length % typeLen != 0)
            {
                return list;
            }
            int count = data.Length / typeLen;
            for (int i = 0; i < count; i++)
            {
                // Each item gets a fresh array of exactly the item width, which the scalar readers
                // need because the unsigned ones reverse their whole input.
                var tmpData = new byte[typeLen];
                Array.Copy(data, i * typeLen, tmpData, 0, typeLen);
                var item = ProxyDataConverter.NetBytesToHostInt16(tmpData);
                list.Add(item);
            }
            return list;
        }

        public static List<int> NetBytesToHostListInt32(byte[] data)
        {
            int typeLen = 4;
            var list = new List<int>();
            if (data.Length % typeLen != 0)
            {
                return list;
            }
            // Example: eight bytes 00 00 00 01 00 00 00 02 give the list {1, 2}.
            int count = data.Length / typeLen;
            for (int i = 0; i < count; i++)
            {
                var tmpData = new byte[typeLen];
                Array.Copy(data, i * typeLen, tmpData, 0, typeLen);
                var item = ProxyDataConverter.NetBytesToHostInt32(tmpData);
                list.Add(item);
            }
            return list;
        }

        public static List<long> NetBytesToHostListInt64(byte[] data)
        {
            int typeLen = 8;
            var list = new List<long>();
            if (data.Length % typeLen != 0)
            {
                return list;
            }
            int count = data.Length / typeLen;
            for (int i = 0; i < count; i++)
            {
                var tmpData = new byte[typeLen];
                Array.Copy(data, i * typeLen, tmpData, 0, typeLen);
                var item = ProxyDataConverter.NetBytesToHostInt64(tmpData);
                list.Add(item);
            }
            return list;
        }

        public static List<ushort> NetBytesToHostListUInt16(byte[] data)
        {
            int typeLen = 2;
            var list = new List<ushort>();
            if (data.Length % typeLen != 0)
            {
                return list;
            }
            int count = data.Length / typeLen;
            for (int i = 0; i < count; i++)
            {
                // NetBytesToHostUInt16 reverses tmpData in place, so a fresh copy per item also
                // leaves data itself unchanged.
                var tmpData = new byte[typeLen];
                Array.Copy(data, i * typeLen, tmpData, 0, typeLen);
                var item = ProxyDataConverter.NetBytesToHostUInt16(tmpData);
                list.Add(item);
            }
            return list;
        }

        public static List<uint> NetBytesToHostListUInt32(byte[] data)
        {
            int typeLen = 4;
            var list = new List<uint>();
            if (data.Length % typeLen != 0)
            {
                return list;
            }
            int count = data.Length / typeLen;
            for (int i = 0; i < count; i++)
            {
                var tmpData = new byte[typeLen];
                Array.Copy(data, i * typeLen, tmpData, 0, typeLen);
                var item = ProxyDataConverter.NetBytesToHostUInt32(tmpData);
                list.Add(item);
            }
            return list;
        }

        public static List<ulong> NetBytesToHostListUInt64(byte[] data)
        {
            int typeLen = 8;
            var list = new List<ulong>();
            if (data.Length % typeLen != 0)
            {
                return list;
            }
            int count = data.Length / typeLen;
            for (int i = 0; i < count; i++)
            {
                var tmpData = new byte[typeLen];
                Array.Copy(data, i * typeLen, tmpData, 0, typeLen);
                var item = ProxyDataConverter.NetBytesToHostUInt64(tmpData);
                list.Add(item);
            }
            return list;
        }
        #endregion

        #region 主机字节序结构体转换为网络字节序
        /// <summary>
        /// Fields are swapped while still in the managed struct and only then marshaled, so integer
        /// fields reach the bytes in network order; where each field sits in the bytes follows the
        /// struct's marshaling layout.
        /// </summary>
        public static byte[] HostTToNetBytes<T>(T t) where T : struct
        {
            var netStruct = HostNetOrderConverter.HostToNet<T>(t);
            var netStructBytes = StructBytesConverter.Struct2Bytes<T>(netStruct);
            return netStructBytes;
        }
        #endregion

        #region 网络字节序转换为主机字节序结构体
        /// <summary>
        /// Works in the opposite order to HostTToNetBytes: the bytes are first marshaled into a
        /// struct whose integer fields still hold network order, and only then are those fields
        /// swapped back.
        /// </summary>
        public static T NetBytesToHostT<T>(byte[] data) where T : struct
        {
            // If data is shorter than the marshaled size of T, Byte2Struct returns default(T)
            // without reading; bytes beyond that size are ignored.
            var netStruct = StructBytesConverter.Byte2Struct<T>(data);
            var hostStruct = HostNetOrderConverter.NetToHost<T>(netStruct);
            return hostStruct;
        }
        #endregion

        #region 主机字节序结构体列表转换为网络字节序
        /// <summary>
        /// Each struct is converted on its own and copied to offset i * size, where size is the
        /// marshaled size of T, so three 16-byte structs yield 48 bytes.
        /// </summary>
        public static byte[] HostListTToNetBytes<T>(List<T> list) where T : struct 
        {
            int typeLen = System.Runtime.InteropServices.Marshal.SizeOf(typeof(T));
            var result = new byte[list.Count * typeLen];
            for (int i = 0; i < list.Count; i++)
            {
                Array.Copy(HostTToNetBytes<T>(list[i]), 0, result, i * typeLen, typeLen);
            }
            return result;
        }
        #endregion

        #region 网络字节序转换为主机字节序结构体列表
        /// <summary>
        /// Splits data into chunks of the marshaled size and converts each with NetBytesToHostT; a
        /// length that is not a multiple of that size yields an empty list.
        /// </summary>
        public static List<T> NetBytesToHostListT<T>(byte[] data) where T : struct
        {
            int typeLen = System.Runtime.InteropServices.Marshal.SizeOf(typeof(T));
            var list = new List<T>();
            if (data.Length % typeLen != 0)
            {
                return list;
            }
            int count = data.Length / typeLen;
            for (int i = 0; i < count; i++)
            {
                // The chunk copy is needed because Byte2Struct always reads from index 0 of the
                // array it receives.
                var tmpData = new byte[typeLen];
                Array.Copy(data, i * typeLen, tmpData, 0, typeLen);
                var item = ProxyDataConverter.NetBytesToHostT<T>(tmpData);
                list.Add(item);
            }
            return list;
        }
        #endregion
    }
    #endregion
}
