/*
 * Single-method contract: implementations receive one Package each call.
 */
using Common.Struct;

namespace ServiceProxy
{
    public interface IDispatcher
    {
        void Dispatch(Package package);
    }
}
