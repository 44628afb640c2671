// Stand-in for the trading back end, for tests and local runs: the in-memory state (goods, prices, K-line bars, users,
// trust orders, positions, trade records, condition orders) and the trading rules, plus the public API and test hooks.
// The wire (trade/quote sockets, HTTP) is in Wire.cs; every reply is built here from the state and the request.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using P = System.Collections.Generic.Dictionary<string, string>;

namespace StandIn
{
    public partial class TradingServer : IDisposable
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        readonly object sync = new object();
        readonly List<Goods> goods = new List<Goods>();
        readonly List<User> users = new List<User>();
        readonly Dictionary<string, User> tokens = new Dictionary<string, User>();
        readonly List<Trust> trusts = new List<Trust>();
        readonly List<Pos> positions = new List<Pos>();
        readonly List<Cond> conds = new List<Cond>();
        readonly List<JObject> fills = new List<JObject>(), overs = new List<JObject>();
        readonly JArray goodsItems, rates, notices;
        readonly string productVersion;
        int nextId = 1000;

        class Goods
        {
            public int Id, ItemId, MoneyId, Digits; public string Name, Code, Exchange, Main; public string[] Contracts;
            public double Tick, Unit, Deposit, Price, Open, High, Low, PreClose; public long Volume, LastVol, Updated;
            public JArray Sessions; public List<Bar> Bars = new List<Bar>();
        }
        class Bar { public long Ms, Vol; public double O, H, L, C; }
        class User { public int Id, Days; public string Login, Pass, Name, IdCard, Token; public double Money, Realized; }
        class Trust { public int Id, UserId, GoodsId, UpDown, Count, IsOver, IsAction, CloseDir; public string Contract; public double? Price; public double MatchPrice; public long Created; }
        class Pos { public int Id, UserId, GoodsId, UpDown, Count, TrustId; public string Contract; public double Price, StopLoss, StopProfit; public long Created; }
        class Cond { public int Id, UserId, GoodsId, UpDown, Count, IsAction, Symbol, IsOver, IsAvaliable, TrustId; public string Contract; public double Specified; public double? Reserve; public long Created, Updated; }
        class R { public int Code; public string Msg = "成功"; public JToken Data; }

        /// <summary>Goods, prices and users from the data file (default: goods.json beside the assembly, else the embedded copy).</summary>
        public TradingServer(string dataFile = null)
        {
            JObject data = JObject.Parse(ReadData(dataFile));
            goodsItems = (JArray)data["goodsItems"]; rates = (JArray)data["exchangeRates"]; notices = (JArray)data["notices"] ?? new JArray();
            productVersion = (string)data["productVersion"];
            long now = NowMs();
            foreach (JObject j in data["goods"])
            {
                var g = new Goods
                {
                    Id = (int)j["goodsId"], ItemId = (int)j["goodsItemId"], MoneyId = (int)j["monetaryUnitId"], Digits = (int)j["digits"],
                    Name = (string)j["goodsName"], Code = (string)j["goodsCode"], Exchange = (string)j["exchangeCode"],
                    Main = (string)j["currentDominantContract"], Contracts = j["contractList"].ToObject<string[]>(),
                    Tick = (double)j["unitMinimum"], Unit = (double)j["unitValue"], Deposit = (double)j["minimumDeposit"],
                    Price = (double)j["price"], Sessions = (JArray)j["sessions"], Updated = now
                };
                int.Parse(g.Main, Inv);   // the client int.Parses it: fail here, not there
                if (g.Sessions.Count < 3) throw new InvalidDataException(g.Code + ": the client needs at least 3 trading sessions");
                int n = (int?)j["seedBars"] ?? 120;
                long minute = now / 60000 * 60000;
                double prev = g.Price;
                for (int i = 0; i < n; i++)   // a smooth deterministic history ending at the starting price
                {
                    double c = Rnd(g, g.Price * (1 + 0.003 * Math.Sin((i - n + 1) / 7.0)));
                    g.Bars.Add(new Bar { Ms = minute - (n - 1 - i) * 60000L, O = prev, C = c, H = Math.Max(prev, c) + g.Tick, L = Math.Min(prev, c) - g.Tick, Vol = 5 + i % 7 });
                    prev = c;
                }
                g.Open = g.Bars.Count > 0 ? g.Bars[0].O : g.Price; g.PreClose = (double?)j["preClose"] ?? g.Open;
                g.High = g.Bars.Select(b => b.H).DefaultIfEmpty(g.Price).Max(); g.Low = g.Bars.Select(b => b.L).DefaultIfEmpty(g.Price).Min();
                g.Volume = g.Bars.Sum(b => b.Vol);
                goods.Add(g);
            }
            foreach (JObject j in data["users"])
                users.Add(new User { Id = (int)j["userId"], Login = (string)j["loginName"], Pass = (string)j["passwd"], Name = (string)j["realName"], IdCard = (string)j["idCard"], Money = (double)j["money"] });
        }

