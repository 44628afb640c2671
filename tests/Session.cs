using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using BLL;
using Core.Setting;
using Entity;
using StandIn;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

namespace AlsaRix.Tests
{
    /// <summary>
    /// The stand-in trading server on the ports App.config names, and the trade server list the client reads.
    /// </summary>
    public class ServerFixture : IDisposable
    {
        public TradingServer Server { get; } = new TradingServer();

        public ServerFixture()
        {
            Server.Start(18080, 18081, 18082);
            Directory.CreateDirectory(DataDirSetting.ApplicationSystemPath);   // as OnStartupInit.Init does
            // Port 18081 must match the trade port passed to Start above, or the client connects
            // to nothing.
            BLLFactory.Instance.Login.SaveAllServerInfos(new Dictionary<string, List<ServerInfo>>
            {
                ["交易服务器"] = new List<ServerInfo> { new ServerInfo { ServerName = "本机", Ip = "127.0.0.1", Port = 18081 } }
            });
        }

        public void Dispose()
        {
            Server.Dispose();
        }

        /// <summary>Waits until the condition holds (the client works on its own threads).</summary>
        public static void Until(Func<bool> condition, int milliseconds = 10000)
        {
            var watch = Stopwatch.StartNew();
            // The condition is tried before any wait, so one that already holds returns at once;
            // after that it is polled every 50 ms.
            while (!condition())
            {
                Assert.True(watch.ElapsedMilliseconds < milliseconds, "timed out");
                Thread.Sleep(50);
            }
        }
    }

    [CollectionDefinition("server")]
    public class ServerCollection : ICollectionFixture<ServerFixture>
    {
    }

    /// <summary>
    /// Runs a class's tests in the order of their names: the client's BLL is one process-wide session.
    /// </summary>
    public class ByName : ITestCaseOrderer
    {
        public IEnumerable<TTestCase> OrderTestCases<TTestCase>(IEnumerable<TTestCase> testCases) where TTestCase : ITestCase
        {
            // Ordinal order puts T05 before T05a before T06, and T09 before T10 only because the
            // numbers are padded to two digits.
            return testCases.OrderBy(t => t.TestMethod.Method.Name, StringComparer.Ordinal);
        }
    }
}
