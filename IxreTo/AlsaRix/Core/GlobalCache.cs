/*
 * Keeps process-wide static state for the trading UI and manages quote subscriptions for it. Four
 * sources share a contract key of goods code, "¤" and contract code: K-line panels, self-chosen
 * contracts, positions and price alerts. Three concurrent dictionaries record what each source has
 * subscribed. The clear methods send an unsubscribe through the quote service only when no alert
 * or position still needs that contract. It also checks incoming quotes against alert settings,
 * keeps chart indicator parameters and the drawing-tool mode, and holds refresh intervals.
 */
using Core.Setting;
using IxreTo.AlsaRix.Views;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net.Http;
using System.Windows;
using Entity;
using Common.Struct;
using Newtonsoft.Json;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.ChartView;


namespace IxreTo.AlsaRix.Core
{
    /// <summary>
    /// Everything is static, so all windows share these members. The subscribe and clear methods
    /// also write GoodsNo and ConractNo, which makes their order of calls matter.
    /// </summary>
    public static class GlobalCache
    {
        /// <summary>
        /// 开始时间
        /// </summary>
        public static string StartDate { get; set; }
        /// <summary>
        /// A fixed version string that sits beside CustomPagePath.
        /// </summary>
        public static string CustomPagePathVersion { get { return "1"; } }


        /// <summary>
        /// Built on each read from the application system directory plus a fixed file name, so it
        /// follows any later change to that directory setting.
        /// </summary>
        public static string CustomPagePath
        { get { return DataDirSetting.ApplicationSystemPath + "\\S00005.dll";} }

        /// <summary>
        /// Defaults to an empty string, never null, until set.
        /// </summary>
        public static string AppTitle { get;  set; } = "";
        /// <summary>
        /// Starts as an empty list, so callers can add to it without a null check.
        /// </summary>
        public static List<CustomViewPage> CustomViewList { get; set; } = new List<CustomViewPage>();
        /// <summary>
        /// 软件类型
        /// </summary>
        public static string SoftType
        {
            get
            {
                // Read from the configuration file on every access. It yields null when the
                // "SoftType" key is absent.
                return ConfigurationManager.AppSettings["SoftType"];
            }
        }

        /// <summary>
        /// 商品代码
        /// </summary>
        public static string GoodsNo { get; set; }

        /// <summary>
        /// 合约代码
        /// </summary>
        public static string ConractNo { get; set; }

