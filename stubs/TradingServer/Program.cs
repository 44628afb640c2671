// Stand-in for the trading back end, for tests and local runs: the command line.
// mono TradingServer.exe [httpPort=18080] [tradePort=18081] [quotePort=18082] [dataFile=goods.json beside the exe]; runs until killed.
using System;
using System.Threading;

namespace StandIn
{
    static class Program
    {
        static void Main(string[] args)
        {
            Func<int, int, int> port = (i, def) => args.Length > i ? int.Parse(args[i]) : def;
            var server = new TradingServer(args.Length > 3 ? args[3] : null);
            server.Start(port(0, 18080), port(1, 18081), port(2, 18082));
            Console.WriteLine("stand-in trading server: http://127.0.0.1:{0}/ trade 127.0.0.1:{1} quote 127.0.0.1:{2}", server.HttpPort, server.TradePort, server.QuotePort);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
