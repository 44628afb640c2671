// Stand-in for the trading back end, for tests and local runs: the wire. Two TCP sockets (trade: plain JSON frames;
// quote: gzip JSON frames; both framed by a 4-byte big-endian length) and one HTTP listener serving EngineAddress,
// EngineAddressShared, KlineAddress, QuoteAddress, TradeAddress and UpAddress. Binds 127.0.0.1 only.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using P = System.Collections.Generic.Dictionary<string, string>;

namespace StandIn
{
    public partial class TradingServer
    {
        readonly List<Conn> conns = new List<Conn>();
        TcpListener tradeListener, quoteListener;
        HttpListener http;
        volatile bool running;
        public int HttpPort { get; private set; }
        public int TradePort { get; private set; }
        public int QuotePort { get; private set; }

        class Conn
        {
            public readonly Socket S; public readonly bool Quote; public int UserId;
            public readonly List<Tuple<int, string, string>> Subs = new List<Tuple<int, string, string>>();   // goodsItemId, goodsNo, contractNo
            readonly BlockingCollection<byte[]> outq = new BlockingCollection<byte[]>();
            public Conn(Socket s, bool quote) { S = s; Quote = quote; new Thread(Write) { IsBackground = true }.Start(); }
            public void Send(JObject msg)
            {
                byte[] b = Encoding.UTF8.GetBytes(msg.ToString(Formatting.None));
                if (Quote)
                {
                    var ms = new MemoryStream();
                    using (var z = new GZipStream(ms, CompressionMode.Compress, true)) z.Write(b, 0, b.Length);
                    b = ms.ToArray();
                }
                var f = new byte[b.Length + 4];
                f[0] = (byte)(b.Length >> 24); f[1] = (byte)(b.Length >> 16); f[2] = (byte)(b.Length >> 8); f[3] = (byte)b.Length;
                Buffer.BlockCopy(b, 0, f, 4, b.Length);
                try { outq.Add(f); } catch (InvalidOperationException) { }
            }
            void Write() { try { foreach (byte[] f in outq.GetConsumingEnumerable()) S.Send(f); } catch { } Close(); }
            public void Close() { try { outq.CompleteAdding(); } catch { } try { S.Shutdown(SocketShutdown.Both); } catch { } S.Close(); }
        }

        /// <summary>Listens on 127.0.0.1 only: HTTP, the trade socket and the quote socket.</summary>
        public void Start(int httpPort, int tradePort, int quotePort)
        {
            if (running) throw new InvalidOperationException("already started");
            running = true;
            HttpPort = httpPort; TradePort = tradePort; QuotePort = quotePort;
            tradeListener = Listen(tradePort, false);
            quoteListener = Listen(quotePort, true);
            http = new HttpListener();
            http.Prefixes.Add("http://127.0.0.1:" + httpPort + "/");
            http.Start();
            new Thread(() =>
            {
                while (running)
                {
                    HttpListenerContext ctx;
                    try { ctx = http.GetContext(); } catch { break; }
                    ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
                }
            }) { IsBackground = true, Name = "stand-in http" }.Start();
        }

        public void Stop()
        {
            if (!running) return;
            running = false;
            try { tradeListener.Stop(); } catch { }
            try { quoteListener.Stop(); } catch { }
            try { http.Close(); } catch { }
            DropConnections();
        }

        public void Dispose() { Stop(); }

        /// <summary>Closes every trade and quote socket (tokens stay valid, as after a network drop).</summary>
        /// <summary>Open trade (quote = false) or quote (quote = true) connections.</summary>
        public int Connections(bool quote) { lock (sync) return conns.Count(c => c.Quote == quote); }

        public void DropConnections()
        {
            List<Conn> all;
            lock (sync) { all = conns.ToList(); conns.Clear(); }
            foreach (Conn c in all) c.Close();
        }

        TcpListener Listen(int port, bool quote)
        {
            var l = new TcpListener(IPAddress.Loopback, port);
            l.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            l.Start();
            new Thread(() =>
            {
                while (running)
                {
                    Socket s;
                    try { s = l.AcceptSocket(); } catch { break; }
                    var c = new Conn(s, quote);
                    lock (sync) conns.Add(c);
                    new Thread(() => Serve(c)) { IsBackground = true }.Start();
                }
            }) { IsBackground = true, Name = quote ? "stand-in quote" : "stand-in trade" }.Start();
            return l;
        }

