/*
 * Decides whether a line series given a new Y offset should snap together with other series in the
 * plot, and if so moves them onto a common offset. Candidates are visible, autoscaled siblings
 * with the same unit. Each series gets a snap window from its gain, offset and data range. A
 * sibling joins the group only if it and every series already grouped lie in each other's windows.
 * The proposed offset and the group's offsets are merged to their midpoint, and the group is moved
 * there. PlotModel, YAxis and Series must be set first.
 */
using System;
using System.Collections.Generic;
using CommonNetLib.ChartCtrl;
using CommonNetLib.Controls.ChartCtrl.FixDivPlot.Axes;

namespace CommonNetLib.Controls.ChartCtrl.FixDivPlot.Series
{
    public class FixDivLineSeriesSnapping
    {
        public CommonNetLib.ChartCtrl.PlotModel PlotModel { get; set; }
        public FixDivLinearAxis YAxis { get; set; }
        public FixDivLineSeries Series { get; set; }
        
        /// <summary>
        /// Returns the offset to use for Series, but applies the merged offset directly only to the
        /// siblings. When snappable siblings exist and Series is already snapped, its current
        /// offset is used instead of newOffset. When there are no siblings at all, a snapped series
        /// keeps its current offset.
        /// </summary>
        public double SnapOffsetToOtherSeries(double newOffset)
        {
            double snappedOffset;

            List<FixDivLineSeries> siblingSeriesList = GetSiblingSeries();
            if (siblingSeriesList.Count > 0)
            {
                List<FixDivLineSeries> seriesInSnapDistance = GetSeriesInSnapDistance(siblingSeriesList);
                if (seriesInSnapDistance.Count > 0)
                {
                    double offset = Series.IsSnapped ? GetActiveOffset(Series) : newOffset;
                    snappedOffset = CalculateAverageOffset(offset, seriesInSnapDistance);
                    SnapSeriesToOffset(seriesInSnapDistance, snappedOffset);
                    Series.IsSnapped = true;
                }
                else
                {
                    snappedOffset = newOffset;
                    Series.IsSnapped = false;
                }
            }
            else if (Series.IsSnapped)
            {
                snappedOffset = GetActiveOffset(Series);
            }
            else
            {
                snappedOffset = newOffset;
            }

            return snappedOffset;
        }

        /// <summary>
        /// Reads the offset of the series' active Y scaling; a null series yields 0.
        /// </summary>
        private double GetActiveOffset(FixDivLineSeries series)
        {
            double offset = 0;
            if (series != null)
            {
                FixDivAxisGainOffsetScaling activeYAxisScaling;
                series.GetYAxisScaling(out activeYAxisScaling);
                offset = activeYAxisScaling.Offset;
            }
            return offset;
        }

        private void SnapSeriesToOffset(List<FixDivLineSeries> seriesInSnapDistance, double snappedOffset)
        {
            foreach (var snappedSeries in seriesInSnapDistance)
            {
                snappedSeries.SetYAxisScalingOffset(snappedOffset);
                snappedSeries.IsSnapped = true;
            }
        }

        /// <summary>
        /// Series is seeded first so that every sibling must be within snap distance of it. It is
        /// then removed, leaving only siblings. Each candidate is checked against everything added
        /// so far, so the order of PlotModel.Series can change the group.
        /// </summary>
        private List<FixDivLineSeries> GetSeriesInSnapDistance(List<FixDivLineSeries> seriesList)
        {
            List<FixDivLineSeries> seriesInSnapDistance = new List<FixDivLineSeries>();

            AddOwnSeries(seriesInSnapDistance);
            AddSiblingsInSnapDistance(seriesInSnapDistance, seriesList);
            RemoveOwnSeries(seriesInSnapDistance);

            return seriesInSnapDistance;
        }

        private void AddSiblingsInSnapDistance(List<FixDivLineSeries> seriesInSnapDistance, List<FixDivLineSeries> siblingSeriesList)
        {
            foreach (FixDivLineSeries series in siblingSeriesList)
            {
                if (IsSeriesInSnapDistance(series, seriesInSnapDistance))
                {
                    seriesInSnapDistance.Add(series);
                }
            }
        }

        /// <summary>
        /// Both directions are checked because each series has its own window. A series without
        /// snap info never matches.
        /// </summary>
        private bool AreSeriesInSnapDistance(FixDivLineSeries seriesA, FixDivLineSeries seriesB)
        {
            bool seriesInSnapDistance = false;
            FixDivLineSeriesSnapInfo snapInfoA = GetSnapInfo(seriesA);
            FixDivLineSeriesSnapInfo snapInfoB = GetSnapInfo(seriesB);
            if (snapInfoA != null && snapInfoB != null)
            {
                if (IsOffsetInSnapDistance(snapInfoA.Offset, snapInfoB) && IsOffsetInSnapDistance(snapInfoB.Offset, snapInfoA))
                {
                    seriesInSnapDistance = true;
                }
            }

            return seriesInSnapDistance;
        }

