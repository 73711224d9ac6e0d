/*
 * Builds plot models, renders them onto a recording render context that keeps each line's colour
 * and points and each text's screen box, and checks what was drawn and how axes, series and
 * manipulators map between values and screen. Layout updates and renders a model, and
 * FakePlotControl stands in for the plot control so manipulators can zoom, reset and show trackers
 * while the test reads back what they showed. Helpers build recorder axes with fixed division
 * counts and a Bode model on logarithmic frequency. One helper checks that a drawn curve spans the
 * plot area and passes near every sample. Text is measured at 6 by 12 pixels per character, so
 * label boxes and overlaps come out the same on every run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonNetLib.ChartCtrl;
using CommonNetLib.ChartCtrl.Axes;
using CommonNetLib.ChartCtrl.Series;
using CommonNetLib.Controls.ChartCtrl.BodePlot.Axes;
using CommonNetLib.Controls.ChartCtrl.BodePlot.PlotModel;
using CommonNetLib.Controls.ChartCtrl.FixDivPlot.Axes;
using CommonNetLib.Controls.ChartCtrl.FixDivPlot.Manipulators;
using CommonNetLib.Controls.ChartCtrl.FixDivPlot.PlotModel;
using CommonNetLib.Controls.ChartCtrl.FixDivPlot.Series;
using Xunit;
using HAlign = CommonNetLib.Controls.ChartCtrl.OxyPlot.Foundation.HorizontalAlignment;
using VAlign = CommonNetLib.Controls.ChartCtrl.OxyPlot.Foundation.VerticalAlignment;

namespace CommonNetLib.Tests.Charts
{
    public class ChartTests
    {
        /// <summary>Records the lines and the boxes of the texts a plot draws (text: 6 x 12 per character).</summary>
        private sealed class RecordingContext : IRenderContext
        {
            /// <summary>
            /// Each DrawLine call is kept with a new list of its points (ToList), so a caller
            /// reusing its point list cannot change what was recorded.
            /// </summary>
            public readonly List<(OxyColor Stroke, List<ScreenPoint> Points)> Lines = new List<(OxyColor, List<ScreenPoint>)>();
            public readonly List<(string Text, OxyRect Box)> Texts = new List<(string, OxyRect)>();
            public void DrawLine(IList<ScreenPoint> points, OxyColor stroke, double thickness, double[] dashArray = null, OxyPenLineJoin lineJoin = OxyPenLineJoin.Miter) => Lines.Add((stroke, points.ToList()));
            public void DrawPolygon(IList<ScreenPoint> points, OxyColor fill, OxyColor stroke, double thickness) { }
            public void DrawRectangle(OxyRect rect, OxyColor fill, OxyColor stroke, double thickness) { }
            public void DrawEllipse(OxyRect rect, OxyColor fill, OxyColor stroke, double thickness) { }
            /// <summary>
            /// A null text measures as empty, and the font arguments are ignored; for example "-60"
            /// measures 18 by 12.
            /// </summary>
            public OxySize MeasureText(string text, string fontFamily = null, double fontSize = 10, double fontWeight = 400) => new OxySize((text ?? "").Length * 6, 12);
            public bool SetClip(OxyRect clippingRect) => true;
            public void ResetClip() { }

            public void DrawText(ScreenPoint p, string text, OxyColor fill, string fontFamily, double fontSize, double fontWeight, double rotate, HAlign h, VAlign v)
            {
                var size = MeasureText(text);
                // The box is shifted from the anchor by the alignment: Center by half the width,
                // Right by the whole width, anything else not at all; "-60" right-aligned at x 50
                // spans 32 to 50.
                double x = h == HAlign.Center ? -size.Width / 2 : h == HAlign.Right ? -size.Width : 0;
                double y = v == VAlign.Middle ? -size.Height / 2 : v == VAlign.Bottom ? -size.Height : 0;
                // Text turned by -90 degrees, as vertical axis titles are, gets its offsets
                // swapped and its width and height exchanged; for "ab" (12 by 12), centred and
                // middle-aligned at (100, 200), that is x = -6, y = -6, giving a box from (94,
                // 194), 12 by 12. Any other rotation is recorded unturned.
                Texts.Add((text, Math.Abs(rotate + 90) < 1e-9   // turned by -90: (x, y) -> (y, -x)
                    ? new OxyRect(p.X + y, p.Y - x - size.Width, size.Height, size.Width)
                    : new OxyRect(p.X + x, p.Y + y, size.Width, size.Height)));
            }

            /// <summary>The points of the lines drawn in the colour.</summary>
            public List<List<ScreenPoint>> Curves(OxyColor color) => Lines.Where(l => Equals(l.Stroke, color)).Select(l => l.Points).ToList();
        }

        /// <summary>
        /// Invalidating or refreshing updates the model directly, and zoom and reset act on the
        /// axis itself. The last tracker and zoom rectangle shown are kept for the asserts, and the
        /// other tracker and trigger calls do nothing.
        /// </summary>
        private sealed class FakePlotControl : IPlotControl
        {
            public PlotModel ActualModel { get; set; }
            /// <summary>
            /// Null whenever no zoom rectangle is shown, because HideZoomRectangle clears it.
            /// </summary>
            public OxyRect? ShownRectangle;
            /// <summary>
            /// ActualModel must be set before a manipulator invalidates the plot, or this line
            /// throws a NullReferenceException.
            /// </summary>
            public void InvalidatePlot(bool updateData = true) => ActualModel.Update(updateData);
            public void RefreshPlot(bool updateData = true) => InvalidatePlot(updateData);
            public void Zoom(Axis axis, double p1, double p2) => axis.Zoom(p1, p2);
            public void Reset(Axis axis) => axis.Reset();
            public TrackerHitResult ShownTracker;
            public void ShowTracker(TrackerHitResult trackerHitResult) => ShownTracker = trackerHitResult;
            public void HideTracker() { }
            public void ResetTracker() { }
            public void UpdateTracker(bool forceUpdate = false) { }
            public void SetNewTrackerPosition(ScreenPoint position) { }
            public void ShowTrigger(TrackerHitResult trackerHitResult) { }
            public void HideTrigger() { }
            public void UpdateTrigger(bool forceUpdate = false) { }
            public void ShowZoomRectangle(OxyRect rectangle) => ShownRectangle = rectangle;
            public void HideZoomRectangle() => ShownRectangle = null;
        }

        /// <summary>
        /// Update runs before Render, and the tests read PlotArea and axis transforms only after
        /// this call. The default 500 by 400 size is also the bound the Bode test checks its labels
        /// against.
        /// </summary>
        private static RecordingContext Layout(PlotModel model, double width = 500, double height = 400)
        {
            var rc = new RecordingContext();
            model.Update();
            model.Render(rc, width, height);
            return rc;
        }

        /// <summary>The curve of the colour runs from the left to the right edge of the area and within the tolerance of each sample.</summary>
        private static void AssertCurveThroughSamples(RecordingContext rc, OxyColor color, OxyRect area, IEnumerable<ScreenPoint> samples, double tolerance)
        {
            var curves = rc.Curves(color);
            Assert.NotEmpty(curves);
            // The leftmost and rightmost drawn X must match the area's edges to three decimals, so
            // the curve covers the full width.
            Assert.Equal(area.Left, curves.SelectMany(c => c).Min(p => p.X), 3);
            Assert.Equal(area.Right, curves.SelectMany(c => c).Max(p => p.X), 3);
            // Each curve is split into pairs of consecutive points, so the gap between two
            // separate curves never counts as a segment.
            var segments = curves.SelectMany(c => c.Zip(c.Skip(1), (a, b) => new[] { a, b })).ToList();
            foreach (var p in samples)
            {
                // For each sample, the distance to the closest point FindPointOnLine finds on any
                // segment must lie between 0 and the tolerance.
                Assert.InRange(segments.Min(g => ScreenPointHelper.FindPointOnLine(p, g[0], g[1]).DistanceTo(p)), 0, tolerance);
            }
        }

        /// <summary>The recorder's axes: ten divisions across, eight up.</summary>
        private static (FixDivLinearAxis X, FixDivLinearAxis Y) AddRecorderAxes(FixDivPlotModel model)
        {
            // Both axes get NaN bounds here, and each test sets its series' own range and gain
            // instead.
            var x = new FixDivLinearAxis(model, AxisPosition.Bottom, double.NaN, double.NaN);
            x.SetNbOfDivs(10);
            var y = new FixDivLinearAxis(model, AxisPosition.Left, double.NaN, double.NaN);
            y.SetNbOfDivs(8);
            model.Axes.Add(x);
            model.Axes.Add(y);
            return (x, y);
        }

        /// <summary>A Bode model over 1 to 1000 Hz: magnitude (-20 dB a decade) and phase (-30° a decade, on the axis keyed "phase"), both axes on the left.</summary>
        private static (BodePlotModel Model, LineSeries Magnitude, LineSeries Phase) BodeModel(IEnumerable<double> frequencies)
        {
            var model = new BodePlotModel();
            model.Axes.Add(new FrequencyAxis { Minimum = 1, Maximum = 1000 });
            model.Axes.Add(new MagnitudeAxis { Minimum = -60, Maximum = 0 });
            // The key "phase" is what the phase series' YAxisKey binds to; the magnitude series
            // names no key.
            model.Axes.Add(new PhaseAxis { Key = "phase", Minimum = -90, Maximum = 0 });
            // Magnitude is -20·log10(f): 1, 10, 100 and 1000 Hz give 0, -20, -40 and -60 dB,
            // filling the -60..0 axis. Phase is -30·log10(f), so 100 Hz gives -60 and 1000 Hz
            // gives -90.
            var magnitude = new LineSeries { Color = OxyColors.DarkBlue, Points = frequencies.Select(v => (IDataPoint)new DataPoint(v, -20 * Math.Log10(v))).ToList() };
            var phase = new LineSeries { Color = OxyColors.DarkRed, YAxisKey = "phase", Points = frequencies.Select(v => (IDataPoint)new DataPoint(v, -30 * Math.Log10(v))).ToList() };
            model.Series.Add(magnitude);
            model.Series.Add(phase);
            return (model, magnitude, phase);
        }

        /// <summary>
        /// The overlap must be larger than 1e-9 on both axes, so boxes that only touch at an edge
        /// do not count as overlapping.
        /// </summary>
        private static bool Overlap(OxyRect a, OxyRect b) =>
            a.Left < b.Right - 1e-9 && b.Left < a.Right - 1e-9 && a.Top < b.Bottom - 1e-9 && b.Top < a.Bottom - 1e-9;

        /// <summary>
        /// Gives n points at x = 0..n-1 with y = f(x); Ramp(11, i =&gt; i % 3) has y values
        /// 0,1,2,0,1,2,0,1,2,0,1.
        /// </summary>
        private static List<IDataPoint> Ramp(int n, Func<double, double> f) =>
            Enumerable.Range(0, n).Select(i => (IDataPoint)new DataPoint(i, f(i))).ToList();

        [Fact]
        public void FixDivModel_MapsEachSeriesThroughItsScaleAndOffset_AndTrackerSnapsToNearestSample()
        {
            var model = new FixDivPlotModel();
            var (x, y) = AddRecorderAxes(model);
            var a = new FixDivLineSeries("a");
            var b = new FixDivLineSeries("b");
            model.AddSerie(a);
            model.AddSerie(b);
            model.Update();
            foreach (var s in new[] { a, b })
            {
                s.SetXAxisAutoscaling(false);
                s.SetYAxisAutoscaling(false);
                s.SetXAxisMinMaxValue(0, 10);
                s.AddFixDivPoints(Ramp(11, i => i % 3));
            }

            a.SetYAxisScalingGain(1);   // 1 per division around 0: -4..4
            b.SetYAxisScalingGain(2);   // 2 per division around 2: -6..10
            b.SetYAxisScalingOffset(-2);
            Layout(model);

            ScreenPoint pa = default(ScreenPoint), pb = default(ScreenPoint);
            a.ValueToScreen(5, 2, ref pa);
            b.ValueToScreen(5, 2, ref pb);
            // The model's Y axis reads in divisions from 0 to 8 with the centre at 4. Series a's
            // value 2 at gain 1 lands at 6, and b's offset -2 puts its 2 exactly on 4.
            Assert.Equal(6, y.YScreenToValue(pa.Y), 1);   // two divisions above the centre
            Assert.Equal(4, y.YScreenToValue(pb.Y), 1);   // on the centre line
            Assert.Equal(5, x.XScreenToValue(pa.X), 1);
            // Each series' own YScreenToValue undoes its gain and offset and gives back the value
            // 2.
            Assert.Equal(2, a.YScreenToValue(pa.Y), 1);
            Assert.Equal(2, b.YScreenToValue(pb.Y), 1);

            // The cursor is 10 pixels right of sample 5, and samples 0 to 10 are spread across the
            // plot width. With false the hit is the sample itself: X is 5 and the screen X is the
            // sample's, not the cursor's.
            var hit = a.GetNearestPoint(new ScreenPoint(pa.X + 10, 0), false);
            Assert.Equal(5, hit.DataPoint.X);
            Assert.Equal(pa.X, hit.Position.X, 6);
        }

        [Fact]
        public void FixDivTracker_StartedAtATime_ShowsTheFirstChannelsValueThereWithTheSecondAsDependency()
        {
            var model = new FixDivPlotModel();
            AddRecorderAxes(model);
            var a = new FixDivLineSeries("a");
            var b = new FixDivLineSeries("b");
            model.AddSerie(a);
            model.AddSerie(b);
            model.Update();
            a.SetXAxisMinMaxValue(0, 10);
            b.SetXAxisMinMaxValue(0, 10);
            a.AddFixDivPoints(Ramp(11, i => i % 3));
            b.AddFixDivPoints(Ramp(11, i => -(i % 3)));
            Layout(model);
            var control = new FakePlotControl { ActualModel = model };
            var at = default(ScreenPoint);
            // The tracker starts at time 4.5, halfway between the samples at 4 (y 1) and 5 (y 2).
            a.ValueToScreen(4.5, 0, ref at);

            new FixDivTrackerManipulator(control, int.MaxValue).Started(new ManipulationEventArgs(at));

            var hit = Assert.IsType<FixDivTrackerHitResult>(control.ShownTracker);
            Assert.Same(a, hit.Series);
            Assert.Equal(4.5, hit.DataPoint.X, 6);
            // 1.5 lies midway between 1 and 2, so the readout is interpolated between samples.
            // Series b mirrors a, so its value at the same time is -1.5.
            Assert.Equal(1.5, hit.DataPoint.Y, 6);
            var dependency = Assert.Single(hit.Dependencies);
            Assert.Same(b, dependency.Series);
            Assert.Equal(-1.5, dependency.DataPoint.Y, 6);
        }

        [Fact]
        public void AllInOneTracker_OverASeriesWithoutPoints_PairsEachShownPointWithItsOwnSeries()
        {
            var model = new PlotModel();
            var empty = new LineSeries { Title = "empty" };
            var speed = new LineSeries { Title = "speed", Points = Ramp(11, i => 2 * i) };
            model.Series.Add(empty);
            model.Series.Add(speed);
            Layout(model);
            var control = new FakePlotControl { ActualModel = model };

            // The cursor sits on speed's point (4, 8); the series without points comes first in
            // the model.
            new AllInOneTrackerManipulator(control).Started(new ManipulationEventArgs(speed.XAxis.Transform(4, 8, speed.YAxis)));

            var hit = Assert.IsType<AllInOneTrackerHitResult>(control.ShownTracker);
            // Only speed is listed, so the empty series adds no entry and the series and data
            // point lists stay paired by position.
            Assert.Equal(new[] { speed }, hit.Series);
            Assert.Equal(8, Assert.Single(hit.DataPoints).Y);
        }

        [Fact]
        public void Recorder_DrawsA1001SampleCurveAcrossThePlotThroughEverySample()
        {
            // Zero padding, margins and tier distance let the plot area take the whole 576-pixel
            // width, which is asserted below.
            var model = new FixDivPlotModel { Padding = new OxyThickness(0), PlotMargins = new OxyThickness(0), AxisTierDistance = 0 };
            AddRecorderAxes(model);
            var series = new FixDivLineSeries { StrokeThickness = 0.6, Color = OxyColors.DarkBlue, LineStyle = LineStyle.Solid, Title = "speed" };
            model.AddSerie(series);
            model.Update();
            series.SetXAxisAutoscaling(false);
            series.SetYAxisAutoscaling(false);
            series.SetXAxisMinMaxValue(0, 1000);
            // 1001 samples of 3·sin(i/40) over 0..1000, more samples than there are pixels across
            // the plot.
            var samples = Ramp(1001, i => 3 * Math.Sin(i / 40.0));
            series.AddFixDivPoints(samples);
            // Gain 1 over eight divisions spans -4..4, which contains the amplitude of 3.
            series.SetYAxisScalingGain(1);

            var rc = Layout(model, 576, 400);

            Assert.Equal(576, model.PlotArea.Width);
            // The tolerance is the series' MinimumSegmentLength; each sample is mapped through the
            // series' own ValueToScreen.
            AssertCurveThroughSamples(rc, OxyColors.DarkBlue, model.PlotArea, samples.Select(d =>
            {
                var p = default(ScreenPoint);
                series.ValueToScreen(d.X, d.Y, ref p);
                return p;
            }), series.MinimumSegmentLength);
        }

        [Fact]
        public void BodePlot_DrawsMagnitudeAndPhaseOverTheWholeBand_WithTheirAxisLabelsBesideEachOtherInTheMargin()
        {
            // 1000 frequencies spaced evenly on a log scale, from 10^0 at i = 0 to 10^3 at i =
            // 999, so each decade has about 333 samples.
            var (model, magnitude, phase) = BodeModel(Enumerable.Range(0, 1000).Select(i => Math.Pow(10, 3 * i / 999.0)));
            magnitude.Title = "high-pass";   // the Bode plot's own legend shows it, not one drawn over the curve

            var rc = Layout(model);

            foreach (var s in new[] { magnitude, phase })
            {
                // Each series' samples are mapped through its own axes, so the phase curve is
                // checked against the axis keyed "phase".
                AssertCurveThroughSamples(rc, s.Color, model.PlotArea, s.Points.Select(d => s.XAxis.Transform(d.X, d.Y, s.YAxis)), s.MinimumSegmentLength);
            }

            var area = model.PlotArea;
            // The label for the bottom of the magnitude range must appear among the drawn texts.
            Assert.Contains(rc.Texts, t => t.Text == "-60");
            // Every text must lie outside the plot area, within the left edge and the 400-pixel
            // height, and must not overlap any later text. This only holds if the two left axes'
            // labels sit side by side in the margin.
            for (int i = 0; i < rc.Texts.Count; i++)
            {
                var t = rc.Texts[i];
                Assert.False(Overlap(t.Box, area), t.Text + " in the plot area");
                Assert.True(t.Box.Left >= 0 && t.Box.Bottom <= 400, t.Text + " outside the plot");
                Assert.DoesNotContain(rc.Texts.Skip(i + 1), o => Overlap(o.Box, t.Box));
            }
        }

        [Fact]
        public void BodeModel_FrequencyAxisIsLogarithmic_AndTrackerReadsMagnitudeAndPhaseAtAFrequency()
        {
            var (model, magnitude, phase) = BodeModel(new[] { 1.0, 10, 100, 1000 });
            var f = (FrequencyAxis)model.Axes[0];
            var phaseAxis = model.Axes[2];
            Layout(model);

            // Equal screen distances for 1→10 Hz and 100→1000 Hz show that each decade gets the
            // same width.
            Assert.Equal(f.XValueToScreen(10) - f.XValueToScreen(1), f.XValueToScreen(1000) - f.XValueToScreen(100), 6);
            Assert.Equal(0, f.XValueToScreen(-5));   // no logarithm of a non-positive frequency
            // Mapping 100 to the screen and back returns 100 to six decimals.
            Assert.Equal(100, f.XScreenToValue(f.XValueToScreen(100)), 6);

            var at = new ScreenPoint(f.XValueToScreen(100), 0);
            // The cursor is at 100 Hz, at the heights of -40 dB and -60°; those are the values the
            // formulas give at 100 Hz, and the hits must read them to three decimals.
            var m = magnitude.GetNearestPoint(new ScreenPoint(at.X, magnitude.YAxis.Transform(-40)), true);
            var p = phase.GetNearestPoint(new ScreenPoint(at.X, phaseAxis.Transform(-60)), true);
            Assert.Equal(-40, m.DataPoint.Y, 3);
            Assert.Equal(-60, p.DataPoint.Y, 3);
            // The phase hit reports the axis keyed "phase" as its Y axis, not the magnitude axis.
            Assert.Same(phaseAxis, p.YAxis);
        }

        [Fact]
        public void ZoomRectangle_IsClippedToThePlotArea_ZoomsOnlyBeyondTenPixels_AndResetRestoresTheRange()
        {
            var model = new PlotModel();
            var x = new LinearAxis(AxisPosition.Bottom) { Minimum = 0, Maximum = 100 };
            var y = new LinearAxis(AxisPosition.Left) { Minimum = 0, Maximum = 100 };
            model.Axes.Add(x);
            model.Axes.Add(y);
            Layout(model);
            var control = new FakePlotControl { ActualModel = model };
            var area = model.PlotArea;

            var small = new ZoomRectangleManipulator(control);
            small.Started(new ManipulationEventArgs(area.CenterPoint()));
            // A drag 5 pixels wide that ends 50 pixels below the area is clipped at the area's
            // bottom edge.
            small.Delta(new ManipulationEventArgs(new ScreenPoint(area.CenterPoint().X + 5, area.Bottom + 50)));
            Assert.Equal(area.Bottom, small.ZoomRectangle.Bottom, 6);
            // A 5-pixel drag is too small, so completing it leaves the axes unzoomed and hides the
            // rectangle.
            small.Completed(new ManipulationEventArgs(default(ScreenPoint)));
            Assert.False(x.IsZoomed);
            Assert.Null(control.ShownRectangle);

            var zoom = new ZoomRectangleManipulator(control);
            // A drag from data point (20, 60) to (40, 30) zooms X to 20..40 and Y from 30 up; the
            // end points may be given in either order.
            zoom.Started(new ManipulationEventArgs(new ScreenPoint(x.Transform(20), y.Transform(60))));
            zoom.Delta(new ManipulationEventArgs(new ScreenPoint(x.Transform(40), y.Transform(30))));
            zoom.Completed(new ManipulationEventArgs(default(ScreenPoint)));
            Assert.True(x.IsZoomed);
            Assert.Equal(20, x.ActualMinimum, 6);
            Assert.Equal(40, x.ActualMaximum, 6);
            Assert.Equal(30, y.ActualMinimum, 6);

            // Reset brings back the 0..100 ranges set on the axes and clears IsZoomed.
            new ResetManipulator(control).Started(new ManipulationEventArgs(area.CenterPoint()));
            Assert.False(x.IsZoomed);
            Assert.Equal(100, x.ActualMaximum);
            Assert.Equal(0, y.ActualMinimum);
        }

        [Fact]
        public void EmptySeries_LaysOutOnTheDefaultRange_AndHasNoTrackerPoint()
        {
            var model = new PlotModel();
            var series = new LineSeries();
            model.Series.Add(series);
            Layout(model);

            // With no points, the default X axis falls back to the range 0..100.
            Assert.Equal(0, model.DefaultXAxis.ActualMinimum);
            Assert.Equal(100, model.DefaultXAxis.ActualMaximum);
            Assert.True(double.IsNaN(series.MinX));
            // An empty series gives no tracker hit, with either value of the second argument.
            Assert.Null(series.GetNearestPoint(model.PlotArea.CenterPoint(), false));
            Assert.Null(series.GetNearestPoint(model.PlotArea.CenterPoint(), true));
        }
    }
}