        void Serve(Conn c)
        {
            try
            {
                var head = new byte[4];
                while (running && ReadFull(c.S, head))
                {
                    int len = head[0] << 24 | head[1] << 16 | head[2] << 8 | head[3];
                    if (len <= 0 || len > 1 << 20) break;
                    var body = new byte[len];
                    if (!ReadFull(c.S, body)) break;
                    JObject req;
                    try { req = JObject.Parse(Encoding.UTF8.GetString(body)); } catch (JsonException) { continue; }
                    JObject h = req["header"] as JObject ?? new JObject();
                    var p = new P();
                    foreach (JProperty prop in (req["data"] as JObject)?.Properties() ?? Enumerable.Empty<JProperty>())
                        p[prop.Name] = prop.Value is JValue v ? Convert.ToString(v.Value, Inv) : prop.Value.ToString();
                    try { lock (sync) { if (c.Quote) OnQuote(c, h, p); else OnTrade(c, h, p); } }
                    catch (Exception e) { Console.Error.WriteLine("stand-in: " + e); }
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
            lock (sync) conns.Remove(c);
            c.Close();
        }

        static bool ReadFull(Socket s, byte[] buf)
        {
            for (int got = 0, n; got < buf.Length; got += n)
                if ((n = s.Receive(buf, got, buf.Length - got, SocketFlags.None)) <= 0) return false;
            return true;
        }

        /// <summary>A reply or push: header {cmd, code ("0" = ok), errorMsg ("成功" = ok), token, sessionId and attachement echoed, time}.</summary>
        static JObject Msg(int cmd, JToken data = null, JObject req = null, string code = "0", string errorMsg = "成功", string token = null)
        {
            var o = new JObject
            {
                ["header"] = new JObject
                {
                    ["cmd"] = cmd, ["code"] = code, ["errorMsg"] = errorMsg, ["token"] = token, ["sessionId"] = req?["sessionId"]?.DeepClone(),
                    ["time"] = NowMs().ToString(Inv), ["attachement"] = req?["attachement"]?.DeepClone()
                }
            };
            if (data != null) o["data"] = data;
            return o;
        }
        static JObject Msg(int cmd, JObject req, R r) { return Msg(cmd, r.Code == 0 ? r.Data : null, req, r.Code.ToString(Inv), r.Msg); }

        void Push(int userId, int cmd, JObject data)
        {
            foreach (Conn c in conns.Where(c => !c.Quote && c.UserId == userId)) c.Send(Msg(cmd, data));
        }

        void PushQuotes(Goods g)
        {
            foreach (Conn c in conns.Where(c => c.Quote))
            {
                var sent = new HashSet<string>();
                foreach (var s in c.Subs)
                    foreach (string q in Quotes(s.Item1, s.Item2, s.Item3, g))
                        if (sent.Add(q)) c.Send(Msg(19, new JObject { ["quote"] = q }));
            }
        }

        void OnQuote(Conn c, JObject h, P p)
        {
            int cmd = (int?)h["cmd"] ?? 0;
            if (cmd == 2) { c.Send(new JObject { ["header"] = new JObject { ["cmd"] = 2, ["code"] = "0" } }); return; }   // the quote "login": keep it short
            if (cmd == 9) { c.Send(Msg(9, KLine(p), h)); return; }
            if (cmd != 8) { c.Send(Msg(cmd, null, h, "1", "未知命令")); return; }
            int item = I(p, "goodsItemId") ?? -1;
            string no = S(p, "goodsNo"), contract = S(p, "contractNo");
            c.Subs.RemoveAll(s => s.Item1 == item && (item != -1 || string.Equals(s.Item2, no, StringComparison.OrdinalIgnoreCase) && s.Item3 == contract));
            if ((I(p, "type") ?? 1) == 1) c.Subs.Add(Tuple.Create(item, no, contract));
            List<string> quotes = Quotes(item, no, contract).ToList();
            if (quotes.Count == 0) c.Send(Msg(8, null, h, "1", "无此合约"));
            foreach (string q in quotes) c.Send(Msg(8, new JObject { ["quote"] = q }, h));
        }

        void OnTrade(Conn c, JObject h, P p)
        {
            int cmd = (int?)h["cmd"] ?? 0;
            string token = (string)h["token"];
            if (cmd == 1)
            {
                User who = ByLogin(S(p, "loginName"));
                if (who == null) { c.Send(Msg(1, null, h, "1002", "用户不存在")); return; }
                if (who.Pass != S(p, "passwd")) { c.Send(Msg(1, null, h, "1003", "用户名或密码错误")); return; }
                foreach (Conn old in conns.Where(x => x != c && !x.Quote && x.UserId == who.Id)) { old.Send(Msg(64)); old.UserId = 0; }   // logged in elsewhere
                if (who.Token != null) tokens.Remove(who.Token);
                who.Token = Guid.NewGuid().ToString("N");
                tokens[who.Token] = who;
                c.UserId = who.Id;
                c.Send(Msg(1, UserJson(who), h, token: who.Token));
                return;
            }
            User u = ByToken(token);
            if (cmd == 2) { c.Send(Msg(2, null, h)); if (token != null && u == null) c.Send(Msg(70)); return; }
            int replyCmd = cmd == 71 || cmd == 73 ? 72 : cmd == 75 ? 74 : cmd == 77 ? 76 : cmd;
            if (u == null) { c.Send(Msg(replyCmd, null, h, "1001", "token无效")); if (token != null) c.Send(Msg(70)); return; }
            c.UserId = u.Id;
            if (cmd == 11) { p["boardLogCount"] = S(p, "matchCount"); p["reservePrice"] = S(p, "price"); }
            switch (cmd)
            {
                case 3: c.Send(Msg(3, h, ChangePassword(u, p))); break;
                case 4: c.Send(Msg(4, Page(goods.Select(GoodsJson), p), h)); break;   // the client pages by 10
                case 5: c.Send(Msg(5, goodsItems.DeepClone(), h)); break;
                case 6: c.Send(Msg(6, new JArray(goods.Where(g => Is(p, "goodsItemId", g.ItemId)).Select(GoodsJson)), h)); break;
                case 7: c.Send(Msg(7, UserJson(u), h)); break;
                case 10: case 11: c.Send(Msg(cmd, h, PlaceOrder(u, p, cmd == 11))); break;
                case 12: c.Send(Msg(12, h, CancelOrder(u, p))); break;
                case 13: c.Send(Msg(13, TrustList(u, p), h)); break;
                case 14: c.Send(Msg(14, PosList(u, p), h)); break;
                case 15: c.Send(Msg(15, h, SetStops(u, p))); break;
                case 16:
                    if (h["attachement"] == null || h["attachement"].Type == JTokenType.Null) h["attachement"] = new JObject { ["isHistory"] = "" };   // the client dereferences it
                    c.Send(Msg(16, OverList(u, p), h)); break;
                case 17: c.Send(Msg(17, FillList(u, p), h)); break;
                case 18: { Goods g = GoodsOf(I(p, "goodsId") ?? 0); c.Send(Msg(18, new JArray(g == null ? Enumerable.Empty<JObject>() : Sessions(g)), h)); break; }
                case 71: c.Send(Msg(72, h, AddCondition(u, p))); break;
                case 73: c.Send(Msg(72, h, UpdateCondition(u, p, false))); break;
                case 75: c.Send(Msg(74, h, UpdateCondition(u, p, true))); break;
                case 77: c.Send(Msg(76, CondList(u, p), h)); break;
                default: c.Send(Msg(cmd, null, h, "1", "未知命令")); break;
            }
        }

        // ---- HTTP ----

        void Handle(HttpListenerContext ctx)
        {
            string body, type = "application/json; charset=utf-8";
            try
            {
                string raw = ctx.Request.RawUrl ?? "/";
                int q = raw.IndexOf('?');
                string path = "/" + string.Join("/", (q < 0 ? raw : raw.Substring(0, q)).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries));
                P p = Form(q < 0 ? "" : raw.Substring(q + 1));
                if (ctx.Request.HasEntityBody)
                    using (var r = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                        foreach (var kv in Form(r.ReadToEnd())) p[kv.Key] = kv.Value;
                lock (sync) body = Route(path, p, ref type);
            }
            catch (Exception e) { body = Resp(new R { Code = 500, Msg = e.Message }); }
            try
            {
                byte[] b = Encoding.UTF8.GetBytes(body ?? "");
                ctx.Response.StatusCode = body == null ? 404 : 200;
                ctx.Response.ContentType = type;
                ctx.Response.ContentLength64 = b.Length;
                ctx.Response.OutputStream.Write(b, 0, b.Length);
                ctx.Response.Close();
            }
            catch { }
        }

        /// <summary>Form or query text, leniently: split on &amp; and the first =, '+' and %xx decoded where present (the client does not encode its GET queries).</summary>
        static P Form(string s)
        {
            var p = new P();
            foreach (string pair in s.Split('&'))
            {
                if (pair == "") continue;
                int eq = pair.IndexOf('=');
                Func<string, string> dec = x => { x = x.Replace('+', ' '); try { return Uri.UnescapeDataString(x); } catch { return x; } };
                p[dec(eq < 0 ? pair : pair.Substring(0, eq))] = eq < 0 ? "" : dec(pair.Substring(eq + 1));
            }
            return p;
        }

        /// <summary>{"Code","ErrorMsg","Data"}; the data's names in PascalCase like the client's DTOs (GoodsDto, in camelCase there, keeps camelCase).</summary>
        static string Resp(R r, bool pascal = true)
        {
            return new JObject { ["Code"] = r.Code, ["ErrorMsg"] = r.Code == 0 ? null : r.Msg, ["Data"] = r.Code != 0 ? null : pascal ? Pascal(r.Data) : r.Data }.ToString(Formatting.None);
        }
        static JToken Pascal(JToken t)
        {
            if (t is JArray a) return new JArray(a.Select(Pascal));
            if (!(t is JObject o)) return t;
            return new JObject(o.Properties().Select(p => new JProperty(char.ToUpperInvariant(p.Name[0]) + p.Name.Substring(1), Pascal(p.Value))));
        }

        string Route(string path, P p, ref string type)
        {
            Func<int, string> address = port => new JObject { ["code"] = 0, ["data"] = new JObject { ["ip"] = "127.0.0.1", ["port"] = port } }.ToString(Formatting.None);
            User u = ByToken(S(p, "userToken"));
            switch (path.ToLowerInvariant())
            {
                case "/quoteaddress": return address(QuotePort);
                case "/tradeaddress": return address(TradePort);
                case "/up/version.txt": type = "text/plain; charset=utf-8"; return "ProductVersion = " + productVersion + "\r\n";
                case "/pclog/add.htm": return Resp(Ok());
                case "/notice/getnoticebyuserid.in":   // not wrapped in Resp: {data:[Notice]}
                    {
                        long now = NowMs();
                        var list = u == null ? new JArray() : new JArray(notices.Select(n => new JObject
                        {
                            ["NoticeId"] = n["noticeId"], ["OrganizationId"] = n["organizationId"], ["NoticeTitle"] = n["noticeTitle"], ["NotiiceContent"] = n["content"],
                            ["AvaliableStartTime"] = now - 86400000L, ["AvaliableEndTime"] = now + 30 * 86400000L, ["IsRead"] = false, ["isDelete"] = 0
                        }));
                        return new JObject { ["code"] = u == null ? 1001 : 0, ["data"] = Page(list.Cast<JObject>(), p) }.ToString(Formatting.None);
                    }
            }
            // shared data and K-lines: the token is not checked
            string key = path.Substring(path.IndexOf('/', 1) < 0 ? 0 : path.LastIndexOf('/', path.LastIndexOf('/') - 1));
            switch (key.ToLowerInvariant())
            {
                case "/goodsitem/getgoodsitemlistforapp.htm": return Resp(Ok(goodsItems.DeepClone()));
                case "/goods/getgoodslistforapp.htm": return Resp(Ok(Page(goods.Select(GoodsJson), p)), false);
                case "/tradetime/gettradetime.in": return Resp(Ok(Page(goods.SelectMany(Sessions), p)));
                case "/exchangerate/getexchangerateforapp.in": return Resp(Ok(rates.DeepClone()));
                case "/goodsorganization/getgoodsorganizationextforapp.in":
                    return Resp(Ok(Page(goods.Select(g => new JObject { ["goodsId"] = g.Id, ["goodsCode"] = g.Code, ["goodsItemIdStr"] = g.ItemId.ToString(Inv), ["minimumDeposit"] = g.Deposit }), p)));
                case "/kline/getkpckline.htm": return ByCode(S(p, "goodsNo")) == null ? Resp(Err("无此合约")) : Resp(Ok(KLine(p)));
            }
            Func<R> call;
            switch (key.ToLowerInvariant())
            {
                case "/trustorder/getmytrustorder.in": call = () => Ok(TrustList(u, p)); break;
                case "/trustorder/addtrustorder.in": call = () => PlaceOrder(u, p, false); break;
                case "/trustorder/addtrustorderforclose.in": call = () => PlaceOrder(u, p, true); break;
                case "/trustorder/updatetrustorderforcancel.in": call = () => CancelOrder(u, p); break;
                case "/orderoverrecord/getorderoverrecordbyuserid.in": call = () => Ok(OverList(u, p)); break;
                case "/tradeorder/gettradeorderforapp.in": call = () => Ok(FillList(u, p)); break;
                case "/tradeorder/getmytradeorderformerge.in": call = () => Ok(PosList(u, p)); break;
                case "/tradeorder/updatetradeorderformerge.in": call = () => SetStops(u, p); break;
                case "/conditionorder/getmyconditionorder.in": call = () => Ok(CondList(u, p)); break;
                case "/conditionorder/addconditionorder.in": call = () => AddCondition(u, p); break;
                case "/conditionorder/updateconditionorderforcancel.in": call = () => UpdateCondition(u, p, true); break;
                case "/conditionorder/updateconditionorder.in": call = () => UpdateCondition(u, p, false); break;
                case "/user/getusermoney.in": call = () => Ok(UserJson(u)); break;
                case "/user/getuserbymyself.in": call = () => Ok(UserJson(u)); break;
                case "/user/updatepassword.in": call = () => ChangePassword(u, p); break;
                default: type = "text/plain"; return null;
            }
            return Resp(u == null ? Err("token无效", 1001) : call());
        }
    }
}
