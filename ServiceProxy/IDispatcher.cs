using Common.Struct;

namespace ServiceProxy
{
    /// <summary>
    /// 事件处理
    /// </summary>
    public interface IDispatcher
    {
        /// <summary>
        /// 分发
        /// </summary>
        /// <param name="package"></param>
        void Dispatch(Package package);
    }
}
