/*
 * Static colour settings shared across the program, kept as hex strings and, for the positive,
 * doji and negative lines, also as ready-made brushes. Each of those three brushes is built from
 * the same hex text as its matching String field. Changing one of a pair without the other makes
 * them disagree. All members are public mutable fields, so a change is seen by every later reader.
 */
using System;
using System.Windows.Media;

namespace IxreTo.Skin
{
    public static class BrushManager
    {
        /// <summary>
        /// The brushes are created once, when the class is first used. A malformed hex string here
        /// makes ConvertFromString throw, and the class then fails to initialise.
        /// </summary>
        public static Brush PositiveLine = new SolidColorBrush(
           (Color)ColorConverter.ConvertFromString("#FF3C39"));

        public static String PositiveLineColor = "#FF3C39";

        public static Brush DojiLine = new SolidColorBrush(
            (Color)ColorConverter.ConvertFromString("#FFFFFF"));

        public static String DojiLineColor = "#FFFFFF";

        public static Brush NegativeLine = new SolidColorBrush(
            (Color)ColorConverter.ConvertFromString("#00FFFF"));

        public static String NegativeLineColor = "#00FFFF";

        public static String TrendVolColor = "#DCDC0A"; //趋势线能量线颜色

        public static String PositiveVolColor = "#FF3C39";

        public static String NegativeVolColor = "#00FFFF";   //始终为蓝色

        public static String PositiveMACDColor = "#FF3C39";

        public static String NegativeMACDColor = "#00FFFF"; //始终为蓝色

        public static String Curve1Color = "#FCFCFC";

        public static String Curve2Color = "#FFFF00";

        public static String Curve3Color = "#FF00FF";

        public static String Curve4Color = "#00FF00";

        public static String Curve5Color = "#8080DD";

        public static String Curve6Color = "#FF8000";

        public static String Curve7Color = "#000080";

        public static String Curve8Color = "#800080";

        /// <summary>
        /// The only numeric setting among the colours.
        /// </summary>
        public static double CurveThinkness = 1;

        public static String BDTH1Color = "#FF3C39";

        public static String BDTH2Color = "#00FF00";

    }
}