        /// <summary>
        /// This is an inclusive test. Example: a centre of 5 with positive distance 7 and negative
        /// distance 5 accepts 0 to 12.
        /// </summary>
        private bool IsOffsetInSnapDistance(double offset, FixDivLineSeriesSnapInfo snapInfo)
        {
            bool inSnapDistance = false;
            if (offset <= snapInfo.Offset + snapInfo.SnapPositiveDistance &&
                offset >= snapInfo.Offset - snapInfo.SnapNegativeDistance)
            {
                inSnapDistance = true;
            }
            return inSnapDistance;
        }

        /// <summary>
        /// An empty list gives false; otherwise the series must match every entry.
        /// </summary>
        private bool IsSeriesInSnapDistance(FixDivLineSeries series, List<FixDivLineSeries> seriesInSnapDistanceList)
        {
            bool inSnapDistance = false;
            if (seriesInSnapDistanceList.Count > 0)
            {
                inSnapDistance = true;
                foreach (var entry in seriesInSnapDistanceList)
                {
                    if (!AreSeriesInSnapDistance(series, entry))
                    {
                        inSnapDistance = false;
                        break;
                    }
                }
            }

            return inSnapDistance;
        }

        /// <summary>
        /// Half the visible span is gain times divisions over two, centred on the negated offset.
        /// Null is returned when YAxis is missing, divisions or gain are not positive, or the data
        /// is not strictly inside the span. Example: gain 2, 10 divisions and offset -5 give a span
        /// of -5 to 15. Data from 0 to 8 then gives distances of 7 above and 5 below.
        /// </summary>
        private FixDivLineSeriesSnapInfo GetSnapInfo(FixDivLineSeries series)
        {
            FixDivLineSeriesSnapInfo snapInfo = null;
            if (YAxis != null)
            {
                int numberOfDivs = YAxis.GetNbOfDivs();
                FixDivAxisGainOffsetScaling activeYAxisScaling;
                series.GetYAxisScaling(out activeYAxisScaling);
                if (numberOfDivs > 0 && activeYAxisScaling.Gain > 0)
                {
                    // Calculate positions
                    double halfOfActiveAxisSize = activeYAxisScaling.Gain * numberOfDivs / 2.0d;
                    double centerPos = -activeYAxisScaling.Offset;
                    double minDistPos = centerPos + halfOfActiveAxisSize;
                    double maxDistPos = centerPos - halfOfActiveAxisSize;

                    if (minDistPos > series.MaxY && series.MinY > maxDistPos)
                    {
                        snapInfo = new FixDivLineSeriesSnapInfo();
                        snapInfo.Offset = centerPos;
                        snapInfo.SnapPositiveDistance = Math.Abs(minDistPos - series.MaxY);
                        snapInfo.SnapNegativeDistance = Math.Abs(series.MinY - maxDistPos);
                    }
                }
            }

            return snapInfo;
        }

        private List<FixDivLineSeries> GetSiblingSeries()
        {
            List<FixDivLineSeries> siblingList = new List<FixDivLineSeries>();
            foreach (CommonNetLib.ChartCtrl.Series.Series entry in PlotModel.Series)
            {
                FixDivLineSeries series = entry as FixDivLineSeries;
                if (series != null && Series != series)
                {
                    if (series.IsVisible && series.IsYAxisAutoscaling())
                    {
                        if (IsUnitEqual(series, Series))
                        {
                            siblingList.Add(series);
                        }
                    }
                }
            }
            return siblingList;
        }

        /// <summary>
        /// Only the unit strings are compared; the offsets read with them are unused.
        /// </summary>
        private bool IsUnitEqual(FixDivLineSeries seriesA, FixDivLineSeries seriesB)
        {
            bool isEqual = false;
            double offsetA;
            string unitA;
            seriesA.GetYAxisScalingOffset(out offsetA, out unitA);
            double offsetB;
            string unitB;
            seriesB.GetYAxisScalingOffset(out offsetB, out unitB);
            if (unitA == unitB)
            {
                isEqual = true;
            }
            return isEqual;
        }

        /// <summary>
        /// Takes the midpoint of the negated offsets and negates it back; series without scaling
        /// are skipped. Example: offsets 3, 1 and -5 become -3, -1 and 5, whose midpoint is 1, so
        /// the result is -1.
        /// </summary>
        private double CalculateAverageOffset(double offset, List<FixDivLineSeries> seriesInSnapDistance)
        {
            double minOffset = -offset;
            double maxOffset = -offset;
            foreach (var series in seriesInSnapDistance)
            {
                FixDivAxisGainOffsetScaling yAxisScaling;
                series.GetYAxisScaling(out yAxisScaling);
                if (yAxisScaling != null)
                {
                    double offsetOfSeries = -yAxisScaling.Offset;
                    if (offsetOfSeries > maxOffset)
                    {
                        maxOffset = offsetOfSeries;
                    }
                    if (offsetOfSeries < minOffset)
                    {
                        minOffset = offsetOfSeries;
                    }
                }
            }
            return -(minOffset + (maxOffset - minOffset) / 2.0d);
        }

        private void AddOwnSeries(List<FixDivLineSeries> seriesInSnapDistance)
        {
            seriesInSnapDistance.Add(Series);
        }

        /// <summary>
        /// Removes the first occurrence, which is the seeded entry, since Series is never among the
        /// siblings.
        /// </summary>
        private void RemoveOwnSeries(List<FixDivLineSeries> seriesInSnapDistance)
        {
            seriesInSnapDistance.Remove(Series);
        }
    }
}
