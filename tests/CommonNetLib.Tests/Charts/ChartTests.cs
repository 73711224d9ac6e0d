using System;
using System.Collections.Generic;
using System.Linq;
using CommonNetLib.ChartCtrl;
using CommonNetLib.ChartCtrl.Axes;
using CommonNetLib.ChartCtrl.Series;
using CommonNetLib.Controls.ChartCtrl.BodePlot.Axes;
using CommonNetLib.Controls.ChartCtrl.BodePlot.PlotModel;
using CommonNetLib.Controls.ChartCtrl.FixDivPlot.Axes;
using CommonNetLib.Controls.ChartCtrl.FixDivPlot.PlotModel;
using CommonNetLib.Controls.ChartCtrl.FixDivPlot.Series;
using Xunit;
using HAlign = CommonNetLib.Controls.ChartCtrl.OxyPlot.Foundation.HorizontalAlignment;
using VAlign = CommonNetLib.Controls.ChartCtrl.OxyPlot.Foundation.VerticalAlignment;

namespace CommonNetLib.Tests.Charts
{
    public class ChartTests
    {
        /// <summary>Lays out a plot (500 x 400) without drawing anything.</summary>
        private sealed class NullRenderContext : IRenderContext
        {
            public void DrawLine(IList<ScreenPoint> points, OxyColor stroke, double thickness, double[] dashArray = null, OxyPenLineJoin lineJoin = OxyPenLineJoin.Miter) { }
            public void DrawPolygon(IList<ScreenPoint> points, OxyColor fill, OxyColor stroke, double thickness) { }
            public void DrawRectangle(OxyRect rect, OxyColor fill, OxyColor stroke, double thickness) { }
            public void DrawEllipse(OxyRect rect, OxyColor fill, OxyColor stroke, double thickness) { }
            public void DrawText(ScreenPoint p, string text, OxyColor fill, string fontFamily, double fontSize, double fontWeight, double rotate, HAlign h, VAlign v) { }
            public OxySize MeasureText(string text, string fontFamily = null, double fontSize = 10, double fontWeight = 400) => new OxySize((text ?? "").Length * 6, 12);
            public bool SetClip(OxyRect clippingRect) => true;
            public void ResetClip() { }
        }

        private sealed class FakePlotControl : IPlotControl
        {
            public PlotModel ActualModel { get; set; }
            public OxyRect? ShownRectangle;
            public void InvalidatePlot(bool updateData = true) => ActualModel.Update(updateData);
            public void RefreshPlot(bool updateData = true) => InvalidatePlot(updateData);
            public void Zoom(Axis axis, double p1, double p2) => axis.Zoom(p1, p2);
            public void Pan(Axis axis, ScreenPoint ppt, ScreenPoint cpt) { }
            public void Reset(Axis axis) => axis.Reset();
            public void ShowTracker(TrackerHitResult trackerHitResult) { }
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

        private static void Layout(PlotModel model)
        {
            model.Update();
            model.Render(new NullRenderContext(), 500, 400);
        }

        private static List<IDataPoint> Ramp(int n, Func<double, double> f) =>
            Enumerable.Range(0, n).Select(i => (IDataPoint)new DataPoint(i, f(i))).ToList();

        [Fact]
        public void FixDivModel_MapsEachSeriesThroughItsScaleAndOffset_AndTrackerSnapsToNearestSample()
        {
            var model = new FixDivPlotModel();
            var x = new FixDivLinearAxis(model, AxisPosition.Bottom, double.NaN, double.NaN);
            x.SetNbOfDivs(10);
            var y = new FixDivLinearAxis(model, AxisPosition.Left, double.NaN, double.NaN);
            y.SetNbOfDivs(8);
            model.Axes.Add(x);
            model.Axes.Add(y);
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
            Assert.Equal(6, y.YScreenToValue(pa.Y), 1);   // two divisions above the centre
            Assert.Equal(4, y.YScreenToValue(pb.Y), 1);   // on the centre line
            Assert.Equal(5, x.XScreenToValue(pa.X), 1);
            Assert.Equal(2, a.YScreenToValue(pa.Y), 1);
            Assert.Equal(2, b.YScreenToValue(pb.Y), 1);

            var hit = a.GetNearestPoint(new ScreenPoint(pa.X + 10, 0), false);
            Assert.Equal(5, hit.DataPoint.X);
            Assert.Equal(pa.X, hit.Position.X, 6);
        }

