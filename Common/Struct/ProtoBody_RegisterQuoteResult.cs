/*
 * Plain pair of 4-byte integers; without a StructLayout attribute a C# struct is still laid out
 * sequentially, giving 8 bytes.
 */
using System;
namespace Common.Struct
{
    public struct ProtoBody_RegisterQuoteResult
    {
        public Int32 instrumentId;
        public Int32 errorCode;
    }
}