        static string ReadData(string file)
        {
            if (file != null) return File.ReadAllText(file);
            foreach (string dir in new[] { Path.GetDirectoryName(typeof(TradingServer).Assembly.Location), AppDomain.CurrentDomain.BaseDirectory })
            {
                string path = Path.Combine(dir ?? "", "goods.json");
                if (File.Exists(path)) return File.ReadAllText(path);
            }
            using (var s = typeof(TradingServer).Assembly.GetManifestResourceStream("StandIn.goods.json"))
            using (var r = new StreamReader(s)) return r.ReadToEnd();
        }

        // ---- test hooks and read access ----

        /// <summary>Moves the quote, fills the pending limit orders it reaches, fires stop-profit/stop-loss and condition orders, pushes QuotePush.</summary>
        public void SetPrice(string goodsCode, double lastPrice)
        {
            if (lastPrice <= 0) throw new ArgumentOutOfRangeException(nameof(lastPrice));
            lock (sync)
            {
                Goods g = ByCode(goodsCode) ?? throw new ArgumentException("unknown goods " + goodsCode);
                long now = NowMs(), minute = now / 60000 * 60000;
                g.Price = lastPrice; g.Updated = now; g.High = Math.Max(g.High, lastPrice); g.Low = Math.Min(g.Low, lastPrice);
                g.LastVol = 1; g.Volume++;
                Bar last = g.Bars.LastOrDefault();
                if (last != null && last.Ms == minute) { last.C = lastPrice; last.H = Math.Max(last.H, lastPrice); last.L = Math.Min(last.L, lastPrice); last.Vol++; }
                else g.Bars.Add(new Bar { Ms = minute, O = lastPrice, H = lastPrice, L = lastPrice, C = lastPrice, Vol = 1 });

                foreach (Trust t in trusts.Where(t => t.GoodsId == g.Id && t.IsOver == 0 && t.Price.HasValue).ToList())
                    if (t.UpDown == 0 ? lastPrice <= t.Price.Value : lastPrice >= t.Price.Value)
                    {
                        if (t.IsAction == 1 && FindPos(t.UserId, g.Id, t.Contract, t.CloseDir) == null) { t.IsOver = 7; Push(t.UserId, 20, TradeJson(t, 1)); }
                        else Fill(t, t.Price.Value, "平仓");
                    }
                foreach (Pos p in positions.Where(p => p.GoodsId == g.Id).ToList())
                {
                    int s = p.UpDown == 0 ? 1 : -1;
                    string why = p.StopProfit > 0 && s * (lastPrice - p.StopProfit) >= 0 ? "止盈" : p.StopLoss > 0 && s * (lastPrice - p.StopLoss) <= 0 ? "止损" : null;
                    if (why == null) continue;
                    foreach (Trust pending in trusts.Where(t => t.IsOver == 0 && t.IsAction == 1 && t.UserId == p.UserId && t.GoodsId == g.Id && t.Contract == p.Contract && t.CloseDir == p.UpDown)) pending.IsOver = 7;
                    var close = new Trust { Id = ++nextId, UserId = p.UserId, GoodsId = g.Id, Contract = p.Contract, UpDown = 1 - p.UpDown, CloseDir = p.UpDown, Count = p.Count, IsAction = 1, Created = now };
                    trusts.Add(close);
                    Fill(close, lastPrice, why);
                }
                foreach (Cond c in conds.Where(c => c.GoodsId == g.Id && c.IsOver == 0 && c.IsAvaliable == 0).ToList())
                    if (c.Symbol == 0 ? lastPrice <= c.Specified : lastPrice >= c.Specified)
                    {
                        var p = new P { ["goodsId"] = c.GoodsId.ToString(Inv), ["contract"] = c.Contract, ["upDown"] = c.UpDown.ToString(Inv), ["boardLogCount"] = c.Count.ToString(Inv) };
                        if (c.Reserve.HasValue) p["reservePrice"] = c.Reserve.Value.ToString("R", Inv);
                        R r = PlaceOrder(UserOf(c.UserId), p, c.IsAction == 1);
                        c.IsOver = r.Code == 0 ? 1 : 4; c.Updated = now; c.TrustId = r.Code == 0 ? int.Parse((string)r.Data, Inv) : 0;
                        if (r.Code != 0) Push(c.UserId, 20, new JObject { ["type"] = 1, ["trustOrderId"] = 0, ["goodsId"] = g.Id, ["goodsCode"] = g.Code, ["goodsName"] = g.Name, ["userId"] = c.UserId, ["upDown"] = c.UpDown, ["boardLogCount"] = c.Count, ["reservePrice"] = c.Reserve, ["isOver"] = 4, ["isAction"] = c.IsAction, ["isAvaliable"] = 0, ["createTime"] = now.ToString(Inv), ["currentDominantContracte"] = int.Parse(c.Contract, Inv) });
                    }
                PushQuotes(g);
            }
        }