        /// <summary>
        /// 清除所有订阅
        /// </summary>
        public static void ClearAllSub()
        {
            // Each entry is a panelTag mapped to a contract key. GoodsNo and ConractNo are
            // overwritten on each pass, so they are also changed as a side effect. A value without
            // "¤" would throw at the [1] index.
            foreach (var k in klineDic)
            {
                GoodsNo = k.Value.Split('¤')[0];
                ConractNo = k.Value.Split('¤')[1];

                //如果是预警页面的合约就不梳理
                var subkey = GoodsNo + "¤" + ConractNo;
                // Contracts with an alert keep their subscription, because the alert check needs
                // live quotes for them.
                if (QuoteAlertList.ContainsKey(subkey))
                {
                    continue;
                }

                //如果是持仓页面的合约就不退订
                if (!positionDic.ContainsKey(subkey))
                {
                    // Sends a type 2 request with goodsItemId -2, the same pair DoSubSelfChoose
                    // uses when subscribing with -1. The K-line clears use type 0 for a single
                    // panel.
                    var item = new Common.Struct.ProtoBody_QuoteSub()
                    {
                        goodsItemId = -2,
                        goodsNo = GoodsNo,
                        conractNo = ConractNo,
                        type = 2
                    };
                    // Skipped entries, kept for alerts or positions, are still dropped from
                    // klineDic by the Clear below.
                    BLL.BLLFactory.Instance.Quote.TestSubQry(item);
                }
            }
            // Resetting here keeps the last looped contract from leaking into a later
            // ClearKLineSub2, which reads these properties.
            GoodsNo = string.Empty;
            ConractNo = string.Empty;
            klineDic.Clear();
        }
        /// <summary>
        /// 清除k线订阅
        /// </summary>
        public static void ClearKLineSub(string panelTag = "")
        {
            // Frees the contract a closing K-line panel used, but only once no other panel, alert
            // or position still needs it.
            string oldSubKey;
            var subKey = GoodsNo + "¤" + ConractNo;

            //当前窗口移除
            if (!klineDic.TryRemove(panelTag, out oldSubKey))
            {
                // No entry for this panelTag means the panel never subscribed, so nothing is sent
                // and GoodsNo/ConractNo are left unchanged.
                return;
            }
            // Reference counting by value: if panels "A" and "B" both map to "X¤Y", removing "A"
            // finds "B" still using it and keeps the subscription.
            if (klineDic.Values.Any(s => s == oldSubKey))
            {
                return;
            }
            // From here on the key comes only from the removed entry. The current
            // GoodsNo/ConractNo are discarded.
            subKey = oldSubKey;
            GoodsNo = subKey.Split('¤')[0];
            ConractNo = subKey.Split('¤')[1];

            //如果是预警页面的合约就不梳理
            if (QuoteAlertList.ContainsKey(subKey))
            {
                // GoodsNo and ConractNo stay set to the old contract on this path, and also when a
                // position holds it.
                return;
            }

            //如果是持仓页面的合约就不退订
            if (!positionDic.ContainsKey(subKey))
            {
                // Type 0 with goodsItemId -2 is the request these K-line clears send for one
                // contract.
                var item = new Common.Struct.ProtoBody_QuoteSub()
                {
                    goodsItemId = -2,
                    goodsNo = GoodsNo,
                    conractNo = ConractNo,
                    type = 0
                };
                BLL.BLLFactory.Instance.Quote.TestSubQry(item);

                GoodsNo = string.Empty;
                ConractNo = string.Empty;
            }
        }

        /// <summary>
        /// Works on whatever contract GoodsNo/ConractNo currently hold, so it depends on an earlier
        /// call having set them. It does nothing when either is blank, for example right after
        /// ClearAllSub.
        /// </summary>
        public static void ClearKLineSub2()
        {

            if (string.IsNullOrWhiteSpace(GoodsNo) || string.IsNullOrWhiteSpace(ConractNo)) return;
            var subKey = GoodsNo + "¤" + ConractNo;

            //如果是预警页面的合约就不梳理
            if (QuoteAlertList.ContainsKey(subKey))
            {
                return;
            }

            //如果是持仓页面的合约就不退订
            if (!positionDic.ContainsKey(subKey))
            {
                var item = new Common.Struct.ProtoBody_QuoteSub()
                {
                    goodsItemId = -2,
                    goodsNo = GoodsNo,
                    conractNo = ConractNo,
                    type = 0
                };
                // The properties are emptied only after an actual unsubscribe. A protected
                // contract leaves them set, so a repeat call changes nothing.
                BLL.BLLFactory.Instance.Quote.TestSubQry(item);
                GoodsNo = string.Empty;
                ConractNo = string.Empty;
            }
        }
        /// <summary>
        /// 重新订阅自定义页面自选合约
        /// </summary>
        public static void DoSubSelfChoose()
        {
            // Resubscribes every self-chosen product's dominant contract. selfChooseDic stops a
            // second call from sending duplicate requests.
            var selfChooseList = BLL.BLLFactory.Instance.InstrumentSelfChoose.DataList;
            // A null list means the self-choose data has not loaded, and nothing is subscribed.
            if (selfChooseList == null) return;
            foreach (var model in selfChooseList)
            {
                //判断是否已经订阅过
                if (!selfChooseDic.ContainsKey(model.ProductCode + "¤" + model.CurrentDominantContract))
                {
                    // goodsItemId -1 with explicit codes subscribes one contract. The clear paths
                    // use -2 for the matching removal.
                    var item = new Common.Struct.ProtoBody_QuoteSub()
                    {
                        goodsItemId = -1,
                        goodsNo = model.ProductCode,
                        conractNo = model.CurrentDominantContract,
                        type = 2
                    };
                    // The key goes into selfChooseDic only after the request is sent. The
                    // empty-string value just makes the dictionary act as a set.
                    BLL.BLLFactory.Instance.Quote.TestSubQry(item);
                    //前窗口期添加到订阅过的字典
                    selfChooseDic.TryAdd(model.ProductCode + "¤" + model.CurrentDominantContract, "");
                }
            }
        }
        /// <summary>
        /// 清除自定义自选合约
        /// </summary>
        public static void ClearSelfChoose()
        {
            //清除订阅
            foreach (var item in selfChooseDic.Keys)
            {
                // Keys were built as product code + "¤" + contract, so temp[0] is the goods code
                // and temp[1] the contract.
                var temp = item.Split('¤');
                //预警和持仓不要取消订阅
                if (!QuoteAlertList.ContainsKey(item) && !positionDic.ContainsKey(item))
                {
                    var item1 = new Common.Struct.ProtoBody_QuoteSub()
                    {
                        goodsItemId = -2,
                        goodsNo = temp[0],
                        conractNo = temp[1],
                        type = 1
                    };
                    // Contracts kept for alerts or positions are still removed from selfChooseDic
                    // below, so a later DoSubSelfChoose will subscribe them again.
                    BLL.BLLFactory.Instance.Quote.TestSubQry(item1);
                }
            }
            selfChooseDic.Clear();
        }

