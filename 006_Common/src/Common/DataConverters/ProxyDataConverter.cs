/*
 * Converts between host values and network-order byte arrays. Signed integers go through
 * IPAddress, and unsigned ones through BitConverter plus HostNetOrderConverter.TransferEndian. The
 * list methods place fixed-size items end to end in one buffer and split a buffer back into items.
 * The struct methods chain the other two converters in a fixed order: HostNetOrderConverter swaps
 * the struct's integer fields, and StructBytesConverter marshals the struct to or from its
 * unmanaged byte layout.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.Runtime.InteropServices;

namespace Common.DataConverter
{
    /// <summary>
    /// 系统Type转换类
    /// </summary>
    public static class ProxyDataConverter
    {
        #region 主机-网络

        #region 平台数据类型

        /// <summary>
        /// 把16位Int变为网络字符流
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        public static Byte[] HostInt16ToNetBytes(short i)
        {
            // HostToNetworkOrder swaps the value on a little-endian host, and GetBytes then writes
            // it in machine order, so the array comes out big-endian on either kind of host:
            // 0x1234 gives {0x12, 0x34}.
            return BitConverter.GetBytes(IPAddress.HostToNetworkOrder(i));
        }

        /// <summary>
        /// 把32位Int变为网络字符流
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        public static Byte[] HostInt32ToNetBytes(int i)
        {
            return BitConverter.GetBytes(IPAddress.HostToNetworkOrder(i));
        }

        /// <summary>
        /// 把64位Int变为网络字符流
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        public static Byte[] HostInt64ToNetBytes(long i)
        {
            return BitConverter.GetBytes(IPAddress.HostToNetworkOrder(i));
        }

        /// <summary>
        /// 把16位Unsigned Int变为网络字符流
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        public static Byte[] HostUInt16ToNetBytes(UInt16 i)
        {
            // GetBytes writes machine order. On a little-endian host 0x1234 first gives {0x34,
            // 0x12}, and reversing yields {0x12, 0x34}. Reversing in place is harmless here
            // because the array is newly created.
            Byte[] dataSource = BitConverter.GetBytes(i);
            if (!BitConverter.IsLittleEndian)
            {
                return dataSource;
            }
            return HostNetOrderConverter.TransferEndian(dataSource);
        }

        /// <summary>
        /// 把32位Unsigned Int变为网络字符流
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        public static Byte[] HostUInt32ToNetBytes(UInt32 i)
        {
            Byte[] dataSource = BitConverter.GetBytes(i);
            if (!BitConverter.IsLittleEndian)
            {
                return dataSource;
            }
            return HostNetOrderConverter.TransferEndian(dataSource);
        }

        /// <summary>
        /// 把64位Unsigned Int变为网络字符流
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        public static Byte[] HostUInt64ToNetBytes(UInt64 i)
        {
            Byte[] dataSource = BitConverter.GetBytes(i);
            if (!BitConverter.IsLittleEndian)
            {
                return dataSource;
            }
            return HostNetOrderConverter.TransferEndian(dataSource);
        }

        /// <summary>
        /// List(Int16 type)转网络包
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public static Byte[] HostListInt16ToNetBytes(List<Int16> list)
        {
            // Item i goes to offset i * unitSize, so three values give a 6-byte array in list
            // order. An empty list yields an empty array, and a null list throws.
            Int32 unitSize = 2;
            Byte[] output = new Byte[list.Count * unitSize];
            for (int i = 0; i < list.Count; i++)
            {
                // Each single-value call returns exactly unitSize bytes, so the copy fills one
                // slot without overlap.
                Array.Copy(HostInt16ToNetBytes(list[i]), 0, output, i * unitSize, unitSize);
            }
            return output;
        }

        /// <summary>
        /// Host列表Int32转网络包
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public static Byte[] HostListInt32ToNetBytes(List<Int32> list)
        {
            Int32 unitSize = 4;
            Byte[] output = new Byte[list.Count * unitSize];
            for (int i = 0; i < list.Count; i++)
            {
                Array.Copy(HostInt32ToNetBytes(list[i]), 0, output, i * unitSize, unitSize);
            }
            return output;
        }

        /// <summary>
        /// Host列表Int64转网络包
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public static Byte[] HostListInt64ToNetBytes(List<Int64> list)
        {
            Int32 unitSize = 8;
            Byte[] output = new Byte[list.Count * unitSize];
            for (int i = 0; i < list.Count; i++)
            {
                Array.Copy(HostInt64ToNetBytes(list[i]), 0, output, i * unitSize, unitSize);
            }
            return output;
        }

        /// <summary>
        /// List(UInt16 type)转网络包
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public static Byte[] HostListUInt16ToNetBytes(List<UInt16> list)
        {
            Int32 unitSize = 2;
            Byte[] output = new Byte[list.Count * unitSize];
            for (int i = 0; i < list.Count; i++)
            {
                Array.Copy(HostUInt16ToNetBytes(list[i]), 0, output, i * unitSize, unitSize);
            }
            return output;
        }

        /// <summary>
        /// Host列表UInt32转网络包
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public static Byte[] HostListUInt32ToNetBytes(List<UInt32> list)
        {
            Int32 unitSize = 4;
            Byte[] output = new Byte[list.Count * unitSize];
            for (int i = 0; i < list.Count; i++)
            {
                Array.Copy(HostUInt32ToNetBytes(list[i]), 0, output, i * unitSize, unitSize);
            }
            return output;
        }

        /// <summary>
        /// Host列表UInt64转网络包
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public static Byte[] HostListUInt64ToNetBytes(List<UInt64> list)
        {
            Int32 unitSize = 8;
            Byte[] output = new Byte[list.Count * unitSize];
            for (int i = 0; i < list.Count; i++)
            {
                Array.Copy(HostUInt64ToNetBytes(list[i]), 0, output, i * unitSize, unitSize);
            }
            return output;
        }
        #endregion

        #region 网络-主机

        #region 平台数据类型

        /// <summary>
        /// 网络字符流变为16位Int
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static Int16 NetBytesToHostInt16(Byte[] data)
        {
            // BitConverter reads only the first two bytes, in machine order, and
            // NetworkToHostOrder swaps them on a little-endian host, so {0x12, 0x34} gives 0x1234.
            // Extra trailing bytes are ignored, and fewer than two bytes throw.
            return IPAddress.NetworkToHostOrder(BitConverter.ToInt16(data, 0));
        }

        /// <summary>
        /// 网络字符流变为32位Int
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static Int32 NetBytesToHostInt32(Byte[] data)
        {
            return IPAddress.NetworkToHostOrder(BitConverter.ToInt32(data, 0));
        }

        /// <summary>
        /// 网络字符流变为64位Int
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static Int64 NetBytesToHostInt64(Byte[] data)
        {
            return IPAddress.NetworkToHostOrder(BitConverter.ToInt64(data, 0));
        }

        /// <summary>
        /// 网络字符流变为16位Unsigned Int
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static UInt16 NetBytesToHostUInt16(Byte[] data)
        {
            // The whole array is reversed in place, so the caller's buffer is left reversed. If
            // the buffer is longer than two bytes, the value is read from its last two bytes. The
            // list methods below pass a fresh two-byte chunk, so there the whole array is exactly
            // the value.
            if (BitConverter.IsLittleEndian)
            {
                data = HostNetOrderConverter.TransferEndian(data);
            }
            return BitConverter.ToUInt16(data, 0);
        }

        /// <summary>
        /// 网络字符流变为32位Unsigned Int
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static UInt32 NetBytesToHostUInt32(Byte[] data)
        {
            if (BitConverter.IsLittleEndian)
            {
                data = HostNetOrderConverter.TransferEndian(data);
            }
            return BitConverter.ToUInt32(data, 0);
        }

        /// <summary>
        /// 网络字符流变为64位Unsigned Int
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static UInt64 NetBytesToHostUInt64(Byte[] data)
        {
            if (BitConverter.IsLittleEndian)
            {
                data = HostNetOrderConverter.TransferEndian(data);
            }
            // On a big-endian host the bytes are already in host order and are read as they are.
            return BitConverter.ToUInt64(data, 0);
        }

        /// <summary>
        /// 网络字符流转Int16列表
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static List<Int16> NetBytesToHostListInt16(Byte[] data)
        {
            Int32 unitSize = 2;
            List<Int16> output = new List<Int16>();
            // A length that is not a whole number of items returns an empty list rather than
            // throwing: 5 bytes give no items, while 6 bytes give three. An empty buffer also
            // gives an empty list, and a null buffer throws.
            if (data.Length % unitSize != 0)
            {
                return output;
            }
            Int32 dataArrayNum = data.Length / unitSize;
            for (int i = 0; i < dataArrayNum; i++)
            {
                // Each item gets its own buffer because the single-value readers start at index 0,
                // and the unsigned ones reverse whatever array they receive.
                Byte[] dataTmp = new Byte[unitSize];
                Array.Copy(data, i * unitSize, dataTmp, 0, unitSize);
                Int16 itemTmp = NetBytesToHostInt16(dataTmp);
                output.Add(itemTmp);
            }
            return output;
        }

        /// <summary>
        /// 网络字符流转Int32列表
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static List<Int32> NetBytesToHostListInt32(Byte[] data)
        {
            Int32 unitSize = 4;
            List<Int32> output = new List<Int32>();
            if (data.Length % unitSize != 0)
            {
                return output;
            }
            Int32 dataArrayNum = data.Length / unitSize;
            for (int i = 0; i < dataArrayNum; i++)
            {
                Byte[] dataTmp = new Byte[unitSize];
                Array.Copy(data, i * unitSize, dataTmp, 0, unitSize);
                Int32 itemTmp = NetBytesToHostInt32(dataTmp);
                output.Add(itemTmp);
            }
            return output;
        }

        /// <summary>
        /// 网络字符流转Int64列表
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static List<Int64> NetBytesToHostListInt64(Byte[] data)
        {
            Int32 unitSize = 8;
            List<Int64> output = new List<Int64>();
            if (data.Length % unitSize != 0)
            {
                return output;
            }
            Int32 dataArrayNum = data.Length / unitSize;
            for (int i = 0; i < dataArrayNum; i++)
            {
                Byte[] dataTmp = new Byte[unitSize];
                Array.Copy(data, i * unitSize, dataTmp, 0, unitSize);
                Int64 itemTmp = NetBytesToHostInt64(dataTmp);
                output.Add(itemTmp);
            }
            return output;
        }

        /// <summary>
        /// 网络字符流转UInt16列表
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static List<UInt16> NetBytesToHostListUInt16(Byte[] data)
        {
            Int32 unitSize = 2;
            List<UInt16> output = new List<UInt16>();
            if (data.Length % unitSize != 0)
            {
                return output;
            }
            Int32 dataArrayNum = data.Length / unitSize;
            for (int i = 0; i < dataArrayNum; i++)
            {
                Byte[] dataTmp = new Byte[unitSize];
                Array.Copy(data, i * unitSize, dataTmp, 0, unitSize);
                UInt16 itemTmp = NetBytesToHostUInt16(dataTmp);
                output.Add(itemTmp);
            }
            return output;
        }

        /// <summary>
        /// 网络字符流转UInt32列表
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static List<UInt32> NetBytesToHostListUInt32(Byte[] data)
        {
            Int32 unitSize = 4;
            List<UInt32> output = new List<UInt32>();
            if (data.Length % unitSize != 0)
            {
                return output;
            }
            Int32 dataArrayNum = data.Length / unitSize;
            for (int i = 0; i < dataArrayNum; i++)
            {
                Byte[] dataTmp = new Byte[unitSize];
                Array.Copy(data, i * unitSize, dataTmp, 0, unitSize);
                UInt32 itemTmp = NetBytesToHostUInt32(dataTmp);
                output.Add(itemTmp);
            }
            return output;
        }

        /// <summary>
        /// 网络字符流转UInt64列表
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static List<UInt64> NetBytesToHostListUInt64(Byte[] data)
        {
            Int32 unitSize = 8;
            List<UInt64> output = new List<UInt64>();
            if (data.Length % unitSize != 0)
            {
                return output;
            }
            // The same chunking with 8-byte items: 16 bytes give two values, while 12 bytes fail
            // the check above and give an empty list.
            Int32 dataArrayNum = data.Length / unitSize;
            for (int i = 0; i < dataArrayNum; i++)
            {
                Byte[] dataTmp = new Byte[unitSize];
                Array.Copy(data, i * unitSize, dataTmp, 0, unitSize);
                UInt64 itemTmp = NetBytesToHostUInt64(dataTmp);
                output.Add(itemTmp);
            }
            return output;
        }
        #endregion
        #endregion
        #endregion

        #region 主机-网络
        /// <summary>
        /// 把结构T变为网络字符流
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public static Byte[] HostTToNetBytes<T>(T t) where T : struct
        {
            // Fields are swapped on a copy first and only then marshalled. Struct2Bytes copies
            // field values in machine order, and reversing the finished buffer instead would also
            // reverse field order and any byte or char arrays.
            return StructBytesConverter.Struct2Bytes(HostNetOrderConverter.HostToNet(t));
        }

        /// <summary>
        /// 网络二进制流转结构类型
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static T NetBytesToHostT<T>(Byte[] data) where T : struct
        {
            // The opposite order: the bytes are unmarshalled into T first, then its integer fields
            // are swapped back. If data is shorter than Marshal.SizeOf(T), Byte2Struct returns
            // default(T), and that value is what gets swapped.
            return HostNetOrderConverter.NetToHost(StructBytesConverter.Byte2Struct<T>(data));
        }

        /// <summary>
        /// 主机列表结构T转网络包
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public static Byte[] HostListTToNetBytes<T>(List<T> list) where T : struct
        {
            // Marshal.SizeOf gives the unmanaged size, the same length Struct2Bytes produces for
            // one item. A list of three 16-byte structs therefore fills 48 bytes, with item i at i
            // * 16.
            Int32 unitSize = Marshal.SizeOf(typeof(T));
            Byte[] output = new Byte[list.Count * unitSize];
            for (int i = 0; i < list.Count; i++)
            {
                Array.Copy(HostTToNetBytes(list[i]), 0, output, i * unitSize, unitSize);
            }
            return output;
        }
        #endregion

        #region 网络-主机
        /// <summary>
        /// 网络二进制流转结构 List
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="data"></param>
        /// <returns></returns>
        public static List<T> NetBytesToHostListT<T>(Byte[] data) where T : struct
        {
            Int32 unitSize = Marshal.SizeOf(typeof(T));
            List<T> output = new List<T>();
            // As with the integer lists, a length that is not a multiple of the struct size
            // returns an empty list; StructBytesConverter.Bytes2StructList throws in the same
            // case.
            if (data.Length % unitSize != 0)
            {
                return output;
            }
            Int32 dataArrayNum = data.Length / unitSize;
            for (int i = 0; i < dataArrayNum; i++)
            {
                Byte[] dataTmp = new Byte[unitSize];
                Array.Copy(data, i * unitSize, dataTmp, 0, unitSize);
                T itemTmp = NetBytesToHostT<T>(dataTmp);
                output.Add(itemTmp);
            }
            return output;
        }
        #endregion
    }
}
