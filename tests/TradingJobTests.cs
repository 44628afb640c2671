/*
 * Drives one trader account through login, quotes, alerts, K-lines, orders, positions, capital,
 * passwords and reconnection, calling the shared BLLFactory and checking its lists against what
 * the server fixture reports. The tests depend on one another through that shared factory and a
 * static field. T02 leaves the login view model for T03, T08 opens the position that T10 and T11
 * use, and T13 restores the password it changes. Events are awaited by subscribing a handler,
 * starting a call and passing a condition to Until. The handler is removed in a finally block so
 * it does not stay attached to the shared factory.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using BLL;
using BLL.LocalCache;
using Common.Enum;
using Common.Model;
using Common.NewModel;
using Common.Struct;
using Core.Dto;
using Core.Setting;
using Entity;
using Entity.Struct;
using IxreTo.AlsaRix.Core;
using IxreTo.ViewModel;
using Newtonsoft.Json;
using ServiceProxy;
using Xunit;
using static AlsaRix.Tests.ServerFixture;

namespace AlsaRix.Tests
{
    /// <summary>
    /// Each job of the layers under the UI, through BLLFactory and the connect and data-load managers as the program
    /// joins them, against the stand-in trading server. One session: the tests run in the order of their names.
    /// </summary>
    [Collection("server")]
    [TestCaseOrderer("AlsaRix.Tests.ByName", "AlsaRix.Tests")]
    public class TradingJobTests
    {
        private readonly ServerFixture _fixture;
        /// <summary>
        /// Static so that the view model built in T02 carries over into T03; xUnit creates a new
        /// class instance for each test.
        /// </summary>
        private static LoginViewModel _loginViewModel;
        /// <summary>
        /// F reads BLLFactory.Instance on each use, so lists loaded in one test are what the next
        /// test sees.
        /// </summary>
        private static BLLFactory F { get { return BLLFactory.Instance; } }

        public TradingJobTests(ServerFixture fixture)
        {
            _fixture = fixture;
        }

        /// <summary>
        /// Builds a GC order on instrument 1, contract 2012; a price of 0 makes it a market order,
        /// and any other price makes it a limit order at that price.
        /// </summary>
        private static Order NewOrder(EnumDirection direction, EnumOpenOffsetFlag flag, int volume, double price = 0)
        {
            return new Order
            {
                InstrumentCode = "GC", InstrumentID = 1, ContractID = 2012, Direction = direction, OpenOffsetFlag = flag,
                TotalVolume = volume, Price = price, PriceType = price == 0 ? EnumPriceType.Market : EnumPriceType.Limit
            };
        }

        /// <summary>
        /// Subscribes a handler to a list-changed event, runs the load and waits until the event
        /// has fired once, whatever error code it carries; the handler is removed even if the load
        /// or the wait throws.
        /// </summary>
        private static void Reload(System.Action<System.Action<EnumErrorCode>> subscribe, System.Action<System.Action<EnumErrorCode>> unsubscribe, System.Action load)
        {
            bool done = false;
            System.Action<EnumErrorCode> handler = e => done = true;
            subscribe(handler);
            try { load(); Until(() => done); } finally { unsubscribe(handler); }
        }

        private static void ReloadOrders()
        {
            // Called inside Until conditions, so each evaluation of the condition starts a fresh
            // HTTP load of the order list and waits for it; ReloadPositions does the same for
            // positions.
            Reload(h => F.Order.OnDataListChanged += h, h => F.Order.OnDataListChanged -= h, F.Order.LoadHttp);
        }

        private static void ReloadPositions()
        {
            Reload(h => F.Position.OnDataListChanged += h, h => F.Position.OnDataListChanged -= h, F.Position.LoadHttp);
        }

        [Fact]
        public void T02_The_login_view_model_shows_a_wrong_password()
        {
            // Stored in the static field so that T03 continues with this same login window.
            _loginViewModel = new LoginViewModel { User = new LoginUserCache { LoginName = "trader", LoginPwd = "wrong" } };
            var viewModel = _loginViewModel;
            viewModel.LoginCommand.Execute(null);
            // A failed login must leave this message and keep the window active.
            Until(() => viewModel.Message == "用户名或密码错误");
            Assert.True(viewModel.IsActive);
        }

        [Fact]
        public void T03_The_login_view_model_logs_in_connects_quotes_at_QuoteAddress_and_loads_every_list()
        {
            bool finished = false;
            var viewModel = _loginViewModel;   // the same login window: the user types the right password
            // Only the credentials change; the view model is the same object that just failed.
            viewModel.User = new LoginUserCache { LoginName = "trader", LoginPwd = "123456" };
            viewModel.OnFinish += () => finished = true;
            viewModel.Login();
            Until(() => finished);

            // The final message belongs to the condition order list, the last list loaded, so the
            // whole login chain has run.
            Assert.Equal("加载条件单列表完毕", viewModel.Message);
            Assert.Equal("trader", F.Login.LoginUser.LoginName);
            Assert.Equal(1001, F.Login.LoginUser.UserID);
            // DispatcherConverter must hold the same token the server issued to trader.
            Assert.Equal((string)_fixture.Server.UserInfo("trader")["token"], DispatcherConverter.Token);
            Assert.Equal(new[] { 1, 2, 5 }, F.Instrument.ProductCatList.Select(c => c.catId).OrderBy(i => i));
            Assert.Contains(F.InstrumentWhiteList.DataList, i => i.InstrumentCode == "GC" && i.IsMain && i.Precision == 1);   // tick 0.1
            Assert.Contains(F.InstrumentWhiteList.DataList, i => i.InstrumentCode == "RB-2105");
            // This is waited on rather than asserted, and it passes once every product reports
            // three open time ranges.
            Until(() => F.Instrument.ProductList.All(p => p.GetOpenTimeRanges().Count == 3));
            Assert.Equal(4, F.Instrument.CurrencyList.Count);
            // There must be one quote for each whitelisted instrument.
            Assert.Equal(F.InstrumentWhiteList.DataList.Count, F.Quote.DataList.Count);
        }

        [Fact]
        public void T05_Live_quotes_update_the_quote_and_raise_OnQuoteChanged()
        {
            Quote changed = null;
            // The handler keeps only the GC quote carrying the price this test sets.
            System.Action<Quote> handler = q => { if (q.InstrumentCode == "GC" && q.LastPrice == 1890.3) changed = q; };
            F.Quote.OnQuoteChanged += handler;
            try
            {
                F.Quote.TestSubQry(new ProtoBody_QuoteSub { goodsItemId = -1, goodsNo = "GC", conractNo = "2012", type = 1 });
                // The condition sets the server price on each evaluation before it checks, so the
                // price is pushed again until the quote arrives.
                Until(() => { _fixture.Server.SetPrice("GC", 1890.3); return changed != null; });
            }
            finally { F.Quote.OnQuoteChanged -= handler; }
            // The event must pass the very object the quote list holds.
            Assert.Same(F.Quote.GetQuoteByInstrumentCode("GC"), changed);

            // the last price takes the colour of the new change when its sign flips
            Until(() => { _fixture.Server.SetPrice("GC", 3000); return changed.LastPrice == 3000; });
            Until(() => { _fixture.Server.SetPrice("GC", 1000); return changed.LastPrice == 1000; });
            Assert.Equal(Quote.DOWN_FOREGROUND, changed.LastPriceForeground);
            // The last step puts GC back at 1890.3, and T05a starts from that price.
            Until(() => { _fixture.Server.SetPrice("GC", 1890.3); return changed.LastPrice == 1890.3; });
        }

        [Fact]
        public void T05a_A_price_alert_fires_once_per_condition_when_the_quote_reaches_it()
        {
            Quote gc = F.Quote.GetQuoteByInstrumentCode("GC");
            // Fresh lists, so that earlier alerts and history cannot affect the checks below.
            GlobalCache.QuoteAlertHisList = new List<QuoteAlertHis>();
            // The key joins goods number and dominant contract with ¤; the alert has a ceiling of
            // 1895 and a floor of 1800.
            GlobalCache.QuoteAlertList = new Dictionary<string, QuoteAlert>
            {
                [gc.GoodsNo + "¤" + gc.CurrentDominantContract] = new QuoteAlert { GoodsCode = "GC", CurrentDominantContract = gc.CurrentDominantContract, AlertType = "1", PriceCeiling1 = 1895, PriceFloor1 = 1800 }
            };
            // The price is still 1890.3, inside both limits, so no alert is returned.
            Assert.Null(GlobalCache.CheckAlert(gc));

            Until(() => { _fixture.Server.SetPrice("GC", 1896); return gc.LastPrice == 1896; });
            // 1896 is above the 1895 ceiling: the first check returns the alert, the second
            // returns null, and exactly one history entry is written.
            Assert.Equal("1", GlobalCache.CheckAlert(gc).AlertType);
            Assert.Null(GlobalCache.CheckAlert(gc));
            Assert.Contains("价格上限1:1895", GlobalCache.QuoteAlertHisList.Single().AlertMessage);

            // the saved alerts are read back whole at start, however many there are
            var saved = Enumerable.Range(0, 300).ToDictionary(i => "GC¤" + i, i => new QuoteAlert { GoodsCode = "GC", CurrentDominantContract = i.ToString(), AlertType = "1", PriceCeiling1 = 1895 });
            // Writes 300 alerts as JSON to UserAlert.dll in the application path and then calls
            // the private static InitAlert through reflection.
            File.WriteAllText(DataDirSetting.ApplicationSystemPath + "\\UserAlert.dll", JsonConvert.SerializeObject(saved));
            typeof(OnStartupInit).GetMethod("InitAlert", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            Assert.Equal(300, GlobalCache.QuoteAlertList.Count);
            // The alert list is left empty for the tests that follow.
            GlobalCache.QuoteAlertList = new Dictionary<string, QuoteAlert>();
        }

        [Fact]
        public void T06_Kline_history_comes_over_http_and_over_the_quote_socket()
        {
            List<KLineDto> http = null;
            System.Action<KDataRequest, List<KLineDto>> onHttp = (r, list) => http = list;
            F.Quote.OnKDataHttp += onHttp;
            List<T_KData> socket = null;
            System.Action<KDataRequest, List<T_KData>> onSocket = (r, list) => socket = list;
            F.Quote.OnKData += onSocket;
            try
            {
                // The same request goes over HTTP and over the socket, so the two lists must match
                // in count and in last close.
                var request = new T_KDataReq { GoodsNo = "GC", ContractNo = "2012", type = 1 };
                F.Quote.RequestKDataNewHttp(request);
                F.Quote.RequestKDataNew(request);
                Until(() => http != null && socket != null);
            }
            finally { F.Quote.OnKDataHttp -= onHttp; F.Quote.OnKData -= onSocket; }
            Assert.True(http.Count > 10);
            Assert.Equal(http.Count, socket.Count);
            // The newest bar's close must equal the server's current GC price.
            Assert.Equal(_fixture.Server.LastPrice("GC"), http.Last().Close);
            Assert.Equal(http.Last().Close, socket.Last().Close);
            Assert.True(http.All(k => k.High >= k.Low));
        }

        [Fact]
        public void T07_Orders_are_placed_listed_and_cancelled()
        {
            // Two limit buys, volume 1 at 1000 and volume 2 at 1001; the list is reloaded until
            // both appear.
            F.Order.CreateOrderHttp(NewOrder(EnumDirection.Buy, EnumOpenOffsetFlag.Open, 1, 1000));
            F.Order.CreateOrderHttp(NewOrder(EnumDirection.Buy, EnumOpenOffsetFlag.Open, 2, 1001));
            Until(() => { ReloadOrders(); return F.Order.OrderList.Count == 2; });
            Order first = F.Order.OrderList.Single(o => o.TotalVolume == 1);
            Assert.Equal(1000, first.Price);

            F.Order.CancelOrderHttp(first.OrderID, first.InstrumentID);
            // This wait does not reload, so it passes only if the cancel itself updates OrderList.
            Until(() => F.Order.OrderList.Count == 1);
            F.Order.CreateOrderHttp(NewOrder(EnumDirection.Sell, EnumOpenOffsetFlag.Open, 1, 2500));
            Until(() => { ReloadOrders(); return F.Order.OrderList.Count == 2; });

            // Cancel-all is checked both in the reloaded list and on the server, where no trust
            // order of trader may still have isOver 0.
            F.Order.CancelAllOrderHttp();
            Until(() => { ReloadOrders(); return F.Order.OrderList.Count == 0; });
            Assert.Empty(_fixture.Server.TrustOrders("trader").Where(o => (int)o["isOver"] == 0));
        }

        [Fact]
        public void T08_An_open_order_makes_a_position_whose_floating_profit_follows_the_quote()
        {
            // The server price is set before the market buy so that the position opens at 1900.
            _fixture.Server.SetPrice("GC", 1900);
            F.Order.CreateOrderHttp(NewOrder(EnumDirection.Buy, EnumOpenOffsetFlag.Open, 2));
            Until(() => { ReloadPositions(); return F.Position.PositionList.Count == 1; });
            Position position = F.Position.PositionList[0];
            Assert.Equal(EnumDirection.Buy, position.Direction);
            Assert.Equal(2, position.Volume);
            Assert.Equal(1900, position.Price);

            Quote quote = F.Quote.GetQuoteByInstrumentCode("GC");
            Until(() => { _fixture.Server.SetPrice("GC", 1901); return quote.LastPrice == 1901; });
            // UpdateQuote is called directly so that FloatMoney reflects the new price before the
            // check.
            F.Position.UpdateQuote(quote);
            // The expected value is price change × volume × 100 / 0.1: (1901 - 1900) × 2 × 100 /
            // 0.1 = 2000, compared to 6 decimal places.
            Assert.Equal((1901 - 1900) * 2 * 100 / 0.1, position.FloatMoney, 6);
        }

        [Fact]
        public void T09_Capital_and_user_info_are_read_from_the_engine()
        {
            bool capital = false;
            System.Action onCapital = () => capital = true;
            UserDto user = null;
            System.Action<UserDto> onUser = u => user = u;
            F.Capital.OnCapital += onCapital;
            F.Capital.OnGetUserInfo += onUser;
            try
            {
                F.Capital.GetCapitalHttp();
                F.Capital.GetUserInfoHttp();
                Until(() => capital && user != null);
            }
            finally { F.Capital.OnCapital -= onCapital; F.Capital.OnGetUserInfo -= onUser; }
            // Compared at 0 decimal places, so the two amounts must agree after rounding to whole
            // units.
            Assert.Equal((double)_fixture.Server.UserInfo("trader")["usableMoney"], F.Capital.CapitalDto.UsableMoney, 0);
            // The bound works out to 1000000 - 2 × 10000 + 1 = 980001.
            Assert.True(F.Capital.CapitalDto.UsableMoney < 1000000 - 2 * 10000 + 1);
            Assert.Equal("trader", user.LoginName);
        }

        [Fact]
        public void T10_Stop_profit_and_loss_is_set_on_the_position()
        {
            // Single() requires that the one position opened in T08 is still open.
            Position position = F.Position.PositionList.Single();
            // A Sell stop order on the same instrument and contract as the long position, with
            // stop loss 1850 below and stop win 1950 above its 1900 opening price.
            F.SPLOrder.AddHttp(new StopProfitAndLossOrder { InstrumentID = 1, ContractID = 2012, Direction = EnumDirection.Sell, StopLossPrice = 1850, StopWinPrice = 1950 });
            Until(() => { ReloadPositions(); return F.Position.PositionList.Single().stopLossPrice == 1850; });
            Assert.Equal(1950, F.Position.PositionList.Single().stopWinPrice);
        }

        [Fact]
        public void T11_Closing_the_position_shows_in_the_trade_history()
        {
            // An Offset sell of volume 2 closes the whole long position, so the position list must
            // become empty.
            F.Order.CreateOrderHttp(NewOrder(EnumDirection.Sell, EnumOpenOffsetFlag.Offset, 2));
            Until(() => { ReloadPositions(); return F.Position.PositionList.Count == 0; });

            bool done = false;
            System.Action<EnumErrorCode> handler = e => done = true;
            F.Trade.OnDataListChanged += handler;
            // The history is loaded once and awaited through OnDataListChanged, in the same way
            // Reload works.
            try { F.Trade.GetHistoryHttp(); Until(() => done); } finally { F.Trade.OnDataListChanged -= handler; }
            TradeOrderOverDto record = F.Trade.TradeOrderOverList.First();
            Assert.Equal(2, record.MatchCount);
            Assert.Equal(1900, record.MatchPrice, 6);   // the opening price of the closed position
        }

        [Fact]
        public void T12_Condition_orders_are_saved_updated_listed_and_removed()
        {
            F.ConditionOrder.SaveHttp(new RequestConditionOrderBody { isAction = 0, contract = 2012, goodsId = 1, boardLogCount = 1, upDown = 0, symbol = 0, specifiedNum = 1700 });
            Until(() => F.ConditionOrder.ConditionOrderList.Count(c => c.IsAvaliable == 0) == 1);
            ConditionOrderDto saved = F.ConditionOrder.ConditionOrderList.Single(c => c.IsAvaliable == 0);
            Assert.Equal(1700f, saved.SpecifiedNum);

            F.ConditionOrder.UpdateHttp(new RequestConditionOrderBody { conditionOrderId = saved.ConditionOrderId, boardLogCount = 3, symbol = 0, specifiedNum = 1710 });
            Until(() => F.ConditionOrder.ConditionOrderList.Single(c => c.ConditionOrderId == saved.ConditionOrderId).BoardLogCount == 3);

            F.ConditionOrder.RemoveHttp(saved.ConditionOrderId);
            Until(() => F.ConditionOrder.ConditionOrderList.All(c => c.IsAvaliable != 0));
        }

        [Fact]
        public void T13_Password_change_needs_the_right_old_password()
        {
            var results = new List<EnumErrorCode>();
            System.Action<EnumErrorCode> handler = e => results.Add(e);
            F.Login.OnModifyPassword += handler;
            try
            {
                // The wrong old password must be rejected, and the right one must change the
                // server's stored password; the third call restores 123456 for the tests that
                // follow.
                F.Login.ModifyPasswordHttp("bad", "654321");
                Until(() => results.Count == 1);
                F.Login.ModifyPasswordHttp("123456", "654321");
                Until(() => results.Count == 2);
                Assert.Equal("654321", (string)_fixture.Server.UserInfo("trader")["passwd"]);
                F.Login.ModifyPasswordHttp("654321", "123456");
                Until(() => results.Count == 3);
            }
            finally { F.Login.OnModifyPassword -= handler; }
            // The results come in call order because each call waits for its own event before the
            // next starts.
            Assert.Equal(new[] { EnumErrorCode.ERR_LOGINUSER_PSWERROR, EnumErrorCode.ERR_NOERROR, EnumErrorCode.ERR_NOERROR }, results.ToArray());
        }

        [Fact]
        public void T14_Self_chosen_instruments_server_list_and_login_cache_are_kept_in_ini_files()
        {
            // The second Load reads back what Update stored, so the assertion checks the saved
            // choice and not only what is in memory.
            F.InstrumentSelfChoose.Load();
            F.InstrumentSelfChoose.Update(F.InstrumentWhiteList.DataList.Where(i => i.InstrumentCode == "GC" || i.InstrumentCode == "CL").ToList());
            F.InstrumentSelfChoose.Load();
            Assert.Equal(new[] { "CL", "GC" }, F.InstrumentSelfChoose.DataList.Select(i => i.InstrumentCode).OrderBy(c => c));

            // A saved login for trader2 is added and read back with its password, then removed;
            // Remove must return true, and the entry must be gone from GetAllCaches.
            LoginUserLocalCache.Add(new LoginUserCache { LoginName = "trader2", LoginPwd = "abc123", IsSavePwd = true });
            Assert.Equal("abc123", LoginUserLocalCache.GetCache("trader2").LoginPwd);
            Assert.True(LoginUserLocalCache.Remove("trader2"));
            Assert.DoesNotContain(LoginUserLocalCache.GetAllCaches(), c => c.LoginName == "trader2");
        }

        [Fact]
        public void T15_An_unpaid_user_stays_unpaid_until_the_server_says_otherwise()
        {
            // GetUserInfoHttp returns its result directly, and Days starts at 0.
            Assert.Equal(0, F.Login.GetUserInfoHttp().Days);

            // The server's change of days must reach LoginUser.Days without the test calling
            // anything; setting it back to 0 leaves trader unpaid again.
            _fixture.Server.SetUserDays("trader", 30);
            Until(() => F.Login.LoginUser.Days == 30);
            _fixture.Server.SetUserDays("trader", 0);
            Until(() => F.Login.LoginUser.Days == 0);
        }

        [Fact]
        public void T16_Heartbeat_reconnects_both_sockets_after_the_server_drops_them()
        {
            bool tradeUp = false, quoteUp = false;
            // The |= latches, so a status that was once true stays true even if later events
            // report false.
            F.HeartBeat.OnTradeConnectStatusChanged += s => tradeUp |= s;
            F.HeartBeat.OnQuoteConnectStatusChanged += s => quoteUp |= s;
            F.HeartBeat.StartHeartBeat();
            Until(() => tradeUp && quoteUp);

            // DropConnections must leave no connections at once; the wait then allows a limit of
            // 40000 for both kinds of connection to come back.
            _fixture.Server.DropConnections();
            Assert.Equal(0, _fixture.Server.Connections(false));
            Until(() => _fixture.Server.Connections(false) > 0 && _fixture.Server.Connections(true) > 0, 40000);

            Quote gc = F.Quote.GetQuoteByInstrumentCode("GC");
            Until(() =>
            {
                // After reconnection, each evaluation re-sends the quote subscription and sets the
                // price, until the GC quote reaches 1905.5.
                F.Quote.TestSubQry(new ProtoBody_QuoteSub { goodsItemId = -1, goodsNo = "GC", conractNo = "2012", type = 1 });
                _fixture.Server.SetPrice("GC", 1905.5);
                return gc.LastPrice == 1905.5;
            });
        }
    }
}