        /// <summary>
        /// 订阅自定义页面分组的合约
        /// </summary>
        /// <param name="goodGroupName"></param>
        public static void SubCate(string goodGroupName)
        {
            // -1 means "nothing to subscribe"; any value >= 0 is sent as a category id.
            var subGoodsId = -1; //订阅的id
            // The named dominant-contract group maps to id 0 unless a product category of the same
            // name exists; a match below overrides it.
            if (goodGroupName == "主力合约")
            {
                subGoodsId = 0;
            }
            // Only the first category with a matching name is used. A name found neither here nor
            // as the dominant group leaves -1, so no request goes out.
            var index = BLL.BLLFactory.Instance.Instrument.ProductCatList.FindIndex(m => m.catName == goodGroupName);
            if (index >= 0)
            {
                subGoodsId = BLL.BLLFactory.Instance.Instrument.ProductCatList[index].catId;
            }

            if (subGoodsId >= 0)
            {
                // A category subscription carries only the id and no goods or contract codes.
                var item = new Common.Struct.ProtoBody_QuoteSub()
                {
                    goodsItemId = subGoodsId,
                    type = 1
                };
                BLL.BLLFactory.Instance.Quote.TestSubQry(item);
            }
        }

        /// <summary>
        /// 订阅持仓合约
        /// </summary>
        public static void DoSubPosition()
        {
            // Subscribes each position's contract once. Its key in positionDic also shields it
            // from every clear method.
            foreach (var position in BLL.BLLFactory.Instance.Position.PositionList)
            {
                //判断是否已经订阅过
                if (!positionDic.ContainsKey(position.GoodsCode + "¤" + position.CurrentDominantContract))
                {
                    var item = new Common.Struct.ProtoBody_QuoteSub()
                    {
                        goodsItemId = -1,
                        goodsNo = position.GoodsCode,
                        conractNo = position.CurrentDominantContract,
                        type = 1
                    };
                    // Positions whose key is already in positionDic are skipped, including keys
                    // added by DoSubAlert.
                    BLL.BLLFactory.Instance.Quote.TestSubQry(item);

                    //前窗口期添加到订阅过的字典
                    positionDic.TryAdd(position.GoodsCode + "¤" + position.CurrentDominantContract, "");
                }
            }
        }