        /// <summary>The paying state (UserDto.Days): 0 unless a test sets it.</summary>
        public void SetUserDays(string loginName, int days)
        {
            lock (sync)
            {
                User u = ByLogin(loginName) ?? throw new ArgumentException("unknown user " + loginName);
                u.Days = days;
                // the pay-index push (cmd 82): a Resp<UserDto> as the client's UserDispatcher reads it
                var msg = new JObject { ["header"] = new JObject { ["cmd"] = 82 }, ["Code"] = 0, ["Data"] = new JObject { ["UserId"] = u.Id, ["LoginName"] = u.Login, ["Days"] = days } };
                foreach (Conn c in conns.Where(c => !c.Quote && c.UserId == u.Id)) c.Send(msg);
            }
        }

        public double LastPrice(string goodsCode) { lock (sync) return ByCode(goodsCode).Price; }
        /// <summary>The user as getUserByMyself.in returns it, plus passwd and token (the current login token, null before a login).</summary>
        public JObject UserInfo(string loginName) { lock (sync) { User u = ByLogin(loginName); JObject j = UserJson(u); j["passwd"] = u.Pass; j["token"] = u.Token; return j; } }
        public JArray TrustOrders(string loginName) { lock (sync) return new JArray(trusts.Where(t => t.UserId == ByLogin(loginName).Id).Select(TrustJson)); }

        // ---- lookups and helpers ----

