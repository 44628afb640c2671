/*
 * Takes packages through Dispatch, queues them, and handles them one at a time in arrival order on
 * a single background worker thread. The worker routes each package by command code to one of
 * seven per-area dispatchers. Those dispatchers hold a reference back here so they can send
 * requests through ProxyClient. Dispatch only enqueues and signals, so its caller never waits for
 * handling.
 */
using Common.Enum;
using Common.Struct;
using ServiceProxy;
using System.Collections.Generic;
using System.Threading;
using ServiceController.Dispatcher;

namespace ServiceController
{
    /// <summary>
    /// Proxy回调类
    /// </summary>
    public class ProxyDispatcher : IDispatcher
    {
        public ProxyClient ProxyClient { get; private set; }

        private Thread _workingThread;

        public AccountDispatcher AccountDispatcher { get; private set; }
        public IntrumentDispatcher IntrumentDispatcher { get; private set; }
        public UserDispatcher UserDispatcher { get; private set; }
        public TradeDispatcher TradeDispatcher { get; private set; }
        public CapitalDispatcher CapitalDispatcher { get; private set; }
        public SystemDispatcher SystemDispatcher { get; private set; }
        public ShoutAndShowDispatcher ShoutAndShowDispatcher { get; private set; }

        private readonly Queue<Package> _pkgQueue = new Queue<Package>();
        private readonly object _locker = new object();
        /// <summary>
        /// Each Set releases one WaitOne and then resets. A Set made while the worker is busy stays
        /// signalled, so the next WaitOne returns at once and no queued package is left waiting.
        /// </summary>
        private EventWaitHandle _wh = new AutoResetEvent(false);

        public ProxyDispatcher()
        {
            ProxyClient = new ProxyClient("交易", this);
            _workingThread = new Thread(Run);
            _workingThread.Name = "交易工作线程";
            // A background thread lets the process exit even though Run never returns.
            _workingThread.IsBackground = true;
            _workingThread.Start();

            AccountDispatcher = new AccountDispatcher(this);
            IntrumentDispatcher = new IntrumentDispatcher(this);
            UserDispatcher = new UserDispatcher(this);
            TradeDispatcher = new TradeDispatcher(this);
            CapitalDispatcher = new CapitalDispatcher(this);
            SystemDispatcher = new SystemDispatcher(this);
            ShoutAndShowDispatcher = new ShoutAndShowDispatcher(this);
        }

        public void Dispatch(Package package)
        {
            lock (_locker)
            {
                _pkgQueue.Enqueue(package);
            }
            _wh.Set();
        }

        private void Run()
        {
            while (true)
            {
                Package pkg = null;
                lock (_locker)
                {
                    // One package is taken per lock, and the lock is released before handling, so
                    // a slow handler never blocks Dispatch.
                    if (_pkgQueue.Count > 0)
                    {
                        pkg = _pkgQueue.Dequeue();
                    }
                }

                if (pkg != null)
                {
                    try
                    {
                        HandlePackage(pkg);
                    }
                    catch (System.Exception ex)
                    {
                        // An exception from any handler is logged, and the loop moves on to the
                        // next package without the thread exiting.
                        Common.Util.AppGlobal.Logger.Error("ProxyDispatcher.Run()", ex);
                    }
                }
                else
                {
                    // The worker waits only after finding the queue empty, and re-checks the queue
                    // after every wake.
                    _wh.WaitOne();
                }
            }
        }

        private void HandlePackage(Package package)
        {
            int cmdCode = package.CommandCode;
            // Branches are tested in order and the first match wins. Codes that match no branch
            // are dropped silently.
            if (cmdCode == 78 || cmdCode == 76 || cmdCode == 74 || cmdCode == 72)
            {
                TradeDispatcher.Dispatch(package);
            }
            else if (cmdCode == 70 || cmdCode == 64 || cmdCode == 82 || cmdCode == 2 || cmdCode == 3)
            {
                UserDispatcher.Dispatch(package);
            }
            else if ((cmdCode >= 0x10201 && cmdCode <= 0x102FF) || (cmdCode >= 0x10400 && cmdCode <= 0x104FF))
            {
                UserDispatcher.Dispatch(package);
            }
            else if ((cmdCode >= 0x10300 && cmdCode <= 0x103FF) || (cmdCode >= 0x10500 && cmdCode <= 0x105FF))
            {
                IntrumentDispatcher.Dispatch(package);
            }
            else if (cmdCode >= 0x10600 && cmdCode <= 0x106FF)
            {
                SystemDispatcher.Dispatch(package);
            }
            else if (cmdCode >= 0x10700 && cmdCode <= 0x107FF)
            {
                AccountDispatcher.Dispatch(package);
            }
            else if (cmdCode >= 0x10800 && cmdCode <= 0x108FF)
            {
                CapitalDispatcher.Dispatch(package);
            }
            else if (cmdCode >= 0x10900 && cmdCode <= 0x109FF)
            {
                TradeDispatcher.Dispatch(package);
            }
            else if (cmdCode >= 0x11200 && cmdCode <= 0x112FF)
            {
                ShoutAndShowDispatcher.Dispatch(package);
            }
            else if (cmdCode == 0 || cmdCode == 2 || cmdCode == 3)
            {
                TradeDispatcher.Dispatch(package);
            }
            else if (cmdCode == 1)
            {
                IntrumentDispatcher.Dispatch(package);
            }
        }
    }
}