        /// <summary>
        /// 订阅预警合约
        /// </summary>
        public static void DoSubAlert()
        {
            // Unlike the other subscribe methods, this one does not check a dictionary first, so
            // every call sends a request for every alert.
            foreach (var model in QuoteAlertList)
            {
                var item = new Common.Struct.ProtoBody_QuoteSub()
                {
                    goodsItemId = -1,
                    goodsNo = model.Value.GoodsCode,
                    conractNo = model.Value.CurrentDominantContract,
                    type = 1
                };
                // The alert key goes into positionDic rather than a separate set, so alert
                // contracts are protected even where only positionDic is checked.
                BLL.BLLFactory.Instance.Quote.TestSubQry(item);
                //前窗口期添加到订阅过的字典
                positionDic.TryAdd(model.Value.GoodsCode + "¤" + model.Value.CurrentDominantContract, "");
            }
        }

        /// <summary>
        /// 窗口期用于跳转k线页订阅的合约
        /// </summary>
        public static ConcurrentDictionary<string, string> selfChooseDic = new ConcurrentDictionary<string, string>();

        /// <summary>
        /// 窗口期用于持仓和预警订阅的合约
        /// </summary>
        public static ConcurrentDictionary<string, string> positionDic = new ConcurrentDictionary<string, string>();

        /// <summary>
        /// 窗口期用来记录几个K线页面是否订阅的1合约
        /// key=panelTag
        /// value=GoodsNo + "¤" + ConractNo;
        /// </summary>
        public static ConcurrentDictionary<string, string> klineDic = new ConcurrentDictionary<string, string>();

        #region 指标参数

        /// <summary>
        /// The indicator period parameters below have no defaults here and stay 0 until the
        /// settings code fills them in.
        /// </summary>
        public static int MA1 { get; set; }

        public static int MA2 { get; set; }

        public static int MA3 { get; set; }

        public static int MA4 { get; set; }

        public static int MA5 { get; set; }

        public static int BollN { get; set; }

        public static int BollM { get; set; }

        public static int BollP { get; set; }

        public static int MACD_Short { get; set; }

        public static int MACD_Long { get; set; }

        public static int MACD_M { get; set; }

        public static int RS_1 { get; set; }

        public static int RS_2 { get; set; }

        public static int RS_3 { get; set; }

        public static int KDJ_N { get; set; }

        public static int KDJ_M1 { get; set; }

        public static int KDJ_M2 { get; set; }

        public static int DMI_N { get; set; }

        public static int DMI_M { get; set; }

        public static int BBI_N1 { get; set; }

        public static int BBI_N2 { get; set; }

        public static int BBI_N3 { get; set; }

        public static int BBI_N4 { get; set; }

        public static int DMA_SHORT { get; set; }

        public static int DMA_LONG { get; set; }

        public static int DMA_M { get; set; }

        public static int BIAS_L1 { get; set; }

        public static int BIAS_L2 { get; set; }

        public static int BIAS_L3 { get; set; }

        public static int WR_N { get; set; }

        public static int ATR_N { get; set; }

        public static int CCI_N { get; set; }

        public static int CR_N { get; set; }

        public static int CR_M1 { get; set; }

        public static int CR_M2 { get; set; }

        public static int CR_M3 { get; set; }

        public static int CR_M4 { get; set; }

        public static int PSY_N { get; set; }

        public static int PSY_M { get; set; }

        public static int BDT_N { get; set; }

        public static int BDT_M { get; set; }

        public static int BDT_N2 { get; set; }

        #endregion
        /// <summary>
        /// 预警设置
        /// </summary>
        public static Dictionary<string, QuoteAlert> QuoteAlertList{ get; set; }

        /// <summary>
        /// 预警历史 
        /// </summary>
        public static List<QuoteAlertHis> QuoteAlertHisList{ get; set; }

