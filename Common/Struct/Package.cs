/*
 * Immutable in-process packet: command code, sequence number and body are set once by the
 * constructor and only read afterwards.
 */
namespace Common.Struct
{
    /// <summary>
    /// 进程内的数据包:命令字、序号和包体
    /// </summary>
    public class Package
    {
        public Package(int commandCode, int sequenceNo, byte[] body)
        {
            CommandCode = commandCode;
            SequenceNo = sequenceNo;
            Body = body;
        }

        public int CommandCode { get; private set; }

        public int SequenceNo { get; private set; }

        public byte[] Body { get; private set; }
    }
}
