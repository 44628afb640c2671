/*
 * Rebuilds every stored drawing on the chart from its ThumbModel. UpdateThumb holds the locker
 * lock, clears CanvasChart (and CircelChart when asked), then walks DrawingThumbList. For each
 * model it converts the data points to canvas positions with GetPoint, GetPointX, GetPointY or
 * Getba, and feeds them to the shared tool object for that LineMode through Create, then Patch and
 * Move. Most drawings are added twice, once built while the tool's IsHitTest is true and once
 * while it is false, and are tagged with the model Name; some modes also add TextThumb labels
 * holding computed price levels. Afterwards the handle Thumbs of the model named _selectName are
 * moved onto its new positions, chosen by the index in each handle's Tag. Errors in one model are
 * logged and skipped; any other error is logged and ends the refresh.
 */
namespace IxreTo.Chart
{
    #region

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Windows.Shapes;

    using IxreTo.Thumb;

    #endregion

    public partial class ThumbChart : UserControl
    {
        #region Public Methods and Operators

        /// <summary>
        /// 刷新图形
        /// </summary>
        public void UpdateThumb(bool removeFlag = false)
        {
            // All redrawing runs while holding locker, so it cannot interleave with other code
            // that locks the same object. Every early return and continue below still releases the
            // lock, because a C# lock statement expands to try/finally around Monitor.Enter and
            // Monitor.Exit.
            lock (locker)
            {
                // While DrawingFinishFlag is false the refresh is skipped entirely. Nothing is
                // cleared, so the canvas keeps showing whatever shapes it currently holds until a
                // later call finds the flag set.
                if (!DrawingFinishFlag)
                {
                    return;
                }

                // The drawing layer is always rebuilt from scratch. Every path, image and label is
                // regenerated from DrawingThumbList below, so any other child placed on
                // CanvasChart is removed by each refresh and must be re-added by its owner.
                this.CanvasChart.Children.Clear();
                // Handles on CircelChart normally survive a refresh and are only repositioned at
                // the end. Passing removeFlag true discards them as well, after which the
                // selection block below finds no Thumb to move and does nothing visible.
                if (removeFlag)
                {
                    this.CircelChart.Children.Clear();
                }

                // One Shape variable is reused for every path made in the loop. Each Create call
                // replaces it, so a path stays reachable only as a child of CanvasChart once the
                // next Create runs.
                Shape myPath = null;

                try
                {
                    if (null != DrawingThumbList)
                    {
                        // Models are drawn in list order. With equal ZIndex a later child of a
                        // Canvas is rendered above earlier ones, so drawings later in
                        // DrawingThumbList appear on top where they overlap.
                        foreach (var thumbModel in DrawingThumbList)
                        {
                            // Each model has its own try block. A model whose points cannot be
                            // converted, or whose data is incomplete, loses only the rest of its
                            // own drawing, while anything it added before the failure stays on the
                            // canvas.
                            try
                            {
                                var mode = thumbModel.Mode;

                                // Only modes that have a case here are drawn. A model whose Mode
                                // has no case adds nothing to the canvas and raises no error, and
                                // the loop moves on.
                                switch (mode)
                                {
                                    case LineMode.Arc:
                                        if (thumbModel.Points.Count > 0)
                                        {
                                            // Arc converts both points with GetPoint, passing the
                                            // model's whole point list as the second argument. The
                                            // first point anchors the shape in Create, and the
                                            // second stretches it through Move when the list holds
                                            // more than one point.
                                            var pt11 = this.GetPoint(thumbModel.Points[0], thumbModel.Points);
                                            var pt12 = this.GetPoint(thumbModel.Points[1], thumbModel.Points);
                                            // Each tool is drawn twice with the same points. The
                                            // flag is set before Create, so the first copy is
                                            // built while IsHitTest is true and the second while
                                            // it is false, and the tool is left at false
                                            // afterwards. The same pairing repeats in nearly every
                                            // case below.
                                            arc.IsHitTest = true;
                                            myPath = arc.Create(pt11, false);
                                            // Every path carries the model Name in Tag. This is
                                            // what ties a shape on the canvas back to its
                                            // ThumbModel, and it is the same Name that handles
                                            // compare through OnwerName.
                                            myPath.Tag = thumbModel.Name;
                                            if (thumbModel.Points.Count > 1)
                                            {
                                                // Move reshapes the path that Create just returned,
                                                // so that it reaches from the anchor pt11 to pt12.
                                                arc.Move(myPath, pt12);
                                            }
                                            this.CanvasChart.Children.Add(myPath);
                                            arc.IsHitTest = false;
                                            myPath = arc.Create(pt11, false);
                                            myPath.Tag = thumbModel.Name;
                                            if (thumbModel.Points.Count > 1)
                                            {
                                                arc.Move(myPath, pt12);
                                            }
                                            this.CanvasChart.Children.Add(myPath);
                                        }
                                        break;
                                    case LineMode.Resistance:
                                        if (thumbModel.Points.Count > 0)
                                        {
                                            var pt21 = this.GetPoint(thumbModel.Points[0], thumbModel.Points);
                                            var pt22 = this.GetPoint(thumbModel.Points[1], thumbModel.Points);
                                            // Resistance skips the whole model with continue when
                                            // either converted X is exactly 0, so neither copy is
                                            // drawn. No handles are removed on this path, unlike
                                            // in the Line, Radial and Segment cases.
                                            if (pt21.X == 0 || pt22.X == 0)
                                            {
                                                continue;
                                            }
                                            // Apart from the zero-X guard, the resistance drawing
                                            // follows the same Create, Move and add sequence as
                                            // Arc, first with hit testing on and then with it off.
                                            resistance.IsHitTest = true;
                                            myPath = resistance.Create(pt21, false);
                                            myPath.Tag = thumbModel.Name;
                                            if (thumbModel.Points.Count > 1)
                                            {
                                                resistance.Move(myPath, pt22);
                                            }
                                            this.CanvasChart.Children.Add(myPath);
                                            resistance.IsHitTest = false;
                                            myPath = resistance.Create(pt21, false);
                                            myPath.Tag = thumbModel.Name;
                                            if (thumbModel.Points.Count > 1)
                                            {
                                                resistance.Move(myPath, pt22);
                                            }
                                            this.CanvasChart.Children.Add(myPath);
                                        }
                                        break;
                                    case LineMode.GanLine:
                                        if (thumbModel.Points.Count > 0)
                                        {
                                            var pt31 = this.GetPoint(thumbModel.Points[0], thumbModel.Points);
                                            var pt32 = this.GetPoint(thumbModel.Points[1], thumbModel.Points);
                                            // GanLine uses the same zero-X rule as Resistance. A
                                            // model with an X of exactly 0 on either point is
                                            // skipped silently and leaves its handles untouched.
                                            if (pt31.X == 0 || pt32.X == 0)
                                            {
                                                continue;
                                            }
                                            ganLine.IsHitTest = true;
                                            myPath = ganLine.Create(pt31, false);
                                            myPath.Tag = thumbModel.Name;
                                            if (thumbModel.Points.Count > 1)
                                            {
                                                ganLine.Move(myPath, pt32);
                                            }
                                            this.CanvasChart.Children.Add(myPath);
                                            ganLine.IsHitTest = false;
                                            myPath = ganLine.Create(pt31, false);
                                            myPath.Tag = thumbModel.Name;
                                            if (thumbModel.Points.Count > 1)
                                            {
                                                ganLine.Move(myPath, pt32);
                                            }
                                            this.CanvasChart.Children.Add(myPath);
                                        }
                                        break;
                                    case LineMode.Flyback:
                                        if (thumbModel.Points.Count > 0)
                                        {
                                            var pt111 = new Point();
                                            var pt11B = new Point();
                                            var pt11R = new Point();
                                            var pt1B0 = new Point();
                                            var pt1B1 = new Point();
                                            var pt1B2 = new Point();
                                            var pt1R0 = new Point();
                                            var pt1R1 = new Point();
                                            var pt1R2 = new Point();
                                            // Flyback builds a channel from a line. Getba receives
                                            // only the two dates, and its result is used
                                            // throughout as y = ba.Item1 × x + ba.Item2 in canvas
                                            // units. When Getba returns null the model is skipped.
                                            var ba = this.Getba(
                                                         thumbModel.Points[0].Date,
                                                         thumbModel.Points[1].Date);
                                            if (ba == null)
                                            {
                                                continue;
                                            }
                                            // 1的Y值
                                            pt11B = this.GetPointX(thumbModel.Points[0]);
                                            // The converted Y of the first point is replaced by
                                            // the line's Y at its X, so the base edge runs exactly
                                            // along the line. pt11R does the same for the second
                                            // point, and pt1R0 carries the line to the right
                                            // border at ActualWidth.
                                            pt11B.Y = ba.Item1 * pt11B.X + ba.Item2;
                                            pt11R = this.GetPointX(thumbModel.Points[1]);
                                            pt11R.Y = ba.Item1 * pt11R.X + ba.Item2;
                                            pt1R0.X = this.ActualWidth;
                                            pt1R0.Y = ba.Item1 * pt1R0.X + ba.Item2;
                                            // GetMax is asked about the span between the two
                                            // dates. Its Date and High become a PointModel with
                                            // Offset 0.5, which GetPoint turns into the canvas
                                            // position of that high.
                                            var Bp = this.GetMax(
                                                thumbModel.Points[0].Date,
                                                thumbModel.Points[1].Date);
                                            PointModel maxp = new PointModel
                                                                  {
                                                                      Date
                                                                          =
                                                                          Bp
                                                                          .Date,
                                                                      Value
                                                                          =
                                                                          Bp.High,
                                                                      Offset
                                                                          =
                                                                          0.5
                                                                  };
                                            // GetPoint is called with a null list here, while the
                                            // anchors in most other cases pass the model's own
                                            // points.
                                            var maxpt = GetPoint(maxp, null);
                                            // dddMax is the vertical gap between the line and the
                                            // high at the high's X. Example: line y = 0.5x + 100
                                            // and the high at (200, 150): the line is at 200
                                            // there, so dddMax = 50. pt1B1, pt1R1 and pt111 then
                                            // sit 50 units higher on screen, because WPF canvas Y
                                            // grows downward.
                                            var dddMax = ba.Item1 * maxpt.X
                                                         + ba.Item2 - maxpt.Y;
                                            pt1B1 = new Point();
                                            pt1B1.X = pt11B.X;
                                            pt1B1.Y = pt11B.Y - dddMax;
                                            pt1R1 = new Point();
                                            pt1R1.X = pt11R.X;
                                            pt1R1.Y = pt11R.Y - dddMax;
                                            // pt111 is the upper edge carried to the right border.
                                            // It takes the line's Y at ActualWidth, as stored in
                                            // pt1R0, and shifts it by the same dddMax.
                                            pt111.X = this.ActualWidth;
                                            pt111.Y = pt1R0.Y - dddMax;
                                            // The low side mirrors the high side. GetMin gives the
                                            // record whose Low is converted, and the gap between
                                            // the line and that low offsets the second edge.
                                            var Bp1 = this.GetMin(
                                                thumbModel.Points[0].Date,
                                                thumbModel.Points[1].Date);
                                            
                                            PointModel minp = new PointModel() {Date = Bp1.Date, Value = Bp1.Low, Offset = 0.5};

                                            
                                            var minpt = GetPoint(minp, null);
                                            // Example on the same line: a low drawn at (200, 230)
                                            // gives dddLow = 200 − 230 = −30. Subtracting a
                                            // negative gap puts pt1B2, pt1R2 and pt1B0 30 units
                                            // below the line.
                                            var dddLow = ba.Item1 * minpt.X + ba.Item2  - minpt.Y;
                                            pt1B2 = new Point();
                                            pt1B2.X = pt11B.X;
                                            pt1B2.Y = pt11B.Y - dddLow;
                                            pt1R2 = new Point();
                                            pt1R2.X = pt11R.X;
                                            pt1R2.Y = pt11R.Y - dddLow;

                                            // pt1B0 carries the lower edge to the right border
                                            // from pt1R0, just as pt111 does for the upper edge.
                                            pt1B0.X = this.ActualWidth;
                                            pt1B0.Y = pt1R0.Y - dddLow;
                                            flyback.IsHitTest = true;
                                            // The flyback tool produces four paths per model.
                                            // Create(…, false) is followed by Move with six points
                                            // between the two dates; only this first path receives
                                            // the model Name as Tag. Each path here is added to
                                            // the canvas before Move shapes it.
                                            myPath = flyback.Create(new Point(), false);
                                            myPath.Tag = thumbModel.Name;
                                            this.CanvasChart.Children.Add(myPath);
                                            flyback.Move(myPath, pt11B, pt11R, pt1B2, pt1R2, pt1B1, pt1R1);
                                            // The second path, created with true, is moved with
                                            // the six points running from the second date to the
                                            // right border, in the order pt11R, pt1R0, pt1R2,
                                            // pt1B0, pt1R1, pt111.
                                            myPath = flyback.Create(new Point(), true);
                                            this.CanvasChart.Children.Add(myPath);
                                            flyback.Move(myPath, pt11R, pt1R0, pt1R2, pt1B0, pt1R1, pt111);
                                            // The two-path sequence repeats with IsHitTest false.
                                            // These two copies are also added without a Tag.
                                            flyback.IsHitTest = false;
                                            myPath = flyback.Create(new Point(), false);
                                            this.CanvasChart.Children.Add(myPath);
                                            flyback.Move(myPath, pt11B, pt11R, pt1B2, pt1R2, pt1B1, pt1R1);
                                            myPath = flyback.Create(new Point(), true);
                                            this.CanvasChart.Children.Add(myPath);
                                            flyback.Move(myPath, pt11R, pt1R0, pt1R2, pt1B0, pt1R1, pt111);
                                        }
                                        break;
                                    case LineMode.Wave:
                                        if (thumbModel.Points.Count > 0)
                                        {
                                            // Wave reads three points through GetPointY with no
                                            // list. dd = 15 is the number of pixels by which each
                                            // level label is raised above its computed Y.
                                            var dd = 15.0;
                                            var pt51 = this.GetPointY(thumbModel.Points[0], null);
                                            var pt52 = this.GetPointY(thumbModel.Points[1], null);
                                            var pt53 = this.GetPointY(thumbModel.Points[2], null);
                                            // A zero X on any of the three points skips the model
                                            // without touching its handles.
                                            if (pt51.X == 0 || pt52.X == 0 || pt53.X == 0)
                                            {
                                                continue;
                                            }
                                            wave.IsHitTest = true;
                                            myPath = wave.Create(pt51, false);
                                            myPath.Tag = thumbModel.Name;
                                            // The tool takes the middle and last vertices through
                                            // Patch, between Create and Move. The order Create,
                                            // Patch, Patch, Move is repeated for each copy,
                                            // because the shared tool holds that state between the
                                            // calls.
                                            wave.Patch(pt52);
                                            wave.Patch(pt53);
                                            wave.Move(myPath, pt53);
                                            this.CanvasChart.Children.Add(myPath);
                                            wave.IsHitTest = false;
                                            myPath = wave.Create(pt51, false);
                                            myPath.Tag = thumbModel.Name;
                                            wave.Patch(pt52);
                                            wave.Patch(pt53);
                                            wave.Move(myPath, pt53);
                                            this.CanvasChart.Children.Add(myPath);
                                            TextThumb tb = new TextThumb();
                                            tb = new TextThumb();
                                            // The first two points get value labels with prec
                                            // decimals. Each label is placed TWave.LeftOff to the
                                            // right of its point and TWave.UpOff above it.
                                            tb.textMsg.Text = Convert.ToDouble(thumbModel.Points[0].Value).ToString($"F{prec}");
                                            Canvas.SetLeft(tb, pt51.X + TWave.LeftOff);
                                            Canvas.SetTop(tb, pt51.Y - TWave.UpOff);
                                            this.CanvasChart.Children.Add(tb);
                                            tb = new TextThumb();
                                            tb.textMsg.Text = Convert.ToDouble(thumbModel.Points[1].Value).ToString($"F{prec}");
                                            Canvas.SetLeft(tb, pt52.X + TWave.LeftOff);
                                            Canvas.SetTop(tb, pt52.Y - TWave.UpOff);
                                            this.CanvasChart.Children.Add(tb);
                                            // Levels are projected from the third point by
                                            // multiples of the first leg. Example: values 100, 120
                                            // and 110 give nValue 20, so the 38.2% level is
                                            // 117.64, the 100% level is 130 and the 200% level is
                                            // 150.
                                            var nValue = thumbModel.Points[1].Value
                                                         - thumbModel.Points[0].Value;
                                            var Carce = thumbModel.Points[2].Value;
                                            // Multiplying by 0 keeps the 0% level in the same form
                                            // as the others. Its value is simply the third point's
                                            // value.
                                            var C62 = nValue * 0 + Carce;
                                            var C382 = nValue * 0.382 + Carce;
                                            var C618 = nValue * 0.618 + Carce;
                                            var C100 = nValue * 1 + Carce;
                                            var C1382 = nValue * 1.382 + Carce;
                                            var C1618 = nValue * 1.618 + Carce;
                                            var C200 = nValue * 2.000 + Carce;
                                            // Each level is mapped to canvas Y linearly, with
                                            // MaxValue at the top (0) and MinValue at
                                            // ActualHeight. Example: MaxValue 140, MinValue 100,
                                            // height 400 and level 130 give (140 − 130) / 40 × 400
                                            // = 100, and subtracting dd puts the label's top at
                                            // 85.
                                            var Y62 = (MaxValue - C62) / (MaxValue - MinValue) * this.ActualHeight
                                                      - dd;
                                            var Y382 = (MaxValue - C382) / (MaxValue - MinValue) * this.ActualHeight
                                                       - dd;
                                            var Y618 = (MaxValue - C618) / (MaxValue - MinValue) * this.ActualHeight
                                                       - dd;
                                            var Y100 = (MaxValue - C100) / (MaxValue - MinValue) * this.ActualHeight
                                                       - dd;
                                            var Y1382 = (MaxValue - C1382) / (MaxValue - MinValue) * this.ActualHeight
                                                        - dd;
                                            var Y1618 = (MaxValue - C1618) / (MaxValue - MinValue) * this.ActualHeight
                                                        - dd;
                                            var Y200 = (MaxValue - C200) / (MaxValue - MinValue) * this.ActualHeight
                                                       - dd;
                                            // All seven level labels share one X, the third
                                            // point's X plus TWave.LeftOff, and stack vertically
                                            // at their level heights. The label text is the
                                            // percentage followed by the level value with prec
                                            // decimals.
                                            tb = new TextThumb();
                                            tb.textMsg.Text = "0.00%    " + C62.ToString($"F{prec}");
                                            Canvas.SetLeft(tb, pt53.X + TWave.LeftOff);
                                            Canvas.SetTop(tb, Y62);
                                            this.CanvasChart.Children.Add(tb);
                                            tb = new TextThumb();
                                            tb.textMsg.Text = "38.20%    " + C382.ToString($"F{prec}");
                                            Canvas.SetLeft(tb, pt53.X + TWave.LeftOff);
                                            Canvas.SetTop(tb, Y382);
                                            this.CanvasChart.Children.Add(tb);
                                            tb = new TextThumb();
                                            tb.textMsg.Text = "61.80%    " + C618.ToString($"F{prec}");
                                            Canvas.SetLeft(tb, pt53.X + TWave.LeftOff);
                                            Canvas.SetTop(tb, Y618);
                                            this.CanvasChart.Children.Add(tb);
                                            tb = new TextThumb();
                                            tb.textMsg.Text = "100.00%    " + C100.ToString($"F{prec}");
                                            Canvas.SetLeft(tb, pt53.X + TWave.LeftOff);
                                            Canvas.SetTop(tb, Y100);
                                            this.CanvasChart.Children.Add(tb);
                                            tb = new TextThumb();
                                            tb.textMsg.Text = "138.20%    " + C1382.ToString($"F{prec}");
                                            Canvas.SetLeft(tb, pt53.X + TWave.LeftOff);
                                            Canvas.SetTop(tb, Y1382);
                                            this.CanvasChart.Children.Add(tb);
                                            tb = new TextThumb();
                                            tb.textMsg.Text = "161.80%    " + C1618.ToString($"F{prec}");
                                            Canvas.SetLeft(tb, pt53.X + TWave.LeftOff);
                                            Canvas.SetTop(tb, Y1618);
                                            this.CanvasChart.Children.Add(tb);
                                            tb = new TextThumb();
                                            tb.textMsg.Text = "200.00%    " + C200.ToString($"F{prec}");
                                            Canvas.SetLeft(tb, pt53.X + TWave.LeftOff);
                                            Canvas.SetTop(tb, Y200);
                                            this.CanvasChart.Children.Add(tb);
                                        }
                                        break;
                                    case LineMode.UpAngle:
                                        if (thumbModel.Points.Count > 0)
                                        {
                                            // UpAngle needs only one point. If GetPointY gives an
                                            // X at or left of 0, every handle on CircelChart whose
                                            // OnwerName matches this model's Name is removed and
                                            // the model is skipped.
                                            var pt51 = this.GetPointY(thumbModel.Points[0], null);
                                            if (pt51.X <= 0)
                                            {
                                                // Matching handles are collected first and removed
                                                // afterwards. Removing children from a
                                                // UIElementCollection while a foreach is enumerating
                                                // it would make the enumerator throw.
                                                List<UIElement> ds = new List<UIElement>();
                                                foreach (var ch in this.CircelChart.Children)
                                                {
                                                    var cd = ch as Thumb;
                                                    if (cd != null)
                                                    {
                                                        if (cd.OnwerName == thumbModel.Name)
                                                        {
                                                            ds.Add(cd);
                                                        }
                                                    }
                                                }
                                                if (ds.Count > 0)
                                                {
                                                    foreach (var d in ds)
                                                    {
                                                        this.CircelChart.Children.Remove(d);
                                                    }
                                                }
                                                continue;
                                            }
                                            upAngle.IsHitTest = true;
                                            myPath = upAngle.Create(pt51, false);
                                            myPath.Tag = thumbModel.Name;
                                            if (thumbModel.Points.Count > 1)
                                            {
                                                // Move is given the same point that Create used, so
                                                // the shape is reshaped onto its own anchor rather
                                                // than toward a second point.
                                                upAngle.Move(myPath, pt51);
                                            }
                                            this.CanvasChart.Children.Add(myPath);
                                            upAngle.IsHitTest = false;
                                            myPath = upAngle.Create(pt51, false);
                                            myPath.Tag = thumbModel.Name;
                                            if (thumbModel.Points.Count > 1)
                                            {
                                                upAngle.Move(myPath, pt51);
                                            }
                                            this.CanvasChart.Children.Add(myPath);
                                        }
                                        break;
                                    case LineMode.DowAngle:
                                        if (thumbModel.Points.Count > 0)
                                        {
                                            // DowAngle applies the same removal of this model's
                                            // handles as UpAngle when the converted X is at or
                                            // below 0.
                                            var pt51 = this.GetPointY(thumbModel.Points[0], null);
                                            if (pt51.X <= 0)
                                            {
                                                List<UIElement> ds = new List<UIElement>();
                                                foreach (var ch in this.CircelChart.Children)
                                                {
                                                    var cd = ch as Thumb;
                                                    if (cd != null)
                                                    {
                                                        if (cd.OnwerName == thumbModel.Name)
                                                        {
                                                            ds.Add(cd);
                                                        }
                                                    }
                                                }
                                                if (ds.Count > 0)
                                                {
                                                    foreach (var d in ds)
                                                    {
                                                        this.CircelChart.Children.Remove(d);
                                                    }
                                                }
                                                continue;

                                            }
                                            // Unlike UpAngle, the down-angle shape is never passed
                                            // to Move. Both copies come straight from Create at
                                            // pt51.
                                            dowAngel.IsHitTest = true;
                                            myPath = dowAngel.Create(pt51, false);
                                            myPath.Tag = thumbModel.Name;
                                            this.CanvasChart.Children.Add(myPath);
                                            dowAngel.IsHitTest = false;
                                            myPath = dowAngel.Create(pt51, false);
                                            myPath.Tag = thumbModel.Name;
                                            this.CanvasChart.Children.Add(myPath);
                                        }
                                        break;
                                    case LineMode.Line:
                                        if (thumbModel.Points.Count > 0)
                                        {
                                            line.IsHitTest = true;
                                            var pt11 = this.GetPoint(thumbModel.Points[0], thumbModel.Points);
                                            var pt12 = this.GetPoint(thumbModel.Points[1], thumbModel.Points);
                                            // Line does not skip on a zero X outright. Only when
                                            // the two dates differ and the X values lie within two
                                            // PartWidth of each other are this model's handles
                                            // removed. Example: PartWidth 8 and X values 0 and 12
                                            // give |0 − 12| = 12 < 16, so the removal runs.
                                            if (pt11.X == 0 || pt12.X == 0)
                                            {
                                                if (thumbModel.Points[0].Date != thumbModel.Points[1].Date
                                                    && Math.Abs(pt11.X - pt12.X) < 2 * PartWidth)
                                                {
                                                    List<UIElement> ds = new List<UIElement>();
                                                    foreach (var ch in this.CircelChart.Children)
                                                    {
                                                        var cd = ch as Thumb;
                                                        if (cd != null)
                                                        {
                                                            if (cd.OnwerName == thumbModel.Name)
                                                            {
                                                                ds.Add(cd);
                                                            }
                                                        }
                                                    }
                                                    if (ds.Count > 0)
                                                    {
                                                        foreach (var d in ds)
                                                        {
                                                            this.CircelChart.Children.Remove(d);
                                                        }
                                                        // The model is skipped only when at least one handle
                                                        // was found and removed. With no matching handle, or
                                                        // when the distance test fails, the line is still
                                                        // drawn from the zero X.
                                                        continue;
                                                    }
                                                }
                                            }
                                            // The normal line path follows the Arc pattern: Create
                                            // at pt11, Move to pt12 when a second point exists,
                                            // then the same again with hit testing off.
                                            myPath = line.Create(pt11, false);
                                            myPath.Tag = thumbModel.Name;
                                            if (thumbModel.Points.Count > 1)
                                            {
                                                line.Move(myPath, pt12);
                                            }
                                            this.CanvasChart.Children.Add(myPath);
                                            line.IsHitTest = false;
                                            myPath = line.Create(pt11, false);
                                            myPath.Tag = thumbModel.Name;
                                            if (thumbModel.Points.Count > 1)
                                            {
                                                line.Move(myPath, pt12);
                                            }
                                            this.CanvasChart.Children.Add(myPath);
                                        }
                                        break;
                                    case LineMode.Radial:
                                        // Radial requires two points before reading them, while
                                        // the sibling cases test only for a non-empty list. It
                                        // then applies the same zero-X and handle-removal rule as
                                        // Line.
                                        if (thumbModel.Points.Count > 1)
                                        {
                                            var pt11 = this.GetPoint(thumbModel.Points[0], thumbModel.Points);
                                            var pt12 = this.GetPoint(thumbModel.Points[1], thumbModel.Points);
                                            if (pt11.X == 0 || pt12.X == 0)
                                            {
                                                if (thumbModel.Points[0].Date != thumbModel.Points[1].Date
                                                    && Math.Abs(pt11.X - pt12.X) < 2 * PartWidth)
                                                {
                                                    List<UIElement> ds = new List<UIElement>();
                                                    foreach (var ch in this.CircelChart.Children)
                                                    {
                                                        var cd = ch as Thumb;
                                                        if (cd != null)
                                                        {
                                                            if (cd.OnwerName == thumbModel.Name)
                                                            {
                                                                ds.Add(cd);
                                                            }
                                                        }
                                                    }
                                                    if (ds.Count > 0)
                                                    {
                                                        foreach (var d in ds)
                                                        {
                                                            this.CircelChart.Children.Remove(d);
                                                        }
                                                        continue;
                                                    }
                                                }
                                            }
                                            // Radial is drawn like Line, with the shared radial
                                            // tool in place of line. IsHitTest is set just before
                                            // the first Create.
                                            radial.IsHitTest = true;
                                            myPath = radial.Create(pt11, false);
                                            myPath.Tag = thumbModel.Name;
                                            if (thumbModel.Points.Count > 1)
                                            {
                                                radial.Move(myPath, pt12);
                                            }
                                            this.CanvasChart.Children.Add(myPath);
                                            radial.IsHitTest = false;
                                            myPath = radial.Create(pt11, false);
                                            myPath.Tag = thumbModel.Name;
                                            if (thumbModel.Points.Count > 1)
                                            {
                                                radial.Move(myPath, pt12);
                                            }
                                            this.CanvasChart.Children.Add(myPath);
                                        }
                                        break;
                                    case LineMode.Segment:
                                        if (thumbModel.Points.Count > 0)
                                        {
                                            var pt11 = this.GetPoint(thumbModel.Points[0], thumbModel.Points);
                                            var pt12 = this.GetPoint(thumbModel.Points[1], thumbModel.Points);
                                            if (pt11.X == 0 || pt12.X == 0)
                                            {
                                                // Segment uses the same zero-X rule as Line and
                                                // Radial. Handles are removed, and the model
                                                // skipped, only when the dates differ, the X values
                                                // are within two PartWidth and a matching handle
                                                // exists.
                                                if (thumbModel.Points[0].Date != thumbModel.Points[1].Date
                                                    && Math.Abs(pt11.X - pt12.X) < 2 * PartWidth)
                                                {
                                                    List<UIElement> ds = new List<UIElement>();
                                                    foreach (var ch in this.CircelChart.Children)
                                                    {
                                                        var cd = ch as Thumb;
                                                        if (cd != null)
                                                        {
                                                            if (cd.OnwerName == thumbModel.Name)
                                                            {
                                                                ds.Add(cd);
                                                            }
                                                        }
                                                    }
                                                    if (ds.Count > 0)
                                                    {
                                                        foreach (var d in ds)
                                                        {
                                                            this.CircelChart.Children.Remove(d);
                                                        }
                                                        continue;
                                                    }
                                                }
                                            }
                                            segment.IsHitTest = true;
                                            myPath = segment.Create(pt11, false);
                                            myPath.Tag = thumbModel.Name;
                                            if (thumbModel.Points.Count > 1)
                                            {
                                                segment.Move(myPath, pt12);
                                            }
                                            this.CanvasChart.Children.Add(myPath);
                                            segment.IsHitTest = false;
                                            myPath = segment.Create(pt11, false);
                                            myPath.Tag = thumbModel.Name;
                                            if (thumbModel.Points.Count > 1)
                                            {
                                                segment.Move(myPath, pt12);
                                            }
                                            this.CanvasChart.Children.Add(myPath);
                                        }
                                        break;
                                    case LineMode.Ruler:
                                        if (thumbModel.Points.Count > 0)
                                        {
                                            var pt11 = this.GetPoint(thumbModel.Points[0], thumbModel.Points);
                                            var pt12 = this.GetPoint(thumbModel.Points[1], thumbModel.Points);
                                            // Ruler skips the model on an X of exactly 0, without
                                            // removing handles.
                                            if (pt11.X == 0 || pt12.X == 0)
                                            {
                                                continue;
                                            }
                                            // cz is the change in value and bfb the percent
                                            // change, both measured from the point that lies
                                            // further left on the canvas. Example: left value 100
                                            // and right value 105 give cz 5 and bfb 5. If
                                            // Points[0] is drawn to the right of Points[1], the
                                            // roles swap so that Points[1] becomes the base.
                                            var cz = thumbModel.Points[1].Value - thumbModel.Points[0].Value;
                                            var bfb = ((thumbModel.Points[1].Value - thumbModel.Points[0].Value)
                                                       / thumbModel.Points[0].Value) * 100;
                                            if (pt11.X > pt12.X)
                                            {
                                                cz = thumbModel.Points[0].Value - thumbModel.Points[1].Value;
                                                bfb = ((thumbModel.Points[0].Value - thumbModel.Points[1].Value)
                                                       / thumbModel.Points[1].Value) * 100;
                                            }
                                            // The ruler's TextThumbList is read at indices 0 to 2
                                            // right after CreateTextList, so at least three
                                            // entries are needed. The labels are added to the
                                            // canvas before the ruler paths.
                                            ruler.CreateTextList();
                                            // Distance is counted in bars: the horizontal pixel
                                            // gap divided by PartWidth and rounded up. Example: a
                                            // gap of 47 with PartWidth 10 gives 4.7, shown as 5.
                                            ruler.TextThumbList[0].textMsg.Text = $@"距离:{Math.Ceiling((Math.Abs(pt11.X - pt12.X) / PartWidth))}";
                                            // The change is always shown with four decimals and
                                            // the percentage with two, whatever prec is set to.
                                            ruler.TextThumbList[1].textMsg.Text = "涨跌:" + cz.ToString("F4");
                                            ruler.TextThumbList[2].textMsg.Text = "涨幅:" + bfb.ToString("F2") + "%";
                                            this.CanvasChart.Children.Add(ruler.TextThumbList[0]);
                                            this.CanvasChart.Children.Add(ruler.TextThumbList[1]);
                                            this.CanvasChart.Children.Add(ruler.TextThumbList[2]);
                                            ruler.IsHitTest = true;
                                            myPath = ruler.Create(pt11, false);
                                            myPath.Tag = thumbModel.Name;
                                            if (thumbModel.Points.Count > 1)
                                            {
                                                ruler.Move(myPath, pt12);
                                            }
                                            this.CanvasChart.Children.Add(myPath);
                                            ruler.IsHitTest = false;
                                            myPath = ruler.Create(pt11, false);
                                            myPath.Tag = thumbModel.Name;
                                            if (thumbModel.Points.Count > 1)
                                            {
                                                ruler.Move(myPath, pt12);
                                            }
                                            this.CanvasChart.Children.Add(myPath);
                                        }
                                        break;
                                    case LineMode.Horizontal:
                                        if (thumbModel.Points.Count > 0)
                                        {
                                            horizontal.IsHitTest = true;
                                            // Horizontal uses only the Y that GetPointY gives for
                                            // the first point.
                                            var pt31 = this.GetPointY(thumbModel.Points[0], null);
                                            // X is fixed at ActualWidth, so the anchor handed to
                                            // Create sits at the right edge whatever the point's
                                            // date.
                                            myPath = horizontal.Create(new Point(this.ActualWidth, pt31.Y), false);
                                            myPath.Tag = thumbModel.Name;
                                            this.CanvasChart.Children.Add(myPath);
                                            horizontal.IsHitTest = false;
                                            myPath = horizontal.Create(new Point(this.ActualWidth, pt31.Y), false);
                                            myPath.Tag = thumbModel.Name;
                                            this.CanvasChart.Children.Add(myPath);
                                        }
                                        break;
                                    case LineMode.Vertical:
                                        if (thumbModel.Points.Count > 0)
                                        {
                                            vertical.IsHitTest = true;
                                            var pt31 = this.GetPointY(thumbModel.Points[0], null);
                                            // Vertical uses only X and anchors at the bottom edge
                                            // (ActualHeight). A point with X at or below 0 is
                                            // skipped without removing its handles.
                                            if (pt31.X <= 0)
                                            {
                                                continue;
                                            }
                                            myPath = vertical.Create(new Point(pt31.X, this.ActualHeight), false);
                                            myPath.Tag = thumbModel.Name;
                                            this.CanvasChart.Children.Add(myPath);
                                            vertical.IsHitTest = false;
                                            myPath = vertical.Create(new Point(pt31.X, this.ActualHeight), false);
                                            myPath.Tag = thumbModel.Name;
                                            this.CanvasChart.Children.Add(myPath);
                                        }
                                        break;
                                    case LineMode.CycleLine:
                                        // CycleLine needs two points. Both are converted with
                                        // GetPointX, so only their horizontal positions matter.
                                        if (thumbModel.Points.Count > 1)
                                        {
                                            var pt11 = this.GetPointX(thumbModel.Points[0]);
                                            var pt12 = this.GetPointX(thumbModel.Points[1]);
                                            // Points closer together than TCycleLine.MinX pixels
                                            // are skipped. This also keeps dx away from zero in
                                            // the division just below.
                                            if (Math.Abs(pt11.X - pt12.X) < IxreTo.Thumb.TCycleLine.MinX)
                                                continue;
                                            double dx = pt12.X - pt11.X;
                                            // count is how many periods of dx fit between the
                                            // second point and the edge that dx points toward.
                                            // Example: width 800, X 100 then 150 gives dx 50 and
                                            // count (800 − 150) / 50 = 13. Reversed, X 150 then
                                            // 100 gives dx −50 and count −100 / −50 = 2, counting
                                            // toward the left edge.
                                            double count = (this.ActualWidth - pt12.X) / dx;
                                            if (dx < 0)
                                            {
                                                count = -pt12.X / dx;
                                            }
                                            
                                            cycleLine.IsHitTest = true;
                                            // x2 is set to 0 before each copy, so a value left by
                                            // an earlier model or copy is not carried into this
                                            // one. The order Create at the first X, Patch with the
                                            // second point, then Create(…, true) and Move is the
                                            // same for both copies.
                                            cycleLine.x2 = 0;
                                            myPath = cycleLine.Create(new Point(pt11.X, this.ActualHeight), false);
                                            myPath.Tag = thumbModel.Name;
                                            this.CanvasChart.Children.Add(myPath);
                                            cycleLine.Patch(pt12);
                                            myPath = cycleLine.Create(new Point(pt12.X, this.ActualHeight), true);
                                            myPath.Tag = thumbModel.Name;
                                            // The second path, created with true at the second X,
                                            // receives pt12, dx and count in Move.
                                            cycleLine.Move(myPath,pt12,dx,count);                                            
                                            this.CanvasChart.Children.Add(myPath);
                                            cycleLine.IsHitTest = false;
                                            cycleLine.x2 = 0;
                                            myPath = cycleLine.Create(new Point(pt11.X, this.ActualHeight), false);
                                            myPath.Tag = thumbModel.Name;
                                            this.CanvasChart.Children.Add(myPath);
                                            cycleLine.Patch(pt12);
                                            myPath = cycleLine.Create(new Point(pt12.X, this.ActualHeight), true);
                                            myPath.Tag = thumbModel.Name;
                                            cycleLine.Move(myPath, pt12, dx, count);
                                            this.CanvasChart.Children.Add(myPath);
                                        }
                                        break;
                                    case LineMode.Fibonacci:
                                        if (thumbModel.Points.Count > 0)
                                        {

                                            // Fibonacci uses only the first point's X and anchors
                                            // every path at the bottom edge of the control.
                                            var pt11 = this.GetPointX(thumbModel.Points[0]);
                                            fibonacci.IsHitTest = true;
                                            // Two paths are made per pass: the overload taking
                                            // PartWidth with true first, then the plain Create
                                            // with false. The pair is repeated for IsHitTest true
                                            // and false, so four paths are added.
                                            myPath = fibonacci.Create(
                                                new Point(pt11.X, ActualHeight),
                                                PartWidth,
                                                true);
                                            myPath.Tag = thumbModel.Name;
                                            this.CanvasChart.Children.Add(myPath);
                                            myPath = fibonacci.Create(new Point(pt11.X, ActualHeight), false);
                                            myPath.Tag = thumbModel.Name;
                                            this.CanvasChart.Children.Add(myPath);
                                            fibonacci.IsHitTest = false;
                                            myPath = fibonacci.Create(
                                                new Point(pt11.X, ActualHeight),
                                                PartWidth,
                                                true);
                                            myPath.Tag = thumbModel.Name;
                                            this.CanvasChart.Children.Add(myPath);
                                            myPath = fibonacci.Create(new Point(pt11.X, ActualHeight), false);
                                            myPath.Tag = thumbModel.Name;
                                            this.CanvasChart.Children.Add(myPath);
                                        }
                                        break;
                                    case LineMode.Polyline:
                                        // Polyline has its own try. A failure while converting or
                                        // patching vertices clears every handle on CircelChart and
                                        // ends this case here, instead of reaching the per-model
                                        // catch.
                                        try
                                        {
                                            if (thumbModel.Points.Count > 0)
                                            {
                                                polyline.IsHitTest = true;
                                                var pt11 = this.GetPoint(thumbModel.Points[0], null);
                                                // The start point uses GetPoint with a null list.
                                                // All vertices are then converted the same way.
                                                myPath = polyline.Create(pt11, false);
                                                myPath.Tag = thumbModel.Name;
                                                if (thumbModel.Points.Count > 1)
                                                {
                                                    // The loop starts again at index 0, so the first
                                                    // point is given to Create and also patched in. Each
                                                    // Patch receives the path explicitly, unlike the
                                                    // Patch calls on the shared tools in other cases.
                                                    for (int i = 0; i < thumbModel.Points.Count; i++)
                                                    {
                                                        var pt12 = this.GetPoint(thumbModel.Points[i], null);
                                                        polyline.Patch(myPath, pt12);
                                                    }
                                                }
                                                if (DrawingFinishFlag == false && DrawingMode == LineMode.Polyline)
                                                {
                                                    polyline.Patch(myPath, GetPoint(thumbModel.Points.Last(),null));
                                                }
                                                this.CanvasChart.Children.Add(myPath);
                                                polyline.IsHitTest = false;
                                                myPath = polyline.Create(pt11, false);
                                                myPath.Tag = thumbModel.Name;
                                                if (thumbModel.Points.Count > 1)
                                                {
                                                    for (int i = 0; i < thumbModel.Points.Count; i++)
                                                    {
                                                        var pt12 = this.GetPoint(thumbModel.Points[i], null);
                                                        polyline.Patch(myPath, pt12);
                                                    }
                                                }
                                                if (DrawingFinishFlag == false && DrawingMode == LineMode.Polyline)
                                                {
                                                    polyline.Patch(myPath, GetPoint(thumbModel.Points.Last(), null));
                                                }
                                                this.CanvasChart.Children.Add(myPath);
                                            }
                                        }
                                        catch
                                        {
                                            this.CircelChart.Children.Clear();
                                        }

                                        break;
                                    case LineMode.Rectangle:
                                        if (thumbModel.Points.Count > 0)
                                        {
                                            rectangle.IsHitTest = true;
                                            // Rectangle converts both corners with GetPointY and
                                            // no list. The second corner is applied through Move
                                            // only when it exists.
                                            myPath = rectangle.Create(this.GetPointY(thumbModel.Points[0], null), false);
                                            myPath.Tag = thumbModel.Name;
                                            if (thumbModel.Points.Count > 1)
                                            {
                                                rectangle.Move(myPath, this.GetPointY(thumbModel.Points[1], null));
                                            }
                                            this.CanvasChart.Children.Add(myPath);
                                            rectangle.IsHitTest = false;
                                            myPath = rectangle.Create(this.GetPointY(thumbModel.Points[0], null), false);
                                            myPath.Tag = thumbModel.Name;
                                            if (thumbModel.Points.Count > 1)
                                            {
                                                rectangle.Move(myPath, this.GetPointY(thumbModel.Points[1], null));
                                            }
                                            this.CanvasChart.Children.Add(myPath);
                                        }
                                        break;
                                    case LineMode.Parallel:
                                        if (thumbModel.Points.Count > 0)
                                        {
                                            parallel.IsHitTest = true;
                                            // Parallel takes up to three points. The first two,
                                            // converted with the whole point list, set the base
                                            // line through Create and Patch. The third, converted
                                            // with a null list, sets the offset through Move.
                                            myPath = parallel.Create(this.GetPointY(thumbModel.Points[0], thumbModel.Points), false);
                                            myPath.Tag = thumbModel.Name;
                                            if (thumbModel.Points.Count > 1)
                                            {
                                                parallel.Patch(this.GetPointY(thumbModel.Points[1], thumbModel.Points));
                                            }
                                            if (thumbModel.Points.Count > 2)
                                            {
                                                parallel.Move(myPath, this.GetPointY(thumbModel.Points[2], null));
                                            }
                                            this.CanvasChart.Children.Add(myPath);
                                            parallel.IsHitTest = false;
                                            myPath = parallel.Create(this.GetPointY(thumbModel.Points[0], thumbModel.Points), false);
                                            myPath.Tag = thumbModel.Name;
                                            if (thumbModel.Points.Count > 1)
                                            {
                                                parallel.Patch(this.GetPointY(thumbModel.Points[1], thumbModel.Points));
                                            }
                                            if (thumbModel.Points.Count > 2)
                                            {
                                                parallel.Move(myPath, this.GetPointY(thumbModel.Points[2], null));
                                            }
                                            this.CanvasChart.Children.Add(myPath);
                                        }
                                        break;
                                    case LineMode.Passage:
                                        if (thumbModel.Points.Count > 0)
                                        {
                                            passage.IsHitTest = true;
                                            // Passage follows exactly the Parallel sequence with
                                            // its own shared tool. The order Create, Patch, then
                                            // Move matters because Patch feeds state into the tool
                                            // rather than into the path.
                                            myPath = passage.Create(this.GetPointY(thumbModel.Points[0], thumbModel.Points), false);
                                            myPath.Tag = thumbModel.Name;
                                            if (thumbModel.Points.Count > 1)
                                            {
                                                passage.Patch(this.GetPointY(thumbModel.Points[1], thumbModel.Points));
                                            }
                                            if (thumbModel.Points.Count > 2)
                                            {
                                                passage.Move(myPath, this.GetPointY(thumbModel.Points[2], null));
                                            }
                                            this.CanvasChart.Children.Add(myPath);
                                            passage.IsHitTest = false;
                                            myPath = passage.Create(this.GetPointY(thumbModel.Points[0], thumbModel.Points), false);
                                            myPath.Tag = thumbModel.Name;
                                            if (thumbModel.Points.Count > 1)
                                            {
                                                passage.Patch(this.GetPointY(thumbModel.Points[1], thumbModel.Points));
                                            }
                                            if (thumbModel.Points.Count > 2)
                                            {
                                                passage.Move(myPath, this.GetPointY(thumbModel.Points[2], null));
                                            }
                                            this.CanvasChart.Children.Add(myPath);
                                        }
                                        break;
                                    case LineMode.Golden:
                                        if (thumbModel.Points.Count > 0)
                                        {
                                            golden.IsHitTest = true;
                                            // Golden draws its shape from the two points and then
                                            // labels five levels between the first value and the
                                            // second.
                                            myPath = golden.Create(this.GetPointY(thumbModel.Points[0], null), false);
                                            myPath.Tag = thumbModel.Name;
                                            if (thumbModel.Points.Count > 1)
                                            {
                                                golden.Move(myPath, this.GetPointY(thumbModel.Points[1], null));
                                            }
                                            this.CanvasChart.Children.Add(myPath);
                                            golden.IsHitTest = false;
                                            myPath = golden.Create(this.GetPointY(thumbModel.Points[0], null), false);
                                            myPath.Tag = thumbModel.Name;
                                            if (thumbModel.Points.Count > 1)
                                            {
                                                golden.Move(myPath, this.GetPointY(thumbModel.Points[1], null));
                                            }
                                            this.CanvasChart.Children.Add(myPath);
                                            var dd = 15.0;
                                            // Each level is the first value plus a fraction of the
                                            // move. Example: values 100 and 120 give nValue 20, so
                                            // 0.382 yields 107.64 and 0.809 yields 116.18.
                                            var nValue = thumbModel.Points[1].Value
                                                         - thumbModel.Points[0].Value;
                                            var Carce = thumbModel.Points[0].Value;
                                            var Golden191 = nValue * 0.191 + Carce;
                                            var Golden382 = nValue * 0.382 + Carce;
                                            var Golden500 = nValue * 0.500 + Carce;
                                            var Golden618 = nValue * 0.618 + Carce;
                                            var Golden809 = nValue * 0.809 + Carce;
                                            // Level Y uses the same MaxValue/MinValue mapping as
                                            // Wave but without subtracting dd. The ratio text sits
                                            // on the level, and the price text is placed dd (15)
                                            // above it.
                                            var GoldenY191 = (MaxValue - Golden191) / (MaxValue - MinValue)
                                                             * this.ActualHeight;
                                            var GoldenY382 = (MaxValue - Golden382) / (MaxValue - MinValue)
                                                             * this.ActualHeight;
                                            var GoldenY500 = (MaxValue - Golden500) / (MaxValue - MinValue)
                                                             * this.ActualHeight;
                                            var GoldenY618 = (MaxValue - Golden618) / (MaxValue - MinValue)
                                                             * this.ActualHeight;
                                            var GoldenY809 = (MaxValue - Golden809) / (MaxValue - MinValue)
                                                             * this.ActualHeight;
                                            TextThumb tb = new TextThumb();

                                            tb = new TextThumb();

                                            // Labels are right-aligned and set TGolden.LeftOff in
                                            // from the right edge, so all of them line up in one
                                            // column near the border.
                                            tb.textMsg.TextAlignment = TextAlignment.Right;
                                            tb.textMsg.Text = "0.191";
                                            Canvas.SetLeft(tb, this.ActualWidth - TGolden.LeftOff);
                                            Canvas.SetTop(tb, GoldenY191);
                                            this.CanvasChart.Children.Add(tb);
                                            tb = new TextThumb();
                                            tb.textMsg.TextAlignment = TextAlignment.Right;
                                            tb.textMsg.Text = "0.382";
                                            Canvas.SetLeft(tb, this.ActualWidth - TGolden.LeftOff);
                                            Canvas.SetTop(tb, GoldenY382);
                                            this.CanvasChart.Children.Add(tb);
                                            tb = new TextThumb();
                                            tb.textMsg.TextAlignment = TextAlignment.Right;
                                            tb.textMsg.Text = "0.500";
                                            Canvas.SetLeft(tb, this.ActualWidth - TGolden.LeftOff);
                                            Canvas.SetTop(tb, GoldenY500);
                                            this.CanvasChart.Children.Add(tb);
                                            tb = new TextThumb();
                                            tb.textMsg.TextAlignment = TextAlignment.Right;
                                            tb.textMsg.Text = "0.618";
                                            Canvas.SetLeft(tb, this.ActualWidth - TGolden.LeftOff);
                                            Canvas.SetTop(tb, GoldenY618);
                                            this.CanvasChart.Children.Add(tb);
                                            tb = new TextThumb();
                                            tb.textMsg.TextAlignment = TextAlignment.Right;
                                            tb.textMsg.Text = "0.809";
                                            Canvas.SetLeft(tb, this.ActualWidth - TGolden.LeftOff);
                                            Canvas.SetTop(tb, GoldenY809);
                                            this.CanvasChart.Children.Add(tb);
                                            tb = new TextThumb();
                                            tb.textMsg.TextAlignment = TextAlignment.Right;
                                            // Price labels use prec decimals. Each shares its
                                            // ratio label's column but sits 15 units higher.
                                            tb.textMsg.Text = Golden191.ToString($"F{prec}");
                                            Canvas.SetLeft(tb, this.ActualWidth - TGolden.LeftOff);
                                            Canvas.SetTop(tb, GoldenY191 - dd);
                                            this.CanvasChart.Children.Add(tb);
                                            tb = new TextThumb();
                                            tb.textMsg.TextAlignment = TextAlignment.Right;
                                            tb.textMsg.Text = Golden382.ToString($"F{prec}");
                                            Canvas.SetLeft(tb, this.ActualWidth - TGolden.LeftOff);
                                            Canvas.SetTop(tb, GoldenY382 - dd);
                                            this.CanvasChart.Children.Add(tb);
                                            tb = new TextThumb();
                                            tb.textMsg.TextAlignment = TextAlignment.Right;
                                            tb.textMsg.Text = Golden500.ToString($"F{prec}");
                                            Canvas.SetLeft(tb, this.ActualWidth - TGolden.LeftOff);
                                            Canvas.SetTop(tb, GoldenY500 - dd);
                                            this.CanvasChart.Children.Add(tb);
                                            tb = new TextThumb();
                                            tb.textMsg.TextAlignment = TextAlignment.Right;
                                            tb.textMsg.Text = Golden618.ToString($"F{prec}");
                                            Canvas.SetLeft(tb, this.ActualWidth - TGolden.LeftOff);
                                            Canvas.SetTop(tb, GoldenY618 - dd);
                                            this.CanvasChart.Children.Add(tb);
                                            tb = new TextThumb();
                                            tb.textMsg.TextAlignment = TextAlignment.Right;
                                            tb.textMsg.Text = Golden809.ToString($"F{prec}");
                                            Canvas.SetLeft(tb, this.ActualWidth - TGolden.LeftOff);
                                            Canvas.SetTop(tb, GoldenY809 - dd);
                                            this.CanvasChart.Children.Add(tb);
                                        }
                                        break;
                                    case LineMode.Ratio:
                                        if (thumbModel.Points.Count > 0)
                                        {
                                            golden.IsHitTest = true;
                                            // Ratio reuses the golden tool for its shape and
                                            // changes only the levels, which are quarters of the
                                            // move from the first value.
                                            myPath = golden.Create(this.GetPointY(thumbModel.Points[0], null), false);
                                            myPath.Tag = thumbModel.Name;
                                            if (thumbModel.Points.Count > 1)
                                            {
                                                golden.Move(myPath, this.GetPointY(thumbModel.Points[1], null));
                                            }
                                            this.CanvasChart.Children.Add(myPath);
                                            golden.IsHitTest = false;
                                            myPath = golden.Create(this.GetPointY(thumbModel.Points[0], null), false);
                                            myPath.Tag = thumbModel.Name;
                                            if (thumbModel.Points.Count > 1)
                                            {
                                                golden.Move(myPath, this.GetPointY(thumbModel.Points[1], null));
                                            }
                                            this.CanvasChart.Children.Add(myPath);
                                            var dd = 15.0;
                                            var nValue = thumbModel.Points[1].Value
                                                         - thumbModel.Points[0].Value;
                                            var Carce = thumbModel.Points[0].Value;
                                            // Example: values 200 and 180 give nValue −20, so the
                                            // levels are 195, 190 and 185. A falling move puts the
                                            // quarter levels below the first value.
                                            var Golden25 = nValue * 0.25 + Carce;
                                            var Golden50 = nValue * 0.50 + Carce;
                                            var Golden75 = nValue * 0.75 + Carce;
                                            var GoldenY25 = (MaxValue - Golden25) / (MaxValue - MinValue)
                                                            * this.ActualHeight;
                                            var GoldenY50 = (MaxValue - Golden50) / (MaxValue - MinValue)
                                                            * this.ActualHeight;
                                            var GoldenY75 = (MaxValue - Golden75) / (MaxValue - MinValue)
                                                            * this.ActualHeight;
                                            TextThumb tb = new TextThumb();
                                            tb = new TextThumb();
                                            tb.textMsg.TextAlignment = TextAlignment.Right;
                                            // As with Golden, the three ratio labels sit on their
                                            // level heights and the three price labels sit dd
                                            // above them, in the same right-hand column.
                                            tb.textMsg.Text = "0.25";
                                            Canvas.SetLeft(tb, this.ActualWidth - TGolden.LeftOff);
                                            Canvas.SetTop(tb, GoldenY25);
                                            this.CanvasChart.Children.Add(tb);
                                            tb = new TextThumb();
                                            tb.textMsg.TextAlignment = TextAlignment.Right;
                                            tb.textMsg.Text = "0.50";
                                            Canvas.SetLeft(tb, this.ActualWidth - TGolden.LeftOff);
                                            Canvas.SetTop(tb, GoldenY50);
                                            this.CanvasChart.Children.Add(tb);
                                            tb = new TextThumb();
                                            tb.textMsg.TextAlignment = TextAlignment.Right;
                                            tb.textMsg.Text = "0.75";
                                            Canvas.SetLeft(tb, this.ActualWidth - TGolden.LeftOff);
                                            Canvas.SetTop(tb, GoldenY75);
                                            this.CanvasChart.Children.Add(tb);
                                            tb = new TextThumb();
                                            tb.textMsg.TextAlignment = TextAlignment.Right;
                                            tb.textMsg.Text = Golden25.ToString($"F{prec}");
                                            Canvas.SetLeft(tb, this.ActualWidth - TGolden.LeftOff);
                                            Canvas.SetTop(tb, GoldenY25 - dd);
                                            this.CanvasChart.Children.Add(tb);
                                            tb = new TextThumb();
                                            tb.textMsg.TextAlignment = TextAlignment.Right;
                                            tb.textMsg.Text = Golden50.ToString($"F{prec}");
                                            Canvas.SetLeft(tb, this.ActualWidth - TGolden.LeftOff);
                                            Canvas.SetTop(tb, GoldenY50 - dd);
                                            this.CanvasChart.Children.Add(tb);
                                            tb = new TextThumb();
                                            tb.textMsg.TextAlignment = TextAlignment.Right;
                                            tb.textMsg.Text = Golden75.ToString($"F{prec}");
                                            Canvas.SetLeft(tb, this.ActualWidth - TGolden.LeftOff);
                                            Canvas.SetTop(tb, GoldenY75 - dd);
                                            this.CanvasChart.Children.Add(tb);
                                        }
                                        break;
                                    case LineMode.Semicircle:
                                        if (thumbModel.Points.Count > 0)
                                        {
                                            var pt11 = this.GetPoint(thumbModel.Points[0], thumbModel.Points);
                                            var pt12 = this.GetPoint(thumbModel.Points[1], thumbModel.Points);
                                            semicircle.IsHitTest = true;
                                            // Semicircle adds two paths per pass: a straight one
                                            // between the points from CreateLine, and a curved one
                                            // from Create and Move. Each is built for IsHitTest
                                            // true and for false, four paths in all.
                                            myPath = semicircle.CreateLine(pt11, pt12, false);
                                            myPath.Tag = thumbModel.Name;
                                            this.CanvasChart.Children.Add(myPath);
                                            myPath = semicircle.Create(pt11, false);
                                            myPath.Tag = thumbModel.Name;
                                            if (thumbModel.Points.Count > 1)
                                            {
                                                semicircle.Move(myPath, pt12);
                                            }
                                            this.CanvasChart.Children.Add(myPath);
                                            semicircle.IsHitTest = false;
                                            myPath = semicircle.CreateLine(pt11, pt12, false);
                                            myPath.Tag = thumbModel.Name;
                                            this.CanvasChart.Children.Add(myPath);
                                            myPath = semicircle.Create(pt11, false);
                                            myPath.Tag = thumbModel.Name;
                                            if (thumbModel.Points.Count > 1)
                                            {
                                                semicircle.Move(myPath, pt12);
                                            }
                                            this.CanvasChart.Children.Add(myPath);
                                        }
                                        break;
                                    case LineMode.Up:
                                        if (thumbModel.Points.Count > 0)
                                        {
                                            // Up places a 12×12 image whose top-left corner, not
                                            // its centre, sits at the converted point. The image
                                            // is loaded from a relative URI, and its Tag carries
                                            // the model Name like the paths do.
                                            var pt11 = this.GetPoint(thumbModel.Points[0], null);
                                            Image img = new Image
                                                            {
                                                                Width = 12,
                                                                Height = 12,
                                                                Stretch = Stretch.Fill,
                                                                Source =
                                                                    new BitmapImage(
                                                                    new Uri
                                                                    (
                                                                    "/Static/DrawImg/3-11.png",
                                                                    UriKind.Relative)),
                                                                Tag = thumbModel
                                                                .Name
                                                            };
                                            Canvas.SetTop(img, pt11.Y);
                                            Canvas.SetLeft(img, pt11.X);
                                            this.CanvasChart.Children.Add(img);
                                        }
                                        break;
                                    case LineMode.Down:
                                        if (thumbModel.Points.Count > 0)
                                        {
                                            // Down is identical to Up apart from the image file,
                                            // with the same placement by top-left corner.
                                            var pt11 = this.GetPoint(thumbModel.Points[0], null);
                                            Image img = new Image
                                                            {
                                                                Width = 12,
                                                                Height = 12,
                                                                Stretch = Stretch.Fill,
                                                                Source =
                                                                    new BitmapImage(
                                                                    new Uri
                                                                    (
                                                                    "/Static/DrawImg/3-12.png",
                                                                    UriKind.Relative)),
                                                                Tag = thumbModel
                                                                .Name
                                                            };
                                            Canvas.SetTop(img, pt11.Y);
                                            Canvas.SetLeft(img, pt11.X);
                                            this.CanvasChart.Children.Add(img);
                                        }
                                        break;
                                    case LineMode.PlaceOrder:
                                        if (thumbModel.Points.Count > 0)
                                        {
                                            // 下单线两端
                                            placeOrder.IsHitTest = true;
                                            // PlaceOrder draws a full-width line at the first
                                            // point's Y, anchored at the right edge, once for each
                                            // IsHitTest value, and then adds a TextBoxThumb label.
                                            var pt11 = this.GetPointY(thumbModel.Points[0], null);
                                            myPath = placeOrder.Create(
                                                new Point(this.ActualWidth, pt11.Y),
                                                false);
                                            myPath.Tag = thumbModel.Name;
                                            this.CanvasChart.Children.Add(myPath);
                                            placeOrder.IsHitTest = false;
                                            myPath = placeOrder.Create(
                                                new Point(this.ActualWidth, pt11.Y),
                                                false);
                                            myPath.Tag = thumbModel.Name;
                                            this.CanvasChart.Children.Add(myPath);
                                            // 下单文字内容
                                            TextBoxThumb tb = new TextBoxThumb();
                                            tb.XName = thumbModel.Name;
                                            // XName holds the model Name. The right-button and
                                            // double-click handlers are attached to this label
                                            // each time it is rebuilt on a refresh.
                                            tb.OnMouseRightButtonDown += Thumb_OnMouseRightButtonDown;
                                            // Both dictionary entries must exist and parse as
                                            // integers. A missing key or non-numeric text throws,
                                            // and the per-model catch then drops the label while
                                            // the two lines already added stay on the canvas.
                                            int ud = int.Parse(thumbModel.Dic["UpDown"]);
                                            int ias = int.Parse(thumbModel.Dic["IsAction"]);
                                            var VUd = "";
                                            // UpDown 0 gives the 买 prefix and 1 gives 卖; IsAction
                                            // 0 gives 开 and 1 gives 平. Any other combination
                                            // leaves VUd empty, and the label is still shown.
                                            if (ud == 0)
                                            {
                                                if (ias == 0)
                                                {
                                                    VUd = "买开";
                                                }
                                                else if (ias == 1)
                                                {
                                                    VUd = "买平";
                                                }
                                            }
                                            if (ud == 1)
                                            {
                                                if (ias == 0)
                                                {
                                                    VUd = "卖开";
                                                }
                                                else if (ias == 1)
                                                {
                                                    VUd = "卖平";
                                                }
                                            }
                                            // textMsg.Tag packs three fields separated by the ¤
                                            // character: the model Name, the first point's value
                                            // and prec.
                                            tb.textMsg.Tag = thumbModel.Name + "¤" + thumbModel.Points[0].Value
                                                             + "¤" + prec;
                                            tb.textMsg.Width = 140;
                                            // Example: UpDown 0, IsAction 1, BoardLogCount 3,
                                            // value 3520.5 and prec 1 give the text 画 买平 3手
                                            // 3520.5. BoardLogCount is read as a third required
                                            // dictionary entry.
                                            tb.textMsg.Content = "画 " + VUd + " " + thumbModel.Dic["BoardLogCount"]
                                                                 + "手 "
                                                                 + thumbModel.Points[0].Value.ToString($"F{prec}");
                                            tb.textMsg.MouseDoubleClick += TextMsg_MouseDoubleClick;
                                            // The label sits at the left edge, 20 units above the
                                            // line's Y.
                                            Canvas.SetLeft(tb, 0);
                                            Canvas.SetTop(tb, pt11.Y - 20);
                                            this.CanvasChart.Children.Add(tb);
                                        }
                                        break;
                                }
                            }
                            catch (Exception e)
                            {
                                // Per-model failures are only written to the console, and the loop
                                // continues with the next model.
                                Console.WriteLine(e.Message);
                            }
                        }
                    }
                    // After drawing, the selected model's handles are moved to match its new
                    // geometry. Selection is by Name equal to _selectName, and when several models
                    // share that name only the first is used.
                    var selectlt = DrawingThumbList.Where(m => m.Name == _selectName);
                    // With no selected model, nothing more happens and the method returns at the
                    // end of the try.
                    if (selectlt.Count() > 0)
                    {
                        ThumbModel sthumbModel = selectlt.First();
                        // Each mode block below repositions the handles and returns. A mode not
                        // listed falls through to the two-point layout at the end.
                        if (sthumbModel.Mode == LineMode.Ratio || sthumbModel.Mode == LineMode.Golden)
                        {
                            foreach (var uiElement in this.CircelChart.Children)
                            {
                                var thumb = uiElement as Thumb;
                                if (thumb != null)
                                {
                                    int i;
                                    // A handle's index comes from its Tag. TryParse leaves 0 when
                                    // the Tag is null or not an integer, so such a handle is
                                    // treated as handle 0.
                                    int.TryParse(thumb.Tag?.ToString(), out i);
                                    // Golden and Ratio handles are pinned to the left edge.
                                    // Handles 0 and 1 follow each point's Y, and handle 2 sits
                                    // halfway between them vertically.
                                    if (i < 2)
                                    {
                                        Point pt31 = this.GetPoint(selectlt.First().Points[i],selectlt.First().Points);
                                        Canvas.SetTop(thumb, pt31.Y - thumb.Height / 2);
                                        Canvas.SetLeft(thumb, 0);
                                    }
                                    if (i == 2)
                                    {
                                        Point pt31 = this.GetPoint(selectlt.First().Points[0], selectlt.First().Points);
                                        Point pt32 = this.GetPoint(selectlt.First().Points[1], selectlt.First().Points);
                                        Canvas.SetTop(thumb, (pt31.Y + pt32.Y) / 2 - thumb.Height / 2);
                                        Canvas.SetLeft(thumb, 0);
                                    }
                                }
                            }
                            return;
                        }
                        if (sthumbModel.Mode == LineMode.Horizontal)
                        {
                            foreach (var uiElement in this.CircelChart.Children)
                            {
                                var thumb = uiElement as Thumb;
                                if (thumb != null)
                                {
                                    int i;
                                    int.TryParse(thumb.Tag?.ToString(), out i);
                                    // A horizontal line has a single positioned handle, index 0,
                                    // placed at the left edge at the line's height. Handles with
                                    // other indices are left where they are.
                                    if (i < 1)
                                    {
                                        Point pt31 = this.GetPointY(selectlt.First().Points[i], null);
                                        Canvas.SetTop(thumb, pt31.Y - thumb.Height / 2);
                                        Canvas.SetLeft(thumb, 0);
                                    }
                                }
                            }
                            return;
                        }
                        if (sthumbModel.Mode == LineMode.Vertical)
                        {
                            foreach (var uiElement in this.CircelChart.Children)
                            {
                                var thumb = uiElement as Thumb;
                                if (thumb != null)
                                {
                                    int i;
                                    int.TryParse(thumb.Tag?.ToString(), out i);
                                    if (i < 1)
                                    {
                                        // Vertical handle 0 is centred on the line's X at half the
                                        // control's height. It uses GetPointX, the same conversion
                                        // as the drawing above.
                                        Point pt31 = this.GetPointX(selectlt.First().Points[i]);
                                        Canvas.SetTop(thumb, this.ActualHeight / 2);
                                        Canvas.SetLeft(thumb, pt31.X - thumb.Width / 2);
                                    }
                                }
                            }
                            return;
                        }
                        if (sthumbModel.Mode == LineMode.Parallel || sthumbModel.Mode == LineMode.Passage || sthumbModel.Mode == LineMode.Wave)
                        {
                            foreach (var uiElement in this.CircelChart.Children)
                            {
                                var thumb = uiElement as Thumb;
                                if (thumb != null)
                                {
                                    int i;
                                    int.TryParse(thumb.Tag?.ToString(), out i);
                                    // Parallel, Passage and Wave have three point handles, plus a
                                    // fourth with index 3 placed at the centroid of the three
                                    // points.
                                    if (i < 3)
                                    {
                                        Point pt31 = this.GetPoint(selectlt.First().Points[i], selectlt.First().Points);
                                        Canvas.SetTop(thumb, pt31.Y - thumb.Height / 2);
                                        Canvas.SetLeft(thumb, pt31.X - thumb.Width / 2);
                                    }
                                    if (i == 3)
                                    {
                                        Point pt31 = this.GetPoint(selectlt.First().Points[0], selectlt.First().Points);
                                        Point pt32 = this.GetPoint(selectlt.First().Points[1], selectlt.First().Points);
                                        Point pt33 = this.GetPoint(selectlt.First().Points[2], selectlt.First().Points);
                                        // Example: points (0, 0), (30, 0) and (0, 60) put the
                                        // centroid at (10, 20). Half the handle's size is then
                                        // subtracted so that the handle is centred on that spot.
                                        Canvas.SetTop(thumb, ((pt31.Y + pt32.Y + pt33.Y) / 3) - thumb.Height / 2);
                                        Canvas.SetLeft(thumb, ((pt31.X + pt32.X + pt33.X) / 3) - thumb.Width / 2);
                                    }
                                }
                            }
                            return;
                        }
                        if (sthumbModel.Mode == LineMode.Polyline)
                        {
                            foreach (var uiElement in this.CircelChart.Children)
                            {
                                var thumb = uiElement as Thumb;
                                if (thumb != null)
                                {
                                    int i;
                                    int.TryParse(thumb.Tag?.ToString(), out i);
                                    // Polyline has one handle per vertex. The handle's Tag index
                                    // is used directly as the point index.
                                    Point pt31 = this.GetPoint(selectlt.First().Points[i], selectlt.First().Points);
                                    Canvas.SetTop(thumb, pt31.Y - thumb.Height / 2);
                                    Canvas.SetLeft(thumb, pt31.X - thumb.Width / 2);
                                }
                            }
                            return;
                        }
                        if (sthumbModel.Mode == LineMode.CycleLine)
                        {
                            foreach (var uiElement in this.CircelChart.Children)
                            {
                                var thumb = uiElement as Thumb;
                                if (thumb != null)
                                {
                                    int i;
                                    int.TryParse(thumb.Tag?.ToString(), out i);
                                    // Cycle-line handles 0 and 1 follow the two X positions at
                                    // half the control's height, and handle 2 sits midway between
                                    // them.
                                    if (i < 2)
                                    {
                                        Point pt31 = this.GetPoint(selectlt.First().Points[i], selectlt.First().Points);
                                        Canvas.SetTop(thumb, this.ActualHeight / 2);
                                        Canvas.SetLeft(thumb, pt31.X - thumb.Width / 2);
                                    }
                                    if (i == 2)
                                    {
                                        Point pt31 = this.GetPoint(selectlt.First().Points[0], selectlt.First().Points);
                                        Point pt32 = this.GetPoint(selectlt.First().Points[1], selectlt.First().Points);
                                        Canvas.SetTop(thumb, this.ActualHeight / 2);
                                        Canvas.SetLeft(thumb, (pt31.X + pt32.X) / 2 - thumb.Width / 2);
                                    }
                                }
                            }
                            return;
                        }

                        if (sthumbModel.Mode == LineMode.Flyback)
                        {
                            // Flyback recomputes ba so that handles 0 and 1 sit on the line at
                            // their points' X. This matches the base edge drawn above rather than
                            // the converted values of the points.
                            var ba = this.Getba(
                                                sthumbModel.Points[0].Date,
                                                sthumbModel.Points[1].Date);
                            foreach (var uiElement in this.CircelChart.Children)
                            {
                                var thumb = uiElement as Thumb;
                                if (thumb != null)
                                {
                                    int i;
                                    int.TryParse(thumb.Tag?.ToString(), out i);
                                    if (i < 2)
                                    {
                                        Point pt31 = this.GetPoint(selectlt.First().Points[i], null);
                                        pt31.Y = ba.Item1*pt31.X + ba.Item2;
                                        Canvas.SetTop(thumb, pt31.Y - thumb.Height / 2);
                                        Canvas.SetLeft(thumb, pt31.X - thumb.Width/2);
                                    }
                                }
                            }
                            return;
                        }
                        if (sthumbModel.Mode == LineMode.Fibonacci)
                        {
                            foreach (var uiElement in this.CircelChart.Children)
                            {
                                var thumb = uiElement as Thumb;
                                if (thumb != null)
                                {
                                    int i;
                                    int.TryParse(thumb.Tag?.ToString(), out i);
                                    // Every Fibonacci handle follows the X of the point with the
                                    // same index, at half the control's height.
                                    Point pt31 = this.GetPoint(selectlt.First().Points[i], selectlt.First().Points);
                                    Canvas.SetTop(thumb, this.ActualHeight / 2);
                                    Canvas.SetLeft(thumb, pt31.X - thumb.Width/2);
                                }
                            }
                            return;
                        }

                        if (sthumbModel.Mode == LineMode.PlaceOrder)
                        {
                            // All PlaceOrder handles share the line's Y. Handle 0 sits
                            // PlaceOrderLoft from the left, handle 1 at the middle, and handle 2
                            // PlaceOrderLoft in from the right.
                            var pt11 = this.GetPointY(selectlt.First().Points[0],
                                                      selectlt.First().Points);
                            foreach (var uiElement in this.CircelChart.Children)
                            {
                                var thumb = uiElement as Thumb;
                                if (thumb != null)
                                {
                                    int i;
                                    int.TryParse(thumb.Tag?.ToString(), out i);
                                    if (i == 0)
                                    {
                                        Canvas.SetTop(thumb, pt11.Y - thumb.Height / 2);
                                        Canvas.SetLeft(thumb, this.PlaceOrderLoft);
                                    }
                                    if (i == 1)
                                    //中间
                                    {
                                        Canvas.SetTop(thumb, pt11.Y - thumb.Height / 2);
                                        Canvas.SetLeft(thumb, this.ActualWidth / 2);
                                    }
                                    if (i == 2)
                                    //右边
                                    {
                                        Canvas.SetTop(thumb, pt11.Y - thumb.Height / 2);
                                        Canvas.SetLeft(thumb, this.ActualWidth - PlaceOrderLoft);
                                    }
                                }
                            }
                            return;
                        }
                        // Default layout for the remaining modes: handles 0 and 1 are centred on
                        // the two points, and handle 2 on their midpoint. Example: points (100,
                        // 40) and (300, 120) put handle 2 at (200, 80) before centring.
                        foreach (var uiElement in this.CircelChart.Children)
                        {
                            var thumb = uiElement as Thumb;
                            if (thumb != null)
                            {
                                int i;
                                int.TryParse(thumb.Tag?.ToString(), out i);
                                if (i < 2)
                                {
                                    Point pt31 = this.GetPoint(selectlt.First().Points[i], selectlt.First().Points);
                                    Canvas.SetTop(thumb, pt31.Y - thumb.Height / 2);
                                    Canvas.SetLeft(thumb, pt31.X - thumb.Width / 2);
                                }
                                if (i == 2)
                                {
                                    Point pt31 = this.GetPoint(selectlt.First().Points[0], selectlt.First().Points);
                                    Point pt32 = this.GetPoint(selectlt.First().Points[1], selectlt.First().Points);
                                    Canvas.SetTop(thumb, (pt31.Y + pt32.Y) / 2 - thumb.Height / 2);
                                    Canvas.SetLeft(thumb, (pt31.X + pt32.X) / 2 - thumb.Width / 2);
                                }
                            }
                        }
                    }
                    // Reached when no model is selected, or after the default handle layout has
                    // been applied.
                    return;
                }
                catch (Exception e)
                {
                    // Any exception outside a single model, such as one raised while positioning
                    // handles, is logged and ends the refresh. Shapes drawn so far remain on the
                    // canvas.
                    Console.WriteLine(e.Message);
                    return;
                }
            }
        }

        #endregion
    }
}