        /// <summary>
        /// 行情到达预警设置的价格(上限、下限)或涨跌幅(涨幅、跌幅,百分比)时记入预警历史;
        /// 每项条件触发一次后置为已预警,重新保存设置后复位。返回触发的预警设置,未触发返回null
        /// </summary>
        public static QuoteAlert CheckAlert(Entity.Quote quote)
        {
            QuoteAlert alert;
            // Uses the quote's CurrentDominantContract as the contract part of the key, matching
            // how DoSubAlert builds its keys.
            if (QuoteAlertList == null || !QuoteAlertList.TryGetValue(quote.GoodsNo + "¤" + quote.CurrentDominantContract, out alert))
            {
                return null;
            }
            var messages = new List<string>();
            // ChangeRange is scaled by 100 to compare with percent settings: 0.035 becomes 3.5,
            // which meets a LimitUp of 3.
            double price = quote.LastPrice, range = quote.ChangeRange * 100;
            // Each condition is sticky. Price 105 against PriceCeiling1 100 adds a message and
            // sets the status true, and later ticks at 105 or above add nothing. An unset
            // threshold never counts as reached.
            alert.PriceCeiling1Status = Reached(alert.PriceCeiling1Status, alert.PriceCeiling1.HasValue && price >= alert.PriceCeiling1, "价格上限1:" + alert.PriceCeiling1, messages);
            alert.PriceCeiling2Status = Reached(alert.PriceCeiling2Status, alert.PriceCeiling2.HasValue && price >= alert.PriceCeiling2, "价格上限2:" + alert.PriceCeiling2, messages);
            alert.PriceFloor1Status = Reached(alert.PriceFloor1Status, alert.PriceFloor1.HasValue && price <= alert.PriceFloor1, "价格下限1:" + alert.PriceFloor1, messages);
            alert.PriceFloor2Status = Reached(alert.PriceFloor2Status, alert.PriceFloor2.HasValue && price <= alert.PriceFloor2, "价格下限2:" + alert.PriceFloor2, messages);
            alert.LimitUpStatus = Reached(alert.LimitUpStatus, alert.LimitUp.HasValue && range >= alert.LimitUp, "涨幅:" + alert.LimitUp + "%", messages);
            // LimitDown is stored as a positive percent and compared to the negative range:
            // LimitDown 2 fires when range is -2.5, not when it is -1.5.
            alert.LimitDownStatus = Reached(alert.LimitDownStatus, alert.LimitDown.HasValue && range <= -alert.LimitDown, "跌幅:" + alert.LimitDown + "%", messages);
            // Status flags may already be set on the shared object even when this returns null.
            // That happens only when every reached condition had been flagged before.
            if (messages.Count == 0)
            {
                return null;
            }
            // Stamped only when at least one new condition fired. The same text goes to the alert
            // and its history row.
            alert.LastAlertDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // Inserted at index 0 so the list stays newest-first. One row combines all conditions
            // that fired on this tick.
            QuoteAlertHisList.Insert(0, new QuoteAlertHis
            {
                GoodsCode = alert.GoodsCode,
                CurrentDominantContract = alert.CurrentDominantContract,
                LastAlertDate = alert.LastAlertDate,
                AlertMessage = quote.InstrumentName + " 最新价" + price + " 达到" + string.Join(",", messages)
            });
            return alert;
        }

        /// <summary>
        /// Returns the new status flag and adds the message only on the false-to-true transition.
        /// Once true, it stays true whatever reached is, so only outside code can reset it.
        /// </summary>
        private static bool Reached(bool alerted, bool reached, string message, List<string> messages)
        {
            if (reached && !alerted)
            {
                messages.Add(message);
            }
            return alerted || reached;
        }

        #region 请注意本算法在各模块中存在一定问题，请在调用完成之后，将CurrentLineMode重置为None，否则会导致调用CurrentLineMode值的模块无法正常使用
        /// <summary>
        /// 辅助预警线状态
        /// </summary>
        static LineMode currentLineMode;

