/*
 * Copies structs to and from their unmanaged byte layout through Marshal, with no change of byte
 * order; ProxyDataConverter pairs it with HostNetOrderConverter for network data. The single-item
 * methods allocate and free an unmanaged buffer on each call. The list methods allocate one buffer
 * of the struct's size, reuse it for every element through the private helpers, and free it after
 * the loop.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace Common.DataConverter
{
    /// <summary>
    /// 结构与字节流的转换类
    /// </summary>
    public static class StructBytesConverter
    {
        /// <summary>
        /// 结构转字节数组
        /// </summary>
        /// <param name="structObj">要转换的结构对象</param>
        /// <returns>转换后的byte数组</returns>
        public static Byte[] Struct2Bytes<T>(T structObj) where T : struct
        {
            // Marshal.SizeOf returns the unmanaged size, which follows the struct's layout and
            // MarshalAs attributes and can differ from its managed size; the returned array has
            // exactly that length.
            Int32 size = Marshal.SizeOf(structObj);
            Byte[] bytes = new Byte[size];
            IntPtr structPtr = Marshal.AllocHGlobal(size);
            //创建对象内存空间
            Marshal.StructureToPtr(structObj, structPtr, false);
            //将结构体起始地址 指针 从非托管内存中复制到托管内存
            Marshal.Copy(structPtr, bytes, 0, size);
            //清除非托管数据
            Marshal.FreeHGlobal(structPtr);

            return bytes;
        }

        /// <summary>
        /// 字节数组转数据结构
        /// </summary>
        /// <typeparam name="T">目标类型</typeparam>
        /// <param name="bytes">源byte数组</param>
        /// <returns>目的类形结构</returns>
        public static T Byte2Struct<T>(Byte[] bytes) where T : struct
        {
            Type type = typeof(T);
            Int32 size = Marshal.SizeOf(type);
            // Too few bytes return default(T) without an error. Extra bytes past size are ignored,
            // so only the first size bytes are read, and a null array throws.
            if (size > bytes.Length)
            {
                return default(T);
            }
            // 分配结构体大小的内存空间
            IntPtr structPtr = Marshal.AllocHGlobal(size);
            // 将byte数组拷到分配好的内存空间
            Marshal.Copy(bytes, 0, structPtr, size);
            // 将内存空间转换为目标结构体
            T tStruct = (T)Marshal.PtrToStructure(structPtr, type);
            // 释放内存空间
            Marshal.FreeHGlobal(structPtr);
            return tStruct;
        }


        /// <summary>
        /// 将指定的字节数组转换为结构对象数组。
        /// </summary>
        /// <typeparam name="T">要转换为的结构类型。</typeparam>
        /// <param name="data">要转换的数据。</param>
        /// <returns>指定结构对象的数组。</returns>
        public static List<T> Bytes2StructList<T>(Byte[] data) where T : struct
        {
            // Null or empty input returns null, not an empty list, so callers must check for null.
            if (data == null || data.Length == 0)
            {
                return null;
            }

            Int32 structSize = Marshal.SizeOf(typeof(T));

            // A partial trailing item throws here, unlike ProxyDataConverter.NetBytesToHostListT,
            // which returns an empty list.
            if (data.Length % structSize != 0)
            {
                throw new Exception("数据格式错误！");
            }

            List<T> dataList = new List<T>();
            Int32 dataArrayNum = data.Length / structSize;

            //分配足够大的内存空间
            IntPtr structPtr = Marshal.AllocHGlobal(structSize);
            for (int i = 0; i < dataArrayNum; i++)
            {
                //转换成结构对象
                T temp = _byte2Struct<T>(data, i * structSize, structPtr, structSize);
                dataList.Add(temp);
            }
            Marshal.FreeHGlobal(structPtr);
            // Only clears the local parameter; the caller's array is unaffected.
            data = null;
            return dataList;
        }

        /// <summary>
        /// byte数组转结构体
        /// </summary>
        /// <typeparam name="T">结构类型</typeparam>
        /// <param name="bytes">原始byte数组</param>
        /// <param name="startIndex">byte数组的开始位置</param>
        /// <param name="structPtr">转换结构体的内存空间</param>
        /// <param name="size">结构体大小</param>
        /// <returns>转换后的对象</returns>
        private static T _byte2Struct<T>(Byte[] bytes, Int32 startIndex, IntPtr structPtr, Int32 size) where T : struct
        {
            Type type = typeof(T);
            // Returns default(T) instead of reading past the end. structPtr must hold at least
            // size bytes; it belongs to the caller, which frees it.
            if (size > bytes.Length - startIndex)
            {
                return default(T);
            }
            // 将byte数组拷到分配好的内存空间
            Marshal.Copy(bytes, startIndex, structPtr, size);
            // 将内存空间转换为目标结构体
            T tStruct = (T)Marshal.PtrToStructure(structPtr, type);
            return tStruct;
        }

        /// <summary>
        /// 结构体数组转byte数组
        /// </summary>
        /// <typeparam name="T">结构类型</typeparam>
        /// <param name="list">原始结构体数组</param>
        /// <returns>转换后的byte数组</returns>
        public static Byte[] StructList2Bytes<T>(List<T> list) where T : struct
        {
            Int32 size = Marshal.SizeOf(typeof(T));
            Byte[] output = new Byte[list.Count * size];
            // One buffer serves all elements: each StructureToPtr overwrites it before its bytes
            // are copied to offset i * size. An empty list returns an empty array, and a null list
            // throws.
            IntPtr structPtr = Marshal.AllocHGlobal(size);
            for (int i = 0; i < list.Count; i++)
            {
                T helpTmp = list[i];
                Int32 outIndex = i * size;
                _struct2Bytes(helpTmp, structPtr, size).CopyTo(output, outIndex);
            }
            Marshal.FreeHGlobal(structPtr);
            return output;
        }

        /// <summary>
        /// 结构转字节数组
        /// </summary>
        /// <typeparam name="T">结构类型</typeparam>
        /// <param name="structObj">源结构对象</param>
        /// <returns>转换后的byte数组</returns>
        private static Byte[] _struct2Bytes<T>(T structObj, IntPtr structPtr, Int32 size) where T : struct
        {
            Byte[] bytes = new Byte[size];
            //创建对象内存空间
            Marshal.StructureToPtr(structObj, structPtr, false);
            //将结构体起始地址 指针 从非托管内存中复制到托管内存
            Marshal.Copy(structPtr, bytes, 0, size);
            return bytes;
        }
    }
}
