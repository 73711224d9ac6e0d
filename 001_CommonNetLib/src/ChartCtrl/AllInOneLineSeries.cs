using System.Collections.Generic;
using CommonNetLib.ChartCtrl.Series;

namespace CommonNetLib.ChartCtrl
{
    /// <summary>
    /// A line series for the all-in-one plots; with SampleAndHold each value is held until the next sample (steps).
    /// </summary>
    public class AllInOneLineSeries : LineSeries
    {
        public bool SampleAndHold { get; set; }

        protected override void RenderLine(IRenderContext rc, OxyRect clippingRect, IList<ScreenPoint> points)
        {
            if (SampleAndHold)
            {
                var steps = new List<ScreenPoint>();
                for (int i = 0; i < points.Count; i++)
                {
                    if (i > 0)
                    {
                        steps.Add(new ScreenPoint(points[i].X, points[i - 1].Y));
                    }

                    steps.Add(points[i]);
                }

                points = steps;
            }

            base.RenderLine(rc, clippingRect, points);
        }
    }
}