        /// <summary>
        /// 辅助预警线事件
        /// </summary>
        public static event Action<LineMode> OnLineModeChanged;

        /// <summary>
        /// 辅助预警线状态
        /// </summary>
        public static LineMode CurrentLineMode { get => currentLineMode; set { currentLineMode = value; OnLineModeChanged?.Invoke(value); } }


        /// <summary>
        /// A new list is built on every read, so changes a caller makes to the returned list or its
        /// items are lost on the next read. Key is an image path, Value the label, Mode the tool.
        /// </summary>
        public static List<LineItem> LineDrawingTool
        {
            get
            {
                return new List<LineItem>
                {
                    new LineItem { Key="/Static/DrawImg/3-17.png", Value="鼠标", Mode = LineMode.None },
                    new LineItem { Key="/Static/DrawImg/3-01.png", Value="直线", Mode = LineMode.Line },
                    new LineItem { Key="/Static/DrawImg/3-02.png", Value="射线", Mode = LineMode.Radial },
                    new LineItem { Key="/Static/DrawImg/3-03.png", Value="线段", Mode = LineMode.Segment },
                    new LineItem { Key="/Static/DrawImg/3-04.png", Value="水平线", Mode = LineMode.Horizontal },
                    new LineItem { Key="/Static/DrawImg/3-05.png", Value="垂直线", Mode = LineMode.Vertical },
                    new LineItem { Key="/Static/DrawImg/up-angle.png", Value="上45度", Mode = LineMode.UpAngle },
                    new LineItem { Key="/Static/DrawImg/dow-angle.png", Value="下45度", Mode = LineMode.DowAngle },
                    new LineItem { Key="/Static/DrawImg/3-06.png", Value="折线", Mode = LineMode.Polyline },
                    new LineItem { Key="/Static/DrawImg/3-07.png", Value="矩形", Mode = LineMode.Rectangle },
                    new LineItem { Key="/Static/DrawImg/arc.png", Value="弧线", Mode = LineMode.Arc },
                    new LineItem { Key="/Static/DrawImg/semicircle.png", Value="半圆", Mode = LineMode.Semicircle },
                    new LineItem { Key="/Static/DrawImg/3-08.png", Value="平行线", Mode = LineMode.Parallel },
                    new LineItem { Key="/Static/DrawImg/passage.png", Value="通道线", Mode = LineMode.Passage },
                    new LineItem { Key="/Static/DrawImg/wave.png", Value="波浪尺", Mode = LineMode.Wave },
                    new LineItem { Key="/Static/DrawImg/3-09.png", Value="黄金分割线", Mode = LineMode.Golden },
                    new LineItem { Key="/Static/DrawImg/3-10.png", Value="等比线", Mode = LineMode.Ratio },
                    new LineItem { Key="/Static/DrawImg/cycle-line.png", Value="周期线", Mode = LineMode.CycleLine },
                    new LineItem { Key="/Static/DrawImg/fibonacci.png", Value="斐波那契", Mode = LineMode.Fibonacci },
                    new LineItem { Key="/Static/DrawImg/resistance.png", Value="速阻线", Mode = LineMode.Resistance },
                    new LineItem { Key="/Static/DrawImg/gan-line.png", Value="甘式线", Mode = LineMode.GanLine },
                    new LineItem { Key="/Static/DrawImg/fly-back.png", Value="回归通道", Mode = LineMode.Flyback },
                    new LineItem { Key="/Static/DrawImg/3-19.png", Value="测距尺", Mode = LineMode.Ruler },
                    new LineItem { Key="/Static/DrawImg/3-11.png", Value="上涨", Mode = LineMode.Up },
                    new LineItem { Key="/Static/DrawImg/3-12.png", Value="下跌", Mode = LineMode.Down },
                    new LineItem { Key="/Static/DrawImg/3-13.png", Value="橡皮擦", Mode = LineMode.Eraser },
                    new LineItem { Key="/Static/DrawImg/3-14.png", Value="显示", Mode = LineMode.Show },
                    new LineItem { Key="/Static/DrawImg/3-16.png", Value="隐藏", Mode = LineMode.Hide },
                    new LineItem { Key="/Static/DrawImg/3-15.png", Value="全部删除", Mode = LineMode.Delete }
                };
            }
        }
        #endregion

