/*
 * Keeps a TCP connection to one server, sends framed packets and rebuilds complete packets from
 * the received byte stream, passing each decoded head to an IDispatcher. Connect stores the
 * address and calls PrivateConnect, which opens a socket with keep-alive and starts a background
 * thread running ReceiveMessage; ReConnect reuses the stored address. The receive thread appends
 * each chunk to recData, and dealData cuts out every complete length-prefixed packet and hands its
 * body to dealPackNew. dealPackNew decompresses the body when Connect was given bGzip and converts
 * it with DispatcherConverter.ToHead. IsWorking is the flag shared by callers and the receive
 * thread to stop the loop, and WriteTextLog appends lines to a daily text file.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Common.Struct;
using Common.Util;

namespace ServiceProxy 
{
    public class ProxyClient
    {
        public string Name { get; private set; }
        /// <summary>
        /// False when no socket exists; otherwise it reports Socket.Connected, which reflects the
        /// state at the last socket operation rather than a live check.
        /// </summary>
        public  bool Connected
        {
            get
            {
                if (_socket == null)
                    return false;
                else
                    return _socket.Connected;
            }
        }
        /// <summary>
        /// A new socket is created on every PrivateConnect, and Disconnect sets this field to null.
        /// </summary>
        private Socket _socket;

        private BufferManager _bufferManager;

        /// <summary>
        /// Receives every head decoded from a complete incoming packet, on the receive thread.
        /// </summary>
        private IDispatcher _dispatcher;

        private readonly int _headLength;   //消息头字节长度
        private Thread _thread;             //Socket接收线程
        /// <summary>
        /// Each Receive call reads at most this many bytes, so a large packet arrives in several
        /// chunks.
        /// </summary>
        private byte[] _tempBuffer;         //接收临时缓存字节块
        private string _ip;                 //IP
        private int _port;                  //端口
        private bool _bGzip;                //是否需要压缩
        /// <summary>
        /// Counts compressed bodies passed to decompression, whether or not they decode.
        /// </summary>
        private int packageCount;           //获取字节流次数

        //数据接受list缓存
        private byte[] recData = new byte[0];

        #region 构造函数
        /// <summary>
        /// 客户端通信构造函数
        /// </summary>
        /// <param name="name">当前连接命名</param>
        public ProxyClient(string name, IDispatcher dispatcher)
        {
            Name = name;
            //作为一个临时的数据缓存
            _tempBuffer = new byte[20480];
            _dispatcher = dispatcher;
            //成功的包最大字节数
            _bufferManager = new BufferManager(5242880);
            // Holds the size in bytes of the ProtoHead struct in its interop layout.
            _headLength = Marshal.SizeOf(typeof(ProtoHead));

        }
        #endregion

        #region 方法成员
        /// <summary>
        /// 连接服务器方法
        /// </summary>
        /// <param name="ip">服务器IP</param>
        /// <param name="port">服务器端口</param>
        /// <param name="bGzip">是否需要压缩</param>
        /// <returns>返回""成功或者具体错误消息</returns>
        public string Connect(string ip, int port, bool bGzip = false)
        {
            // The endpoint and compression choice are kept so that ReConnect can open the same
            // connection again.
            _ip = ip;
            _port = port;
            _bGzip = bGzip;
            try
            {
                PrivateConnect();
                var info = String.Format("ProxyClient.Connect({0}):成功,IP[{1}],Port[{2}]",
                    Name, ip, port);
                AppGlobal.Logger.Info(info);
                // An empty string means success; on failure the caller receives the exception
                // message instead.
                return "";
            }
            catch (Exception ex)
            {
                var info = String.Format("ProxyClient.Connect({0}):失败,IP[{1}],Port[{2}]",
                    Name, ip, port);
                AppGlobal.Logger.Error(info, ex);
                return ex.Message;
            }
        }

        /// <summary>
        /// 重新连接方法
        /// </summary>
        /// <returns>返回重新连接结果</returns>
        public bool ReConnect()
        {
            try
            {
                // Reconnects when there is no socket, the socket reports disconnected, or the
                // receive loop has stopped; it returns true both after reconnecting and when no
                // reconnect was needed.
                if ((_socket == null) || (!_socket.Connected) || (!IsWorking))
                {
                    PrivateConnect();
                    AppGlobal.Logger.Info(String.Format("ProxyClient.ReConnect({0}):成功", Name));
                }
                else
                {
                    AppGlobal.Logger.Info(String.Format("ProxyClient.ReConnect({0}):连接仍在，无需重连！", Name));
                }
                return true;
            }
            catch (Exception ex)
            {
                AppGlobal.Logger.Error(String.Format("ProxyClient.ReConnect({0})", Name), ex);
                return false;
            }
        }

        private void PrivateConnect()
        {
            // IPAddress.Parse throws on a malformed address before any socket is created, so
            // Connect reports it as a failure.
            var address = IPAddress.Parse(_ip);
            _socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

            uint dummy = 0;
            // Builds the 12-byte buffer of three unsigned integers that the KeepAliveValues
            // control code expects.
            byte[] inOptionValues = new byte[Marshal.SizeOf(dummy) * 3];
            // The three values are: keep-alive on, 15000 ms of idle time before the first probe,
            // and 15000 ms between probes.
            BitConverter.GetBytes((uint)1).CopyTo(inOptionValues, 0);
            BitConverter.GetBytes((uint)15000).CopyTo(inOptionValues, Marshal.SizeOf(dummy));
            BitConverter.GetBytes((uint)15000).CopyTo(inOptionValues, Marshal.SizeOf(dummy) * 2);
            _socket.IOControl(IOControlCode.KeepAliveValues, inOptionValues, null);
            // Connect blocks until the connection is made or throws; the receive thread is only
            // started after it succeeds.
            _socket.Connect(_ip, _port);
            CreateThread();
        }

        /// <summary>
        /// 创建线程
        /// </summary>
        private void CreateThread()
        {
            // A receive thread that is still alive is kept, and because it reads the _socket field
            // on each loop, it uses the newly created socket.
            if (_thread == null || !_thread.IsAlive)//如果线程不存在或已经不再运行，则新创建一个线程
            {
                AppGlobal.Logger.Info(String.Format("ProxyClient.CreateThread({0}):创建Socket线程", Name));
                // Discards partial data from the previous connection so that old bytes cannot be
                // joined to the new stream.
                recData = new byte[0];
                _thread = new Thread(new ThreadStart(ReceiveMessage));
                // As a background thread it does not keep the process running on exit.
                _thread.IsBackground = true;
                _thread.Name = string.Format("Socket线程({0})", Name);
                // The flag must be set before Start, or the loop in ReceiveMessage would exit at
                // once.
                IsWorking = true;
                _bufferManager.Clear();
                _thread.Start();

            }
        }

        /// <summary>
        /// 断开连接
        /// </summary>
        public void Disconnect()
        {
            try
            {
                // Clearing the flag stops the loop after its current Receive; closing the socket
                // makes a blocked Receive throw, and ReceiveMessage catches and logs that.
                IsWorking = false;
                _socket.Shutdown(SocketShutdown.Both);
                _socket.Close();
                _socket = null;
                AppGlobal.Logger.Info(String.Format("ProxyClient.Disconnect({0}):断开Socket连接成功", Name));
            }
            catch (Exception ex)
            {
                // Calling this when _socket is already null also ends here and is logged as a
                // failure.
                AppGlobal.Logger.Error(String.Format("ProxyClient.Disconnect({0}):断开Socket连接失败", Name), ex);
            }
        }

        /// <summary>
        /// Shared between the receive thread and callers; any side can clear it to end the receive
        /// loop.
        /// </summary>
        private bool IsWorking { get; set; }

        /// <summary>
        /// 发送ProtoBuff打包之后的包体(前面自动加上包头)
        /// </summary>
        /// <param name="protoBody">字节流</param>
        /// <returns></returns>
        public bool SendProtoBody(int CommandCode, byte[] protoBody, int sequenceNo = 0)
        {
            // The command code, sequence number and body are wrapped in a Package and turned into
            // bytes before the connection is checked.
            var request = new Package(CommandCode, sequenceNo, protoBody);
            var data = DispatcherConverter.ToBytes(request);
            try
            {
                // When data is null on a connected socket, nothing is sent and the method still
                // returns true.
                if ((_socket != null) && (_socket.Connected))
                {
                    if (data != null)
                    {
                        _socket.Send(data);
                    }

                }
                else
                {
                    return false;
                }

            }
            catch (Exception ex)
            {
                AppGlobal.Logger.Error(String.Format("ProxyClient.SendProtoBody({0})", Name), ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 接收消息(tcpip阻塞方式)
        /// </summary>
        private void ReceiveMessage()
        {

            try
            {
                while (IsWorking)
                {
                    // Blocks until data arrives; a return of 0 means the peer closed the
                    // connection, which ends the loop.
                    int count = _socket.Receive(_tempBuffer);  //接收socket字节部分长度,通过偏移量将数值拷贝至缓存
                    if (count > 0)
                    {
                        //获取真实包体长度
                        byte[] byteData = new byte[count];
                        Buffer.BlockCopy(_tempBuffer, 0, byteData, 0, count);

                        // New bytes are added after any leftover partial packet; 3 leftover bytes
                        // and 10 new ones give a 13-byte recData.
                        if (recData.Length != 0)
                        {
                            //将新增字节长度数据追加写入缓存区
                            byte[] tmpData = new byte[recData.Length + byteData.Length];
                            recData.CopyTo(tmpData, 0);
                            byteData.CopyTo(tmpData, recData.Length);
                            recData = tmpData;
                        }
                        else
                        {
                            recData = byteData;
                        }
                        // Called after every chunk so that packets are dispatched as soon as their
                        // last byte arrives.
                        dealData();
                    }
                    else
                    {
                        IsWorking = false;
                    }
                }
            }
            catch (Exception ex)
            {
                AppGlobal.Logger.Error(String.Format("ProxyClient.ReceiveMessage({0})", Name), ex);
                // Any socket error, including one caused by Disconnect, stops the loop; ReConnect
                // then sees IsWorking as false.
                IsWorking = false;
            }
        }

        /// <summary>
        /// 判断数据包是否完整
        /// </summary>
        private void dealData()
        {
            //如果数据流大于包头长度(4字节)
            if (recData.Length >= 4)
            {
                // Reverses the first four bytes before BitConverter, so on a little-endian machine
                // the length prefix is read as big-endian; for example, 00 00 01 00 gives 256.
                int length = BitConverter.ToInt32(new byte[] { recData[3], recData[2], recData[1], recData[0] }, 0);
                // A length above 102400 is treated as a corrupt prefix, and all buffered bytes are
                // thrown away.
                if (length > 102400) //如果大于100k(当包头中的包长解析异常后清空缓冲区)
                {
                    recData = new byte[0];//清缓冲
                }
                else if (length > 0)
                {
                    // With a prefix of 10, the packet is complete once recData holds 14 bytes;
                    // with fewer, nothing happens until more data arrives.
                    if (recData.Length >= (length + 4))
                    {
                        byte[] tmp = new byte[length];
                        Buffer.BlockCopy(recData, 4, tmp, 0, length);
                        // Only the body after the 4-byte prefix is passed on.
                        dealPackNew(tmp);

                        if (recData.Length > (length + 4))
                        {
                            byte[] tmpData = new byte[recData.Length - length - 4];
                            Buffer.BlockCopy(recData, length + 4, tmpData, 0, recData.Length - length - 4);
                            recData = tmpData;
                            // Leftover bytes from the next packet are processed recursively, so
                            // one chunk holding several packets dispatches them all.
                            dealData();
                        }
                        else
                        {
                            recData = new byte[0];//清缓冲
                        }
                    }
                }
                else
                {
                    // A zero or negative length also clears the buffer.
                    recData = new byte[0];//清缓冲
                }
            }
        }
        /// <summary>
        /// 单纯的将body外部的数据段截去
        /// 发送给dispatch
        /// </summary>
        /// <param name="body"></param>
        private void dealPackNew(byte[] body)
        {
            if (body != null)
            {
                // The decompression choice comes from the bGzip argument of the last Connect call.
                if (_bGzip)
                {
                    try
                    {
                        packageCount++;
                        // The body is gunzipped before conversion, and only a non-null head is
                        // dispatched.
                        var head = DispatcherConverter.ToHead(GZipUtil.Decompress(body));
                        if (head != null)
                            _dispatcher.Dispatch(head); //传给dispatcher处理
                    }
                    catch (Exception ex)
                    {
                        // Any decompression, conversion or dispatch failure is caught here, and
                        // the packet is dropped without logging.
                        var msg = ex.Message;
                    }
                }
                else
                {
                    var head = DispatcherConverter.ToHead(body);
                    if (head != null)
                        _dispatcher.Dispatch(head);
                }
            }
        }
        #endregion

        #region 日志文件记录
        /// <summary>
        /// Static so that every instance shares one lock, since they all write to the same daily
        /// file.
        /// </summary>
        static object lockWriteTextLog = new object();
        /// <summary>
        /// 将消息写入文本日志
        /// </summary>
        /// <param name="strMessage">待写入日志文本</param>
        public void WriteTextLog(string strMessage)
        {
            lock (lockWriteTextLog)
            {
                try
                {
                    DateTime date = DateTime.Now;
                    // The Log\ folder name is appended directly to ApplicationDataPath and created
                    // if it does not exist.
                    string logFile = AppGlobal.ApplicationDataPath + "Log\\";
                    if (!Directory.Exists(logFile))
                        Directory.CreateDirectory(logFile);
                    // One file per day, named from the current date in yyyy-MM-dd form plus
                    // .System.txt.
                    string textLogFile = logFile + date.ToString("yyyy-MM-dd") + ".System.txt";
                    StringBuilder builder = new StringBuilder();
                    // Each entry starts with the current time; the built string already ends in
                    // \r\n and WriteLine adds another line break, so each entry is followed by a
                    // blank line.
                    builder.Append(date.ToString() + " " + strMessage + "\r\n");
                    StreamWriter writer;
                    if (!File.Exists(textLogFile))
                        writer = File.CreateText(textLogFile);
                    else
                        writer = File.AppendText(textLogFile);
                    writer.WriteLine(builder.ToString());
                    writer.Close();

                }
                catch (Exception ex)
                {
                    // Failures are swallowed, so logging never throws to the caller.
                    string msg = ex.Message;
                }
            }
        }
        #endregion
    }
}
