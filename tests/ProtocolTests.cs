using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Common.DataConverter;
using Common.Enum;
using Common.Struct;
using Entity.Struct;
using Newtonsoft.Json.Linq;
using ServiceProxy;
using Xunit;

namespace AlsaRix.Tests
{
    public class ProtocolTests : IDisposable
    {
        public void Dispose()
        {
            DispatcherConverter.Token = null;   // the login token is process-wide: leave none behind
        }

        private static JObject Frame(byte[] bytes)
        {
            int len = ProxyDataConverter.NetBytesToHostInt32(bytes.Take(4).ToArray());
            Assert.Equal(bytes.Length - 4, len);
            return JObject.Parse(Encoding.UTF8.GetString(bytes, 4, len));
        }

        [Fact]
        public void ToBytes_frames_a_request_as_big_endian_length_and_json_envelope()
        {
            DispatcherConverter.Token = "T-1";
            var cancel = new ProtoBody_CancelOrder { orderID = 42 };
            byte[] bytes = DispatcherConverter.ToBytes(new Package((int)EnumCommandCode.ReqCancelOrder, 0, ProxyDataConverter.HostTToNetBytes(cancel)));

            Assert.Equal(0, bytes[0]);
            JObject json = Frame(bytes);
            Assert.Equal((int)EnumRequestCmdType.RemoveOrder, (int)json["header"]["cmd"]);
            Assert.Equal("T-1", (string)json["header"]["token"]);
            Assert.Equal(42, (int)json["data"]["trustOrderId"]);
        }

        [Fact]
        public void ToBytes_drops_commands_without_a_json_mapping()
        {
            Assert.Null(DispatcherConverter.ToBytes(new Package((int)EnumCommandCode.NETCMD_REQCURRENCYEXCHANGERATE, 0, new byte[0])));
        }

        [Fact]
        public void ToBytes_sends_market_orders_without_price_and_picks_the_open_or_close_command()
        {
            var order = new ProtoBody_Order { instrumentID = 7, direction = 2, totalVolume = 3, contractID = 1906, showFlag = 1 };
            JObject open = Frame(DispatcherConverter.ToBytes(new Package((int)EnumCommandCode.ReqBuyOrSell, 0, ProxyDataConverter.HostTToNetBytes(order))));
            Assert.Equal((int)EnumRequestCmdType.AddOrderBill, (int)open["header"]["cmd"]);
            Assert.Equal(1, (int)open["data"]["upDown"]);
            Assert.Equal(JTokenType.Null, open["data"]["reservePrice"].Type);

            order.showFlag = 0;
            order.price = 12.5;
            JObject close = Frame(DispatcherConverter.ToBytes(new Package((int)EnumCommandCode.ReqBuyOrSell, 0, ProxyDataConverter.HostTToNetBytes(order))));
            Assert.Equal((int)EnumRequestCmdType.NewMatchOrder, (int)close["header"]["cmd"]);
            Assert.Equal(3, (int)close["data"]["matchCount"]);
            Assert.Equal(12.5, (double)close["data"]["price"]);
        }

        [Fact]
        public void ToHead_maps_replies_to_packages_and_keeps_the_login_token()
        {
            Package login = DispatcherConverter.ToHead(Encoding.UTF8.GetBytes("{\"header\":{\"cmd\":1,\"code\":\"0\",\"token\":\"abc\"}}"));
            Assert.Equal((int)EnumCommandCode.CsLogin, login.CommandCode);
            Assert.Equal("abc", DispatcherConverter.Token);

            Package push = DispatcherConverter.ToHead(Encoding.UTF8.GetBytes("{\"header\":{\"cmd\":70}}"));
            Assert.Equal((int)EnumCommandCode.LOSS_TOKEN, push.CommandCode);

            Package quote = DispatcherConverter.ToHead(Encoding.UTF8.GetBytes("{\"header\":{\"cmd\":19},\"data\":{\"quote\":\"x\"}}"));
            Assert.Equal((int)EnumCommandCode.NETCMD_TICKDATA, quote.CommandCode);

            Assert.Null(DispatcherConverter.ToHead(Encoding.UTF8.GetBytes("{\"data\":1}")));
            Assert.Null(DispatcherConverter.ToHead(Encoding.UTF8.GetBytes("not json")));
        }

        [Fact]
        public void Converters_swap_integers_to_network_order_and_back()
        {
            Assert.Equal(new byte[] { 0, 1, 2, 3 }, ProxyDataConverter.HostInt32ToNetBytes(0x00010203));
            Assert.Equal(new List<int> { 1, -2 }, ProxyDataConverter.NetBytesToHostListInt32(ProxyDataConverter.HostListInt32ToNetBytes(new List<int> { 1, -2 })));

            var kdata = new T_KData { Date = 20261210, Time = 93000, Open = 1.5, Close = 2.5, Volume = 300 };
            byte[] net = ProxyDataConverter.HostTToNetBytes(kdata);
            Assert.Equal(StructBytesConverter.Struct2Bytes(HostNetOrderConverter.HostToNet(kdata)), net);
            Assert.Equal(new byte[] { 0x01, 0x35, 0x29, 0x5A }, net.Take(4).ToArray());
            T_KData back = ProxyDataConverter.NetBytesToHostT<T_KData>(net);
            Assert.Equal(kdata.Time, back.Time);
            Assert.Equal(kdata.Close, back.Close);

            var login = new ProtoBody_LoginReq { szName = "trader", szPsw = "pw" };
            Assert.Equal("trader", ProxyDataConverter.NetBytesToHostT<ProtoBody_LoginReq>(ProxyDataConverter.HostTToNetBytes(login)).szName);
        }
    }
}
