/*
 * Draws FixDivLinearAxis axes as evenly divided oscilloscope-style grids and hands any other axis
 * to the standard renderer. Render is called once per pass. Pass 0 draws a grid line at each of
 * the divisions+1 boundaries. Any other pass draws ticks on the plot's centre line and,
 * optionally, labels at the same positions.
 */
using CommonNetLib.ChartCtrl;
using CommonNetLib.ChartCtrl.Axes;
using CommonNetLib.Controls.ChartCtrl.FixDivPlot.Axes;
using HorizontalAlignment = CommonNetLib.Controls.ChartCtrl.OxyPlot.Foundation.HorizontalAlignment;
using VerticalAlignment = CommonNetLib.Controls.ChartCtrl.OxyPlot.Foundation.VerticalAlignment;

namespace CommonNetLib.Controls.ChartCtrl.FixDivPlot.Render
{
    /// <summary>
    /// Draws a fixed-division axis like an oscilloscope screen: one grid line per division (pass 0),
    /// then ticks on the centre line per tick style and, if enabled, the division labels (pass 1).
    /// </summary>
    public class FixDivHorizontalAndVerticalAxisRenderer : AxisRenderer
    {
        public FixDivHorizontalAndVerticalAxisRenderer(IRenderContext rc, CommonNetLib.ChartCtrl.PlotModel plot) : base(rc, plot)
        {
        }

        public override void Render(Axis axis, int pass)
        {
            var fixDivAxis = axis as FixDivLinearAxis;
            if (fixDivAxis == null)
            {
                base.Render(axis, pass);
                return;
            }

            int divisions = fixDivAxis.GetNbOfDivs();
            // With fewer than one division nothing is drawn, which also keeps the step below from
            // dividing by zero.
            if (divisions < 1)
            {
                return;
            }

            bool horizontal = axis.IsHorizontal();
            var area = Plot.PlotArea;
            // Example: Minimum -5, Maximum 5 and 10 divisions give step 1 and eleven positions -5,
            // -4, ..., 5, because the loop includes both ends.
            double step = (axis.Maximum - axis.Minimum) / divisions;
            // Middle of the plot area across the axis: the vertical middle for a horizontal axis,
            // the horizontal middle for a vertical one.
            double centre = horizontal ? (area.Top + area.Bottom) / 2 : (area.Left + area.Right) / 2;
            for (int i = 0; i <= divisions; i++)
            {
                double value = axis.Minimum + i * step;
                double s = horizontal ? fixDivAxis.XValueToScreenStandard(value) : fixDivAxis.YValueToScreenStandard(value);
                if (pass == 0)
                {
                    if (axis.MajorGridlineStyle != LineStyle.None)
                    {
                        RenderContext.DrawLine(horizontal
                            ? new[] { new ScreenPoint(s, area.Top), new ScreenPoint(s, area.Bottom) }
                            : new[] { new ScreenPoint(area.Left, s), new ScreenPoint(area.Right, s) },
                            axis.MajorGridlineColor, axis.MajorGridlineThickness, axis.MajorGridlineStyle.GetDashArray());
                    }

                    // Pass 0 draws grid lines only; ticks and labels belong to the other passes.
                    continue;
                }

                if (axis.TickStyle != TickStyle.None)
                {
                    // Crossing ticks reach half their size to each side of the centre line. Other
                    // styles reach the full size to each side, so with size 8 a crossing tick
                    // spans 8 and the others span 16.
                    double half = axis.TickStyle == TickStyle.Crossing ? axis.MajorTickSize / 2 : axis.MajorTickSize;
                    RenderContext.DrawLine(horizontal
                        ? new[] { new ScreenPoint(s, centre - half), new ScreenPoint(s, centre + half) }
                        : new[] { new ScreenPoint(centre - half, s), new ScreenPoint(centre + half, s) }, axis.TicklineColor, 1);
                }

                if (fixDivAxis.RenderLabels)
                {
                    // Labels sit AxisTickToLabelDistance below the bottom edge for a horizontal
                    // axis, or left of the left edge for a vertical one, aligned away from the
                    // plot.
                    double d = (horizontal ? area.Bottom : area.Left) + (horizontal ? 1 : -1) * axis.AxisTickToLabelDistance;
                    RenderContext.DrawText(horizontal ? new ScreenPoint(s, d) : new ScreenPoint(d, s), axis.FormatValue(value), axis.TextColor,
                        axis.ActualFont, axis.ActualFontSize, axis.ActualFontWeight, 0,
                        horizontal ? HorizontalAlignment.Center : HorizontalAlignment.Right,
                        horizontal ? VerticalAlignment.Top : VerticalAlignment.Middle);
                }
            }
        }
    }
}