        static long NowMs() { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); }
        static double Rnd(Goods g, double v) { return Math.Round(Math.Round(v / g.Tick) * g.Tick, g.Digits); }
        static double M2(double v) { return Math.Round(v, 2); }
        Goods GoodsOf(int id) { return goods.FirstOrDefault(g => g.Id == id); }
        User UserOf(int id) { return users.FirstOrDefault(u => u.Id == id); }
        Goods ByCode(string code) { return goods.FirstOrDefault(g => string.Equals(g.Code, code, StringComparison.OrdinalIgnoreCase)); }
        User ByLogin(string login) { return users.FirstOrDefault(u => string.Equals(u.Login, login, StringComparison.OrdinalIgnoreCase)); }
        User ByToken(string token) { User u; return token != null && tokens.TryGetValue(token, out u) ? u : null; }
        Pos FindPos(int userId, int goodsId, string contract, int upDown) { return positions.FirstOrDefault(p => p.UserId == userId && p.GoodsId == goodsId && p.Contract == contract && p.UpDown == upDown); }
        static string Contract(Goods g, string c) { return string.IsNullOrEmpty(c) || c == "0" ? g.Main : c == g.Main || g.Contracts.Contains(c) ? c : null; }
        double Rate(int moneyId) { return (double?)rates.FirstOrDefault(r => (int)r["moneyResourceId"] == moneyId)?["exchangeRate"] ?? 1; }
        // a move valued as the client values it (price difference * volume * unitValue / unitMinimum, BLLPosition.UpdateQuote),
        // then converted from the goods' currency to USD as DealView totals it
        double Pnl(Goods g, int upDown, double open, double close, int n) { return (close - open) * (upDown == 0 ? 1 : -1) * g.Unit / g.Tick * n * Rate(g.MoneyId) / Rate(2); }

        static string S(P p, string k) { string v; return p.TryGetValue(k, out v) && v != "" ? v : null; }
        static int? I(P p, string k) { int v; return int.TryParse(S(p, k), NumberStyles.Integer, Inv, out v) ? v : (int?)null; }
        static double? D(P p, string k) { double v; return double.TryParse(S(p, k)?.Replace(',', '.'), NumberStyles.Float, Inv, out v) ? v : (double?)null; }
        static R Ok(JToken data = null) { return new R { Data = data ?? "成功" }; }
        static R Err(string msg, int code = 1) { return new R { Code = code, Msg = msg }; }
        static JArray Page(IEnumerable<JObject> list, P p) { int from = I(p, "limitStart") ?? 0, n = I(p, "count") ?? 0; list = list.Skip(Math.Max(0, from)); return new JArray(n > 0 ? list.Take(n) : list); }
        static bool InTime(long ms, P p)
        {
            DateTime t = DateTimeOffset.FromUnixTimeMilliseconds(ms).LocalDateTime, x;
            string[] fmts = { "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd" };
            if (DateTime.TryParseExact(S(p, "startTime") ?? "", fmts, Inv, DateTimeStyles.None, out x) && t < x) return false;
            return !(DateTime.TryParseExact(S(p, "endTime") ?? "", fmts, Inv, DateTimeStyles.None, out x) && t > x);
        }
        static bool Is(P p, string k, int v) { return I(p, k) == null || I(p, k) == v; }

        // ---- JSON shapes (camelCase; the client reads HTTP replies case-insensitively) ----

        JObject UserJson(User u)
        {
            double freeze = 0, orderFreeze = 0, flt = 0;
            foreach (Pos p in positions.Where(p => p.UserId == u.Id)) { Goods g = GoodsOf(p.GoodsId); freeze += p.Count * g.Deposit; flt += Pnl(g, p.UpDown, p.Price, g.Price, p.Count); }
            foreach (Trust t in trusts.Where(t => t.UserId == u.Id && t.IsOver == 0 && t.IsAction == 0)) orderFreeze += t.Count * GoodsOf(t.GoodsId).Deposit;
            double balance = u.Money + u.Realized, usable = balance - freeze - orderFreeze;
            return new JObject
            {
                ["userId"] = u.Id, ["realName"] = u.Name, ["loginName"] = u.Login, ["idCard"] = u.IdCard, ["cordon"] = 0.0, ["rechargeMoney"] = u.Money,
                ["drawMoney"] = 0.0, ["profitLoss"] = M2(u.Realized), ["serviceCharge"] = 0.0, ["afterMoney"] = M2(balance + flt), ["freezeMoney"] = M2(freeze),
                ["orderFreezeMoney"] = M2(orderFreeze), ["usableMoney"] = M2(usable), ["floatMoney"] = M2(flt),
                ["safeLevel"] = freeze - flt > 0 ? Math.Round((usable + freeze) / (freeze - flt), 4) : 0.0, ["days"] = u.Days
            };
        }
        JObject GoodsJson(Goods g)
        {
            return new JObject
            {
                ["goodsId"] = g.Id, ["monetaryUnitId"] = g.MoneyId, ["goodsItemId"] = g.ItemId, ["goodsName"] = g.Name, ["goodsCode"] = g.Code,
                ["currentDominantContract"] = g.Main, ["nextDominantContract"] = g.Main, ["goodsOrder"] = g.Id, ["exchangeCode"] = g.Exchange,
                ["tradeType"] = 0, ["pauseCloseOut"] = 0, ["unitMinimum"] = g.Tick, ["unitValue"] = g.Unit, ["contractList"] = new JArray(g.Contracts)
            };
        }
        IEnumerable<JObject> Sessions(Goods g)
        {
            // the client adds these ms to its local 1970-01-01 and keeps the time of day
            double off = TimeZoneInfo.Local.GetUtcOffset(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
            Func<JToken, string> ms = t => (((long)(TimeSpan.ParseExact((string)t, "hh\\:mm", Inv).TotalMilliseconds - off) % 86400000 + 86400000) % 86400000).ToString(Inv);
            return g.Sessions.Select((s, i) => new JObject { ["tradeTimeId"] = g.Id * 10 + i + 1, ["goodsId"] = g.Id, ["tradeSessionName"] = (i + 1).ToString(Inv), ["openingTime"] = ms(s[0]), ["closingTime"] = ms(s[1]) });
        }
        JObject TrustJson(Trust t)
        {
            Goods g = GoodsOf(t.GoodsId);
            return new JObject
            {
                ["trustOrderId"] = t.Id, ["goodsId"] = g.Id, ["goodsName"] = g.Name, ["goodsCode"] = g.Code, ["currentDominantContract"] = t.Contract, ["userId"] = t.UserId,
                ["upDown"] = t.UpDown, ["boardLogCount"] = t.Count, ["reservePrice"] = t.Price?.ToString("R", Inv), ["isOver"] = t.IsOver, ["isAvaliable"] = 0,
                ["isAction"] = t.IsAction, ["matchPrice"] = t.MatchPrice, ["createTime"] = t.Created
            };
        }
        JObject TradeJson(Trust t, int type)
        {
            Goods g = GoodsOf(t.GoodsId);
            return new JObject
            {
                ["type"] = type, ["trustOrderId"] = t.Id, ["goodsId"] = g.Id, ["goodsCode"] = g.Code, ["goodsName"] = g.Name, ["userId"] = t.UserId, ["upDown"] = t.UpDown,
                ["boardLogCount"] = t.Count, ["reservePrice"] = t.Price ?? (t.IsOver == 2 ? t.MatchPrice : (double?)null), ["isOver"] = t.IsOver, ["isAction"] = t.IsAction,
                ["isAvaliable"] = 0, ["createTime"] = t.Created.ToString(Inv), ["currentDominantContracte"] = int.Parse(t.Contract, Inv)
            };
        }
        JObject PosJson(Pos p)
        {
            Goods g = GoodsOf(p.GoodsId);
            return new JObject
            {
                ["tradeOrderId"] = p.Id, ["goodsId"] = g.Id, ["goodsName"] = g.Name, ["goodsCode"] = g.Code, ["currentDominantContract"] = p.Contract, ["upDown"] = p.UpDown,
                ["matchPrice"] = Math.Round(p.Price, g.Digits + 2), ["matchCount"] = p.Count, ["minimumDeposit"] = g.Deposit,
                ["stopLoss"] = p.StopLoss.ToString("R", Inv), ["stopProfit"] = p.StopProfit.ToString("R", Inv), ["createTime"] = p.Created
            };
        }
        JObject CondJson(Cond c)
        {
            Goods g = GoodsOf(c.GoodsId);
            return new JObject
            {
                ["conditionOrderId"] = c.Id, ["goodsId"] = g.Id, ["goodsName"] = g.Name, ["goodsCode"] = g.Code, ["currentDominantContract"] = c.Contract, ["upDown"] = c.UpDown,
                ["boardLogCount"] = c.Count, ["reservePrice"] = c.Reserve ?? 0, ["isOver"] = c.IsOver, ["isAvaliable"] = c.IsAvaliable, ["isAction"] = c.IsAction,
                ["symbol"] = c.Symbol, ["specifiedNum"] = c.Specified, ["trustOrderId"] = c.TrustId, ["createTime"] = (int)(c.Created / 1000), ["updateTime"] = (int)(c.Updated / 1000)
            };
        }

        // ---- trading rules (called under the lock, from HTTP and the trade socket alike) ----

        /// <summary>Open (addTrustOrder/AddOrderBill) or close (addTrustOrderForClose/NewMatchOrder). No reservePrice = market: fills at once at the last price.
        /// A close order's upDown is the trading direction (opposite to the position); if there is no such position, the position of direction upDown is closed.</summary>
        R PlaceOrder(User u, P p, bool close)
        {
            Goods g = GoodsOf(I(p, "goodsId") ?? 0);
            if (g == null) return Err("商品不存在");
            string contract = Contract(g, S(p, "contract"));
            int upDown = I(p, "upDown") ?? -1, count = I(p, "boardLogCount") ?? 0;
            double? price = D(p, "reservePrice");
            if (price <= 0) price = null;
            if (contract == null) return Err("合约不存在");
            if (count <= 0 || (upDown != 0 && upDown != 1)) return Err("参数错误");
            int dir = 1 - upDown;
            if (!close && (double)UserJson(u)["usableMoney"] < count * g.Deposit) return Err("可用资金不足");
            if (close)
            {
                Func<int, int> free = d => (FindPos(u.Id, g.Id, contract, d)?.Count ?? 0) - trusts.Where(t => t.IsOver == 0 && t.IsAction == 1 && t.UserId == u.Id && t.GoodsId == g.Id && t.Contract == contract && t.CloseDir == d).Sum(t => t.Count);
                if (FindPos(u.Id, g.Id, contract, dir) == null) dir = upDown;
                if (free(dir) < count) return Err("可平仓数量不足");
            }
            var tr = new Trust { Id = ++nextId, UserId = u.Id, GoodsId = g.Id, Contract = contract, UpDown = upDown, CloseDir = dir, Count = count, IsAction = close ? 1 : 0, Price = price, Created = NowMs() };
            trusts.Add(tr);
            if (price == null) Fill(tr, g.Price, "平仓");
            else Push(u.Id, 20, TradeJson(tr, 1));   // order confirmation
            return Ok(tr.Id.ToString(Inv));
        }

        void Fill(Trust t, double price, string reason)
        {
            Goods g = GoodsOf(t.GoodsId);
            long now = NowMs();
            t.IsOver = 2; t.MatchPrice = price;
            int fillId = ++nextId;
            fills.Add(new JObject
            {
                ["orderId"] = fillId.ToString(Inv), ["trustOrderId"] = t.Id, ["userId"] = t.UserId, ["goodsCode"] = g.Code, ["goodsName"] = g.Name, ["currentDominantContract"] = t.Contract,
                ["upDown"] = t.UpDown, ["matchPrice"] = price, ["totalCount"] = t.Count, ["isAction"] = t.IsAction, ["createTime"] = now.ToString(Inv)
            });
            g.Volume += t.Count; g.LastVol = t.Count;
            if (g.Bars.Count > 0) g.Bars[g.Bars.Count - 1].Vol += t.Count;
            if (t.IsAction == 0)
            {
                Pos p = FindPos(t.UserId, g.Id, t.Contract, t.UpDown);
                if (p == null) positions.Add(p = new Pos { Id = fillId, UserId = t.UserId, GoodsId = g.Id, Contract = t.Contract, UpDown = t.UpDown, TrustId = t.Id, Created = now });
                p.Price = (p.Price * p.Count + price * t.Count) / (p.Count + t.Count); p.Count += t.Count;
            }
            else
            {
                Pos p = FindPos(t.UserId, g.Id, t.Contract, t.CloseDir);
                int n = Math.Min(t.Count, p.Count);
                double pl = M2(Pnl(g, p.UpDown, p.Price, price, n));
                UserOf(t.UserId).Realized += pl;
                overs.Add(new JObject
                {
                    ["tradeOrderId"] = p.Id, ["closeTradeOrderId"] = fillId, ["trustOrderId"] = t.Id, ["closeTrustOrderId"] = t.Id, ["openTrustOrderId"] = p.TrustId, ["userId"] = t.UserId,
                    ["goodsName"] = g.Name, ["goodsCode"] = g.Code, ["currentDominantContract"] = p.Contract, ["upDown"] = p.UpDown, ["matchPrice"] = Math.Round(p.Price, g.Digits + 2),
                    ["matchCount"] = n, ["overPrice"] = price, ["profitLoss"] = pl, ["startTime"] = p.Created.ToString(Inv), ["endTime"] = now.ToString(Inv), ["reason"] = reason
                });
                if ((p.Count -= n) <= 0) positions.Remove(p);
            }
            Push(t.UserId, 20, TradeJson(t, 1));
            Push(t.UserId, 21, TradeJson(t, 2));
        }

        R CancelOrder(User u, P p)
        {
            Trust t = trusts.FirstOrDefault(x => x.Id == (I(p, "trustOrderId") ?? 0) && x.UserId == u.Id);
            if (t == null || t.IsOver != 0) return Err("委托单不存在或已不可撤");
            t.IsOver = 6;
            Push(u.Id, 20, TradeJson(t, 1));
            return Ok();
        }

        R SetStops(User u, P p)
        {
            Goods g = GoodsOf(I(p, "goodsId") ?? 0);
            Pos pos = g == null ? null : FindPos(u.Id, g.Id, Contract(g, S(p, "contract")), I(p, "upDown") ?? -1);
            if (pos == null) return Err("持仓不存在");
            pos.StopLoss = Math.Max(0, D(p, "stopLoss") ?? 0); pos.StopProfit = Math.Max(0, D(p, "stopProfit") ?? 0);
            return Ok();
        }

        R ChangePassword(User u, P p)
        {
            if (S(p, "oldPasswd") != u.Pass) return Err("原密码错误");
            if (S(p, "newPasswd") == null) return Err("新密码不能为空");
            u.Pass = S(p, "newPasswd");
            return Ok();
        }

        R AddCondition(User u, P p)
        {
            Goods g = GoodsOf(I(p, "goodsId") ?? 0);
            if (g == null) return Err("商品不存在");
            var c = new Cond { Id = ++nextId, UserId = u.Id, GoodsId = g.Id, Contract = Contract(g, S(p, "contract")), UpDown = I(p, "upDown") ?? -1, Count = I(p, "boardLogCount") ?? 0,
                IsAction = I(p, "isAction") ?? 0, Symbol = I(p, "symbol") ?? -1, Specified = D(p, "specifiedNum") ?? 0, Reserve = D(p, "reservePrice"), Created = NowMs() };
            c.Updated = c.Created;
            if (c.Contract == null) return Err("合约不存在");
            if (c.Count <= 0 || c.UpDown < 0 || c.UpDown > 1 || c.Symbol < 0 || c.Symbol > 1 || c.Specified <= 0) return Err("参数错误");
            conds.Add(c);
            return Ok(c.Id.ToString(Inv));
        }

        R UpdateCondition(User u, P p, bool cancel)
        {
            Cond c = conds.FirstOrDefault(x => x.Id == (I(p, "conditionOrderId") ?? 0) && x.UserId == u.Id);
            if (c == null || c.IsOver != 0 || c.IsAvaliable != 0) return Err("条件单不存在或已失效");
            if (cancel) c.IsAvaliable = 1;
            else
            {
                c.Count = I(p, "boardLogCount") ?? c.Count; c.Symbol = I(p, "symbol") ?? c.Symbol; c.Specified = D(p, "specifiedNum") ?? c.Specified;
                if (c.Count <= 0) return Err("参数错误");
            }
            c.Updated = NowMs();
            return Ok();
        }

        JArray TrustList(User u, P p) { return Page(trusts.Where(t => t.UserId == u.Id && t.IsOver == 0 && Is(p, "isAvaliable", 0) && Is(p, "isOver", t.IsOver) && InTime(t.Created, p)).OrderByDescending(t => t.Id).Select(TrustJson), p); }
        JArray PosList(User u, P p) { return Page(positions.Where(x => x.UserId == u.Id).Select(PosJson), p); }
        JArray OverList(User u, P p) { return Page(overs.Where(o => (int)o["userId"] == u.Id && InTime(long.Parse((string)o["endTime"], Inv), p)).Reverse(), p); }
        JArray FillList(User u, P p) { return Page(fills.Where(f => (int)f["userId"] == u.Id && InTime(long.Parse((string)f["createTime"], Inv), p)).Reverse(), p); }
        JArray CondList(User u, P p)
        {
            return Page(conds.Where(c => c.UserId == u.Id && Is(p, "isAction", c.IsAction) && Is(p, "isAvaliable", c.IsAvaliable) && Is(p, "isOver", c.IsOver) && (c.IsOver == 0 && c.IsAvaliable == 0 || InTime(c.Created, p)))
                .OrderByDescending(c => c.Id).Select(CondJson), p);
        }

        /// <summary>K-lines from the bars: type = minutes per bar (24 = one day); kline = "epochMs,high,low,close,totalVol,open,prevVol,avg".</summary>
        JObject KLine(P p)
        {
            Goods g = ByCode(S(p, "goodsNo"));
            int type = I(p, "type") ?? 1, per = type == 24 ? 1440 : Math.Max(1, type);
            var bars = new List<Bar>();
            foreach (Bar b in g?.Bars ?? new List<Bar>())
            {
                long key = b.Ms / (per * 60000L) * per * 60000L;
                Bar a = bars.LastOrDefault();
                if (a != null && a.Ms == key) { a.H = Math.Max(a.H, b.H); a.L = Math.Min(a.L, b.L); a.C = b.C; a.Vol += b.Vol; }
                else bars.Add(new Bar { Ms = key, O = b.O, H = b.H, L = b.L, C = b.C, Vol = b.Vol });
            }
            int from = I(p, "index") ?? Math.Max(0, bars.Count - 1000), n = I(p, "count") ?? 0;
            from = Math.Max(0, Math.Min(from, bars.Count - 1));
            var list = new JArray();
            long total = 0; double sum = 0;
            for (int i = 0; i < bars.Count; i++)
            {
                Bar b = bars[i];
                long prev = total; total += b.Vol; sum += b.C * b.Vol;
                if (i < from || (n > 0 && list.Count >= n) || list.Count >= 1000) continue;
                Func<double, string> f = v => v.ToString("F" + g.Digits, Inv);
                list.Add(new JObject { ["kline"] = string.Join(",", b.Ms.ToString(Inv), f(b.H), f(b.L), f(b.C), total.ToString(Inv), f(b.O), prev.ToString(Inv), f(total > 0 ? sum / total : b.C)) });
            }
            return new JObject { ["contractNo"] = S(p, "contractNo"), ["goodsNo"] = S(p, "goodsNo"), ["index"] = from, ["type"] = type, ["todayTotal"] = bars.Count, ["kdList"] = list };
        }

        /// <summary>The quote CSV of one contract (core.md §3.6, 64 fields).</summary>
        string Csv(Goods g, string contract)
        {
            var f = new string[64];
            Func<double, string> pr = v => Rnd(g, v).ToString("F" + g.Digits, Inv);
            for (int i = 0; i < 10; i++)
            {
                f[3 + i] = f[37 + i] = (10 + i).ToString(Inv);
                f[13 + i] = pr(g.Price - (i + 1) * g.Tick); f[47 + i] = pr(g.Price + (i + 1) * g.Tick);
            }
            long vol = g.Bars.Sum(b => b.Vol);
            double avg = vol > 0 ? g.Bars.Sum(b => b.C * b.Vol) / vol : g.Price;
            f[0] = contract; f[1] = g.Name; f[2] = g.Code; f[23] = pr(g.Price); f[24] = g.Updated.ToString(Inv); f[25] = pr(g.Price); f[26] = g.LastVol.ToString(Inv);
            f[27] = g.Digits.ToString(Inv); f[28] = contract; f[29] = g.ItemId.ToString(Inv); f[30] = contract == g.Main ? "true" : "false"; f[31] = g.Exchange;
            f[32] = positions.Where(p => p.GoodsId == g.Id && p.Contract == contract).Sum(p => p.Count).ToString(Inv);
            f[33] = pr(g.High); f[34] = pr(g.Low); f[35] = pr(g.Open); f[36] = "0"; f[57] = g.Volume.ToString(Inv);
            f[58] = pr(g.Price - g.PreClose); f[59] = ((g.Price - g.PreClose) / g.PreClose * 100).ToString("F2", Inv); f[60] = pr(g.PreClose); f[61] = pr(g.PreClose);
            f[62] = (g.Bars.Count > 0 ? g.Bars[g.Bars.Count - 1].Ms : g.Updated).ToString(Inv); f[63] = pr(avg);
            return string.Join(",", f);
        }

        /// <summary>Quotes a GetQuote subscription covers (goodsItemId -1: one instrument by goodsNo/contractNo; else the whole category).</summary>
        IEnumerable<string> Quotes(int item, string goodsNo, string contractNo, Goods only = null)
        {
            foreach (Goods g in goods.Where(x => only == null || x == only))
                if (item == -1) { string k = string.Equals(g.Code, goodsNo, StringComparison.OrdinalIgnoreCase) ? Contract(g, contractNo) : null; if (k != null) yield return Csv(g, k); }
                else if (g.ItemId == item) foreach (string k in g.ItemId < 5 ? new[] { g.Main } : g.Contracts) yield return Csv(g, k);
        }
    }
}
