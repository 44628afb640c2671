/*
 * Holds two int fields, a command code and a sequence number.
 */
namespace Common.Struct
{
    public struct ProtoHead
    {
        public int commandCode;
        public int sequenceNo;
    }
}
