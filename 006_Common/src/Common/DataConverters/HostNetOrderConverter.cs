/*
 * Reverses the byte order of the integer fields of a value-type struct so it can travel in network
 * (big-endian) order. HostToNet and NetToHost walk the struct's public fields by reflection. They
 * swap each Int16, Int32, Int64, UInt16, UInt32 and UInt64 field, and each element of an array
 * field through ObjectNetToHost, and leave fields of other types as they are. On a big-endian
 * machine both return their argument unchanged. TransferEndian is the shared byte reverser, also
 * called by ProxyDataConverter.
 */
using System;
using System.Linq;
using System.Text;
using System.Net;
using System.Reflection;

namespace Common.DataConverter
{
    /// <summary>
    /// Host Net转换类
    /// </summary>
    public static class HostNetOrderConverter
    {
        /// <summary>
        /// Host 转 Net
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="t"></param>
        /// <returns></returns>
        public static T HostToNet<T>(T t) where T : struct
        {
            // Host order already equals network order on a big-endian machine, so no field needs
            // swapping.
            if (!BitConverter.IsLittleEndian)
            {
                return t;
            }
            // The struct is boxed once so every FieldInfo.SetValue writes into this one boxed
            // copy, which is unboxed at the end. Passing the unboxed variable to SetValue would
            // box a fresh temporary each time, and the changes would be lost.
            object o = t;
            // 获取这个类型的所有字段
            FieldInfo[] infos = o.GetType().GetFields();
            // GetFields() with no arguments returns only public fields. Private fields, and public
            // fields of nested struct types, are not swapped.
            foreach (FieldInfo info in infos)
            {
                if (info.FieldType == typeof(Int16))
                {
                    // On a little-endian host a field holding 0x01020304 becomes 0x04030201, whose
                    // bytes in memory then read 01 02 03 04, the big-endian layout.
                    Int16 i = IPAddress.HostToNetworkOrder((Int16)info.GetValue(o));
                    info.SetValue(o, i);
                }
                else if (info.FieldType == typeof(Int32))
                {
                    Int32 i = IPAddress.HostToNetworkOrder((Int32)info.GetValue(o));
                    info.SetValue(o, i);
                }
                else if (info.FieldType == typeof(Int64))
                {
                    Int64 i = IPAddress.HostToNetworkOrder((Int64)info.GetValue(o));
                    info.SetValue(o, i);
                }
                else if (info.FieldType == typeof(UInt16))
                {
                    // IPAddress has no unsigned overloads, so unsigned fields are turned into
                    // bytes, reversed and read back: UInt16 0x1234 becomes 0x3412.
                    UInt16 i = BitConverter.ToUInt16(TransferEndian(BitConverter.GetBytes((UInt16)info.GetValue(o))), 0);
                    info.SetValue(o, i);
                }
                else if (info.FieldType == typeof(UInt32))
                {
                    UInt32 i = BitConverter.ToUInt32(TransferEndian(BitConverter.GetBytes((UInt32)info.GetValue(o))), 0);
                    info.SetValue(o, i);
                }
                else if (info.FieldType == typeof(UInt64))
                {
                    UInt64 i = BitConverter.ToUInt64(TransferEndian(BitConverter.GetBytes((UInt64)info.GetValue(o))), 0);
                    info.SetValue(o, i);
                }
                else if (info.FieldType.IsArray)
                {
                    // The boxed copy shares the array reference with the caller's struct, so the
                    // array is cloned first and the caller's array keeps its original order. A
                    // null array field makes Clone throw.
                    Array array = (Array)((Array)info.GetValue(o)).Clone();
                    for (int j = 0; j < array.Length; j++)
                    {
                        object obj = array.GetValue(j);
                        // The net-to-host helper serves this direction too, because reversing
                        // bytes is its own inverse. Byte, char and other non-integer elements come
                        // back unchanged.
                        array.SetValue(ObjectNetToHost(obj), j);
                    }
                    info.SetValue(o, array);
                }
            }
            return (T)o;
        }

        /// <summary>
        /// Net 转 Host
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="t"></param>
        /// <returns></returns>
        public static T NetToHost<T>(T t) where T : struct
        {
            if (!BitConverter.IsLittleEndian)
            {
                return t;
            }
            object o = t;
            // 获取这个类型的所有字段
            FieldInfo[] infos = o.GetType().GetFields();
            foreach (FieldInfo info in infos)
            {
                if (info.FieldType == typeof(Int16))
                {
                    Int16 i = IPAddress.NetworkToHostOrder((Int16)info.GetValue(o));
                    info.SetValue(o, i);
                }
                else if (info.FieldType == typeof(Int32))
                {
                    Int32 i = IPAddress.NetworkToHostOrder((Int32)info.GetValue(o));
                    info.SetValue(o, i);
                }
                else if (info.FieldType == typeof(Int64))
                {
                    Int64 i = IPAddress.NetworkToHostOrder((Int64)info.GetValue(o));
                    info.SetValue(o, i);
                }
                else if (info.FieldType == typeof(UInt16))
                {
                    UInt16 i = BitConverter.ToUInt16(TransferEndian(BitConverter.GetBytes((UInt16)info.GetValue(o))), 0);
                    info.SetValue(o, i);
                }
                else if (info.FieldType == typeof(UInt32))
                {
                    UInt32 i = BitConverter.ToUInt32(TransferEndian(BitConverter.GetBytes((UInt32)info.GetValue(o))), 0);
                    info.SetValue(o, i);
                }
                else if (info.FieldType == typeof(UInt64))
                {
                    UInt64 i = BitConverter.ToUInt64(TransferEndian(BitConverter.GetBytes((UInt64)info.GetValue(o))), 0);
                    info.SetValue(o, i);
                }
                else if (info.FieldType.IsArray)
                {
                    // No clone is made here. Elements are swapped in place in the array that the
                    // argument's field already references, so no SetValue is needed for the array
                    // field.
                    Array array = (Array)info.GetValue(o);
                    for (int j = 0; j < array.Length; j++)
                    {
                        object obj = array.GetValue(j);
                        array.SetValue(ObjectNetToHost(obj),j);
                    }
                }
            }
            return (T)o;
        }
        /// <summary>
        /// Net 转 Host
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        private static object ObjectNetToHost( object t)
        {
            // Dispatches on the boxed element's runtime type. An element of any other type,
            // including a nested struct, is returned without recursing into it.
            if (t.GetType() == typeof(Int16))
            {
                return IPAddress.NetworkToHostOrder((Int16)t);
            }
            else if (t.GetType() == typeof(Int32))
            {
                return IPAddress.NetworkToHostOrder((Int32)t);
            }
            else if (t.GetType() == typeof(Int64))
            {
                return  IPAddress.NetworkToHostOrder((Int64)t);
            }
            else if (t.GetType() == typeof(UInt16))
            {
                return BitConverter.ToUInt16(TransferEndian(BitConverter.GetBytes((UInt16)t)), 0);
            }
            else if (t.GetType() == typeof(UInt32))
            {
                return  BitConverter.ToUInt32(TransferEndian(BitConverter.GetBytes((UInt32)t)), 0);
            }
            else if (t.GetType() == typeof(UInt64))
            {
                return BitConverter.ToUInt64(TransferEndian(BitConverter.GetBytes((UInt64)t)), 0);
            }
            return t;
        }
        /// <summary>
        /// Reverses the array in place and returns the same instance, so the caller's array is
        /// changed: {0x34, 0x12} becomes {0x12, 0x34}.
        /// </summary>
        public static Byte[] TransferEndian(Byte[] data)
        {
            Array.Reverse(data);
            return data;
        }
    }
}
