/*
 * Draws open-high-low-close candles for DataItem records on OxyPlot axes. UpdateData recomputes
 * minDx, the smallest X step, and resets winIndex. Render, RenderLegend and GetNearestPoint use
 * minDx for the default candle width and winIndex as the starting hint for index searches. Render
 * moves winIndex to the first visible item, so later searches start near the current view. Items
 * arrive directly or through Append, which accepts either DataItem objects or objects read by
 * reflection through the DataField property names.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;

namespace StockAnalysis.Plot.Series {
    public class CandleSeries: DataSeries {
        public CandleSeries() {
            IncreasingColor = OxyColor.FromRgb(10, 140, 10);
            DecreasingColor = OxyColor.FromRgb(170, 10, 10);
            MinCandleWidth = 1;
            MinCandleGap = 1;
            CandleWidth = 0;
        }

        /// <summary>
        /// Screen width below which a candle is drawn as its high-low line only, with no body.
        /// </summary>
        public double MinCandleWidth { get; set; }

        /// <summary>
        /// Screen distance that must build up from candle widths before the next candle is drawn,
        /// which thins candles when zoomed out.
        /// </summary>
        public double MinCandleGap { get; set; }

        public OxyColor IncreasingColor { get; set; }

        public OxyColor DecreasingColor { get; set; }

        /// <summary>
        /// Width in X data units; zero or less means 0.8 times minDx.
        /// </summary>
        public double CandleWidth { get; set; }

        #region Public methods

        /// <summary>
        /// An equal X is allowed; the call throws only when the new X is smaller than the last
        /// item's X.
        /// </summary>
        public void Append(object bar) {
            var nativeBar = ToNativeBar(bar);

            var itms = Items;
            if (itms.Count > 0 && itms[itms.Count - 1].X > nativeBar.X) {
                throw new ArgumentException("cannot append bar out of order, must be sequential in X");
            }

            itms.Add(nativeBar);
        }

        /// <summary>
        /// A negative startIndex uses winIndex, which is the first visible index from the last
        /// Render, as the hint for DataItem.FindIndex.
        /// </summary>
        public int FindByX(double x, int startIndex = -1) {
            if (startIndex < 0) {
                startIndex = winIndex;
            }
            return DataItem.FindIndex(Items, x, startIndex);
        }
        #endregion

        #region Rendering
        public override void Render(IRenderContext rc) {
            var n = Items.Count;
            var itms = Items;
            // Nothing is drawn when there are no items, the stroke is zero or negative, or the
            // line style is None.
            if (n == 0 || StrokeThickness <= 0 || LineStyle == LineStyle.None) {
                return;
            }

            VerifyAxes();

            var dashArray = LineStyleHelper.GetDashArray(LineStyle);
            var w = CandleWidth > 0 ? CandleWidth : minDx * 0.8;
            // dw is the candle width in screen units, measured at the first item; with minDx one
            // day and ten pixels per day, w is 0.8 and dw is 8.
            var dw = XAxis.Transform(itms[0].X + w) - XAxis.Transform(itms[0].X);

            var increasingFillColor = GetSelectableFillColor(IncreasingColor);
            var decreasingFillColor = GetSelectableFillColor(DecreasingColor);
            var increasingTextColor = GetSelectableColor(IncreasingColor.ChangeIntensity(1.2));
            var decreasingTextColor = GetSelectableColor(DecreasingColor.ChangeIntensity(1.2));

            var minX = XAxis.ActualMinimum;
            var maxX = XAxis.ActualMaximum;
            winIndex = DataItem.FindIndex(itms, minX, winIndex);
            var mDist = MinCandleGap;
            // Each bar spends dw of the gap budget and is drawn once the budget reaches zero or
            // less; with a gap of 1.5 and dw of 0.5, the third bar is drawn and the budget resets,
            // so one bar in three appears.
            for (int index = winIndex; index < n; index++) {
                var bar = itms[index];
                mDist -= dw;
                if (mDist > 0) {
                    continue;
                }
                mDist = MinCandleGap;

                // Items are kept in ascending X by Append and UpdateData, so the first bar past
                // the visible maximum ends the whole loop.
                if (bar.X > maxX) {
                    // stop rendering, out of bounds
                    return;
                }

                if (!IsValidItem(bar, XAxis, YAxis)) {
                    continue;
                }

                // A bar whose close equals its open takes the decreasing colors.
                var fillColor = bar.Close > bar.Open ? increasingFillColor : decreasingFillColor;
                var textColor = bar.Close > bar.Open ? increasingTextColor : decreasingTextColor;
                var topPoint = Transform(bar.X, bar.High);
                var bottomPoint = Transform(bar.X, bar.Low);
                var openPoint = Transform(bar.X, bar.Open);
                var closePoint = Transform(bar.X, bar.Close);

                // Screen Y grows downward, so the bottom of the body has the larger Y.
                var bodyBottom = new ScreenPoint(openPoint.X, Math.Max(openPoint.Y, closePoint.Y));
                var bodyTop = new ScreenPoint(openPoint.X, Math.Min(openPoint.Y, closePoint.Y));

                // The high-low line is drawn before the width check, so it still appears when the
                // body is skipped.
                rc.DrawLine(
                    new List<ScreenPoint> { topPoint, bottomPoint },
                    textColor,
                    StrokeThickness,
                    EdgeRenderingMode.PreferSharpness,
                    dashArray,
                    LineJoin);

                if (dw < MinCandleWidth) {
                    continue;
                }

                var leftBottom = openPoint + new ScreenVector(-dw*0.5, 0);
                // The body is centred on the bar's X and runs from the upper to the lower of open
                // and close; it has zero height when the two are equal.
                var rect = new OxyRect(leftBottom.X, bodyTop.Y, dw, bodyBottom.Y - bodyTop.Y);
                rc.DrawRectangle(rect, fillColor, textColor, StrokeThickness, EdgeRenderingMode.Automatic);
            }
        }

        /// <summary>
        /// Draws a full-height line with a body from 30% to 70% of the box height in the increasing
        /// color; the width comes from Items[0], so at least one item is needed.
        /// </summary>
        public override void RenderLegend(IRenderContext rc, OxyRect legendBox) {
            var xmid = (legendBox.Left + legendBox.Right) / 2;
            var y0 = legendBox.Top + ((legendBox.Bottom - legendBox.Top) * 0.7);
            var y1 = legendBox.Top + ((legendBox.Bottom - legendBox.Top) * 0.3);
            var dashArray = LineStyleHelper.GetDashArray(LineStyle);
            var w = (CandleWidth > 0 ? CandleWidth : minDx*0.8);
            var dw = XAxis.Transform(Items[0].X + w) - XAxis.Transform(Items[0].X);

            rc.DrawLine(new[] {new ScreenPoint(xmid, legendBox.Top), new ScreenPoint(xmid, legendBox.Bottom)}, GetSelectableColor(ActualColor), StrokeThickness, EdgeRenderingMode.PreferSharpness, dashArray, LineJoin.Miter);
            rc.DrawRectangle(new OxyRect(xmid-dw*0.5, y1, dw, y0 - y1),
                GetSelectableFillColor(IncreasingColor), GetSelectableColor(ActualColor), StrokeThickness, EdgeRenderingMode.Automatic);
        }

        public override TrackerHitResult GetNearestPoint(ScreenPoint point, bool interpolate) {
            // Returns null when either axis is missing, interpolation is asked for, or there are
            // no items.
            if (XAxis == null || YAxis == null || interpolate || Items.Count == 0) {
                return null;
            }

            var n = Items.Count;

            var p = InverseTransform(point);
            var x = p.X;
            // A point more than one minDx outside the first-to-last X range hits nothing.
            if (x > Items[n-1].X + minDx || x < Items[0].X-minDx) {
                return null;
            }
            var i = DataItem.FindIndex(Items, x, winIndex);
            // Only the found index and the one after it are compared; at the last item both are
            // the same.
            var j = (i + 1 < Items.Count) ? i + 1 : i;

            // Squared distance in data units to the nearest of the four prices; for a bar at X 10
            // with open 5, high 7, low 4 and close 6, the point (10.2, 6.5) gives 0.04 + 0.25 =
            // 0.29.
            Func<DataItem, double> dist = bar => {
                var dx = bar.X - p.X;
                var dy0 = bar.Open - p.Y;
                var dy1 = bar.High - p.Y;
                var dy2 = bar.Low - p.Y;
                var dy3 = bar.Close - p.Y;
                var d0 = dx * dx + dy0 * dy0;
                var d1 = dx * dx + dy1 * dy1;
                var d2 = dx * dx + dy2 * dy2;
                var d3 = dx * dx + dy3 * dy3;
                return Math.Min(d0, Math.Min(d1, Math.Min(d2, d3)));
            };
            // A tie goes to the lower index.
            var k = dist(Items[i]) <= dist(Items[j]) ? i : j;
            var item = Items[k];
            // The tracker is anchored at the close price.
            var dp = new DataPoint(item.X, item.Close);

            return new TrackerHitResult {
                Series = this,
                DataPoint = dp,
                Position = Transform(dp),
                Item = item,
                Index = k,
                Text = StringHelper.Format(ActualCulture, TrackerFormatString, item, Title,
                    XAxis.Title ?? "X", XAxis.GetValue(item.X), YAxis.GetValue(item.High), YAxis.GetValue(item.Low), YAxis.GetValue(item.Open), YAxis.GetValue(item.Close))
            };
        }
        #endregion

        /// <summary>
        /// Recomputes minDx as the smallest non-zero X step between neighbours. For X at 1, 1, 2
        /// and 5 that is 1. With zero or one item, or one X for all, it is 1.
        /// </summary>
        protected override void UpdateData() {
            base.UpdateData();
            
            // The items may have changed, so the old search hint is dropped.
            winIndex = 0;

            var itms = Items;
            var n = itms.Count;
            minDx = double.MaxValue;
            for(int i=1; i<n; i++) {
                // Equal X gives a step of 0, which is allowed but sets no width. Only a step
                // backwards throws.
                if (itms[i].X != itms[i-1].X) minDx = Math.Min(minDx, itms[i].X - itms[i-1].X);
                // Checked after each step, so the first step backwards throws before the loop goes
                // on.
                if (minDx < 0) {
                    throw new ArgumentException("bars are out of order, must be sequential in x");
                }
            }
            if (minDx == double.MaxValue) {
                minDx = 1;
            }
        }

        /// <summary>
        /// Smallest non-zero X step between neighbouring items, set by UpdateData.
        /// </summary>
        private double minDx;
        /// <summary>
        /// Index of the first item at or near the visible X minimum, set by Render and reset by
        /// UpdateData.
        /// </summary>
        private int winIndex;

        /// <summary>
        /// A DataItem is used as it is; any other object is read through five properties, and
        /// DataItem takes them in the order x, high, low, open, close.
        /// </summary>
        private DataItem ToNativeBar(object bar) {
            var nativeBar = bar as DataItem;
            if (nativeBar != null) {
                return nativeBar;
            }

            var x = FieldValueOf(bar, DataFieldX);
            var o = FieldValueOf(bar, DataFieldOpen);
            var hi = FieldValueOf(bar, DataFieldHigh);
            var lo = FieldValueOf(bar, DataFieldLow);
            var c = FieldValueOf(bar, DataFieldClose);
            return new DataItem(x, hi, lo, o, c);
        }

        private double FieldValueOf(object item, string propertyName) {
            if (propertyName == null) {
                return double.NaN;
            }
            var t = item.GetType();
            var propInfo = t.GetProperty(propertyName);
            return Axis.ToDouble(propInfo.GetValue(item, null));
        }
    }
}