        #region 滚动条隐藏
        public static bool BeginMove { get; set; }
        #endregion


        /// <summary>
        /// Declared before the intervals because static initializers run in textual order. If it
        /// were moved below them, they would compute with 0 and become 0.
        /// </summary>
        private static int IntervalRatio = 10;

        /// <summary>
        /// 资金查询刷新间隔
        /// </summary>
        public static int GetUserMoneyInterval = 140*IntervalRatio;

        /// <summary>
        /// 委托刷新间隔
        /// </summary>
        public static int GetMyTrustOrderInterval = 500 * IntervalRatio;

        /// <summary>
        /// 委托刷新间隔2（GetMyTradeOrderForMerge）
        /// </summary>
        public static int GetMyTradeOrderForMergeInterval = 500 * IntervalRatio;


        public static string AppIcon { get; set; }

        /// <summary>
        /// 辅助线显示
        /// </summary>
        public static bool LineDrawingShowFlag { get; set; }
        /// <summary>
        /// The only flag here that defaults to true, so scrolling into view is on until it is
        /// turned off.
        /// </summary>
        public static bool ScrollIntoViewFlag { get; set; } = true;
    }


    /// <summary>
    /// 预警设置
    /// </summary>
    public class QuoteAlert
    {
        public string Id { set; get; }

        public int GoodsId { set; get; }

        public int GoodsItemId { set; get; }

        public string GoodsName { set; get; }

        public string GoodsCode { set; get; }

        public string CurrentDominantContract { set; get; }

        public string AlertType { set; get; }

        public string CreateDate { set; get; }

        public string LastAlertDate { set; get; }

        public string AlertStatus { set; get; }

        public bool PriceCeiling1Status { set; get; }

        public double? PriceCeiling1 { set; get; }

        public bool PriceFloor1Status { set; get; }

        public double? PriceFloor1 { set; get; }

        public bool PriceCeiling2Status { set; get; }

        public double? PriceCeiling2 { set; get; }

        public bool PriceFloor2Status { set; get; }

        public double? PriceFloor2 { set; get; }

        public bool NumberStatus { set; get; }

        public double? Number { set; get; }

        public bool PositionStatus { set; get; }

        public double? PositionLimit { set; get; }

        public bool VolumeStatus { set; get; }

        public double? Volume { set; get; }

        public bool LimitUpStatus { set; get; }

        /// <summary>
        /// A percentage compared against ChangeRange × 100, so 3 means a 3 percent rise.
        /// </summary>
        public double? LimitUp { set; get; }

        public bool LimitDownStatus { set; get; }

        /// <summary>
        /// A positive percentage. CheckAlert negates it before comparing, so 2 means a drop of 2
        /// percent or more.
        /// </summary>
        public double? LimitDown { set; get; }

    }

    /// <summary>
    /// 预警历史
    /// </summary>
    public class QuoteAlertHis
    {
        public string GoodsCode { set; get; }

        public string CurrentDominantContract { set; get; }

        /// <summary>
        /// 提示时间 
        /// </summary>
        public string LastAlertDate { set; get; }

        /// <summary>
        /// 提示文案 
        /// </summary>
        public string AlertMessage { set; get; }


    }

    /// <summary>
    /// One drawing-tool entry: Key is an image resource path, Value the label shown, and Mode the
    /// LineMode set when the tool is chosen.
    /// </summary>
    public class LineItem
    {
        public string Key { get; set; }
        public string Value { get; set; }
        public LineMode Mode { get; set; }
    }

}
