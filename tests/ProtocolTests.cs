/*
 * Checks the JSON wire format of DispatcherConverter in both directions. Outgoing packages become
 * a four-byte length followed by a UTF-8 JSON envelope with "header" and "data" objects. Incoming
 * bare JSON replies are mapped back to a Package by their header cmd. DispatcherConverter.Token is
 * static, so each test leaves it cleared through Dispose.
 */
using System;
using System.Linq;
using System.Text;
using Common.DataConverter;
using Common.Enum;
using Common.Struct;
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

        /// <summary>
        /// Reads the first four bytes as a network-order length and asserts that it covers exactly
        /// the rest of the buffer, so a 60-byte frame must carry 56. It then parses only those
        /// bytes as JSON.
        /// </summary>
        private static JObject Frame(byte[] bytes)
        {
            int len = ProxyDataConverter.NetBytesToHostInt32(bytes.Take(4).ToArray());
            Assert.Equal(bytes.Length - 4, len);
            return JObject.Parse(Encoding.UTF8.GetString(bytes, 4, len));
        }

        [Fact]
        public void ToBytes_frames_the_login_as_big_endian_length_and_json_envelope()
        {
            DispatcherConverter.Token = null;   // the login is written only while no token is held
            var login = new ProtoBody_LoginReq { szName = "trader", szPsw = "pw" };
            byte[] bytes = DispatcherConverter.ToBytes(new Package((int)EnumCommandCode.CsLogin, 0, ProxyDataConverter.HostTToNetBytes(login)));

            // A small envelope's length has a zero high byte, so a zero first byte shows that the
            // most significant byte is sent first.
            Assert.Equal(0, bytes[0]);
            JObject json = Frame(bytes);
            Assert.Equal((int)EnumRequestCmdType.Login, (int)json["header"]["cmd"]);
            Assert.Equal("trader", (string)json["data"]["loginName"]);
            Assert.Equal("pw", (string)json["data"]["passwd"]);
        }

        [Fact]
        public void ToBytes_drops_commands_without_a_json_mapping()
        {
            // With no JSON mapping, ToBytes returns null instead of a frame, so nothing is sent
            // for this command.
            Assert.Null(DispatcherConverter.ToBytes(new Package((int)EnumCommandCode.NETCMD_REQCURRENCYEXCHANGERATE, 0, new byte[0])));
        }

        [Fact]
        public void ToHead_maps_replies_to_packages_and_keeps_the_login_token()
        {
            // ToHead takes the JSON without a length prefix. Header cmd 1 maps to CsLogin, and the
            // header token is kept in the static Token.
            Package login = DispatcherConverter.ToHead(Encoding.UTF8.GetBytes("{\"header\":{\"cmd\":1,\"code\":\"0\",\"token\":\"abc\"}}"));
            Assert.Equal((int)EnumCommandCode.CsLogin, login.CommandCode);
            Assert.Equal("abc", DispatcherConverter.Token);

            // A header-only push with cmd 70 still maps to a package, without any data object.
            Package push = DispatcherConverter.ToHead(Encoding.UTF8.GetBytes("{\"header\":{\"cmd\":70}}"));
            Assert.Equal((int)EnumCommandCode.LOSS_TOKEN, push.CommandCode);

            Package quote = DispatcherConverter.ToHead(Encoding.UTF8.GetBytes("{\"header\":{\"cmd\":19},\"data\":{\"quote\":\"x\"}}"));
            Assert.Equal((int)EnumCommandCode.NETCMD_TICKDATA, quote.CommandCode);

            // A reply without a header, or text that is not JSON, gives null rather than throwing.
            Assert.Null(DispatcherConverter.ToHead(Encoding.UTF8.GetBytes("{\"data\":1}")));
            Assert.Null(DispatcherConverter.ToHead(Encoding.UTF8.GetBytes("not json")));
        }
    }
}
