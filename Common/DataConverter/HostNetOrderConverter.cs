/*
 * Converts structs between host byte order and big-endian network order by reflection, before they
 * are marshaled out or after they are marshaled in. HostToNet and NetToHost box the value, walk
 * its public fields, and byte-swap short, int, long and their unsigned forms, plus integer
 * elements of array fields; fields of other types stay as they are. On a big-endian host both
 * return the input untouched.
 */
using System;
using System.Linq;
using System.Text;
using System.Net;
using System.Reflection;

namespace Common.DataConverter
{
    public static class HostNetOrderConverter
    {
        /// <summary>
        /// Returns a swapped copy; the caller's struct keeps its values because t arrives by value
        /// and array fields receive new arrays.
        /// </summary>
        public static T HostToNet<T>(T t) where T : struct
        {
            // On a big-endian machine host order already equals network order.
            if (!BitConverter.IsLittleEndian) return t;

            // SetValue needs the boxed copy: on an unboxed struct each write would land in a
            // temporary and be lost, while here all writes go to one box that is unboxed at the
            // end.
            object obj = t as object;

            // GetFields with no arguments returns public fields only, so non-public integer fields
            // are never swapped.
            var fieldList = obj.GetType().GetFields();

            foreach (var fieldInfo in fieldList)
            {
                if (fieldInfo.FieldType == typeof(short))
                {
                    short value = IPAddress.HostToNetworkOrder((short)fieldInfo.GetValue(obj));
                    fieldInfo.SetValue(obj, value);
                }
                else if (fieldInfo.FieldType == typeof(int))
                {
                    // On a little-endian host an int field holding 0x01020304 is stored back as
                    // 0x04030201.
                    int value = IPAddress.HostToNetworkOrder((int)fieldInfo.GetValue(obj));
                    fieldInfo.SetValue(obj, value);
                }
                else if (fieldInfo.FieldType == typeof(long))
                {
                    long value = IPAddress.HostToNetworkOrder((long)fieldInfo.GetValue(obj));
                    fieldInfo.SetValue(obj, value);
                }
                else if (fieldInfo.FieldType == typeof(ushort))
                {
                    // IPAddress has no unsigned overloads, so the bytes are reversed directly:
                    // 0x1234 gives bytes 34 12, reversed to 12 34, read back as 0x3412.
                    ushort value = BitConverter.ToUInt16(TransferEndian(BitConverter.GetBytes((ushort)fieldInfo.GetValue(obj))), 0);
                    fieldInfo.SetValue(obj, value);
                }
                else if (fieldInfo.FieldType == typeof(uint))
                {
                    uint value = BitConverter.ToUInt32(TransferEndian(BitConverter.GetBytes((uint)fieldInfo.GetValue(obj))), 0);
                    fieldInfo.SetValue(obj, value);
                }
                else if (fieldInfo.FieldType == typeof(ulong))
                {
                    ulong value = BitConverter.ToUInt64(TransferEndian(BitConverter.GetBytes((ulong)fieldInfo.GetValue(obj))), 0);
                    fieldInfo.SetValue(obj, value);
                }
                else if (fieldInfo.FieldType.IsArray)
                {
                    // Cloning matters because the boxed copy still shares the array instance with
                    // the caller's struct. The field must not be null. ObjectNetToHost serves this
                    // direction too, since a byte swap is its own inverse.
                    var array = (fieldInfo.GetValue(obj) as Array).Clone() as Array;
                    for (int i = 0; i < array.Length; i++)
                    {
                        object oj = array.GetValue(i);
                        array.SetValue(ObjectNetToHost(oj), i);
                    }
                    fieldInfo.SetValue(obj, array);
                }
            }

            return (T)obj;
        }

        /// <summary>
        /// Applies the same swaps as HostToNet to a struct just unmarshaled from network bytes.
        /// </summary>
        public static T NetToHost<T>(T t) where T : struct
        {
            if (!BitConverter.IsLittleEndian) return t;

            object obj = t as object;

            var fieldList = obj.GetType().GetFields();

            foreach (var fieldInfo in fieldList)
            {
                if (fieldInfo.FieldType == typeof(short))
                {
                    short value = IPAddress.NetworkToHostOrder((short)fieldInfo.GetValue(obj));
                    fieldInfo.SetValue(obj, value);
                }
                else if (fieldInfo.FieldType == typeof(int))
                {
                    int value = IPAddress.NetworkToHostOrder((int)fieldInfo.GetValue(obj));
                    fieldInfo.SetValue(obj, value);
                }
                else if (fieldInfo.FieldType == typeof(long))
                {
                    long value = IPAddress.NetworkToHostOrder((long)fieldInfo.GetValue(obj));
                    fieldInfo.SetValue(obj, value);
                }
                else if (fieldInfo.FieldType == typeof(ushort))
                {
                    ushort value = BitConverter.ToUInt16(TransferEndian(BitConverter.GetBytes((ushort)fieldInfo.GetValue(obj))), 0);
                    fieldInfo.SetValue(obj, value);
                }
                else if (fieldInfo.FieldType == typeof(uint))
                {
                    uint value = BitConverter.ToUInt32(TransferEndian(BitConverter.GetBytes((uint)fieldInfo.GetValue(obj))), 0);
                    fieldInfo.SetValue(obj, value);
                }
                else if (fieldInfo.FieldType == typeof(ulong))
                {
                    ulong value = BitConverter.ToUInt64(TransferEndian(BitConverter.GetBytes((ulong)fieldInfo.GetValue(obj))), 0);
                    fieldInfo.SetValue(obj, value);
                }
                else if (fieldInfo.FieldType.IsArray)
                {
                    // No clone here: elements are swapped in place, so the array seen through the
                    // argument changes as well.
                    var array = fieldInfo.GetValue(obj) as Array;
                    for (int i = 0; i < array.Length; i++)
                    {
                        object oj = array.GetValue(i);
                        array.SetValue(ObjectNetToHost(oj), i);
                    }
                }
            }
            return (T)obj;
        }

        /// <summary>
        /// Swaps one boxed array element according to its runtime type; elements of other types,
        /// such as byte or a nested struct, come back unchanged.
        /// </summary>
        private static object ObjectNetToHost(object t)
        {
            if (t.GetType() == typeof(short))
                return IPAddress.NetworkToHostOrder((short)t);
            else if (t.GetType() == typeof(int))
                return IPAddress.NetworkToHostOrder((int)t);
            else if (t.GetType() == typeof(long))
                return IPAddress.NetworkToHostOrder((long)t);
            else if (t.GetType() == typeof(ushort))
                return BitConverter.ToUInt16(TransferEndian(BitConverter.GetBytes((ushort)t)), 0);
            else if (t.GetType() == typeof(uint))
                return BitConverter.ToUInt32(TransferEndian(BitConverter.GetBytes((uint)t)), 0);
            else if (t.GetType() == typeof(ulong))
                return BitConverter.ToUInt64(TransferEndian(BitConverter.GetBytes((ulong)t)), 0);
            else
                return t;
        }

        /// <summary>
        /// Reverses in place and returns the same array, so the caller's bytes change; pass a copy
        /// to keep the original order.
        /// </summary>
        public static byte[] TransferEndian(byte[] data)
        {
            Array.Reverse(data);
            return data;
        }
    }
}
