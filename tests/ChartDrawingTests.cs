using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text;
using IxreTo;
using Xunit;

namespace AlsaRix.Tests
{
    /// <summary>
    /// The K-line chart's data: the drawings file (ThumbChart.SaveThumb / LoadThumb write and read a JSON
    /// List&lt;ThumbModel&gt; with DataContractJsonSerializer) and the bar's indicator store.
    /// The indicator calculations themselves are private methods of ChartView, a WPF UserControl, and cannot run here.
    /// </summary>
    public class ChartDrawingTests
    {
        private static List<ThumbModel> Drawings()
        {
            return new List<ThumbModel>
            {
                new ThumbModel
                {
                    Name = "2026/12/10 09:31:00",
                    Mode = LineMode.Segment,
                    Points = new List<PointModel>
                    {
                        new PointModel { Date = new DateTime(2026, 12, 10, 9, 30, 0), Offset = 0.25, Value = 3521.5 },
                        new PointModel { Date = new DateTime(2026, 12, 10, 9, 45, 0), Offset = 0.5, Value = 3530 },
                    },
                },
                new ThumbModel
                {
                    Name = "1024",
                    Mode = LineMode.PlaceOrder,
                    Points = new List<PointModel> { new PointModel { Date = new DateTime(2026, 12, 10, 10, 0, 0), Offset = 0, Value = 3500 } },
                    Dic = new Dictionary<string, string> { { "BoardLogCount", "2" }, { "IsAction", "0" }, { "UpDown", "1" } },
                    MomentFlag = true,
                },
            };
        }

        private static string Save(List<ThumbModel> drawings)
        {
            var serializer = new DataContractJsonSerializer(typeof(List<ThumbModel>));
            using (var stream = new MemoryStream())
            {
                serializer.WriteObject(stream, drawings);
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        private static List<ThumbModel> Load(string json)
        {
            var serializer = new DataContractJsonSerializer(typeof(List<ThumbModel>));
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(json)))
            {
                return (List<ThumbModel>)serializer.ReadObject(stream);
            }
        }

        [Fact]
        public void Drawings_round_trip_through_the_file_format()
        {
            List<ThumbModel> loaded = Load(Save(Drawings()));

            Assert.Equal(2, loaded.Count);
            Assert.Equal("2026/12/10 09:31:00", loaded[0].Name);
            Assert.Equal(LineMode.Segment, loaded[0].Mode);
            Assert.Equal(new[] { 0.25, 0.5 }, loaded[0].Points.Select(p => p.Offset));
            Assert.Equal(new[] { 3521.5, 3530.0 }, loaded[0].Points.Select(p => p.Value));
            Assert.Equal(new DateTime(2026, 12, 10, 9, 45, 0), loaded[0].Points[1].Date.ToLocalTime());
            Assert.Null(loaded[0].Dic);
            Assert.Equal("2", loaded[1].Dic["BoardLogCount"]);
            Assert.Equal("1", loaded[1].Dic["UpDown"]);
        }

        [Fact]
        public void The_file_holds_the_line_and_its_points_but_not_the_moment_flag()
        {
            string json = Save(Drawings());

            foreach (string field in new[] { "\"Name\"", "\"Mode\"", "\"Points\"", "\"Date\"", "\"Offset\"", "\"Value\"", "\"Dic\"" })
            {
                Assert.Contains(field, json);
            }
            Assert.DoesNotContain("MomentFlag", json);
            Assert.False(Load(json)[1].MomentFlag);
            Assert.Contains("\"Mode\":" + (int)LineMode.PlaceOrder, json);
        }

        [Fact]
        public void A_bar_answers_missing_indicators_with_the_default()
        {
            var bar = new Stock { Close = 10 };
            bar.Index["MA5"] = 9.5;

            Assert.Equal(9.5, bar.TryGetIndex("MA5"));
            Assert.Equal(0, bar.TryGetIndex("DIFF"));
            Assert.Equal(-1, bar.TryGetIndex("DIFF", -1));
        }
    }
}
