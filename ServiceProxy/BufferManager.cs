/*
 * Keeps a growable byte buffer that callers append to with WriteBuffer and drain from the front
 * with ReadBuffer, so bytes come out in the order they were written. Both methods do their copying
 * under the same lock, so one thread can write while another reads. Clear empties the buffer and
 * drops the ProtoHead held in Head, which the class itself only stores and never reads.
 */
using System;
using Common.Struct;
using Common.Util;

namespace ServiceProxy
{
    /// <summary>
    /// 消息体缓冲管理类
    /// </summary>
    internal class BufferManager
    {

        #region 字段成员
        /// <summary>
        /// Holds the stored bytes in positions 0 to _bufferLength-1; anything beyond that is
        /// leftover data from earlier writes.
        /// </summary>
        private byte[] _buffer;    // System.Byte类型缓存区
        /// <summary>
        /// Counts the valid bytes at the front of _buffer; WriteBuffer raises it and ReadBuffer
        /// lowers it.
        /// </summary>
        private int _bufferLength; // 缓存区字节总数
        /// <summary>
        /// Tracks the current size of _buffer and grows together with it in WriteBuffer.
        /// </summary>
        private int _capacity;     // 缓存区容器字节数
        private readonly object _syncRoot = new object(); // 缓存区同步锁
        #endregion

        #region 属性
        /// <summary>
        /// 获取或者设置包体头
        /// </summary>
        public ProtoHead? Head { get; set; }
        #endregion

        #region 构造函数
        /// <summary>
        /// 消息体缓冲管理类构造函数
        /// </summary>
        /// <param name="capacity">容器字节大小</param>
        public BufferManager(int capacity)
        {
            _capacity = capacity;
            _buffer = new byte[_capacity];//自动初始化为0
        }
        #endregion

        #region 方法成员
        public bool CanRead
        {
            // True as soon as at least one byte is stored, whatever length a caller plans to read.
            get { return _bufferLength > 0; }
        }

        /// <summary>
        /// 清理缓存区
        /// </summary>
        public void Clear()
        {
            // Only the count is reset; the old bytes stay in the array and are overwritten by
            // later writes.
            _bufferLength = 0;
            Head = null;
        }

        /// <summary>
        /// 写入缓存字节
        /// </summary>
        /// <param name="tempBuffer">字节流数据块</param>
        /// <param name="length">数据块的长度</param>
        /// <returns>缓存已经使用的字节长度</returns>
        public int WriteBuffer(byte[] tempBuffer, int length)
        {
            try
            {
                lock (_syncRoot)
                {
                    // Grows the buffer only when the new block would not fit in the current
                    // capacity.
                    if (length > 0 && _bufferLength + length > _capacity)
                    {
                        // Doubles the capacity, or grows to the exact size needed if doubling is
                        // not enough; with capacity 10, 8 bytes stored and 5 added, Math.Max(20,
                        // 13) gives 20.
                        _capacity = Math.Max(_capacity * 2, _bufferLength + length);
                        Array.Resize(ref _buffer, _capacity);
                    }
                    // Appends the block directly after the bytes already stored.
                    Array.Copy(tempBuffer, 0, _buffer, _bufferLength, length);
                    _bufferLength += length;
                }
            }
            catch (Exception ex)
            {
                // A failed copy is only logged, and the buffer keeps the length it had before the
                // write.
                AppGlobal.Logger.Error(string.Format("接收缓存字节异常(_bufferLength={0},length={1})",
                    _bufferLength, length), ex);
            }

            // The caller receives the total number of stored bytes, not the number just written.
            return _bufferLength;
        }

        /// <summary>
        /// 读取缓存字节
        /// </summary>
        /// <param name="length">需要读取的字节长度</param>
        /// <returns>返回指定字节长度的字节</returns>
        public byte[] ReadBuffer(int length)
        {
            // Asking for more bytes than are stored returns null, so a caller must wait until
            // enough data has arrived.
            if (length < 0 || length > _bufferLength) return null;
            if (length == 0) return new byte[0];
            byte[] bytes;

            try
            {
                bytes = new byte[length];
                lock (_syncRoot)
                {
                    //剩余长度
                    int remainingLength = _bufferLength - length;
                    //缓存区输出，移除较前面的字节
                    Array.Copy(_buffer, 0, bytes, 0, length);
                    //追加数据包(数组拷贝)
                    Array.Copy(_buffer, length, _buffer, 0, remainingLength);
                    //更新缓存区容器中的有效字节长度(指向缓冲区中下一个空的位置)
                    _bufferLength = remainingLength;
                }
            }
            catch (Exception ex)
            {
                AppGlobal.Logger.Error("读取缓存字节异常", ex);
                // On failure the caller receives null, the same value used for an invalid length.
                bytes = null;
            }

            return bytes;
        }
        #endregion

    }
}
