/*
 * Copies structs to and from raw bytes through an unmanaged buffer with Marshal, so the byte
 * layout is the struct's marshaled layout, not its managed one. The single-value methods allocate
 * and free a buffer per call; the list methods allocate one buffer of the item size, reuse it for
 * every item at offset i * size, and free it after the loop. No byte order changes here;
 * ProxyDataConverter pairs these methods with HostNetOrderConverter for that.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace Common.DataConverter
{
    public static class StructBytesConverter
    {
        #region 结构体与byte[]转换
        /// <summary>
        /// 结构体转byte数组
        /// </summary>
        /// <param name="structObj">要转换的结构体</param>
        /// <returns>转换后的byte数组</returns>
        public static byte[] Struct2Bytes<T>(T structObj) where T : struct
        {
            int size = System.Runtime.InteropServices.Marshal.SizeOf(structObj);

            byte[] bytes = new byte[size];

            IntPtr structPtr = System.Runtime.InteropServices.Marshal.AllocHGlobal(size);
            // fDeleteOld is false because the freshly allocated block holds no earlier structure
            // whose references would need releasing.
            System.Runtime.InteropServices.Marshal.StructureToPtr(structObj, structPtr, false);
            System.Runtime.InteropServices.Marshal.Copy(structPtr, bytes, 0, size);
            System.Runtime.InteropServices.Marshal.FreeHGlobal(structPtr);

            return bytes;
        }

        /// <summary>
        /// byte数组转结构体
        /// 如果字节数组的长度小于结构体的长度，则转换为空结构体
        /// </summary>
        /// <param name="bytes">byte数组</param>
        /// <returns>转换后的结构体</returns>
        public static T Byte2Struct<T>(byte[] bytes) where T : struct
        {
            var type = typeof(T);
            int size = System.Runtime.InteropServices.Marshal.SizeOf(type);

            // Short input gives default(T) rather than an exception, and bytes beyond size are
            // ignored, so 20 bytes for a 16-byte struct use only the first 16.
            if (size > bytes.Length)
            {
                return default(T);
            }

            IntPtr structPtr = System.Runtime.InteropServices.Marshal.AllocHGlobal(size);
            System.Runtime.InteropServices.Marshal.Copy(bytes, 0, structPtr, size);

            T obj = (T)System.Runtime.InteropServices.Marshal.PtrToStructure(structPtr, type);
            System.Runtime.InteropServices.Marshal.FreeHGlobal(structPtr);

            return obj;
        }

        public static List<T> Bytes2StructList<T>(byte[] data) where T : struct
        {
            // Null or empty input gives null, not an empty list, so callers must check for null.
            if (data == null || data.Length == 0) return null;

            int typeSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(T));
            // Unlike the ProxyDataConverter list readers, a partial trailing item throws here
            // instead of yielding an empty result.
            if (data.Length % typeSize != 0)
            {
                throw new Exception("数据格式错误！");
            }

            var list = new List<T>();
            int count = data.Length / typeSize;

            // One buffer serves every item: each PtrToStructure call copies its item out before
            // the next Marshal.Copy overwrites the buffer.
            IntPtr structPtr = System.Runtime.InteropServices.Marshal.AllocHGlobal(typeSize);

            for (int i = 0; i < count; i++)
            {
                var item = _byte2Struct<T>(data, i * typeSize, structPtr, typeSize);
                list.Add(item);
            }

            System.Runtime.InteropServices.Marshal.FreeHGlobal(structPtr);

            data = null;
            return list;
        }

        private static T _byte2Struct<T>(byte[] bytes, int startIndex, IntPtr structPtr, int size) where T : struct
        {
            Type type = typeof(T);

            if (size > bytes.Length - startIndex)
            {
                return default(T);
            }

            System.Runtime.InteropServices.Marshal.Copy(bytes, startIndex, structPtr, size);

            T obj = (T)System.Runtime.InteropServices.Marshal.PtrToStructure(structPtr, type);

            return obj;
        }

        public static byte[] StructList2Bytes<T>(List<T> list) where T : struct
        {
            int typeSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(T));
            // An empty list yields an empty array; three 8-byte items fill 24 bytes, with the item
            // at index 2 starting at offset 16.
            var bytes = new byte[list.Count * typeSize];

            // 先申请内存，然后循环使用，以提升效率
            IntPtr structPtr = System.Runtime.InteropServices.Marshal.AllocHGlobal(typeSize);
            for (int i = 0; i < list.Count; i++)
            {
                var structObj = list[i];
                int startIndex = i * typeSize;

                _struct2Bytes(structObj, structPtr, typeSize).CopyTo(bytes, startIndex);
            }

            System.Runtime.InteropServices.Marshal.FreeHGlobal(structPtr);

            return bytes;
        }

        private static byte[] _struct2Bytes<T>(T structObj, IntPtr structPtr, int size) where T : struct
        {
            byte[] bytes = new byte[size];

            System.Runtime.InteropServices.Marshal.StructureToPtr(structObj, structPtr, false);
            System.Runtime.InteropServices.Marshal.Copy(structPtr, bytes, 0, size);

            return bytes;
        }
        #endregion
    }
}