        [Fact]
        public void BodeModel_FrequencyAxisIsLogarithmic_AndTrackerReadsMagnitudeAndPhaseAtAFrequency()
        {
            var model = new BodePlotModel();
            var f = new FrequencyAxis { Minimum = 1, Maximum = 1000 };
            var phaseAxis = new PhaseAxis { Key = "phase", Minimum = -90, Maximum = 0 };
            model.Axes.Add(f);
            model.Axes.Add(new MagnitudeAxis { Minimum = -60, Maximum = 0 });
            model.Axes.Add(phaseAxis);
            var frequencies = new[] { 1.0, 10, 100, 1000 };
            var magnitude = new LineSeries { Points = frequencies.Select(v => (IDataPoint)new DataPoint(v, -20 * Math.Log10(v))).ToList() };
            var phase = new LineSeries { YAxisKey = "phase", Points = frequencies.Select(v => (IDataPoint)new DataPoint(v, -30 * Math.Log10(v))).ToList() };
            model.Series.Add(magnitude);
            model.Series.Add(phase);
            Layout(model);

            Assert.Equal(f.XValueToScreen(10) - f.XValueToScreen(1), f.XValueToScreen(1000) - f.XValueToScreen(100), 6);
            Assert.Equal(0, f.XValueToScreen(-5));   // no logarithm of a non-positive frequency
            Assert.Equal(100, f.XScreenToValue(f.XValueToScreen(100)), 6);

            var at = new ScreenPoint(f.XValueToScreen(100), 0);
            var m = magnitude.GetNearestPoint(new ScreenPoint(at.X, magnitude.YAxis.Transform(-40)), true);
            var p = phase.GetNearestPoint(new ScreenPoint(at.X, phaseAxis.Transform(-60)), true);
            Assert.Equal(-40, m.DataPoint.Y, 3);
            Assert.Equal(-60, p.DataPoint.Y, 3);
            Assert.Same(phaseAxis, p.YAxis);
        }

        [Fact]
        public void ZoomRectangle_IsClippedToThePlotArea_ZoomsOnlyBeyondTenPixels_AndResetRestoresTheRange()
        {
            var model = new PlotModel();
            var x = new LinearAxis(AxisPosition.Bottom, 0, 100);
            var y = new LinearAxis(AxisPosition.Left, 0, 100);
            model.Axes.Add(x);
            model.Axes.Add(y);
            Layout(model);
            var control = new FakePlotControl { ActualModel = model };
            var area = model.PlotArea;

            var small = new ZoomRectangleManipulator(control);
            small.Started(new ManipulationEventArgs(area.CenterPoint()));
            small.Delta(new ManipulationEventArgs(new ScreenPoint(area.CenterPoint().X + 5, area.Bottom + 50)));
            Assert.Equal(area.Bottom, small.ZoomRectangle.Bottom, 6);
            small.Completed(new ManipulationEventArgs(default(ScreenPoint)));
            Assert.False(x.IsZoomed);
            Assert.Null(control.ShownRectangle);

            var zoom = new ZoomRectangleManipulator(control);
            zoom.Started(new ManipulationEventArgs(new ScreenPoint(x.Transform(20), y.Transform(60))));
            zoom.Delta(new ManipulationEventArgs(new ScreenPoint(x.Transform(40), y.Transform(30))));
            zoom.Completed(new ManipulationEventArgs(default(ScreenPoint)));
            Assert.True(x.IsZoomed);
            Assert.Equal(20, x.ActualMinimum, 6);
            Assert.Equal(40, x.ActualMaximum, 6);
            Assert.Equal(30, y.ActualMinimum, 6);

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

            Assert.Equal(0, model.DefaultXAxis.ActualMinimum);
            Assert.Equal(100, model.DefaultXAxis.ActualMaximum);
            Assert.True(double.IsNaN(series.MinX));
            Assert.Null(series.GetNearestPoint(model.PlotArea.CenterPoint(), false));
            Assert.Null(series.GetNearestPoint(model.PlotArea.CenterPoint(), true));
        }
    }
}
