/*
 * Moves packages from Dispatch callers onto a single background worker thread, which hands them in
 * arrival order to UserDispatcher. Dispatch enqueues under a lock and then signals an auto-reset
 * event. Run drains the queue one package at a time and blocks on the event only when the queue is
 * empty. The constructor builds the ProxyClient with this dispatcher, starts the worker, then
 * creates UserDispatcher. HandlePackage forwards only a fixed set of command codes and discards
 * the rest.
 */
using Common.Struct;
using ServiceController.Dispatcher;
using System.Collections.Generic;
using System.Threading;
using ServiceProxy;

namespace ServiceController
{
    /// <summary>
    ///     服务分发器
    ///     1.[SERVER_INIT]线程，用于服务器的初始化
    ///     2.[BUS_DATA]线程，处理从共享内存到达的业务数据包
    ///
    ///     所有业务数据的包的分发都以同步的方式进行
    /// </summary>
    public class ProxyDispatcher : IDispatcher
    {
        //包队列
        private readonly Queue<Package> _pkgQueue = new Queue<Package>();

        //包队列锁
        private readonly object _locker = new object();

        //包分发线程
        private Thread _workingThread = null;

        //包分发线程信号控制
        private EventWaitHandle _wh = new AutoResetEvent(false);

        public ProxyClient ProxyClient { get; private set; }

        public UserDispatcher UserDispatcher { get; private set; }

        /// <summary>
        ///     构造
        /// </summary>
        public ProxyDispatcher()
        {
            ProxyClient = new ProxyClient("交易", this);

            _workingThread = new Thread(Run);
            _workingThread.Name = "[TH-006]-包分发工作线程";
            // As a background thread it does not keep the process alive, and the endless loop in
            // Run has no exit of its own.
            _workingThread.IsBackground = true;
            _workingThread.Start();

            UserDispatcher = new UserDispatcher(this);
        }

        /// <summary>
        ///     分发数据包
        /// </summary>
        /// <param name="package"></param>
        public void Dispatch(Package package)
        {
            lock (_locker)
            {
                _pkgQueue.Enqueue(package);
            }
            _wh.Set();
        }

        /// <summary>
        ///     数据包分发线程
        /// </summary>
        private void Run()
        {
            while (true)
            {
                Package package = null;
                lock (_locker)
                {
                    if (_pkgQueue.Count > 0)
                    {
                        package = _pkgQueue.Dequeue();
                    }
                }

                if (package != null)
                {
                    try
                    {
                        HandlePackage(package);
                    }
                    catch (System.Exception ex)
                    {
                        // Logging and continuing keeps one failing package from stopping the
                        // worker; the next iteration takes the following package.
                        Common.Util.AppGlobal.Logger.Error("ProxyDispatcher.Run()", ex);
                    }
                }
                else
                {
                    // The event is auto-reset, so several Dispatch calls made while a package is
                    // being handled leave only one signal. That is enough because the loop empties
                    // the whole queue before it waits again.
                    _wh.WaitOne();
                }
            }
        }

        private void HandlePackage(Package package)
        {
            int commandId = package.CommandCode;
            switch (commandId)
            {
                case 82:
                case 70:
                case 64:
                case 3:
                case 2:
                    UserDispatcher.Dispatch(package);
                    break;

                default:
                    // These are two inclusive ranges of 255 codes each. For example, 66100 is
                    // forwarded, while 66400 falls between them and is dropped without logging.
                    if ((commandId >= 66049 && commandId <= 66303) || (commandId >= 66560 && commandId <= 66815))
                    {
                        UserDispatcher.Dispatch(package);
                    }
                    break;
            }
        }
    }
}
